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

namespace EVRALIX.Project.Tests.Implement
{
    using System;
    using System.Diagnostics;
    using System.Globalization;
    using EVRALIX.Collections;
    using EVRALIX.Serialization;

    internal static class XmlValueExtensions
    {
        /// <summary>The text a value is written as in the XML design.</summary>
        public static string EDVConvert(this bool value) => value ? "true" : "false";
        public static string EDVConvert(this int value) => value.ToString(CultureInfo.InvariantCulture);
    }

    internal static class Util
    {
        public static void TraceError(string message, string source) => Trace.TraceError(source + ": " + message);
    }

    internal static class MathE
    {
        /// <summary>Rounds to the given number of significant digits (none below 1 keeps the value).</summary>
        public static double RemoveInsignificance(double value, int significantDigits)
        {
            if (value == 0 || significantDigits < 1 || double.IsNaN(value) || double.IsInfinity(value)) return value;
            double scale = Math.Pow(10, Math.Floor(Math.Log10(Math.Abs(value))) + 1 - significantDigits);
            return Math.Round(value / scale) * scale;
        }
    }

    internal static class Common
    {
        internal static class Utilities
        {
            internal static class Numeric
            {
                public static double RoundToSig(double value, int significantDigits) => MathE.RemoveInsignificance(value, significantDigits);
            }
        }
    }

    internal static class readHelper
    {
        public static void ReadSortedIntList_Fixed(SortedIntList list, ProjectReader reader) => list.AddRange(SortedIntList.Read(reader));
    }

    internal static class writeHelper
    {
        public static int Write(SortedIntList list, ProjectWriter writer) => writer.Write(list);
    }
}
