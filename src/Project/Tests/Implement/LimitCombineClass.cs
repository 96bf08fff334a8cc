/*
 * Converts LimitCombine values to and from the strings attached to their members by
 * StringValueAttribute and DisplayValueAttribute, looking those attributes up through reflection.
 */
using System;
using EVRALIX.Enums;

namespace EVRALIX.Project.Tests.Implement
{
    internal static class LimitCombineClass
    {
        /// <summary>
        /// Finds the enum field whose name matches ToString and returns its first
        /// StringValueAttribute tag, or "" if the field has no such attribute.
        /// </summary>
        public static string GetEnumTag(this LimitCombine enumValue)
        {
            StringValueAttribute[] attributes = (StringValueAttribute[])enumValue.GetType().GetField(enumValue.ToString()).GetCustomAttributes(typeof(StringValueAttribute), false);
            if (attributes.Length == 0)
            {
                return "";
            }
            return attributes[0].Tag;
        }

        public static string GetEnumDisplay(this LimitCombine enumValue)
        {
            DisplayValueAttribute[] attributes = (DisplayValueAttribute[])enumValue.GetType().GetField(enumValue.ToString()).GetCustomAttributes(typeof(DisplayValueAttribute), false);
            if (attributes.Length == 0)
            {
                return "";
            }
            return attributes[0].Value;
        }

        /// <summary>
        /// Scans every member of the enum in Enum.GetValues order and stops at the first one whose
        /// tag is exactly equal, case-sensitively, so of two members with the same tag the earlier
        /// one wins.
        /// </summary>
        public static bool TryGetEnumTag(string stringValue, out LimitCombine item)
        {
            foreach (LimitCombine enumItem in Enum.GetValues(typeof(LimitCombine)))
            {
                if (enumItem.GetEnumTag() == stringValue)
                {
                    item = enumItem;
                    return true;
                }
            }

            item = default(LimitCombine);
            return false;
        }

        /// <summary>
        /// This method and TryParse are plain aliases for GetEnumTag and TryGetEnumTag.
        /// </summary>
        public static string TryConvert(this LimitCombine enumValue) => GetEnumTag(enumValue);

        public static bool TryParse(string stringValue, out LimitCombine item) => TryGetEnumTag(stringValue, out item);
    }
}
