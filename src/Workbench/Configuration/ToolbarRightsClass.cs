/*
 * Extension methods on ToolbarRights that tell whether a value is allowed in workbench 4 or 5 by
 * reading marker attributes on the matching enum member through reflection.
 */
namespace EVRALIX.Workbench.Configuration
{
    internal static class ToolbarRightsClass
    {
        /// <summary>
        /// The value is turned into its name and looked up as a field, so it must be exactly one
        /// declared member of the enum.
        /// </summary>
        public static bool ToolbarAllowedInWorkbench5(this ToolbarRights @this)
        {
            var statuses = typeof (ToolbarRights)
                .GetField(@this.ToString())
                .GetCustomAttributes(typeof (IsWorkbench5Attribute), false) as IsWorkbench5Attribute[];

            // A member without the attribute yields false; otherwise the first attribute's own
            // flag decides, so an attribute can also mark a member as not allowed.
            return (statuses != null && statuses.Length > 0) ? statuses[0].IsWorkbench5 : false;
        }

        public static bool ToolbarAllowedInWorkbench4
            (this ToolbarRights @this)
        {
            var statuses = typeof (ToolbarRights)
                .GetField(@this.ToString())
                .GetCustomAttributes(typeof (IsWorkbench4Attribute), false) as IsWorkbench4Attribute[];

            return (statuses != null && statuses.Length > 0) ? statuses[0].IsWorkbench4 : false;
        }
    }
}
