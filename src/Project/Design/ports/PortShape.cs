/*
 * Converts PortShape members to the strings in their StringValueAttribute and back, for the XML
 * that PortAppearance writes and imports.
 */
using System;
using System.Linq;
using EVRALIX.Enums;

namespace EVRALIX.Project.Design.ports
{
    internal static class PortShapeExtensions 
    {

        public static string GetShapeString(this PortShape portShape)
        {
            // A member without the attribute, or a value that names no declared member, converts
            // to an empty string.
            if (!(
                from fi in portShape.GetType().GetFields()
                where (fi.Name == portShape.ToString())
                select fi
                into fieldInfo
                let attrs = fieldInfo.GetCustomAttributes(typeof (StringValueAttribute), true) as StringValueAttribute[]
                where attrs.Length > 0
                select attrs
                ).Any())
                return "";

            StringValueAttribute[] attribs = (from fi in portShape.GetType().GetFields()
                where(fi.Name == portShape.ToString()) select fi into fieldInfo let attrs = fieldInfo.GetCustomAttributes(typeof(StringValueAttribute), true) as StringValueAttribute[] where attrs.Length > 0 select attrs).FirstOrDefault();

            // Only the first attribute's Value is returned.
            return (from StringValueAttribute attr in attribs select attr.Value).FirstOrDefault();

        }
	}

    class PortShapeClass
    {
        public static PortShape ParsePortShape(string portShape)
        {
            if (portShape != null)
            {
                foreach (PortShape p in Enum.GetValues(typeof(PortShape)))
                {
                    if (p.GetShapeString() == portShape)
                        return p;
                }
            }
            // Null or unmatched text falls back to Circle, the same shape
            // PortAppearance.Initialize sets; the match is case-sensitive.
            return PortShape.Circle;
        }
    }
}
