/*
 * Extension methods that convert DASHShapeType values to and from the text kept in attributes on
 * the enum's fields. Parsing checks each enum value against the StringValue attribute text, and
 * the three getters each read one attribute type by reflection. A getter returns an empty string
 * when its attribute is absent.
 */
using EVRALIX.DataConverters.DASH;
using EVRALIX.Enums;
using EVRALIX.Xml;
using System;
using System.Xml.Serialization;

namespace EVRALIX.DataConverters.DASH
{
    static class DASHShapeTypeClass
    {
        public static bool TryParseShapeType(string value, ref DASHShapeType result) 
        {
            // The scan follows Enum.GetValues order and stops at the first match, so the
            // comparison is ordinal and case-sensitive.
            foreach(DASHShapeType item in Enum.GetValues(typeof(DASHShapeType)))
            {
                if (string.Equals(value, item.GetStringValue()))
                {
                    result = item;
                    return true;
                }
            }
            // Because result is passed by ref, a failed parse leaves the caller's value unchanged.
            return false;
        }

        public static string GetStringValue(this DASHShapeType source)
        {
            // source must be a named member; a number cast to the enum has no field of that name,
            // so GetField returns null.
            var Attributes = (EVRALIX.Enums.StringValueAttribute[])source.GetType().GetField(source.ToString()).GetCustomAttributes(typeof(EVRALIX.Enums.StringValueAttribute), true);
            if (Attributes.Length > 0)
                return Attributes[0].Value;
            else
                return "";
        }

        public static string GetDisplayValue(this DASHShapeType source)
        {
            var Attributes = (EVRALIX.Enums.DisplayValueAttribute[])source.GetType().GetField(source.ToString()).GetCustomAttributes(typeof(EVRALIX.Enums.DisplayValueAttribute), true);
            if (Attributes.Length > 0)
                return Attributes[0].DisplayValue;
            else
                return "";
        }

        public static string GetDescription(this DASHShapeType source)
        {
            var Attributes = (EVRALIX.Enums.DescriptionAttribute[])source.GetType().GetField(source.ToString()).GetCustomAttributes(typeof(EVRALIX.Enums.DescriptionAttribute), true);
            if (Attributes.Length > 0)
                return Attributes[0].Description;
            else
                return "";
        }
    }
}
