/*
 * Maps ComparisonOperator members to and from the text in their StringValueAttribute and
 * DisplayValueAttribute. It reads those attributes by reflection on the enum field whose name
 * matches the member. getStrVal and getDispVal each read one attribute, strToEnum reverses
 * getStrVal by scanning the members, and the display pair wraps getDispVal and a shared parser.
 */
using EVRALIX.Enums;
using System;
using System.Xml.Serialization;

namespace EVRALIX.Project.Tests.Implement
{
    internal static class ComparisonOperatoreClass
    {
        public static string getStrVal(this ComparisonOperator iVal)
        {
            // iVal must be a named member, since the field is looked up by iVal.ToString(). Only
            // the first attribute is used, and a member without one yields an empty string.
            StringValueAttribute[] v = (StringValueAttribute[])iVal.GetType().GetField(iVal.ToString()).GetCustomAttributes(typeof(StringValueAttribute), false);
            if (!(v.Length > 0))
            {
                return "";
            }
            return v[0].Value;
        }

        public static string getDispVal(this ComparisonOperator iVal)
        {
            DisplayValueAttribute[] v = (DisplayValueAttribute[])iVal.GetType().GetField(iVal.ToString()).GetCustomAttributes(typeof(DisplayValueAttribute), false);
            if (!(v.Length > 0))
            {
                return "";
            }
            return v[0].Value;
        }

        public static string GetEnumDisplay(ComparisonOperator iVal) => getDispVal(iVal);

        public static bool TryGetEnumDisplay(string iStr, out ComparisonOperator iVal) => EnumAttributeExtensions.TryParseDisplayValue(iStr, out iVal);

        public static bool strToEnum(string iStr, out ComparisonOperator iVal)
        {
            // Enum.GetValues orders members by underlying value, so the lowest-valued member with
            // a matching string wins. The match is case-sensitive, and on a miss iVal gets the
            // zero value.
            foreach (ComparisonOperator item in System.Enum.GetValues(typeof(ComparisonOperator)))
            {
                if (getStrVal(item) == iStr)
                {
                    iVal = item;
                    return true;
                }
            }

            iVal = default(ComparisonOperator);
            return false;
        }
    }
}
