using System;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Xml;
using EVRALIX.Serialization;

namespace EVRALIX.Workbench.Session
{
    internal static class ObjectReader { public static short Preprocess(ProjectReader reader) => reader.ReadVersion(); }
    internal static class ObjectWriter { public static int WriteHeader(ProjectWriter writer, short version) => writer.WriteVersion(version); }

    internal static class StringReaderWriter
    {
        public static string Read(ProjectReader reader) => reader.ReadString();
        public static int Write(ProjectWriter writer, string value) => writer.Write(value);
    }

    internal static class ReaderWriterUtils
    {
        public static int ReadToIntWithMarker(ProjectReader reader) => reader.ReadInt32();
        public static int WriteIntWithMarker(ProjectWriter writer, int value) => writer.Write(value);
        public static int Write(ProjectWriter writer, IDSISerializer value) => writer.WriteClassData(value);
    }

    /// <summary>
    /// A point in time as the session file stores it.
    /// </summary>
    internal struct TimeStamp
    {
        public TimeStamp(DateTime time) { Time = time; }
        public DateTime Time { get; }
    }

    internal static class TimeStampPrep
    {
        public static TimeStamp ConvertTime(DateTime time) => new TimeStamp(time);
        public static DateTime ToTimestamp(TimeStamp stamp) => stamp.Time;
        public static int Write(ProjectWriter writer, TimeStamp stamp) => writer.Write(stamp.Time);
        public static TimeStamp Read(ProjectReader reader) => new TimeStamp(reader.ReadDateTime());
    }

    internal static class Ex
    {
        /// <summary>
        /// Records an error that the caller has handled.
        /// </summary>
        public static void Catch(Exception error, Type source) => Trace.TraceError("{0}: {1}", source.Name, error);
    }

    internal static class WorkbenchEncoding
    {
        public const string Default = "utf-8";
    }

    internal sealed class EncodingChecker
    {
        public static readonly EncodingChecker Instance = new EncodingChecker();

        /// <summary>
        /// The encoding of that name, or null when the name is unknown.
        /// </summary>
        public Encoding ComputeEncoding(string name)
        {
            try { return Encoding.GetEncoding(name); }
            catch (ArgumentException) { return null; }
        }
    }

    internal static class XMLCommon
    {
        public static readonly XmlWriterSettings GlobalXmlWriterSettings = new XmlWriterSettings { Indent = true };
        public static readonly XmlReaderSettings GlobalXmlReaderSettings = new XmlReaderSettings();

        /// <summary>
        /// The Version attribute of the file's root element, or empty when it has none.
        /// </summary>
        public static string GetFileVersion(string filename)
        {
            using (XmlReader reader = XmlReader.Create(filename, new XmlReaderSettings { IgnoreWhitespace = true }))
                return reader.MoveToContent() == XmlNodeType.Element ? reader.GetAttribute("Version") ?? string.Empty : string.Empty;
        }

        /// <summary>
        /// A file is compatible when it names no version or one at least the minimum.
        /// </summary>
        public static bool CheckVersionCompatibility(string minimum, string fileVersion) =>
            !Version.TryParse(fileVersion, out Version version) || version >= new Version(minimum);
    }
}

namespace EVRALIX.Workbench.Session.FileSystem
{
    internal static class Common
    {
        /// <summary>
        /// The folder part of a path, ending with a separator.
        /// </summary>
        public static string GetFilePath(string path) => Path.GetDirectoryName(path) + Path.DirectorySeparatorChar;
    }
}
