using System.Reflection;

using EVRALIX.Enums;

namespace EVRALIX.Project.Instructions
{
    /// <summary>
    /// Extension methods for the type of remediation being used for the item.
    /// </summary>
    internal static class RemediationTypeExtensions
    {
        /// <summary>
        /// Gets the value from the StringValueAttribute.
        /// </summary>
        /// <param name="remediation">This object instance.</param>
        /// <returns>The value of the StringValueAttribute.</returns>
        public static string GetValue(this RemediationType remediation)
        {
            // The enum member is looked up by its name; a value with no named member returns null
            // from GetField.
            var valueAttributes = (StringValueAttribute[])remediation.GetType().GetField(remediation.ToString()).GetCustomAttributes(typeof(StringValueAttribute), false);
            if (valueAttributes.Length == 0)
            {
                // A member without StringValueAttribute is written to XML as an empty string.
                return "";
            }
            return valueAttributes[0].Value;
        }
    }
}
