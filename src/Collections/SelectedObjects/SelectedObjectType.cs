/*
 * Lists the kinds of object a selection can hold. No member has an explicit value, so each value
 * is its position from None at 0: FileObject is 59, ATEasyCDN 60 and ViewReference 100. Members
 * down to FileObject each carry a GridTitle caption that several members share, so a title alone
 * does not pick out a member. The members after FileObject carry no GridTitle.
 */
using EVRALIX.Enums;

namespace EVRALIX.Collections.SelectedObjects
{
    public enum SelectedObjectType
    {
        /// <summary>
        /// None is 0, so an unset SelectedObjectType field or default(SelectedObjectType) reads as
        /// None. The first four members all share the Project title.
        /// </summary>
        [GridTitle("Project")]
        None,

        [GridTitle("Project")]
        Unknown,

        [GridTitle("Project")]
        MultiObject,

        [GridTitle("Project")]
        AuthoringProject,

        [GridTitle("Diagnostic")]
        ProjectItem,

        [GridTitle("Diagnostic")]
        ProjectData,

        /// <summary>
        /// Items is shared by ItemReference, Item and ItemObject here and by IItemObject further
        /// down, so members with one title need not sit together.
        /// </summary>
        [GridTitle("Items")]
        ItemReference,

        [GridTitle("Items")]
        Item,

        [GridTitle("Items")]
        ItemObject,

        [GridTitle("Functions")]
        Function,

        [GridTitle("Failure Modes")]
        FailureMode,

        [GridTitle("Ports")]
        Port,

        [GridTitle("Nets")]
        Net,

        [GridTitle("Item Aspects")]
        ItemAspectCollection,

        [GridTitle("Item Aspects")]
        ItemAspect,

        [GridTitle("Item Aspects")]
        AspectReference,

        [GridTitle("Test Groups")]
        TestGroup,

        [GridTitle("Tests")]
        TestDetails,

        [GridTitle("Tests")]
        TestDetailsCollection,

        [GridTitle("Tests")]
        Tests,

        /// <summary>
        /// FaultGroup and FaultGroupLocation both read Fault Groups, while the two members between
        /// them carry other titles.
        /// </summary>
        [GridTitle("Fault Groups")]
        FaultGroup,

        [GridTitle("Repair Item Group")]
        FaultGroupRepairItemHashList,

        [GridTitle("Fault Group Definition")]
        FaultGroupCollection,

        [GridTitle("Fault Groups")]
        FaultGroupLocation,

        /// <summary>
        /// MessagesCollection is a separate value from MessageCollection and Messages in the
        /// untitled block, and FaultGroupRepairItemHashList likewise differs from
        /// FaultGroupItemRepairItemHashList; each name has its own number.
        /// </summary>
        [GridTitle("Messages")]
        MessagesCollection,

        [GridTitle("Messages")]
        Message,

        [GridTitle("Message Sets")]
        MessageSet,

        [GridTitle("Document References")]
        DocumentReferenceCollection,

        [GridTitle("Document References")]
        DocumentReference,

        [GridTitle("Test Results")]
        TestResultsConfiguration,

        [GridTitle("Test Results")]
        TestResultsReference,

        [GridTitle("Data Converters")]
        ATEasyCDNConverter,

        [GridTitle("Data Converters")]
        DependencyMatrixConverter,

        [GridTitle("Data Converters")]
        DependencyMatrixConverterCollection,

        [GridTitle("Data Converters")]
        DASHConverter,

        [GridTitle("TSWP Export")]
        DiagnosticSpreadsheet,

        [GridTitle("Design Reports")]
        MSWordReports,

        [GridTitle("Design Reports")]
        MSWordReport,

        [GridTitle("View Categories")]
        ViewCategoryList,

        [GridTitle("View Categories")]
        ViewCategory,

        [GridTitle("View Details")]
        ViewDetails,

        [GridTitle("Views")]
        ProjectView,

        [GridTitle("Overlays")]
        OverlayReference,

        [GridTitle("Info Designs")]
        InfoDesignCollection,

        [GridTitle("Info Designs")]
        InfoDesign,

        [GridTitle("Reports")]
        IReportConfiguration,

        [GridTitle("Reports")]
        ReportConfigurationCollection,

        [GridTitle("Layouts")]
        LayoutList,

        [GridTitle("Layouts")]
        ViewPanelLayout,
        
        [GridTitle("Items")]
        IItemObject,

        [GridTitle("Diagnostic Strategies")]
        DiagnosticStrategy,

        [GridTitle("Diagnostic Procedures")]
        DiagnosticProcedure,
       
        [GridTitle("Classifications")]
        ItemClassificationCollection,

        [GridTitle("Classifications")]
        ItemClassification,

        [GridTitle("Subsets")]
        SelectionSetCollection,

        [GridTitle("Subsets")]
        SelectionSet,

        [GridTitle("Subsets")]
        CombinationSubsetCollection,

        [GridTitle("Subsets")]
        CombinationSubset,

        [GridTitle("Folders")]
        FolderObject,

        /// <summary>
        /// FileObject is the last member with a GridTitle. Inserting a member anywhere above
        /// another member raises that member's number by one, which changes any integer value that
        /// is stored or compared.
        /// </summary>
        [GridTitle("Files")]
        FileObject,
        /// <summary>
        /// From here to the end the members carry no attributes and appear in ordinal name order,
        /// ATEasyCDN before AspectReferences because uppercase T sorts before lowercase s. Keeping
        /// that order puts a new member mid-block and shifts the numbers of those after it.
        /// </summary>
        ATEasyCDN,
        AspectReferences,
        Classification,
        ClassificationCollection,
        Component,
        DASH,
        DependencyMatrix,
        DesignItem,
        DesignObjects,
        DesignReferences,
        DocumentReferenceList,
        FailureModes,
        Fault,
        FaultGroupItemRepairItemHashList,
        Folder,
        Functions,
        Image,
        InfoDesignList,
        InformationSheets,
        ItemAspectReference,
        ItemAspects,
        LayoutTemplate,
        MessageCollection,
        Messages,
        MultipleTypes,
        Project,
        ProjectObjects,
        ProjectSubfolder,
        RALNERELDiagnosticSpreadsheetConverter,
        ReportConfiguration,
        ReportTemplate,
        ReportTemplateCollection,
        SchematicComponent,
        TRDDefinition,
        TRDDefinitionCollection,
        TestCategoryCollection,
        TestCollection,
        TestGroupCollection,
        View,
        ViewCategories,
        ViewReference,
    }
}
