/*
 * Converts ArrowStyle members to and from the text in each enum field's StringValueAttribute.
 * GetArrowStyleString finds the field by reflection and returns its text, and ParseArrowStyle
 * reverses it by calling that for every member in turn.
 */
using System;
using System.Linq;
using EVRALIX.Enums;

namespace EVRALIX.Project.Design.nets
{
    internal static class ArrowStyleExtensions
    {
        public static string GetArrowStyleString(this ArrowStyle arrowStyle)
        {
            // The field is found by comparing names with ToString(), so a value that is not a
            // declared member (whose ToString() is a number) matches no field and yields an empty
            // string, as does a member with no attribute.
            if (!(
                from fi in arrowStyle.GetType().GetFields()
                where (fi.Name == arrowStyle.ToString())
                select fi
                into fieldInfo
                let attrs = fieldInfo.GetCustomAttributes(typeof(StringValueAttribute), true) as StringValueAttribute[]
                where attrs.Length > 0
                select attrs
                ).Any())
                return "";

            StringValueAttribute[] attribs = (from fi in arrowStyle.GetType().GetFields()
                where (fi.Name == arrowStyle.ToString())
                select fi into fieldInfo
                let attrs = fieldInfo.GetCustomAttributes(typeof(StringValueAttribute), true) as StringValueAttribute[]
                where attrs.Length > 0
                select attrs).FirstOrDefault();

            // If the field carries several attributes, the first one's Value is returned.
            return (from StringValueAttribute attr in attribs select attr.Value).FirstOrDefault();
        }
	}

    class ArrowStyleClass
    {
        /// <summary>
        /// Null or unmatched text yields NoArrows; members sharing a string resolve to the first in
        /// enum order.
        /// </summary>
        public static ArrowStyle ParseArrowStyle(string arrowStyle)
        {
            if (arrowStyle != null)
            {
                foreach (ArrowStyle p in Enum.GetValues(typeof(ArrowStyle)))
                {
                    if (p.GetArrowStyleString() == arrowStyle)
                        return p;
                }
            }
            return ArrowStyle.NoArrows;
        }
    }
}
