/*
 * Kinds of limits a test can have, stored as a byte; only the first nine members carry StringValue
 * and DisplayValue text.
 */
using System;
using EVRALIX.Enums;

namespace EVRALIX.Project.Tests.Results
{
   /// <summary>
   /// Identifies the type of limits associated with a test.
   /// </summary>
   ///
   /// At most 1:1 test results will not have limits.
   public enum TestLimitType : byte
   {
      /// <summary>
      /// None is 0, so an unset limit type means no limits rather than Unknown, which is 15.
      /// </summary>
      [StringValue("None")]
      [DisplayValue("None")]
      None,
      [StringValue("UpperAndLower")]
      [DisplayValue("Upper And Lower Limit")]
      UpperAndLower,
      [StringValue("UpperOnly")]
      [DisplayValue("Upper Limit Only")]
      UpperOnly,
      [StringValue("LowerOnly")]
      [DisplayValue("Lower Limit Only")]
      LowerOnly,
      [StringValue("Classification")]
      [DisplayValue("Classification")]
      Classification,
      [StringValue("Other")]
      [DisplayValue("Other")]
      Other,
      [StringValue("Boolean")]
      [DisplayValue("Boolean")]
      Boolean,
      /// <summary>
      /// FailureOutcome and PassingOutcome show as Match Failure Outcome and Match Passing Outcome.
      /// </summary>
      [StringValue("FailureOutcome")]
      [DisplayValue("Match Failure Outcome")]
      FailureOutcome,
      [StringValue("PassingOutcome")]
      [DisplayValue("Match Passing Outcome")]
      PassingOutcome,
        /// <summary>
        /// AlphaNumeric through Unknown take 9 to 15 after PassingOutcome (8) and carry no text
        /// attributes.
        /// </summary>
        AlphaNumeric, AtOrAbove, AtOrBelow, Between, Exact, LexicalCheckOnly, Unknown
    }
}
