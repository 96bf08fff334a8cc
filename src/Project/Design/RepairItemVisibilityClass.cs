/*
 * Maps text back to a RepairItemVisibility member by comparing it against each member's string
 * value or display value, as read by the GetStringValue and GetDisplayValue extensions.
 */
using System;


namespace EVRALIX.Project.Design
{
    internal static class RepairItemVisibilityClass
    {
        public static bool TryParseStringValue(string value, out RepairItemVisibility result)
        {
            // Members are tried in Enum.GetValues order and the first match wins, so if two
            // members share a string value, the first one in that order is returned.
            foreach (RepairItemVisibility repairItemVisibility in Enum.GetValues(typeof(RepairItemVisibility)))
            {
                bool matches = repairItemVisibility.GetStringValue().Eq(value);
                if (matches)
                {
                    result = repairItemVisibility;
                    return true;
                }
            }
            // When no member matches, result is the enum's default and the caller gets false.
            result = default(RepairItemVisibility);
            return false;
        }
        public static bool TryParseDisplayValue(string value, out RepairItemVisibility result)
        {
            foreach (RepairItemVisibility repairItemVisibility in Enum.GetValues(typeof(RepairItemVisibility)))
            {
                // Same search as TryParseStringValue, but it compares against the display value
                // instead.
                bool matches = repairItemVisibility.GetDisplayValue().Eq(value);
                if (matches)
                {
                    result = repairItemVisibility;
                    return true;
                }
            }
            result = default(RepairItemVisibility);
            return false;
        }
    }
}
