/*
 * Identifies which test field ATML results are matched on, as a byte counting from TestName at 0.
 */
using EVRALIX.Enums;

namespace EVRALIX.Project.Tests.Results
{
   enum ATMLMatchType : byte
   {
      [StringValue("TestName")]
      [Description("Test Name")]
      TestName,
      
      [StringValue("TestID")]
      [Description("Test ID")]
      TestID,

      [StringValue("TestReferenceID")]
      [Description("Test Reference ID")]
      TestReferenceID,
        /// <summary>
        /// Default and MatchAll take 3 and 4 and have no text attributes.
        /// </summary>
        Default, MatchAll
    }
}
