/*
 * Mirrors the toolbar lookups for ViewRights: each method finds the enum member by the value's
 * name through reflection and returns the flag of its first workbench 4 or 5 attribute, or false
 * when the member has none.
 */
namespace EVRALIX.Workbench.Configuration
{
    internal static class ViewRightsClass
    {
        /// <summary>
        /// Needs a single declared ViewRights member, since the lookup goes through its name.
        /// </summary>
        public static bool ViewAllowedInWorkbench5(this ViewRights @this)
        {
            var statuses = typeof (ViewRights)
                .GetField(@this.ToString())
                .GetCustomAttributes(typeof (IsWorkbench5Attribute), false) as IsWorkbench5Attribute[];

            return (statuses != null && statuses.Length > 0) ? statuses[0].IsWorkbench5 : false;
        }

        public static bool ViewAllowedInWorkbench4(this ViewRights @this)
        {
            var statuses = typeof (ViewRights)
                .GetField(@this.ToString())
                .GetCustomAttributes(typeof (IsWorkbench4Attribute), false) as IsWorkbench4Attribute[];

            return (statuses != null && statuses.Length > 0) ? statuses[0].IsWorkbench4 : false;
        }
    }
}
