/*
 * Reads the StringValueAttribute or DisplayValueAttribute text attached to an InfoPanelUsage
 * member by reflection, returning "" when the member has none. InfoPanelUsageClass scans the
 * members with these methods to map text back to a member, falling back to Baseline.
 */
using System.Reflection;

using EVRALIX.Enums;

namespace EVRALIX.Project.Info
{
    static class InfoPanelUsageExtensions
    {
        public static string GetStringValue(this InfoPanelUsage value)
        {
            StringValueAttribute[] attributes = (StringValueAttribute[])
                typeof(InfoPanelUsage).GetField(value.ToString()).GetCustomAttributes(    typeof(StringValueAttribute)    ,true);
            return attributes.Length == 0 ? "" : attributes[0].StringValue;
        }
        public static string GetDisplayValue(this InfoPanelUsage value)
        {
            DisplayValueAttribute[] attributes = (DisplayValueAttribute[])
                typeof(InfoPanelUsage).GetField(value.ToString()).GetCustomAttributes(    typeof(DisplayValueAttribute)    ,true);
            return attributes.Length == 0 ? "" : attributes[0].DisplayValue;
        }
    }
}
