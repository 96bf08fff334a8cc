using System;

using EVRALIX.Enums;

namespace EVRALIX.Project.Types
{
    internal static class MessageTypeExtensions
    {
        public static string GetStringValue(this Project.Types.MessageType val)
        {
            // Only the first StringValue attribute on the enum field is used.
            var attributes = (EVRALIX.Enums.StringValueAttribute[])val.GetType().GetField(val.ToString()).GetCustomAttributes(typeof(EVRALIX.Enums.StringValueAttribute), false);
            return attributes.Length > 0 ? attributes[0].Value : String.Empty;
        }
    }

    internal class MessageTypeClass
    {
        public static MessageType ParseFromStringValue(string val)
        {
            foreach (MessageType type in typeof(MessageType).GetEnumValues())
            {
                if (MessageTypeExtensions.GetStringValue(type) == val)
                    return type;
            }
            // UserInterface is returned when no enum member's string value matches, including for null.
            return MessageType.UserInterface;
        }
    }
}
