using EVRALIX.Project.Diagnostics;

namespace EVRALIX.Project.Maintenance
{
    /// <summary>
    /// Where a fault group ends a diagnosis: the strategy, procedure and step.
    /// </summary>
    public class FaultGroupLocation
    {
        public FaultGroupLocation(DiagnosticStrategy strategy, DiagnosticProcedure procedure, DiagnosticStep step)
        {
            DiagnosticStrategy = strategy;
            DiagnosticProcedure = procedure;
            DiagnosticStep = step;
        }

        public DiagnosticStrategy DiagnosticStrategy { get; }
        public DiagnosticProcedure DiagnosticProcedure { get; }
        public DiagnosticStep DiagnosticStep { get; }
    }

    public class FaultGroupLocationCollection : System.Collections.Generic.List<FaultGroupLocation>
    {
        public bool HasLocations => Count > 0;

        /// <summary>Adds the location unless one for the same step is already there.</summary>
        public void AddIfNewStep(FaultGroupLocation location)
        {
            if (!Exists(l => l.DiagnosticStep == location.DiagnosticStep)) Add(location);
        }
    }
}
