/*
 * Extension methods that use reflection to find the enum field named by a DatabaseRights value and
 * return the flag from its IsWorkbench5 or IsWorkbench4 attribute, or false when that field has no
 * such attribute.
 */
using System;
using System.Reflection;

namespace EVRALIX.Workbench.Configuration
{
    internal static class DatabaseRightsClass
    {
        public static Boolean IsWorkbench5Enabled(this DatabaseRights databaseRights)
        {
            // The value must be a single declared member, because GetField on its ToString text is
            // otherwise null.
            IsWorkbench5Attribute[] attribute =
                (IsWorkbench5Attribute[])databaseRights.GetType().GetField(databaseRights.ToString()).GetCustomAttributes(typeof(IsWorkbench5Attribute), true);
            return attribute.Length == 0 ? false : attribute[0].IsWorkbench5;
        }

        public static Boolean IsWorkbench4Enabled(this DatabaseRights databaseRights)
        {
            IsWorkbench4Attribute[] attribute =
                (IsWorkbench4Attribute[])databaseRights.GetType().GetField(databaseRights.ToString()).GetCustomAttributes(typeof(IsWorkbench4Attribute), true);
            return attribute.Length == 0 ? false : attribute[0].IsWorkbench4;
        }
    }
}
