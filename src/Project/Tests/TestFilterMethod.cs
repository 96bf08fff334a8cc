/*
 * Byte enum of test filters with spaced DisplayValues and unspaced StringValues, plus helpers that
 * convert a filter to its StringValue and back.
 */
using EVRALIX;
using EVRALIX.Enums;

namespace EVRALIX.Project.Tests
{
    public enum TestFilterMethod : byte
    {
        [DisplayValue("All Tests")]
        [StringValue("AllTests")]
        AllTests = 0,

        [DisplayValue("All Tests In Sequence")]
        [StringValue("AllTestsInSequence")]
        AllTestsInSequence = 1,

        [DisplayValue("Unperformed Tests In Sequence")]
        [StringValue("UnperformedTestsInSequence")]
        UnperformedTestsInSequence = 2,

        [DisplayValue("All Unperformed Tests")]
        [StringValue("AllUnperformedTests")]
        AllUnperformedTests = 3,

        [DisplayValue("Performed Tests")]
        [StringValue("PerformedTests")]
        PerformedTests = 4
    }
}

namespace EVRALIX.Project.Tests
{
    internal static class TestFilterMethodExtensions
    {
        /// <summary>
        /// Every TestFilterMethod member has a StringValue, so every filter has a text.
        /// </summary>
        public static string GetStringValue(this TestFilterMethod method) => method.GetAttributeText<StringValueAttribute>();
    }

    internal static class TestFilterMethodClass
    {
        /// <summary>
        /// Unknown text gives AllTests.
        /// </summary>
        public static TestFilterMethod FromStringValue(string text)
        {
            // The success flag is ignored, so the caller gets the out value whether or not the
            // text matched. An unmatched text cannot be told apart from one that names the
            // returned member.
            EnumAttributeExtensions.TryParseStringValue(text, out TestFilterMethod method);
            return method;
        }
    }
}
