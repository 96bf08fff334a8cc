/*
 * Converts between TestLimitDescription values and text. TryParse normalizes the input and matches
 * it against five resource strings, while the two Get methods read the StringValue or DisplayValue
 * attribute placed on an enum member.
 */
namespace EVRALIX.DataConverters.RALNERELDiagSheet
{
    internal static class TestLimitDescriptionClass
    {
        public static bool TryParse(string text, out TestLimitDescription description)
        {
            string normalized = global::TextNormalizer.Normalize(text);
            // The checks run in order with ordinal, case-sensitive string.Equals, so the first
            // matching resource string decides the result.
            if (string.Equals(normalized, global::StringResolver.GetString(109500)))
            {
                description = (TestLimitDescription)global::ResourceArrays.GetInt32Element(1);
                return true;
            }
            if (string.Equals(normalized, global::StringResolver.GetString(109461)))
            {
                description = (TestLimitDescription)global::ResourceArrays.GetInt32Element(0);
                return true;
            }
            if (string.Equals(normalized, global::StringResolver.GetString(109567)))
            {
                description = (TestLimitDescription)global::ResourceArrays.GetInt32Element(2);
                return true;
            }
            if (string.Equals(normalized, global::StringResolver.GetString(109345)))
            {
                description = (TestLimitDescription)global::ResourceArrays.GetInt32Element(18);
                return true;
            }
            if (string.Equals(normalized, global::StringResolver.GetString(109419)))
            {
                description = (TestLimitDescription)global::ResourceArrays.GetInt32Element(20);
                return true;
            }
            // On no match the out value is the same member returned for the fourth match, so only
            // the false return tells the caller that parsing failed.
            description = (TestLimitDescription)global::ResourceArrays.GetInt32Element(18);
            return false;
        }

        public static string GetStringValue(this TestLimitDescription value)
        {
            // Looks up the enum field by its name and returns the first StringValueAttribute on
            // it, or an empty string when the member carries none.
            System.Attribute[] attributes = (System.Attribute[])value.GetType().GetField((value.ToString())).GetCustomAttributes((typeof(EVRALIX.Enums.StringValueAttribute)), false);
            if (attributes.Length > 0)
            {
                return ((EVRALIX.Enums.StringValueAttribute)attributes[0]).Value;
            }
            return "";
        }

        public static string GetDisplayValue(this TestLimitDescription value)
        {
            // Works like GetStringValue but reads DisplayValueAttribute, again returning an empty
            // string when none is present.
            System.Attribute[] attributes = (System.Attribute[])value.GetType().GetField((value.ToString())).GetCustomAttributes((typeof(EVRALIX.Enums.DisplayValueAttribute)), false);
            if (attributes.Length > 0)
            {
                return ((EVRALIX.Enums.DisplayValueAttribute)attributes[0]).Value;
            }
            return "";
        }
    }
}
