/*
 * Statuses a reasoner reports for a test; NORUN also serves as the fallback.
 */
namespace EVRALIX.Project.Tests.Results
{
   enum ReasonerStatus
   {
      Undetermined,    // undetermined
      Unknown,    // unknown
      Skip,
      Pass,
      Fail,
      Pass_HM,
      Fail_HM,
      Pass_OD,
      Fail_OD,
      NORUN
   }
}
