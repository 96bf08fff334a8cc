using System;
using System.Linq;
using EVRALIX.Enums;


namespace EVRALIX.Project
{
    internal static class MultiFileResultsTypeExtensions
    {

        /// <summary>
        /// Reads the StringValue attribute on the enum member; a member without one gives an empty
        /// string.
        /// </summary>
        public static string GetStringValue(this MultiFileResultsType item)
        {
            // Get the type
            Type type = item.GetType();

            // Get fieldinfo for this type
            System.Reflection.FieldInfo fieldInfo = type.GetField(item.ToString());

            // Get the stringvalue attributes
            StringValueAttribute[] attribs =
                fieldInfo.GetCustomAttributes(
                typeof(StringValueAttribute), false) as StringValueAttribute[];

            // Return the first if there was a match.
            return attribs.Any() ? attribs[0].StringValue : "";
        }

        /// <summary>
        /// Same lookup as GetStringValue but for the Description attribute; empty string when
        /// absent.
        /// </summary>
        public static string GetDescription(this MultiFileResultsType item)
        {
            // Get the type
            Type type = item.GetType();

            // Get fieldinfo for this type
            System.Reflection.FieldInfo fieldInfo = type.GetField(item.ToString());

            // Get the description attributes
            DescriptionAttribute[] attribs =
                fieldInfo.GetCustomAttributes(
                typeof(DescriptionAttribute), false) as DescriptionAttribute[];

            // Return the first if there was a match.
            return attribs.Any() ? attribs[0].Description : "";
        }
    }
}
