/*
 * Maps PortType members to and from the text in their StringValueAttribute; the extension reads it
 * by reflection and the parser compares it against every member in declaration order.
 */
using System;
using System.Linq;
using EVRALIX.Enums;

namespace EVRALIX.Project.Design.ports
{
    internal static class PortTypeExtensions
    {
        public static string GetTypeString(this PortType portType)
        {
            // Finds the enum field whose name equals ToString(); with no such field or no
            // attribute the result is an empty string, which ParsePortType("") then matches to the
            // first member lacking the attribute.
            if (!(
                from fi in portType.GetType().GetFields()
                where (fi.Name == portType.ToString())
                select fi
                into fieldInfo
                let attrs = fieldInfo.GetCustomAttributes(typeof(StringValueAttribute), true) as StringValueAttribute[]
                where attrs.Length > 0
                select attrs
                ).Any())
                return "";

            StringValueAttribute[] attribs = (from fi in portType.GetType().GetFields()
                where (fi.Name == portType.ToString())
                select fi into fieldInfo
                let attrs = fieldInfo.GetCustomAttributes(typeof(StringValueAttribute), true) as StringValueAttribute[]
                where attrs.Length > 0
                select attrs).FirstOrDefault();

            // If several attributes sit on one field, the first one's Value wins.
            return (from StringValueAttribute attr in attribs select attr.Value).FirstOrDefault();

        }
    }

    class PortTypeClass
    {
        /// <summary>
        /// Null or text that matches no type string yields Undefined; the search is a case-sensitive
        /// exact match.
        /// </summary>
        public static PortType ParsePortType(string portType)
        {
            if (portType != null)
            {
                foreach (PortType p in Enum.GetValues(typeof(PortType)))
                {
                    if (p.GetTypeString() == portType)
                        return p;
                }
            }
            return PortType.Undefined;
        }
    }
}
