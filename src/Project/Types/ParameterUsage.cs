using EVRALIX.Enums;

namespace EVRALIX.Project.Types
{
   /// <summary>
   /// Enumeration of the direction in which a parameter is used.
   /// </summary>
   public enum ParameterUsage : byte
   {
      /// <summary>
      /// Values are set explicitly, so the stored bytes stay the same if members are reordered.
      /// </summary>
      [StringValue("In")]
      [DisplayValue("In")]
      In = 0,
      [StringValue("Out")]
      [DisplayValue("Out")]
      Out = 1,
      /// <summary>
      /// The stored key "In_Out" uses an underscore, while "In/Out" is only shown to users.
      /// </summary>
      [StringValue("In_Out")]
      [DisplayValue("In/Out")]
      InOut = 2
   }
}
