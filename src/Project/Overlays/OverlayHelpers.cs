using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Globalization;
using System.Linq;
using System.Xml;
using EVRALIX.Xml;

namespace EVRALIX.Project.Overlays
{
    /// <summary>Element names of a popup-message instance.</summary>
    internal static class OverlayReferences
    {
        public const string Label = "OverlayMessageReferenceInstance";
        public const string LocationLabel = "Location";
        public const string LeaderLinesLabel = "LeaderLinePoint";
        public const string LeaderLinesContainerLabel = "LeaderLine";
    }

    internal static class CentralMasterDB2Xml
    {
        public static UsageType ReadOverlayUsageType(MlReader reader, string name) => OverlayUsageClass.ParseUsageType(reader.ReadString(name));

        public static int ReadFKID(MlReader reader, string name) => reader.ReadInt32(name);
    }

    internal static class ConvertData
    {
        /// <summary>Reads an attribute (or, without <paramref name="attribute"/>, the element text) as an int.</summary>
        public static object XmlReadValue(MlReader reader, string name, bool attribute) =>
            int.Parse(attribute ? reader.GetXmlReader().GetAttribute(name) : reader.ReadString(name), CultureInfo.InvariantCulture);
    }

    internal static class EVRALIXXmlNode
    {
        public static void WriteStartElement(XmlWriter writer, string name) => writer.WriteStartElement(name);

        public static void WriteEndElement(XmlWriter writer) => writer.WriteEndElement();
    }

    internal static class XmlWriteElement
    {
        public static void Point(XmlWriter writer, PointF point, string name) => writer.WritePoint(point, name);
    }

    internal static class RectElement
    {
        public static RectangleF ReadRectangleFVersioned(MlReader reader, string name) => reader.ReadRectangleF(name);

        public static void WriteRectangleElement(XmlWriter writer, RectangleF rectangle, string name) => writer.WriteRectangleF(rectangle, name);
    }

    /// <summary>Extended data that this version does not use: the rest of the element is passed over.</summary>
    internal static class ExtendedDataImporter
    {
        public static void Import(MlReader reader, string name) => reader.ConcludeElement(name);
    }

    internal static class WindowsFormsUtils
    {
        public static Pen BluePen => new Pen(Color.Blue);

        public static void DrawDottedRectangle(Graphics g, Pen pen, float x, float y, float width, float height)
        {
            using (Pen dotted = (Pen)pen.Clone())
            {
                dotted.DashStyle = DashStyle.Dot;
                g.DrawRectangle(dotted, x, y, width, height);
            }
        }
    }

    internal static class OverlayExtensions
    {
        public static void ExportPointF(this XmlWriter writer, string name, PointF point) => writer.WritePoint(point, name);

        public static void WritePointFF(this XmlWriter writer, PointF point, string name) => writer.WritePoint(point, name);

        public static void WriteRectangleF(this XmlWriter writer, RectangleF rectangle, string name)
        {
            MlWriter.WriteStartElement(writer, rectangle, name);
            MlWriter.WriteEndElement(writer, rectangle);
        }

        public static RectangleF RectToRectF(this Rectangle rectangle) => rectangle;

        public static RectangleF RectToRectF(this RectangleF rectangle) => rectangle;

        /// <summary>"X,Y,Width,Height" in the invariant culture.</summary>
        public static string ConvertRectangleFToString(this RectangleF r) =>
            string.Join(",", new[] { r.X, r.Y, r.Width, r.Height }.Select(v => v.ToString(CultureInfo.InvariantCulture)));

        public static RectangleF ConvertStringToRectangleF(this string text)
        {
            float[] v = text.Split(',').Select(s => float.Parse(s, CultureInfo.InvariantCulture)).ToArray();
            return new RectangleF(v[0], v[1], v[2], v[3]);
        }

        public static bool InvStringCompare(this string text, string other) => string.Compare(text, other, StringComparison.InvariantCultureIgnoreCase) == 0;

        /// <summary>Adds a rectangle with corners rounded by a quarter of its shorter side.</summary>
        public static void AddRoundRectangle(this GraphicsPath path, Rectangle bounds)
        {
            int d = Math.Max(1, Math.Min(bounds.Width, bounds.Height) / 2);
            path.AddArc(bounds.X, bounds.Y, d, d, 180, 90);
            path.AddArc(bounds.Right - d, bounds.Y, d, d, 270, 90);
            path.AddArc(bounds.Right - d, bounds.Bottom - d, d, d, 0, 90);
            path.AddArc(bounds.X, bounds.Bottom - d, d, d, 90, 90);
            path.CloseFigure();
        }
    }
}

namespace EVRALIX.Project.Overlays.VectorElements
{
    /// <summary>Element and attribute names of an arc in the overlay XML.</summary>
    internal static class PJ7Consts
    {
        public const string Arc = "OverlayArc";
        public const string XLeft = "XLeft";
        public const string YTop = "YTop";
        public const string Width = "Width";
        public const string Height = "Height";
        public const string StartAngle = "StartAngle";
        public const string SweepAngle = "SweepAngle";
    }

    internal static class PJ7NodeConverter
    {
        public static void HandleNode(string text, out float value) => value = float.Parse(text, System.Globalization.CultureInfo.InvariantCulture);

        public static string HandleNode(float value) => value.ToString(System.Globalization.CultureInfo.InvariantCulture);
    }
}

namespace EVRALIX.Project.Overlays
{
    internal static class DASH
    {
        internal static class GroupFactory
        {
            internal static class RelatedHelper
            {
                /// <summary>The part of a related-file name after its '&gt;'; a name without one throws.</summary>
                public static string getRootElemName(string filename) => filename.Substring(filename.IndexOf('>') + 1 > 0 ? filename.IndexOf('>') + 1 : throw new FormatException(filename));
            }
        }
    }
}

namespace EVRALIX.Project.Overlays
{
    internal static class StringUtil
    {
        public static int partcomp(string a, string b) => Maintenance.StringUtil.partcomp(a, b);
    }

    internal static class EVRALIXException
    {
        public static void LogException(Exception e, Type source) => BasicExceptionHandler.Instance.AddException(e, source);
    }
}
