/*
 * Byte-sized choice of repairs to display, where All combines Diagnosis and Ticket bitwise into
 * the value 3.
 */
namespace EVRALIX.Workbench.Session.Report
{
    using EVRALIX.Enums;

    public enum DisplayRepairType : byte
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
