/*
 * Translates JunctionStyle members to and from the strings in their StringValueAttribute: the
 * extension reads a member's string by reflection, and the parser scans every member comparing
 * those strings.
 */
using System;
using System.Linq;
using EVRALIX.Enums;

namespace EVRALIX.Project.Design.nets
{
    internal static class JunctionStyleExtensions
    {
        public static string GetJunctionStyleString(this JunctionStyle junctionStyle)
        {
            // The reflection query runs twice, first to test that an attribute exists and then to
            // fetch it; both filter on the same field name, so the second always finds what the
            // first saw.
            if (!(
                from fi in junctionStyle.GetType().GetFields()
                where (fi.Name == junctionStyle.ToString())
                select fi
                into fieldInfo
                let attrs = fieldInfo.GetCustomAttributes(typeof(StringValueAttribute), true) as StringValueAttribute[]
                where attrs.Length > 0
                select attrs
                ).Any())
                return "";

            StringValueAttribute[] attribs = (from fi in junctionStyle.GetType().GetFields()
                where (fi.Name == junctionStyle.ToString())
                select fi into fieldInfo
                let attrs = fieldInfo.GetCustomAttributes(typeof(StringValueAttribute), true) as StringValueAttribute[]
                where attrs.Length > 0
                select attrs).FirstOrDefault();

            // A field with several StringValueAttribute instances reports the first one's Value;
            // members sharing a string make the parser return the earlier one in enum order.
            return (from StringValueAttribute attr in attribs select attr.Value).FirstOrDefault();
        }
	}

    class JunctionStyleClass
    {
        /// <summary>
        /// Null or unmatched text yields NoJunctions; the comparison is exact and case-sensitive.
        /// </summary>
        public static JunctionStyle ParseJunctionStyle(string junctionStyle)
        {
            if (junctionStyle != null)
            {
                foreach (JunctionStyle p in Enum.GetValues(typeof(JunctionStyle)))
                {
                    if (p.GetJunctionStyleString() == junctionStyle)
                        return p;
                }
            }
            return JunctionStyle.NoJunctions;
        }
    }
}
