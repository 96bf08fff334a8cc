using EVRALIX.Enums;

namespace EVRALIX.Project.Tests.Implement
{
   /// <summary>
   /// Identifies the type of comparison operator to use for comparing a return value 
   /// and the upper and/or lower limits, to determine if a test is passed or failed.
   /// </summary>
   enum ComparisonOperator : byte
   {
      /// <summary>
      /// Zero is Unspecified, so a new comparison has no operator until one is set.
      /// </summary>
      [StringValue("Unspecified")]
      [DisplayValue("<Unspecified>")]
      Unspecified,

      /// <summary>
      /// The short keys such as "EQ" are what get stored; the DisplayValue reads as a phrase in a
      /// sentence.
      /// </summary>
      [StringValue("EQ")]
      [DisplayValue("equal to")]
      EQ,

      [StringValue("LT")]
      [DisplayValue("less than")]
      LT,

      [StringValue("GT")]
      [DisplayValue("greater than")]
      GT,

      /// <summary>
      /// The inclusive forms LTE and GTE come after the strict ones.
      /// </summary>
      [StringValue("LTE")]
      [DisplayValue("less than or equal to")]
      LTE,

      [StringValue("GTE")]
      [DisplayValue("greater than or equal to")]
      GTE
   }
}
