using EVRALIX.Enums;
using System;

namespace EVRALIX.Project.Types.DistributionCurves
{
    static class JustificationExtensions
    {
        /// <summary>
        /// The method returns the StringValue attribute text of the enum member, or "" when the
        /// member has none.
        /// </summary>
        public static string GetStringValue(this DistributionType value)
        {
            // Get the type
            Type type = value.GetType();



            // Get fieldinfo for this type
            var fieldInfo = type.GetField(value.ToString());

            // Get the stringvalue attributes
            StringValueAttribute[] attribs = fieldInfo.GetCustomAttributes(typeof(StringValueAttribute), false) as StringValueAttribute[];

            // Return the first if there was a match.
            return attribs.Length > 0 ? attribs[0].StringValue : "";
        }
    }

    class DistributionTypeClass
    {
        /// <summary>
        /// The method maps display text back to its type by scanning every member. Text with no
        /// match returns 0, so "" can map to a member that has no attribute.
        /// </summary>
        public static DistributionType FromStringValue(string s)
        {


            foreach (DistributionType v in System.Enum.GetValues(typeof(DistributionType)))
            {
                if (JustificationExtensions.GetStringValue(v) == s) return v;
            }
            return 0;
        }
    }
}
