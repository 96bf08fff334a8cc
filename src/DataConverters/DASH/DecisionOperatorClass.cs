/*
 * Extension methods for DecisionOperator that parse text into a value and read the StringValue and
 * DisplayValue attributes of a value's field. Parsing compares the input with each value's
 * StringValue text, so the two directions stay in step through the same attribute.
 */
using EVRALIX.DataConverters.DASH;
using EVRALIX.Enums;
using EVRALIX.Xml;
using System;
using System.Xml.Serialization;

namespace EVRALIX.DataConverters.DASH
{
    static class DecisionOperatorClass
    {
        public static bool TryParseDecisionOperator(string value, ref DecisionOperator result)
        {
            // The first value whose attribute text equals value exactly is returned, with ordinal,
            // case-sensitive matching and no trimming.
            foreach (DecisionOperator item in Enum.GetValues(typeof(DecisionOperator)))
            {
                if (string.Equals(value, item.GetStringValue()))
                {
                    result = item;
                    return true;
                }
            }
            // On failure result is left as the caller passed it in.
            return false;
        }

        public static string GetStringValue(this DecisionOperator source)
        {
            var Attributes = (EVRALIX.Enums.StringValueAttribute[])source.GetType().GetField(source.ToString()).GetCustomAttributes(typeof(EVRALIX.Enums.StringValueAttribute), true);
            if (Attributes.Length > 0)
                return Attributes[0].Value;
            else
                return "";
        }

        public static string GetDisplayValue(this DecisionOperator source)
        {
            // Returns an empty string when the field carries no DisplayValue attribute.
            var Attributes = (EVRALIX.Enums.DisplayValueAttribute[])source.GetType().GetField(source.ToString()).GetCustomAttributes(typeof(EVRALIX.Enums.DisplayValueAttribute), true);
            if (Attributes.Length > 0)
                return Attributes[0].DisplayValue;
            else
                return "";
        }
    }
}
