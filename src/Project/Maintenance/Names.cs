namespace EVRALIX.Project.Maintenance
{
    internal static class Constants
    {
        internal const string DEFAULT_NO_FAULTS_FOUND_TEXT = "No faults found";
        internal const string NEWLINE = "\r\n";
        internal const int SIZEOF_INT = 4;
        internal const int SIZEOF_SHORT = 2;
        internal const string TAB = "\t";
    }

    internal static class GlobalXml
    {
        internal const string XML_ATTR = "XML_ATTR";
        internal const string XML_DESC = "XML_DESC";
        internal const string XML_DIAGMLVERSION = "XML_DIAGMLVERSION";
        internal const string XML_EQUIPMENTACTION = "XML_EQUIPMENTACTION";
        internal const string XML_IDNAME = "XML_IDNAME";
        internal const string XML_NAME = "XML_NAME";
    }

    internal static class Tag
    {
        internal const string ButtonLabel = "ButtonLabel";
        internal const string DescriptionSourceCollection = "DescriptionSourceCollection";
        internal const string DescriptionSources = "DescriptionSources";
        internal const string HashCode = "HashCode";
        internal const string ID = "ID";
        internal const string MaintenanceBehavior = "MaintenanceBehavior";
        internal const string MaintenanceType = "MaintenanceType";
        internal const string Messages = "Messages";
        internal const string Name = "Name";
        internal const string RepairItemGroup = "RepairItemGroup";
        internal const string RepairItems = "RepairItems";
        internal const string RetestBehavior = "RetestBehavior";
        internal const string ScreenLayoutID = "ScreenLayoutID";
    }

    internal static class XmlMl
    {
        /// <summary>Element names; FaultGroup matches the FAULTGROUP element FaultGroup.SaveToXml writes.</summary>
        internal static class Sel
        {
            internal const string FaultGroup = "FAULTGROUP";
            internal const string FaultGroupsHashList = "FaultGroupsHashList";
            internal const string HashCode = Tag.HashCode;
        }

        internal static class Attribute
        {
            internal const string HashCode = Tag.HashCode;
        }
    }
}

namespace EVRALIX.Project.Maintenance
{
    using System;
    using System.IO;
    using EVRALIX.Serialization;

    internal static class ReadAndWriteSupport
    {
        /// <summary>Reads the two-byte version that starts a record; a negative one means a damaged stream.</summary>
        public static short CheckAndThrowFileVersionNumberTwoBytes(ProjectReader reader)
        {
            short version = reader.ReadInt16();
            if (version < 0) throw new InvalidDataException("Bad file version " + version);
            return version;
        }

        public static int ReadSerializedInt32(ProjectReader reader) => reader.ReadInt32();
        public static string ReadSerializedString(ProjectReader reader) => reader.ReadString();
        public static double ReadSerializedDouble(ProjectReader reader) => reader.ReadDouble();
        public static int WriteSerializedFileVersionNumberTwoBytes(ProjectWriter writer, short version) => writer.Write(version);
        public static int WriteSerializedInt32(ProjectWriter writer, int value) => writer.Write(value);
        public static int WriteSerializedString(ProjectWriter writer, string value) => writer.Write(value);
        public static int WriteSerializedDouble(ProjectWriter writer, double value) => writer.Write(value);
    }

    internal static class StringUtil
    {
        /// <summary>Compares text with runs of digits taken as numbers, so "R2" sorts before "R10".</summary>
        public static int partcomp(string a, string b)
        {
            a = a ?? ""; b = b ?? "";
            int i = 0, j = 0;
            while (i < a.Length && j < b.Length)
            {
                if (char.IsDigit(a[i]) && char.IsDigit(b[j]))
                {
                    int si = i, sj = j;
                    while (i < a.Length && char.IsDigit(a[i])) i++;
                    while (j < b.Length && char.IsDigit(b[j])) j++;
                    string na = a.Substring(si, i - si).TrimStart('0'), nb = b.Substring(sj, j - sj).TrimStart('0');
                    int c = na.Length != nb.Length ? na.Length.CompareTo(nb.Length) : string.CompareOrdinal(na, nb);
                    if (c != 0) return c;
                }
                else
                {
                    int c = char.ToUpperInvariant(a[i]).CompareTo(char.ToUpperInvariant(b[j]));
                    if (c != 0) return c;
                    i++; j++;
                }
            }
            return (a.Length - i).CompareTo(b.Length - j);
        }
    }

    internal static class TextUtility
    {
        public static TXTextControl.TextControl CreateTextControl() => new TXTextControl.TextControl();
        public static string GetVisibleTextOnly(TXTextControl.TextControl tx) => tx.Text;
        public static void Dispose(TXTextControl.TextControl tx) => tx.Dispose();
    }
}

namespace EVRALIX.Project.Maintenance
{
    using EVRALIX.Serialization;

    internal static class DBIO
    {
        /// <summary>Skips the two-byte version that Write puts before the fields.</summary>
        public static void SkipDebugTag(ProjectReader reader) => reader.ReadInt16();
    }
}

namespace EVRALIX.Project.Maintenance
{
    using EVRALIX.Xml;

    internal static class XMLHelper
    {
        public static double GetDoubleValue(MlReader reader, string name) => reader.ReadDouble(name);
    }
}

namespace EVRALIX.Project.Maintenance
{
    internal static class IntTextExtensions
    {
        public static string ToStringInvariant(this int value) => value.ToString(System.Globalization.CultureInfo.InvariantCulture);
    }
}

namespace EVRALIX.Project.Maintenance
{
    internal static class XmlDescriptions
    {
        internal static class RepairItemsHashCodes
        {
            internal const string Tag = "RepairItemsHashCodes";
        }
    }

    internal static class ProjectGlobals
    {
        /// <summary>A document reference is relative to the design's root folder unless it is rooted.</summary>
        public static string GetFullPathToDocumentReference(string rootPath, string file) => System.IO.Path.Combine(rootPath ?? string.Empty, file);
    }

    internal static class EVRALIXFile
    {
        public static bool FileExists(string path) => System.IO.File.Exists(path);
    }
}
