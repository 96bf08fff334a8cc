/*
 * Converts ButtonIconType values to and from the text in their StringValueAttribute. TryParse
 * compares a name exactly with each member's text and returns the first match, or the default
 * member with false when none matches.
 */
using EVRALIX;
using EVRALIX.Project;
using EVRALIX.Reports;
using EVRALIX.Project.Diagnostics;
using EVRALIX.DataConverters.DASH;
using System.Reflection;

using EVRALIX.Enums;

namespace EVRALIX.Project.Tests
{
    internal static class ButtonIconTypeExtensions
    {

        public static string GetStringValue(this ButtonIconType enumValue)
        {
            // The value must be a named member, because any other value has no matching field and
            // GetField returns null. Members without the attribute give an empty string.
            StringValueAttribute[] arr = (StringValueAttribute[])(enumValue.GetType().GetField(enumValue.ToString()).GetCustomAttributes(typeof(StringValueAttribute), true));
            if (arr.Length == 0) return "";
            return arr[0].StringValue;
        }
    }
    internal class ButtonIconTypeClass
    {
        public static bool TryParse(string name, out ButtonIconType enumValue)
        {
            foreach (ButtonIconType enumVal in typeof(ButtonIconType).GetEnumValues())
            {
                if (name == enumVal.GetStringValue())
                {
                    enumValue = enumVal;
                    return true;
                }
            }
            enumValue = default(ButtonIconType);
            return false;
        }
    }

}
