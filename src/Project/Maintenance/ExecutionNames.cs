using EVRALIX.Project.Diagnostics;

namespace EVRALIX.Project.Maintenance
{
    internal static class ExecType
    {
        internal const ExecutionType MProc = ExecutionType.MaintenanceProcedure;
    }

    internal static class DiagnosticExecution
    {
        internal static class Type
        {
            internal const ExecutionType MaintenanceProcedure = ExecutionType.MaintenanceProcedure;
        }
    }
}
