namespace EVRALIX.Project.Tests.Results
{
    internal static class ProjectConstants
    {
        internal const string AttributeName = "AttributeName";
        internal const string DelimitWithLineFeeds = "DelimitWithLineFeeds";
        internal const string Description = "Description";
        internal const string ID = "ID";
        internal const string IDMatchType = "IDMatchType";
        internal const string MatchDelimeter = "MatchDelimeter";
        internal const string Name = "Name";
        internal const string PROJECTSEPARATOR = "PROJECTSEPARATOR";
        internal const string TestResultsReference = "TestResultsReference";
        internal const string Type = "Type";
        internal const string UseMatchList = "UseMatchList";
    }

    internal static class ProjectSerializationSupport
    {
        internal const int DEFAULT_INT_SIZE = 4;
        internal const int DEFAULT_SHORT_SIZE = 2;
    }

    internal static class ResultsConstants
    {
        internal const string CLASSIFICATION = "CLASSIFICATION";
        internal const string COMMENT = "COMMENT";
        internal const string ENDDATETIME = "ENDDATETIME";
        internal const string ERRORMESSAGE = "ERRORMESSAGE";
        internal const string FAILOUTCOMEID = "FAILOUTCOMEID";
        internal const string LIMITTYPE = "LIMITTYPE";
        internal const string RESULT = "RESULT";
        internal const string RESULTBY = "RESULTBY";
        internal const string RESULTTYPE = "RESULTTYPE";
        internal const string RESULTVALUE = "RESULTVALUE";
        internal const string RESULT_NODE = "RESULT_NODE";
        internal const string STARTDATETIME = "STARTDATETIME";
        internal const string TESTPARAM1 = "TESTPARAM1";
        internal const string TESTPARAM2 = "TESTPARAM2";
        internal const string TESTRESULT_NODE = "TESTRESULT_NODE";
        internal const string TEST_NODE = "TEST_NODE";
    }

    internal static class SIZEOF
    {
        internal const int BoolSize = 1;
        internal const int UnsignedShort = 2;
    }

    internal static class XmlConstants
    {
        internal const string LIMITS_TYPE = "LIMITS_TYPE";
        internal const string PDEL_LIMITS = "PDEL_LIMITS";
        internal const string PDEL_MULTI_OUTCOME_MATCH_TYPE = "PDEL_MULTI_OUTCOME_MATCH_TYPE";
        internal const string PDEL_RESULTS_ATTRIBUTE = "PDEL_RESULTS_ATTRIBUTE";
        internal const string PDEL_RESULTS_EXTENSION = "PDEL_RESULTS_EXTENSION";
        internal const string PDEL_TEST_RESULTS = "PDEL_TEST_RESULTS";
        internal const string PDEL_TEST_RESULTS_TYPE = "PDEL_TEST_RESULTS_TYPE";
    }
}

namespace EVRALIX.Project.Tests.Results
{
    using System;
    using EVRALIX.Serialization;
    using EVRALIX.Xml;

    internal static class ProjectBuilder
    {
        /// <summary>No end marker is written, so it adds no bytes.</summary>
        internal const int ENDTYPE = 0;
        public static int WriteFileVersion(ProjectWriter writer, short version) => writer.Write(version);
        public static int WriteInt(ProjectWriter writer, int value) => writer.Write(value);
        public static int WriteString(ProjectWriter writer, string value) => writer.Write(value ?? "");
        public static int WriteByte(ProjectWriter writer, byte value) => writer.Write(value);
        public static int WriteBool(ProjectWriter writer, bool value) => writer.Write(value);
    }

    internal static class DXmlSerialize
    {
        public static string FilenameImport(MlReader reader, string element) => reader.ReadStringData(element);
    }

    internal static class XmlBasicObjectReader
    {
        public static bool ReadBool(MlReader reader, string name) => reader.ReadBooleanData(name);
        public static string ReadString(MlReader reader, string name) => reader.ReadStringData(name);
    }

    internal static class DateTimeEx
    {
        /// <summary>Marks an unset time.</summary>
        public static readonly DateTime Empty = DateTime.MinValue;
    }
}

namespace EVRALIX.Project.Tests.Results
{
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Xml.Linq;

    /// <summary>Reads option files that hold one element per option under the root.</summary>
    internal static class Tools
    {
        private static XElement Root(string file) => File.Exists(file) ? XDocument.Load(file).Root : null;

        public static IEnumerable<string> GetXmlOptionNames(string file)
        {
            XElement root = Root(file);
            return root == null ? Enumerable.Empty<string>() : root.Elements().Select(e => e.Name.LocalName).ToList();
        }

        public static string GetXmlOption(string file, string name, string defaultValue)
        {
            XElement option = Root(file)?.Element(name);
            return option == null ? defaultValue : option.Value;
        }
    }
}

namespace EVRALIX.Project.Tests.Results
{
    using EVRALIX.Xml;

    internal static class XmlIntReader
    {
        public static int ReadInt32(MlReader reader, string name) => reader.ReadIntData(name);
    }
}

namespace EVRALIX.Project.Tests.Results
{
    internal static class ResultsType
    {
        internal const TestResultsType None = TestResultsType.None;
    }
}

namespace EVRALIX.Project.Tests.Results
{
    internal static class MessageLogger
    {
        public static void LogError(System.Exception ex, System.Type source) => System.Diagnostics.Trace.TraceError(source.Name + ": " + ex);
    }
}
