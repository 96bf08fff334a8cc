/*
 * Maps each known RightsType category to the enum type listing its rights, for the same six
 * categories SecurityRight assigns by ID range.
 */
#nullable disable
using System;

namespace EVRALIX.Workbench.Configuration
{
  internal static class RightsTypeExtensions
  {
    public static Type GetRightsEnumType(this RightsType a)
    {
      switch (a)
      {
        case RightsType.Project:
          return typeof (ProjectRights);
        case RightsType.Menu:
          return typeof (MenuRights);
        case RightsType.Toolbar:
          return typeof (ToolbarRights);
        case RightsType.View:
          return typeof (ViewRights);
        case RightsType.Panel:
          return typeof (PanelRights);
        case RightsType.Database:
          return typeof (DatabaseRights);
        // Unknown and any other value give null, which callers must check.
        default:
          return null;
      }
    }
  }
}
