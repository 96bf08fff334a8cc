using System;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using EVRALIX.Controls.GridView;
using EVRALIX.Project.Types;

/// <summary>Filter matching: the text holds the filter, without regard to case.</summary>
internal static partial class TextMatcher
{
    public static bool Contains(string text, string filter) { return (text ?? string.Empty).IndexOf(filter ?? string.Empty, StringComparison.OrdinalIgnoreCase) >= 0; }
}

internal static partial class ResourceMessageResolver
{
    public static bool Contains(string text, string filter) { return TextMatcher.Contains(text, filter); }
}

internal static partial class StringExtentions
{
    /// <summary>Square brackets become angle brackets, so that names can be matched as Like patterns.</summary>
    public static string BracketToAngle(string s) { return (s ?? string.Empty).Replace('[', '<').Replace(']', '>'); }
}

/// <summary>Repaints a cell whose value was set.</summary>
internal static partial class CellBinder
{
    public static void Refresh(DataGridView grid, DataGridViewCell cell) { if (cell.RowIndex >= 0 && cell.ColumnIndex >= 0) grid.InvalidateCell(cell); }
}

/// <summary>Property names shared by the grids.</summary>
internal static partial class ConstantsProject
{
    public const string NameName = "Name";
    public const string DescriptionName = "Description";
}

namespace EVRALIX.Controls.GridView
{
    /// <summary>Writes a caught error to the trace listeners.</summary>
    internal static class Log
    {
        public static void Exception(Exception e) { System.Diagnostics.Trace.WriteLine(e.ToString()); }
    }

    internal static class ExceptionLogger
    {
        public static void Log(Exception e) { GridView.Log.Exception(e); }
    }

    internal static class GridViewStringExtensions
    {
        public static string IgnoreCaseAndTrim(this string s) { return (s ?? string.Empty).Trim().ToLowerInvariant(); }
        public static bool StrEquiv(this string a, string b) { return string.Equals((a ?? string.Empty).Trim(), (b ?? string.Empty).Trim(), StringComparison.OrdinalIgnoreCase); }
        public static bool IsEqual(this string a, string b) { return string.Equals(a, b, StringComparison.OrdinalIgnoreCase); }
        public static bool IsNullOrBlank(this string s) { return string.IsNullOrWhiteSpace(s); }
        public static bool IsNothingOrEmptyTrim(this string s) { return s.IsNullOrBlank(); }
        public static bool ContainsIgnoreCase(this string s, string part) { return TextMatcher.Contains(s, part); }

        /// <summary>Reads "True"/"False" (any case) or 1/0.</summary>
        public static bool FromTrueFalse(this string s, out bool value)
        {
            string t = (s ?? string.Empty).Trim();
            if (t == "1" || t == "0") { value = t == "1"; return true; }
            return bool.TryParse(t, out value);
        }

        public static bool FromString(this string s, out int value) { return int.TryParse(s, NumberStyles.Integer, CultureInfo.CurrentCulture, out value); }
        public static bool FromString(this string s, out double value) { return double.TryParse(s, NumberStyles.Float, CultureInfo.CurrentCulture, out value); }

        /// <summary>Like-style match: * any run, ? one character, # one digit; the rest literally.</summary>
        public static bool MatchPattern(this string s, string pattern)
        {
            var sb = new StringBuilder("^");
            foreach (char c in pattern ?? string.Empty)
                sb.Append(c == '*' ? ".*" : c == '?' ? "." : c == '#' ? "[0-9]" : Regex.Escape(c.ToString()));
            return Regex.IsMatch(s ?? string.Empty, sb.Append('$').ToString(), RegexOptions.Singleline);
        }
    }
}

namespace EVRALIX.Controls.GridView.ViewSettings
{
    /// <summary>Names of the overlay context items.</summary>
    internal static class ContextItemTypes
    {
        public const string CI_OVERLAY = "Overlay";
        public const string CI_OVERLAYPAGE = "Page";
        public const string CI_OVERLAYDESCRIPTION = "Description";
    }

    /// <summary>Column header texts the grids compare column names with.</summary>
    internal static class ColumnHeader
    {
        public const string CI_FILE = "File";
        public const string CI_OVERLAY_PAGE = ContextItemTypes.CI_OVERLAYPAGE;
        public const string CI_OVERLAY_DESCRIPITON = ContextItemTypes.CI_OVERLAYDESCRIPTION;
        public const string CI_OVERLAY_FILENAME = "File Name";
        public const string ButtonText = "Button Text";
        public const string DefaultName = "Default Name";
        public const string EntityName = "Entity Name";
        public const string FaultGroupBehavior = "Fault Group Behavior";
        public const string LayoutName = "Layout Name";
        public const string MaintenanceType = "Maintenance Type";
    }

    internal static class GridContextTypeDescriptions
    {
        public const string RECEIVING = "Receiving";
        public const string REF = "Reference";
    }
}

namespace EVRALIX.Base
{
    internal static class CONST
    {
        public const string NONE = "None";
    }
}
