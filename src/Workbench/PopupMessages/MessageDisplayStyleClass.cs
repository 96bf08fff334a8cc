namespace EVRALIX.Workbench.PopupMessages
{
	internal static class MessageDisplayStyleExtensions
	{
		public static string GetStringValue(this MessageDisplayStyle value)
		{
			// Reads the attribute from the member's field; a value that names no declared member
			// makes GetField return null here.
			EVRALIX.Enums.StringValueAttribute[] customAttributes = (EVRALIX.Enums.StringValueAttribute[])value.GetType().GetField(value.ToString()).GetCustomAttributes(typeof(EVRALIX.Enums.StringValueAttribute), inherit: false);
			string result;
			// Members without the attribute map to the empty string.
			if (customAttributes.Length == 0)
			{
				result = "";
			}
			else
			{
				EVRALIX.Enums.StringValueAttribute attribute = customAttributes[0];
				result = attribute.StringValue;
			}
			return result;
		}

		public static string GetDisplayValue(this MessageDisplayStyle value)
		{
			EVRALIX.Enums.DisplayValueAttribute[] customAttributes = (EVRALIX.Enums.DisplayValueAttribute[])value.GetType().GetField(value.ToString()).GetCustomAttributes(typeof(EVRALIX.Enums.DisplayValueAttribute), inherit: false);
			string result;
			if (customAttributes.Length == 0)
			{
				result = "";
			}
			else
			{
				EVRALIX.Enums.DisplayValueAttribute attribute = customAttributes[0];
				result = attribute.DisplayValue;
			}
			return result;
		}
	}
}

namespace EVRALIX.Workbench.PopupMessages
{
	internal class MessageDisplayStyleClass
	{
		public static MessageDisplayStyle Parse(string value)
		{
			foreach (MessageDisplayStyle style in System.Enum.GetValues(typeof(MessageDisplayStyle)))
			{
				// Matches against the StringValue text by exact, case-sensitive comparison;
				// members without the attribute compare as the empty string.
				if (style.GetStringValue() == value)
				{
					return style;
				}
			}
			// Unmatched or null input yields CaptionAndText rather than throwing.
			return MessageDisplayStyle.CaptionAndText;
		}

		/// <summary>
		/// Same lookup as Parse, but also reports whether a match was found; displayStyle is
		/// CaptionAndText when it returns false.
		/// </summary>
		public static bool TryParse(string value, out MessageDisplayStyle displayStyle)
		{
			bool result = false;
			foreach (MessageDisplayStyle style in System.Enum.GetValues(typeof(MessageDisplayStyle)))
			{
				if (style.GetStringValue() == value)
				{
					result = true;
					displayStyle = style;
					return result;
				}
			}
			displayStyle = MessageDisplayStyle.CaptionAndText;
			return result;
		}
	}
}
