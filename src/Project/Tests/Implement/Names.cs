namespace EVRALIX.Project.Tests.Implement
{
    internal static class Constants
    {
        internal const string TAG_REPORT_LIMIT_ABS = "TAG_REPORT_LIMIT_ABS";
        internal const string TAG_REPORT_LIMIT_INCLUSIVE = "TAG_REPORT_LIMIT_INCLUSIVE";
        internal const string TAG_REPORT_LIMIT_PCT = "TAG_REPORT_LIMIT_PCT";
        internal const string TAG_REPORT_LIMIT_PM = "TAG_REPORT_LIMIT_PM";
        internal const string TAG_REPORT_LIMIT_PM_DELTA = "TAG_REPORT_LIMIT_PM_DELTA";
        internal const string TAG_REPORT_LIMIT_PM_SIG_DIG = "TAG_REPORT_LIMIT_PM_SIG_DIG";
        internal const string TAG_REPORT_LIMIT_RANGE = "TAG_REPORT_LIMIT_RANGE";
        internal const string TAG_REPORT_LIMIT_RANGE_LOWER = "TAG_REPORT_LIMIT_RANGE_LOWER";
        internal const string TAG_REPORT_LIMIT_RANGE_SIG_DIG = "TAG_REPORT_LIMIT_RANGE_SIG_DIG";
        internal const string TAG_REPORT_LIMIT_RANGE_UPPER = "TAG_REPORT_LIMIT_RANGE_UPPER";
        internal const string TAG_TYPE = "TAG_TYPE";
        internal const string TAG_UNITS = "TAG_UNITS";
    }
}
