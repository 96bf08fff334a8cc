namespace EVRALIX.Workbench
{
    // Element names WorkbenchDiagnostic reads (WorkbenchDiagnostic.XmlReading.cs): the names its own WriteXml and the
    // collections' writers put in the file.
    internal static class MlNames
    {
        internal const string GUID = "GUID";
        internal const string ID = "id";
        internal const string NAME = "name";
        internal const string DESCRIPTION = "description";
        internal const string DESIGN_FILE = "DesignFile";
        internal const string DYNAMIC_REASONER_FILE = "DynamicReasonerFile";
        internal const string VIEWS = "View";
        internal const string VERSION = "Version";
        internal const string THUMBNAIL_IMAGE = "ThumbnailImage";
        internal const string BIT_DESCRIPTIONS = "BITDescriptions";
        internal const string SUBSETS_EXCLUDED_ITEMS = "SubsetsExcludedItems";
        internal const string REFERENCES = "References";
        internal const string DOCUMENT_REFERENCES = "DocumentReferences";
        internal const string REQUIREMENT = "Requirement";
        internal const string DEFAULT_VIEWS = "Panel";
        internal const string DIAGNOSTICS = "TestDetailsSection";
        internal const string STRATEGY = "DesignProcedure";
        internal const string Reports = "Reports";
        internal const string CONFIGURATION_POPUP_MESSAGES = "PopupMessages";
        internal const string CONFIGURATION_MESSAGESETS = "MessageSets";
        internal const string TEST_DEFAULTS = "testDefaults";
        internal const string FAULTGROUP_DEFAULTS = "FaultGroupDefaults";
        internal const string DEFAULT_IP_ADDRESS = "DefaultIPAddress";
        internal const string DEFAULT_TCP_PORT = "DefaultPortNumber";
        internal const string TEST_CODE_ATTRIBUTE = "TestCodeAttribute";
    }

    internal static class BITMessagesXGMML { internal const string BIT_MESSAGES = "BITMessages"; }
    internal static class XGMML { internal const string NODE_VIEW = "NodeView"; }
    internal static class PublishingXGMML { internal const string SECTION_Publish = "WebPublishOptions"; }
    internal static class TestResultsXGMML { internal const string SECTION_TestResults = "TestResultsConfiguration"; }
    internal static class FaultGroupXGMML
    {
        internal const string SECTION_FaultGroups = "FaultGroupCollection";
        internal const string SECTION_FaultGroupHash = "FaultGroupHashListCollection";
        internal const string SECTION_RepairItemFaultGroups = "RepairItemFaultGroups";
    }
    internal static class ScriptsXGMML { internal const string SECTION_ObjectScripts = "SCRIPT_OBJECT_COLLECTION"; }
    internal static class SessionReportS { internal const string SectionSessionReportOptions = "SessionReportOptions"; }
    internal static class MlViews { internal const string ViewCategories = "ViewCategoryList"; }
    internal static class MlScripts { internal const string Layouts = "layoutList"; }
    internal static class AspectsXGMML { internal const string SECTION_ItemAspects = "ItemAspects"; }
    internal static class StartupXGMML { internal const string SECTION = "StartupConfiguration"; }
    internal static class SelectionSetsXGMML { internal const string SECTION = "SelectionSets"; }
    internal static class CombinationSubsetsXGMML { internal const string SECTION = "CombinationSubsets"; }
    internal static class EmbeddedConfigurationXGMML { internal const string Embedded = "EmbeddedDiagnosticConfiguration"; }

    namespace XG
    {
        internal static class Workbench
        {
            internal const string CLASSIFICATIONS = "Classifications";
            internal const string CLASSIFICATION_ITEMS = "ClassItems";
            internal const string USER_AGREEMENTS = "UserAgreements";
        }
    }
}
