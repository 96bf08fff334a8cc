/*
 * Lists the range kinds Range, Tolerance and Percentage after Unspecified, which is 0 and so the
 * default; each member's StringValue and DisplayValue repeat its name.
 */
using System;
using EVRALIX.Enums;

namespace EVRALIX.Project.Tests.Implement
{
   /// <summary>
   /// Identifies the range type.
   /// </summary>
   enum RangeType
   {
      [StringValue("Unspecified")]
      [DisplayValue("<Unspecified>")]
      Unspecified,

      [StringValue("Range")]
      [DisplayValue("Range")]
      Range,

      [StringValue("Tolerance")]
      [DisplayValue("Tolerance")]
      Tolerance,

      [StringValue("Percentage")]
      [DisplayValue("Percentage")]
      Percentage
   }
}
