using System;

using EVRALIX.Enums;

namespace EVRALIX.Project.Subsets
{
    /// <summary>
    /// Backed by a byte, so a value cast from a stored byte outside 0 to 2 has no field and yields
    /// empty string codes.
    /// </summary>


    internal static class SubsetRootFailureTypeExtensions {
        /// <summary>
        /// Return the string value associated with an output type.
        /// </summary>
        /// <param name="a">value of SubsetRootFailureType</param>
        /// <returns>String with the string value associated with an output type, or an empty string if the value is invalid.</returns>
        public static string GetStringValue(this SubsetRootFailureType a) {
            // GetField returns null for a value with no named field, so an out-of-range value
            // fails here rather than returning the empty string.
            StringValueAttribute[] attributes = (StringValueAttribute[])(a.GetType().GetField(a.ToString())).GetCustomAttributes(typeof(StringValueAttribute), false);

            // Only the first attribute is used; a field without one gives an empty string.
            return (attributes.Length > 0) ? attributes[0].Value : string.Empty;
        }

        /// <summary>
        /// Return the display value associated with an output type.
        /// </summary>
        /// <param name="a">value of SubsetRootFailureType</param>
        /// <returns>String with the display value associated with an output type, or an empty string if the value is invalid.</returns>
        public static string GetDisplayValue(this SubsetRootFailureType a) {
            // Same lookup as GetStringValue but for the label shown in the user interface.
            DisplayValueAttribute[] attributes = (DisplayValueAttribute[])(a.GetType().GetField(a.ToString())).GetCustomAttributes(typeof(DisplayValueAttribute), false);

            return (attributes.Length > 0) ? attributes[0].Value : string.Empty;
        }
    }

    internal static class SubsetRootFailureTypeClass {
        /// <summary>
        /// Convert a value to an equivalent value by comparing the value to a string.
        /// </summary>
        /// <param name="a">the string to compare against</param>
        /// <param name="d">output the equivalent value</param>
        /// <returns><tt>true</tt> if the operation succeeded; <tt>false</tt> if the string could not be converted</returns>
        public static bool TryParseFailureType(string a, out SubsetRootFailureType d) {
            bool found = false;

            // Root doubles as the fallback on failure, so a false return must be checked to tell a
            // real "root" from a miss.
            d = SubsetRootFailureType.Root;

            foreach (SubsetRootFailureType x in ((SubsetRootFailureType[])System.Enum.GetValues(typeof(SubsetRootFailureType)))) {
                // Matching is exact and case-sensitive, so "Root" or "Configuration" (display
                // labels) do not parse.
                if(string.Equals(x.GetStringValue(), a) == true) {
                    d = x;

                    found = true;

                    break;
                }
            }

            if(found == true) {
                return true;
            }

            d = SubsetRootFailureType.Root;

            return false;
        }
    }
}
