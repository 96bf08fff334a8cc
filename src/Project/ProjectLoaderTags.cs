namespace EVRALIX.Project
{
    /// <summary>DiagML element names read by ProjectLoader's ID pass; they match the names ProjectData's import reads.</summary>
    internal static class Icd
    {
        internal static class ProjectTypes
        {
            internal const string ProjectData = "DiagML";
            internal const string DesignData = "DesignData";
            internal const string MaintenanceData = "Maintenance";
            internal const string TestData = "TestData";
            internal const string DiagnosticStrategyData = "Diagnostics";
            internal const string ItemData = "Item";
            internal const string ObjectData = "ItemObjects";
            internal const string IoObjectData = "IoObject";
            internal const string AnnotationObjectData = "AnnoObject";
            internal const string OutputFunctionData = "Function";
            internal const string FailureModeData = "FailureMode";
            internal const string SchematicNetData = "Net";
            internal const string SchematicSymbolData = "Symbol";
            internal const string DocumentViewData = "DocumentView";
        }
    }

    /// <summary>Child element names inside the DiagML sections.</summary>
    internal static class NodeTag
    {
        internal const string f_id = "ID";
        internal const string f_fullname = "HieExtID";
        internal const string f_version = "Version";
        internal const string f_PortData = "Ports";
        internal const string f_PortID = "PortID";
        internal const string f_ObjectID = "ID";
        internal const string f_IoObjectID = "ID";
        internal const string f_AnnoObjectID = "ID";
        internal const string f_FunctionID = "ID";
        internal const string f_FailureModeID = "ID";
        internal const string f_Severity = "Severity";
        internal const string f_NetID = "ID";
        internal const string f_SchematicSymbolID = "ID";
        internal const string f_DocumentViewID = "ID";
        internal const string f_MaintenanceProcedureData = "MaintenanceProcedure";
        internal const string f_MaintenanceProcedureID = "ID";
        internal const string f_TestProcedureData = "TestProcedure";
        internal const string f_TestProcedureID = "ID";
        internal const string f_TestDecisionPath = "DecisionPath";
        internal const string f_DecNodeID = "DecNodeID";
        internal const string f_TestData = "Test";
        internal const string f_TestID = "ID";
        internal const string f_TestInterpretDecisionPathData = "TestInterpretation";
        internal const string f_TestInterpretID = "InterpretationID";
        internal const string f_TestGroupData = "TestGroup";
        internal const string f_TestGroupID = "ID";
        internal const string f_TestImplementationMethodData = "TestImplementation";
        internal const string f_Measurement = "Measurement";
        internal const string f_MeasureID = "ID";
        internal const string f_Stimulus = "Stimulus";
        internal const string f_StimID = "ID";
        internal const string f_Resource = "Resource";
        internal const string f_ResourceID = "ID";
        internal const string f_Condition = "Condition";
        internal const string f_ConditionID = "ID";
        internal const string f_DiagnosticStrategyData = "DiagnosticStrategy";
    }

    /// <summary>DiagML names for the project version and the diagnostic-strategy ID pass.</summary>
    internal static class DiagML
    {
        internal const string Project_Version = "DiagML_Version";
        internal const string Name = "Name";
        internal const string DiagID = "DiagID";
        internal const string DiagnosticProcedureID = "DiagnosticProcedureID";
        internal const string DiagnosticProcedureIDs = "DiagnosticProcedureIDs";
        internal const string DiagnosticOutcomeID = "DiagnosticOutcomeID";
        internal const string ReferenceID = "ReferenceID";
        internal const string QA_IsUsed = "QA_IsUsed";
        internal const string Use = "Use";
        internal const string Type = "Type";
    }
}

namespace EVRALIX.Project
{
    /// <summary>Settings and texts ProjectLoader shares with the viewer.</summary>
    internal static class EDVGlobal
    {
        /// <summary>Separates the levels of an item's hierarchical name, as in Item's HieExtID ("12*A*B").</summary>
        internal const string HIERARCHY_SEPARATOR = "*";
        internal static readonly Theme ActiveTheme = new Theme();
        internal static string GetEncodingName(System.Text.Encoding enc) => enc.WebName;

        internal sealed class Theme
        {
            internal System.IFormatProvider TranslationContext => System.Globalization.CultureInfo.CurrentCulture;
            internal string GetTranslationForControl(string group, string text, string control = null) => text;
        }
    }

    internal static class MenusText
    {
        internal const string Global = "Global";
        internal const string ProjectLoader_LoadProject_FileSelect_ = "The project file does not exist: ";
        internal const string Cannot_Load = "Cannot Load";
    }
}

namespace EVRALIX.Documentation
{
    /// <summary>Messages ProjectLoader shows or passes to MlReader when a section fails to read.</summary>
    internal static class Error
    {
        internal const string LoadError = "Error loading the project";
        internal const string ErrorReadingProject = "Error reading the project";
        internal const string DiagnosticsError = "Error reading the diagnostic IDs";
        internal const string DesignError = "Error reading the design data IDs";
        internal const string ItemError = "Error reading the item IDs";
        internal const string ObjectError = "Error reading the object IDs";
        internal const string PortError = "Error reading the port IDs";
        internal const string IoObjectError = "Error reading the I/O object IDs";
        internal const string AnnoObjectError = "Error reading the annotation IDs";
        internal const string FunctionError = "Error reading the function IDs";
        internal const string FailureModeError = "Error reading the failure mode IDs";
        internal const string NetError = "Error reading the net IDs";
        internal const string SymbolError = "Error reading the symbol IDs";
        internal const string DocumentViewError = "Error reading the document view IDs";
        internal const string MaintenanceError = "Error reading the maintenance data IDs";
        internal const string MaintenanceProcedureError = "Error reading the maintenance procedure IDs";
        internal const string TestError = "Error reading the test data IDs";
        internal const string TestError1 = "Error reading the test IDs";
        internal const string TestProcedureError = "Error reading the test procedure IDs";
        internal const string InterpretationError = "Error reading the test interpretation IDs";
        internal const string TestGroupError = "Error reading the test group IDs";
        internal const string ImplementationError = "Error reading the test implementation IDs";
        internal const string MeasurementError = "Error reading the measurement IDs";
        internal const string StimulusError = "Error reading the stimulus IDs";
        internal const string ResourceError = "Error reading the resource IDs";
        internal const string ConditionError = "Error reading the condition IDs";
    }
}
