/*
 * Identifies the kind of check a measured or returned value must pass, stored as a byte. Each
 * listed member's StringValue gives its text key and its DisplayValue gives a readable rule.
 * Members without an explicit number count up from Unspecified.
 */
using System;
using EVRALIX.Enums;

namespace EVRALIX.Project.Tests.Implement
{
   /// <summary>
   /// Identifies the statistical test type.
   /// </summary>
   public enum ComparisonType : byte
   {
      [StringValue("Unspecified")]
      [DisplayValue("<Unspecified>")]
      Unspecified = 0,

      [StringValue("Arithmetic")]
      [DisplayValue("The measure value must conform to the specified arthmetic expression.")]
      Arithmetic,

      [StringValue("Range")]
      [DisplayValue("The measured value must be between an upper and lower limit.")]
      Range ,

      [StringValue("PlusMinus")]
      [DisplayValue("The measured value must equal the specified value within a tolerance.")]
      PlusMinus ,

      [StringValue("BinaryCompare")]
      [DisplayValue("The measured and a mask must equal the specified value and mask.")]
      BinaryCompare ,

      [StringValue("StringCompare")]
      [DisplayValue("The measured value must equal the specified string value.")]
      StringCompare ,

      [StringValue("Expression")]
      [DisplayValue("The return value is tool express.")]
      Expression,

      [StringValue("Exists")]
      [DisplayValue("The return value exists (not null).")]
      Exists,
        /// <summary>
        /// String has no StringValue or DisplayValue of its own and takes 8, one past Exists at 7.
        /// </summary>
        String
    }
}
