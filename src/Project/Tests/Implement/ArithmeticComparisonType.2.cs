using EVRALIX.Enums;

namespace EVRALIX.Project.Tests.Implement
{
   /// <summary>
   /// Identifies the type of return value to apply the arithmetic comparison.
   /// </summary>
   enum ArithmeticComparisonType
   {
      /// <summary>
      /// This is the zero default, so an unset field reads as Unspecified.
      /// </summary>
      [StringValue("Unspecified")]
      [DisplayValue("<Unspecified>")]
      Unspecified,

      /// <summary>
      /// The stored keys are lower case while the member names are capitalised.
      /// </summary>
      [StringValue("measurement")]
      [DisplayValue("Measurement")]
      Measurement,

      [StringValue("value")]
      [DisplayValue("Value")]
      Value
   }
}
