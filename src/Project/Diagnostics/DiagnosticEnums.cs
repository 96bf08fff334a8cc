/*
 * Defines diagnostic enums for detection approach, procedure and sequence kinds, session modes,
 * execution types, next steps, levels and item status. Many members after the attributed ones are
 * listed without values, so C# numbers them on from the previous member. Several enums also hold
 * aliases that share an earlier value and repeat its StringValue.
 */
using EVRALIX.Enums;

namespace EVRALIX.Project.Diagnostics
{
    public enum DetectionApproach : byte
    {
        [StringValue("Sequence")]
        Sequence = 0,
        [StringValue("Independent")]
        Independent = 1,
        [StringValue("Separate")]
        Separate = 2,
        [StringValue("Omitted")]
        Omitted = 3,
        /// <summary>
        /// These take implicit values continuing from Omitted (3): DetectionTest is 4 and STU is 9.
        /// They carry no StringValue.
        /// </summary>
        DetectionTest, Parallel, ReferToInstructions, Sequential, Test, STU
    }

    public enum DiagProcType : byte
    {
        [StringValue("FaultTree")]
        FaultTree = 0,
        [StringValue("Dynamic")]
        Dynamic = 1,
        /// <summary>
        /// Functional is 2 and Unknown is 3, following Dynamic.
        /// </summary>
        Functional, Unknown
    }

    public enum DiagSeqState : byte
    {
        [StringValue("TestStatic")]
        TestStatic = 0,
        [StringValue("TestPass")]
        TestPass = 1,
        [StringValue("TestFail")]
        TestFail = 2,
        [StringValue("TestInProgress")]
        TestInProgress = 3,
        [StringValue("FaultGroupStatic")]
        FaultGroupStatic = 4,
        [StringValue("FaultGroupSelected")]
        FaultGroupSelected = 5,
        [StringValue("EndStatic")]
        EndStatic = 6,
        [StringValue("EndSelected")]
        EndSelected = 7,
        /// <summary>
        /// Numbering continues from EndSelected (7): Unknown is 8, None 9, up to
        /// DiagnosticProcedureStep 19. The next line carries on from PassPath 20 to ADDED 31, well
        /// within the byte range.
        /// </summary>
        Unknown, None, Default, Selected, Highlighted, Executed, Success, Failed, Directive, Unexecuted, IsolationSuccess, DiagnosticProcedureStep,
        PassPath, FailPath, CurrentTest, CurrentFaultGroup, CurrentEnd, FaultGroup, End, PASS, FAIL, CURRENT, CUT, ADDED
    }

    public enum DiagSeqType : byte
    {
        [StringValue("Test")]
        Test = 0,
        [StringValue("FaultGroup")]
        FaultGroup = 1,
        [StringValue("End")]
        End = 2,
        /// <summary>
        /// Unknown is 3, following End.
        /// </summary>
        Unknown
    }

    public enum DiagnosticMode : byte
    {
        [DisplayValue("None")]
        None = 0,
        [DisplayValue("Session")]
        Session = 1,
        [DisplayValue("Monitor")]
        Monitor = 2,
        /// <summary>
        /// MonitorTestMode is 3 and has no DisplayValue.
        /// </summary>
        MonitorTestMode
    }

    public enum ExecutionType : byte
    {
        [StringValue("Test")]
        Test = 0,
        [StringValue("DiagnosticProcedure")]
        DiagnosticProcedure = 1,
        [StringValue("MaintenanceProcedure")]
        MaintenanceProcedure = 2,
        [StringValue("End")]
        End = 3,
        /// <summary>
        /// These continue from End (3): FAILURE_RESOLUTION is 4, Unknown 7 and Init 10.
        /// </summary>
        FAILURE_RESOLUTION, RECOMMENDED_ACTION, Scenario, Unknown, Step, Measure, Init,
        /// <summary>
        /// Aliases of DiagnosticProcedure (1) and Test (0) with matching StringValue text.
        /// </summary>
        [StringValue("DiagnosticProcedure")] PROCEDURE_CALL = DiagnosticProcedure, [StringValue("Test")] TEST_EXEC = Test,
        [StringValue("Test")] Testing = Test, [StringValue("DiagnosticProcedure")] Procedure = DiagnosticProcedure, [StringValue("DiagnosticProcedure")] diagnosticprocedure = DiagnosticProcedure,
        [StringValue("MaintenanceProcedure")] Maintenance = MaintenanceProcedure, [StringValue("MaintenanceProcedure")] maintenanceprocedure = MaintenanceProcedure, [StringValue("MaintenanceProcedure")] SpecialProcedure = MaintenanceProcedure,
        /// <summary>
        /// RTU is set to Init + 1 (11) explicitly. Left implicit, it would follow SpecialProcedure
        /// (2) and become 3, colliding with End. LTP, Pass and Fail then take 12 to 14, and
        /// Isolation is an alias of MaintenanceProcedure (2).
        /// </summary>
        RTU = Init + 1, LTP, Pass, Fail, [StringValue("MaintenanceProcedure")] Isolation = MaintenanceProcedure
    }

    internal enum GuidedSessionState : byte
    {
        Idle = 0,
        Started = 1,
        Paused = 2,
        Resumed = 3,
        Finished = 4,
    }

    /// <summary>
    /// Internal pairing of a suspect id with the design item object it refers to.
    /// </summary>
    internal interface IHRepairItem
    {
        int SuspectID { get; set; }
        EVRALIX.Project.Design.IItemObject ItemObject { get; set; }
    }

    public enum InputType : byte
    {
        [StringValue("Unknown")]
        Unknown = 0,
        [StringValue("Internal")]
        Internal = 1,
        [StringValue("External")]
        External = 2,
        /// <summary>
        /// Collection is 3, following External, and has no StringValue.
        /// </summary>
        Collection
    }

    public enum NextStepType : byte
    {
        [StringValue("TestPassed")]
        TestPassed = 0,
        [StringValue("TestFailed")]
        TestFailed = 1,
        /// <summary>
        /// Continuing from TestFailed (1): BASE_COVERAGE is 2, through Continue at 9.
        /// </summary>
        BASE_COVERAGE, IfFail, OUTCOME, Reloop, CompletePass, Test, FaultGroup, Continue,
        /// <summary>
        /// Fail and Failure are aliases of TestFailed (1), and Pass of TestPassed (0).
        /// </summary>
        [StringValue("TestFailed")] Fail = TestFailed, [StringValue("TestFailed")] Failure = TestFailed, [StringValue("TestPassed")] Pass = TestPassed
    }

    /// <summary>
    /// Numbering starts at 1, so default(ProcedureLevel), 0, is not a named member. Level1, TSF and
    /// RootCauseFailure take 3, 4 and 5.
    /// </summary>
    public enum ProcedureLevel : byte
    {
        [StringValue("Primary")]
        Primary = 1,
        [StringValue("Secondary")]
        Secondary = 2,
        Level1, TSF, RootCauseFailure
    }

    public enum Status : byte
    {
        [StringValue("Unknown")]
        Unknown = 0,
        [StringValue("Good")]
        Good = 1,
        [StringValue("PartiallyGood")]
        PartiallyGood = 2,
        [StringValue("PrimarySuspect")]
        PrimarySuspect = 3,
        [StringValue("SecondarySuspect")]
        SecondarySuspect = 4,
        [StringValue("Isolated")]
        Isolated = 5,
        [StringValue("IsolatedWithin")]
        IsolatedWithin = 6,
        [StringValue("ExpicitSuspect")]
        ExplicitSuspect = 7,
        [StringValue("IsolatedCollapsed")]
        IsolatedCollapsed = 8,
        [StringValue("FullyPrognosed")]
        FullyPrognosed = 9,
        [StringValue("PartlyPrognosed")]
        PartlyPrognosed = 10,
        /// <summary>
        /// WaitForSolve is 11, following PartlyPrognosed, and has no StringValue.
        /// </summary>
        WaitForSolve
    }

    public enum StatusMethod : byte
    {
        [StringValue("Cumulative")]
        Cumulative = 0,
        [StringValue("Delta")]
        Delta = 1,
        [StringValue("Unspecified")]
        Unspecified = 2,
        /// <summary>
        /// None is 3 and StatusByItem is 4, following Unspecified.
        /// </summary>
        None, StatusByItem
    }
}
