using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Diagnostics;
using System.IO;
using System.Text;

namespace EVRALIX.Draw.EMF
{
    // One-line helpers the EMF records call; each hands on to the plain BCL call.
    internal static class Holder020 { public static uint twn(BinaryReader r) => r.ReadUInt32(); }
    internal static class Holder022 { public static byte[] twr(BinaryReader r, int count) => r.ReadBytes(count); }
    internal static class Holder023 { public static Encoding twt() => Encoding.Unicode; }
    internal static class Holder032 { public static void txl(GraphicsPath path) => path?.Reset(); }
    internal static class Holder048 { public static PointF tyr(Point p) => p; }
    internal static class Holder070 { public static int uaj(BinaryReader r) => r.ReadInt32(); }
    internal static class Holder076 { public static byte uav(BinaryReader r) => r.ReadByte(); }
    internal static class Holder083 { public static short ubj(BinaryReader r) => r.ReadInt16(); }
    internal static class Holder088 { public static Encoding ubt(int codePage) => Encoding.GetEncoding(codePage); }
    internal static class Holder089 { public static string ubv(Encoding e, byte[] bytes) => e.GetString(bytes); }
    internal static class Holder090 { public static void ubx(GraphicsPath path, PointF a, PointF b) => path.AddLine(a, b); }
    internal static class Holder091 { public static void ubz(Graphics g, Pen pen, PointF a, PointF b) => g.DrawLine(pen, a, b); }
    internal static class Holder092 { public static void ucb(Graphics g, Pen pen, Point[] points) => g.DrawLines(pen, points); }
    internal static class Holder093 { public static string ucd(ref uint value) => value.ToString(); }
    internal static class Holder129 { public static Color uex() => Color.LightGray; }
    internal static class Holder130 { public static Color uez() => Color.Gray; }
    internal static class Holder131 { public static Color ufb() => Color.DarkGray; }
    internal static class BrushColorSource { public static Color ozw() => Color.White; }
    internal static class ColorFactory { public static Color qio() => Color.Black; }
    internal static class DefaultColorProvider { public static Color pwm() => Color.Transparent; }
    internal static class TextFormatter { public static string rvh(string a, string b) => a + b; }
    internal static class StringFormatter3 { public static string poi(object a, object b) => string.Concat(a, b); }
    internal static class HeaderFormatter { public static string qfu(string a, string b, string c) => a + b + c; }
    internal static class ListFactory4 { public static List<int> svw() => new List<int>(); }
    internal static class ListAppender2 { public static void sxk(List<int> list, int value) => list.Add(value); }
    internal static class GraphicsDrawer2 { public static void sza(Graphics g, Pen pen, GraphicsPath path) => g.DrawPath(pen, path); }
    internal static class EnumeratorDisposer { public static void DisposeEnumerator(IDisposable d) => d.Dispose(); }

    internal static class DRTConsoleApp { public static void DebugException(Exception ex) => Debug.WriteLine(ex); }
    internal static class Logger { public static void ErrorMessage(Exception ex) => Trace.WriteLine(ex); }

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
