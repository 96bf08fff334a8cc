/*
 * Converts ParameterUsage values to and from the text held in their StringValue and DisplayValue
 * attributes. The text is read by reflection from the enum field named by each value.
 */
#region Using Directives

using System;
using System.Reflection;

using EVRALIX.Enums;

#endregion

namespace EVRALIX.Project.Types
{
  internal static class ParameterUsageExtensions
  {
    public static string GetStringValue(this ParameterUsage ps)
    {
      var attribute = (StringValueAttribute[])ps.GetType().GetField(ps.ToString()).GetCustomAttributes(typeof(StringValueAttribute), false);

      // A member without the attribute yields an empty string.
      if (attribute.Length == 0)                       
      {
          return "";
      }
      
      return attribute[0].Value;
    }

    public static string GetDisplayValue(this ParameterUsage ps)
    {
      var attribute = (DisplayValueAttribute[])ps.GetType().GetField(ps.ToString()).GetCustomAttributes(typeof(DisplayValueAttribute), false);

      if (attribute.Length == 0)
      {
          return "";
      }

      return attribute[0].DisplayValue;
    }
  }

  internal class ParameterUsageClass
  {
    public static ParameterUsage ParseUsage(string enumAsString)
    {
      foreach (ParameterUsage ps in System.Enum.GetValues(typeof(ParameterUsage)))
      {
        if (ps.GetStringValue() == enumAsString)
        {
          return ps;
        }
      }

      // Matching is exact and case-sensitive, so text such as "In/Out", which is a display label
      // rather than a StringValue, matches nothing and falls back to In (0).
      return default(ParameterUsage);
    }
  }
}
