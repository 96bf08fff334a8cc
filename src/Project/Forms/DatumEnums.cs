/*
 * Defines DatumStatus, a load-state enum with alias names, and DatumType, the kinds of project
 * data each paired with a StringValue caption. Aliases repeat their target's caption, so short and
 * long names map to the same value and text.
 */
using EVRALIX.Enums;

namespace EVRALIX.Project.Forms
{
    /// <summary>
    /// Done and Valid both equal Complete (2), and None equals Pending (0), so an unset status
    /// reads as Pending.
    /// </summary>
    public enum DatumStatus : int
    {
        Pending = 0,
        Loading = 1,
        Complete = 2,
        Done = Complete,
        None = Pending,
        Valid = Complete,
    }

    /// <summary>
    /// Primary values run from 0 to 17. The members on the later lines are aliases of those values.
    /// </summary>
    public enum DatumType : int
    {
        [StringValue("Design Data")]
        DesignData = 0,
        [StringValue("Design Comments")]
        DesignComments = 1,
        [StringValue("Color Labels")]
        ColorLabels = 2,
        [StringValue("Items")]
        Items = 3,
        [StringValue("I/O Flags")]
        IOObjects = 4,
        [StringValue("Annotations")]
        Annotations = 5,
        [StringValue("Functions")]
        Functions = 6,
        [StringValue("Failure Modes")]
        FailureModes = 7,
        [StringValue("Nets")]
        Nets = 8,
        [StringValue("Symbols")]
        Symbols = 9,
        [StringValue("Maintenance Data")]
        MaintenanceData = 10,
        [StringValue("Maintenance Procedures")]
        MaintenanceProcedures = 11,
        [StringValue("Test Data")]
        TestData = 12,
        [StringValue("Test Procedures")]
        TestProcedures = 13,
        /// <summary>
        /// The caption "Test Definitions" differs from the member name Tests.
        /// </summary>
        [StringValue("Test Definitions")]
        Tests = 14,
        [StringValue("Test Groups")]
        TestGroups = 15,
        [StringValue("Diagnostic Data")]
        DiagnosticData = 16,
        [StringValue("Diagnostic Steps")]
        DiagnosticSteps = 17,
        [StringValue("Design Data")] Design = DesignData,
        [StringValue("Design Comments")] Comments = DesignComments,
        [StringValue("I/O Flags")] IOs = IOObjects,
        [StringValue("Annotations")] Annos = Annotations,
        [StringValue("Maintenance Data")] Maintenance = MaintenanceData,
        [StringValue("Maintenance Procedures")] MaintProcs = MaintenanceProcedures,
        [StringValue("Test Procedures")] TestProcs = TestProcedures,
        [StringValue("Diagnostic Data")] Diagnostic = DiagnosticData,
        /// <summary>
        /// Networks is DiagnosticSteps (17) and shares its "Diagnostic Steps" caption.
        /// </summary>
        [StringValue("Diagnostic Steps")] Networks = DiagnosticSteps,
    }
}
