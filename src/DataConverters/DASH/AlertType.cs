using System;
using EVRALIX.Enums;

namespace EVRALIX.DataConverters.DASH
{
    /// <summary>
    /// A list of the alert types that can be assigned to a FRACAS Closure shape.
    /// </summary>
    internal enum AlertType
    {
        /// <summary>
        /// None
        /// </summary>
        [StringValue("None")]
        [DisplayValue("None")]
        None,

        /// <summary>
        /// Notification
        /// </summary>
        [StringValue("Notification")]
        [DisplayValue("Notification")]
        Notification,

        /// <summary>
        /// Warning
        /// </summary>
        [StringValue("Warning")]
        [DisplayValue("Warning")]
        Warning,

        [StringValue("PlainText")]
        [DisplayValue("Plain Text")]
        PlainText
    }

    /// <summary>
    /// Extension methods for the AlertType class.
    /// </summary>
    internal static class AlertTypeClass
    {
        /// <summary>
        /// Convert the string supplied into an alert type.
        /// Returns true if successful
        /// </summary>
        /// <param name="alertText"></param>
        /// <param name="alertType"></param>
        public static bool TryParse(string alertText, out AlertType alertType)
        {
            // Matching ignores surrounding spaces and case, so " warning " parses to Warning; a
            // null argument throws here.
            switch (alertText.Trim().ToUpper())
            {
                case "NOTIFICATION":
                    alertType = AlertType.Notification;
                    break;

                case "WARNING":
                    alertType = AlertType.Warning;
                    break;

                // The text "None" also ends up here, giving None but returning false, so a false
                // result does not always mean the text was unknown.
                default:
                    alertType = AlertType.None;
                    return false;
            }


            return true;
        }


        /// <summary>
         /// Returns the standard string value.
         /// </summary>
         /// <param name="alertType"></param>
        public static string GetStringValue(this AlertType alertType)
        {
            // The label comes from the member's StringValue attribute; a member without one gives
            // the empty string.
            StringValueAttribute[] attributes = (StringValueAttribute[])alertType.GetType().GetField(alertType.ToString()).GetCustomAttributes(typeof(StringValueAttribute), true);
            if (attributes.Length > 0)
            {
                return attributes[0].StringValue;
            }
            return "";
        }

        /// <summary>
        /// Returns the display string value.
        /// </summary>
        /// <param name="alertType"></param>
        public static string GetDisplayValue(this AlertType alertType)
        {
            // This reads DisplayValue instead of StringValue; for the members shown both labels
            // are the same text.
            var attributes = (DisplayValueAttribute[])alertType.GetType()
                                                                .GetField(alertType.ToString())
                                                                .GetCustomAttributes(typeof(DisplayValueAttribute), true);

            if (attributes.Length > 0)
            {
                return attributes[0].DisplayValue;
            }

            return "";
        }
    }
}
