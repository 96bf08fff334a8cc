using EVRALIX.Enums;

namespace EVRALIX.Project.Tests.Results
{
   /// <summary>
   /// Indicates the overall outcome of a test results comparison to limits.
   /// </summary>
   enum TestStatus : byte
   {
      /// <summary>
      /// Passed is zero and is the default status.
      /// </summary>
      [StringValue("Passed")]
      Passed,
      [StringValue("Failed")]
      Failed,
      [StringValue("Skipped")]
      Skipped,

      // These are used for attributions

      [StringValue("Performed")]
      Performed,

      [StringValue("NotPerformed")]
      NotPerformed,
        Inconclusive, NotTested, Unknown, [StringValue("Passed")] Pass = Passed, [StringValue("Failed")] Fail = Failed
    }
}
