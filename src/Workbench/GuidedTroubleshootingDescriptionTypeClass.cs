using System;
using System.Reflection;
using EVRALIX.Enums;

namespace EVRALIX.Workbench
{
    static class GuidedTroubleshootingDescriptionTypeExtensions
    {
        /// <summary>
        /// Returns the StringValue attribute on the enum member, or an empty string if there is
        /// none. An undefined numeric value has no field, so GetField returns null.
        /// </summary>
        public static string GetStringValue(this GuidedTroubleshootingDescriptionType value)
        {
            // Get the type
            Type type = value.GetType();

            // Get fieldinfo for this type
            FieldInfo fieldInfo = type.GetField(value.ToString());

            // Get the stringvalue attributes
            StringValueAttribute[] attribs = fieldInfo.GetCustomAttributes(
                typeof(StringValueAttribute), false) as StringValueAttribute[];

            // Return the first if there was a match.
            return attribs.Length > 0 ? attribs[0].Value : string.Empty;
        }

        /// <summary>
        /// Returns the Description attribute text, or an empty string when the member has none. An
        /// undefined value fails in the same way as in GetStringValue.
        /// </summary>
        public static string GetDescription(this GuidedTroubleshootingDescriptionType value)
        {
            // Get the type
            Type type = value.GetType();

            // Get fieldinfo for this type
            FieldInfo fieldInfo = type.GetField(value.ToString());

            // Get the Description attributes
            DescriptionAttribute[] attribs = fieldInfo.GetCustomAttributes(
                typeof(DescriptionAttribute), false) as DescriptionAttribute[];

            // Return the Description attribute if there was a match.
            return attribs.Length > 0 ? attribs[0].Description : string.Empty;
        }
    }

    class GuidedTroubleshootingDescriptionTypeClass
    {
        /// <summary>
        /// A linear scan over all members that returns the first match. Unknown, null or duplicate
        /// strings fall back to StandardDescriptionType or to the earliest member.
        /// </summary>
        public static GuidedTroubleshootingDescriptionType FromStringValue(string str)
        {
            foreach (GuidedTroubleshootingDescriptionType type in Enum.GetValues(typeof(GuidedTroubleshootingDescriptionType)))
            {
                if (type.GetStringValue() == str)
                    return type;
            }

            return GuidedTroubleshootingDescriptionType.Corrective;
        }

        /// <summary>
        /// Uses the same matching as FromStringValue, applied to the Description text. An unmatched
        /// string gives Corrective, so this default cannot be told apart from a real
        /// match.
        /// </summary>
        public static GuidedTroubleshootingDescriptionType FromDescription(string str)
        {
            foreach (GuidedTroubleshootingDescriptionType type in Enum.GetValues(typeof(GuidedTroubleshootingDescriptionType)))
            {
                if (type.GetDescription() == str)
                    return type;
            }

            return GuidedTroubleshootingDescriptionType.Corrective;
        }
    }
}
