using EVRALIX.Enums;

namespace EVRALIX.Project.Types.Prerequisites
{
   /// <summary>
   /// Identifies the type of failure type object that the failure is identified with.
   /// </summary>
   enum FailureIDType : byte
   {
      /// <summary>
      /// The stored key has an "_ID" suffix, while the shown text drops it.
      /// </summary>
      [StringValue("Function_ID")]
      [DisplayValue("Function")]
      FID,
      /// <summary>
      /// The failure is identified by a failure mode rather than a function.
      /// </summary>
      [StringValue("FailureMode_ID")]
      [DisplayValue("Failure Mode")]
      Failure,
      None
   }
}
