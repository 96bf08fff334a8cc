using System;
using EVRALIX.Enums;

namespace EVRALIX.Workbench.PopupMessages
{
    static class MessageIconExtensions
    {
        /// <summary>
        /// Returns the first StringValue attribute on the member, or an empty string when it has
        /// none.
        /// </summary>
        public static string GetStringValue(this MessageIcon icon)
        {
            foreach (StringValueAttribute attribute in (StringValueAttribute[])(icon.GetType().GetField(icon.ToString()).GetCustomAttributes(typeof(StringValueAttribute), false)))
            {
                return attribute.Value;
            }

            return "";
        }

        /// <summary>
        /// Same rule as GetStringValue, but reads the display text.
        /// </summary>
        public static string GetDisplayValue(this MessageIcon icon)
        {
            foreach (DisplayValueAttribute attribute in (DisplayValueAttribute[])(icon.GetType().GetField(icon.ToString()).GetCustomAttributes(typeof(DisplayValueAttribute), false)))
            {
                return attribute.DisplayText;
            }

            return "";
        }

        /// <summary>
        /// Returns -1, never a valid position, when the member has no Index attribute.
        /// </summary>
        public static int GetIndex(this MessageIcon icon)
        {
            foreach (IndexAttribute attribute in (IndexAttribute[])(icon.GetType().GetField(icon.ToString()).GetCustomAttributes(typeof(IndexAttribute), false)))
            {
                return attribute.Index;
            }

            return -1;
        }
    }
}
