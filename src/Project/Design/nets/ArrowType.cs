/*
 * Maps ArrowType members to and from the strings in their StringValueAttribute, using the same
 * reflection lookup and linear parse as the other enum helpers in this namespace.
 */
using System;
using System.Linq;
using EVRALIX.Enums;

namespace EVRALIX.Project.Design.nets
{
    internal static class ArrowTypeExtensions
    {
        public static string GetArrowTypeString(this ArrowType arrowType)
        {
            // This first query only tests whether the member's field has the attribute; without
            // one the result is an empty string, so ParseArrowType("") returns the first member,
            // in enum order, that lacks one.
            if (!(
                from fi in arrowType.GetType().GetFields()
                where (fi.Name == arrowType.ToString())
                select fi
                into fieldInfo
                let attrs = fieldInfo.GetCustomAttributes(typeof(StringValueAttribute), true) as StringValueAttribute[]
                where attrs.Length > 0
                select attrs
                ).Any())
                return "";

            StringValueAttribute[] attribs = (from fi in arrowType.GetType().GetFields()
                where (fi.Name == arrowType.ToString())
                select fi into fieldInfo
                let attrs = fieldInfo.GetCustomAttributes(typeof(StringValueAttribute), true) as StringValueAttribute[]
                where attrs.Length > 0
                select attrs).FirstOrDefault();

            return (from StringValueAttribute attr in attribs select attr.Value).FirstOrDefault();
        }
	}

    class ArrowTypeClass
    {
        public static ArrowType ParseArrowType(string arrowType)
        {
            if (arrowType != null)
            {
                foreach (ArrowType p in Enum.GetValues(typeof(ArrowType)))
                {
                    if (p.GetArrowTypeString() == arrowType)
                        return p;
                }
            }
            // Null or text matching no member's string falls back to None.
            return ArrowType.None;
        }
    }
}
