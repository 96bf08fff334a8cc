/*
 * Extension helpers that read the Description and StringValue attributes off OutcomeType members
 * by reflection, and search the enum for the member that carries a given attribute text.
 */
using System;
using EVRALIX.Enums;

namespace EVRALIX.Project.Tests.Results
{
    static class OutcomeTypeClass
    {

        public static string GetDescription(this OutcomeType input)
        {
            // The field is looked up by the member's name; a member without the attribute gives an
            // empty string.
            DescriptionAttribute[] attributes = (DescriptionAttribute[])input.GetType().GetField(input.ToString()).GetCustomAttributes(typeof(DescriptionAttribute), true);
            return attributes.Length > 0 ? attributes[0].Description : string.Empty;
        }

        public static string GetStringValue(this OutcomeType input)
        {
            StringValueAttribute[] attributes = (StringValueAttribute[])input.GetType().GetField(input.ToString()).GetCustomAttributes(typeof(StringValueAttribute), true);
            return attributes.Length > 0 ? attributes[0].StringValue : "";
        }

        public static OutcomeType FromDescription(string aString)
        {
            // Scans members in declaration order and returns the first whose description equals
            // the text; with no match it returns the member with value zero.
            foreach (OutcomeType type in Enum.GetValues(typeof(OutcomeType)))
            {
                if (aString == type.GetDescription())
                    return type;
            }
            return default(OutcomeType);
        }

        public static OutcomeType FromStringValue(string aString)
        {
            foreach (OutcomeType type in Enum.GetValues(typeof(OutcomeType)))
            {
                if (aString == type.GetStringValue())
                    return type;
            }
            return default(OutcomeType);
        }

    }
}
