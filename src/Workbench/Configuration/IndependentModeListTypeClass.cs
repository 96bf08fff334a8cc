namespace EVRALIX.Workbench.Configuration
{
    using System;
    using System.ComponentModel;
    using System.Reflection;
    using EVRALIX.Enums;
    using DescriptionAttribute = EVRALIX.Enums.DescriptionAttribute;
        /// <summary>
        /// Used to generate a displayable string for IndependentModeListType.
        /// </summary>
        internal static class IndependentModeListTypeExtensions
        {
            /// <summary>
            /// Gets a string description of this IndependentModeListType.
            /// </summary>
            /// <param name="enumeration">The enumeration to lookup.</param>
            public static string GetDescription(this IndependentModeListType enumeration)
            {            
                // Looks up the field whose name is the enum value, so a value outside the defined
                // members finds no field and info is null.
                FieldInfo info = enumeration.GetType().GetField(enumeration.ToString());
               
                // The attributes of the item.
                DescriptionAttribute[] attributes = (DescriptionAttribute[])info.GetCustomAttributes(typeof(DescriptionAttribute), true);
              
                // A member without a Description attribute gives an empty string instead of its
                // name.
                if (attributes.Length > 0)
                {
                    return attributes[0].Value;
                }
                return string.Empty;
            }                       
        }

        /// <summary>
        /// Used with the type converter for string to IndependentModeListType
        /// </summary>
        internal class IndependentModeListTypeClass
        {
            /// <summary>
            /// Converts the string enumValue to an Enumerant.
            /// </summary>
            /// <param name="enumValue">The string value to convert to an Enumerant.</param>
            /// <returns>The converted Enumerant.</returns>
            public static IndependentModeListType ParseByName(string enumValue)
            {
                foreach (object obj in System.Enum.GetValues(typeof(IndependentModeListType)))
                {
                    IndependentModeListType value = (IndependentModeListType)obj;
                    // Matches the member name, not the Description text, case-sensitively.
                    if (value.ToString() == enumValue)
                    {
                        return value;
                    }
                }

                // Any string that matches no member, including null or empty, falls back to
                // Grouped.
                return IndependentModeListType.Grouped;
            }
        }
}
