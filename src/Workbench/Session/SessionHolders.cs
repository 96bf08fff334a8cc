namespace EVRALIX.Workbench.Session
{
    /// <summary>Names of the unit-under-test report headers (SessionHeaderOption.Name).</summary>
    internal static class SessionHeaders
    {
        public const string ST_MODEL = "Model", ST_VERSION = "Version", ST_UNIT_ID = "UnitID", LOCATION = "Location", COMMENT = "Comment";
    }

    /// <summary>Captions of the unit-under-test report fields.</summary>
    internal static class SessionSpecData
    {
        public const string VERSION = "Version", UNIT_ID = "Unit ID", LOCATION = "Location", COMMENT = "Comment";
    }
}

namespace EVRALIX.Workbench.Session
{
    /// <summary>Session messages by resource key; no string table ships, so the given default text is used.</summary>
    internal static class WBResourceUtil
    {
        public static string GetResourceString(string key, string defaultText) => defaultText;
    }

    internal static class Logger
    {
        /// <summary>Writes the message (a format taking the detail as {0}) to the trace log.</summary>
        public static void LogError(string detail, string format) => System.Diagnostics.Trace.TraceError(string.Format(format, detail));
    }

    internal static class Resources
    {
        internal static class StringTable
        {
            /// <summary>Scope name shown when the session has no procedure.</summary>
            public const string AENS1_Data = "Data";
        }
    }
}
