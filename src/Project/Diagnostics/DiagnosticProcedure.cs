/*
 * Holds one diagnostic procedure: a set of diagnostic steps (tests, maintenance actions and calls
 * to other procedures) plus its detection chain, scope, repair items, statistics and parameters.
 * It can be loaded from a binary project stream or from an XML import. Both load paths finish in
 * ReadPostProcessing, which walks pass links from the start step to collect the detection chain
 * and, for the parallel approach, builds a synthetic start step. SetStepReferencesAndProbability
 * then links each step to its tests and neighbours and rolls probabilities up from the leaves.
 * FillTestEquivalents and FillRootFailureEquivalents group related steps, borrowing each step's
 * InTree flag as a visited mark, and XML import depends on the static DiagProcIDs.ProcIDs set by
 * the DiagnosticStrategyID node.
 */
using EVRALIX.Collections;
using EVRALIX.DataConverters.DASH;
using EVRALIX.Project.Exceptions;
using EVRALIX.Project.Forms;
using EVRALIX.Project.IDs;
using EVRALIX.Project.Maintenance;
using EVRALIX.Project.Scripting;
using EVRALIX.Project.Types;
using EVRALIX.Serialization;
using EVRALIX.Workbench;
using EVRALIX.Xml;
using System;
using System.Collections.Generic;

namespace EVRALIX.Project.Diagnostics
{
    public class DiagnosticProcedure : ITroubleshootingProcedure, IDSISerializer, IXmlReader, IXmlReaderPreProcess, IXmlReaderPostProcessing
    {
        /// <summary>
        /// Version stamp written at the head of every binary record; it equals the highest version
        /// gate checked in Read, so records written here carry every optional field.
        /// </summary>
        private static readonly short FILEVER = 373;
        internal const string XML_NODE_AID = "AID", XML_NODE_TITLE = "Title", XML_NODE_DESCRIPTION = "Description",
            XML_NODE_EXECUTION = "Execution", XML_NODE_MAINT_EXECUTION = "MaintExecution",
            XML_NODE_DPROC_EXECUTION = "DProcExecution", XML_NODE_ITEM_STATUS_DATA = "ItemStatusData";
        private EVRALIX.Project.Tests.Test _test;
        #region New Data

        public DiagProcType ProcedureType { get; set; }
        public DiagMLVersion Version { get; set; }
        public DetectionApproach DetectionApproach { get; set; }

        public DiagnosticStepCollection DetectionSteps { get; set; }
        public DiagnosticStepCollection TestSortedDetection { get; set; }

        public List<IndependentProcedure> IndependentDiagnosis { get; set; }

        public SortedIntList RepairItems { get; set; }
        public Scope Scope { get; set; }

        public List<ProcedureOutcome> Outcomes { get; set; }
        public List<DiagnosticStatistic> Statistics { get; private set; }

        /// <summary>
        /// Picks a failure rate in three tiers. With a scope it uses the scope's in-scope rate.
        /// Without one it uses the design's full aggregate rate, but a full rate of exactly 0.0
        /// counts as unset and falls back to the design's plain AggregateFailRate.
        /// </summary>
        public double AggregateFailRate_InScope
        {
            // Without a scope this dereferences ParentStrategy.Design, so the procedure must
            // already be attached to a strategy that has a design.
            get
            {
                if (Scope != null)
                    return Scope.AggregateFailRate_InScope;
                if (ParentStrategy.Design.AggregateFailRate_Full == 0.0)
                    return ParentStrategy.Design.AggregateFailRate;
                return ParentStrategy.Design.AggregateFailRate_Full;
            }
        }

        /// <summary>
        /// Scope Name for the Script
        /// </summary>
        public string ScopeName => (Scope != null) ? Scope.Name : "All Systems";

        /// <summary>
        /// Preferred Detection Test.
        /// </summary>
        public int DetectionTest_ID
        {
            get; set;
        }

        /// <summary>
        /// TSF, CSF, or PSF.
        /// </summary>
        public override ProcedureLevel Level { get; set; }

        /// <summary>
        /// A container to pass variable values to another procedure
        /// </summary>
        public virtual List<Parameter> Parameters { get; set; }

        /// <summary>
        /// List of Tests used by this Procedure
        /// </summary>
        public List<EVRALIX.Project.Tests.Test> UsedTests { get; set; }

        public EVRALIX.Project.Maintenance.FaultGroupCollection FaultGroups
        {
            get;
            internal set;
        }
        public EquivalentStepsCollection EquivalentSteps
        {
            get;
            internal set;
        }

        /// <summary>
        /// This tests is the start of the Procedure.  Proceduers always Start on the detection test
        /// but as Pruning occurs, the Test ID becomes different.
        /// </summary>
        public EVRALIX.Project.Tests.Test Test
        {
            get
            {
                return _test;
            }
            // Keeps TestID in step with the referenced test: it becomes the test's ID, or -1 when
            // the test is cleared.
            internal set
            {
                // Assigning the same reference again leaves TestID untouched, even if TestID was
                // changed directly in the meantime.
                if (_test == value)
                    return;
                _test = value;
                if (_test != null)
                    TestID = _test.ID;
                else
                    TestID = -1;

            }
        }
        /// <summary>
        /// Read and the Test setter can both set this, so after a binary load it holds the stored
        /// value rather than being derived from Test.
        /// </summary>
        public override int TestID
        {
            get;
            internal set;
        }
        #endregion

        public bool IsBuilt
        {
            get; set;
        }

        /// <summary>
        /// Is this an independent diagnosis where test proceuedres can be used in Parallel
        /// if the results of one effect another prune the procedures that where being used
        /// in parallel.
        /// </summary>
        public bool IsIndependentProcedures
        {
            get;
            private set;
        }

        /// <summary>
        /// Collects the steps whose execution calls another diagnostic procedure. Both Read and XML
        /// Import fill it alongside DiagnosticSteps.
        /// </summary>
        internal List<AbstractStep> ProcedureSteps = new List<AbstractStep>();

        /// <summary>
        /// The parameterless form gives an empty procedure for the binary and XML readers to fill.
        /// </summary>
        public DiagnosticProcedure()
        {
            InitializeProcedure();
        }
        /// <summary>
        /// Creates a New Custom Procedure.
        /// </summary>
        public DiagnosticProcedure(string procedureName, string procedureDescription)
        {

            InitializeProcedure();
            DiagnosticStep startNode = new DiagnosticStep(this.StartDiagnosticStep_ID, procedureName, procedureDescription);
            TestSortedDetection.Add(startNode);
            startNode.SetExecution(new MaintenanceProcedureExecution(StartDiagnosticStep_ID));
            DiagnosticSteps.Add(startNode);

        }

        /// <summary>
        /// Resets every field to its default, so it must run before any reader or the custom
        /// constructor fills the procedure. Setting Test to null already sets TestID to -1 through
        /// the setter. The Sequential approach keeps IsIndependentProcedures false.
        /// </summary>
        public void InitializeProcedure()
        {
            ID = 0;
            Name = "";
            Description = "";
            Outcomes = new List<ProcedureOutcome>();
            Scope = null;
            IndepedentStartStep = null;
            Parameters = new List<Parameter>();
            Level = ProcedureLevel.TSF;
            Test = null;
            Version = null;
            DetectionApproach = DetectionApproach.Sequential;
            // TestSortedDetection is built as a hybrid indexed container, while DetectionSteps and
            // DiagnosticSteps use the default collection type.
            TestSortedDetection = new DiagnosticStepCollection(DiagnosticStepCollection.StepCollectionType.HybridIndexedContainer);
            RepairItems = new SortedIntList();
            TestID = -1;
            ProcedureType = DiagProcType.Functional;
            Statistics = new List<DiagnosticStatistic>();
            IndependentDiagnosis = new List<IndependentProcedure>();
            this.Scripts = new ScriptedObjectObjectScriptCollection();
            this.DetectionTest_ID = 0;
            UsedTests = new List<EVRALIX.Project.Tests.Test>();
            IsBuilt = false;
            IsIndependentProcedures = false;
            StartDiagnosticStep_ID = 0;
            FaultGroups = new EVRALIX.Project.Maintenance.FaultGroupCollection();
            EquivalentSteps = new EquivalentStepsCollection();
            DetectionSteps = new DiagnosticStepCollection();
            DiagnosticSteps = new DiagnosticStepCollection();
        }

        /// <summary>
        /// Builds one fault group per set of maintenance steps that share the same roots, and
        /// records each step's group on the step. FaultGroups is cleared first, so each call
        /// rebuilds the groups from scratch.
        /// </summary>
        internal void FillRootFailureEquivalents(WorkbenchDiagnostic diagnostic)
        {
            FaultGroups.Clear();
            EquivalentIDsCollection RootFailureModeEquivelants = new EquivalentIDsCollection();
            EquivalentIDsCollection RootFunctionEquivelants = new EquivalentIDsCollection();
            // Lets first find all of the Root Failure steps and add them to the 
            // Equivalency Buckets based on their Root Failure Mode and Root Function
            foreach (var x in this.DiagnosticSteps)
            {
                var step = (DiagnosticStep)x;
                var exeType = step.Execution.ExecutionKind;
                if (exeType != ExecutionType.MaintenanceProcedure)
                {
                    continue;
                }
                var mpe = step.Execution as MaintenanceProcedureExecution;

                foreach (var roFmID in mpe.RootFailureMode_IDs)
                {
                    RootFailureModeEquivelants.AddStep(roFmID, step);
                }
                foreach (var roFnID in mpe.RootFunction_IDs)
                {
                    RootFunctionEquivelants.AddStep(roFnID, step);
                }


            }

            // InTree now means "already placed in a fault group". It is reset only on maintenance
            // steps, and the loop below skips every other kind anyway.
            foreach (DiagnosticStep step in this.DiagnosticSteps)
            {
                if (step.Execution.ExecutionKind == ExecutionType.MaintenanceProcedure)
                {
                    step.InTree = false;
                }
            }
            // Second pass: the first ungrouped maintenance step met opens a new group. Later steps
            // join it only after they pass HasSameRootsAs.
            foreach (var x in this.DiagnosticSteps)
            {
                var step = (DiagnosticStep)x;
                if (step.InTree)
                    continue;
                var exeType = step.Execution.ExecutionKind;
                if (exeType != ExecutionType.MaintenanceProcedure)
                    continue;

                EVRALIX.Project.Maintenance.FaultGroupLocation fgl = new EVRALIX.Project.Maintenance.FaultGroupLocation(this.ParentStrategy, this, step);
                EVRALIX.Project.Maintenance.FaultGroup faultGroup = this.FaultGroups.AddFaultGroup(fgl, diagnostic);
                step.SetFaultGroup(faultGroup);
                step.InTree = true;
                var mpe = step.Execution as MaintenanceProcedureExecution;

                // Candidates come from the bucket of the step's first root failure mode. A step
                // with no failure modes uses its first root function instead, and a step with
                // neither stays alone in its group.
                List<DiagnosticStep> steps = null;
                if (mpe.RootFailureMode_IDs.Count > 0)
                {
                    steps = RootFailureModeEquivelants.FindByID(mpe.RootFailureMode_IDs[0]).EquivalentSteps;
                }
                else if (mpe.RootFunction_IDs.Count > 0)
                {
                    steps = RootFunctionEquivelants.FindByID(mpe.RootFunction_IDs[0]).EquivalentSteps;
                }

                if (steps != null)
                {
                    foreach (var y in steps)
                    {
                        DiagnosticStep dStep = y;
                        if (dStep.InTree)
                        {
                            continue;
                        }
                        if (dStep == step)
                        {
                            continue;
                        }
                        // Sharing a bucket is not enough to join a group. For example, steps with
                        // failure modes {5} and {5,8} share bucket 5, but they join only if
                        // HasSameRootsAs says their roots match.
                        if (((MaintenanceProcedureExecution)dStep.Execution).HasSameRootsAs(mpe))
                        {
                            faultGroup.Locations.Add(new EVRALIX.Project.Maintenance.FaultGroupLocation(this.ParentStrategy, this, dStep));
                            dStep.SetFaultGroup(faultGroup);
                            dStep.InTree = true;

                        }
                    }
                }
            }
        }

        /// <summary>
        /// Groups test steps that run the same TestID into shared EquivalentSteps entries and
        /// points each step at its entry. For example, steps A, B and C running tests 7, 7 and 9
        /// give the groups {A,B} and {C}.
        /// </summary>
        internal void FillTestEquivalents(WorkbenchDiagnostic diagnostic)
        {
            EquivalentIDsCollection testEquivelants = new EquivalentIDsCollection();
            foreach (DiagnosticStep step in this.DiagnosticSteps)
            {

                var exeType = step.Execution.ExecutionKind;
                if (exeType == ExecutionType.Test)
                {
                    testEquivelants.AddStep(step.Execution.TestID, step);
                }
            }
            // Here InTree is reset on every step, because it serves as the "already grouped" mark
            // for the loop below.
            foreach (DiagnosticStep step in this.DiagnosticSteps)
            {
                step.InTree = false;
            }
            foreach (DiagnosticStep step in this.DiagnosticSteps)
            {
                if (step.InTree)
                    continue;


                var exeType = step.Execution.ExecutionKind;
                // Non-test steps are marked too, so they are passed over at once and never start a
                // group.
                step.InTree = true;
                if (exeType != ExecutionType.Test)
                    continue;

                EquivalentSteps eStep = this.EquivalentSteps.AddStep(step, diagnostic);
                step.EquivalentSteps = eStep;


                // Every other step with the same TestID joins this entry and is marked, so the
                // outer loop will not open a second group for it.
                foreach (var x in testEquivelants.FindByID(step.Execution.TestID).EquivalentSteps)
                {
                    DiagnosticStep dStep = x;
                    if (dStep == step) continue;
                    eStep.VerifyAndAdd(dStep);
                    dStep.EquivalentSteps = eStep;
                    dStep.InTree = true;
                }
            }
        }

        /// <summary>
        /// The base class is disposed first in every case. Child procedures, steps and collections
        /// are released only when disposing is true, that is, on an explicit Dispose rather than a
        /// finalizer.
        /// </summary>
        public override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
            if (!disposing)
                return;

            foreach (IndependentProcedure ip in IndependentDiagnosis)
                ip.Dispose();
            IndependentDiagnosis.Clear();

            foreach (DiagnosticStep step in DiagnosticSteps)
            {
                step.Dispose();

            }
            DiagnosticSteps.Clear();
            DetectionSteps.Clear();
            FaultGroups.Clear();
            TestSortedDetection.Clear();
            // EquivalentSteps is trimmed rather than cleared, unlike the other collections here.
            this.EquivalentSteps.Trim();
            Scripts.Clear();
        }

        #region Read Opperations

        /// <summary>
        /// Reads fields in the same order that Write emits them. Fields added in later formats are
        /// read only when reader.FileVersion is at least the version that introduced them. Older
        /// records keep the defaults from InitializeProcedure, such as Level TSF and TestID -1.
        /// </summary>
        public void Read(ProjectReader reader)
        {
            Int32 StepCount;
            short fileVersion = reader.FileVersion;
            ID = reader.ReadInt32();
            ProcedureType = (DiagProcType)reader.ReadByte();
            Name = reader.ReadString();
            Description = reader.ReadString();
            Version = reader.ReadObject<DiagMLVersion>();
            StartDiagnosticStep_ID = reader.ReadInt32();

            Int32 index = 0;
            StepCount = reader.ReadInt32();

            for (; index < StepCount; index++)
            {
                // Each step goes into DiagnosticSteps. Steps that call another diagnostic
                // procedure are also recorded in ProcedureSteps.
                DiagnosticStep nStep = reader.ReadObject<DiagnosticStep>();

                if ((nStep.Execution != null) && (nStep.Execution.ExecutionKind == ExecutionType.DiagnosticProcedure))
                    ProcedureSteps.Add(nStep);
                DiagnosticSteps.Add(nStep);

            }
            RepairItems = ProjectData.ReadIDCollection(reader);
            Scope = reader.ReadObject<Scope>();
            Statistics = reader.ReadList<DiagnosticStatistic>();

            // Only records of version 361 or later store the approach, so IsIndependentProcedures
            // is derived from it here. In older records it keeps its default of false.
            if (fileVersion >= 361)
            {
                this.DetectionApproach = (DetectionApproach)reader.ReadByte();
                IsIndependentProcedures = this.DetectionApproach == DetectionApproach.Parallel;
            }
            if (fileVersion >= 363)
                DetectionTest_ID = reader.ReadInt32();
            if (fileVersion >= 52)
            {
                Level = (ProcedureLevel)reader.ReadByte();
            }
            if (fileVersion >= 221)
            {
                Parameters = reader.ReadList<Parameter>();
            }
            if (fileVersion >= 373)
            {
                TestID = reader.ReadInt32();
            }
            // Detection chain discovery needs every step to be present, so it runs only after all
            // fields are read.
            ReadPostProcessing();

        }

        /// <summary>
        /// Emits the version stamp followed by every field, including all those that Read gates by
        /// version, in exactly the order Read expects. Any change here needs a matching change in
        /// Read.
        /// </summary>
        public int Write(ProjectWriter writer)
        {
            Int32 siz = 0;
            writer.Write(FILEVER);  //ushort - 2 bytes

            writer.Write(ID);   //4 bytes
            writer.Write((byte)ProcedureType);
            siz += writer.Write(Name);  //6 bytes + length 
            siz += writer.Write(Description); //6 bytes + length
            siz += writer.Write(Version);
            writer.Write(StartDiagnosticStep_ID); // 4 bytes
            siz += writer.WriteList(DiagnosticSteps.GetDiagnosticSteps());
            siz += ProjectData.WriteIDCollection(writer, RepairItems);
            siz += writer.Write(Scope);
            siz += writer.WriteList(Statistics);
            writer.Write((byte)this.DetectionApproach);
            writer.Write(DetectionTest_ID);
            writer.Write((byte)Level); //1 byte 
            siz += writer.WriteList(Parameters);
            writer.Write(TestID);

            // The result is 1 plus the sizes returned by the string, version, list, scope and
            // repair-item writes. The fixed-width ID, byte and integer writes add nothing to it.
            return 1 + siz;
        }

        /// <summary>
        /// Binary lower-bound search, which assumes RepairItems is in ascending order. For items
        /// [3,8,12] and a repairID of 8: mid 1 gives 8 &gt;= 8, so imax becomes 1. Mid 0 gives 3
        /// &lt; 8, so imin becomes 1. Item[1] == 8, so the result is true. For 20, imin ends at 3,
        /// which equals Count, so the result is false.
        /// </summary>
        public bool HasRepairItem(int repairID)
        {

            int imin = 0;
            int imax = RepairItems.Count;
            while (imin < imax)
            {
                int imid = imin + (imax - imin) / 2;
                if (RepairItems[imid] >= repairID)
                    imax = imid;
                else
                    imin = imid + 1;
            }
            if (imin < RepairItems.Count)
                if (RepairItems[imin] == repairID)
                    return true;
            return false;
        }

        /// <summary>
        /// Shows the name, or the description if the name is blank, followed by the step count in
        /// parentheses, for example "Pump check (12)".
        /// </summary>
        public override string ToString()
        {
            if (Name.Trim().Length > 0)
                return Name + " (" + this.DiagnosticSteps.Count + ")";
            return Description + " (" + this.DiagnosticSteps.Count + ")";
        }
        #endregion

        #region IXmlReaderPreProcess Members
        /// <summary>
        /// The parent strategy is set only when the reader's parent is a DiagnosticStrategy. The
        /// Step branch of Import later relies on ParentStrategy being set.
        /// </summary>
        void IXmlReaderPreProcess.InitializeReader(MlReader reader)
        {
            if (reader.Parent is DiagnosticStrategy)
                this.ParentStrategy = (DiagnosticStrategy)reader.Parent;

        }

        #endregion

        #region IXmlReader Members

        /// <summary>
        /// Handles one child node of the procedure element. It returns false for unknown node
        /// names, so the caller can deal with them, and also returns false when the load dialog's
        /// worker has a cancellation pending.
        /// </summary>
        bool IXmlReader.Import(MlReader reader, string NodeName)
        {

            if ((ProjectData.loadDialog != null) && ProjectData.loadDialog.worker.CancellationPending)
                return false;

            if (NodeName == "DiagnosticStrategyID")
            {
                // Maps the strategy's text ID to an integer and publishes this procedure's step ID
                // table through the static DiagProcIDs.ProcIDs. StartStepID and Step nodes need
                // this table, so this node must come before them in the document.
                ID = DiagStratIDs.StratIDs.GetIntID(reader.ReadString(NodeName));
                DiagProcIDs.ProcIDs = DiagStratIDs.StratIDs.FindProcedureByID(this.ID);
            }
            else if (NodeName == "Type")
                ProcedureType = DiagProcTypeClass.ParseProcedureType(reader.ReadString(NodeName));
            else if (NodeName == "Name")
                Name = reader.ReadString(NodeName);
            else if (NodeName == "Description")
                Description = reader.ReadDescriptionString(NodeName);
            else if (NodeName == "Version")
                Version = reader.ReadClassData<DiagMLVersion>(NodeName);
            else if (NodeName == "Approach")
            {
                this.DetectionApproach = DetectionApproachClass.ParseApproach(reader.ReadString(NodeName));
                IsIndependentProcedures = this.DetectionApproach == DetectionApproach.Parallel;
            }
            else if (NodeName == "StartStepID")
            {
                // The step ID in the text is translated through the procedure's sorted step ID
                // table.
                if (DiagProcIDs.ProcIDs != null)
                    StartDiagnosticStep_ID = DiagProcIDs.ProcIDs.SortedStepIDs.GetIntID(reader.ReadString(NodeName), null);
                else
                {
                    throw new InvalidDiagMLStructureException("Procedure IDs were not established");
                }
            }

            else if (NodeName == "Step")
            {

                if (DiagProcIDs.ProcIDs != null)
                {
                    // The step is read in full even when it is a "Detection" step. A detection
                    // step that calls another procedure still ends up in ProcedureSteps, but never
                    // in DiagnosticSteps.
                    DiagnosticStep step = reader.ReadClassData<DiagnosticStep>(NodeName);
                    if ((step.Execution is DiagnosticProcedureExecution))
                        ProcedureSteps.Add(step);
                    if (step.Name.Equals("Detection"))
                        return true;
                    DiagnosticSteps.Add(step);
                    ProjectData design = ParentStrategy.Design;
                    if (design == null)
                        return true;
                    // The progress figure is this procedure's step count plus the detection steps
                    // of every procedure in every strategy of the design. It is reported only if
                    // the static SetStatusCount callback is set.
                    int Progress = DiagnosticSteps.Count;
                    foreach (DiagnosticStrategy strat in design.DiagnosticStrategies)
                    {
                        foreach (DiagnosticProcedure procedure in strat.DiagnosticProcedures)
                        {
                            Progress += procedure.DetectionSteps.Count;
                        }
                    }
                    if (ProjectData.SetStatusCount == null)
                        return true;
                    ProjectData.SetStatusCount(DatumType.Networks, Progress);
                }
                else
                {
                    throw new InvalidDiagMLStructureException("Procedure IDs were not established");
                }
            }
            else if (NodeName == "RepairItems")
            {
                // Each child Item is handed to ImportRepairItem, and Error_RepairItem is passed
                // along as the error text for this node.
                reader.ReadNodeItems(NodeName, ImportRepairItem, Error_RepairItem);
            }
            else if (NodeName == "OutCome")
                Outcomes.Add(reader.ReadClassData<ProcedureOutcome>(NodeName));
            else if (NodeName == "Scope")
                Scope = reader.ReadClassData<Scope>(NodeName);
            else if (NodeName == "Statistics")
                reader.ReadNodeItems(NodeName, ImportStatistics, Error_Statistics);
            else if (NodeName == "DetectionTestID")
                DetectionTest_ID = reader.ReadInt32(NodeName);
            else if (NodeName == "LEVEL")
                Level = ProcedureLevelClass.FromStringValue(reader.ReadString(NodeName));
            else if (NodeName == "Parameters")
                Parameters.Add(reader.ReadClassData<Parameter>(NodeName));

            else
                return false;
            return true;
        }

        /// <summary>
        /// Callback for ReadNodeItems on the Statistics node. It builds one statistic per Statistic
        /// child and returns false for any other child name.
        /// </summary>
        private bool ImportStatistics(MlReader reader, string NodeName)
        {
            if (NodeName == "Statistic")
                Statistics.Add(new DiagnosticStatistic(reader));
            else
                return false;
            return true;
        }
        internal static readonly string Error_RepairItem = "Error trying to load the Repair";
        /// <summary>
        /// Turns each Item's text ID into the project's integer item ID through the loader and
        /// appends it to RepairItems. This method does not sort the list.
        /// </summary>
        public bool ImportRepairItem(MlReader reader, string NodeName)
        {
            if (NodeName == "Item")
                RepairItems.Add(ProjectLoader.loader.FindItemIntID(reader.ReadString(NodeName)));
            else
                return false;
            return true;
        }
        internal static readonly string Error_Statistics = "Error trying to load the Statistics";


        /// <summary>
        /// Gives XML loading the same final step that Read performs at the end of a binary load.
        /// </summary>
        void IXmlReaderPostProcessing.ReaderPostProcessing(MlReader reader)
        {
            ReadPostProcessing();
        }

        /// <summary>
        /// The synthetic step built by ReadPostProcessing for parallel procedures. It stays null
        /// for sequential ones.
        /// </summary>
        public DiagnosticStep IndepedentStartStep
        {
            get;
            private set;
        }

        /// <summary>
        /// Derives the detection chain from the loaded steps, so it has to run after all steps are
        /// in DiagnosticSteps. Steps are put in ID order before any lookup.
        /// </summary>
        internal void ReadPostProcessing()
        {
            DiagnosticSteps.SortByID();

            // If no step has StartDiagnosticStep_ID, the step with the lowest ID starts the chain.
            // With no steps at all, nothing is collected.
            DiagnosticStep startStep = this.DiagnosticSteps.Find(this.StartDiagnosticStep_ID) as DiagnosticStep;
            DiagnosticStep firstStep = startStep;
            if ((firstStep == null) && (this.DiagnosticSteps.Count > 0))
                firstStep = this.DiagnosticSteps[0] as DiagnosticStep;


            // Walks pass links from the start step. Each test or procedure-call step on the way
            // becomes a detection step. The walk stops at a step with another execution kind, a
            // missing execution, or a pass link that resolves to no step. For example, T1 passing
            // to T2, which passes to maintenance step M, gives the detection steps T1 and T2.
            while (firstStep != null &&
                firstStep.Execution != null &&
                (firstStep.Execution is TestExecution || firstStep.Execution is DiagnosticProcedureExecution))
            {
                firstStep.IsDetectionTest = true;

                DetectionSteps.Add(firstStep);
                TestSortedDetection.Add(firstStep);

                if (firstStep.Execution.ExecutionKind == ExecutionType.Test)
                {
                    firstStep = this.DiagnosticSteps.Find(((TestExecution)firstStep.Execution).PassStep.DiagnosticStep_ID) as DiagnosticStep;
                    continue;
                }

                // For a procedure call, the first next-step entry that IsPassStep accepts is
                // followed. If there is none, passStep stays null and the walk ends.
                DiagnosticStep passStep = null;
                foreach (NextTestStep nextStep in ((DiagnosticProcedureExecution)firstStep.Execution).NextSteps)
                {
                    if (!nextStep.IsPassStep())
                        continue;
                    passStep = this.DiagnosticSteps.Find(nextStep.DiagnosticStep_ID) as DiagnosticStep;
                    break;
                }
                firstStep = passStep;
            }

            // In parallel mode, a synthetic step with ID 0 is created whose execution fails into
            // every detection step. This lets all detection steps be entered side by side from a
            // single root. It is kept only in IndepedentStartStep, not in DiagnosticSteps.
            if (this.IsIndependentProcedures)
            {
                IndepedentStartStep = new DiagnosticStep(0, "tempStartStep", this.Name);
                IndepedentStartStep.IsDetectionTest = true;
                DiagnosticProcedureExecution diagnosticProcedureExecution = new DiagnosticProcedureExecution();
                diagnosticProcedureExecution.ID = ID;

                foreach (AbstractStep step in DetectionSteps)
                {
                    NextTestStep nxtstep = new NextTestStep();
                    nxtstep.DiagnosticStep_ID = step.ID;
                    nxtstep.StepType = NextStepType.IfFail;
                    diagnosticProcedureExecution.NextSteps.Add(nxtstep);
                    IndepedentStartStep.NextFailSteps.Add(step);
                }

                diagnosticProcedureExecution.Procedure = this;

                IndepedentStartStep.SetExecution(diagnosticProcedureExecution);

            }
        }


        /// <summary>
        /// Recursively sets each step's prior step, resolves its links and execution target, and
        /// computes StepProbability bottom-up, so that children are computed before their parent
        /// sums them. A null step is ignored.
        /// </summary>
        internal void SetStepReferencesAndProbability(DiagnosticStep step, AbstractStep PriorStep)
        {
            if (step == null)
                return;
            step.PriorStep = PriorStep;
            DiagnosticStrategy tempStrategy = ParentStrategy;
            ProjectData design = (tempStrategy != null ? ParentStrategy.Design : null);

            switch (step.Execution.ExecutionKind)
            {
                case ExecutionType.Test:
                    TestExecution stepEx = (TestExecution)step.Execution;
                    step.NextPassStep = DiagnosticSteps.Find(stepEx.PassStep.DiagnosticStep_ID);
                    if (design != null)
                        stepEx.Test = design.Tests.FindTestByExecution(stepEx);

                    // When no test matches, the TestID may name a procedure in the design's first
                    // strategy. In that case the step is turned into a procedure call that keeps
                    // the old pass step and messages, and is then handled as a procedure step.
                    // Otherwise a new test is created from the execution ID and the step
                    // description.
                    if (stepEx.Test == null)
                    {

                        DiagnosticProcedure depExec = null;
                        if (design != null)
                            depExec = design.FirstStrategy.FindProcedure(stepEx.TestID);
                        if (depExec != null)
                        {
                            DiagnosticProcedureExecution dpe = new DiagnosticProcedureExecution();
                            dpe.ID = depExec.ID;
                            if (((TestExecution)step.Execution).PassStep != null)
                                dpe.NextSteps.Add(((TestExecution)step.Execution).PassStep);
                            dpe.Messages = ((TestExecution)step.Execution).Messages;
                            step.SetExecution(dpe);
                            ProcessDiagnosticProcedureExecution(step);
                            return;

                        }
                        if (design != null)
                            stepEx.Test = design.CreateTest(stepEx.ID, step.Description);

                    }
                    if (stepEx.Test != null)
                    {
                        stepEx.Test.IsUsed = true;

                    }
                    EVRALIX.Project.Tests.TestProcedure prevTestplan = null;
                    if (stepEx.Test != null)
                    {
                        prevTestplan = stepEx.Test.Procedure;
                    }

                    // Fail links are rebuilt from the execution's FailSteps. Each resolved target
                    // is recursed into first. Its prior outcome is then cleared and, when the test
                    // has a procedure, set from that procedure's outcome for the link.
                    step.NextFailSteps.Clear();
                    step.NextFailSteps.Capacity = stepEx.FailSteps.Count;
                    foreach (NextTestStep currentStepID in stepEx.FailSteps)
                    {
                        if (currentStepID == null)
                            continue;
                        DiagnosticStep nxtStep = null;
                        try
                        {
                            nxtStep = DiagnosticSteps.Find(currentStepID.DiagnosticStep_ID) as DiagnosticStep;

                        }
                        catch (Exception ex)
                        {
                            App.HandleException(ex);
                        }

                        if (nxtStep != null)
                        {

                            step.NextFailSteps.Add(nxtStep);

                            SetStepReferencesAndProbability(nxtStep, step);
                            nxtStep.SetPriorStepOutcomeID("");

                            if (prevTestplan != null)
                            {
                                nxtStep.SetPriorStepOutcomeID(prevTestplan.Outcomes.Find(currentStepID.Outcome_ID));
                            }
                        }
                    }

                    // The pass step is descended into only when it is not a detection test.
                    // Detection steps reached this way contribute their current probability
                    // without being recursed into.
                    if ((step.NextPassStep != null) && (!step.NextPassStep.IsDetectionTest))
                        SetStepReferencesAndProbability(step.NextPassStep as DiagnosticStep, step);

                    // ProbabilityCalculated makes the sum happen once per step, even when several
                    // parents reach it. For example, a pass step at 0.2 with fail steps at 0.1 and
                    // 0.05 gives 0.35.
                    if (step.ProbabilityCalculated)
                        return;
                    if (step.NextPassStep != null)
                        step.StepProbability = step.NextPassStep.StepProbability;
                    else
                        step.StepProbability = 0.0;
                    foreach (DiagnosticStep nxtStep in step.NextFailSteps)
                    {
                        step.StepProbability += nxtStep.StepProbability;
                    }
                    step.ProbabilityCalculated = true;
                    break;

                case ExecutionType.MaintenanceProcedure:
                    // A maintenance step adds its procedure's isolated probability to whatever
                    // StepProbability already holds. When there is no design or no matching
                    // procedure, it returns without setting ProbabilityCalculated.
                    if (step.ProbabilityCalculated)
                        return;
                    MaintenanceProcedureExecution maintenanceStep = (MaintenanceProcedureExecution)step.Execution;

                    EVRALIX.Project.Maintenance.MaintenanceProcedure mp = null;
                    if (design != null)
                        mp = design.FindMaintenanceProcedureByID(maintenanceStep.ID);
                    if (mp == null)
                        return;
                    step.StepProbability += mp.Actions.IsolatedProbability;
                    step.ProbabilityCalculated = true;
                    break;
                case ExecutionType.DiagnosticProcedure:
                    ProcessDiagnosticProcedureExecution(step);
                    break;

                default:
                    break;
            }
        }

        /// <summary>
        /// Rebuilds a procedure-call step's links from its NextSteps. IfFail entries become fail
        /// steps, and any other entry becomes the pass step, so the last such entry wins. Each
        /// resolved target is labelled with the matching outcome name of the secondary procedure
        /// that has this execution's ID.
        /// </summary>
        private void ProcessDiagnosticProcedureExecution(AbstractStep step)
        {
            DiagnosticStep nextStep;

            DiagnosticProcedureExecution diagnosticStepEx = (DiagnosticProcedureExecution)step.Execution;
            step.NextFailSteps.Clear();
            foreach (NextTestStep nextStepID in diagnosticStepEx.NextSteps)
            {

                nextStep = DiagnosticSteps.Find(nextStepID.DiagnosticStep_ID) as DiagnosticStep;
                if (nextStep != null)
                {
                    if (nextStepID.StepType == NextStepType.IfFail)
                        step.NextFailSteps.Add(nextStep);
                    else
                        step.NextPassStep = nextStep;

                    // This dereferences ParentStrategy without a null check, so the procedure must
                    // belong to a strategy by this point.
                    var depExec = this.ParentStrategy.SecondaryProcedures.Find(diagnosticStepEx.ID);
                    if (depExec != null)
                    {
                        var outcome = depExec.Outcomes.Find(o => o.ID == nextStepID.Outcome_ID);
                        if (outcome != null)
                        {
                            nextStep.SetPriorStepOutcomeID(outcome.Name);
                        }
                    }
                }
            }
            // Only the pass step is descended into here. The fail steps' probabilities are read as
            // they currently stand.
            if (step.NextPassStep != null)
            {
                if ((!step.NextPassStep.IsDetectionTest))
                    SetStepReferencesAndProbability(step.NextPassStep as DiagnosticStep, step);
            }


            // Uses the same once-only rule as test steps: the pass probability plus every fail
            // probability.
            if (step.ProbabilityCalculated)
                return;
            if (step.NextPassStep != null)
            {
                step.StepProbability = step.NextPassStep.StepProbability;
            }
            else
            {
                step.StepProbability = 0;
            }

            foreach (DiagnosticStep nxtStep in step.NextFailSteps)
            {
                step.StepProbability += nxtStep.StepProbability;
            }
            step.ProbabilityCalculated = true;
        }

        /// <summary>
        /// Returns true if the diagnostic Tree contains a test with the same Test ID
        /// as the test provided by the argument.
        /// </summary>
        /// <param name="test"></param>
        /// <returns></returns>
        public bool HasStepForTest(EVRALIX.Project.Tests.Test test)
        {
            foreach (DiagnosticStep step in this.DiagnosticSteps)
            {
                var exeType = step.Execution.ExecutionKind;
                if (exeType == ExecutionType.Test)
                {
                    if (step.Execution.TestID == test.ID)
                        return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Membership is decided by step ID alone, so a different object that carries the same ID
        /// also counts.
        /// </summary>
        public bool ContainsStep(DiagnosticStep step)
        {
            if (this.DiagnosticSteps.Find(step.ID) != null)
                return true;
            return false;
        }

        /// <summary>
        /// Zeroes every test's probability in the design, then adds each test step's
        /// StepProbability to its resolved test. With IsIndependent true, tests whose InSequence is
        /// false are skipped. For example, two steps for test 5 at 0.2 and 0.1 give that test 0.3.
        /// </summary>
        public void AccumulateTestProbabilities(bool IsIndependent)
        {

            ParentStrategy.Design.Tests.IfNotNullPerformActionOnElement(new Action<EVRALIX.Project.Tests.Test>((EVRALIX.Project.Tests.Test test) => { test.TestProbability = 0.0; }));
            EVRALIX.Project.Tests.Test test_hold = null;

            foreach (DiagnosticStep currStep in this.DiagnosticSteps)
            {
                StepExecution currExe = currStep.Execution;
                if (currExe == null)
                    continue;
                if (currExe.ExecutionKind != ExecutionType.Test)
                    continue;
                test_hold = ((TestExecution)currStep.Execution).Test;
                if (test_hold == null)
                    continue;
                if (IsIndependent)
                    if (!test_hold.InSequence)
                        continue;
                test_hold.TestProbability += currStep.StepProbability;
            }
        }
        /// <summary>
        /// Equal when the step counts match and every step ID here is also found in proc.
        /// </summary>
        public bool HasSameSteps(DiagnosticProcedure proc)
        {
            if (this.DiagnosticSteps.Count != proc.DiagnosticSteps.Count)
                return false;

            foreach (DiagnosticStep x in this.DiagnosticSteps)
            {
                var step = x;
                if (!proc.ContainsStep(step))
                    return false;
            }
            return true;
        }

        /// <summary>
        /// A shorcut for find the step in TestSortdDetection, which is what the tests should
        /// be relating to
        /// </summary>
        /// <param name="testID"></param>
        /// <returns></returns>
        internal DiagnosticStep FindDetectionTest(Int32 testID)
        {
            // Looks up by ID only within the detection collection, not across all steps.
            return this.TestSortedDetection.Find(testID) as DiagnosticStep;
        }

        /// <summary>
        /// Clears IsUsed on each test in UsedTests through the null-tolerant helper.
        /// </summary>
        public void UnmarkUsedTests()
        {
            List<EVRALIX.Project.Tests.Test> temp = UsedTests;
            temp.IfNotNullPerformActionOnElement(new Action<EVRALIX.Project.Tests.Test>((EVRALIX.Project.Tests.Test test) => { test.IsUsed = false; }));
        }

        /// <summary>
        /// Restores each used test to being used and in sequence, and clears its detection-test
        /// flag.
        /// </summary>
        public void ResetUsedTestFlags()
        {
            foreach (EVRALIX.Project.Tests.Test test in UsedTests)
            {
                test.IsUsed = true;
                test.InSequence = true;
                test.IsDetectionTest = false;
            }
        }
        #endregion

        /// <summary>
        /// Plain pair: the constructor stores passSequenceStepCount in Id and procedureProbability
        /// in Weight.
        /// </summary>
        public class IdWeightPair
        {
            public IdWeightPair(int passSequenceStepCount, Double procedureProbability)
            {
                this.Id = passSequenceStepCount;
                this.Weight = procedureProbability;
            }

            public int Id;
            public double Weight;
        }

    }// END Of DiagnosticProcedure
}
