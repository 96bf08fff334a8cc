/*
 * Extension methods on ProjectRights that use reflection to find the enum field named after the
 * value and read a marker attribute from it; a field without the attribute counts as disabled.
 */
#nullable disable
using System;
using System.Reflection;

namespace EVRALIX.Workbench.Configuration
{
  internal static class ProjectRightsClass
  {
    public static bool IsWorkbench5Enabled(this ProjectRights a)
    {
      IsWorkbench5Attribute[] customAttributes = (IsWorkbench5Attribute[]) Attribute.GetCustomAttributes(a.GetType().GetField(a.ToString()), typeof (IsWorkbench5Attribute), false);
      // Only the first matching attribute is read.
      return customAttributes.Length != 0 && customAttributes[0].IsWorkbench5;
    }

    public static bool IsWorkbench4Enabled(this ProjectRights a)
    {
      IsWorkbench4Attribute[] customAttributes = (IsWorkbench4Attribute[]) Attribute.GetCustomAttributes(a.GetType().GetField(a.ToString()), typeof (IsWorkbench4Attribute), false);
      return customAttributes.Length != 0 && customAttributes[0].IsWorkbench4;
    }
  }
}
