/*
 * Reads the StringValueAttribute and DisplayValueAttribute text on OutcomeEvaluationType members
 * and turns text back into a member by matching the string value. Each lookup reflects on the enum
 * field named by the value, so only named members work.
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
    internal static class OutcomeEvaluationTypeClass
    {
        public static string GetStringValue(this OutcomeEvaluationType enumValue)
        {
            StringValueAttribute[] arr = (StringValueAttribute[])(enumValue.GetType().GetField(enumValue.ToString()).GetCustomAttributes(typeof(StringValueAttribute), true));
            if (arr.Length == 0) return "";
            return arr[0].StringValue;
        }
        public static string GetDisplayValue(this OutcomeEvaluationType enumValue)
        {
            DisplayValueAttribute[] arr = (DisplayValueAttribute[])(enumValue.GetType().GetField(enumValue.ToString()).GetCustomAttributes(typeof(EVRALIX.Enums.DisplayValueAttribute), true));
            if (arr.Length == 0) return "";
            return arr[0].DisplayValue;
        }
        /// <summary>
        /// Exact, case-sensitive match in GetEnumValues order; a member without the attribute
        /// matches an empty name. No match yields the default member and false.
        /// </summary>
        public static bool TryParse(string name,  out OutcomeEvaluationType enumValue)
        {
            foreach (OutcomeEvaluationType enumVal in typeof (OutcomeEvaluationType).GetEnumValues())
            {
                if (name == enumVal.GetStringValue())
                {
                    enumValue = enumVal;
                    return true;
                }
            }
            enumValue = default(OutcomeEvaluationType);
            return false;
        }
    }
}
