using System;
using EVRALIX.Enums;

namespace EVRALIX.Project.Tests.Implement
{
    /// <summary>
    /// Specifies the arithmetic comparison for the measurement
    /// </summary>

    /// <summary>
    /// Internal to EVRALIXProject
    /// </summary>
    internal static class ArithmeticComparisonTypeClass
    {
        /// <summary>
        /// Short codes are shared with PlusMinusType, so "+" here means LessThan, not a positive
        /// value.
        /// </summary>
        public static string GetStringValue(this ArithmeticComparisonType a)
        {
            // Fails for values that are not named members, since GetField then returns null.
            StringValueAttribute[] attributes = (StringValueAttribute[])a.GetType().GetField(a.ToString()).GetCustomAttributes(typeof(StringValueAttribute), true);
            return attributes.Length > 0 ? attributes[0].ToStringValue() : "";
        }
        public static string GetDisplayValue(this ArithmeticComparisonType a)
        {
            DisplayValueAttribute[] attributes = (DisplayValueAttribute[])a.GetType().GetField(a.ToString()).GetCustomAttributes(typeof(DisplayValueAttribute), true);
            return attributes.Length > 0 ? attributes[0].ToLocalDisplayValue() : "";
        }
        /// <summary>
        /// Codes are compared exactly; null or an unknown code gives NotSpecified and false.
        /// </summary>
        public static bool TryParse(string a, out ArithmeticComparisonType d)
        {
            foreach (ArithmeticComparisonType type in Enum.GetValues(typeof(ArithmeticComparisonType)))
            {
                if (type.GetStringValue() == a)
                {
                    d = type;
                    return true;
                }
            }
            // Callers must use the return value to tell a real "X" from a failed parse.
            d = ArithmeticComparisonType.NotSpecified;
            return false;
        }
    }
}
