// Stands in for the maker's Powertek library, which can't be had: written from its callers.
// An OpenGL context on a control's X window through GLX, on Mono's own X display.
using System;
using System.Reflection;
using System.Windows.Forms;
using Tao.Platform.X11;

namespace Powertek.OpenGl
{
    public class TaoGlContext
    {
        private IntPtr fDisplay = IntPtr.Zero;
        private IntPtr fWindow = IntPtr.Zero;
        private IntPtr fContext = IntPtr.Zero;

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
            if (fContext != IntPtr.Zero)
                Glx.glXSwapBuffers(fDisplay, fWindow);
        }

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
