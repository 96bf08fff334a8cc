/*
 * Reflection-based helpers convert `PdelMultiOutcomeMatchType` to and from its string value and
 * its description. Lookups in either direction read the attributes on the matching enum field. A
 * missing attribute yields an empty string. The reverse lookups scan every member and fall back to
 * `EnumerationOfDataName` when nothing matches.
 */
using System;
using System.Reflection;
using EVRALIX.Enums;

namespace EVRALIX.Project.Tests.Results
{
    internal static class PdelMultiOutcomeMatchTypeExtensions
    {
        public static string GetStringValue(this PdelMultiOutcomeMatchType value)
        {
            // The field is found by the member name. For example, `MatchOutcomeToDescription`
            // gives the attribute value "ToDescription".
            StringValueAttribute[] attributes = (StringValueAttribute[])value.GetType().GetField(value.ToString()).GetCustomAttributes(typeof(StringValueAttribute), false);

            if ((attributes != null) && (attributes.Length > 0))
            {
                return attributes[0].Value;
            }
            else
            {
                return string.Empty;
            }
        }
        public static string GetDescription(this PdelMultiOutcomeMatchType value)
        {
            DescriptionAttribute[] attributes = (DescriptionAttribute[])value.GetType().GetField(value.ToString()).GetCustomAttributes(typeof(DescriptionAttribute), false);

            if ((attributes != null) && (attributes.Length > 0))
            {
                return attributes[0].Description;
            }
            else
            {
                return string.Empty;
            }
        }
    }


    class PdelMultiOutcomeMatchTypeClass
    {
        public static PdelMultiOutcomeMatchType FromStringValue(string value)
        {
            // The comparison is exact and case-sensitive: "ToDescription" gives
            // `MatchOutcomeToDescription`, but "todescription" matches nothing.
            foreach (PdelMultiOutcomeMatchType c in Enum.GetValues(typeof(PdelMultiOutcomeMatchType)))
            {
                if (c.GetStringValue() == value)
                {
                    return c;
                }
            }

            // The literal 0 converts to the first member, `EnumerationOfDataName`. So an unmatched
            // string, empty or otherwise, returns that member rather than failing.
            return 0;
        }

        public static PdelMultiOutcomeMatchType FromDescription(string value)
        {
            foreach (PdelMultiOutcomeMatchType c in Enum.GetValues(typeof(PdelMultiOutcomeMatchType)))
            {
                if (c.GetDescription() == value)
                {
                    return c;
                }
            }

            // A description that does not match exactly also falls back to
            // `EnumerationOfDataName`.
            return 0;
        }
    }


}
