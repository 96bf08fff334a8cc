using System;

using EVRALIX.Enums;
using EVRALIX.Collections;

namespace EVRALIX.Project.Maintenance
{


		internal static class FaultGroupBehaviorExtensions
	{
      public static string GetBehaviorStringValue(this FaultGroupBehavior value)
      {
         // Reflection finds the field named by the member; an undefined numeric value has no field
         // and GetField returns null here.
         var attributes=(StringValueAttribute[])value.GetType().GetField(value.ToString()).GetCustomAttributes(typeof(StringValueAttribute),false);
         return (attributes.Length > 0) ? attributes[0].StringValue : string.Empty;
      }


      /// <summary>
      /// Returns the empty string when the member carries no DisplayValue attribute.
      /// </summary>
      public static string GetBehaviorDisplayValue(this FaultGroupBehavior value)
      {
         var attributes=(DisplayValueAttribute[])value.GetType().GetField(value.ToString()).GetCustomAttributes(typeof(DisplayValueAttribute),false);
         return (attributes.Length > 0) ? attributes[0].DisplayValue : string.Empty;
      }
	}

	//------------------------------------------------------------------
	// FaultGroupBehaviorClass
	//
	internal class FaultGroupBehaviorClass
	{
		// find by Value
		public static bool TryParseBehaviorStringValue(string value,out FaultGroupBehavior result)
		{
         // Members are tried in declaration order and the first case-insensitive match wins, so
         // two members sharing a string would make the later one unreachable.
         foreach(FaultGroupBehavior item in 
                  Enum.GetValues(typeof(FaultGroupBehavior)))
         {
            if(FaultGroupBehaviorExtensions.GetBehaviorStringValue(item).Equals(value,
                        StringComparison.InvariantCultureIgnoreCase))
            {
               result=item;
               return true;
            }
         }
         // On failure result is MeasurePriority, not the first member, and false is returned so
         // callers can tell the default from a real match.
         result=FaultGroupBehavior.MeasurePriority;
         return false;
      }

      // find by display value
      public static bool TryParseBehaviorDisplayValue(string value,out FaultGroupBehavior result)
      {
         foreach(FaultGroupBehavior item in 
                     Enum.GetValues(typeof(FaultGroupBehavior)))
         {
            if(FaultGroupBehaviorExtensions.GetBehaviorDisplayValue(item).Equals(value,
                        StringComparison.InvariantCultureIgnoreCase))
            {
               result=item;
               return true;
            }
         }
         // Same fallback as the StringValue parse, so both lookups agree on the default.
         result=FaultGroupBehavior.MeasurePriority;
         return false;
      }
   }
}
