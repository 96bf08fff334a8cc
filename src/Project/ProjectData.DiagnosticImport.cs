/*
 * Reads the diagnostic part of a project from an MlReader and then links what was read.
 * ParseDiagnosticData hands ImportDiagnosticData to the reader as a per-node callback, and that
 * callback in turn hands ImportRepairItem to a nested read. Each import callback returns true when
 * it consumed the node and false otherwise. After reading, DiagnosticPostImport or
 * DiagnosticPostRead binds each diagnostic procedure to a Test, creating one when none is found.
 * DiagnosticPostProcessing then sorts the collections, resolves measurement IDs into objects, and
 * derives step links, used-test lists, label kinds and failure-mode back-references.
 */
using EVRALIX.Collections;
using EVRALIX.Project.Diagnostics;
using EVRALIX.Project.Design;
using EVRALIX.Project.Forms;
using EVRALIX.Project.Tests;
using EVRALIX.Project.Tests.Implement;
using EVRALIX.Project.Types;
using EVRALIX.Reports;
using EVRALIX.Serialization;
using EVRALIX.Xml;
using System;
using System.Collections.Generic;

namespace EVRALIX.Project
{
    public sealed partial class ProjectData : IDSISerializer, IDisposable, IXmlReader, IXmlReaderPreProcess, IXmlReaderPostProcessing, IDSIEmbeddedSerializer
    {
        /// <summary>
        /// Node callback for test implementation data. It creates any missing collection before
        /// matching, so every Add below has a target even on the first node read. It returns false
        /// for any other node name to signal that the node was not consumed here.
        /// </summary>
        private bool ImportTestImplementation(MlReader reader, string NodeName)
        {
            if (this.Measurements == null)
            {
                this.Measurements = new MeasurementCollection();
            }
            if (this.Stimuli == null)
            {
                this.Stimuli = new StimulusCollection();
            }
            if (this.Resources == null)
            {
                this.Resources = new ResourceCollection();
            }

            if (this.Conditions == null)
            {
                this.Conditions = new SystemConditionCollection();
            }

            // The string.Equals comparison is ordinal and case-sensitive, so a node named
            // "measurement" falls through and the method returns false.
            if(NodeName.Equals(@"Measurement"))
            {
                Measurements.Add(reader.ReadClassData<Measurement>(NodeName));
                return true;
            }
            if (NodeName.Equals(@"Stimulus"))
            {
                Stimuli.Add(reader.ReadClassData<Stimulus>(NodeName));
                return true;
            }
            if (NodeName.Equals(@"Resource"))
            {
                Resources.Add(reader.ReadClassData<Resource>(NodeName));
                return true;
            }
            if (NodeName.Equals(@"SystemCondition"))
            {

                Conditions.Add(reader.ReadClassData<SystemCondition>(NodeName));
                return true;
            }
            return false;
        }

        /// <summary>
        /// Loading is reported before the read and completion after it. Any exception is passed on
        /// to the caller, so on failure the loading status is not followed by a completion.
        /// </summary>
        private void ParseDiagnosticData(MlReader reader, string NodeName)
        {
            StatusLoading?.Invoke(DatumType.DiagnosticData);
            // ImportDiagnosticData serves as the per-node callback for this element, and
            // Error_DiagnosticData is passed along with it as the reader's error argument.
            reader.pReadNode(new MlReader.Import(ImportDiagnosticData), NodeName, ProjectData.Error_DiagnosticData);
            StatusComplete?.Invoke(DatumType.DiagnosticData);
        }

        /// <summary>
        /// Binds procedures to tests through the steps that call them. The first pass maps each
        /// called procedure's ID to the test ID stored on the calling execution. The second pass
        /// gives each procedure that test, or a newly generated DiagnosticProcedureTest. For
        /// example, a step calling procedure 5 with TestID 12 gives procedure 5 test 12 if it
        /// exists, while an uncalled procedure 7 gets a new test.
        /// </summary>
        private void DiagnosticPostImport()
        {
            SortedList<int, int> procedureTests = new SortedList<int, int>();
            foreach (DiagnosticStrategy strategy in DiagnosticStrategies)
            {
                foreach (DiagnosticProcedure procedure in strategy.DiagnosticProcedures)
                {
                    foreach (AbstractStep step in procedure.DiagnosticSteps)
                    {
                        // Only Procedure executions name another procedure, and this check is what
                        // makes the cast to DiagnosticProcedureExecution below valid.
                        if (step.Execution.ExecutionKind != ExecutionType.Procedure)
                        {
                            continue;
                        }
                        DiagnosticProcedureExecution execution = (DiagnosticProcedureExecution)step.Execution;
                        // The first caller wins: if two steps call procedure 5 with TestIDs 12 and
                        // 14, 12 is kept. Without this check, SortedList.Add would throw on the
                        // duplicate key.
                        if (!procedureTests.ContainsKey(execution.ID))
                        {
                            procedureTests.Add(execution.ID, execution.TestID);
                        }
                    }
                }
            }

            foreach (DiagnosticStrategy strategy in DiagnosticStrategies)
            {
                foreach (DiagnosticProcedure procedure in strategy.DiagnosticProcedures)
                {
                    if (procedureTests.ContainsKey(procedure.ID))
                    {
                        Test test = this.Tests.FindTestById(procedureTests[procedure.ID]);
                        if (test != null)
                        {
                            procedure.Test = test;
                            continue;
                        }
                    }
                    // Reached when no step calls this procedure or the mapped test ID is not in
                    // Tests. The generated test is registered both in Tests and, through its
                    // Procedure, in TestProcedures.
                    procedure.Test = new DiagnosticProcedureTest(procedure);
                    this.Tests.AddTest(procedure.Test);
                    TestProcedures.Add(procedure.Test.Procedure);
                }
            }
        }

        /// <summary>
        /// Performs the same binding as DiagnosticPostImport, but takes the test ID from each
        /// procedure's own TestID instead of from the steps that call it.
        /// </summary>
        private void DiagnosticPostRead()
        {
            foreach (DiagnosticStrategy strategy in DiagnosticStrategies)
            {
                foreach (DiagnosticProcedure procedure in strategy.DiagnosticProcedures)
                {
                    Test test = this.Tests.FindTestById(procedure.TestID);
                    if (test != null)
                    {
                        procedure.Test = test;
                        continue;
                    }
                    procedure.Test = new DiagnosticProcedureTest(procedure);
                    this.Tests.AddTest(procedure.Test);
                    TestProcedures.Add(procedure.Test.Procedure);
                }
            }
        }

        /// <summary>
        /// Sorts Tests and TestProcedures by ascending ID and sorts Measurements before any lookups
        /// run. It then turns stored measurement IDs into Measurement objects for every limit of
        /// every implemented test.
        /// </summary>
        private void DiagnosticPostProcessing()
        {
            DynamicProcedure = new DynamicProcedure(this);
            PortReferences.RebuildFromProject(this);
            this.Tests.Sort((t1, t2) => t1.ID.CompareTo(t2.ID));
            TestProcedures.Sort((t1, t2) => t1.ID.CompareTo(t2.ID));
            Measurements.Sort();

            foreach (Test test in this.Tests)
            {
                // Tests without a procedure or implementation have no limit sets to resolve.
                if (test.Procedure == null || test.Procedure.Implementation == null)
                {
                    continue;
                }
                foreach (LimitSet limitSet in test.Procedure.Implementation.LimitSets)
                {
                    foreach (Limit limit in limitSet.Limits)
                    {
                        // An ID of 0 means no measurement is referenced, and limit.Measurement is
                        // left as it was.
                        if (limit.MeasurementIntID != 0)
                        {
                            limit.Measurement = Measurements.FindById(limit.MeasurementIntID);
                        }
                        if (limit.Comparison == null)
                        {
                            continue;
                        }
                        // Each comparison kind resolves its measurement only in the single mode
                        // that compares against another measurement. Each cast relies on Type
                        // matching the concrete comparison class, and other types are left
                        // untouched.
                        switch (limit.Comparison.Type)
                        {
                            case ComparisonType.Arithmetic:
                                ComparisonArithmetic arithmetic = (ComparisonArithmetic)limit.Comparison;
                                if (arithmetic.Comparison == ArithmeticComparisonType.check_value && arithmetic.MeasurementIntID != 0)
                                {
                                    arithmetic.Measurement = Measurements.FindById(arithmetic.MeasurementIntID);
                                }
                                break;
                            case ComparisonType.PlusMinus:
                                ComparisonPlusMinus plusMinus = (ComparisonPlusMinus)limit.Comparison;
                                if (plusMinus.Comparison == ArithmeticComparisonType.ArithmeticEqual && plusMinus.MeasurementIntID != 0)
                                {
                                    plusMinus.Measurement = Measurements.FindById(plusMinus.MeasurementIntID);
                                }
                                break;
                            case ComparisonType.BinaryCompare:
                                ComparisonBinaryCompare binaryCompare = (ComparisonBinaryCompare)limit.Comparison;
                                if (binaryCompare.Comparison == ArithmeticComparisonType.ReferenceMeasurement && binaryCompare.MeasurementIntID != 0)
                                {
                                    binaryCompare.Measurement = Measurements.FindById(binaryCompare.MeasurementIntID);
                                }
                                break;
                            case ComparisonType.StringCompare:
                                ComparisonStringCompare stringCompare = (ComparisonStringCompare)limit.Comparison;
                                if (stringCompare.Comparison == ArithmeticComparisonType.WithMeasurement && stringCompare.MeasurementIntID != 0)
                                {
                                    stringCompare.Measurement = Measurements.FindById(stringCompare.MeasurementIntID);
                                }
                                break;
                        }
                    }
                }
            }

            foreach (DiagnosticStrategy strategy in DiagnosticStrategies)
            {
                foreach (DiagnosticProcedure procedure in strategy.DiagnosticProcedures)
                {
                    // Walks the detection steps from last to first, pairing each step with its
                    // predecessor. With three steps the pairs are (2, 1), (1, 0) and (0, null). A
                    // step that is not a DiagnosticStep is passed as null by the as-cast.
                    AbstractStep previous = null;
                    int index = procedure.DetectionSteps.Count;
                    while ((index = index - 1) >= 0)
                    {
                        if (index == 0)
                        {
                            previous = null;
                        }
                        else
                        {
                            previous = procedure.DetectionSteps[index - 1];
                        }
                        procedure.SetStepReferencesAndProbability(procedure.DetectionSteps[index] as DiagnosticStep, previous);
                    }

                    // Applies SetInSequence to every test, once per procedure, before that
                    // procedure's test probabilities are accumulated.
                    this.Tests.ForEach(DelegateCache.Instance.SetInSequence);
                    procedure.AccumulateTestProbabilities(false);

                    // Collects the test IDs of Test and Step executions, then turns them into Test
                    // objects. IDs with no matching test are skipped.
                    Collections.SortedIntList usedTestIds = new Collections.SortedIntList();
                    foreach (AbstractStep step in procedure.DiagnosticSteps)
                    {
                        if (step.Execution.ExecutionKind == ExecutionType.Test || step.Execution.ExecutionKind == ExecutionType.Step)
                        {
                            usedTestIds.Add(step.Execution.TestID);
                        }
                    }
                    foreach (int testId in usedTestIds)
                    {
                        Test test = this.Tests.FindTestById(testId);
                        if (test != null)
                        {
                            procedure.UsedTests.Add(test);
                        }
                    }
                }
            }

            BuildSameNameTestLists();

            // The label kind follows IsPipe alone: pipe labels become Pipe and all others Net.
            foreach (ColorLabel label in ColorLabels.Net_Labels)
            {
                label.LabelType = label.IsPipe ? ColorLabelType.Pipe : ColorLabelType.Net;
            }

            // Builds the reverse link from failure mode to function. If function 3 lists failure
            // modes 10 and 11, the ID 3 is appended to Function_IDs of both modes.
            foreach (Function function in Functions)
            {
                foreach (int failureModeId in function.FailureMode_IDs)
                {
                    FailureModes.FindById(failureModeId).Function_IDs.Add(function.ID);
                }
            }
        }

        /// <summary>
        /// Resets every test's probability to zero, then sums StepProbability over the Test steps
        /// of one procedure, searched only in the first strategy. With no strategies or no matching
        /// procedure, all probabilities stay zero. A test used by steps with 0.2 and 0.3 ends at
        /// 0.5, and when inSequenceOnly is set, tests not in sequence stay at zero.
        /// </summary>
        public void CalculateTestProbabilities(int procedureId, bool inSequenceOnly)
        {
            foreach (Test test in this.Tests)
            {
                test.TestProbability = 0.0;
            }
            if (DiagnosticStrategies.Count <= 0)
            {
                return;
            }
            DiagnosticProcedure procedure = DiagnosticStrategies[0].FindProcedure(procedureId);
            if (procedure == null)
            {
                return;
            }
            foreach (DiagnosticStep step in procedure.DiagnosticSteps)
            {
                if (step.Execution == null || step.Execution.ExecutionKind != ExecutionType.Test)
                {
                    continue;
                }
                Test test = ((TestExecution)step.Execution).Test;
                if (test == null)
                {
                    continue;
                }
                if (inSequenceOnly && !test.InSequence)
                {
                    continue;
                }
                test.TestProbability += step.StepProbability;
            }
        }

        /// <summary>
        /// Integer IDs of the items listed under a DynamicSequence node, added by ImportRepairItem.
        /// Only this class can replace the list.
        /// </summary>
        public Collections.SortedIntList DymanicRepairItems 
        { 
            get; 
            private set; 
        }

        /// <summary>
        /// Node callback for the diagnostic data element. When CancelPending is set it returns
        /// false before touching any state. Otherwise it creates the strategy list on first use.
        /// </summary>
        bool ImportDiagnosticData(MlReader reader, string NodeName)
        {
            if(CancelPending)
            {
                return false;
            }
            if (DiagnosticStrategies == null)
            {
                DiagnosticStrategies = new List<DiagnosticStrategy>();
            }

            if(NodeName.Equals(@"DiagnosticStrategy"))
            {
                // The strategy is read while the reader's Parent refers to this project.
                reader.Parent = this;
                DiagnosticStrategies.Add(reader.ReadClassData<DiagnosticStrategy>(NodeName));
                return true;
            }
            if(NodeName.Equals(@"DynamicSequence"))
            {
                // Items are read through a nested callback. The dynamic-procedure flag is set only
                // after that read returns, so an exception during the read leaves the flag
                // unchanged.
                reader.pReadNode(new MlReader.Import(ImportRepairItem), NodeName, Error_RepairItem);
                _isDynamicProcedure = true;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Each Item node's text value is resolved to an integer ID by the loader's FindItemIntID
        /// and appended to DymanicRepairItems. Any other node name returns false.
        /// </summary>
        public bool ImportRepairItem(MlReader reader, string NodeName)
        {
            if(NodeName.Equals(@"Item"))
            {
                DymanicRepairItems.Add(ProjectLoader.loader.FindItemIntID(reader.pReadValue(NodeName)));
                return true;
            }
            return false;
        }
    }
}
