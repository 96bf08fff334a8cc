namespace EVRALIX.Project.Design
{
    internal static class RepairItemVisibilityExtensions
    {
        /// <summary>
        /// Reads the attribute declared on the enum field itself. A value that matches no named
        /// member has no such field, so this lookup fails for combined or out-of-range values.
        /// </summary>
        public static string GetStringValue(this RepairItemVisibility a)
        {
            Enums.StringValueAttribute[] a2 = (Enums.StringValueAttribute[])a.GetType().GetField(a.ToString()).GetCustomAttributes(typeof(Enums.StringValueAttribute), false);
            bool flag = a2.Length == 0;
            if (flag)
            {
                // A missing attribute gives "" rather than null.
                return "";
            }
            return a2[0].Value;
        }
        public static string GetDisplayValue(this RepairItemVisibility a)
        {
            Enums.DisplayValueAttribute[] a2 = (Enums.DisplayValueAttribute[])a.GetType().GetField(a.ToString()).GetCustomAttributes(typeof(Enums.DisplayValueAttribute), false);
            bool flag = a2.Length == 0;
            if (flag)
            {
                return "";
            }
            return a2[0].Value;
        }
    }
}
