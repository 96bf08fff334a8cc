using System;
using System.Windows.Forms;
using System.Reflection;
using EVRALIX.Enums;



namespace EVRALIX.Projects.Tests
{
    internal static class ExpressionOperatorClass
    {
        /// <summary>
        /// Matching is case-insensitive: the input is lowercased and trimmed, then compared
        /// ignoring case, so an attribute string with upper case still matches. A
        /// null value throws.
        /// </summary>
        public static Boolean TryParse(string value, ref ExpressionOperator conditionOper)
        {
			bool result = false;
            string checkOperator = value.ToLower().Trim(); 

            // Check ALL the possible enums for a match
            foreach (ExpressionOperator oper in Enum.GetValues(typeof(ExpressionOperator)))
            {
                // Get the stored string name for the current operator
                string enumCheck = oper.GetStringValue();

                // The first operator in enum order whose string matches wins. An operator with no
                // attribute has an empty string, so a blank input matches it.
                if (checkOperator.Equals(enumCheck, StringComparison.OrdinalIgnoreCase))
                {
                    // if the string name for the operator matches the 
                    // passed in value then they're looking for this enum
                    conditionOper = oper;
                    // conditionOper is changed only on success; on failure it keeps its incoming
                    // value.
                    result = true;
                    break;
                }
            }


            return result;
        }

        /// <summary>
        /// Returns the string name of a ExpressionOperator. 
        /// This uses the custom attributes applied to the ExpressionOperator 
        /// </summary>
        /// <param name="self">Expression Operator</param>
        /// <returns>string name of an ExpressionOperator (or empty)</returns>
        public static string GetStringValue(this ExpressionOperator self)
        {
		    // This looks up the field named by ToString, so a value not defined in the enum gives
		    // a null field and the next line throws.
		    FieldInfo field = self.GetType().GetField(self.ToString());
		
		    // Returns the value of the "StringValue" attribute, or empty if there is none
		    StringValueAttribute[] attribs = (StringValueAttribute[])field.GetCustomAttributes(typeof(StringValueAttribute), false);
		    return attribs.Length > 0 ? attribs[0].StringValue : "";
        }

        /// <summary>
        /// Returns the string display/descriptive string of an expression operator. 
        /// This uses the custom attributes applied to the ExpressionOperator 
        /// </summary>
        /// <param name="self">Expression Operator</param>
        /// <returns>string name of an ExpressionOperator (or empty)</returns>
        public static string GetDisplayValue(this ExpressionOperator self)
        {
		    FieldInfo field = self.GetType().GetField(self.ToString());
		
		    // Returns the value of the "DisplayValue" attribute, or empty if there is none
		    DisplayValueAttribute[] attribs = (DisplayValueAttribute[])field.GetCustomAttributes(typeof(DisplayValueAttribute), false);
		    return attribs.Length > 0 ? attribs[0].DisplayValue : "";
        }
    }

}
