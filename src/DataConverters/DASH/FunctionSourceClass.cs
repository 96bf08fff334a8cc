/*
 * Extension methods for FunctionSource. Parsing accepts only two fixed labels and maps each to a
 * value, and the getters read the StringValue and DisplayValue attributes of a value's field,
 * returning an empty string when the attribute is absent.
 */
using EVRALIX.DataConverters.DASH;
using EVRALIX.Enums;
using EVRALIX.Xml;
using System;
using System.Xml.Serialization;

namespace EVRALIX.DataConverters.DASH
{
    static class FunctionSourceClass
    {
        public static bool TryParseFunctionSource(string value, out FunctionSource result)
        {
            // Leading and trailing whitespace is ignored, but the comparison is otherwise exact
            // and case-sensitive. A null value throws here.
            if (string.Equals(value.Trim(), "5: Matrix"))
            {
                result = FunctionSource.TestName;
                return true;
            }
            if (string.Equals(value.Trim(), "7: Control"))
            {
                result = FunctionSource.TestAttribute;
                return true;
            }
            // An out parameter must be assigned, so a failed parse still yields TestName; callers
            // must check the return value.
            result = FunctionSource.TestName;
            return false;
        }

        public static string GetStringValue(this FunctionSource source)
        {
            var Attributes = (EVRALIX.Enums.StringValueAttribute[])source.GetType().GetField(source.ToString()).GetCustomAttributes(typeof(EVRALIX.Enums.StringValueAttribute), true);
            if (Attributes.Length > 0)
                return Attributes[0].Value;
            else
                return "";
        }

        public static string GetDisplayValue(this FunctionSource source)
        {
            var Attributes = (EVRALIX.Enums.DisplayValueAttribute[])source.GetType().GetField(source.ToString()).GetCustomAttributes(typeof(EVRALIX.Enums.DisplayValueAttribute), true);
            if (Attributes.Length > 0)
                return Attributes[0].DisplayValue;
            else
                return "";
        }
    }
}
