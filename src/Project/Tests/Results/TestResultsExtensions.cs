
/*
 * Maps TestResultsType members to and from the text in their StringValue and Description
 * attributes, which are read by reflection on each member's field. The reverse lookups scan all
 * members and fall back to NA when nothing matches.
 */
namespace EVRALIX.Project.Tests.Results
{
    internal static class TestResultsTypeExtensions
    {
        public static string GetStringValue(this TestResultsType value)
        {
            var attributes = (EVRALIX.Enums.StringValueAttribute[])value.GetType().GetField(value.ToString()).GetCustomAttributes(typeof(EVRALIX.Enums.StringValueAttribute), false);
            // A member without the attribute yields an empty string, so it can only match an empty
            // name in the lookups below.
            return (attributes != null && attributes.Length > 0) ? attributes[0].StringValue : "";
        }

        public static string GetDescription(this TestResultsType value)
        {
            var attributes = (EVRALIX.Enums.DescriptionAttribute[])value.GetType().GetField(value.ToString()).GetCustomAttributes(typeof(EVRALIX.Enums.DescriptionAttribute), false);
            return (attributes != null && attributes.Length > 0) ? attributes[0].Description : "";
        }
    }

    internal class TestResultsTypeClass
    {
        public static TestResultsType FromStringValue(string strName)
        {
            // Comparison is exact and case-sensitive; if several members share a text, the first
            // one from GetEnumValues wins.
            foreach(TestResultsType e in typeof(TestResultsType).GetEnumValues())
            {
                if(e.GetStringValue() == strName)
                {
                    return e;
                }
            }

            // NA is also the no-match result, so a miss looks like a real NA match.
            return TestResultsType.NA;
        }

        public static TestResultsType FromDescription(string strName)
        {
            // Same scan as FromStringValue, but it matches on Description text.
            foreach(TestResultsType e in typeof(TestResultsType).GetEnumValues())
            {
                if(e.GetDescription() == strName)
                {
                    return e;
                }
            }

            return TestResultsType.NA;
        }
    }
}
