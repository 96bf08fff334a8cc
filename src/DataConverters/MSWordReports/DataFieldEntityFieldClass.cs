/*
 * Maps DataFieldEntityField values to and from the text in their StringValue attributes; Import
 * uses TryParse to turn XML text back into a value.
 */
using System;
using EVRALIX.Enums;

namespace EVRALIX.DataConverters.MSWordReports
{
    internal static class DataFieldEntityFieldClass
    {
        /// <summary>
        /// Finds the enum member by name through reflection; a member with no StringValue attribute
        /// yields an empty string, and with several the first returned is used.
        /// </summary>
        public static string GetStringValue(this DataFieldEntityField field)
        {
            StringValueAttribute[] attributes = (StringValueAttribute[])typeof(DataFieldEntityField)
                .GetField(field.ToString())
                .GetCustomAttributes(typeof(StringValueAttribute), true);

            if (attributes.Length == 0)
            {
                return "";
            }

            return attributes[0].StringValue;
        }

        /// <summary>
        /// Linear, case-sensitive scan over every enum value in which the first exact match wins;
        /// with no match, result is Unknown and false is returned.
        /// </summary>
        public static bool TryParse(string text, out DataFieldEntityField result)
        {
            foreach (DataFieldEntityField field in Enum.GetValues(typeof(DataFieldEntityField)))
            {
                if (GetStringValue(field) != text)
                {
                    continue;
                }

                result = field;
                return true;
            }

            result = DataFieldEntityField.Unknown;
            return false;
        }
    }
}
