namespace EVRALIX.Project.IDs
{
    internal static class DiagML
    {
        internal const string DiagID = "DiagID";
        internal const string DiagnosticOutcomeID = "DiagnosticOutcomeID";
        internal const string DiagnosticProcedureID = "DiagnosticProcedureID";
        internal const string DiagnosticProcedureIDs = "DiagnosticProcedureIDs";
        internal const string Name = "Name";
        internal const string QA_IsUsed = "QA_IsUsed";
        internal const string ReferenceID = "ReferenceID";
        internal const string Type = "Type";
        internal const string Use = "Use";
    }
}

namespace EVRALIX.Project.IDs
{
    using EVRALIX.Xml;

    internal static class Strings
    {
        internal const string Error_DiagnosticIDsImport = "Import Error: Could not read the diagnostic procedure IDs.";
        internal const string Error_DiagnosticStepID = "Import Error: Could not read a diagnostic step ID.";
        internal const string Error_DiagnosticOutcomeID = "Import Error: Could not read a diagnostic outcome ID.";
        internal const string Error_DiagnosticStrategyIDs = "Import Error: Could not read the diagnostic strategy IDs.";
        internal const string Port = "Port", Flow = "Flow", Net = "Net";
    }

    internal static class ExtendedDataImporter
    {
        public static void SkipNode(MlReader reader, string nodeName) => reader.SkipElement(nodeName);
    }
}
