using EVRALIX.Enums;

namespace EVRALIX.Project.Tests.Implement
{
   /// <summary>
   /// Identifies the type of return value to apply the arithmetic comparison.
   /// </summary>
    public enum ArithmeticComparisonType
    {
        /// <summary>
        /// Not specified
        /// </summary>
        [StringValue("X")]
        [DisplayValue("not specified")]
        NotSpecified,
        /// <summary>
        /// Less than
        /// </summary>
        [StringValue("+")]
        [DisplayValue("less than")]
        LessThan,
        /// <summary>
        /// Greater than
        /// </summary>
        [StringValue("-")]
        [DisplayValue("greater than")]
        GreaterThan,
        AlwaysTrue, ArithmeticEqual, ArithmeticLess, EQ, EqualTo, ReferenceMeasurement, WithMeasurement, check_value
    }
}
