/*
 * Reads a VectorType member's StringValue attribute through reflection, returning an empty string
 * when the member has none attached.
 */
using EVRALIX.Enums;

namespace EVRALIX.Project.Design.symbols
{
    internal static class VectorTypeExtensions
    {
        public static string GetStringValue(this VectorType value)
        {
            StringValueAttribute[] customAttributes = (StringValueAttribute[])value.GetType().GetField(value.ToString()).GetCustomAttributes(typeof(StringValueAttribute), false);
            return customAttributes.Length != 0 ? customAttributes[0].Value : "";
        }
    }
}
