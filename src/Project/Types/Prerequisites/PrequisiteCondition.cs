using EVRALIX.Enums;

namespace EVRALIX.Project.Types.Prerequisites
{
   /// <summary>
   /// Criteria to apply on when to use this prerequisite.
   /// </summary>
   enum PrequisiteCondition : byte
   {
      [StringValue("Always")]
      Always,

      /// <summary>
      /// The stored keys contain spaces, so they must be matched exactly when read back.
      /// </summary>
      [StringValue("Only If Candidate")]
      OnlyIfCandidate,

      /// <summary>
      /// The prerequisite applies only when the test is diagnostically meaningful.
      /// </summary>
      [StringValue("Only If Diagnostically Meaningful")]
      OnlyIfDiagnosticallyMeaningful
   }
}
