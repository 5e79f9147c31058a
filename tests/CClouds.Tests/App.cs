using System;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace CClouds.Tests
{
    /// <summary>
    /// The program, started once through Program.Main on a thread of its own, and driven on its UI thread.
    /// </summary>
    public static class App
    {
        /// <summary>
        /// Set from the program's static field "form" once its thread has started.
        /// </summary>
        private static FormMaster fForm;

        /// <summary>
        /// The first access starts the program. All tests share that one instance, which is why
        /// test parallelization is turned off for the assembly.
        /// </summary>
        public static FormMaster Form
        {
            get
            {
                if (fForm == null)
                    Start();
                return fForm;
            }
        }

        private static void Start()
        {
            // The program reads its data beside the exe (Application.StartupPath). Under the test
            // host that is the host's folder, so the data folders of this build are linked there
            // for the run, and removed when the tests' app domain is unloaded at the end of the run.
            string[] links = new[] { "data", "shader", "colors" }.Select(dir => Path.Combine(Application.StartupPath, dir)).ToArray();
            // -f replaces a link left from an earlier run, and -n keeps ln from following an
            // existing link to a directory and creating the new link inside it.
            foreach (string link in links)
                Process.Start("ln", "-sfn " + Path.Combine(AppDomain.CurrentDomain.BaseDirectory, Path.GetFileName(link)) + " " + link).WaitForExit();
            // -f keeps rm quiet when a link is already gone.
            AppDomain.CurrentDomain.DomainUnload += (sender, e) => Process.Start("rm", "-f " + string.Join(" ", links)).WaitForExit();
            Type program = typeof(FormMaster).Assembly.GetType("CClouds.Program");
            MethodInfo main = program.GetMethod("Main", BindingFlags.Static | BindingFlags.NonPublic);
            // Main runs the message loop and never returns while the window is open, so it gets a
            // thread of its own. It is a background thread so it does not keep the process alive,
            // and STA because Windows Forms requires it for a UI thread.
            Thread ui = new Thread(() => main.Invoke(null, null));
            ui.IsBackground = true;
            ui.SetApartmentState(ApartmentState.STA);
            ui.Start();
            FieldInfo form = program.GetField("form", BindingFlags.Static | BindingFlags.NonPublic);
            // Polls for at most 600 × 50 ms = 30 s, until the form exists, has a handle and the
            // render engine is up.
            for (int i = 0; i < 600 && (fForm == null || !fForm.IsHandleCreated || !RenderEngine.Initialized); i++)
            {
                Thread.Sleep(50);
                fForm = (FormMaster)form.GetValue(null);
            }
            Assert.True(RenderEngine.Initialized);
            // wait for the end of FormMaster_Load: the window is mapped when Shown writes the version
            ToolStripItem status = ((StatusStrip)fForm.Controls["statusStrip1"]).Items[0];
            WaitFor(() => status.Text.StartsWith("CClouds V"));
        }

        public static void Do(Action action)
        {
            // Invoke blocks until the action has run on the UI thread and passes its exception
            // back to the test thread.
            Form.Invoke(action);
        }

        public static T Get<T>(Func<T> func)
        {
            return (T)Form.Invoke(func);
        }

        /// <summary>Waits until the condition holds; it reads fields of the running program from the test thread.</summary>
        public static void WaitFor(Func<bool> condition, int seconds = 60)
        {
            DateTime end = DateTime.Now.AddSeconds(seconds);
            while (!condition())
            {
                if (DateTime.Now > end)
                    Assert.Fail("timed out " + Get(() => fForm.appState + " " + typeof(RenderEngine).GetField("_message", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null)));
                Thread.Sleep(50);
            }
        }

        /// <summary>Clicks a menu item of the main window, given by the texts of its path.</summary>
        public static void Click(params string[] path)
        {
            Do(() =>
            {
                ToolStripItemCollection items = fForm.MainMenuStrip.Items;
                ToolStripMenuItem item = null;
                foreach (string text in path)
                {
                    // Matches the exact text, ignoring case, or the text followed by a bracketed
                    // suffix. First throws if no item matches.
                    item = items.OfType<ToolStripMenuItem>().First(i => i.Text.Equals(text, StringComparison.OrdinalIgnoreCase)
                        || i.Text.StartsWith(text + " [", StringComparison.OrdinalIgnoreCase));
                    items = item.DropDownItems;
                }
                // Only the last item of the path is clicked; the menus above it are never opened.
                item.PerformClick();
            });
        }

        /// <summary>Writes a PNG image whose pixel (x, y) is colour(x, y).</summary>
        public static string ImageFile(string name, int width, int height, Func<int, int, Color> colour)
        {
            // A fixed name in the temp folder, so a second call with the same name overwrites the
            // file.
            string file = Path.Combine(Path.GetTempPath(), name);
            using (Bitmap bmp = new Bitmap(width, height))
            {
                for (int y = 0; y < height; y++)
                    for (int x = 0; x < width; x++)
                        bmp.SetPixel(x, y, colour(x, y));
                bmp.Save(file, System.Drawing.Imaging.ImageFormat.Png);
            }
            return file;
        }

        /// <summary>
        /// Indexed as in FourBlocks: 0 top left, 1 top right, 2 bottom left, 3 bottom right.
        /// </summary>
        public static readonly Color[] Four = { Color.FromArgb(255, 0, 0), Color.FromArgb(0, 255, 0), Color.FromArgb(0, 0, 255), Color.FromArgb(255, 255, 0) };

        /// <summary>An image of four blocks: red and green on top, blue and yellow below.</summary>
        public static string FourBlocks()
        {
            // Each block is 20 × 15. Pixel (25, 20) gives 1 + 2 = 3, yellow.
            return ImageFile("four.png", 40, 30, (x, y) => Four[(x < 20 ? 0 : 1) + (y < 15 ? 0 : 2)]);
        }

        /// <summary>Puts a file into File › Recent Files, as choosing it in the open dialog does.</summary>
        public static void AddRecentFile(string file)
        {
            Do(() =>
            {
                Config.lastFile = file;
                // The method is called without arguments, so the file goes in through
                // Config.lastFile.
                typeof(FormMaster).GetMethod("AddRecentFile", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(fForm, null);
            });
        }

        /// <summary>Sends the main window a key or mouse event (OnKeyDown, OnMouseMove ...) on the UI thread.</summary>
        public static void Send(string method, EventArgs args)
        {
            // Looked up among non-public instance methods by name and the argument's type. When
            // nothing matches, m is null and the call fails inside Do.
            MethodInfo m = typeof(FormMaster).GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic, null, new[] { args.GetType() }, null);
            Do(() => m.Invoke(fForm, new object[] { args }));
        }

        /// <summary>Opens a file as Recent Files does, lets the test set the load options, and loads it.</summary>
        public static void Load(string file, Action options = null)
        {
            AddRecentFile(file);
            Click("File", "Recent Files", Path.GetFileName(file));
            Do(() =>
            {
                // Choosing the recent file must have opened the load window.
                Assert.True(fForm.loadWin.Visible);
                // Fixed options so results do not depend on saved settings. The callback runs
                // after them and may change them before init.
                Config.limitImageSize = false;
                Config.colorProcessing = 0;
                Config.removeIdenticalColors = true;
                if (options != null) options();
                fForm.loadWin.init();
                Press(fForm.loadWin, "button_load");
            });
            // Waiting for Default as well ends a failed load at once; the assert then tells the
            // two outcomes apart.
            WaitFor(() => fForm.appState == AppState.FileLoadedAndProcessed || fForm.appState == AppState.Default);
            Assert.Equal(AppState.FileLoadedAndProcessed, Get(() => fForm.appState));
        }

        /// <summary>Clicks a window's button, given by its name.</summary>
        public static void Press(Control window, string name)
        {
            ((Button)window.Controls.Find(name, true)[0]).PerformClick();
        }

        /// <summary>The visible colours of the master cloud as "r,g,b", in particle order.</summary>
        public static string[] Colors()
        {
            return Get(() => ParticleEngine2.ps1.particles.Where(p => p.Visible).Select(p => p.R + "," + p.G + "," + p.B).ToArray());
        }

        /// <summary>Runs an action that shows a modal window (a message box unless named), closes it, and gives back its texts.</summary>
        public static string Message(Action action, string window = "MessageBox")
        {
            // BeginInvoke, because a modal window would block Invoke until it closes. The polling
            // Get calls below run inside the window's modal loop.
            IAsyncResult call = Form.BeginInvoke(action);
            // Gives up after 200 × 50 ms = 10 s.
            for (int i = 0; i < 200; i++)
            {
                Thread.Sleep(50);
                string text = Get(() =>
                {
                    Form box = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.GetType().Name.Contains(window));
                    if (box == null) return null;
                    string message = box.Text + "|" + string.Join("|", box.Controls.Cast<Control>().Select(c => c.Text));
                    // Private field values are appended too, so texts the window keeps only in
                    // fields can be checked.
                    foreach (FieldInfo f in box.GetType().GetFields(BindingFlags.Instance | BindingFlags.NonPublic)) message += "|" + f.Name + "=" + f.GetValue(box);
                    box.Close();
                    return message;
                });
                if (text != null)
                {
                    // Waits for the action to finish after its window closed, and rethrows its
                    // exception.
                    Form.EndInvoke(call);
                    return text;
                }
            }
            Assert.Fail("no message box");
            return null;
        }

        /// <summary>The main window's 3D view after a fresh frame.</summary>
        public static Bitmap Screen()
        {
            return Get(() =>
            {
                // Renders first so the capture shows the current state, not the last painted
                // frame.
                fForm.render();
                Bitmap bmp;
                RenderEngine.getScreen(out bmp);
                return bmp;
            });
        }

        /// <summary>How many pixels of the view differ from the background colour.</summary>
        public static int Drawn(Bitmap bmp)
        {
            // Config colours are 0..1; for example 0.5 × 255 + 0.5 = 128 after truncation.
            Color bg = Color.FromArgb((int)(Config.bgColorR * 255 + 0.5), (int)(Config.bgColorG * 255 + 0.5), (int)(Config.bgColorB * 255 + 0.5));
            int n = 0;
            // Samples every second pixel in both directions, so n counts about a quarter of the
            // differing pixels.
            for (int y = 0; y < bmp.Height; y += 2)
                for (int x = 0; x < bmp.Width; x += 2)
                {
                    Color c = bmp.GetPixel(x, y);
                    // A pixel counts only when its channel differences add up to more than 6. A
                    // pixel off by (2, 2, 2) still counts as background.
                    if (Math.Abs(c.R - bg.R) + Math.Abs(c.G - bg.G) + Math.Abs(c.B - bg.B) > 6) n++;
                }
            return n;
        }
    }
}
