using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Diagnostics;

namespace EVRALIX.Draw.EMF
{
    // Helpers the EMF records call.

    internal static class DRTConsoleApp { public static void DebugException(Exception ex) => Debug.WriteLine(ex); }

    internal static class DslUtilities
    {
        public static void FillPath(Graphics g, Brush brush, GraphicsPath path) => g.FillPath(brush, path);
        public static void DrawPath(Graphics g, Pen pen, GraphicsPath path) => g.DrawPath(pen, path);
        public static string FormatMatrix(Matrix m) => string.Join(", ", m.Elements);
    }

    internal static class BitmapUtil
    {
        /// <summary>A copy of the bitmap in black and white, split at half brightness; alpha is kept.</summary>
        public static Bitmap ConvertToMono(Bitmap source)
        {
            Bitmap result = new Bitmap(source.Width, source.Height);
            for (int y = 0; y < source.Height; y++)
                for (int x = 0; x < source.Width; x++)
                {
                    Color c = source.GetPixel(x, y);
                    int v = c.GetBrightness() < 0.5f ? 0 : 255;
                    result.SetPixel(x, y, Color.FromArgb(c.A, v, v, v));
                }
            return result;
        }
    }
}
