/*
 * Identifies what tests are matched on, as a byte counting from TestName at 0.
 */
using System;
using EVRALIX.Enums;

namespace EVRALIX.Project.Tests.Results
{
   [Serializable]
   public enum MatchType : byte
   {
      [StringValue("TestName")]
      [Description("Test Name")]
      TestName,
      
      [StringValue("TestAttribute")]
      [Description("Test Attribute")]
      TestAttribute,

      [StringValue("TestID")]
      [Description("Test ID")]
      TestID,
        /// <summary>
        /// AtLeast, Exactly and ExactMatch follow TestID (2) as 3, 4 and 5, with no StringValue or
        /// Description.
        /// </summary>
        AtLeast, Exactly, ExactMatch
    }
}
