/*
 * Maps SelectionSetCompileType members to their attribute text and back. Each extension finds the
 * member by its name through reflection and reads one attribute, with an empty string as the
 * fallback passed to Return. TryGetByStringValue scans every member and compares its StringValue
 * with the given text.
 */
using System;

namespace EVRALIX.Project.Subsets
{
    using EVRALIX.Enums;
    using EVRALIX.Utility;
    internal static class SelectionSetCompileTypeExtensions
    {
        public static string GetStringValue(this SelectionSetCompileType a) =>
            a.GetType()
             .GetMember(a.ToString())
             .GetFirst()
             .Attribute<StringValueAttribute>()
             .Return(v => v.StringValue, "");

        public static string GetDisplayValue(this SelectionSetCompileType a) =>
           a.GetType()
            .GetMember(a.ToString())
            .GetFirst()
            .Attribute<DisplayValueAttribute>()
            .Return(v => v.DisplayValue, "");
    }
    internal static class SelectionSetCompileTypeClass
    {
        /// <summary>
        /// Members are checked in value order and the first exact, case-sensitive match wins; for
        /// example, "" matches SelectChecked, whose StringValue falls back to empty. With no match,
        /// result is ExplicitSelection and false is returned.
        /// </summary>
        public static bool TryGetByStringValue(string value, out SelectionSetCompileType result)
        {
            foreach (SelectionSetCompileType itm in System.Enum.GetValues(typeof(SelectionSetCompileType)))
                if (SelectionSetCompileTypeExtensions.GetStringValue(itm) == value)
                {
                    result = itm;
                    return true;
                }
            result = default;
            return false;
        }

    }
}
