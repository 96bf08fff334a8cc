using System;
using System.Drawing;
using System.Windows.Forms;

namespace EVRALIX.Utility
{
    /// <summary>Which DPI a scale is read for; every kind reads the screen's DPI here.</summary>
    public enum DpiType
    {
        Pixel,
        DeviceDpi,
        Vertical,
        Effective,
        Screen,
        View,
        Device
    }

    public static partial class Global
    {
        /// <summary>Rounds a scaled layout value to whole pixels.</summary>
        public static int LPInt(float value) { return (int)Math.Round(value); }

        /// <summary>Ratio of the screen DPI to the 96 DPI the layout units are written in.</summary>
        public static void GetDotNetRatio(Point point, DpiType type, ref float xratio, ref float yratio)
        {
            float dpx, dpy;
            Drawing.GetScaleFactor(point, type, out dpx, out dpy);
            xratio = dpx / 96f;
            yratio = dpy / 96f;
        }

        public static void GetDotNetRatio(Control control, DpiType type, ref float xratio, ref float yratio)
        {
            using (Graphics g = control.CreateGraphics())
            {
                xratio = g.DpiX / 96f;
                yratio = g.DpiY / 96f;
            }
        }
    }

    public static partial class Drawing
    {
        /// <summary>The screen DPI, horizontally and vertically.</summary>
        public static void GetScaleFactor(Point point, DpiType type, out float dpx, out float dpy)
        {
            using (Graphics g = Graphics.FromHwnd(IntPtr.Zero))
            {
                dpx = g.DpiX;
                dpy = g.DpiY;
            }
        }
    }

    public static class DpiLayoutTools
    {
        /// <summary>Dialog base units of the default dialog font: a quarter of the average
        /// character width and an eighth of the font height, in pixels.</summary>
        public static void ConvertPixelsToDluFromFont(Point point, DpiType type, ref float baseUnitWidth, ref float baseUnitHeight)
        {
            Font font = SystemFonts.MessageBoxFont ?? Control.DefaultFont;
            const string sample = "ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz";
            using (Graphics g = Graphics.FromHwnd(IntPtr.Zero))
            {
                SizeF size = g.MeasureString(sample, font);
                baseUnitWidth = size.Width / sample.Length / 4f;
                baseUnitHeight = font.GetHeight(g) / 8f;
            }
        }
    }
}

namespace EVRALIX.Controls
{
    public static class ControlDpiExtensions
    {
        /// <summary>The control's DPI, and a layout distance of <paramref name="units"/> pixels at 96 DPI scaled horizontally and vertically.</summary>
        public static void Ratios(this Control control, out float dpiX, out float dpiY, int units, out int horizontal, out int vertical)
        {
            using (Graphics g = control.CreateGraphics())
            {
                dpiX = g.DpiX;
                dpiY = g.DpiY;
            }
            horizontal = (int)Math.Round(units * dpiX / 96f);
            vertical = (int)Math.Round(units * dpiY / 96f);
        }
    }
}
