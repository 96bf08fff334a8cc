using System;

namespace EVRALIX.Collections.SelectedObjects
{
    internal static class SelectedObjectStringExtensions
    {
        /// <summary>Hash of a file or folder name; names differing only in case hash alike, as they compare alike.</summary>
        public static int CalculateHashCode(this string s) { return StringComparer.OrdinalIgnoreCase.GetHashCode(s ?? string.Empty); }
        public static int StringHash(this string s) { return s.CalculateHashCode(); }
        public static bool EqualsIgnoreCase(this string a, string b) { return string.Equals(a, b, StringComparison.OrdinalIgnoreCase); }
        public static string ToFormattedString(this Exception e) { return e.GetType().Name + ": " + e.Message; }
    }

    internal static class StringCasedCompare
    {
        public static int GetHashCode(string s) { return s.CalculateHashCode(); }
    }

    internal static class BaseMessage
    {
        public static bool isSameMessage(string a, string b) { return a.EqualsIgnoreCase(b); }
    }
}
