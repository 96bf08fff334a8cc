using EVRALIX.Enums;

namespace EVRALIX.Project.Types.Prerequisites
{
   /// <summary>
   /// Test results required to be positive to unlock this test.
   /// </summary>
   internal enum PrequisiteStatus
   {
      /// <summary>
      /// The display text spelling must stay exactly as is, because TryParse matches the stored
      /// text character for character.
      /// </summary>
      [StringValue("Not Satisifed")]
      NotSatisifed,
      [StringValue("Case OK")]
      CaseOK,
      [StringValue("Case Illegal")]
      CaseIllegal,
      [StringValue("Parent Requirements")]
      ParentRequirements,
      [StringValue("Others Requirements")]
      OthersRequirements,
   }
}
