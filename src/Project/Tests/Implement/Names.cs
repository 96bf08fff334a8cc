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

namespace EVRALIX.Project.Tests.Implement
{
    internal static class StringResources
    {
        internal const string Unable_to_compare_no_corresponding_measurement_found = "Unable to compare: no measurement corresponds to {0}.";
        internal const string Unable_to_compare_the_value_0_for_the_measurement_1 = "Unable to compare the value of measurement {0}: {1}.";
        internal const string Unable_to_compare_the_comparison_value_0 = "Unable to compare the comparison value {0}.";
        internal const string An_error_has_occurred_while_validating_measurements_0 = "An error has occurred while validating measurements: {0}";
        internal const string An_error_has_occurred_while_validating_measurements_1 = "An error has occurred while validating measurements: {0}";
        internal const string An_error_has_occurred_while_validating_measurements_2 = "An error has occurred while validating measurements: {0}";
    }
}
