/*
 * Names the format of a mask, binary or hexadecimal, as a byte, with Unspecified at 0 as the
 * default.
 */
using EVRALIX.Enums;

namespace EVRALIX.Project.Tests.Implement
{
   enum MaskType : byte
   {
      [StringValue("Unspecified")]
      [DisplayValue("<Unspecified>")]
      Unspecified,

      [StringValue("Binary")]
      [DisplayValue("The mask format is binary.")]
      Binary,

      [StringValue("Hex")]
      [DisplayValue("The mask format is hexdecimal.")]
      Hex
   }
}
