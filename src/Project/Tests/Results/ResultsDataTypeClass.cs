using System;
using EVRALIX.DataConverters;
using EVRALIX.Enums;

namespace EVRALIX.Project.Tests.Results
{
	internal static class ResultsDataTypeExtensions
	{
		public static string GetStringValue(this ResultsDataType value)
		{
			// Looks the member up by name through reflection and uses only the first
			// StringValueAttribute found.
			StringValueAttribute[] attribs = (StringValueAttribute[])(value.GetType().GetField(value.ToString()).GetCustomAttributes(typeof(StringValueAttribute), inherit: true));
			return (attribs.Length > 0) ? attribs[0].Value : "";
		}

		public static string GetDescription(this ResultsDataType value)
		{
			DescriptionAttribute[] attribs = (DescriptionAttribute[])(value.GetType().GetField(value.ToString()).GetCustomAttributes(typeof(DescriptionAttribute), inherit: true));
			return (attribs.Length > 0) ? attribs[0].Description : "";
		}
	}

	class ResultsDataTypeClass
	{
		public static ResultsDataType FromStringValue(string value)
		{
			// Scans every member, so the first match in declaration order wins. With no match,
			// including null input, NONE is returned.
			foreach(ResultsDataType rdt in Enum.GetValues(typeof(ResultsDataType)))
			{
				if(rdt.GetStringValue().Equals(value))
					return rdt;
			}

			return ResultsDataType.NONE;
		}
		public static ResultsDataType FromDescription(string value)
		{
			foreach(ResultsDataType rdt in Enum.GetValues(typeof(ResultsDataType)))
			{
				if(rdt.GetDescription().Equals(value))
					return rdt;
			}

			return ResultsDataType.NONE;
		}
	}
}
