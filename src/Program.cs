/*
 * Starts the application: it builds the main form, attaches an OpenGL context to it, initialises
 * the render engine, and then drives rendering from the Windows Forms idle event while the form's
 * message loop runs. If either the context or the engine fails to start, Main returns before the
 * message loop, so the form is never shown. Each idle event draws at most one frame, and a 1 ms
 * timer keeps posting messages so that idle events keep arriving.
 */
using System;
using System.Windows.Forms;
using System.Threading;
using Powertek.OpenGl;


namespace CClouds
{
    static class Program
    {
        private static FormMaster form;     //parent form of GUI controls
        /// <summary>
        /// Public so other code can reach the context; it is set to null when creation fails.
        /// </summary>
        public static TaoGlContext taoGlContext;    //OpenGL context

        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);

            form = new FormMaster();
            taoGlContext = new Powertek.OpenGl.TaoGlContext();
            bool isGlSuccess = taoGlContext.CreateContext(form);
            if (!isGlSuccess)
            {
                MessageBox.Show("OpenGl Context Creation Failed. Program will quit now", Config.appCaption, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                taoGlContext = null;
                return;
            }
            // The engine is initialised only after the context exists, and on failure the context
            // is released before Main leaves.
            bool isSuccess = RenderEngine.init();
            if (!isSuccess)
            {
                if (taoGlContext != null)
                {
                    taoGlContext.ReleaseContext();
                }
                return;
            }

            Application.Idle += OnApplicationIdle;
            System.Windows.Forms.Timer idleTimer = new System.Windows.Forms.Timer();
            // Each tick posts a message, and once that message is handled the loop becomes idle
            // again and raises the Idle event.
            idleTimer.Interval = 1;
            idleTimer.Tick += delegate { };   // wakes the loop, so that Idle comes again
            idleTimer.Start();
            Application.Run(form);
        }

        private static void OnApplicationIdle(object sender, EventArgs e)
        {
            // AppStillIdle flips on every read, so the body runs once and the next check ends the
            // loop, returning control to the message loop.
            while (AppStillIdle)
            {
                if (form != null)
                {
                    // Frames are drawn only while the window is visible; a minimized form sleeps
                    // 50 ms instead of drawing.
                    if (((form.WindowState == FormWindowState.Normal) ||
                        (form.WindowState == FormWindowState.Maximized)))
                    {
                        // No frame is drawn while the form reports that it is processing.
                        if (form.appState != AppState.Processing)
                        {
                            form.render();
                        }
                    }
                    else
                    {
                        // Release the thread.
                        Thread.Sleep(50);
                    }
                }
            }
        }

        private static bool fIdleFrame;

        private static bool AppStillIdle
        {
            get
            {
                // one frame a call: on Mono the idle timer calls again while no input waits
                fIdleFrame = !fIdleFrame;
                return fIdleFrame;
            }
        }
    }
}
