using EVRALIX.Enums;

namespace EVRALIX.Project.Tests.Implement
{
   /// <summary>
   /// This enum holds the same tolerance choices as RangeType, without Range.
   /// </summary>
   enum PlusMinusType
   {
      /// <summary>
      /// Zero is Unspecified.
      /// </summary>
      [StringValue("Unspecified")]
      [DisplayValue("<Unspecified>")]
      Unspecified,

      [StringValue("Tolerance")]
      [DisplayValue("Tolerance")]
      Tolerance,

      [StringValue("Percentage")]
      [DisplayValue("Percentage")]
      Percentage
   }
}
