/*
 * Converts between DiagnosticMode members and their DisplayValueAttribute text by reflection;
 * ParseMode matches its input against GetDisplayValue for each member.
 */
using System.Linq;
using EVRALIX.Enums;

namespace EVRALIX.Project.Diagnostics
{
    internal static class DiagnosticModeExtensions
    {
        public static string GetDisplayValue(this DiagnosticMode x)
        {
            // A member without the attribute, or a value outside the named members, gives an empty
            // string rather than an exception.
            try
            {
                var fieldName = x.ToString();
                var fieldType = x.GetType();
                var fieldInfo = fieldType.GetField(fieldName);
                var attribs = fieldInfo.GetCustomAttributes(typeof(DisplayValueAttribute), true);
                var first = attribs.FirstOrDefault() as DisplayValueAttribute;
                return first?.Value ?? "";
            }
            catch { return ""; }
        }
    }

    internal class DiagnosticModeClass
    {
        public static DiagnosticMode ParseMode(string value)
        {
            // Members are compared in declaration order, exactly and case-sensitively, and with no
            // match the zero-valued member is returned.
            foreach (var enumValue in typeof(DiagnosticMode).GetEnumValues())
            {
                if (DiagnosticModeExtensions.GetDisplayValue((DiagnosticMode)enumValue) == value)
                    return (DiagnosticMode)enumValue;
            }
            return default(DiagnosticMode);
        }
    }
}
