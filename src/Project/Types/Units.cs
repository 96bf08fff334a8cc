using System;
using System.Xml.Serialization;
using System.Reflection;



using EVRALIX.XMLProject;
using EVRALIX.Common;

namespace EVRALIX.Project.Types {
    /// <summary>
    /// Values are combined by shift and OR, so several names share one number; the flag tests below
    /// mask against them.
    /// </summary>
    public enum MeasurementElementType : UInt16 {
        /// <summary>
        /// No measurement.
        /// </summary>
        N = (0 << 0),

        /// <summary>
        /// With N at 0, N is the value for an empty bit set.
        /// </summary>
        C = (1 << 0),

        /// <summary>
        /// Complete measurement.
        /// </summary>
        NC = (2 << 0),

        /// <summary>
        /// Measurement component.
        /// </summary>
        M = (5 << 2),

        /// <summary>
        /// Complete test sequence of measurements, with each measurement including all measurement equipment.
        /// </summary>
        TS = ((M | NC) << 0),

        /// <summary>
        /// Partial test sequence, with only the test subject included.
        /// </summary>
        PTS = ((M | C) << 0),

        /// <summary>
        /// Partial test sequence, with the test subject and fixture.
        /// </summary>
        PTS_I = ((PTS << 2) | (1 << 0)),

        /// <summary>
        /// Partial test sequence, with only the fixture.
        /// </summary>
        PTS_F = ((PTS << 2) | (3 << 0)),

        /// <summary>
        /// Partial test sequence, with no hardware.
        /// </summary>
        PTS_0 = ((PTS << 2) | (0 << 0)),

        /// <summary>
        /// Partial analysis sequence of measurements, with each measurement including all measurement equipment, while treating measurement analysis as valid observations.
        /// Used for missing data.
        /// </summary>
        AS = ((M | NC) << 0),

        /// <summary>
        /// PAS has the same number as PTS, and AS the same as TS, so Enum.ToString and reverse
        /// lookups may return either name.
        /// </summary>
        PAS = ((M | C) << 0),

        /// <summary>
        /// Shifting by two leaves the two low bits free for the hardware variant in 0 to 3.
        /// </summary>
        PAS_I = ((PAS << 2) | (1 << 0)),

        PAS_F = ((PAS << 2) | (3 << 0)),

        PAS_0 = ((PAS << 2) | (0 << 0))
    };

    internal static class MeasurementElementTypeClass {
        public static string GetStringValue(this MeasurementElementType a) {
            // No member here carries a StringValue attribute, so this returns an empty string for
            // every value.
            EVRALIX.Enums.StringValueAttribute[] attributes = (EVRALIX.Enums.StringValueAttribute[])(a.GetType().GetField(a.ToString())).GetCustomAttributes(typeof(EVRALIX.Enums.StringValueAttribute), false);

            return (attributes.Length > 0) ? attributes[0].Value : string.Empty;
        }

        public static bool HasNoneFlag(this MeasurementElementType a) {
            // A flag is present only when all bits of the mask are set in the value.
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

        public static bool TryParseElementType(string a, out MeasurementElementType d) {
            bool flag = false;

            // Falls back to 0, the value of N, so a false return must be checked.
            d = (MeasurementElementType)0;

            // Because every code is empty, only an empty input string matches, and it matches the
            // first value listed.
            foreach (MeasurementElementType x in ((MeasurementElementType[])System.Enum.GetValues(typeof(MeasurementElementType)))) {
                if(string.Equals(x.GetStringValue(), a) == true) {
                    d = x;

                    flag = true;

                    break;
                }
            }

            if(flag == true) {
                return true;
            }

            d = (MeasurementElementType)0;

            return false;
        }
    }
}
