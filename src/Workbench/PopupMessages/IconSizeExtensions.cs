using EVRALIX.Enums;

namespace EVRALIX.Workbench.PopupMessages
{
    internal static class IconSizeExtensions
    {
        /// <summary>
        /// Gets the string value of the enum
        /// </summary>
        /// <param name="value">enum to return the string version of</param>
        public static string GetStringValue(this IconSize value)
        {
            // Looks up the enum member by name; a value with no named member gives a null field
            // here.
            var fi = value.GetType().GetField(value.ToString());
            var attributes = (StringValueAttribute[])fi.GetCustomAttributes(typeof(StringValueAttribute), false);

            // A member without a StringValueAttribute yields an empty string; with several, the
            // first is used.
            return attributes.Length > 0 ? attributes[0].Value : "";
        }

        /// <summary>
        /// Gets the DisplayName value of the enum
        /// </summary>
        /// <param name="value">enum to return the DisplayName version of</param>
        public static string GetDisplayValue(this IconSize value)
        {
            var fi = value.GetType().GetField(value.ToString());
            var attributes = (DisplayValueAttribute[])fi.GetCustomAttributes(typeof(DisplayValueAttribute), false);

            // A member without a DisplayValueAttribute yields an empty string.
            return attributes.Length > 0 ? attributes[0].DisplayName : "";
        }
    }
}
