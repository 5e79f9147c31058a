/*
 * Declares a Win32 MSG-shaped struct and imports User32's PeekMessage, which inspects the thread's
 * message queue without waiting. SuppressUnmanagedCodeSecurity skips the runtime's security stack
 * walk on each call.
 */
using System;
using System.Drawing;
using System.Security;
using System.Runtime.InteropServices;

namespace CClouds
{
    internal class NativeMethods
    {
        public struct Message
        {

            public IntPtr hWnd;
            public UInt32 msg;
            public IntPtr wParam;
            public IntPtr lParam;
            public UInt32 time;
            /// <summary>
            /// System.Drawing.Point holds two ints, matching the native POINT in MSG.
            /// </summary>
            public Point p;

        }

        [DllImport("User32.dll", CharSet = CharSet.Auto)]
        [SuppressUnmanagedCodeSecurity]
        public static extern bool PeekMessage(out Message msg, IntPtr hWnd, UInt32 messageFilterMin, UInt32 messageFilterMax, UInt32 flags);

    }
}
