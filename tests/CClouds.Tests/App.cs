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
        private static FormMaster fForm;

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
            // host that is the host's folder, so the data folders of this build are linked there.
            foreach (string dir in new[] { "data", "shader", "colors" })
            {
                string link = Path.Combine(Application.StartupPath, dir);
                Process.Start("ln", "-sfn " + Path.Combine(AppDomain.CurrentDomain.BaseDirectory, dir) + " " + link).WaitForExit();
            }
            Type program = typeof(FormMaster).Assembly.GetType("CClouds.Program");
            MethodInfo main = program.GetMethod("Main", BindingFlags.Static | BindingFlags.NonPublic);
            Thread ui = new Thread(() => main.Invoke(null, null));
            ui.IsBackground = true;
            ui.SetApartmentState(ApartmentState.STA);
            ui.Start();
            FieldInfo form = program.GetField("form", BindingFlags.Static | BindingFlags.NonPublic);
            for (int i = 0; i < 600 && (fForm == null || !fForm.IsHandleCreated || !RenderEngine.Initialized); i++)
            {
                Thread.Sleep(50);
                fForm = (FormMaster)form.GetValue(null);
            }
            Assert.True(RenderEngine.Initialized);
            WaitFor(() => Form.Visible);
        }

        public static void Do(Action action)
        {
            Form.Invoke(action);
        }

        public static T Get<T>(Func<T> func)
        {
            return (T)Form.Invoke(func);
        }

        /// <summary>Waits until the condition, read on the UI thread, holds.</summary>
        public static void WaitFor(Func<bool> condition, int seconds = 60)
        {
            DateTime end = DateTime.Now.AddSeconds(seconds);
            while (!Get(condition))
            {
                Assert.True(DateTime.Now < end, "timed out");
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
                    item = items.OfType<ToolStripMenuItem>().First(i => i.Text == text);
                    items = item.DropDownItems;
                }
                item.PerformClick();
            });
        }

        /// <summary>The main window's 3D view after a fresh frame.</summary>
        public static Bitmap Screen()
        {
            return Get(() =>
            {
                fForm.render();
                Bitmap bmp;
                RenderEngine.getScreen(out bmp);
                return bmp;
            });
        }

        /// <summary>How many pixels of the view differ from the background colour.</summary>
        public static int Drawn(Bitmap bmp)
        {
            Color bg = Color.FromArgb((int)(Config.bgColorR * 255 + 0.5), (int)(Config.bgColorG * 255 + 0.5), (int)(Config.bgColorB * 255 + 0.5));
            int n = 0;
            for (int y = 0; y < bmp.Height; y += 2)
                for (int x = 0; x < bmp.Width; x += 2)
                {
                    Color c = bmp.GetPixel(x, y);
                    if (Math.Abs(c.R - bg.R) + Math.Abs(c.G - bg.G) + Math.Abs(c.B - bg.B) > 6) n++;
                }
            return n;
        }
    }
}
