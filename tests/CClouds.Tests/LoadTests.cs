/*
 * Loads generated images through the app's load path and checks the particle cloud, viewer
 * texture, histogram statistics and window state. Each test changes load settings in the callback
 * given to App.Load or through Config fields. It then asserts on App.Colors, RenderEngine and the
 * form. The cases cover the identical-colour option, the size limit, six colour processing
 * options, a refused file, an Escape abort during clustering and baking an image-viewer brightness
 * change.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

namespace CClouds.Tests
{
    public class LoadTests
    {
        private static string Gradient()
        {
            // Red rises 4 per column to 236 and green 5 per row to 245. Blue is x*y kept below 256
            // by the remainder, so the image holds many distinct colours.
            return App.ImageFile("gradient.png", 60, 50, (x, y) => Color.FromArgb(x * 4, y * 5, (x * y) % 256));
        }

        [Fact]
        public void LoadShowsTheImageAsACloud()
        {
            string file = App.FourBlocks();
            App.Load(file);
            // With identical colours merged, the four blocks give four particles; 1200 is the
            // 40x30 pixel count checked below.
            Assert.Equal(new[] { "255,0,0", "0,255,0", "0,0,255", "255,255,0" }, App.Colors());
            Assert.Equal(1200, App.Get(() => RenderEngine.PixelCount));
            Assert.Contains("four.png", App.Get(() => App.Form.Text));
            Assert.Equal(new Size(40, 30), App.Get(() => new Size(RenderEngine.CurrentFBO.Width, RenderEngine.CurrentFBO.Height)));
            // Each block covers a quarter of the image, so red and yellow must each be near 25
            // percent.
            Assert.InRange(App.Get(() => Config.histoStatEntry1.red), 22f, 26f);
            Assert.InRange(App.Get(() => Config.histoStatEntry1.yellow), 22f, 26f);
            // the particles are drawn: the view differs where the cloud is
            App.Do(() => App.Form.Text = App.Form.Text);
            Assert.True(App.Drawn(App.Screen()) > 0);
            // the viewer's texture holds the image, top row first
            byte[] texture = App.Get(() => RenderEngine.CurrentFBO.GetTextureData());
            // The texture bytes are in BGRA order. The top-left red pixel reads 0,0,255 and the
            // bottom-right yellow 0,255,255, and the last pixel starts four bytes from the end.
            Assert.Equal(new byte[] { 0, 0, 255 }, texture.Take(3));
            Assert.Equal(new byte[] { 0, 255, 255 }, texture.Skip(texture.Length - 4).Take(3));
        }

        [Fact]
        public void RemoveIdenticalColorsOffKeepsAPixelAParticle()
        {
            App.Load(App.FourBlocks(), () => Config.removeIdenticalColors = false);
            // Without merging, every one of the 1200 pixels becomes a particle, though only four
            // colours occur.
            Assert.Equal(1200, App.Colors().Length);
            Assert.Equal(4, App.Colors().Distinct().Count());
        }

        [Fact]
        public void SizeLimitScalesTheImageDown()
        {
            App.Load(App.ImageFile("wide.png", 300, 150, (x, y) => Color.FromArgb(x % 256, y, 0)), () =>
            {
                Config.limitImageSize = true;
                Config.limitImageSizeIndex = 0;
            });
            // Index 0 of the size limit gives width 64, and the 2:1 image of 300x150 keeps its
            // ratio at 64x32.
            Assert.Equal(64, App.Get(() => App.Form.ImageWidth));
            Assert.Equal(32, App.Get(() => App.Form.ImageHeight));
            Assert.Equal(64 * 32, App.Get(() => RenderEngine.PixelCount));
        }

        [Theory]
        [InlineData(1)]
        [InlineData(2)]
        [InlineData(3)]
        [InlineData(4)]
        [InlineData(5)]
        [InlineData(6)]
        public void ProcessingOptionsGiveTheirColors(int option)
        {
            string palette = Path.Combine(Path.GetTempPath(), "palette.txt");
            File.WriteAllLines(palette, new[] { "Black,0,0,0", "Orange,255,128,0", "Teal,0,128,128" });
            App.Load(Gradient(), () =>
            {
                Config.colorProcessing = option;
                Config.limitColorsIndex = 5;   // step 64
                Config.numClusterColors = 5;
                Config.currentColorLoadingFile = palette;
            });
            string[] colors = App.Colors();
            Func<string, int[]> rgb = c => c.Split(',').Select(int.Parse).ToArray();
            switch (option)
            {
                case 1:
                    // Every channel must be 0, 64, 128 or 192, or 255 at the top.
                    Assert.All(colors, c => Assert.All(rgb(c), v => Assert.True(v % 64 == 0 || v == 255, c)));
                    break;
                case 2:
                    // Multiples of 17 give 16 levels from 0 to 255.
                    Assert.All(colors, c => Assert.All(rgb(c), v => Assert.Equal(0, v % 17)));
                    break;
                case 3:
                    Assert.All(colors, c => Assert.Contains(Powertek.Imaging.PtColorArray.ColorPaletteCSS3, p => p.R + "," + p.G + "," + p.B == c));
                    break;
                case 4:
                    // Multiples of 51 give six levels from 0 to 255.
                    Assert.All(colors, c => Assert.All(rgb(c), v => Assert.Equal(0, v % 51)));
                    break;
                case 5:
                    // Clustering to 5 colours may yield fewer, but at least 2 are expected.
                    Assert.InRange(colors.Length, 2, 5);
                    break;
                case 6:
                    // Subset plus a count of 3 means the cloud holds exactly the three palette
                    // colours written above.
                    Assert.Subset(new[] { "0,0,0", "255,128,0", "0,128,128" }.ToHashSet(), colors.ToHashSet());
                    Assert.Equal(3, colors.Length);
                    break;
            }
            // Restores the loading file so later loads do not use the temp palette.
            App.Do(() => Config.currentColorLoadingFile = Config.lastColorEditFile);
        }

        [Fact]
        public void UnsupportedFileIsRefused()
        {
            string file = Path.Combine(Path.GetTempPath(), "text.png");
            File.WriteAllText(file, "not an image");
            App.AddRecentFile(file);
            // Opening through Recent Files needs no file dialog.
            string message = App.Message(() => App.Click("File", "Recent Files", "text.png"));
            Assert.Contains("This Filetype isn't supported!", message);
            // A refused file must not leave the load window open.
            Assert.False(App.Get(() => App.Form.loadWin.Visible));
            App.Load(App.FourBlocks());
        }

        [Fact]
        public void EscAbortsALoadAndTheNextLoadWorks()
        {
            // 120000 pixels clustered to 200 colours give a clustering stage the test waits for
            // before pressing Escape.
            string big = App.ImageFile("big.png", 400, 300, (x, y) => Color.FromArgb(x % 256, y % 256, (x + y) % 256));
            App.AddRecentFile(big);
            App.Click("File", "Recent Files", "big.png");
            App.Do(() =>
            {
                Config.limitImageSize = false;
                Config.colorProcessing = 5;
                Config.numClusterColors = 200;
                App.Form.loadWin.init();
                App.Press(App.Form.loadWin, "button_load");
            });
            // The private static _message holds the stage text the load reports, read by
            // reflection.
            FieldInfo message = typeof(RenderEngine).GetField("_message", BindingFlags.Static | BindingFlags.NonPublic);
            App.WaitFor(() => ((string)message.GetValue(null)).Contains("Clustering"));
            App.Send("OnKeyDown", new KeyEventArgs(Keys.Escape));
            App.WaitFor(() => App.Form.appState == AppState.Default);
            // An aborted load must leave no particles.
            Assert.Equal(0, App.Get(() => ParticleEngine2.getParticleCount));
            App.Load(App.FourBlocks());
            Assert.Equal(4, App.Colors().Length);
        }

        [Fact]
        public void ColorModificationSetBakesIntoTheCloud()
        {
            App.Load(App.FourBlocks());
            if (!App.Get(() => App.Form.imgWin.Visible)) App.Click("View", "Image Viewer");
            App.Do(() =>
            {
                // 0.5 is the neutral brightness and 64/512 raises it; the expected colours show
                // zero channels becoming 64 while 255 stays 255.
                Config.colorModBrightness = 0.5f + 64 / 512f;   // +64
                App.Press(App.Form.imgWin, "button1");
            });
            App.Click("View", "Image Viewer");
            Assert.Equal(new[] { "255,64,64", "64,255,64", "64,64,255", "255,255,64" }, App.Colors());
            // After baking, brightness is back at neutral, so the change is not applied twice.
            Assert.Equal(0.5f, App.Get(() => Config.colorModBrightness));
        }
    }
}
