/*
 * Defines two boolean marker attributes for enum types or enum members, plus helpers for two
 * enums: bit tests on ConfigurationLevel, reading a DisplayValueAttribute from a DateRange member,
 * and looking up a DateRange by member name. The helpers work independently of one another and
 * share no state.
 */
using System;
using System.Linq;
using EVRALIX.Enums;

namespace EVRALIX.Workbench.Configuration
{
	[AttributeUsage(AttributeTargets.Field | AttributeTargets.Enum, AllowMultiple = false)]
	internal sealed class IsWorkbench5Attribute : Attribute
	{
		public bool IsWorkbench5 { get; private set; }

		public IsWorkbench5Attribute(bool isWorkbench5)
		{
			IsWorkbench5 = isWorkbench5;
		}
	}

	[AttributeUsage(AttributeTargets.Field | AttributeTargets.Enum, AllowMultiple = false)]
	internal sealed class IsWorkbench4Attribute : Attribute
	{
		public bool IsWorkbench4 { get; private set; }

		public IsWorkbench4Attribute(bool isWorkbench4)
		{
			IsWorkbench4 = isWorkbench4;
		}
	}

	internal static class ConfigurationLevelClass
	{
		/// <summary>
		/// Tests the bit with value 1 of the underlying int, so a level of 3 gives true and 2 gives
		/// false.
		/// </summary>
		public static bool HasFlagZero(this ConfigurationLevel level)
		{
			return ((int)level & 1) == 1;
		}

		/// <summary>
		/// Tests the bit with value 2, so a level of 3 gives true and 1 gives false.
		/// </summary>
		public static bool HasFlagTwo(this ConfigurationLevel level)
		{
			return ((int)level & 2) == 2;
		}
	}

	internal static class DateRangeExtensions
	{
		public static string GetDisplayValue(this DateRange dr)
		{
			// The field is found by the value's ToString name, so the value must be a single named
			// member of DateRange.
			DisplayValueAttribute[] source = (DisplayValueAttribute[])dr.GetType().GetField(dr.ToString()).GetCustomAttributes(typeof(DisplayValueAttribute), false);
			// A member without the attribute yields an empty string.
			if (source.Count() <= 0)
			{
				return "";
			}
			return source[0].DisplayValue;
		}
	}

	internal class DateRangeClass
	{
		/// <summary>
		/// Compares the key with enum member names, case-sensitively. Returns DateRange.AllDates when
		/// nothing matches.
		/// </summary>
		public static DateRange FindByDisplayValue(string key)
		{
			foreach (DateRange dateRange in Enum.GetValues(typeof(DateRange)))
			{
				if (dateRange.ToString() == key)
				{
					return dateRange;
				}
			}
			// Null or unmatched keys fall through to AllDates.
			return DateRange.AllDates;
		}
	}
}
