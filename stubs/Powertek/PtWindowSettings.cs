// Stands in for the maker's Powertek library, which can't be had: written from its callers.
using System;
using System.Drawing;
using System.Windows.Forms;
using Microsoft.Win32;

namespace Powertek
{
    /// <summary>
    /// Bounds of one secondary window, kept in the registry under the given name.
    /// </summary>
    public class PtWindowSettings
    {
        private readonly string fName;
        private int fLeft, fTop, fWidth, fHeight;
        private bool fRestoreBounds, fMaximized;

        public PtWindowSettings(string name)
        {
            fName = name;
        }

        public void SetDefaults(int left, int top, int width, int height, bool restoreBounds, bool maximized)
        {
            fLeft = left; fTop = top; fWidth = width; fHeight = height;
            fRestoreBounds = restoreBounds; fMaximized = maximized;
        }

        public void ReadSettings(string registryPath)
        {
            fLeft = ReadInt(registryPath, "Left", fLeft);
            fTop = ReadInt(registryPath, "Top", fTop);
            fWidth = ReadInt(registryPath, "Width", fWidth);
            fHeight = ReadInt(registryPath, "Height", fHeight);
            fRestoreBounds = ReadInt(registryPath, "RestoreBounds", fRestoreBounds ? 1 : 0) != 0;
            fMaximized = ReadInt(registryPath, "Maximized", fMaximized ? 1 : 0) != 0;
        }

        public void SaveSettings(string registryPath)
        {
            Registry.SetValue(registryPath, fName + "Left", fLeft);
            Registry.SetValue(registryPath, fName + "Top", fTop);
            Registry.SetValue(registryPath, fName + "Width", fWidth);
            Registry.SetValue(registryPath, fName + "Height", fHeight);
            Registry.SetValue(registryPath, fName + "RestoreBounds", fRestoreBounds ? 1 : 0);
            Registry.SetValue(registryPath, fName + "Maximized", fMaximized ? 1 : 0);
        }

        /// <summary>Gives the form the remembered bounds.</summary>
        public void ApplyTo(Form form)
        {
            form.StartPosition = FormStartPosition.Manual;
            if (fRestoreBounds)
                form.Bounds = new Rectangle(fLeft, fTop, fWidth, fHeight);
            form.WindowState = fMaximized ? FormWindowState.Maximized : FormWindowState.Normal;
        }

        /// <summary>Remembers the form's bounds.</summary>
        public void StoreFrom(Form form)
        {
            fMaximized = form.WindowState == FormWindowState.Maximized;
            Rectangle r = form.WindowState == FormWindowState.Normal ? form.Bounds : form.RestoreBounds;
            fLeft = r.Left; fTop = r.Top; fWidth = r.Width; fHeight = r.Height;
        }

        private int ReadInt(string registryPath, string key, int defaultValue)
        {
            object value = Registry.GetValue(registryPath, fName + key, defaultValue);
            return value == null ? defaultValue : Convert.ToInt32(value);
        }
    }
}
