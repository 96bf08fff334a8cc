/*
 * Builds a standalone troubleshooting procedure from one diagnostic step by copying that step and
 * the steps reachable from it into its own collection of ChildStep nodes. Most properties forward
 * to the parent DiagnosticProcedure, so reads and writes of strategy, test ID, level and scripts
 * land on the parent. The constructor walks the starting step's fail branches, and AddStepChildren
 * recurses through pass and fail links. GetNextStep moves past tests whose recorded results
 * already pick a branch. The steps are sorted by ID once built, which FindStepById needs for its
 * binary search, and UpdateTestProbabilities then totals step probabilities onto the strategy's
 * tests.
 */
using EVRALIX.Collections;
using EVRALIX.Project.Scripting;
using EVRALIX.Project.Tests;
using EVRALIX.Project.Tests.Results;

namespace EVRALIX.Project.Diagnostics
{
    public class IndependentProcedure : ITroubleshootingProcedure
    {
        public EVRALIX.Collections.SortedIntList RepairItems { get => ParentProcedure.RepairItems; }
        public Scope Scope { get => ParentProcedure.Scope; }
        public override DiagnosticStrategy ParentStrategy { get => ParentProcedure.ParentStrategy; set => ParentProcedure.ParentStrategy = value; }
        public DiagnosticProcedure ParentProcedure { get; private set; }
        /// <summary>
        /// Assignments are discarded; the scripts always come from the parent procedure.
        /// </summary>
        public override ScriptedObjectObjectScriptCollection Scripts { get => ParentProcedure.Scripts; protected set { } }
        /// <summary>
        /// When a Scope is present its rate is returned; otherwise the design's full rate is used,
        /// falling back to the plain aggregate rate when the full rate is zero.
        /// </summary>
        public double AggregateFailRate_InScope
        {
            get
            {
                if (Scope?.AggregateFailRate_InScope != null)
                {
                    return Scope.AggregateFailRate_InScope;
                }

                if (ParentStrategy.Design.AggregateFailRate_Full == 0)
                {
                    return ParentStrategy.Design.AggregateFailRate;
                }

                return ParentStrategy.Design.AggregateFailRate_Full;
            }
        }

        public override int TestID { get => ParentProcedure.TestID; internal set => ParentProcedure.TestID = value; }
        public string ScopeName { get => ParentProcedure.ScopeName; }

        public override ProcedureLevel Level { get => ParentProcedure.Level; set => ParentProcedure.Level = value; }

        /// <summary>
        /// Pairs an id with a probability value.
        /// </summary>
        public class ProbabilityEntry
        {
            public int Id;
            public double Probability;

            public ProbabilityEntry(int id, double val)
            {
                Id = id;
                Probability = val;
            }
        }

        /// <summary>
        /// The procedure's ID comes from the starting step's execution ID, while
        /// StartDiagnosticStep_ID keeps the step's own ID. Name and Description are set only for
        /// Test executions: "Test - " plus the test name when the test is found, otherwise the
        /// step's own name and description.
        /// </summary>
        public IndependentProcedure(DiagnosticStep diagnosticStep, ProjectData data, DiagnosticProcedure parentProcedure, TestResults results)
            : base()
        {

            InTree = false;

            DiagnosticSteps = new DiagnosticStepCollection();
            ParentProcedure = parentProcedure;
            ID = diagnosticStep.Execution.ID;
            
            var type = diagnosticStep.Execution.type;
            this.StartDiagnosticStep_ID = diagnosticStep.ID;

            switch(type)
            {
                case ExecutionType.Test:
                    var diagExec = (diagnosticStep.Execution as TestExecution);

                    var test = data.FindTestProcedureByID(diagExec.ID);
                    if(test != null)
                    {
                        Name = "Test - " + test.Name;
                        Description = "Beginning Test: " + test.Name;
                    }
                    else
                    {
                        if(diagnosticStep == null)
                        {
                            Name = "No Name";
                            Description = "No Name";
                        }
                        else
                        {
                            Name = diagnosticStep.Name;
                            Description = diagnosticStep.Description;
                        }
                    }
                    break;
                default:
                    break;
            }

            // The root copy has no prior step and no pass link; only the starting step's fail
            // branches are copied below it.
            ChildStep beginningStep = new ChildStep(diagnosticStep);
            beginningStep.PriorStep = null;
            beginningStep.NextPassStep = null;
            DiagnosticSteps.Add(beginningStep);

            foreach (DiagnosticStep step in diagnosticStep.NextFailSteps)
            {
                var failStep = new ChildStep(step);

                GetNextStep(results, step);

                DiagnosticSteps.Add(failStep);
                failStep.PriorStep = beginningStep;
                beginningStep.NextFailSteps.Add(failStep);
                // Each fail step becomes a direct child of the root, but only Test fail steps have
                // their own subtree expanded.
                if (step.Execution.type == ExecutionType.Test)
                {
                    AddStepChildren(step, failStep, results);
                }
            }

            // Steps are appended in traversal order during recursion, so this sort is what makes
            // FindStepById's binary search valid.
            DiagnosticSteps.SortByID();

        }

        /// <summary>
        /// Resolves the prior step's pass link through known results, adds it as the pass child,
        /// and recurses when it is a Test or DiagnosticProcedure. Then, if the prior copy is a
        /// Test, does the same for each fail link. Branches end at any other execution type, so the
        /// recursion relies on every path reaching such a step.
        /// </summary>
        private void AddStepChildren(DiagnosticStep priorDiagnosticStep, ChildStep priorChildStep, TestResults results)
        {
            var nextStep = GetNextStep(results, priorDiagnosticStep.NextPassStep as DiagnosticStep);

            var nextChildStep = new ChildStep(nextStep);
            nextChildStep.PriorStep = priorChildStep;
            DiagnosticSteps.Add(nextChildStep);
            priorChildStep.NextPassStep = nextChildStep;
            if (nextStep.Execution.type == ExecutionType.Test)
            {
                AddStepChildren(nextStep, nextChildStep, results);
            }

            if (nextStep.Execution.type == ExecutionType.DiagnosticProcedure)
            {
                AddStepChildren(nextStep, nextChildStep, results);
            }

            if (priorChildStep.Execution.type == ExecutionType.Test)
            {
                foreach (DiagnosticStep failStep in priorDiagnosticStep.NextFailSteps)
                {
                    var failStepNext = GetNextStep(results, failStep);
                    var failChildStep = new ChildStep(failStepNext);
                    DiagnosticSteps.Add(failChildStep);

                    failChildStep.PriorStep = priorChildStep;
                    priorChildStep.NextFailSteps.Add(failChildStep);

                    if (failStepNext.Execution.type == ExecutionType.Test)
                    {
                        AddStepChildren(failStepNext, failChildStep, results);
                    }
                    if (failStepNext.Execution.type == ExecutionType.DiagnosticProcedure)
                    {
                        AddStepChildren(failStepNext, failChildStep, results);
                    }
                }
            }
        }

        /// <summary>
        /// Non-test steps are returned unchanged. A test with no recorded result is returned, and
        /// so is one whose Result or ResultBy equals the resource element. A passed test (Result 0)
        /// is skipped by following its pass link. A failed test (Result 1) with exactly one fail
        /// link follows it directly; otherwise the first fail step that IsFailingResult matches is
        /// followed. If nothing matches, the test itself is returned. Example: test A passed and
        /// its pass step, test B, has no result, so B is returned.
        /// </summary>
        private static DiagnosticStep GetNextStep(TestResults results, DiagnosticStep nextStep)
        {
            switch (nextStep.Execution.type)
            {
                case ExecutionType.Test:
                    break;
                default:
                    return nextStep;
            }

            var testResult = results.FindResult(nextStep);

            if (testResult == null)
            {
                return nextStep;
            }

            if ((byte)testResult.Result == ResourceArrays.GetInt32Element(18))
            {
                return nextStep;
            }

            if ((byte)testResult.ResultBy == ResourceArrays.GetInt32Element(18))
            {
                return nextStep;
            }

            if (testResult.Result == 0)
            {
                return GetNextStep(results, nextStep.NextPassStep as DiagnosticStep);
            }

            if ((byte)testResult.Result == 1)     // Test fail
            {
                if (nextStep.NextFailSteps.Count == 1)
                {
                    return GetNextStep(results, nextStep.NextFailSteps?[0] as DiagnosticStep);
                }

                if (nextStep.NextFailSteps.Count > 0)
                {
                    foreach (DiagnosticStep result in nextStep.NextFailSteps)
                    {
                        if (result.IsFailingResult(testResult))
                        {
                            return GetNextStep(results, result);
                        }
                    }
                }
            }


            return nextStep;
        }

        /// <summary>
        /// Lower-bound binary search over steps sorted by ID. With IDs [3,7,9] and itemID 7: middle
        /// 1 gives last=1, middle 0 gives first=1, and steps[1] matches. With itemID 8 the search
        /// ends at first=2, and 9 does not equal 8, so null is returned. An empty collection
        /// returns null.
        /// </summary>
        public ChildStep FindStepById(int itemID)
        {
            int first = 0;
            int last;
            int middle;
            int count = DiagnosticSteps.Count;

            first = 0;
            last = count;

            while (first < last)
            {
                middle = first + (last - first) / 2;
                if (DiagnosticSteps[middle].ID < itemID)
                {
                    first = middle + 1;
                }
                else
                {
                    last = middle;
                }
            }
            if ((first < count) && (DiagnosticSteps[first].ID == itemID))
            {
                return DiagnosticSteps[first] as ChildStep;
            }

            return null;
        }

        /// <summary>
        /// The same lower-bound search run over the parent's RepairItems, which therefore must be
        /// in ascending order.
        /// </summary>
        public bool ContainsRepairItem(int itemID)
        {
            int first = 0;
            int last;
            int middle;
            int count = RepairItems.Count;

            first = 0;
            last = count;

            while (first < last)
            {
                middle = first + (last - first) / 2;
                if (RepairItems[middle] < itemID)
                {
                    first = middle + 1;
                }
                else
                {
                    last = middle;
                }
            }
            if ((first < count) && (RepairItems[first] == itemID))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Prefers Name and falls back to Description when Name is empty, appending the number of
        /// copied steps, for example "Test - Pump (4)".
        /// </summary>
        public override string ToString()
        {
            if (Name.Length > 0)
            {
                return Name + " (" + this.DiagnosticSteps.Count + ")";
            }

            return Description + " (" + this.DiagnosticSteps.Count + ")";
        }

        /// <summary>
        /// A linear scan, because the steps are sorted by step ID rather than by test ID; it
        /// matches on the execution ID of Test steps.
        /// </summary>
        public bool HasStepForTest(Test test)
        {
            foreach (ChildStep step in DiagnosticSteps)
            {
                if (step.Execution.type == ExecutionType.Test)
                {
                    if (step.Execution.ID == test.ID)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Matches by ID only, so a different ChildStep object with the same ID also counts as
        /// contained.
        /// </summary>
        public bool ContainsStep(ChildStep step)
        {
            return FindStepById(step.ID) != null;
        }

        /// <summary>
        /// Every test in the design is reset to zero first, including tests that no step here uses,
        /// so those tests end at zero.
        /// </summary>
        public void UpdateTestProbabilities(bool testing)
        {
            ParentStrategy.Design.Tests.ForEach(test => test.TestProbability = 0);
            Test resetTest = null;
            foreach (ChildStep child in DiagnosticSteps)
            {
                var exec = child.Execution;
                if (exec == null)
                {
                    continue;
                }
                switch (child.Execution.type)
                {
                    case ExecutionType.Test:
                        resetTest = (child.Execution as TestExecution).Test;
                        if (resetTest == null)
                        {
                            continue;
                        }
                        

                        if (testing && !resetTest.InSequence)
                        {
                            continue;
                        }

                        // A test used by several steps accumulates their sum. For example, steps
                        // with 0.2 and 0.1 for the same test leave it at 0.3. When testing is
                        // true, tests not InSequence are skipped and stay at zero.
                        resetTest.TestProbability += child.StepProbability;
                        

                        break;
                    default:
                        break;
                }
            }
        }
    }
}
