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
