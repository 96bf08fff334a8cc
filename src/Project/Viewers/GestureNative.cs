using System;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace EVRALIX.APIs
{
    /// <summary>Win32 structures of the touch-gesture API (winuser.h).</summary>
    internal static class APIsStructs
    {
        [StructLayout(LayoutKind.Sequential)]
        public struct GESTURECONFIG
        {
            public int dwID;
            public int dwWant;
            public int dwBlock;
        }

        [StructLayout(LayoutKind.Sequential)]
        public struct POINTS
        {
            public short x;
            public short y;
        }

        [StructLayout(LayoutKind.Sequential)]
        public struct GESTUREINFO
        {
            public int cbSize;
            public int dwFlags;
            public int dwID;
            public IntPtr hwndTarget;
            public POINTS ptsLocation;
            public int dwInstanceID;
            public int dwSequenceID;
            public long ullArguments;
            public int cbExtraArgs;
        }
    }

    internal static class NativeMethods
    {
        [DllImport("user32.dll")]
        [return: MarshalAs(UnmanagedType.Bool)]
        public static extern bool SetGestureConfig(IntPtr hWnd, int dwReserved, int cIDs, ref APIsStructs.GESTURECONFIG pGestureConfig, int cbSize);

        [DllImport("user32.dll")]
        [return: MarshalAs(UnmanagedType.Bool)]
        public static extern bool GetGestureInfo(IntPtr hGestureInfo, ref APIsStructs.GESTUREINFO pGestureInfo);
    }
}

namespace EVRALIX.Project.Viewers
{
    internal enum DpiType
    {
        Device
    }

    internal static class DpiExtensions
    {
        /// <summary>Gives the control's device resolution as a factor of 96 dpi.</summary>
        public static void SetupDevices(this Control control, DpiType type, ref float scaleX, ref float scaleY)
        {
            using (Graphics g = control.CreateGraphics())
            {
                scaleX = g.DpiX / 96f;
                scaleY = g.DpiY / 96f;
            }
        }
    }
}
