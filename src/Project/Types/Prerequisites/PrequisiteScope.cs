using EVRALIX.Enums;

namespace EVRALIX.Project.Types.Prerequisites
{
   /// <summary>
   /// Defines the scope to apply to this process.
   /// </summary>
   enum PrequisiteScope : byte
   {
      /// <summary>
      /// The stored keys contain spaces, such as "All Tests".
      /// </summary>
      [StringValue("All Tests")]
      AllTests,
      [StringValue("Any Test")]
      AnyTest
   }
}
