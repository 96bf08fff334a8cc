/*
 * Reads the StringValue or Description attribute of an ATMLMatchType member by reflection, using
 * the enum field whose name equals the value's ToString text.
 */
using EVRALIX.Enums;

namespace EVRALIX.Project.Tests.Results
{
    internal static class ATMLMatchTypeExtensions
    {
        public static string GetStringValue(this ATMLMatchType option)
        {
            StringValueAttribute[] objArray = (StringValueAttribute[])option.GetType().GetField(option.ToString()).GetCustomAttributes(typeof(StringValueAttribute), false);
            // An empty string stands for a member without the attribute, and only the first
            // attribute found is used.
            if (objArray.Length == 0)
                return "";
            return objArray[0].Value;
        }

        public static string GetDescription(this ATMLMatchType option)
        {
            DescriptionAttribute[] objArray = (DescriptionAttribute[])option.GetType().GetField(option.ToString()).GetCustomAttributes(typeof(DescriptionAttribute), false);
            if (objArray.Length == 0)
                return "";
            return objArray[0].Description;
        }
    }
}
