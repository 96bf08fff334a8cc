/*
 * User rights stored as ushort codes starting at 6000. Each right carries a DisplayValue caption
 * plus DefaultBooleanValue, DefaultAdminValue, IsWorkbench4 and IsWorkbench5 attributes. Every
 * member sets DefaultAdminValue, IsWorkbench4 and IsWorkbench5 to true, and all except
 * AdministerUsers set DefaultBooleanValue to true.
 */
using EVRALIX.Enums;

namespace EVRALIX.Workbench.Configuration
{
    /// <summary>
    /// A ushort holds 0 to 65535; there is no zero member, so default(DatabaseRights) is not a
    /// named right.
    /// </summary>
    public enum DatabaseRights : ushort
    {
        
        /// <summary>
        /// The same attribute stack repeats for every member: a caption, two defaults, then two
        /// workbench markers.
        /// </summary>
        [DisplayValue("Allow user to edit session transactions.")]
        [DefaultBooleanValue(true)]
        [DefaultAdminValue(true)]
        [IsWorkbench4(true)]
        [IsWorkbench5(true)]
        EditSessionTransactions = 6000,
        [DisplayValue("Allow user to delete session transactions.")]
        [DefaultBooleanValue(true)]
        [DefaultAdminValue(true)]
        [IsWorkbench4(true)]
        [IsWorkbench5(true)]
        DeleteSessionTransaction = 6001,
        [DisplayValue("Allow user to view tracking reports.")]
        [DefaultBooleanValue(true)]
        [DefaultAdminValue(true)]
        [IsWorkbench4(true)]
        [IsWorkbench5(true)]
        ViewTrackingReports = 6002,
        [DisplayValue("Allow user to edit ticket transaction types.")]
        [DefaultBooleanValue(true)]
        [DefaultAdminValue(true)]
        [IsWorkbench4(true)]
        [IsWorkbench5(true)]
        EditTicketTransactions = 6003,
        [DisplayValue("Allow user to delete ticket transactions.")]
        [DefaultBooleanValue(true)]
        [DefaultAdminValue(true)]
        [IsWorkbench4(true)]
        [IsWorkbench5(true)]
        DeleteTicketTransactions = 6004,
        [DisplayValue("Allow user to reopen closed tickets.")]
        [DefaultBooleanValue(true)]
        [DefaultAdminValue(true)]
        [IsWorkbench4(true)]
        [IsWorkbench5(true)]
        ReopenTicket = 6005,
        [DisplayValue("Allow user to cancel tickets.")]
        [DefaultBooleanValue(true)]
        [DefaultAdminValue(true)]
        [IsWorkbench4(true)]
        [IsWorkbench5(true)]
        CancelTicket = 6006,
        [DisplayValue("Allow user to delete tickets.")]
        [DefaultBooleanValue(true)]
        [DefaultAdminValue(true)]
        [IsWorkbench4(true)]
        [IsWorkbench5(true)]
        DeleteTicket = 6007,
        [DisplayValue("Allow user to edit remediations.")]
        [DefaultBooleanValue(true)]
        [DefaultAdminValue(true)]
        [IsWorkbench4(true)]
        [IsWorkbench5(true)]
        EditRemediations = 6008,
        [DisplayValue("Allow user to delete remediations.")]
        [DefaultBooleanValue(true)]
        [DefaultAdminValue(true)]
        [IsWorkbench4(true)]
        [IsWorkbench5(true)]
        DeleteRemediations = 6009,
        /// <summary>
        /// Numbering skips 6010, so the rights are not a contiguous 6000 to 6013 range, and a loop
        /// over that range would reach an undefined value.
        /// </summary>
        [DisplayValue("Allow user to add custom fault remediations.")]
        [DefaultBooleanValue(true)]
        [DefaultAdminValue(true)]
        [IsWorkbench4(true)]
        [IsWorkbench5(true)]
        AddCustomFaultRemediations = 6011,
        [DisplayValue("Allow user to add custom fault resolutions.")]
        [DefaultBooleanValue(true)]
        [DefaultAdminValue(true)]
        [IsWorkbench4(true)]
        [IsWorkbench5(true)]
        AddCustomFaultResolutions = 6012,
        /// <summary>
        /// AdministerUsers is the one right whose DefaultBooleanValue is false while its
        /// DefaultAdminValue stays true.
        /// </summary>
        [DisplayValue("Allow user to administer user accounts.")]
        [DefaultBooleanValue(false)]
        [DefaultAdminValue(true)]
        [IsWorkbench4(true)]
        [IsWorkbench5(true)]
        AdministerUsers = 6013
    }
}
