using System.Text.RegularExpressions;

namespace DesignViewer.Controls
{
    /// <summary>Turns a camel-case name into words for display.</summary>
    internal static class CustomType
    {
        public static string FormatCamel(string text) => Regex.Replace(text, "(?<=[a-z0-9])(?=[A-Z])", " ");
    }
}
