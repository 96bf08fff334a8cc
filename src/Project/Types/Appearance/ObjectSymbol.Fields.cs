using System.Drawing;
using EVRALIX.Serialization;

namespace EVRALIX.Project.Types.Appearance
{
    /// <summary>The field reads and writes ObjectSymbol's binary and embedded formats use; each write returns its byte count.</summary>
    internal static class PDAObject
    {
        public static short ReadVersion(ProjectReader r) => r.ReadInt16();
        public static int ReadInt(ProjectReader r) => r.ReadInt32();
        public static Color ReadColor(ProjectReader r) => Color.FromArgb(r.ReadInt32());
        public static bool ReadBool(ProjectReader r) => r.ReadBoolean();
        public static double ReadDouble(ProjectReader r) => r.ReadDouble();
        public static string ReadString(ProjectReader r) => r.ReadString();
        public static int WriteVersion(ProjectWriter w, short version) => w.Write(version);
        public static int WriteInt(ProjectWriter w, int value) => w.Write(value);
        public static int WriteBool(ProjectWriter w, bool value) => w.Write(value);
        public static int WriteDouble(ProjectWriter w, double value) => w.Write(value);
        public static int WriteString(ProjectWriter w, string value) => w.WriteString(value);
    }

    /// <summary>ObjectSymbol's XML element names, read by Import and written by ExportXml.</summary>
    internal static class XMLProject
    {
        public const string XMLObjectSymbol_Symbol_ID = "Symbol_ID";
        public const string XMLObjectSymbol_Color = "Color";
        public const string XMLObjectSymbol_Height = "Height";
        public const string XMLObjectSymbol_Width = "Width";
        public const string XMLObjectSymbol_IsFlipHorizontal = "IsFlipHorizontal";
        public const string XMLObjectSymbol_IsFlipVertical = "IsFlipVertical";
        public const string XMLObjectSymbol_Rotation = "Rotation";
        public const string XMLObjectSymbol_DefaultViewName = "DefaultViewName";
    }
}
