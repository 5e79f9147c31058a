// Stands in for the maker's Powertek library, which can't be had: written from its callers.
using System;
using System.IO;
using System.Threading;
using System.Windows.Forms;

namespace Powertek.Debug
{
    /// <summary>
    /// Catches the program's unhandled exceptions, logs them with a time stamp and shows them.
    /// </summary>
    public static class PtBugTracker
    {
        private static Form fMainForm;
        private static string fLogFile;
        private static string fAppName;
        private static bool fActive;

        public static void Init(Form mainForm, string logFilePath, string applicationName)
        {
            Abort();
            fMainForm = mainForm;
            fLogFile = logFilePath.Replace('\\', Path.DirectorySeparatorChar);
            fAppName = applicationName;
            Application.ThreadException += OnThreadException;
            AppDomain.CurrentDomain.UnhandledException += OnUnhandledException;
            fActive = true;
        }

        public static void Abort()
        {
            if (!fActive) return;
            Application.ThreadException -= OnThreadException;
            AppDomain.CurrentDomain.UnhandledException -= OnUnhandledException;
            fActive = false;
        }

        private static void OnThreadException(object sender, ThreadExceptionEventArgs e)
        {
            Report(e.Exception);
        }

        private static void OnUnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            Report(e.ExceptionObject as Exception);
        }

        private static void Report(Exception ex)
        {
            string text = ex == null ? "Unknown error" : ex.ToString();
            try
            {
                File.AppendAllText(fLogFile, DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + " " + text + Environment.NewLine);
            }
            catch (IOException) { }
            catch (UnauthorizedAccessException) { }
            if (fMainForm != null && !fMainForm.IsDisposed && !fMainForm.InvokeRequired)
                MessageBox.Show(fMainForm, text, fAppName, MessageBoxButtons.OK, MessageBoxIcon.Error);
            else
                MessageBox.Show(text, fAppName, MessageBoxButtons.OK, MessageBoxIcon.Error);
        }
    }
}
