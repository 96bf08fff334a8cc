/*
 * Int enum of how a test runs. Each of values 0 to 8 has a StringValue equal to its name and a
 * DisplayValue describing the behavior.
 */
using EVRALIX.Enums;

namespace EVRALIX.Project.Tests
{
    public enum TestBehavior
    {
        [StringValue("Normal")]
        [DisplayValue("Normal Test Behavior")]
        Normal = 0,

        [StringValue("ConfigurationTest")]
        [DisplayValue("Configuration Test")]
        ConfigurationTest = 1,

        [StringValue("RepairTest")]
        [DisplayValue("Repair and Retest")]
        RepairTest = 2,

        [StringValue("RepairOnly")]
        [DisplayValue("Repair and move to next pass test.")]
        RepairOnly = 3,

        [StringValue("ValidationTest")]
        [DisplayValue("Proves good last failed test when test passes.")]
        ValidationTest = 4,

        /// <summary>
        /// Per their DisplayValues, ValueEntry, ValueSelection and ValueLimitsEntry differ in how
        /// the result is judged: by an outcome expression, a checklist attribute, or test limits.
        /// </summary>
        [StringValue("ValueEntry")]
        [DisplayValue("Evaluate entered value against outcome expression.")]
        ValueEntry = 5,

        [StringValue("ValueSelection")]
        [DisplayValue("Select result value from checklist attribute.")]
        ValueSelection = 6,

        [StringValue("ValueLimitsEntry")]
        [DisplayValue("Evaluate entered value against test limits.")]
        ValueLimitsEntry = 7,

        [StringValue("CommandTest")]
        [DisplayValue("The test is a remote command to a test station.")]
        CommandTest = 8,
        /// <summary>
        /// Go and Simulate continue at 9 and 10 without texts.
        /// </summary>
        Go, Simulate
    }
}
