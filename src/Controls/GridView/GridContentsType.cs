/*
 * Names what a grid is filled with. Members from None to MaintenanceProcedures carry a
 * DisplayValue caption and take values 0 to 23 in order. The uncaptioned members after them run on
 * from 24 to 65. The final block adds no new values: each alias takes its target's number, so Test
 * equals Tests (9), and TestDetail and TestDetails both equal TestsDetails (8).
 */
using EVRALIX.Enums;

namespace EVRALIX.Controls.GridView
{
    #region Public Enumerations

    /// <summary>
    /// DisplayValue gives the user-facing caption; singular names the callers use share the value of the plural; several members share one caption, so captions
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
        /// MaintenanceProcedures is captioned Fault Groups, while the member actually named
        /// FaultGroups further down has no caption.
        /// </summary>
        [DisplayValue("Fault Groups")]
        MaintenanceProcedures,
        AssignedTestGroups,
        AssignedTests,
        BitMap,
        Classes,
        ComponentContents,
        CriticalAssemblies,
        EarlyReport,
        /// <summary>
        /// FaultGroup is its own member with value 31, not an alias of FaultGroups, which is 34, so
        /// the two compare unequal.
        /// </summary>
        FaultGroup,
        FaultGroupChain,
        FaultGroupImage,
        FaultGroups,
        FaultGroupsAsBuilt,
        FaultOverlay,
        Faults,
        FileRefsObjectMap,
        Files,
        FunctionDetails,
        FunctionalRtas2Results,
        FunctionalRtasResults,
        Image,
        NotApplicableTests,
        Overlays,
        PackageParts,
        Packages,
        Partitions,
        PortListings,
        PortRelationships,
        PrinterConfigs,
        Properties,
        ReferenceDocuments,
        Report,
        ReportDefinitions,
        ScreenLayouts,
        SelectedObjects,
        Subfunctions,
        TestCoverageRecords,
        TestGroupFolders,
        TestResults,
        Text,
        UP_PGC,
        UP_PGFG,
        ViewDetailSets,
        /// <summary>
        /// Because an alias shares its target's number, ToString or Enum.GetName on such a value
        /// returns one of the names sharing it, with no guarantee which one, and Enum.Parse of
        /// either name gives the same value. A switch cannot list an alias and its target as
        /// separate cases.
        /// </summary>
        Test = Tests,
        TestGroup = TestGroups,
        FailureMode = FailureModes,
        Function = Functions,
        Net = Nets,
        Port = Ports,
        Object = Objects,
        IOObject = IoObjects,
        MaintenanceProcedure = MaintenanceProcedures,
        Message = Messages,
        ReportConfiguration = ReportConfigurations,
        RootFailureFaultGroup = RootFailureFaultGroups,
        RepairItemFaultGroup = RepairItemFaultGroups,
        ViewCategory = ViewCategories,
        ViewDetail = ViewDetails,
        ViewPanelLayout = ViewPanelLayouts,
        TestDetail = TestsDetails,
        TestDetails = TestsDetails,
        TestResultReference = TestResultReferences,
        /// <summary>
        /// TestResultReference and TestResultsReference are two spellings of one value, 17.
        /// </summary>
        TestResultsReference = TestResultReferences,
        OverlayReference = OverlayReferences,
        InfoDesign = InfoDesigns,
        DocumentReference = DocumentReferences,
        DependencyMatrixConverter = DependencyMatrixConverters,
    }
    #endregion
}
