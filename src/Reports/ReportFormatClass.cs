using System;
using System.Linq;
using EVRALIX.Enums;

namespace EVRALIX.Reports
{
    /// <summary>
    /// Enum Extensions.
    /// </summary>
    internal static class ReportFormatExtensions
    {
        /// <summary>
        /// Gets the String Value associated with a report format.
        /// </summary>
        /// <param name="format">The format.</param>
        /// <returns>System.String.</returns>
        public static string GetStringValue(this ReportFormat format)
        {
            // Looks up the enum field by name, so a value that is not a named member would have no
            // field to read.
            var output = format.GetType().GetField(format.ToString()).GetCustomAttributes(typeof(StringValueAttribute), true)
                .Cast<StringValueAttribute>().ToArray();

            // A member with no StringValue attribute yields an empty string.
            return (output.Length > 0) ? output[0].StringValue : "";
        }

        /// <summary>
        /// Gets the description associated with a report format.
        /// </summary>
        /// <param name="format">The format.</param>
        /// <returns></returns>
        public static string GetDescription(this ReportFormat format)
        {
            var output = format.GetType().GetField(format.ToString()).GetCustomAttributes(typeof(DescriptionAttribute), true)
                .Cast<DescriptionAttribute>().ToArray();

            return (output.Length > 0) ? output[0].Description : "";
        }
    }

    /// <summary>
    /// Reader/Writer Class for ReportFormat enumeration.
    /// </summary>
    internal class ReportFormatClass
    {
        /// <summary>
        /// Return the enum for a string.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <returns>ReportFormat.</returns>
        public static ReportFormat Enum(string value)
        {
            foreach (ReportFormat item in System.Enum.GetValues(typeof(ReportFormat)))
            {
                // Matching is exact and case-sensitive; a member without a StringValue attribute
                // matches only an empty string.
                if (String.Equals(item.GetStringValue(), value))
                {
                    return item;
                }
            }

            // An unknown, null or empty code falls back to the enum's zero value instead of
            // failing, so a bad code cannot be told apart from that format.
            return default(ReportFormat);
        }

    }
}
