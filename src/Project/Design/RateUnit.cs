using System;
using System.Linq;

namespace EVRALIX.Project.Design
{
    /// <summary>
    /// Extension methods that add string value property to rate unit
    /// </summary>
    static class RateUnitExtensions
    {
        /// <summary>
        /// Retrieve the string representation of a RateUnit
        /// </summary>
        /// <param name="enm"></param>

        public static string GetStringValue(this RateUnit enm)
        {
            // Reads the StringValue attribute on the enum field itself, so a value without that
            // attribute yields an empty string rather than throwing.
            EVRALIX.Enums.StringValueAttribute[] attributes = (EVRALIX.Enums.StringValueAttribute[])enm.GetType().GetField(enm.ToString()).GetCustomAttributes(typeof(EVRALIX.Enums.StringValueAttribute), false); return (attributes.Length > 0) ? attributes[0].StringValue : "";
        }
    }
    #region Class

    /// <summary>
    /// Class for rate unit (per second etc.. ) 
    /// </summary>
    class RateUnitClass 
    {
        /// <summary>
        /// Get the RateUnit (per second etc.. )  from a string. (equivalent of Parse or Enum.TryParse)
        /// </summary>
        public static RateUnit FromString(String s)
        {
            // Values are compared in declaration order, so if two values share a StringValue, the
            // first one declared wins.
            foreach (RateUnit en in Enum.GetValues(typeof(RateUnit)))
            {
                if (en.GetStringValue() == s)
                    return en;
            }
            // Any text that matches no StringValue, including null or an empty string, falls back
            // to Specified.
            return RateUnit.Specified; 
        }

        public static RateUnit GetFromName(String s) => FromString(s);
    }
    #endregion

}
