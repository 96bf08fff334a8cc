/*
 * Reads the display text attached to a DisplayRepairType member through its StringValueAttribute.
 * It finds the enum field by the value's name through reflection and falls back to an empty string
 * when there is no field or no attribute.
 */
using System.Reflection;
using EVRALIX.Enums;

namespace EVRALIX.Workbench.Session.Report
{
    internal static class DisplayRepairTypeExtensions
    {
        public static string GetStringValue(this DisplayRepairType displayRepairType)
        {
            string empty = string.Empty;
            // ToString gives a member name only for a defined value; an undefined number formats
            // as digits, so GetField returns null and the result stays empty.
            FieldInfo field = typeof(DisplayRepairType).GetField(displayRepairType.ToString());
            StringValueAttribute[] attributes;
            if (field != null)
            {
                object[] customAttributes = field.GetCustomAttributes(typeof(StringValueAttribute), true);
                attributes = customAttributes as StringValueAttribute[];
            }
            else
            {
                attributes = null;
            }
            StringValueAttribute[] valueAttributes = attributes;
            // Only the first attribute's text is used; a missing or empty attribute array leaves
            // the empty-string default.
            bool hasAttribute = valueAttributes != null && valueAttributes.Length != 0;
            if (hasAttribute)
            {
                empty = valueAttributes[0].StringValue;
            }
            return empty;
        }
    }
}
