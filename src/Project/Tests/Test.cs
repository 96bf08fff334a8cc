namespace EVRALIX.Project.Tests
{
    using Enums;
    using System;

    /// <summary>
    /// Provides a list of methods for test behaviors
    /// </summary>
    static class TestBehaviorExtensions
    {
        /// <summary>
        /// Gets actual value of this <see cref="TestBehavior"/> as a string value
        /// </summary>
        /// <param name="behavior">the behavior enumeration value</param>
        /// <returns>the string value</returns>
        public static string GetStringValue(this TestBehavior behavior)
        {
            // Uses the enum member's name to read its StringValueAttribute. A value with no named
            // member gives a null field from GetField.
            StringValueAttribute[] attributes = (StringValueAttribute[])(typeof(TestBehavior).GetField(
                behavior.ToString()).GetCustomAttributes(typeof(StringValueAttribute), false));

            // Members without the attribute give an empty string.
            return attributes.Length > 0 ? attributes[0].StringValue : "";
        }

        /// <summary>
        /// Gets display text for this <see cref="TestBehavior"/>
        /// </summary>
        /// <param name="behavior">the behavior enumeration value</param>
        /// <returns>the string value</returns>
        public static string GetDisplayValue(this TestBehavior behavior)
        {
            DisplayValueAttribute[] attributes = (DisplayValueAttribute[])(typeof(TestBehavior).GetField(
                behavior.ToString()).GetCustomAttributes(typeof(DisplayValueAttribute), false));

            return attributes.Length > 0 ? attributes[0].DisplayValue : "";
        }
    }

    internal class TestBehaviorClass
    {
        /// <summary>
        /// This is a linear search over all members using case-sensitive string equality. The first
        /// member whose value matches is returned.
        /// </summary>
        public static bool TryParseByStringValue(string value, out TestBehavior behavior)
        {
            foreach (TestBehavior testBehavior in Enum.GetValues(typeof(TestBehavior)))
                if (testBehavior.GetStringValue().Equals(value))
                {
                    behavior = testBehavior;
                    return true;
                }

            // When nothing matches, the out value is the zero member and the method returns false.
            behavior = 0;

            return false;
        }

        public static bool TryParseByDisplayValue(string value, out TestBehavior behavior)
        {
            // If several members share a display text, the first in enumeration order wins.
            foreach (TestBehavior testBehavior in Enum.GetValues(typeof(TestBehavior)))
                if (testBehavior.GetDisplayValue().Equals(value))
                {
                    behavior = testBehavior;
                    return true;
                }

            behavior = 0;

            return false;
        }
    }
}
