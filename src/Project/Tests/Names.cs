namespace EVRALIX.Project.Tests
{
    internal static class ModelStringsEnglish
    {
        internal const string ALL = "All";
        internal const string NONE = "None";
    }

    internal static class ProjectResources
    {
        internal const string NameTemplate = "{0}";
    }

    internal static class ProjectXml
    {
        internal static class LimitComparison
        {
            internal const string ComparisonArithmetic = "ComparisonArithmetic";
            internal const string Operator = "Operator";
        }

        internal static class ComparisonArithmetic
        {
            internal const string Comparison = "Comparison";
            internal const string SignificantDigits = "SignificantDigits";
            internal const string Units = "Units";
        }

        internal static class Writer
        {
            public static void Write(System.Xml.XmlWriter writer, string name, string value) => writer.WriteElementString(name, value);
            public static void WriteCData(System.Xml.XmlWriter writer, string text) => writer.WriteCData(text);
        }

        internal const string Button1IconFileNode = "Button1IconFileNode";
        internal const string Button1TextColorNode = "Button1TextColorNode";
        internal const string Button1TextNode = "Button1TextNode";
        internal const string Button2IconFileNode = "Button2IconFileNode";
        internal const string Button2TextColorNode = "Button2TextColorNode";
        internal const string Button2TextNode = "Button2TextNode";
        internal const string ButtonIconTypeNode = "ButtonIconTypeNode";
        internal const string DefaultName = "DefaultName";
        internal const string DescriptionSection = "DescriptionSection";
        internal const string DescriptionSourceSection = "DescriptionSourceSection";
        internal const string GuidedTroubleshootingDescriptionTypeNode = "GuidedTroubleshootingDescriptionTypeNode";
        internal const string IDAttribute = "IDAttribute";
        internal const string IDSection = "IDSection";
        internal const string InfoDesignNameNode = "InfoDesignNameNode";
        internal const string MessageDefinitionIDNode = "MessageDefinitionIDNode";
        internal const string MessageDefinitionNode = "MessageDefinitionNode";
        internal const string NameNode = "NameNode";
        internal const string NameSection = "NameSection";
        internal const string ParameterBehaviorNode = "ParameterBehaviorNode";
        internal const string ResultReferenceIDNode = "ResultReferenceIDNode";
        internal const string RetestBehaviorNode = "RetestBehaviorNode";
        internal const string ScreenLayoutIDSection = "ScreenLayoutIDSection";
        internal const string SendIPAddress = "SendIPAddress";
        internal const string SendTcpPort = "SendTcpPort";
        internal const string TestBehaviorNode = "TestBehaviorNode";
        internal const string TestDetailsSection = "TestDetailsSection";
        internal const string TestEvaluationType = "TestEvaluationType";
    }
}

namespace EVRALIX.Project.Tests
{
    internal static class StringUtilities
    {
        public static string UpperCase(string text) => text?.ToUpperInvariant();
    }
}

namespace EVRALIX.Project.Tests
{
    internal static class Utilities
    {
        internal static class MathUtilities
        {
            public static double RoundToSignificantDigits(double value, int digits) => EVRALIX.Project.Tests.Implement.MathE.RemoveInsignificance(value, digits);
        }
    }

    internal static class Sys
    {
        /// <summary>The caller swallows the exception on purpose.</summary>
        public static void Ignore(System.Exception e) { }
    }
}

namespace EVRALIX.Project.Tests
{
    internal static class XmlWriterRawExtensions
    {
        public static void WriteRawXmlChars(this System.Xml.XmlWriter writer, string text) => writer.WriteRaw(text);
    }
}
