namespace EVRALIX.Project.Design
{
    /// <summary>XML element names DesignObject.Import reads.</summary>
    internal static class MLStrings
    {
        public const string EdSys = "Parent_Item_ID";
        public const string EffSys = "ParentItemID";
        public const string Parent_Object_ID = "Parent_Object_ID";
        public const string Name = "Name";
        public const string MultiLine_Name = "MultiLine_Name";
        public const string Version = "Version";
        public const string Appearance = "Appearance";
    }
}

namespace EVRALIX.Project.Design
{
    internal static class ExceptionHandling
    {
        /// <summary>Records an exception an import caught and went on from.</summary>
        public static void HandleException(System.Exception e) => BasicExceptionHandler.Instance.AddException(e, typeof(ExceptionHandling));
    }
}

namespace EVRALIX.Project.Design
{
    internal static class Rendering
    {
        public static readonly System.Drawing.Font HighlightFont = System.Drawing.SystemFonts.DefaultFont;

        /// <summary>Marks a symbol that failed to draw with a red "?" at the drawing origin.</summary>
        public static void ErrorOut(System.Drawing.Graphics g, System.Drawing.Font font) => g.DrawString("?", font, System.Drawing.Brushes.Red, 0, 0);
    }
}

namespace EVRALIX.Project.Design
{
    internal static class DesignXmlWriterExtensions
    {
        /// <summary>Writes a text element; a null value gives an empty element.</summary>
        public static void WriteElementAttributeString(this System.Xml.XmlWriter writer, string name, string value) => writer.WriteElementString(name, value ?? string.Empty);
    }
}

namespace EVRALIX.Project.Design
{
    internal static class DesignConstants
    {
        /// <summary>Label colour on an unfilled or light symbol.</summary>
        public static readonly System.Drawing.Color DefaultDrawingColor = System.Drawing.Color.Black;
    }

    /// <summary>Writes parts of an object body in the layouts ProjectReader.ReadObject / ReadEmbeddedClassData read.</summary>
    internal static class Serializer
    {
        public static int WriteBody(EVRALIX.Serialization.ProjectWriter writer, EVRALIX.Serialization.IDSISerializer value) => writer.WriteObject(value);

        public static int WriteEmbeddedFormatClass(EVRALIX.Serialization.ProjectWriter writer, EVRALIX.Serialization.IDSIEmbeddedSerializer value) => writer.WriteEmbeddedObject(value);
    }
}

namespace EVRALIX.Project.Design
{
    /// <summary>UUT's XML names: attributes when written, nodes when imported.</summary>
    internal static class FileDeclaration
    {
        public const string _ID = "ID", _NAME = "Name", _DESC = "Description", _VERSION = "Version";
    }

    internal static class XmlHelper
    {
        public static void StartNode(System.Xml.XmlWriter writer, string name) => writer.WriteStartElement(name);
        public static void WriteAttr(System.Xml.XmlWriter writer, string name, string value) => writer.WriteAttributeString(name, value ?? string.Empty);
        public static void WriteAttr(System.Xml.XmlWriter writer, string name, int value) => writer.WriteAttributeString(name, System.Xml.XmlConvert.ToString(value));
        public static void EndNode(System.Xml.XmlWriter writer) => writer.WriteEndElement();
    }
}

namespace EVRALIX.Project.Design
{
    internal static class ColorCompareExtensions
    {
        /// <summary>True when both colours have the same ARGB value, whether named or not.</summary>
        public static bool Compare(this System.Drawing.Color a, System.Drawing.Color b) => a.ToArgb() == b.ToArgb();
    }
}

namespace EVRALIX.Project.Design
{
    internal static class XmlStrings
    {
        public const string ItemAspectCollectionElement = "ItemAspects", ItemAspectElement = "ItemAspect";
    }

    internal static class StringConvert
    {
        public static string ToString(ref int value) => System.Xml.XmlConvert.ToString(value);
    }

    /// <summary>Element names of a design comment.</summary>
    internal static class EVRALIXXmlFiles
    {
        public const string ParentItemID = "ParentItemID", ParentObjectID = "ParentObjectID", Title = "Title", Revision = "Revision";
        public const string Status = "Status", Contact = "Contact", Description = "Description";
    }
}

namespace EVRALIX.Project.Design
{
    internal static class Constants
    {
        /// <summary>Separator of the port keys in a PortDependent attribute.</summary>
        public const string LINEDELIM = "\n";
        /// <summary>ParentID of the top hierarchy, which takes the UUT's name.</summary>
        public const int FUNCTION_HIER_ID = 1;
        public const string COMMENTS_NAME = "Comment: ";
        /// <summary>Smallest font size, in points, at which port labels are drawn.</summary>
        public const float PORT_MIN_FONT_SIZE = 4f;

        // Direction arrows (ShapeView.DrawFlagAnnotation), in the 0..60 grid of symbol vectors: the arrow head's
        // length is FLOAT_ARROW_ASPECT_RATIO times the symbol's aspect ratio, halved (ORIGIN) for two-way shapes.
        public const double Empty_Rotation = 0, ONE = 1, ORIGIN = 2;
        public const int MaxSizeOfDirectionSymbol = 60;
        public const double FLOAT_ARROW_ASPECT_RATIO = 30, SYMBOL_MAXIMUM_ARROW_RATIO = MaxSizeOfDirectionSymbol / FLOAT_ARROW_ASPECT_RATIO;
    }

    /// <summary>Port positions lie in a unit square: 0 and 1 are its edges (PortAppearance.ComputeBounds).</summary>
    internal static class Length
    {
        public const int Inch = 1;
    }
}
