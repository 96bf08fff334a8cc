using System;
using EVRALIX.Enums;

namespace EVRALIX.Project.Tests.Implement
{
    /// <summary>
    /// Specifies the plus or minus index for the measurement
    /// </summary>

    /// <summary>
    /// Internal to EVRALIXProject
    /// </summary>
    internal static class PlusMinusTypeClass
    {
        /// <summary>
        /// Looks up the StringValue attribute on the enum member; a member without one gives an
        /// empty string.
        /// </summary>
        public static string GetStringValue(this PlusMinusType a)
        {
            // GetField returns null for a value that is not a named member, such as a cast
            // integer, so this throws on those.
            StringValueAttribute[] attributes = (StringValueAttribute[])a.GetType().GetField(a.ToString()).GetCustomAttributes(typeof(StringValueAttribute), true);
            return attributes.Length > 0 ? attributes[0].ToStringValue() : "";
        }
        public static string GetDisplayValue(this PlusMinusType a)
        {
            DisplayValueAttribute[] attributes = (DisplayValueAttribute[])a.GetType().GetField(a.ToString()).GetCustomAttributes(typeof(DisplayValueAttribute), true);
            return attributes.Length > 0 ? attributes[0].ToLocalDisplayValue() : "";
        }
        /// <summary>
        /// Matches on the short code, not the display text; an exact, case-sensitive comparison.
        /// </summary>
        public static bool TryParse(string a, out PlusMinusType d)
        {
            foreach (PlusMinusType type in Enum.GetValues(typeof(PlusMinusType)))
            {
                if (type.GetStringValue() == a)
                {
                    d = type;
                    return true;
                }
            }
            // On no match the result is NotSpecified and false, so check the return value to tell
            // "X" apart from an unknown code.
            d = PlusMinusType.NotSpecified;
            return false;
        }
    }
}
