using EVRALIX.Enums;

namespace EVRALIX.DataConverters.DependencyMatrix
{
    /// <summary>
    /// Extensions methods for the <see cref="EVRALIX.Documents.FormattedText.SymbolDisplayType">SymbolDisplayType</see>.
    /// </summary>
    internal static class SymbolDisplayTypeExtensions
    {
        /// <summary>
        /// Gets a string representing the string value.
        /// </summary>
        /// <param name="type"></param>
        /// <returns>string</returns>
        public static string GetStringValue(this SymbolDisplayType type)
        {
            // Reads the attribute from the enum field named by ToString. A value with no named
            // field, such as a combined or undefined number, makes GetField return null and throws
            // NullReferenceException.
            var StringValueAttributes =
                type.GetType().GetField(type.ToString()).GetCustomAttributes(typeof(StringValueAttribute), false) as StringValueAttribute[];

            // Returns an empty string when the field has no StringValueAttribute; only the first
            // attribute is used.
            if (StringValueAttributes.Length == 0)
                return "";

            return StringValueAttributes[0].Value;
        }

        /// <summary>
        /// Gets a string representing the display value, which is shown to user in GUI (combos etc).
        /// </summary>
        /// <param name="type"></param>
        /// <returns>string</returns>
        public static string GetDisplayValue(this SymbolDisplayType type)
        {
            // Same field lookup as GetStringValue, and undefined values throw in the same way.
            DisplayValueAttribute[] displayValueAttributes = type.GetType().GetField(type.ToString()).GetCustomAttributes(typeof(DisplayValueAttribute), false) as DisplayValueAttribute[];

            // Returns an empty string when no DisplayValueAttribute is present.
            if (displayValueAttributes.Length == 0)
                return "";

            return displayValueAttributes[0].DisplayValue;

        }

    }
}
