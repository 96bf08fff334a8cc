/*
 * Converts four enums, DiagProcType, DiagSeqType, DiagSeqState and ExecutionType, to and from the
 * strings in their StringValue attributes. Each extension method uses reflection to read the
 * attribute on the enum member, giving "" when there is none. Each Parse method scans every enum
 * value for a matching string and gives Unknown when nothing matches.
 */
using System;

using EVRALIX.Project.Exceptions;
using EVRALIX.Project.IDs;

namespace EVRALIX.Project.Diagnostics
{
	static class DiagProcTypeExtensions
	{
		public static string DiagProcTypeStringValue(this DiagProcType a)
		{
			// The field is found by the member name that ToString returns.
			var fieldInfo = typeof(DiagProcType).GetField(a.ToString());

			var attribs = fieldInfo.GetCustomAttributes(
				typeof(EVRALIX.Enums.StringValueAttribute), false) as EVRALIX.Enums.StringValueAttribute[];

			// Only the first StringValue attribute is used. A member without one maps to "".
			if (attribs.Length > 0)
			{
				return attribs[0].StringValue;
			}
			else
			{
				return "";
			}
		}
	}

	class DiagProcTypeClass
	{
		public static DiagProcType ParseDiagProcType(string s)
		{
			// The comparison is exact and case-sensitive. Parsing "" returns the first member in
			// GetValues order that lacks an attribute, not Unknown.
			foreach (DiagProcType elem in Enum.GetValues(typeof(DiagProcType)))
				if (elem.DiagProcTypeStringValue().Equals(s))
					return elem;

			return DiagProcType.Unknown;
		}

		/// <summary>
		/// Same as ParseDiagProcType.
		/// </summary>
		public static DiagProcType ParseProcedureType(string s) => ParseDiagProcType(s);

		public DiagProcTypeClass()
		{
		}
	}

	static class DiagSeqTypeExtensions
	{
		public static string DiagSeqTypeStringValue(this DiagSeqType a)
		{
			var fieldInfo = typeof(DiagSeqType).GetField(a.ToString());

			var attribs = fieldInfo.GetCustomAttributes(
				typeof(EVRALIX.Enums.StringValueAttribute), false) as EVRALIX.Enums.StringValueAttribute[];

			if (attribs.Length > 0)
			{
				return attribs[0].StringValue;
			}
			else
			{
				return "";
			}
		}
	}

	class DiagSeqTypeClass
	{
		public static DiagSeqType ParseDiagSeqType(string s)
		{
			// Same scan as ParseDiagProcType, over DiagSeqType values.
			foreach (DiagSeqType elem in Enum.GetValues(typeof(DiagSeqType)))
				if (elem.DiagSeqTypeStringValue().Equals(s))
					return elem;

			return DiagSeqType.Unknown;
		}

		public DiagSeqTypeClass()
		{
		}
	}

	static class DiagSeqStateExtensions
	{
		public static string DiagSeqStateStringValue(this DiagSeqState a)
		{
			var fieldInfo = typeof(DiagSeqState).GetField(a.ToString());

			var attribs = fieldInfo.GetCustomAttributes(
				typeof(EVRALIX.Enums.StringValueAttribute), false) as EVRALIX.Enums.StringValueAttribute[];

			if (attribs.Length > 0)
			{
				return attribs[0].StringValue;
			}
			else
			{
				return "";
			}
		}
	}

	class DiagSeqStateClass
	{
		public static DiagSeqState ParseDiagSeqState(string s)
		{
			// Same scan as ParseDiagProcType, over DiagSeqState values.
			foreach (DiagSeqState elem in Enum.GetValues(typeof(DiagSeqState)))
				if (elem.DiagSeqStateStringValue().Equals(s))
					return elem;

			return DiagSeqState.Unknown;
		}

		public DiagSeqStateClass()
		{
		}
	}

	static class ExecutionTypeExtensions
	{
		public static string ExecutionTypeStringValue(this ExecutionType a)
		{
			var fieldInfo = typeof(ExecutionType).GetField(a.ToString());

			var attribs = fieldInfo.GetCustomAttributes(
				typeof(EVRALIX.Enums.StringValueAttribute), false) as EVRALIX.Enums.StringValueAttribute[];

			if (attribs.Length > 0)
			{
				return attribs[0].StringValue;
			}
			else
			{
				return "";
			}
		}
	}

	class ExecutionTypeClass
	{
		public static ExecutionType ParseExecutionType(string s)
		{
			// Same scan as ParseDiagProcType, over ExecutionType values.
			foreach (ExecutionType elem in Enum.GetValues(typeof(ExecutionType)))
				if (elem.ExecutionTypeStringValue().Equals(s))
					return elem;

			return ExecutionType.Unknown;
		}

		public ExecutionTypeClass()
		{
		}
	}
}
