/*
 * Maps ScriptActionType values to and from the text in their StringValue and DisplayValue
 * attributes using reflection. The getters read the attribute on the enum field and return an
 * empty string when it is absent. The From methods scan the enum values in declaration order and
 * return the first match, or Nothing when none matches.
 */
using System;
using EVRALIX.Enums;

namespace EVRALIX.Project.Scripting
{
	internal static class ScriptActionTypeExtensions
	{
		public static string GetStringValue(this ScriptActionType a)
		{
			// Looks up the enum field by its name and uses only the first attribute found.
			StringValueAttribute[] attributes = (StringValueAttribute[])
						  a.GetType().GetField(a.ToString()).GetCustomAttributes(typeof(StringValueAttribute), false);

			if (attributes.Length == 0) return "";

			return attributes[0].Value;
		}

		public static string GetDisplayValue(this ScriptActionType a)
		{
			DisplayValueAttribute[] attributes = (DisplayValueAttribute[])
						  a.GetType().GetField(a.ToString()).GetCustomAttributes(typeof(DisplayValueAttribute), false);

			if (attributes.Length == 0) return "";

			return attributes[0].DisplayValue;
		}

		public static bool IsDescriptionType(this ScriptActionType a)
		{
			return a == ScriptActionType.TestDescriptionType || a == ScriptActionType.FaultGroupDescriptionType;
		}
	}

	internal class ScriptActionTypeClass
	{
		public static ScriptActionType FromStringValue(string a)
		{
			foreach (ScriptActionType item in Enum.GetValues(typeof(ScriptActionType)))
			{
				// string.Equals compares ordinally and case-sensitively; a null argument matches
				// no value and gives Nothing.
				if (item.GetStringValue().Equals(a))
				{
					return item;
				}
			}

			return ScriptActionType.Nothing;
		}

		public static ScriptActionType FromDisplayValue(string a)
		{
			foreach (ScriptActionType item in Enum.GetValues(typeof(ScriptActionType)))
			{
				if (item.GetDisplayValue().Equals(a))
				{
					return item;
				}
			}

			return ScriptActionType.Nothing;
		}
	}
}
