/*
 * Extension methods for TestGroupUsage: two read the DisplayValueAttribute on the enum member
 * through reflection, returning its DisplayValue or an empty string when there is none, and
 * GetName returns the member name.
 */
using EVRALIX.Enums;

namespace EVRALIX.Project.Tests
{
    internal static class TestGroupUsageExtensions
    {
        public static string GetDisplayValue(this TestGroupUsage e)
        {
            var attributes = e.GetType().GetField(e.ToString()).GetCustomAttributes(typeof(DisplayValueAttribute), false) as DisplayValueAttribute[];
            // Only the first attribute's DisplayValue is used.
            return (attributes.Length != 0) ? (attributes[0]).DisplayValue : "";
        }

        public static string GetDisplayName(this TestGroupUsage e)
        {
            var attributes = e.GetType().GetField(e.ToString()).GetCustomAttributes(typeof(DisplayValueAttribute), false) as DisplayValueAttribute[];
            return (attributes.Length != 0) ? (attributes[0]).DisplayValue : "";
        }

        public static string GetName(this TestGroupUsage e)
        {
            return e.ToString();
        }
    }
}
