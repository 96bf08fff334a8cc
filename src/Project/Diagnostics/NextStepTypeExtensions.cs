/*
 * Maps NextStepType values to and from the text in their StringValue attributes using reflection.
 * It also classifies Failure as the default kind and Pass as the non-default kind.
 */
using System.Windows;
using System.Reflection;
using EVRALIX.Enums;
using EVRALIX.Reports;
namespace EVRALIX.Project.Diagnostics
{
   static class NextStepTypeExtensions
    {
       public static string GetStringValue(this NextStepType nextType)
       {
           
               // Looks up the enum field named like the value and reads its StringValue
               // attributes. Returns the first attribute's text, or an empty string when the field
               // has none.
               var attributes = (StringValueAttribute[])nextType.GetType().GetField(nextType.ToString()).GetCustomAttributes(typeof(StringValueAttribute), true);
               if (attributes.Length > 0)
               {
                   return attributes[0].StringValue;
               }
               else
               {
                   return "";
               }
           
       }
       public static bool IsDefaultKind(this NextStepType nst)
       {
           if(nst==NextStepType.Failure)
           {
               return true;
           }
           return false;
       }
       public static bool IsNonDefaultKind(this NextStepType nst)
       {
           if (nst == NextStepType.Pass)
           {
               return true;
           }
           return false;
       }
    }

    class NextStepTypeClass
    {
        /// <summary>
        /// Scans the enum values in declaration order and returns the first whose attribute text
        /// equals the argument. Falls back to Pass when none matches.
        /// </summary>
        public static NextStepType FromStringValue(string nstring)
        {
            foreach (var item in typeof(NextStepType).GetEnumValues())
            {
                NextStepType nxstep = (NextStepType)item;
                if (nxstep.GetStringValue() == nstring)
                {
                    return nxstep;
                }
            }
            return NextStepType.Pass;
        }
    }
   
}
