// Stands in for the maker's Powertek library, which can't be had: written from its callers.
// An OpenGL context on a control's X window through GLX, on Mono's own X display.
using System;
using System.Drawing;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Tao.Platform.X11;

namespace Powertek.OpenGl
{
    public class TaoGlContext
    {
        private IntPtr fDisplay = IntPtr.Zero;
        private IntPtr fWindow = IntPtr.Zero;
        private IntPtr fContext = IntPtr.Zero;
        private Control fControl;

        /// <summary>A double-buffered RGBA compatibility context with a depth buffer, made current.</summary>
        public bool CreateContext(Control control)
        {
            return Create(control, IntPtr.Zero);
        }

        /// <summary>A context that shares textures, buffers and programs with another one.</summary>
        public bool CreateSharedContext(TaoGlContext shareWith, Control control)
        {
            return Create(control, shareWith == null ? IntPtr.Zero : shareWith.fContext);
        }

        public void MakeCurrent()
        {
            if (fContext != IntPtr.Zero)
                Glx.glXMakeCurrent(fDisplay, fWindow, fContext);
        }

        public void SwapBuffers()
        {
            if (fContext == IntPtr.Zero)
                return;
            Glx.glXSwapBuffers(fDisplay, fWindow);
            // Mono sizes a form's client window like the whole form; the drawable must keep the
            // client size, or the program's viewport and mouse picking miss the visible area.
            IntPtr root;
            int x, y, border, depth, width, height;
            Size client = fControl.ClientSize;
            if (fControl is Form && XGetGeometry(fDisplay, fWindow, out root, out x, out y, out width, out height, out border, out depth) != 0
                && (width != client.Width || height != client.Height) && client.Width > 0 && client.Height > 0)
                XResizeWindow(fDisplay, fWindow, client.Width, client.Height);
        }

        [DllImport("libX11.so.6")]
        private static extern int XGetGeometry(IntPtr display, IntPtr drawable, out IntPtr root, out int x, out int y,
            out int width, out int height, out int border, out int depth);

        [DllImport("libX11.so.6")]
        private static extern int XResizeWindow(IntPtr display, IntPtr window, int width, int height);

        public void ReleaseContext()
        {
            if (fContext == IntPtr.Zero)
                return;
            if (Glx.glXGetCurrentContext() == fContext)
                Glx.glXMakeCurrent(fDisplay, IntPtr.Zero, IntPtr.Zero);
            Glx.glXDestroyContext(fDisplay, fContext);
            fContext = IntPtr.Zero;
        }

        private bool Create(Control control, IntPtr shareList)
        {
            try
            {
                Type xplat = Type.GetType("System.Windows.Forms.XplatUIX11, System.Windows.Forms");
                if (xplat == null)
                    return false;
                BindingFlags flags = BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public;
                fControl = control;
                fWindow = control.Handle;
                fDisplay = (IntPtr)xplat.GetField("DisplayHandle", flags).GetValue(null);
                int screen = (int)xplat.GetField("ScreenNo", flags).GetValue(null);
                int[] attributes = { Glx.GLX_RGBA, Glx.GLX_DOUBLEBUFFER, Glx.GLX_RED_SIZE, 8, Glx.GLX_RED_SIZE + 1, 8,
                                     Glx.GLX_RED_SIZE + 2, 8, Glx.GLX_DEPTH_SIZE, 24, 0 };
                IntPtr visual = Glx.glXChooseVisual(fDisplay, screen, attributes);
                if (visual == IntPtr.Zero)
                    return false;
                fContext = Glx.glXCreateContext(fDisplay, visual, shareList, true);
                if (fContext == IntPtr.Zero)
                    return false;
                if (!Glx.glXMakeCurrent(fDisplay, fWindow, fContext))
                {
                    ReleaseContext();
                    return false;
                }
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}
