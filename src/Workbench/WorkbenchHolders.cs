using System;
using System.Diagnostics;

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
}
