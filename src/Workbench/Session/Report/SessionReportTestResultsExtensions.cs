/*
 * Reads the text attached by attributes to SessionReportTestResults members through reflection,
 * and maps a string back to a member. FindByStringValue calls GetStringValue on every member, so
 * the reverse lookup uses the same StringValueAttribute text.
 */
using System;
using System.Drawing.Printing;
using System.Windows.Forms;
using EVRALIX.Enums;

namespace EVRALIX.Workbench.Session.Report
{
	static class SessionReportTestResultsExtensions
	{
		public static string GetStringValue(this SessionReportTestResults effect)
		{

			// Finds the enum field named by the value's ToString and takes its first
			// StringValueAttribute; a member without one yields an empty string.
			var attrs = (StringValueAttribute[])effect.GetType().
				 GetField(effect.ToString()).GetCustomAttributes(typeof(StringValueAttribute), false);
			return (attrs.Length > 0) ? attrs[0].Value : "";
		}

		public static string GetDisplayValue(this SessionReportTestResults val)
		{
			DisplayValueAttribute[] attributes = (DisplayValueAttribute[])val.GetType().
			   GetField(val.ToString()).GetCustomAttributes(typeof(DisplayValueAttribute), false);
			return attributes.Length > 0 ? attributes[0].DisplayValue : "";
		}
	}
	static class SessionReportTestResultsClass
	{
		/// <summary>
		/// Returns the first member whose string value equals strval by ordinal comparison; no
		/// match, including null, yields DisplayNone.
		/// </summary>
		public static SessionReportTestResults FindByStringValue(string strval)
		{
			// Enum.GetValues returns members in ascending underlying-value order, so the lowest
			// member wins on duplicate strings, and an empty strval matches the first member
			// without the attribute.
			foreach (SessionReportTestResults other in Enum.GetValues(typeof(SessionReportTestResults)))
				if (other.GetStringValue() == strval)
					return other;
			return SessionReportTestResults.DisplayNone;
		}
	}
}
