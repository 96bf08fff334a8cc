using EVRALIX.Enums;

namespace EVRALIX.Project.Tests.Implement
{
   /// <summary>
   /// Identifies how to combine the upper and lower limit clauses for range and tolerance comparisons.
   /// </summary>
   public enum LimitCombine
   {
      /// <summary>
      /// Zero is Unspecified, so a new comparison has no way to combine its limits.
      /// </summary>
      [StringValue("Unspecified")]
      [DisplayValue("<Unspecified>")]
      Unspecified,

      [StringValue("AND")]
      [DisplayValue("AND")]
      AND,

      /// <summary>
      /// The member is named ORLT while its key and display text are "OR"; code refers to it as
      /// ORLT.
      /// </summary>
      [StringValue("OR")]
      [DisplayValue("OR")]
      ORLT
   }
}
