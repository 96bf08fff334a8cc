using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using EVRALIX.Project.Diagnostics;

namespace EVRALIX.Workbench
{
    /// <summary>Message texts of the project save checks.</summary>
    internal static class Actions
    {
        public const string Project_Save_Title = "Project Save";
        public const string NoProjectText = "The project file name is not a full path: ";
        public const string NoMasterText = "The embedded file name is not a full path: ";
    }

    internal static class Sys
    {
        /// <summary>Reports a failure the caller recovers from to the trace listeners.</summary>
        public static void InternalWarning(string message, Exception error) => Trace.TraceWarning("{0}{1}{2}", message, Environment.NewLine, error);
    }

    internal static class DiagnosticServiceManager
    {
        internal static class ManufacturingInfo
        {
            /// <summary>The steps that lead on to another step (a step ID is set).</summary>
            public static int CountNumberOfActiveTestSteps(List<NextTestStep> steps) => steps == null ? 0 : steps.Count(s => s.DiagnosticStep_ID != 0);
        }
    }
}
