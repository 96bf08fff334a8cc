/*
 * Extension methods for MaintenanceState: a parser that accepts two fixed words regardless of
 * case, and a getter for the StringValue attribute text of a value's field.
 */
using EVRALIX.DataConverters.DASH;
using EVRALIX.Enums;
using EVRALIX.Xml;
using System;
using System.Xml.Serialization;

namespace EVRALIX.DataConverters.DASH
{
    /// <summary>
    /// Provides extensions to the <see cref="MaintenanceState"/>.
    /// </summary>
    static class MaintenanceStateClass
    {
        public static bool TryParseMaintenanceState(string value, ref MaintenanceState result)
        {
            // The comparison ignores case, so "Numeric" and "TEXT" both match, but surrounding
            // whitespace is not trimmed. A null value throws at ToLower.
            if (string.Equals(value.ToLower(), "numeric"))
            {
                result = MaintenanceState.Numeric;
                return true;
            }
            if (string.Equals(value.ToLower(), "text"))
            {
                result = MaintenanceState.Text;
                return true;
            }
            // On failure result keeps whatever the caller passed in.
            return false;
        }

        public static string GetStringValue(this MaintenanceState source)
        {
            // Returns an empty string when the field carries no StringValue attribute.
            var Attributes = (EVRALIX.Enums.StringValueAttribute[])source.GetType().GetField(source.ToString()).GetCustomAttributes(typeof(EVRALIX.Enums.StringValueAttribute), true);
            if (Attributes.Length > 0)
                return Attributes[0].Value;
            else
                return "";
        }
    }
}
