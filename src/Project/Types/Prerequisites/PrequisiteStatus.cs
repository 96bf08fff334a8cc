using EVRALIX.Enums;

namespace EVRALIX.Project.Types.Prerequisites
{
   /// <summary>
   /// Test results required to be positive to unlock this test.
   /// </summary>
   enum PrequisiteStatus : byte
   {
      /// <summary>
      /// This is the result a prerequisite test must have for this test to be unlocked.
      /// </summary>
      [StringValue("Passed")]
      Passed,

      [StringValue("Failed")]
      Failed,

      [StringValue("Performed")]
      Performed,

      /// <summary>
      /// The stored key "Not Performed" contains a space.
      /// </summary>
      [StringValue("Not Performed")]
      NotPerformed
   }
}
