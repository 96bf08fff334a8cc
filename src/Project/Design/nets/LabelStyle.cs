using System;
using System.Linq;
using EVRALIX.Enums;

namespace EVRALIX.Project.Design.nets
{
    /// <summary>
    /// Maps LabelStyle values to the text in their StringValueAttribute for XML output.
    /// </summary>
    internal static class LabelStyleExtensions
    {
        /// <summary>Converts a LabelStyle to its XML string value.</summary>
        public static string GetLabelStyleString(this LabelStyle labelStyle)
        {
            // A value lacking the attribute, or not a named member, maps to an empty string, so
            // members without it cannot be told apart by ParseLabelStyle.
            if (!(
                from fi in labelStyle.GetType().GetFields()
                where (fi.Name == labelStyle.ToString())
                select fi
                into fieldInfo
                let attrs = fieldInfo.GetCustomAttributes(typeof(StringValueAttribute), true) as StringValueAttribute[]
                where attrs.Length > 0
                select attrs
                ).Any())
                return "";

            StringValueAttribute[] attribs = (from fi in labelStyle.GetType().GetFields()
                where (fi.Name == labelStyle.ToString())
                select fi into fieldInfo
                let attrs = fieldInfo.GetCustomAttributes(typeof(StringValueAttribute), true) as StringValueAttribute[]
                where attrs.Length > 0
                select attrs).FirstOrDefault();

            // Only the first attribute value counts when several are applied.
            return (from StringValueAttribute attr in attribs select attr.Value).FirstOrDefault();
        }
	}

    class LabelStyleClass
    {
        /// <summary>Converts the xml value to a suitable variable type.</summary>
        /// <param name="labelStyle">string representation of the enum</param>
        public static LabelStyle ParseLabelStyle(string labelStyle)
        {
            // Null or unmatched text yields NoLabels; an empty string matches the first member whose
            // string is empty.
            if (labelStyle != null)
            {
                foreach (LabelStyle p in Enum.GetValues(typeof(LabelStyle)))
                {
                    if (p.GetLabelStyleString() == labelStyle)
                        return p;
                }
            }
            return LabelStyle.NoLabels;
        }
    }
}
