using System;

namespace EVRALIX.Workbench.PopupMessages
{
    class MessageIconClass
    {
        /// <summary>
        /// Members are checked in declaration order, so if two share a stored key, the earlier one
        /// wins. An unknown key quietly yields Important, so a caller cannot tell a miss from a real
        /// Important.
        /// </summary>
        public static MessageIcon Parse(string value)
        {
            foreach (MessageIcon icon in Enum.GetValues(typeof(MessageIcon)))
            {
                if (icon.GetStringValue() == value)
                {
                    return icon;
                }
            }

            return MessageIcon.Important;
        }

        /// <summary>
        /// Same lookup as Parse, but reports a miss. The out value is still Important then, so
        /// ignoring the result gives Parse's behaviour.
        /// </summary>
        public static bool TryParse(string value, out MessageIcon result)
        {
            foreach (MessageIcon icon in Enum.GetValues(typeof(MessageIcon)))
            {
                if (icon.GetStringValue() == value)
                {
                    result = icon;
                    return true;
                }
            }

            result = MessageIcon.Important;
            return false;
        }
    }
}
