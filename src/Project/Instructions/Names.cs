namespace EVRALIX.Project.Instructions
{
    internal static class MlNames
    {
        internal const string EXPECTED_COST = "EXPECTED_COST";
        internal const string EXPECTED_TIME = "EXPECTED_TIME";
        internal const string SETUP_ID = "SETUP_ID";
        internal const string SETUP_IDS = "SETUP_IDS";
    }

    internal static class MlNamesInstructions
    {
        internal const string TEST = "TEST";
        internal const string TEST_STEP = "TEST_STEP";
    }

    internal static class XML
    {
        internal const string DetailKWD = "DetailKWD";
        internal const string EditRedlineDataKWD = "EditRedlineDataKWD";
        internal const string EndKWD = "EndKWD";
        internal const string StartKWD = "StartKWD";
        internal const string TypeKWD = "TypeKWD";
    }
}

namespace EVRALIX.Project.Instructions
{
    using System.Xml;

    internal static class XmlFunctions
    {
        public static void WriteStartNode(XmlWriter writer, string name) => writer.WriteStartElement(name);
        public static void WriteEndNode(XmlWriter writer) => writer.WriteEndElement();
        public static void WriteScalarAttribute(XmlWriter writer, string name, object value) =>
            writer.WriteAttributeString(name, System.Convert.ToString(value, System.Globalization.CultureInfo.InvariantCulture));
    }
}

namespace EVRALIX.Project.Instructions
{
    internal static class XmlId
    {
        public static int ReadID(EVRALIX.Xml.MlReader reader, string name) => reader.ReadInt32(name);
    }
}

namespace XmlTags
{
    /// <summary>Element names RemediationInstructions writes and reads back.</summary>
    internal static class RemediationInstructionXmlTags
    {
        internal const string XrsHeader = "XrsHeader";
        internal const string ID = "ID";
        internal const string RemediationItemID = "RemediationItemID";
        internal const string RemediationObjectID = "RemediationObjectID";
        internal const string RemediationType = "RemediationType";
        internal const string ExpectedCost = "ExpectedCost";
        internal const string ExpectedTime = "ExpectedTime";
    }
}
