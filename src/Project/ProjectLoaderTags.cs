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
        internal const string f_fullname = "FullName";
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
