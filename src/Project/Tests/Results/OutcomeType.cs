/*
 * Kinds of outcome, stored as a byte; the first five are pinned to 0 through 4, so their stored
 * numbers stay fixed.
 */
using EVRALIX.Enums;

namespace EVRALIX.Project.Tests.Results
{
   public enum OutcomeType : byte
   {
      [StringValue("Unknown")]
      [Description("Unknown")]
      Unknown = 0,

      [StringValue("Sequence")]
      [Description("Sequence Outcome")]
      Sequence = 1,

      [StringValue("ODR")]
      [Description("On Demand Reversable")]
      ODR = 2,       // On Demand - Reverable

      [StringValue("ODF")]
      [Description("On Demand Fixed")]
      ODF = 3,

      [StringValue("HM")]
      [Description("Health Monitoring")]
      HM = 4,
      /// <summary>
      /// These continue from HM = 4, so Tested is 5 and Results is 10, with no text attributes.
      /// </summary>
      Tested, Inferred, Assumed, Suspected, Void, Results,
      /// <summary>
      /// None aliases Unknown, so two names share 0 and ToString on 0 may give either.
      /// </summary>
      [StringValue("Unknown")] [Description("Unknown")] None = Unknown
   }
}
