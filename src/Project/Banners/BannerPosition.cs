using EVRALIX.Enums;
using System;

namespace EVRALIX.Project.Banners
{
    /// <summary>
    /// Maps each BannerPosition to the text given by its StringValueAttribute, and back again.
    /// </summary>
    internal static class BannerPositionExtensions
    {
        public static string GetStringValue(this BannerPosition bPos)
        {
            var attributes = (StringValueAttribute[])bPos.GetType().GetField(bPos.ToString()).GetCustomAttributes(typeof(StringValueAttribute), false);
            // Members without the attribute give "", so they can never be matched by
            // ParsePosition.
            return attributes.Length > 0 ? attributes[0].StringValue : "";
        }
    }

    class BannerPositionClass
    {
        public static BannerPosition ParsePosition(string s)
        {
            foreach (BannerPosition bPos in Enum.GetValues(typeof(BannerPosition)))
            {
                if (bPos.GetStringValue() == s)
                    return bPos;
            }
            // Null or unmatched text falls back to None; if two members share one text, the first
            // declared wins.
            return BannerPosition.None;
        }
    }
}
