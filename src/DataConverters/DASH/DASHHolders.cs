using System;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Xml;
using EVRALIX.Xml;

namespace EVRALIX.DataConverters.DASH
{
    /// <summary>Path node element and attribute names and the text layout of a path node.</summary>
    internal static class Constants
    {
        public const string XML_NODE = "Node";
        public const string XML_ATTR_TYPE = "Type";
        public const string XML_ATTR_LEG_TYPE = "OriginalType";
        public const string XML_ATTR_LEG_NEXT = "OriginalNext";
        public const string XML_ATTR_REASON = "Reason";
        public const string SB_PREFIX = "\r\n";
        public const int SB_INDENT_SIZE = 4;
        public const string SB_PATH_NODE = "<Node Type=\"{0}\" Reason=\"{1}\">{2}</Node>";
        public const string SB_PATH_NODE_SAFE = "<Node Type=\"{0}\">{1}</Node>";
        public const string XML_VAL_ERR_UNKNOWN = "UNKNOWN";
        public const string XML_VAL_ERR_SUBCALC_FAILED = "SUBCALC_FAILED";
        public const string XML_VAL_ERR_SHORT_CIRCUIT = "SHORT_CIRCUIT";
        public const string XML_VAL_ERR_OLD_TO_NEW_FAILURE = "OLD_TO_NEW_FAILURE";
        public const string XML_VAL_ERR_OTHER = "OTHER";
    }

    /// <summary>Set-ambiguity names; the fault-code attributes are compared lowered.</summary>
    internal static class DVConstants
    {
        public const string Ambiguity = "Ambiguity";
        public const string AmbiguitySuspect = "Suspect";
        public const string OriginalAmbiguitySuspect = "OriginalSuspect";
        public const string AmbiguityFaultCode = "faultcode";
        public const string OriginalAmbiguityFaultCode = "originalfaultcode";
    }

    internal static class Xmlstrings
    {
        public const string TYPE_NAMEADDIETM = "AddIETM";
        public const string ATTRIB_FAULTCODE = "FaultCode";
        public const string ATTRIB_TASK = "Task";
        public const string ATTRIB_ORIGFAULTCODE = "OriginalFaultCode";
        public const string ATTRIB_ORIGTASK = "OriginalTask";
    }

    internal static class ShapeAttributeNames
    {
        public const string FaultCode = "FaultCode";
        public const string OriginalFaultCode = "OriginalFaultCode";
    }

    internal static class ShapeElementNames
    {
        public const string Ambiguities = "Ambiguities";
        public const string Ambiguity = "Ambiguity";
        public const string OriginalAmbiguities = OriginalAmbiguity; // read one suspect per element, as written
        public const string OriginalAmbiguity = "OriginalAmbiguity";
    }

    internal static class ProjectCommon
    {
        public const string SubscriptionDelimiterAsString = "!";
        public const string TestConditionTagName = "TestCondition";
        public const string TestConditionCollectionTagName = "TestConditions";
        public const string DecisionShape_Statement_Attribute = "statement";
        public const string DecisionShape_BackVisible_Attribute = "backVisible";
        public const string Yes_Shape_Statement_Attribute = DecisionShape_Statement_Attribute;
        public const string Yes_Shape_Backvisible_Attribute = DecisionShape_BackVisible_Attribute;
    }

    /// <summary>Statement element names.</summary>
    internal static class EL
    {
        public const string Statement = "Statement";
        public const string Key = "Key";
        public const string Text = "Text";
        public const string Image = "Image";
        public const string File = "File";
    }

    internal static class DASHDoc
    {
        public const string FIELD_PATH_NAME = "FieldPath";
        public const string OPERATOR_ATTRIBUTE_NAME = "Operator";
        public const string CONDITION_MASK = "Mask";
        public const string CONDITION_VALUE_NAME = "Value";
    }

    /// <summary>Values holding this delimiter are code for the generator, not plain text.</summary>
    internal static class GeneratorOptions
    {
        public const string Delimiter = "!";
    }

    internal static class DASHSubfunctionStrings
    {
        public const string ElementName = "Subfunction";
        public const string DisplayNameAttribute = "DisplayName";
        public const string DisplayNameElementName = "DisplayName";
        public const string TestTypeAttribute = "TestType";
        public const string NameAttribute = "Name";
        public const string NextIDAttribute = "NextID";
        public const string PrefixAttribute = "Prefix";
        public const string IdAttribute = "ID";
    }

    internal static class DASHShapeCollectionStrings
    {
        public const string ElementName = "Shapes";
    }

    internal static class PublicConstants
    {
        internal static class NodeName
        {
            public const string SubscriptionsShape = "Subscriptions";
            public const string ErrorSequence = "ErrorSequence";
            public const string SetVariablesShape = "SetVariables";
            public const string SetVariableAssignments = "Assignments";
            public const string KeyValuePair = "KeyValuePair";
        }
    }

    internal static class Constant
    {
        public const string S_0040_Subfunction = "Subfunction";
        public const string S_0011_SubFunctionName = "SubFunctionName";
        public const string S_0100_Shapes = "Shapes";
    }

    /// <summary>Shorthand condition text: the separator between conditions and the "defined as" wording.</summary>
    internal static class ShorthandConditionText
    {
        public const string ConditionSeparator = "!";
        public const string Defined_as_ = "Defined as ";
        public const string Defined_as = "Defined as";
    }

    internal static class ClauseWriter { public static void AppendClause(StringBuilder sb, string label, string value) => sb.Append(label).Append(value); }

    internal static class BoolParser
    {
        public static bool TryParse(string s, ref bool value)
        {
            if (!bool.TryParse(s, out bool parsed))
                return false;
            value = parsed;
            return true;
        }
    }

    internal static class XmlUtility
    {
        public static bool ImportList(MlReader reader, MlReader.Import import, string element, string endElement) => reader.ImportElements(import, element, endElement);
    }

    internal static class StringUtil
    {
        public static int partcomp(string a, string b) => EVRALIX.Project.Maintenance.StringUtil.partcomp(a, b);
    }

    internal static class Check { public static string Trim(string s) => s?.Trim(); }
    internal static class DASHProject { public const string RESOURCES_FOLDER = "Resources"; }
    internal static class Logger { public static void LogException(Exception ex) => Trace.TraceError(ex.ToString()); }

    internal static class DASHDesignerProjectKeys
    {
        public const string USER_CHOICE = "UserChoice";
        public const string TEST_CONDITIONS = "TestConditions";
    }

    internal static class Localization
    {
        public const string AlertDash = "{0} - {1}";
        public const string AddIETMShapeLabel = "Add IETM";
        public const string AddIETM = "Fault code: {0}, task: {1}";
    }

    internal static class ScenarioReader
    {
        public static string GetTagForAttribute(string name, string value) => string.Format(" {0}=\"{1}\"", name, value);

        /// <summary>Division slashes (U+2215) and full-width slashes become plain ones.</summary>
        public static string ConvertLongSlashes(string s) => s?.Replace('\u2215', '/').Replace('\uFF0F', '/');
    }

    internal static class StreamExtension
    {
        /// <summary>Opens a file that another program may hold open.</summary>
        public static Stream ReadLockedStream(string path, FileMode mode, FileAccess access) => new FileStream(path, mode, access, FileShare.ReadWrite);
    }

    internal static class StringExtension
    {
        /// <summary>The path with the suffix appended.</summary>
        public static string SuffixWith(string suffix, string path) => path + suffix;
    }

    internal static class EncryptionExtension
    {
        /// <summary>The password part of the address's user information, empty when there is none.</summary>
        public static string GetPassword(Uri uri)
        {
            int i = uri.UserInfo.IndexOf(':');
            return i < 0 ? string.Empty : Uri.UnescapeDataString(uri.UserInfo.Substring(i + 1));
        }
    }

    internal static class Utility { public static string StrPair(string name, string value) => string.Format(" {0}=\"{1}\"", name, value); }

    internal static class DASHExtensions
    {
        public static bool NotNullOrEmpty(this string s) => !string.IsNullOrEmpty(s);
        public static bool IsNullOrEmpty(this string s) => string.IsNullOrEmpty(s);
        public static bool EqualsIgnoreCase(this string a, string b) => string.Equals(a, b, StringComparison.OrdinalIgnoreCase);
        public static string FormatWith(this string format, params object[] args) => string.Format(format, args);
        public static bool TryParseBoolean(this string s, out bool value) => bool.TryParse(s, out value);
        public static bool TryParse(this string s, out bool value) => bool.TryParse(s, out value);
        public static string ToStringProperCase(this bool b) => b.ToString();
        public static string Dup(this char c, int count) => new string(c, Math.Max(count, 0));
        public static string UrlToOsPath(this string url) => new Uri(url).LocalPath;

        /// <summary>A field of a shape row without surrounding blanks and quotes.</summary>
        public static string Strip(this string s) => (s ?? string.Empty).Trim().Trim('"');

        /// <summary>The name with its first letter in capitals.</summary>
        public static string ReplaceProperCase(this string s) => string.IsNullOrEmpty(s) ? s : char.ToUpperInvariant(s[0]) + s.Substring(1);

        public static string ReplaceXmlEntities(this string s) =>
            s.Replace("&lt;", "<").Replace("&gt;", ">").Replace("&quot;", "\"").Replace("&apos;", "'").Replace("&amp;", "&");

        /// <summary>Letters, '_' and the digits up to lastDigit stay; any other character becomes replacement.</summary>
        public static string MakeValidName(this string s, char replacement, char lastDigit)
        {
            StringBuilder sb = new StringBuilder(s.Length);
            foreach (char c in s)
                sb.Append(char.IsLetter(c) || c == '_' || (c >= '0' && c <= lastDigit) ? c : replacement);
            return sb.ToString();
        }

        public static void AppendAttrib(this StringBuilder sb, string name, string value) => sb.AppendFormat(" {0}=\"{1}\"", name, value);
        public static void AppendAttributeString(this StringBuilder sb, string name, string value) => sb.AppendAttrib(name, value);
        public static void AppendName(this StringBuilder sb, string name, string value) => sb.AppendAttrib(name, value);
        public static void AppendProperty(this StringBuilder sb, string name, string value) => sb.AppendFormat("{0}: {1}\n", name, value);
        public static void WriteAttribute(this XmlWriter w, string name, string value) => w.WriteAttributeString(name, value);
        public static MlReader REXml(this XmlReader reader) => MlReader.CreateMlReader(reader);
        public static void ProcessException(this Exception e, Type source) => Trace.TraceError("{0}: {1}", source.Name, e);
    }
}

namespace EVRALIX.TextUtility
{
    internal static class Util { public static string Repeat(char c, int count) => new string(c, Math.Max(count, 0)); }
}
