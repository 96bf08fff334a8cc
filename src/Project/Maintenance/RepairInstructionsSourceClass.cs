using System;

using EVRALIX.Enums;

namespace EVRALIX.Project.Maintenance
{
   //--------------------------------------------------------------------
   // RepairInstructionsSource
   //


      internal static class RepairInstructionsSourceExtensions
   {
      public static string GetInstructionStringValue(this RepairInstructionsSource value)
      {
         // Reflection finds the field named by the member; an undefined numeric value has no field
         // and GetField returns null here.
         var attributes=(StringValueAttribute[])value.GetType().GetField(value.ToString()).GetCustomAttributes(typeof(StringValueAttribute),false);
         return (attributes.Length > 0) ? attributes[0].StringValue : string.Empty;
      }


      public static string GetInstructionDescription(this RepairInstructionsSource value)
      {
         var attributes=(DescriptionAttribute[])value.GetType().GetField(value.ToString()).GetCustomAttributes(typeof(DescriptionAttribute),false);
         return (attributes.Length > 0) ? attributes[0].Description : string.Empty;
      }
   }

   //--------------------------------------------------------------------
   // RepairInstructionsSourceClass
   //
   internal static class RepairInstructionsSourceClass
   {
      /// <summary>
      /// Case-insensitive match on StringValue; when nothing matches, result is Link and false is
      /// returned, so callers must check the return value.
      /// </summary>
      public static bool TryParseInstructionStringValue(string value,out RepairInstructionsSource result)
      {
         foreach(RepairInstructionsSource item in  Enum.GetValues(typeof(RepairInstructionsSource)))
         {
            if(RepairInstructionsSourceExtensions.GetInstructionStringValue(item).Equals(value, 
                      StringComparison.InvariantCultureIgnoreCase))
            {
               result=item;
               return true;
            }
         }
         // Fallback when no member matches, including a null value.
         result=RepairInstructionsSource.Link;
         return false;
      }
   }
}
