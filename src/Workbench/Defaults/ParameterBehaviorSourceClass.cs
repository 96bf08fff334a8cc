/*
 * Reads the StringValueAttribute and DisplayValueAttribute text of ParameterBehaviorSource members
 * through reflection. The two parsers map the literal texts "Manual" and "Sensor" to
 * ExplicitlyDefined and DefinedByAttribute.
 */
using System.Diagnostics.CodeAnalysis;
using EVRALIX.Enums;

namespace EVRALIX.Workbench.Defaults
{
    internal static class ParameterBehaviorSourceClass
    {
        public static string GetStringValue(this ParameterBehaviorSource a)
        {
            // The field is looked up by the member name, so a value that is not a named member
            // throws, because GetField returns null.
            var attributes = (StringValueAttribute[]) a.GetType().GetField(a.ToString()).GetCustomAttributes(
                typeof (StringValueAttribute), false);

            // A member without the attribute yields an empty string.
            return attributes.Length > 0 ? attributes[0].StringValue : "";
        }

        public static string GetDisplayValue(this ParameterBehaviorSource a)
        {
            var attributes = (DisplayValueAttribute[])a.GetType().GetField(a.ToString()).GetCustomAttributes(
                typeof(DisplayValueAttribute), false);

            return attributes.Length > 0 ? attributes[0].DisplayValue : "";
        }
        /// <summary>
        /// Only the exact text "Manual" or "Sensor", after trimming, is accepted; case matters. On
        /// failure d is still set to ExplicitlyDefined and false is returned. A null string throws.
        /// </summary>
        public static bool TryParseValue(string a, out ParameterBehaviorSource d)
        {
            var stringValue = a.Trim();
            // For example, "  Sensor " trims to "Sensor", giving DefinedByAttribute and true,
            // while "sensor" falls to the default case.
            switch (stringValue)
            {
                case "Manual":
                    d = ParameterBehaviorSource.ExplicitlyDefined;
                    break;
                case "Sensor":
                    d = ParameterBehaviorSource.DefinedByAttribute;
                    break;
                default:
                    d = ParameterBehaviorSource.ExplicitlyDefined;
                    return false;
            }
            return true;
        }
        /// <summary>
        /// This accepts exactly the same texts and gives the same results as TryParseValue. Neither
        /// parser reads the attributes, so changing an attribute's text does not change what
        /// parses.
        /// </summary>
        public static bool TryParseDisplayValue(string a, out ParameterBehaviorSource d)
        {
            var stringValue = a.Trim();
            switch (stringValue)
            {
                case "Manual":
                    d = ParameterBehaviorSource.ExplicitlyDefined;
                    break;
                case "Sensor":
                    d = ParameterBehaviorSource.DefinedByAttribute;
                    break;
                default:
                    d = ParameterBehaviorSource.ExplicitlyDefined;
                    return false;
            }
            return true;
        }
    }
}
