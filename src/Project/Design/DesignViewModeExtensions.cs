/*
 * Finds the enum field named like the value and reads its DisplayValueAttribute by reflection.
 */
using EVRALIX.Enums;

namespace EVRALIX.Project.Design
{
    internal static class DesignViewModeExtensions
    {
        public static string GetDisplayValue(this DesignViewMode value)
        {
            DisplayValueAttribute[] customAttributes = (DisplayValueAttribute[])typeof(DesignViewMode).GetField(value.ToString()).GetCustomAttributes(typeof(DisplayValueAttribute), true);
            // Only the first attribute is used; a member without one yields an empty string.
            return customAttributes.Length == 0 ? "" : customAttributes[0].Value;
        }
    }
}
