using EVRALIX.Enums;

namespace EVRALIX.Project.Types
{
   /// <summary>
   /// Enumeration of attribute value types.
   /// </summary>
   public enum ValueType : byte
   {
      /// <summary>
      /// The stored keys "PrimitiveValue" and "CustomValue" differ from the member names.
      /// </summary>
      [StringValue("PrimitiveValue")]
      Primitive = 0,
      [StringValue("CustomValue")]
      Custom = 1,
      Basic = Primitive
   }
}
