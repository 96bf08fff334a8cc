/*
 * Byte-sized choice of resolutions to display, where All ORs Diagnosis 1 with Ticket 2 to give 3.
 */
namespace EVRALIX.Workbench.Session.Report
{
    using EVRALIX.Enums;

    public enum DisplayResolutionType : byte
    {
        [StringValue("None")]
        None = 0,
        [StringValue("Diagnosis")]
        Diagnosis = 1,
        [StringValue("Ticket")]
        Ticket = 2,
        [StringValue("All")]
        All = Diagnosis | Ticket,
    }
}
