namespace EVRALIX.Project.Tests
{
    using Enums;
    using System;

    /// <summary>
    /// Provides a list of methods for retest behaviors
    /// </summary>
    static class RetestBehaviorExtensions
    {
        /// <summary>
        /// Gets actual value of this <see cref="RetestBehavior"/> as a string value
        /// </summary>
        /// <param name="behavior">the behavior enumeration value</param>
        /// <returns>the string value</returns>
        public static string GetStringValue(this RetestBehavior behavior)
        {
            // Uses the enum member's name to read its StringValueAttribute. A value with no named
            // member gives a null field from GetField.
            StringValueAttribute[] attributes = (StringValueAttribute[])(typeof(RetestBehavior).GetField(
                behavior.ToString()).GetCustomAttributes(typeof(StringValueAttribute), false));

            // Members without the attribute give an empty string.
            return attributes.Length > 0 ? attributes[0].StringValue : "";
        }

        /// <summary>
        /// Gets display text for this <see cref="RetestBehavior"/>
        /// </summary>
        /// <param name="behavior">the behavior enumeration value</param>
        /// <returns>the string value</returns>
        public static string GetDisplayValue(this RetestBehavior behavior)
        {
            DisplayValueAttribute[] attributes = (DisplayValueAttribute[])(typeof(RetestBehavior).GetField(
                behavior.ToString()).GetCustomAttributes(typeof(DisplayValueAttribute), false));

            return attributes.Length > 0 ? attributes[0].DisplayValue : "";
        }
    }

    internal class RetestBehaviorClass
    {
        /// <summary>
        /// This is a linear search over all members using case-sensitive string equality. The first
        /// member whose value matches is returned.
        /// </summary>
        public static bool TryParseByStringValue(string value, out RetestBehavior behavior)
        {
            foreach (RetestBehavior retestBehavior in Enum.GetValues(typeof(RetestBehavior)))
                if (retestBehavior.GetStringValue().Equals(value))
                {
                    behavior = retestBehavior;
                    return true;
                }

            // When nothing matches, the out value is the zero member and the method returns false.
            behavior = 0;

            return false;
        }

        public static bool TryParseByDisplayValue(string value, out RetestBehavior behavior)
        {
            // If several members share a display text, the first in enumeration order wins.
            foreach (RetestBehavior retestBehavior in Enum.GetValues(typeof(RetestBehavior)))
                if (retestBehavior.GetDisplayValue().Equals(value))
                {
                    behavior = retestBehavior;
                    return true;
                }

            behavior = 0;

            return false;
        }
    }
}
