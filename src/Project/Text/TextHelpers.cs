using System;
using System.Xml;

namespace EVRALIX.Project.Text
{
    internal static class CommonOperations
    {
        public static bool IsStringNullOrEmpty(string text) => string.IsNullOrEmpty(text);
    }

    /// <summary>Collection tags of the description-source XML; the reader finds the items by the tag name.</summary>
    internal static class IXmlProducer
    {
        public static void WriteBeginCollectionTag(XmlWriter writer, string name) => writer.WriteStartElement(name);
        public static void WriteEndTag(XmlWriter writer) => writer.WriteEndElement();
    }

    internal static class XmlProducer
    {
        /// <summary>Base64 element text, as MlReader.ReadBase64Tag reads it.</summary>
        public static void WriteBytes(XmlWriter writer, string name, byte[] data) => writer.WriteElementString(name, Convert.ToBase64String(data));
    }

    internal static class Global
    {
        public static class Logger
        {
            public static void WriteException(Exception ex) => System.Diagnostics.Trace.WriteLine(ex);
        }
    }

    /// <summary>
    /// The conversion between the stored form of a specified text and the text control's format is
    /// not known to this build, so both directions refuse.
    /// </summary>
    internal static class ResourceHelper
    {
        public static byte[] SSM_ToASM(byte[] stored) => throw new NotSupportedException("stored specified-text format, not part of this build");
        public static byte[] ASM_ToSSM(byte[] text) => throw new NotSupportedException("stored specified-text format, not part of this build");
    }
}
