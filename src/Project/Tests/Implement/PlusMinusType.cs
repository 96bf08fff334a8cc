using EVRALIX.Enums;

namespace EVRALIX.Project.Tests.Implement
{
   /// <summary>
   /// This enum holds the same tolerance choices as RangeType, without Range.
   /// </summary>
    public enum PlusMinusType
    {
        /// <summary>
        /// Not specified
        /// </summary>
        [StringValue("X")]
        [DisplayValue("not specified")]
        NotSpecified,
        /// <summary>
        /// Used for measurements that must be greater than zero (such as length)
        /// </summary>
        [StringValue("+")]
        [DisplayValue("outside diameter")]
        OutsideDiameter,
        /// <summary>
        /// Used for measurements that must be less than zero (such as PR Cover)
        /// </summary>
        [StringValue("-")]
        [DisplayValue("inside diameter")]
        InsideDiameter,
        Unspecified, Tolerance, Percentage
    }
}
