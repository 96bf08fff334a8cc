/*
 * Test result filter for session reports, where StringValue gives compact text and DisplayValue a
 * readable label, such as DisplayUseful and Display Useful Test Results.
 */
namespace EVRALIX.Workbench.Session.Report
{
    using EVRALIX.Enums;

    public enum SessionReportTestResults
    {
        [StringValue("DisplayNone"), DisplayValue("Display None")]
        DisplayNone = 0,
        [StringValue("DisplayUseful"), DisplayValue("Display Useful Test Results")]
        DisplayUseful = 1,
        [StringValue("DisplayAll"), DisplayValue("Display All Test Results")]
        DisplayAll = 2,
    }
}
