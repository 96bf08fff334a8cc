/*
 * Reads attribute text off TestProcedureSource members by reflection. GetStringValue returns the
 * StringValueAttribute text and GetDescription the DescriptionAttribute text, and each returns an
 * empty string when the member has no such attribute.
 */
using EVRALIX.Enums;
using System.Reflection;
using System.Windows.Forms;

namespace EVRALIX.Project.Tests
{
    internal static class TestProcedureSourceExtensions
    {
        public static string GetStringValue(this TestProcedureSource value)
        {
            // The field is looked up by member name, so value must be a named member. For an
            // undefined number, ToString gives digits, GetField returns null, and the next call
            // throws.
            var fi = value
                .GetType()
                .GetField(value.ToString());
            var attributes = (StringValueAttribute[]) fi
                .GetCustomAttributes(typeof(StringValueAttribute), false);
            if (attributes.Length > 0) return attributes[0].Value;
            return "";
        }
        public static string GetDescription(this TestProcedureSource value)
        {
            var fi = value
                .GetType()
                .GetField(value.ToString());
            var attributes =
                (DescriptionAttribute[]) fi
                    .GetCustomAttributes(typeof(DescriptionAttribute), false);
            if (attributes.Length > 0)
                return attributes[0].Description;
            return "";
        }
    }
}
