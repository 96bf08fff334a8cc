/*
 * Gives ComparisonType the same attribute-based text mapping, without the display-name wrappers.
 * getStrVal and getDispVal read the member's StringValueAttribute or DisplayValueAttribute, and
 * strToEnum finds the member whose string value equals the input.
 */
using EVRALIX.Enums;
using System;
using System.Xml.Serialization;

namespace EVRALIX.Project.Tests.Implement
{
    internal static class ComparisonTypeClass
    {
        public static string getStrVal(this ComparisonType iVal)
        {
            StringValueAttribute[] v = (StringValueAttribute[])iVal.GetType().GetField(iVal.ToString()).GetCustomAttributes(typeof(StringValueAttribute), false);
            if (!(v.Length > 0))
            {
                return "";
            }
            return v[0].Value;
        }

        public static string getDispVal(this ComparisonType iVal)
        {
            DisplayValueAttribute[] v = (DisplayValueAttribute[])iVal.GetType().GetField(iVal.ToString()).GetCustomAttributes(typeof(DisplayValueAttribute), false);
            if (!(v.Length > 0))
            {
                return "";
            }
            return v[0].Value;
        }

        public static bool strToEnum(string iStr, out ComparisonType iVal)
        {
            // Members come back sorted by underlying value, so if two members share a string value
            // the lower one is returned. With no match, iVal is set to the zero value and false is
            // returned.
            foreach (ComparisonType item in System.Enum.GetValues(typeof(ComparisonType)))
            {
                if (getStrVal(item) == iStr)
                {
                    iVal = item;
                    return true;
                }
            }

            iVal = default(ComparisonType);
            return false;
        }
    }
}
