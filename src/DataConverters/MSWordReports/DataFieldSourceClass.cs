using System;
using EVRALIX.Enums;

namespace EVRALIX.DataConverters.MSWordReports
{
    /// <summary>
    /// Extension method to the Data Field enumration
    /// </summary>
    internal static class DataFieldSourceClass
    {
        /// <summary>
        /// Reads the tag text from the field's StringValueAttribute; returns an empty string when
        /// the field has none.
        /// </summary>
        public static string GetStringValue(this DataFieldSource en)
        {
            var attrs = en.GetType().GetField(en.ToString()).GetCustomAttributes(typeof(StringValueAttribute), true);
            return attrs.Length > 0 ? ((StringValueAttribute)attrs[0]).Value : "";
        }

        public static string GetDisplayValue(this DataFieldSource en)
        {
            var attrs = en.GetType().GetField(en.ToString()).GetCustomAttributes(typeof(DisplayValueAttribute), true);
            return attrs.Length > 0 ? ((DisplayValueAttribute)attrs[0]).Value : "";
        }

        /// <summary>
        /// Returns the data field source whose tag matches a string.
        /// </summary>
        public static bool TryParse(string tag, out DataFieldSource dataSource )
        {
            // Takes the first value whose tag equals the given text exactly, case included.
            foreach (DataFieldSource val in Enum.GetValues(typeof(DataFieldSource)))
            {
                if (val.GetStringValue() == tag)
                {
                    dataSource = val;
                    return true;
                }
            }
            // With no match the out value is Unknown and the result false.
            dataSource = DataFieldSource.Unknown;
            return false;
        }

    }
}
