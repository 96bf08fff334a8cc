/*
 * Int enum of how test states are reset on retest. Values 0 to 4 have texts, and five plain values
 * follow.
 */
using EVRALIX.Enums;

namespace EVRALIX.Project.Tests
{
    public enum RetestBehavior
    {
        [StringValue("ResetLastFailedTestAsUnknown")]
        [DisplayValue("Reset last failed test as unknown.")]
        ResetLastFailedTestAsUnknown = 0,

        [StringValue("ResetAllFailedTestsToLastDetectionTestAsUnknown")]
        [DisplayValue("Reset all failed tests to last detection test as unknown.")]
        ResetAllFailedTestsToLastDetectionTestAsUnknown = 1,

        [StringValue("ResetAllTestsToLastFailedTestAsUnknown")]
        [DisplayValue("Reset all tests to last failed test as unknown.")]
        ResetAllTestsToLastFailedTestAsUnknown = 2,

        /// <summary>
        /// The member name says Tests where its StringValue says Test, so lookups by name and
        /// lookups by StringValue need different text.
        /// </summary>
        [StringValue("ResetAllTestsToLastFailedDetectionTestAsUnknown")]
        [DisplayValue("Reset all tests to last failed detection test as unknown.")]
        ResetAllTestsToLastFailedDetectionTestsAsUnknown = 3,

        [StringValue("ResetAllTests")]
        [DisplayValue("Reset all tests.")]
        ResetAllTests = 4,
        /// <summary>
        /// These run 5 to 9. None is 6, so the default is ResetLastFailedTestAsUnknown.
        /// </summary>
        NoRetest, None, NotApplicable, Restart, Always
    }
}
