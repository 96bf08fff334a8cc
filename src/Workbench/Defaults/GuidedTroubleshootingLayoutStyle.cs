/*
 * Converts GuidedTroubleshootingLayoutStyle values to text by reading the StringValueAttribute or
 * DisplayValueAttribute on the matching enum field. ParseLayoutStyle converts stored text back
 * into a style.
 */
using System;
using EVRALIX.Enums;

namespace EVRALIX.Workbench.Defaults
{
    internal static class GuidedTroubleshootingLayoutStyleExtensions
    {
        public static string GetLayoutStringValue(this GuidedTroubleshootingLayoutStyle a)
        {
            // The field is found by the value's name. A value that is not a named member has no
            // such field, so GetField returns null and this call throws a NullReferenceException.
            var attributes = (StringValueAttribute[]) a.GetType().GetField(a.ToString()).GetCustomAttributes(
                typeof (StringValueAttribute), false);

            // A member without the attribute yields an empty string.
            return attributes.Length > 0 ? attributes[0].StringValue : "";
        }
        public static string GetLayoutDisplayValue(this GuidedTroubleshootingLayoutStyle a)
        {
            var attributes = (DisplayValueAttribute[]) a.GetType().GetField(a.ToString()).GetCustomAttributes(
                typeof (DisplayValueAttribute), false);

            return attributes.Length > 0 ? attributes[0].DisplayValue : "";
        }
    }
    internal class GuidedTroubleshootingLayoutStyleClass
    {

        /// <summary>
        /// An unknown, empty or null text falls back to SimpleVertical rather than failing. This is the
        /// same value the constructor uses as the default.
        /// </summary>
        public static GuidedTroubleshootingLayoutStyle ParseLayoutStyle(string a)
        {
            foreach (var v in Enum.GetValues(typeof(GuidedTroubleshootingLayoutStyle)))
            {
                var style = (GuidedTroubleshootingLayoutStyle)v;
                // The comparison is ordinal and case-sensitive. The first match in Enum.GetValues
                // order wins, so if two members share a string value, the lower-valued member is
                // returned.
                if (style.GetLayoutStringValue() == a)
                    return style;
            }
            return GuidedTroubleshootingLayoutStyle.SimpleVertical;
        }
    }
}
