/*
 * Works out which tests belong to the active troubleshooting sequence, gathers suspected failures
 * from the session's diagnoses, and recolors the design for the current view mode.
 * ApplyDiagnosisSequence clears every test's InSequence flag and then marks tests reached from the
 * main, selected or primary diagnoses. It does so through SetDiagnosisInSequence, which walks each
 * diagnosis's steps backward through PriorStep and forward through SetStepInSequence.
 * CalculateSuspectedFailures refreshes each diagnosis against the compiled test results before
 * merging them into the shared allSuspectedFailures collection. That collection is handed out by
 * AllSuspectedFailures and, in grouped mode, by CurrentSuspectedFailures. ApplyDesignColors runs
 * whenever IsGroupedStatus actually changes, and it raises the design-view event after recoloring.
 */
using System;
using System.Collections.Generic;
using EVRALIX.Project;
using EVRALIX.Project.Design;
using EVRALIX.Project.Diagnostics;
using EVRALIX.Project.Tests;
using EVRALIX.Project.Tests.Results;
using EVRALIX.Serialization;
using EVRALIX.Xml;

namespace EVRALIX.Workbench.Session
{
    /// <summary>
    /// The model of a troubleshooting session within the Workbench that enables the transfer of setting
    /// between forms, the calculation of suspected failures, and the 
    /// setting of colors for the status of lines and connections in the current design view.
    /// </summary>
    public partial class WorkbenchSession : IXmlReader, IXmlReaderPreProcess, IXmlReaderPostProcessing,
                                    IDSISerializer, IDisposable
    {
        /// <summary>
        /// The suspected failures for this session.
        /// </summary>
        public SuspectedFailures AllSuspectedFailures
        {
            // Returns the session-wide collection itself, so it reflects the last
            // CalculateSuspectedFailures run, which clears and refills this same field rather than
            // replacing it.
            get { return allSuspectedFailures; }
        }

        /// <summary>
        /// Picks the suspected failures to show for the current state. With no main diagnosis the
        /// result is a fresh empty collection. With no design, a dynamic procedure, or a main
        /// procedure that is neither independent nor part of a multiple diagnosis, the main
        /// diagnosis's own failures are returned. Otherwise grouped status returns the aggregate,
        /// and a selected diagnosis returns its own. For example, an independent main procedure
        /// with IsGroupedStatus false and a selected diagnosis yields
        /// SelectedDiagnosis.SuspectedFailures.
        /// </summary>
        public SuspectedFailures CurrentSuspectedFailures
        {
            get
            {
                if (CurrentMainDiagnosis != null)
                {
                    if (Design == null || Design.IsDynamicProcedure ||
                        (CurrentMainDiagnosis.DiagnosticProcedure.IsIndependentProcedures == false 
                        && IsMultipleDiagnosis == false))
                    {
                        return CurrentMainDiagnosis.SuspectedFailures;
                    }

                    if (IsGroupedStatus)
                    {
                        return allSuspectedFailures;
                    }

                    if (SelectedDiagnosis != null)
                    {
                        return SelectedDiagnosis.SuspectedFailures;
                    }

                    // In independent or multiple mode, with nothing grouped and nothing selected,
                    // each call returns a new empty collection, so a caller that changes it does
                    // not alter session state.
                    return new SuspectedFailures();
                }

                return new SuspectedFailures();
            }
        }

        public bool IsGroupedStatus
        {
            get { return _isGroupedStatus; }
            set 
            {
                // Comparing first means a redundant set skips the recolor and the design-view
                // event that ApplyDesignColors raises.
                if (_isGroupedStatus != value)
                {
                    _isGroupedStatus = value;
                    ApplyDesignColors();
                }
            }
        }

        public List<ItemStatuses> ItemStatusesList
        {
            get
            {
                // A new list is built on every read, with one entry per diagnosis in Diagnoses
                // order, so adding to or removing from it does not change the session.
                List<ItemStatuses> itemStatuses = new List<ItemStatuses>();

                Diagnoses.ForEach(diagnosis => itemStatuses.Add(diagnosis.ItemStatuses));

                return itemStatuses;
            }
        }

        /// <summary>
        /// Sets tests to InSequence based on if they are in the selected diagnosis.
        /// </summary>
        public void ApplyDiagnosisSequence()
        {
            if (Design == null)
            {
                return;
            }

            TestCollection tests = Design.Tests;

            // For a dynamic procedure every test is left out of sequence and none of the marking
            // branches below run.
            if (Design.IsDynamicProcedure)
            {
                foreach (Test test in tests)
                {
                    test.InSequence = false;
                }
                return;
            }

            // Every test starts out of sequence before the branches below set flags; the branches only
            // ever set InSequence to true, so a test already flagged stays flagged.
            foreach (Test test in tests)
            {
                test.InSequence = false;
            }

            // A main diagnosis takes priority over a selected one. The primary diagnoses are used
            // on their own only when neither exists and the design has multiple procedures.
            if (CurrentMainDiagnosis != null)
            {
                // When the first procedure is not independent, SetDiagnosisInSequence marks the
                // main diagnosis's step chain and, if it is still undetected, its detection test.
                if (Design.FirstProcedure.IsIndependentProcedures == false)
                {
                    SetDiagnosisInSequence(CurrentMainDiagnosis);
                }
                else if (CurrentMainDiagnosis.IndependentDiagnosis.Count > 1)
                {
                    foreach (IndependentProcedureDiagnosis independentDiagnosis in CurrentMainDiagnosis.IndependentDiagnosis)
                    {
                        SetDiagnosisInSequence(independentDiagnosis);
                    }
                }
                else
                {
                    if (CurrentMainDiagnosis.DiagnosticProcedure.IsIndependentProcedures != true)
                    {
                        // Each detection step is cast to AbstractStep. Only steps whose execution
                        // runs a test contribute, and a test execution with no test attached is
                        // skipped.
                        foreach (IDSISerializable serializable in CurrentMainDiagnosis.DiagnosticProcedure.DetectionSteps)
                        {
                            AbstractStep step = (AbstractStep)serializable;

                            if (step.Execution.ExecutionKind == ExecutionType.Test)
                            {
                                Test detectionTest = ((TestExecution)step.Execution).Test;
                                if (detectionTest != null)
                                {
                                    detectionTest.InSequence = true;
                                }
                            }
                        }
                    }
                    else
                    {
                        foreach (IndependentProcedureDiagnosis independentDiagnosis in CurrentMainDiagnosis.IndependentDiagnosis)
                        {
                            SetDiagnosisInSequence(independentDiagnosis);
                        }
                    }
                }
            }
            else if (SelectedDiagnosis != null)
            {
                if (SelectedDiagnosis.Procedure.Level == DiagnosticProcedureLevel.Main)
                {
                    if (CurrentMainDiagnosis.DiagnosticProcedure.IsIndependentProcedures)
                    {
                        if (CurrentMainDiagnosis.IndependentDiagnosis.Count > 1)
                        {
                            foreach (IndependentProcedureDiagnosis independentDiagnosis in CurrentMainDiagnosis.IndependentDiagnosis)
                            {
                                SetDiagnosisInSequence(independentDiagnosis);
                            }
                        }
                        else
                        {
                            if (CurrentMainDiagnosis.DiagnosticProcedure.IsIndependentProcedures != true)
                            {
                                foreach (IDSISerializable serializable in CurrentMainDiagnosis.DiagnosticProcedure.DetectionSteps)
                                {
                                    AbstractStep step = (AbstractStep)serializable;

                                    if (step.Execution.ExecutionKind == ExecutionType.Test)
                                    {
                                        Test detectionTest = ((TestExecution)step.Execution).Test;
                                        if (detectionTest != null)
                                        {
                                            detectionTest.InSequence = true;
                                        }
                                    }
                                }
                            }
                            else
                            {
                                foreach (IndependentProcedureDiagnosis independentDiagnosis in CurrentMainDiagnosis.IndependentDiagnosis)
                                {
                                    SetDiagnosisInSequence(independentDiagnosis);
                                }
                            }
                        }
                    }
                    else
                    {
                        // When the main procedure is not independent, a design with multiple
                        // procedures marks every primary diagnosis, and otherwise only the
                        // selected diagnosis is marked.
                        if (Design.IsMultipleProcedures)
                        {
                            foreach (DiagnosticProcedureDiagnosis diagnosticDiagnosis in PrimaryDiagnoses)
                            {
                                SetDiagnosisInSequence(diagnosticDiagnosis);
                            }
                        }
                        else
                        {
                            SetDiagnosisInSequence(SelectedDiagnosis);
                        }
                    }
                }
                else
                {
                    if (CurrentMainDiagnosis.DiagnosticProcedure.IsIndependentProcedures == true)
                    {
                        foreach (IndependentProcedureDiagnosis independentDiagnosis in CurrentMainDiagnosis.IndependentDiagnosis)
                        {
                            SetDiagnosisInSequence(independentDiagnosis);
                        }
                    }
                    else
                    {
                        foreach (IDSISerializable serializable in CurrentMainDiagnosis.DiagnosticProcedure.DetectionSteps)
                        {
                            AbstractStep step = (AbstractStep)serializable;

                            if (step.Execution.ExecutionKind == ExecutionType.Test)
                            {
                                Test detectionTest = ((TestExecution)step.Execution).Test;
                                if (detectionTest != null)
                                {
                                    detectionTest.InSequence = true;
                                }
                            }
                        }
                    }
                }
            }
            else if (Design.IsMultipleProcedures)
            {
                // With neither a main nor a selected diagnosis, a multiple-procedure design marks
                // the tests of every primary diagnosis.
                foreach (DiagnosticProcedureDiagnosis diagnosticDiagnosis in PrimaryDiagnoses)
                {
                    SetDiagnosisInSequence(diagnosticDiagnosis);
                }
            }
            else if (CurrentMainDiagnosis != null)
            {
                foreach (IDSISerializable serializable in CurrentMainDiagnosis.DiagnosticProcedure.DetectionSteps)
                {
                    AbstractStep step = (AbstractStep)serializable;

                    if (step.Execution.ExecutionKind == ExecutionType.Test)
                    {
                        Test detectionTest = ((TestExecution)step.Execution).Test;
                        if (detectionTest != null)
                        {
                            detectionTest.InSequence = true;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Causes the detection test and the executed tests of a diagnosis to be in sequence.
        /// </summary>
        /// <param name="diagnosis"></param>
        private void SetDiagnosisInSequence(AbstractDiagnosis diagnosis)
        {
            // Only a DiagnosticProcedureDiagnosis can contribute a detection test here. Other
            // diagnosis kinds go straight to the step walks.
            DiagnosticProcedureDiagnosis secondaryDiagnosis = diagnosis as DiagnosticProcedureDiagnosis;
            if (secondaryDiagnosis != null)
            {
                // The detection test is marked only while the diagnosis is still undetected and
                // its procedure detects by test. The test is looked up by id, and an id that
                // matches no test is ignored.
                if (secondaryDiagnosis.DiagnosticProcedure.DetectionApproach == DetectionApproach.Test &&
                    secondaryDiagnosis.IsDetected == false)
                {
                    Test detectionTest = Design.Tests.FindTestById(secondaryDiagnosis.DiagnosticProcedure.DetectionTest_ID);
                    if (detectionTest != null)
                    {
                        detectionTest.InSequence = true;
                    }
                }
            }

            AbstractStep step = diagnosis.CurrentStep;

            // Walking PriorStep links from the current step back to a step with none marks every
            // test already executed on the path that led here. Non-test steps in the chain are
            // passed over without ending the walk.
            for (; step != null; step = step.PriorStep)
            {
                if (step.Execution.ExecutionKind == ExecutionType.Test)
                {
                    ((TestExecution)step.Execution).Test.InSequence = true;
                }
            }

            // The forward walk starts at the same current step, so that step's test is marked
            // again, which changes nothing because the flag is only set to true. A null
            // CurrentStep makes both walks do nothing.
            SetStepInSequence(diagnosis.CurrentStep);
        }

        /// <summary>
        /// Recursive method that follows through the test steps in a diagnosis and causes the
        /// tests to be in sequence.
        /// </summary>
        /// <param name="step"></param>
        private void SetStepInSequence(AbstractStep step)
        {
            // A null step, or a step that does not run a test, ends this branch of the walk, so
            // tests reachable only through a non-test step stay unmarked.
            if (step != null)
            {
                if (step.Execution.ExecutionKind != ExecutionType.Test)
                {
                    return;
                }

                Test test = ((TestExecution)step.Execution).Test;

                if (test != null)
                {
                    test.InSequence = true;
                }

                // The pass branch is followed first and then every fail branch, depth first. For a
                // step whose pass leads to test A and whose fails lead to tests B and C, A, B, C
                // and all their test descendants get marked.
                if (step.NextPassStep != null &&
                    step.NextPassStep.Execution.ExecutionKind == ExecutionType.Test)
                {
                    SetStepInSequence(step.NextPassStep);
                }

                foreach (AbstractStep nextStep in step.NextFailSteps)
                {
                    // Null entries in NextFailSteps are skipped rather than ending the loop.
                    if (nextStep != null)
                    {
                        if (nextStep.Execution.ExecutionKind == ExecutionType.Test)
                        {
                            SetStepInSequence(nextStep);
                        }
                    }
                }
            }
        }

        public void CalculateSuspectedFailures()
        {
            // The aggregate is cleared first so that, after the copies below, it holds only what
            // this run brings in.
            allSuspectedFailures.Reset();

            TestResults collectedResults = CollectedTestResults.CompiledResults;

            // Every diagnosis is updated, not just the ones copied below. This keeps per-diagnosis
            // collections such as SelectedDiagnosis.SuspectedFailures current when
            // CurrentSuspectedFailures returns them.
            foreach (DiagnosticProcedureDiagnosis diagnosis in Diagnoses)
            {
                diagnosis.UpdateSuspectedFailures(collectedResults);
            }

            // The aggregate is fed from the independent sub-diagnoses of an independent main
            // procedure. Otherwise it takes all primary diagnoses in a multiple diagnosis, or the
            // main diagnosis alone. With no main diagnosis and no multiple diagnosis the aggregate
            // stays empty.
            if (CurrentMainDiagnosis != null)
            {
                if (CurrentMainDiagnosis.DiagnosticProcedure.IsIndependentProcedures)
                {
                    foreach (IndependentProcedureDiagnosis diagnosis in CurrentMainDiagnosis.IndependentDiagnosis)
                    {
                        allSuspectedFailures.CopyFrom(diagnosis.SuspectedFailures);
                    }
                }
                else
                {
                    if (IsMultipleDiagnosis)
                    {
                        foreach (DiagnosticProcedureDiagnosis diagnosis in PrimaryDiagnoses)
                        {
                            allSuspectedFailures.CopyFrom(diagnosis.SuspectedFailures);
                        }
                    }
                    else
                    {
                        allSuspectedFailures.CopyFrom(CurrentMainDiagnosis.SuspectedFailures);
                    }
                }
            }
            else
            {
                if (IsMultipleDiagnosis)
                {
                    foreach (DiagnosticProcedureDiagnosis diagnosis in PrimaryDiagnoses)
                    {
                        allSuspectedFailures.CopyFrom(diagnosis.SuspectedFailures);
                    }
                }
            }

            // Suspect highlighting on the views is refreshed only when a diagnostic is loaded,
            // while the event below is raised either way.
            if (Diagnostic != null)
            {
                SuspectViews.SetSuspicious(allSuspectedFailures, Diagnostic.AllViews);
            }

            OnSuspectsCalculated(EventArgs.Empty);
        }

        public void ApplyDesignColors() 
        {
            // With no design nothing is recolored and no event is raised.
            if (Design != null)
            {
                switch (viewMode)
                {
                    case DesignViewMode.DesignView:
                        Design.ResetDesignColors();
                        break;
                    case DesignViewMode.DiagnosticView:
                        // The whole design is grayed before SetStatusColors applies status colors,
                        // so parts it does not recolor stay gray.
                        Design.SetDesignColorsToGray(true);
                        SetStatusColors();
                        break;
                    case DesignViewMode.TestView:
                        Design.SetTestColors(SelectedTest);
                        break;
                }

                // Raised after any view mode, including one no case handles, as long as a design
                // exists.
                OnDesignViewChanged(EventArgs.Empty);
            }
        }
    }
}
