using System;
using EVRALIX.Enums;

namespace EVRALIX.DataConverters.MSWordReports
{
    /// <summary>
    /// Defines the DataFieldEntityField values.
    /// </summary>
    ///
    /// <remarks>
    /// Revision History</para>
    /// <para>Version 2.0 (Initial Release).</para>
    /// </remarks>
    public enum DataFieldEntityField
    {
        #region Public Constants

        /// <summary>
        /// An DataFieldEntityField that is unknown.
        /// </summary>
        /// <remarks><b>Since</b>: Version 2.0 (Initial Release).<br/><b>Revisions</b>: None.</remarks>
        [StringValue("Unknown")]
        [DisplayValue("Unknown")]
        Unknown = 0,

        #region DiagnosticDesign Fields  <= Version 2.0 (Initial Release)

        /// <summary>
        /// An Data field that defines the diagnostic design \"Title\".
        /// </summary>
        /// <remarks><b>Since</b>: Version 2.0 (Initial Release).<br/><b>Revisions</b>: None.</remarks>
        [StringValue("DiagnosticDesignTitle")]
        [DisplayValue("Diagnostic design comments \"Title\".")]
        DiagnosticDesignTitle = 101,

        /// <summary>
        /// An Data field that defines the diagnostic design \"Revision\".
        /// </summary>
        /// <remarks><b>Since</b>: Version 2.0 (Initial Release).<br/><b>Revisions</b>: None.</remarks>
        [StringValue("DiagnosticDesignRevision")]
        [DisplayValue("Diagnostic design comments \"Revision\".")]
        DiagnosticDesignRevision,

        /// <summary>
        /// An Data field that defines the diagnostic design \"Status\".
        /// </summary>
        /// <remarks><b>Since</b>: Version 2.0 (Initial Release).<br/><b>Revisions</b>: None.</remarks>
        [StringValue("DiagnosticDesignStatus")]
        [DisplayValue("Diagnostic design comments \"Status\".")]
        DiagnosticDesignStatus,

        /// <summary>
        /// An Data field that defines the diagnostic design \"Contact\".
        /// </summary>
        /// <remarks><b>Since</b>: Version 2.0 (Initial Release).<br/><b>Revisions</b>: None.</remarks>
        [StringValue("DiagnosticDesignContact")]
        [DisplayValue("Diagnostic design comments \"Contact\".")]
        DiagnosticDesignContact,

        /// <summary>
        /// An Data field that defines the diagnostic design \"Description\".
        /// </summary>
        /// <remarks><b>Since</b>: Version 2.0 (Initial Release).<br/><b>Revisions</b>: None.</remarks>
        [StringValue("DiagnosticDesignDescription")]
        [DisplayValue("Diagnostic design comments \"Description\".")]
        DiagnosticDesignDescription,

        /// <summary>
        /// An Data field that defines the diagnostic design \"String Attribute Field Value\".
        /// </summary>
        /// <remarks><b>Since</b>: Version 3.0.<br/><b>Revisions</b>: None.</remarks>
        [StringValue("DiagnosticDesignAttributeValue")]
        [DisplayValue("Diagnostic design attribute \"String Value\".")]
        DiagnosticDesignAttributeValue = 110,

        #endregion DiagnosticDesign Fields

        #region UUT Fields  <= Version 2.0 (Initial Release)

        /// <summary>
        /// An Data field that defines the uut \"Name\".
        /// </summary>
        /// <remarks><b>Since</b>: Version 2.0 (Initial Release).<br/><b>Revisions</b>: None.</remarks>
        [StringValue("UUTName")]
        [DisplayValue("The UUT \"Name\".")]
        UUTName = 120,

        /// <summary>
        /// An Data field that defines the uut \"Description\".
        /// </summary>
        /// <remarks><b>Since</b>: Version 2.0 (Initial Release).<br/><b>Revisions</b>: None.</remarks>
        [StringValue("UUTDescription")]
        [DisplayValue("The UUT \"Description\".")]
        UUTDescription,

        /// <summary>
        /// An Data field that defines the uut version \"Date\".
        /// </summary>
        /// <remarks><b>Since</b>: Version 2.0 (Initial Release).<br/><b>Revisions</b>: None.</remarks>
        [StringValue("UUTVersionDate")]
        [DisplayValue("The UUT version \"Date\".")]
        UUTVersionDate,

        /// <summary>
        /// An Data field that defines the uut version \"Revision\".
        /// </summary>
        /// <remarks><b>Since</b>: Version 2.0 (Initial Release).<br/><b>Revisions</b>: None.</remarks>
        [StringValue("UUTVersionRevision")]
        [DisplayValue("The UUT version \"Revision\".")]
        UUTVersionRevision,

        /// <summary>
        /// An Data field that defines the uut version \"Implementer\".
        /// </summary>
        /// <remarks><b>Since</b>: Version 2.0 (Initial Release).<br/><b>Revisions</b>: None.</remarks>
        [StringValue("UUTVersionImplementer")]
        [DisplayValue("The UUT version \"Implementer\".")]
        UUTVersionImplementer,

        /// <summary>
        /// An Data field that defines the uut version \"Tool Name\".
        /// </summary>
        /// <remarks><b>Since</b>: Version 2.1.<br/><b>Revisions</b>: None.</remarks>
        [StringValue("UUTVersionToolName")]
        [DisplayValue("The UUT version tool \"Name\".")]
        UUTVersionToolName,

        /// <summary>
        /// An Data field that defines the uut version \"Tool Version\".
        /// </summary>
        /// <remarks><b>Since</b>: Version 2.1.<br/><b>Revisions</b>: None.</remarks>
        [StringValue("UUTVersionToolVersion")]
        [DisplayValue("The UUT version tool \"Version\".")]
        UUTVersionToolVersion,

        /// <summary>
        /// An Data field that defines the uut version \"Purpose\".
        /// </summary>
        /// <remarks><b>Since</b>: Version 2.0 (Initial Release).<br/><b>Revisions</b>: None.</remarks>
        [StringValue("UUTVersionPurpose")]
        [DisplayValue("The UUT version \"Purpose\".")]
        UUTVersionPurpose,

        /// <summary>
        /// An Data field that defines the uut version \"History\".
        /// </summary>
        /// <remarks><b>Since</b>: Version 2.0 (Initial Release).<br/><b>Revisions</b>: None.</remarks>
        [StringValue("UUTVersionHistory")]
        [DisplayValue("The UUT version \"History\".")]
        UUTVersionHistory,

        #endregion UUT Fields

        #region Item Fields <= Version 2.0 (Initial Release)

        /// <summary>
        /// An Data field that defines the item \"Name\".
        /// </summary>
        /// <remarks><b>Since</b>: Version 2.0 (Initial Release).<br/><b>Revisions</b>: None.</remarks>
        [StringValue("ItemName")]
        [DisplayValue("The item \"Name\".")]
        ItemName = 201,

        /// <summary>
        /// An Data field that defines the item \"Fully Qualified Name\".
        /// </summary>
        /// <remarks><b>Since</b>: Version 2.0 (Initial Release).<br/><b>Revisions</b>: None.</remarks>
        [StringValue("ItemFullyQualifiedName")]
        [DisplayValue("The item \"Fully Qualified Name\".")]
        ItemFullyQualifiedName,

        /// <summary>
        /// An Data field that defines the item \"Context\".
        /// </summary>
        /// <remarks><b>Since</b>: Version 2.0 (Initial Release).<br/><b>Revisions</b>: None.</remarks>
        [StringValue("ItemContext")]
        [DisplayValue("The item \"Context\".")]
        ItemContext,

        /// <summary>
        /// An Data field that defines the item \"Description\".
        /// </summary>
        /// <remarks><b>Since</b>: Version 2.0 (Initial Release).<br/><b>Revisions</b>: None.</remarks>
        [StringValue("ItemDescription")]
        [DisplayValue("The item \"Description\".")]
        ItemDescription,

        /// <summary>
        /// An Data field that defines the item \"FailureRate\".
        /// </summary>
        /// <remarks><b>Since</b>: Version 2.0 (Initial Release).<br/><b>Revisions</b>: None.</remarks>
        [StringValue("ItemFailureRate")]
        [DisplayValue("The item \"Failure Rate\".")]
        ItemFailureRate,

        /// <summary>
        /// An Data field that defines the item \"OverallFailureProb\".
        /// </summary>
        /// <remarks><b>Since</b>: Version 2.0 (Initial Release).<br/><b>Revisions</b>: None.</remarks>
        [StringValue("ItemOverallFailureProb")]
        [DisplayValue("The item overall \"Failure Probability\".")]
        ItemOverallFailureProb,

        /// <summary>
        /// An Data field that defines the item \"IsolatedFailureProb\".
        /// </summary>
        /// <remarks><b>Since</b>: Version 2.0 (Initial Release).<br/><b>Revisions</b>: None.</remarks>
        [StringValue("ItemIsolatedFailureProb")]
        [DisplayValue("The item isolated \"Failure Probability\".")]
        ItemIsolatedFailureProb,

        /// <summary>
        /// An Data field that defines the item \"String Attribute Field Value\".
        /// </summary>
        /// <remarks><b>Since</b>: Version 3.0.<br/><b>Revisions</b>: None.</remarks>
        [StringValue("ItemAttributeValue")]
        [DisplayValue("The item attribute \"String Value\".")]
        ItemAttributeValue = 208,

        #endregion Item Fields

        #region Function Fields <= Version 2.0 (Initial Release)

        /// <summary>
        /// An Data field that defines the function \"Name\".
        /// </summary>
        /// <remarks><b>Since</b>: Version 2.0 (Initial Release).<br/><b>Revisions</b>: None.</remarks>
        [StringValue("FunctionName")]
        [DisplayValue("The function \"Name\".")]
        FunctionName = 300,
        /// <summary>
        /// An Data field that defines the function \"FullyQualifiedName\".
        /// </summary>
        /// <remarks><b>Since</b>: Version 2.0 (Initial Release).<br/><b>Revisions</b>: None.</remarks>
        [StringValue("FunctionFullyQualifiedName")]
        [DisplayValue("The function \"FullyQualifiedName\".")]
        FunctionFullyQualifiedName,

        /// <summary>
        /// An Data field that defines the function \"Context\".
        /// </summary>
        /// <remarks><b>Since</b>: Version 2.0 (Initial Release).<br/><b>Revisions</b>: None.</remarks>
        [StringValue("FunctionContext")]
        [DisplayValue("The function \"Context\".")]
        FunctionContext,

        /// <summary>
        /// An Data field that defines the function \"FailureProb\".
        /// </summary>
        /// <remarks><b>Since</b>: Version 2.0 (Initial Release).<br/><b>Revisions</b>: None.</remarks>
        [StringValue("FunctionFailureProb")]
        [DisplayValue("The function \"Failure Probability\".")]
        FunctionFailureProb,

        /// <summary>
        /// An Data field that defines the function \"String Attribute Field Value\".
        /// </summary>
        /// <remarks><b>Since</b>: Version 3.0.<br/><b>Revisions</b>: None.</remarks>
        [StringValue("FunctionAttribute")]
        [DisplayValue("The function attribute \"String Value\".")]
        FunctionAttribute,

        #endregion Function Fields

        #region Failure Mode Fields <= Version 2.0 (Initial Release)

        /// <summary>
        /// An Data field that defines the failure mode \"Name\".
        /// </summary>
        /// <remarks><b>Since</b>: Version 2.0 (Initial Release).<br/><b>Revisions</b>: None.</remarks>
        [StringValue("FailureModeName")]
        [DisplayValue("The failure mode \"Name\".")]
        FailureModeName = 401,

        /// <summary>
        /// An Data field that defines the failure mode \"FullyQualifiedName\".
        /// </summary>
        /// <remarks><b>Since</b>: Version 2.0 (Initial Release).<br/><b>Revisions</b>: None.</remarks>
        [StringValue("FailureModeFullyQualifiedName")]
        [DisplayValue("The failure mode \"FullyQualifiedName\".")]
        FailureModeFullyQualifiedName,

        /// <summary>
        /// An Data field that defines the failure mode \"Context\".
        /// </summary>
        /// <remarks><b>Since</b>: Version 2.0 (Initial Release).<br/><b>Revisions</b>: None.</remarks>
        [StringValue("FailureModeContext")]
        [DisplayValue("The failure mode \"Context\".")]
        FailureModeContext,

        /// <summary>
        /// An Data field that defines the failure mode \"FailureProb\".
        /// </summary>
        /// <remarks><b>Since</b>: Version 2.0 (Initial Release).<br/><b>Revisions</b>: None.</remarks>
        [StringValue("FailureModeFailureProb")]
        [DisplayValue("The failure mode \"Failure Probability\".")]
        FailureModeFailureProb,

        /// <summary>
        /// An Data field that defines the failure mode \"Adjusted Failure Rate\".
        /// </summary>
        /// <remarks><b>Since</b>: Version 2.0 (Initial Release).<br/><b>Revisions</b>: None.</remarks>
        [StringValue("FailureModeRate")]
        [DisplayValue("The failure mode \"Adjusted Failure Rate\".")]
        FailureModeRate,

        /// <summary>
        /// An Data field that defines the failure mode \"Raw Failure Rate\".
        /// </summary>
        /// <remarks><b>Since</b>: Version 2.0 (Initial Release).<br/><b>Revisions</b>: None.</remarks>
        [StringValue("FailureModeRawRate")]
        [DisplayValue("The failure mode \"Raw Failure Rate\".")]
        FailureModeRawRate,

        /// <summary>
        /// An Data field that defines the failure mode \"EndItemSeverity\".
        /// </summary>
        /// <remarks><b>Since</b>: Version 2.6.<br/><b>Revisions</b>: None.</remarks>
        [StringValue("FailureModeEndItemSeverity")]
        [DisplayValue("The failure mode \"End Item Severity\".")]
        FailureModeEndItemSeverity,

        /// <summary>
        /// An Data field that defines the failure mode \"String Attribute Field Value\".
        /// </summary>
        /// <remarks><b>Since</b>: Version 3.0.<br/><b>Revisions</b>: None.</remarks>
        [StringValue("FailureModeAttribute")]
        [DisplayValue("The failure mode attribute \"String Value\".")]
        FailureModeAttribute,

        #endregion Failure Mode Fields

        #region Test Fields <= Version 2.0 (Initial Release)

        /// <summary>
        /// An Data field that defines the test \"Name\".
        /// </summary>
        /// <remarks><b>Since</b>: Version 2.0 (Initial Release).<br/><b>Revisions</b>: None.</remarks>
        [StringValue("TestName")]
        [DisplayValue("The test \"Name\".")]
        TestName = 501,

        /// <summary>
        /// An Data field that defines the test \"Context\".
        /// </summary>
        /// <remarks><b>Since</b>: Version 2.0 (Initial Release).<br/><b>Revisions</b>: None.</remarks>
        [StringValue("TestContext")]
        [DisplayValue("The test \"Context\".")]
        TestContext,

        /// <summary>
        /// An Data field that defines the test \"Description\".
        /// </summary>
        /// <remarks><b>Since</b>: Version 2.0 (Initial Release).<br/><b>Revisions</b>: None.</remarks>
        [StringValue("TestDescription")]
        [DisplayValue("The test \"Description\".")]
        TestDescription,

        /// <summary>
        /// An Data field that defines the test \"Test Attribute Value\".
        /// </summary>
        /// <remarks><b>Since</b>: Version 2.8.<br/><b>Revisions</b>: None.</remarks>
        [StringValue("TestAttributeValue")]
        [DisplayValue("The test attribute \"String Value\".")]
        TestAttributeValue,

        #endregion Test Fields

        #region Test Group Fields <= Version 2.0 (Initial Release)

        /// <summary>
        /// An Data field that defines the test group \"Name\".
        /// </summary>
        /// <remarks><b>Since</b>: Version 2.0 (Initial Release).<br/><b>Revisions</b>: Version 3.3</remarks>
        [StringValue("TestGroupName")]
        [DisplayValue("The test group \"Name\".")]
        TestGroupName = 601,

        /// <summary>
        /// An Data field that defines the test group \"Description\".
        /// </summary>
        /// <remarks><b>Since</b>: Version 3.3.<br/><b>Revisions</b>: None.</remarks>
        [StringValue("TestGroupDescription")]
        [DisplayValue("The test group \"Description\".")]
        TestGroupDescription,

        /// <summary>
        /// An Data field that defines the test group \"Test Group Attribute Value\".
        /// </summary>
        /// <remarks><b>Since</b>: Version 3.3.
        /// <br/><b>Revisions</b>: None.</remarks>
        [StringValue("TestGroupAttributeValue")]
        [DisplayValue("The test group attribute \"String Value\".")]
        TestGroupAttributeValue,

        #endregion Test Group Fields

        #region Maintenance Procedure Fields <= Version 2.0 (Initial Release)

        /// <summary>
        /// An Data field that defines the maintenance procedure \"Name\".
        /// </summary>
        /// <remarks><b>Since</b>: Version 2.0 (Initial Release).<br/><b>Revisions</b>: None.</remarks>
        [StringValue("MaintenanceProcedureName")]
        [DisplayValue("The fault group \"Name\".")]
        MaintenanceProcedureName = 701,

        /// <summary>
        /// An Data field that defines the maintenance procedure \"Description\".
        /// </summary>
        /// <remarks><b>Since</b>: Version 2.0 (Initial Release).</para><para><b>Revisions</b>: None.</remarks>
        [StringValue("MaintenanceProcedureDescription")]
        [DisplayValue("The fault group \"Description\".")]
        MaintenanceProcedureDescription,

        /// <summary>
        /// An Data field that defines the maintenance procedure \"String Attribute\".
        /// </summary>
        /// <remarks><b>Since</b>: Version 3.0.<br/><b>Revisions</b>: None.</remarks>
        [StringValue("MaintenanceProcedureAttribute")]
        [DisplayValue("The fault group attribute \"String Value\".")]
        MaintenanceProcedureAttribute,

        #endregion Maintenance Procedure Fields

        #region Table Fields

        /// <summary>
        /// A Data field that defines the diagnostic detection test sequence.
        /// </summary>
        /// <remarks><b>Since</b>: Version 3.1.<br/><b>Revisions</b>: None.</remarks>
        [StringValue("DiagnosticSequenceTable")]
        [DisplayValue("The diagnostic s")]
        DiagnosisDetectionTestSequence = 801,

        /// <summary>
        /// A Data field that defines the diagnostic isolation test sequence.
        /// </summary>
        /// <remarks><b>Since</b>: Version 3.1.<br/><b>Revisions</b>: None.</remarks>
        DiagnosisIsolationTestSequence,

        /// <summary>
        /// A Data field that defines the diagnostic repair item group.
        /// </summary>
        /// <remarks><b>Since</b>: Version 3.1.<br/><b>Revisions</b>: None.</remarks>
        DiagnosisFaultGroupRepairItemSequence = 804,

        /// <summary>
        /// A Data field that defines the diagnostic root failures.
        /// </summary>
        /// <remarks><b>Since</b>: Version 6.1.<br/><b>Revisions</b>: None.</remarks>
        DiagnosisFaultGroupRootFailureSequence,

        /// <summary>
        /// A Data field that defines the diagnostic detection test form.
        /// </summary>
        /// <remarks><b>Since</b>: Version 6.1.<br/><b>Revisions</b>: None.</remarks>
        DetectionTestForm=901,

        /// <summary>
        /// A Data field that defines the diagnostic detection tests by category.
        /// </summary>
        /// <remarks><b>Since</b>: Version 6.1.<br/><b>Revisions</b>: None.</remarks>
        DetectionTestFormByCategory,

        /// <summary>
        /// A Data field that defines the diagnostic table of tests.
        /// </summary>
        /// <remarks><b>Since</b>: Version 6.1.<br/><b>Revisions</b>: None.</remarks>
        DetectionTestTable,

        /// <summary>
        /// A Data field that defines the diagnostic table of tests by category.
        /// </summary>
        /// <remarks><b>Since</b>: Version 6.1.<br/><b>Revisions</b>: None.</remarks>
        DetectionTestTableByCatagory,

        #endregion Table Fields

        #region DiagnosticStep Fields <= Version 2.0 (Initial Release)

        /// <summary>
        /// An Data field that defines the diagnostic step \"Name\".
        /// </summary>
        /// <remarks><b>Since</b>: Version 2.0 (Initial Release).<br/><b>Revisions</b>: None.</remarks>
        [StringValue("DiagnosticStepName")]
        [DisplayValue("Unknown")]
        DiagnosticStepName = 1001,

        /// <summary>
        /// An Data field that defines the diagnostic step \"Description\".
        /// </summary>
        /// <remarks><b>Since</b>: Version 2.0 (Initial Release).<br/><b>Revisions</b>: None.</remarks>
        [StringValue("DiagnosticStepDescription")]
        [DisplayValue("Unknown")]
        DiagnosticStepDescription,

        /// <summary>
        /// An Data field that defines the entity associated with the diagnostic step \"Name\".
        /// </summary>
        /// <remarks><b>Since</b>: Version 2.0 (Initial Release).<br/><b>Revisions</b>: None.</remarks>
        [StringValue("DiagnosticStepEntityName")]
        [DisplayValue("Unknown")]
        DiagnosticStepEntityName,

        /// <summary>
        /// An Data field that defines the entity associated with the diagnostic step \"Description\".
        /// </summary>
        /// <remarks><b>Since</b>: Version 2.0 (Initial Release).<br/><b>Revisions</b>: None.</remarks>
        [StringValue("DiagnosticStepEntityDescription")]
        [DisplayValue("Unknown")]
        DiagnosticStepEntityDescription,

        /// <summary>
        /// An Data field that defines the entity applicable field value \"String Attribute Field Value\".
        /// </summary>
        /// <remarks><b>Since</b>: Version 3.0.<br/><b>Revisions</b>: None.</remarks>
        [StringValue("DiagnosticStepEntityAttributeValue")]
        [DisplayValue("Unknown")]
        DiagnosticStepEntityAttributeValue,

        /// <summary>
        /// An Data field that defines the diagnostic step \"Pass Step Name\".
        /// </summary>
        /// <remarks><b>Since</b>: Version 2.0 (Initial Release).<br/><b>Revisions</b>: None.</remarks>
        [StringValue("DiagnosticStepPassStepName")]
        [DisplayValue("Unknown")]
        DiagnosticStepPassStepName,

        /// <summary>
        /// An Data field that defines the diagnostic step \"Fail Step Name\".
        /// </summary>
        /// <remarks><b>Since</b>: Version 2.0 (Initial Release).<br/><b>Revisions</b>: None.</remarks>
        [StringValue("DiagnosticStepFailStepNames")]
        [DisplayValue("Unknown")]
        DiagnosticStepFailStepNames,

        #endregion DiagnosticStep Fields

        #region Test Sequence Fields

        /// <summary>
        /// An Data field that defines the safe to turn on test sequence template.
        /// </summary>
        /// <remarks><b>Since</b>: Version 6.1.<br/><b>Revisions</b>: None.</remarks>
        [StringValue("SafeToTurnOnTestSequenceTemplate")]
        [DisplayValue("Unknown")]
        SafeToTurnOnTestSequenceTemplate=1101,

        /// <summary>
        /// An Data field that defines the performance test sequence template.
        /// </summary>
        /// <remarks><b>Since</b>: Version 6.1.<br/><b>Revisions</b>: None.</remarks>
        [StringValue("PerformanceTestSequenceTemplate")]
        [DisplayValue("Unknown")]
        PerformanceTestSequenceTemplate,

        /// <summary>
        /// An Data field that defines the diagnostic test sequence template.
        /// </summary>
        /// <remarks><b>Since</b>: Version 6.1.<br/><b>Revisions</b>: None.</remarks>
        [StringValue("DiagnosticTestSequenceTemplate")]
        [DisplayValue("Unknown")]
        DiagnosticTestSequenceTemplate,

       /// <summary>
        /// An Data field that defines the safe to turn on test sequence table.
        /// </summary>
        /// <remarks><b>Since</b>: Version 6.1.<br/><b>Revisions</b>: None.</remarks>
        [StringValue("SafeToTurnOnTestSequenceTable")]
        [DisplayValue("Unknown")]
        SafeToTurnOnTestSequenceTable,

        /// <summary>
        /// An Data field that defines the performance test sequence table.
        /// </summary>
        /// <remarks><b>Since</b>: Version 6.1.<br/><b>Revisions</b>: None.</remarks>
        [StringValue("PerformanceTestSequenceTable")]
        [DisplayValue("Unknown")]
        PerformanceTestSequenceTable,

        /// <summary>
        /// An Data field that defines the diagnostic test sequence table.
        /// </summary>
        /// <remarks><b>Since</b>: Version 6.1.<br/><b>Revisions</b>: None.</remarks>
        [StringValue("DiagnosticTestSequenceTable")]
        [DisplayValue("Unknown")]
        DiagnosticTestSequenceTable,

        #endregion

        #region DiagnosticDesignView Charts

        /// <summary>
        /// An Data field that defines the diagnostic design view design colors.
        /// </summary>
        /// <remarks><b>Since</b>: Version 6.1.<br/><b>Revisions</b>: None.</remarks>
        [StringValue("DiagnosticDesignViewDesignColors")]
        [DisplayValue("Unknown")]
        DiagnosticDesignViewDesignColors = 1201,

        /// <summary>
        /// An Data field that defines the diagnostic design view test coverage.
        /// </summary>
        /// <remarks><b>Since</b>: Version 6.1.<br/><b>Revisions</b>: None.</remarks>
        [StringValue("DiagnosticDesignViewTestCoverage")]
        [DisplayValue("Unknown")]
        DiagnosticDesignViewTestCoverage,

        /// <summary>
        /// An Data field that defines the diagnostic design view diagnostic status.
        /// </summary>
        /// <remarks><b>Since</b>: Version 6.1.<br/><b>Revisions</b>: None.</remarks>
        [StringValue("DiagnosticDesignViewDiagnosticStatus")]
        [DisplayValue("Unknown")]
        DiagnosticDesignViewDiagnosticStatus,

        #endregion

        #region DiagnosticImageView Charts

        /// <summary>
        /// An Data field that defines the diagnostic image view showing design color \"Image\".
        /// </summary>
        /// <remarks><b>Since</b>: Version 6.1.<br/><b>Revisions</b>: None.</remarks>
        [StringValue("DiagnosticImageViewDesignColors")]
        [DisplayValue("Unknown")]
        DiagnosticImageViewDesignColors = 1301,

        /// <summary>
        /// An Data field that defines the diagnostic image view showing design color with messages \"Image\".
        /// </summary>
        /// <remarks><b>Since</b>: Version 6.1.<br/><b>Revisions</b>: None.</remarks>
        [StringValue("DiagnosticImageViewDesignColorsWithMessages")]
        [DisplayValue("Unknown")]
        DiagnosticImageViewDesignColorsWithMessages,

        /// <summary>
        /// An Data field that defines the diagnostic image view showing test coverage \"Image\".
        /// </summary>
        /// <remarks><b>Since</b>: Version 6.1.<br/><b>Revisions</b>: None.</remarks>
        [StringValue("DiagnosticImageViewTestCoverage")]
        [DisplayValue("Unknown")]
        DiagnosticImageViewTestCoverage,

        /// <summary>
        /// An Data field that defines the diagnostic image view showing test coverage with messages \"Image\".
        /// </summary>
        /// <remarks><b>Since</b>: Version 6.1.<br/><b>Revisions</b>: None.</remarks>
        [StringValue("DiagnosticImageViewTestCoverageWithMessages")]
        [DisplayValue("Diagnostic ImageView displaying test coverage with messages")]
        DiagnosticImageViewTestCoverageWithMessages,

        /// <summary>
        /// An Data field that defines the diagnostic image view showing DiagnosticStatus image view.
        /// </summary>
        /// <remarks><b>Since</b>: Version 6.1.<br/><b>Revisions</b>: None.</remarks>
        [StringValue("DiagnosticImageViewDiagnosticStatus")]
        [DisplayValue("Diagnostic ImageView displaying diagnostic status")]
        DiagnosticImageViewDiagnosticStatus,

        /// <summary>
        /// An Data field that defines the diagnostic image view showing DiagnosticStatus with messages.
        /// </summary>
        /// <remarks><b>Since</b>: Version 6.1.<br/><b>Revisions</b>: None.</remarks>
        [StringValue("DiagnosticImageViewDiagnosticStatusWithMessages")]
        [DisplayValue("Diagnostic ImageView displaying diagnostic status with messages")]
        DiagnosticImageViewDiagnosticStatusWithMessages,

        #endregion

        #endregion
    }
}
