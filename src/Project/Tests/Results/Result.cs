/*
 * Result values stored as a byte; only the first five have their own text, and the alias names
 * share the values of Pass and Fail.
 */
using EVRALIX.Enums;

namespace EVRALIX.Project.Tests.Results
{
   /// <summary>
   /// Indicates the overall outcome of a test results comparison to limits.
   /// </summary>
   public enum Result : byte
   {
      /// <summary>
      /// Pass is 0, so a new or unset Result reads as Pass, not Unknown.
      /// </summary>
      [StringValue("Pass")]
      [DisplayValue("Pass")]
      Pass,
      [StringValue("Fail")]
      [DisplayValue("Fail")]
      Fail,
      [StringValue("Aborted")]
      [DisplayValue("Aborted")]
      Aborted,
      [StringValue("Unknown")]
      [DisplayValue("Unknown")]
      Unknown,
      [StringValue("Skip")]
      [DisplayValue("Skip")]
      Skip,
        /// <summary>
        /// Failed_Marginal through Undefined take 5 to 10 after Skip at 4 and carry no text
        /// attributes.
        /// </summary>
        Failed_Marginal, InProcess, NotPerformed, NotTested, Inconclusive, Undefined,
        /// <summary>
        /// Failed and Failure alias Fail (1) and Passed aliases Pass (0), each with the same text
        /// as the value it shares.
        /// </summary>
        [StringValue("Fail")] [DisplayValue("Fail")] Failed = Fail, [StringValue("Pass")] [DisplayValue("Pass")] Passed = Pass, [StringValue("Fail")] [DisplayValue("Fail")] Failure = Fail
    }
}
