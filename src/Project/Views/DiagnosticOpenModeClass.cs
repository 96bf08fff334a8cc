/*
 * Converts DiagnosticOpenMode flag values to and from comma-separated text, using the
 * StringValueAttribute on each enum field. ToDescription handles a zero value by reading the zero
 * member's own attribute. For any other value it walks the eight low bits and joins the attribute
 * texts of the set bits that have one. Parse splits text on commas and ORs together every
 * single-bit flag whose attribute text equals a part exactly.
 */
using EVRALIX;
using EVRALIX.Enums;
using EVRALIX.Project;
using System;
using System.Reflection;
using System.Text;

namespace EVRALIX.Project.Views
{
	internal static class DiagnosticOpenModeClass
	{
		public static string ToDescription(this DiagnosticOpenMode m)
		{
			// Zero has no set bits, so the bit loop would produce an empty string; the zero
			// member's own attribute text is returned instead.
			if (m == 0)
			{
				StringValueAttribute[] attributes = (StringValueAttribute[])m.GetType().GetField(m.ToString()).GetCustomAttributes(typeof(StringValueAttribute), false);
				if (attributes.Length == 0)
				{
					return "";
				}
				return attributes[0].StringValue;
			}

			StringBuilder stringBuilder = new StringBuilder();
			int bit = 1;
			// Tests bits 1, 2, 4 up to 128 in turn, so a value of 5 appends the texts of flags 1
			// and 4, separated by a comma.
			for (int index = 0; index < 8; index++)
			{
				DiagnosticOpenMode flag = (DiagnosticOpenMode)(byte)bit;
				bit *= 2;
				if (!HasFlag(m, flag))
				{
					continue;
				}
				FieldInfo field = flag.GetType().GetField(flag.ToString());
				// A bit with no named member formats as digits, so GetField finds no field and
				// that bit is skipped.
				if (field == null)
				{
					continue;
				}
				StringValueAttribute[] attributes = (StringValueAttribute[])field.GetCustomAttributes(typeof(StringValueAttribute), false);
				if (attributes.Length == 0)
				{
					continue;
				}
				if (stringBuilder.Length > 0)
				{
					stringBuilder.Append(",");
				}
				stringBuilder.Append(attributes[0].StringValue);
			}
			return stringBuilder.ToString();
		}

		/// <summary>
		/// True if any bit of flag is set in m, so a multi-bit flag also matches when only part of
		/// it overlaps.
		/// </summary>
		public static bool HasFlag(this DiagnosticOpenMode m, DiagnosticOpenMode flag)
		{
			return ((byte)m & (byte)flag) > 0;
		}

		public static DiagnosticOpenMode Parse(string text)
		{
			// Parts are not trimmed, so "A, B" leaves " B", which matches no attribute text; parts
			// that match nothing are ignored.
			string[] parts = text.Split(',');
			DiagnosticOpenMode mode = default(DiagnosticOpenMode);
			foreach (string part in parts)
			{
				int bit = 1;
				for (int index = 0; index < 8; index++)
				{
					DiagnosticOpenMode flag = (DiagnosticOpenMode)(byte)bit;
					bit *= 2;
					FieldInfo field = flag.GetType().GetField(flag.ToString());
					if (field == null)
					{
						continue;
					}
					StringValueAttribute[] attributes = (StringValueAttribute[])field.GetCustomAttributes(typeof(StringValueAttribute), false);
					if (attributes.Length != 0 && attributes[0].StringValue == part)
					{
						mode |= flag;
					}
				}
			}
			return mode;
		}
	}
}
