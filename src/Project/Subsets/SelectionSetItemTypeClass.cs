/*
 * Maps SelectionSetItemType members to their attribute text and back. Each extension finds the
 * member by its name through reflection and reads one attribute, with an empty string as the
 * fallback passed to Return. TryGetByStringValue scans every member and compares its StringValue
 * with the given text.
 */
using System;

namespace EVRALIX.Project.Subsets
{
    using EVRALIX.Enums;
    using EVRALIX.Utility;
    internal static class SelectionSetItemTypeExtensions
    {
        public static string GetStringValue(this SelectionSetItemType a) =>
            a.GetType()
             .GetMember(a.ToString())
             .GetFirst()
             .Attribute<StringValueAttribute>()
             .Return(v => v.StringValue, "");

        public static string GetDisplayValue(this SelectionSetItemType a) =>
           a.GetType()
            .GetMember(a.ToString())
            .GetFirst()
            .Attribute<DisplayValueAttribute>()
            .Return(v => v.DisplayValue, "");
    }
    internal static class SelectionSetItemTypeClass
    {
        /// <summary>
        /// Only StringValue is compared, exactly and case-sensitively, so "Failure Mode" finds
        /// nothing: false is returned and result is Item, the member with value 0.
        /// </summary>
        public static bool TryGetByStringValue(string value, out SelectionSetItemType result)
        {
            foreach (SelectionSetItemType itm in System.Enum.GetValues(typeof(SelectionSetItemType)))
                if (SelectionSetItemTypeExtensions.GetStringValue(itm) == value)
                {
                    result = itm;
                    return true;
                }
            result = default;
            return false;
        }

    }
}
