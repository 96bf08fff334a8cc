/*
 * Maps each DetectionApproach member to the text of its StringValueAttribute and back, using
 * reflection over the enum's fields; ParseApproach relies on GetStringValue for every comparison
 * it makes.
 */
using System.Linq;
using EVRALIX.Enums;

namespace EVRALIX.Project.Diagnostics
{
    internal static class DetectionApproachExtensions
    {
        public static string GetStringValue(this DetectionApproach x)
        {
            // Any failure yields an empty string instead of throwing, such as a value that is not
            // a named member, where GetField finds no field.
            try
            {
                var fieldName = x.ToString();
                var fieldType = x.GetType();
                var fieldInfo = fieldType.GetField(fieldName);
                var attribs = fieldInfo.GetCustomAttributes(typeof(StringValueAttribute), true);
                var first = attribs.FirstOrDefault() as StringValueAttribute;
                return first?.Value ?? "";
            }
            catch { return ""; }
        }
    }

    internal class DetectionApproachClass
    {
        public static DetectionApproach ParseApproach(string value)
        {
            // Members are tried in declaration order with an exact, case-sensitive comparison, and
            // the first match wins.
            foreach (var enumValue in typeof(DetectionApproach).GetEnumValues())
            {
                if (DetectionApproachExtensions.GetStringValue((DetectionApproach)enumValue) == value)
                    return (DetectionApproach)enumValue;
            }
            // No match, including a null input, gives the enum's zero value.
            return default(DetectionApproach);
        }
    }
}
