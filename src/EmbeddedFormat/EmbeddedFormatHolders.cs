using System;
using EVRALIX.Serialization;

namespace EVRALIX.EmbeddedFormat
{
    /// <summary>Revision texts of embedded versions.</summary>
    internal static class DesignViewerConstants
    {
        public const string RevisionIncrement = "1.0.0.1";
        public const string VersionNameSeparator = "_";
    }

    /// <summary>Element and attribute names of an embedded version in XML.</summary>
    internal static class DesignViewerDesignFile
    {
        public const string NameElement = "Name";
        public const string RevisionElement = "Revision";
        public const string DateElement = "Date";
        public const string PublisherElement = "Publisher";
        public const string PublishToolElement = "PublishTool";
        public const string ToolNameAttribute = "Name";
        public const string ToolVersionAttribute = "Version";
        public const string CommentElement = "Comment";
        public const string DateFormat = "{0:s}";
    }

    /// <summary>Tag of each entry of a list written to XML.</summary>
    internal static class XmlDoc
    {
        public const string STR_CLASS_ITEM = "Item";
    }

    /// <summary>Reads and writes the 16-bit version number each record starts with.</summary>
    internal static class Int16_Performer
    {
        public const int kClassSize = ProjectWriter.SIZE_INT16;

        public static short Read(ProjectReader reader) => reader.ReadInt16();

        public static int Write(this short value, ProjectWriter writer) => writer.Write(value);
    }

    internal static class DateTime_Performer
    {
        public static DateTime Read(ProjectReader reader) => reader.ReadDateTime();

        public static int Write(ProjectWriter writer, DateTime value) => writer.Write(value);
    }
}

namespace EVRALIX.Utility.FileFormat
{
    /// <summary>Versions of the embedded record layout.</summary>
    public enum version : short
    {
        v1_4 = 0x0104
    }
}
