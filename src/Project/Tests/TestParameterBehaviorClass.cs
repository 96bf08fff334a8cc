/*
 * Converts TestParameterBehavior values to text through their StringValueAttribute and
 * DisplayValueAttribute, and parses text back. The three parsers share one rule: case-insensitive
 * "normal" or "log scale", and anything else gives Normal with false; none of them reads the
 * attributes.
 */
using System;
using EVRALIX;
using EVRALIX.Project;
using EVRALIX.Reports;
using EVRALIX.Project.Diagnostics;
using EVRALIX.DataConverters.DASH;
using System.Reflection;

using EVRALIX.Enums;

namespace EVRALIX.Project.Tests
{
    internal static class TestParameterBehaviorClass
    {

        /// <summary>
        /// Members without the attribute give an empty string; an unnamed value has no field, so
        /// GetField returns null.
        /// </summary>
        public static string GetStringValue(this TestParameterBehavior enumValue)
        {
            StringValueAttribute[] arr = (StringValueAttribute[])(enumValue.GetType().GetField(enumValue.ToString()).GetCustomAttributes(typeof(StringValueAttribute), true));
            if (arr.Length == 0) return "";
            return arr[0].StringValue;
        }
        public static string GetDisplayValue(this TestParameterBehavior enumValue)
        {
            DisplayValueAttribute[] arr = (DisplayValueAttribute[])(enumValue.GetType().GetField(enumValue.ToString()).GetCustomAttributes(typeof(EVRALIX.Enums.DisplayValueAttribute), true));
            if (arr.Length == 0) return "";
            return arr[0].DisplayValue;
        }
        public static bool TryParse(string name,  out TestParameterBehavior enumValue)
        {
            // ToLower uses the current culture and throws on a null name; spaces are not trimmed,
            // so " normal" fails.
            string cleanStr = name.ToLower();
            switch (cleanStr)
            {
                case "normal":
                    enumValue = TestParameterBehavior.Normal;
                    return true;
                case "log scale":
                    enumValue = TestParameterBehavior.Log;
                    return true;
                default:
                    // Failure also yields Normal, so only the return value tells a failed parse
                    // from a real "normal".
                    enumValue = TestParameterBehavior.Normal;
                    return false;
            }
        }
        /// <summary>
        /// Same mapping and fallback as TryParse.
        /// </summary>
        public static bool TryParseLegacy(string name, out TestParameterBehavior testParameterBehavior)
        {
            string cleanStr = name.ToLower();
            switch (cleanStr)
            {
                case "normal":
                    testParameterBehavior = TestParameterBehavior.Normal;
                    return true;
                case "log scale":
                    testParameterBehavior = TestParameterBehavior.Log;
                    return true;
                default:
                    testParameterBehavior = TestParameterBehavior.Normal;
                    return false;
            }
        }
        /// <summary>
        /// Same mapping and fallback as TryParse.
        /// </summary>
        public static bool TryParseAlternate(string name, out TestParameterBehavior testParameterBehavior)
        {
            string cleanStr = name.ToLower();
            switch (cleanStr)
            {
                case "normal":
                    testParameterBehavior = TestParameterBehavior.Normal;
                    return true;
                case "log scale":
                    testParameterBehavior = TestParameterBehavior.Log;
                    return true;
                default:
                    testParameterBehavior = TestParameterBehavior.Normal;
                    return false;
            }
        }
    }
}
