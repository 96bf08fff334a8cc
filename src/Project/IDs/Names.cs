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
