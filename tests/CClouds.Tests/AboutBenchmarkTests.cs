/*
 * Drives the running program through its menus. The About test needs the name, version and build
 * in that window; the benchmark test records the triangle count and camera yaw, runs the
 * benchmark, checks its rows, and then checks that those values and the loaded state are
 * unchanged.
 */
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace CClouds.Tests
{
    public class AboutBenchmarkTests
    {
        [Fact]
        public void AboutShowsNameVersionAndBuild()
        {
            // App.Message joins the window's title, its controls' texts and its private fields'
            // values, so the version can be found in any of them.
            string about = App.Message(() => App.Click("Help", "About"), "FormInfo");
            Assert.Contains("CClouds", about);
            Assert.Contains("Version 3.0.1 (build 140)", about);
        }

        [Fact]
        public void BenchmarkTimesEachCombinationAndRestoresTheView()
        {
            // Red is 12·x and green is 12·y, so (19, 19) gives 228, 228, 100, and all 400 pixels
            // differ.
            App.Load(App.ImageFile("bench.png", 20, 20, (x, y) => Color.FromArgb(x * 12, y * 12, 100)));
            int triangles = App.Get(() => ParticleEngine2.getTriCount());
            float yaw = App.Get(() => Camera.getYaw());
            App.Click("Engine", "Benchmark");
            Form bench = App.Get(() => Application.OpenForms.OfType<FormBenchmark>().Last());
            ListView list = App.Get(() => (ListView)bench.Controls["listView1"]);
            App.Do(() =>
            {
                ((NumericUpDown)bench.Controls["numericUpDown_frames"]).Value = 3;
                App.Press(bench, "button_start");
            });
            string[][] rows = App.Get(() => list.Items.Cast<ListViewItem>().Select(i => i.SubItems.Cast<ListViewItem.ListViewSubItem>().Select(s => s.Text).ToArray()).ToArray());
            Assert.Equal(15, rows.Length);
            Assert.Equal(15, rows.Select(r => r[0] + r[1]).Distinct().Count());
            Assert.All(rows, r => Assert.True(double.Parse(r[4], System.Globalization.CultureInfo.CurrentCulture) > 0));
            // Compared with the values read before the benchmark started.
            Assert.Equal(triangles, App.Get(() => ParticleEngine2.getTriCount()));
            Assert.Equal(yaw, App.Get(() => Camera.getYaw()));
            Assert.Equal(AppState.FileLoadedAndProcessed, App.Get(() => App.Form.appState));

            // With no image loaded, the start button must only set a status text.
            App.Click("Edit", "Clear All");
            App.Do(() => App.Press(bench, "button_start"));
            Assert.Equal("Load an image first.", App.Get(() => bench.Controls["label_status"].Text));
            App.Do(() => bench.Close());
        }
    }
}
