/*
 * Uses reflection to read the StringValue or DisplayValue attribute from the enum field named by a
 * RepairItemVisibility member's ToString result.
 */
namespace EVRALIX.Project.Design
{
    internal static class RepairItemVisibilityExtensions
    {
        public static string GetStringValue(this RepairItemVisibility a)
        {
            // The field is looked up by member name, and false limits the search to attributes
            // declared directly on that field.
            Enums.StringValueAttribute[] attributes = (Enums.StringValueAttribute[])a.GetType().GetField(a.ToString()).GetCustomAttributes(typeof(Enums.StringValueAttribute), false);
            bool noAttribute = attributes.Length == 0;
            if (noAttribute)
            {
                // A member without the attribute gives an empty string instead of throwing.
                return "";
            }
            // Only the first attribute is used if more than one is present.
            return attributes[0].Value;
        }
        public static string GetDisplayValue(this RepairItemVisibility a)
        {
            Enums.DisplayValueAttribute[] attributes = (Enums.DisplayValueAttribute[])a.GetType().GetField(a.ToString()).GetCustomAttributes(typeof(Enums.DisplayValueAttribute), false);
            bool noAttribute = attributes.Length == 0;
            if (noAttribute)
            {
                return "";
            }
            return attributes[0].Value;
        }
    }
}
