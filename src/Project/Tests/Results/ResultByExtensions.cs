/*
 * Extension methods on ResultBy. Two read the member's StringValue or DisplayValue attribute
 * through reflection on the enum field, and three test for the EIU and EDI members.
 */
using EVRALIX.Enums;
using System;

namespace EVRALIX.Project.Tests.Results
{
    internal static class ResultByExtensions
    {
        public static string GetStringValue(this ResultBy a)
        {
            StringValueAttribute[] sv = Attribute.GetCustomAttributes(a.GetType().GetField(a.ToString()), typeof(StringValueAttribute), true) as StringValueAttribute[];
            // A member without the attribute yields an empty string rather than null, and only the
            // first attribute found is used.
            if (sv.Length == 0)
            {
                return "";
            }
            return sv[0].Value;
        }

        public static string GetDisplayValue(this ResultBy a)
        {
            DisplayValueAttribute[] sv = Attribute.GetCustomAttributes(a.GetType().GetField(a.ToString()), typeof(DisplayValueAttribute), true) as DisplayValueAttribute[];
            if (sv.Length == 0)
            {
                return "";
            }
            return sv[0].Value;
        }

        public static bool IsCodeTwo(this ResultBy a)
        {
            return a == ResultBy.EIU;
        }

        public static bool IsCodeEighteen(this ResultBy a)
        {
            return a == ResultBy.EDI;
        }

        public static bool IsEitherCode(this ResultBy a)
        {
            return a == ResultBy.EIU || a == ResultBy.EDI;
        }
    }
}
