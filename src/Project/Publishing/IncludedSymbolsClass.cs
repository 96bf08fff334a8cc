/*
 * Converts IncludedSymbols values to and from their StringValue text through reflection.
 * GetStringValue returns the field's attribute text, or an empty string when none exists;
 * FindBySymbolValue scans every value for an exact, case-sensitive match, so "eXpressSymbols" maps
 * back but "all" falls back to None.
 */
using EVRALIX.Enums;
using System;
using System.Reflection;

namespace EVRALIX.Project.Publishing
{
	internal static class IncludedSymbolsExtensions
	{
		public static string GetStringValue(this IncludedSymbols enumValue)
		{
			StringValueAttribute[] attributes = (StringValueAttribute[])
				typeof(IncludedSymbols).GetField(enumValue.ToString()).GetCustomAttributes(typeof(StringValueAttribute), false);
			if (attributes.Length == 0)
				return string.Empty;
			return attributes[0].Value;
		}
	}

	internal class IncludedSymbolsClass
	{
		public static IncludedSymbols FindBySymbolValue(string text)
		{
			foreach (IncludedSymbols value in typeof(IncludedSymbols).GetEnumValues())
			{
				if (value.GetStringValue().Equals(text))
				{
					return value;
				}
			}
			return IncludedSymbols.None;
		}
	}
}
