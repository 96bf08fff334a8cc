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
				EVRALIX.Enums.StringValueAttribute stringValueAttribute2 = customAttributes[0];
				result = stringValueAttribute2.StringValue;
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
				EVRALIX.Enums.DisplayValueAttribute displayValueAttribute2 = customAttributes[0];
				result = displayValueAttribute2.DisplayValue;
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
			foreach (MessageDisplayStyle value2 in System.Enum.GetValues(typeof(MessageDisplayStyle)))
			{
				// Matches against the StringValue text by exact, case-sensitive comparison;
				// members without the attribute compare as the empty string.
				if (value2.GetStringValue() == value)
				{
					return value2;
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
			foreach (MessageDisplayStyle value2 in System.Enum.GetValues(typeof(MessageDisplayStyle)))
			{
				if (value2.GetStringValue() == value)
				{
					result = true;
					displayStyle = value2;
					return result;
				}
			}
			displayStyle = MessageDisplayStyle.CaptionAndText;
			return result;
		}
	}
}
