using System.Xml;

namespace EVRALIX.Project
{
    public sealed partial class ProjectItem
    {
        // XML names: the item element, then the fields Import reads and WriteXml writes.
        private const string NODE_ITEM_OBJECT = "ProjectItem", NODE_PROJECT_ID = "ProjectID", NODE_ITEM_PROJECTID = NODE_PROJECT_ID,
            NODE_ITEM_NAME = "Name", NODE_SUBDIR = "SubDirectory", NODE_ITEM_DESCRIPTION = "Description", NODE_ITEM_VERSION = "Version",
            NODE_ITEM_THUMBNAIL = "Thumbnail", NODE_ITEM_DISPLAYTHUMBNAIL = "DisplayThumbnail", NODE_ITEM_DIAGNOSTICFILE = "DiagnosticFile",
            NODE_ITEM_PARENTID = "ParentID", NODE_ITEM_CATEGORY = "Category", NODE_ITEM_TESTRESULTSFILE = "TestResultsFile",
            NODE_ITEM_PROMPTFORRESULTSFILE = "PromptForResultsFile", NODE_ITEM_DIAGMATRIX = "DependencyMatrices",
            NODE_ITEM_TRDDEFINITIONS = "TRDDefinitions", NODE_ITEM_DASH = "DASHConverter",
            NODE_ITEM_BAEDIAGSHEET = EVRALIX.DataConverters.RALNERELDiagSheet.RALNERELDiagnosticSpreadsheetOptions.RALNERELDiagnosticSpreadsheetOptions_Name,
            NODE_ITEM_SORTPOSITION = "SortPosition";
        // Messages, file names and sizes CreateDiagnostic, ConfirmDiagnosticFile and RelocateFiles use.
        private const string FORMAT_ITEM_DIR_NOT_EXISTS = "The folder of this item does not exist. Choose OK to create it: ",
            CAP_ITEM_DIR_NOT_EXISTS = "Folder Not Found", CAP_CREATE_DIAGNOSTIC_ERROR = "Create Diagnostic",
            DESIGN_FILE_EXTENSION = ".dsd", DIAGNOSTIC_FILE_EXTENSION = ".wbtdiagx", COMPANION_FILE_SUFFIX = Constant.BackupFileExtension,
            SECONDARY_PROCEDURES_REFERENCE_NAME = "Secondary Procedures";
        private const int MAX_LEVEL = 100;
        private const double DEFAULT_PANEL_SIZE = 0.5;
    }

    /// <summary>The element writer ProjectItem.WriteXml calls.</summary>
    internal static class DSIXMLWriter
    {
        public static void EVRALIXStartWriteEndNode(XmlWriter writer, string name) => writer.WriteStartElement(name);
        public static void EVRALIXEndNode(XmlWriter writer) => writer.WriteEndElement();
        public static void EVRALIXWriteNode(XmlWriter writer, string name, string value) => writer.WriteElementString(name, value ?? string.Empty);
        public static string EVRALIXConvertInt32(ref int value) => XmlConvert.ToString(value);
        public static string EVRALIXConvertBoolean(ref bool value) => XmlConvert.ToString(value);
    }
}
