/*
 * Reflection-based helpers map each UsageType member to the text of its StringValueAttribute and
 * back, and test flag containment by bit masking.
 */
using System.Reflection;
using EVRALIX.Enums;

namespace EVRALIX.Project.Overlays
{
    static class UsageTypeExtensions
    {
        public static string GetStringValue(this UsageType status)
        {
            var attributes = typeof(UsageType).GetMember(status.ToString())[0].GetCustomAttributes(typeof(StringValueAttribute), true);

            if (attributes.Length == 0) return "";
            return ((StringValueAttribute)attributes[0]).StringValue;
        }

        public static bool HasFlag(this UsageType flags, UsageType queryFlag)
        {
            return (flags & queryFlag) == queryFlag;
        }
    }

    class OverlayUsageClass
    {
        /// <summary>
        /// Linear scan where the first member whose attribute text matches wins. Unmatched text
        /// yields None.
        /// </summary>
        public static UsageType ParseUsageType(string valueStr)
        {
            foreach (UsageType enumVal in typeof(UsageType).GetEnumValues())
            {
                if (enumVal.GetStringValue() != valueStr) continue;
                return enumVal;
            }
            return UsageType.None;
        }
    }
}
