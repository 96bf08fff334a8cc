/*
 * Converts ViewDetailsType and ViewDisplayType members to and from strings attached through
 * StringValueAttribute, and reads ViewDisplayType descriptions from DescriptionAttribute. The
 * lookups use reflection on the enum field named by the member. Reverse lookups scan every member
 * and fall back to Unspecified.
 */
namespace EVRALIX.Project.Views
{
    using System;
    using EVRALIX.Enums;

    internal static class ViewDetailsTypeExtensions
    {
        public static string GetStringValue(this ViewDetailsType item)
        {
            // A member without the attribute reports an empty string, so an empty input to
            // FromStringValue can match it.
            StringValueAttribute[] attribute = (StringValueAttribute[])typeof(ViewDetailsType).GetField(item.ToString()).GetCustomAttributes(typeof(StringValueAttribute), true);
            return (attribute.Length > 0) ? attribute[0].Value : "";
        }
    }

    internal class ViewDetailsTypeClass
    {
        public static ViewDetailsType FromStringValue(string value)
        {
            // A linear scan in declaration order with a case-sensitive match. If two members share
            // a string, the first one wins; an unmatched or null value returns Unspecified.
            foreach (var item in (ViewDetailsType[])Enum.GetValues(typeof(ViewDetailsType)))
            {
                if (item.GetStringValue() == value)
                    return item;
            }

            return ViewDetailsType.Unspecified;
        }
    }

    internal static class ViewDisplayTypeExtensions
    {
        public static string GetStringValue(this ViewDisplayType item)
        {
            StringValueAttribute[] attribute = (StringValueAttribute[])typeof(ViewDisplayType).GetField(item.ToString()).GetCustomAttributes(typeof(StringValueAttribute), true);
            return (attribute.Length > 0) ? attribute[0].Value : "";
        }

        public static string GetDescription(this ViewDisplayType item)
        {
            // Uses the same field lookup as GetStringValue but reads DescriptionAttribute, with an
            // empty string when it is absent.
            DescriptionAttribute[] attribute = (DescriptionAttribute[])typeof(ViewDisplayType).GetField(item.ToString()).GetCustomAttributes(typeof(DescriptionAttribute), true);
            return (attribute.Length > 0) ? attribute[0].Value : "";
        }
    }

    internal class ViewDisplayTypeClass
    {
        public static ViewDisplayType FromStringValue(string value)
        {
            // Mirrors ViewDetailsTypeClass.FromStringValue: the first exact match is returned,
            // otherwise Unspecified.
            foreach (var item in (ViewDisplayType[])Enum.GetValues(typeof(ViewDisplayType))) 
            {
                if (item.GetStringValue() == value)
                    return item;
            }             

            return ViewDisplayType.Unspecified;
        }
    }
}
