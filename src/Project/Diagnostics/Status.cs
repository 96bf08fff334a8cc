/*
 * Provides helpers for two enums: a bit test on GuidedSessionState, and a mapping between each
 * Status member and the text of its StringValueAttribute, in both directions.
 */
using System;
using EVRALIX.Enums;

namespace EVRALIX.Project.Diagnostics
{
  internal static class GuidedSessionStateExtensions
  {
    public static bool HasActiveFlags(this GuidedSessionState state)
    {
      // The state byte is masked with a value from the resource table; the result is true when any
      // masked bit is set.
      return ((byte)state & ResourceArrays.GetInt32Element(48)) > 0;
    }
  }
  internal static class StatusExtensions
  {
    public static string GetStringValue(this Status value)
    {
      StringValueAttribute[] attributes = (StringValueAttribute[])value.GetType().GetField(value.ToString()).GetCustomAttributes(typeof(StringValueAttribute), true);

      // Return the first if there was a match
      if(attributes.Length == 0)
        return "";

      return attributes[0].ToString();
    }
  }
  
  class StatusClass
  {
    public static Status FromStringValue(string key)
    {
      foreach (Status st in (Status[]) Enum.GetValues(typeof (Status)))
      {
        if (st.GetStringValue() == key)
          return st;
      }
      // An unmatched key gets the default. A key of "" matches the first member that has no
      // attribute, because such members return "".
      return default(Status);
    }
  }
}
