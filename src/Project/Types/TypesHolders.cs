using EVRALIX.Serialization;

namespace EVRALIX.Project.Types
{
    /// <summary>Field reads for the binary formats of Distribution, DiagStepOutcome and Message.</summary>
    internal static class SBlockReader
    {
        public static short ReadVersion(ProjectReader r) => r.ReadInt16();
        public static int ReadInt(ProjectReader r) => r.ReadInt32();
        public static byte ReadByte(ProjectReader r) => r.ReadByte();
        public static bool ReadBool(ProjectReader r) => r.ReadBoolean();
        public static string ReadString(ProjectReader r) => r.ReadString();
    }

    /// <summary>The writes that mirror SBlockReader; each returns its byte count.</summary>
    internal static class SBlockWriter
    {
        public static int WriteVersion(ProjectWriter w, short version) => w.Write(version);
        public static int WriteInt(ProjectWriter w, int value) => w.Write(value);
        public static int WriteByte(ProjectWriter w, byte value) => w.Write(value);
        public static int WriteBool(ProjectWriter w, bool value) => w.Write(value);
        public static int WriteString(ProjectWriter w, string value) => w.WriteString(value);
    }

    /// <summary>XML element and attribute names of Distribution, DiagStepOutcome and Message.</summary>
    internal static class XmlObjectNames
    {
        public const string Name = "Name";
        public const string DistributionCurve = "DistributionCurve";
        public const string NormalCurve = "NormalCurve";
        public const string StdNormalCurve = "StdNormalCurve";
        public const string LogNormalCurve = "LogNormalCurve";
        public const string ExponentialCurve = "ExponentialCurve";
        public const string WeibullCurve = "WeibullCurve";
        public const string BetaCurve = "BetaCurve";
        public const string ID = "ID";
        public const string Value = "Value";
        public const string CustomValue = "CustomValue";
        public const string Description = "Description";
        public const string InterpretationID = "InterpretationID";
        public const string Type = "Type";
        public const string Content = "Content";
        public const string Destination = "Destination";
        public const string WaitForResponse = "WaitForResponse";
    }
}

namespace EVRALIX.Project.Types
{
    internal static class Check
    {
        public static void Require(bool condition, string message)
        {
            if (!condition)
                throw new System.ArgumentException(message);
        }
    }
}

namespace EVRALIX.Project.Types
{
    internal static class XmlWrite
    {
        public static void WriteString(System.Xml.XmlWriter writer, string name, string value) => writer.WriteElementString(name, value);
        public static void WriteInt32(System.Xml.XmlWriter writer, string name, string value) => writer.WriteElementString(name, value);
    }
}

namespace EVRALIX.Project.Types
{
    /// <summary>Element names of a ColorLabelCollection: each label is written and read as one ColorLabel element.</summary>
    internal static class Constants
    {
        public const string ARG_COLORLABEL = "ColorLabel", ARG_COLORLABELS = ARG_COLORLABEL;
    }

    /// <summary>Tool's XML attributes; DiagMLVersion's import reads the same two names.</summary>
    internal static class XMLTags
    {
        public const string AttrName = "Name", AttrVer = "Revision";
    }

    internal static class Tracking
    {
        public static void WriteAttributeString(System.Xml.XmlWriter writer, string name, string value) => writer.WriteAttributeString(name, value);
        public static void WriteEndElement(System.Xml.XmlWriter writer) => writer.WriteEndElement();
    }

    internal static class StringEmptyExtensions
    {
        public static bool Empty(this string s) => string.IsNullOrEmpty(s);
    }
}

namespace EVRALIX.Project.Types
{
    internal static class EVRALIXExceptionHandler
    {
        public static void ReportError(System.Exception e) => BasicExceptionHandler.Instance.AddException(e, typeof(EVRALIXExceptionHandler));
    }
}

namespace EVRALIX.Project.Types
{
    internal static class PBlockWriter
    {
        /// <summary>Writes a curve as ProjectReader.ReadObject reads it back.</summary>
        public static int WriteObject(ProjectWriter writer, IDSISerializer value) => writer.WriteObject(value);
    }

    internal static class EDVParser
    {
        /// <summary>Element names of value templates and array values.</summary>
        internal static class XmlNames
        {
            public const string LiteralIdRef = "LiteralID", NameRef = "Name", DescriptionRef = "Description", EntityRef = "Entity",
                DimensionRef = "Dimensions", ElementRef = "Element", ValueRef = "Value";
        }
    }
}

namespace EVRALIX.Project.Types
{
    internal static class XmlWrap
    {
        public static void WriteAttribute(System.Xml.XmlWriter writer, string name, string value) => writer.WriteAttributeString(name, value ?? string.Empty);
    }
}

namespace EVRALIX.Project.Types
{
    /// <summary>Element names of an outcome and of the value it holds.</summary>
    internal static class MlKeys
    {
        public const string Outcome_ID = "ID", Outcome_Value = "Value", Outcome_Name = "Name", Outcome_Description = "Description";
        public const string Outcome_InterpretationID = "InterpretationID", PrimitiveValue = "PrimitiveValue", CustomValue = "CustomValue";
    }

    internal static class OutcomeXmlWriterExtensions
    {
        public static void OpenNode(this System.Xml.XmlWriter writer, string name) => writer.WriteStartElement(name);
        public static void NodeAndContent(this System.Xml.XmlWriter writer, string name, string content) => writer.WriteElementString(name, content ?? string.Empty);
        public static void CloseNode(this System.Xml.XmlWriter writer) => writer.WriteEndElement();
    }
}
