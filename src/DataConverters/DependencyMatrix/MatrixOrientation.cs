namespace EVRALIX.DataConverters.DependencyMatrix
{
    using EVRALIX.Enums;

    using System;

    /// <summary>
    /// Simple extensions to the MatrixOrientation
    /// </summary>
    static class MatrixOrientationExtensions
    {
        /// <summary>
        /// Returns the member's StringValueAttribute text, or an empty string when it has none; an
        /// unnamed numeric value throws because GetField returns null.
        /// </summary>
        public static string GetStringValue(this MatrixOrientation value)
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
        /// DisplayValueAttribute text is the label shown to users, kept separate from the stored
        /// string value.
        /// </summary>
        public static string GetDisplayValue(this MatrixOrientation value)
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

    class MatrixOrientationClass
    {

        /// <summary>
        /// Compares with ordinal, case-sensitive equality. The first match wins, so duplicate
        /// string values resolve to the earlier member.
        /// </summary>
        public static bool TryFromStringValue(string value, out MatrixOrientation output)
        {
            foreach (MatrixOrientation suit in Enum.GetValues(typeof(MatrixOrientation)))
            {
                if (suit.GetStringValue() == value)
                {
                    output = suit;
                    return true;
                }
            }
            // The out value must be assigned even on failure; FailuresOnTop is only a placeholder, and
            // callers should check the return value.
            output = MatrixOrientation.FailuresOnTop; // return the default value
            return false;
        }
    }
}
