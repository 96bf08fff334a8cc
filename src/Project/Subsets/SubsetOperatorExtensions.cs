/*
 * Reads SubsetOperator attribute text by reflecting on the member with the value's name, falling
 * back to an empty string; WriteXml uses GetStringValue to write the operator attribute.
 */
using System;

namespace EVRALIX.Project.Subsets
{
    using EVRALIX.Enums;
    using EVRALIX.Utility;
    internal static class SubsetOperatorExtensions
    {
        public static string GetStringValue(this SubsetOperator a) =>
            a.GetType()
             .GetMember(a.ToString())
             .GetFirst()
             .Attribute<StringValueAttribute>()
             .Return(v => v.StringValue, "");

        public static string GetDisplayValue(this SubsetOperator a) =>
           a.GetType()
            .GetMember(a.ToString())
            .GetFirst()
            .Attribute<DisplayValueAttribute>()
            .Return(v => v.DisplayValue, "");
    }
}
