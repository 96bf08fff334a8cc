using EVRALIX.Enums;

namespace EVRALIX.Controls.GridView
{
    #region Public Enumerations

    /// <summary>
    /// DisplayValue gives the user-facing caption; several members share one caption, so captions
    /// do not identify a member.
    /// </summary>
    public enum GridContentsType
    {
        [DisplayValue("None")]
        None,

        [DisplayValue("Objects")]
        Objects,

        [DisplayValue("IoObjects")]
        IoObjects,

        [DisplayValue("Ports")]
        Ports,

        [DisplayValue("Output Functions")]
        Functions,

        [DisplayValue("Failure Modes")]
        FailureModes,

        [DisplayValue("Nets")]
        Nets,

        [DisplayValue("Test Groups")]
        TestGroups,

        /// <summary>
        /// TestsDetails and Tests both show as "Tests".
        /// </summary>
        [DisplayValue("Tests")]
        TestsDetails,

        [DisplayValue("Tests")]
        Tests,

        [DisplayValue("Repair Item Fault Groups")]
        RepairItemFaultGroups,

        [DisplayValue("Root Failure Fault Groups")]
        RootFailureFaultGroups,

        [DisplayValue("View Categories")]
        ViewCategories,

        [DisplayValue("View Details")]
        ViewDetails,

        [DisplayValue("Overlay References")]
        OverlayReferences,

        [DisplayValue("View Panel Layouts")]
        ViewPanelLayouts,

        [DisplayValue("Document References")]
        DocumentReferences,

        [DisplayValue("Test Result References")]
        TestResultReferences,

        [DisplayValue("Report Configurations")]
        ReportConfigurations,

        [DisplayValue("Info Designs")]
        InfoDesigns,

        [DisplayValue("Dependency Matrix Converters")]
        DependencyMatrixConverters,

        [DisplayValue("Messages")]
        Messages,

        [DisplayValue("Message Sets")]
        MessageSets,

        /// <summary>
        /// Shown as "Fault Groups" despite the member name; the caption is what the user sees.
        /// </summary>
        [DisplayValue("Fault Groups")]
        MaintenanceProcedures
    }
    #endregion
}
