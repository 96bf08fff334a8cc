namespace EVRALIX.DataConverters.DependencyMatrix
{
    using EVRALIX.Enums;

    using System;

    /// <summary>
    /// Simple extensions to the SelectionType
    /// </summary>
    static class SelectionTypeExtensions
    {
        /// <summary>
        /// Returns the member's StringValueAttribute text, or empty when absent; a value with no
        /// named member throws.
        /// </summary>
        public static string GetStringValue(this SelectionType value)
        {
            // Get teh string value
            StringValueAttribute[] attributes = (StringValueAttribute[])value
                .GetType()
                .GetField(value.ToString())
                .GetCustomAttributes(typeof(StringValueAttribute), false);

            // Return the first if there was one
            return ((attributes.Length > 0) ? attributes[0].StringValue : "");
        }

        /// <summary>
        /// Gives the user-facing label from DisplayValueAttribute, empty when the member lacks one.
        /// </summary>
        public static string GetDisplayValue(this SelectionType value)
        {
            // Get teh string value
            DisplayValueAttribute[] attributes = (DisplayValueAttribute[])value
                .GetType()
                .GetField(value.ToString())
                .GetCustomAttributes(typeof(DisplayValueAttribute), false);

            // Return the first if there was one
            return ((attributes.Length > 0) ? attributes[0].DisplayValue : "");
        }

    }

    class SelectionTypeClass
    {

        /// <summary>
        /// Case-sensitive exact match against each member's string value; a member with no
        /// attribute matches an empty input.
        /// </summary>
        public static bool TryFromStringValue(string value, out SelectionType output)
        {
            foreach (SelectionType suit in Enum.GetValues(typeof(SelectionType)))
            {
                if (suit.GetStringValue() == value)
                {
                    output = suit;
                    return true;
                }
            }
            // Everything is assigned only to satisfy the out parameter; a false return means the text
            // matched nothing.
            output = SelectionType.Everything; // return the default value
            return false;
        }
    }
}
