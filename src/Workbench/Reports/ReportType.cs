/*
 * Kinds of generated report, each with a StringValue text and a Description label. The StringValue
 * texts for the two ticket kinds, Ticket and Resolution, differ from their member names.
 */
namespace EVRALIX.Workbench.Reports
{
    using EVRALIX.Enums;

    public enum ReportType
    {
        [StringValue("Unknown"), Description("Unknown")]
        Unknown = 0,
        /// <summary>Session Report</summary>
        [StringValue("SessionReport"), Description("Session Report")]
        SessionReport = 1,
        /// <summary>Troubleshooting Ticket</summary>
        [StringValue("Ticket"), Description("Troubleshooting Ticket")]
        TroubleshootingTicket = 2,
        /// <summary>Ticket Resolution Report</summary>
        [StringValue("Resolution"), Description("Ticket Resolution Report")]
        TicketResolutionReport = 3,
    }
}
