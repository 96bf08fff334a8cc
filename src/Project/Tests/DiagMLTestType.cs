/*
 * Maps TestType values to and from the text in their StringValue attributes by reflection;
 * ParseTestType scans every enum value for matching text and returns Undefined when none matches.
 */
using System;
using System.Reflection;

using EVRALIX.Enums;

namespace EVRALIX.Project.Tests
    {
    internal static class TestTypeExtensions
        {
        public static String GetTestTypeStringValue(this TestType Kind)
            {
            StringValueAttribute[] Descriptions = (StringValueAttribute[]) typeof(TestType).GetField(Kind.ToString())
                .GetCustomAttributes(typeof(StringValueAttribute), true);

            // A value without a StringValue attribute yields an empty string.
            if (Descriptions.Length > 0)
                return Descriptions[0].Value;

            return "";
            }
        }
    #region Static Methods

	internal class TestTypeClass
		{
		public static TestType ParseTestType(String a)
			{
			// This check runs before the attribute scan, so "Numeric" resolves to NumericalValue
			// whatever the attribute texts are.
			if (a == "Numeric") return TestType.NumericalValue;

			foreach (TestType TT in Enum.GetValues(typeof(TestType)))
				if (TT.GetTestTypeStringValue() == a)
					return TT;

			return TestType.Undefined;
			}
		}

	#endregion
	}
