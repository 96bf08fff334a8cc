/*
 * Extension helpers for MeasurementElementType: GetStringValue looks up a member's StringValue
 * attribute by reflection, the flag methods test bit masks, and TryParseElementType maps a stored
 * string back to a member by calling GetStringValue on each value.
 */
using System;
using System.Xml.Serialization;
using System.Reflection;




namespace EVRALIX.Project.Types {
    internal static class MeasurementElementTypeClass {
        public static string GetStringValue(this MeasurementElementType a) {
            EVRALIX.Enums.StringValueAttribute[] attributes = (EVRALIX.Enums.StringValueAttribute[])(a.GetType().GetField(a.ToString())).GetCustomAttributes(typeof(EVRALIX.Enums.StringValueAttribute), false);

            // A member without the attribute yields an empty string.
            return (attributes.Length > 0) ? attributes[0].Value : string.Empty;
        }

        public static bool HasNoneFlag(this MeasurementElementType a) {
            // Each flag test casts the value to ushort and is true only when every bit of the mask
            // fetched from ResourceArrays is set; the methods differ only in the index passed.
            return ((ushort)a & ResourceArrays.GetInt32Element(0)) == ResourceArrays.GetInt32Element(0);
        }

        public static bool HasPrimaryFlag(this MeasurementElementType a) {
            return ((ushort)a & ResourceArrays.GetInt32Element(2)) == ResourceArrays.GetInt32Element(2);
        }

        public static bool HasSecondaryFlag(this MeasurementElementType a) {
            return ((ushort)a & ResourceArrays.GetInt32Element(20)) == ResourceArrays.GetInt32Element(20);
        }

        public static bool HasTertiaryFlag(this MeasurementElementType a) {
            return ((ushort)a & ResourceArrays.GetInt32Element(25)) == ResourceArrays.GetInt32Element(25);
        }

        public static bool HasQuaternaryFlag(this MeasurementElementType a) {
            return ((ushort)a & ResourceArrays.GetInt32Element(63)) == ResourceArrays.GetInt32Element(63);
        }

        public static bool HasQuinaryFlag(this MeasurementElementType a) {
            return ((ushort)a & ResourceArrays.GetInt32Element(11)) == ResourceArrays.GetInt32Element(11);
        }

        public static bool HasSenaryFlag(this MeasurementElementType a) {
            return ((ushort)a & ResourceArrays.GetInt32Element(15)) == ResourceArrays.GetInt32Element(15);
        }

        /// <summary>
        /// Runs reflection once per enum member tried, so cost grows with the member count.
        /// </summary>
        public static bool TryParseElementType(string a, out MeasurementElementType d) {
            bool found = false;

            // Falls back to 0 (Unknown), so a false return must be checked.
            d = 0;

            foreach (MeasurementElementType x in ((MeasurementElementType[])System.Enum.GetValues(typeof(MeasurementElementType)))) {
                // string.Equals compares ordinally and case-sensitively; the first value in
                // Enum.GetValues order whose string matches wins, and the loop stops there.
                if(string.Equals(x.GetStringValue(), a) == true) {
                    d = x;

                    found = true;

                    break;
                }
            }

            if(found == true) {
                return true;
            }

            d = 0;

            return false;
        }
    }
}
