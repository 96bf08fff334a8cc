/*
 * Converts BackGroundColorType members to and from text stored in attributes on each member. The
 * extension methods use reflection to find the member's field and read its StringValueAttribute or
 * DisplayValueAttribute. TryParse reverses GetStringValue by checking every member.
 */
using EVRALIX.Enums;
using System;

namespace EVRALIX.DataConverters.DependencyMatrix
{
    internal static class BackGroundColorTypeExtensions
    {
        public static string GetStringValue(this BackGroundColorType value)
        {
            // The field is looked up by the member's name, and only the first matching attribute
            // is used.
            StringValueAttribute[] attributes = (StringValueAttribute[])value.GetType().GetField(value.ToString()).GetCustomAttributes(typeof(StringValueAttribute), false);

            if (attributes.Length == 0)
            {
                return "";
            }
            else
            {
                return attributes[0].Text;
            }
        }

        public static string GetDisplayValue(this BackGroundColorType value)
        {
            DisplayValueAttribute[] attributes = (DisplayValueAttribute[])value.GetType().GetField(value.ToString()).GetCustomAttributes(typeof(DisplayValueAttribute), false);

            if (attributes.Length == 0)
            {
                return "";
            }
            else
            {
                return attributes[0].DisplayText;
            }
        }
    }

    internal class BackGroundColorTypeClass
    {
        public static bool TryParse(string stringVal, out BackGroundColorType value)
        {
            Array gcArray = Enum.GetValues(typeof(BackGroundColorType));
            // If several members share a string, the first in Enum.GetValues order wins. The
            // comparison is exact and case-sensitive.
            foreach (BackGroundColorType gc in gcArray)
            {
                if (gc.GetStringValue() == stringVal)
                {
                    value = gc;
                    return true;
                }
            }

            // On failure, value holds the enum's zero value, which callers should ignore because
            // the method returns false.
            value = default(BackGroundColorType);
            return false;
        }
    }
}
