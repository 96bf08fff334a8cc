using System;
using EVRALIX.Enums;

namespace EVRALIX.DataConverters.DASH
{
   /// <summary>
   /// Various return values that the Finalize command can return.
   /// </summary>
   public enum ReturnValue 
   {
       /// <summary>
       /// No return value, likely because there are warnings or errors.
       /// </summary>
       None,

       /// <summary>
       /// a FRACAS number 
       /// </summary>
       [StringValue("FRACAS #")]
       FRACASNumber,

       /// <summary>
       /// BAY 
       /// </summary>
       [StringValue("BAY #")]
       ItemNameOrNumber,

       [StringValue("SUB-SYSTEM")]
       Subsystem,

       [StringValue("YES")]
       Pass,

       [StringValue("NO")]
       Fail,

       [StringValue("ABORT")]
       Abort,

       NotTestableSubfunction
   }

   /// <summary>
   /// Turns result text into a ReturnValue and reads a member's StringValue label.
   /// </summary>
   internal static class ReturnValueClass 
   {
       public static bool TryParse(string returnValue, out ReturnValue result) 
       {
           // Matching ignores surrounding spaces and case, so " fracas number " maps to
           // FRACASNumber; a null argument throws before the switch.
           switch (returnValue.Trim().ToUpper()) 
           {
               case "FRACAS #":
               case "FRACAS NUMBER":
                   result = ReturnValue.FRACASNumber;
                   break;
               
               case "BAY":
               case "BAY #":
               case "BAY NUMBER":
               case "EQUIPMENT IN ALARM":
                   result = ReturnValue.ItemNameOrNumber;
                   break;
               
               case "DFW NODE":
               case "SUB-SYSTEM":
                   result = ReturnValue.Subsystem;
                   break;

               case "YES":
                   result = ReturnValue.Pass;
                   break;

               case "NO":
                   result = ReturnValue.Fail;
                   break;

               case "ABORT":
                   result = ReturnValue.Abort;
                   break;
               
               // Unknown text sets None and returns false, so callers can tell a failed parse from
               // a real value.
               default:
                   result = ReturnValue.None;
                   return false;
           }

           return true;
       }

       /// <summary>
       /// Returns the standard string value.
       /// </summary>
       public static string GetStringValue(this ReturnValue returnValue)
       {
           // Members without a StringValue attribute (None, NotTestableSubfunction) give the empty
           // string.
           StringValueAttribute[] attributes = (StringValueAttribute[])returnValue.GetType().GetField(returnValue.ToString()).GetCustomAttributes(typeof(StringValueAttribute), true);
           if (attributes.Length > 0)
           {
               return attributes[0].StringValue;
           }

           return "";
       }
   }
}
