using EVRALIX.Enums;

namespace EVRALIX.Project.Tests.DiagnosticActions
{
   /// <summary>
   /// Represents the actions to take, when the test is passed.
   /// </summary>
   public enum DiagnosticActionType
   {
      /// <summary>
      /// Each StringValue matches its member name exactly, so renaming a member means changing its
      /// key to match.
      /// </summary>
      [StringValue("ReduceSuspectSet")]
      ReduceSuspectSet,
      [StringValue("ReplaceSuspectSet")]
      ReplaceSuspectSet,
      [StringValue("AdjustProbabilities")]
      AdjustProbabilities,
      /// <summary>
      /// This member leaves the suspect classifications unchanged.
      /// </summary>
      [StringValue("DoNothing")]
      DoNothing,
      None,
      [StringValue("AdjustProbabilities")] AdjsutProbabilities = AdjustProbabilities, [StringValue("ReplaceSuspectSet")] CompleteSuspectSet = ReplaceSuspectSet
   }
}
