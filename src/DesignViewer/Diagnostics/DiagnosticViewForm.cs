/*
 * Shows a design's diagnostic strategy in several linked views: a tree of procedures and steps, a
 * flow view of steps, a grid of maintenance procedures (fault groups) with attribute columns, a
 * statistics grid, suspect and test detail pages. Assigning Controller wires the session's
 * main-diagnosis event and fills the tree, the fault-group columns and menu, the fault-group rows
 * and the statistics, in that order. Choosing a node in the flow view rebuilds the collected test
 * results by walking back along the path, makes the owning diagnosis current, recomputes suspects
 * by walking forward through pass and fail links, then rebuilds item statuses. Choosing a node in
 * the tree selects the diagnosis that owns it and moves the flow view there. Choosing a
 * fault-group row sets SelectedProcedure, which the find and isolation-sequence menu items use to
 * locate that procedure's step in the tree and the flow view.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using EVRALIX.Controls;
using EVRALIX.Controls.DiagnosticFlow;
using EVRALIX.Controls.GridView;
using EVRALIX.DataConverters.DASH;
using EVRALIX.Project.Design;
using EVRALIX.Project.Diagnostics;
using EVRALIX.Project.Maintenance;
using EVRALIX.Project.Tests;
using EVRALIX.Project.Tests.Results;
using EVRALIX.Project.Types;
using EVRALIX.Project.Views;
using EVRALIX.Reports;
using EVRALIX.Workbench.Session;
using Telerik.WinControls;
using Telerik.WinControls.UI;
using ProjectData = EVRALIX.Project.ProjectData;

namespace DesignViewer.Diagnostics
{
    public partial class DiagnosticViewForm : RadForm
    {
        /// <summary>
        /// Backing field for Controller; the setter detaches from the old controller's session
        /// before replacing it.
        /// </summary>
        DesignViewerController _controller;
        /// <summary>
        /// Set from the fault-group grid selection and read, through SelectedProcedure, by
        /// FindInDiagnosticFlow and ShowIsolationSequence.
        /// </summary>
        EVRALIX.Project.Maintenance.MaintenanceProcedure _selectedProcedure;
        private bool hasCost;
        private bool hasTime;
        /// <summary>
        /// One entry per attribute column that SetupFaultGroupMenu appends to the fault-group grid,
        /// pairing the attribute template with its column index so FillFaultGroups can put each
        /// value in the right cell.
        /// </summary>
        private List<ColumnSelector> SelectorList;
        /// <summary>
        /// Images loaded by FillTree in a fixed resource order; tree nodes pick them by index, so
        /// adding or reordering a resource shifts what every index shows.
        /// </summary>
        private List<RadSvgImage> svgImages;
        private System.ComponentModel.IContainer components;
        private RadSplitContainer splitContainer1;
        private SplitPanel panel1;
        private SplitPanel panel2;
        private RadSplitContainer splitContainer2;
        private SplitPanel panel3;
        private SplitPanel panel4;
        private RadLabel TitleBar_TreeView;
        private System.Windows.Forms.ImageList imageList1;
        /// <summary>
        /// The test details and test parameters pages are removed and reinserted at run time,
        /// depending on the kind of step selected in the flow view.
        /// </summary>
        private RadPageView PageView_DiagnosticDetails;
        private RadPageViewPage TabPage_TestDetails;
        private RadPageViewPage TabPage_FaultGroups;
        private RadPageViewPage TabPage_Statistics;
        private RadLabel TitleBar_StepName;
        private eXpressDiagnosticViewPort eXpressDiagnosticViewPort1;
        private RadPageViewPage TabPage_TestParameters;
        private RadGridView Grid_Statistics;
        private RadGridView Grid_TestParameters;
        private TestDetailsControl testDetailsControl1;
        private PrimarySuspectTreeGridView primarySuspectTreeGridView1;
        private RadGridView Grid_FaultGroupList;
        private RadPageViewPage TabPage_Suspects;
        private RadCommandBar CommandBar_eXpressView;
        private CommandBarRowElement RowElement_Row1;
        private CommandBarStripElement ToolStrip_eXpressView;
        private CommandBarButton TSButton_EditConfiguration;
        private CommandBarLabel TSLabel_eXpressTree;
        private DesignViewer.Themes.EDVTheme EDVTheme;
        private RadContextMenu Menu_FaultGroups;
        private RadContextMenuManager radContextMenuManager1;
        private RadMenuItem MenuItem_ShowCost;
        private RadMenuItem MenuItem_ShowTime;
        private RadMenuItem MenuItem_ShowProbability;
        private RadMenuSeparatorItem radMenuSeparatorItem1;
        private RadMenuItem MenuItem_FindInDiagnosticFlow;
        private RadMenuItem MenuItem_ShowIsolationSequence;
        private RadTreeView TreeView_Diagnostics;

        public DiagnosticViewForm(DesignViewerController controller)
        {
            // Both lists are created before InitializeComponent and before Controller is assigned,
            // because the setter fills the tree and the fault-group columns through them.
            SelectorList = new List<ColumnSelector>();
            svgImages = new List<RadSvgImage>();
            InitializeComponent();
            // Assigned after InitializeComponent because the setter hands the controller to child
            // controls and fills the designer's grids and tree.
            Controller = controller;
        }

        /// <summary>
        /// Get or set the DesignViewer controller.
        /// </summary>
        public DesignViewerController Controller
        {
            get { return _controller; }
            set
            {
                // Assigning the same controller again does nothing, so no view is refilled in that
                // case.
                if (_controller != value)
                {
                    // Unsubscribing from the previous session stops its main-diagnosis changes
                    // from refreshing this form after the switch.
                    if (_controller != null)
                        _controller.Session.CurrentMainDiagnosisChangedEvent -= session_CurrentMainDiagnosisChanged;
                    _controller = value;
                    if (_controller != null)
                    {
                        // The suspect grid and the flow view get the controller, design and
                        // session before any fill runs, so they show the same design as the tree.
                        primarySuspectTreeGridView1.Controller = _controller;
                        eXpressDiagnosticViewPort1.SetDesign(_controller.Design);
                        primarySuspectTreeGridView1.Session = _controller.Session;
                        _controller.Session.CurrentMainDiagnosisChangedEvent += session_CurrentMainDiagnosisChanged;
                    }
                    else
                    {
                        // With no controller, the child controls are cleared; the fill calls below
                        // then empty the tree and grids.
                        primarySuspectTreeGridView1.Controller = null;
                        primarySuspectTreeGridView1.Session = null;
                        eXpressDiagnosticViewPort1.SetDesign(null);
                    }
                    // SetupFaultGroupMenu must run before FillFaultGroups, because it appends the
                    // attribute columns and SelectorList entries that the row values are sized and
                    // placed by.
                    FillTree();
                    SetupFaultGroupMenu();
                    FillFaultGroups();
                    FillStatistics();
                }
            }
        }

        /// <summary>
        /// Runs whenever the session's main diagnosis changes, including the assignments this form
        /// makes itself, and refreshes only the statistics grid.
        /// </summary>
        void session_CurrentMainDiagnosisChanged(object sender, EventArgs e)
        {
            FillStatistics();
        }

        void MenuItem_ShowProbability_ToggleStateChanged(object sender, StateChangedEventArgs args)
        {
            // Column 4 is the probability column; FillFaultGroups leaves its value empty.
            Grid_FaultGroupList.Columns[4].IsVisible = MenuItem_ShowProbability.CheckState == System.Windows.Forms.CheckState.Checked;
        }

        void MenuItem_ShowTime_ToggleStateChanged(object sender, StateChangedEventArgs args)
        {
            // Column 3 holds the RES_TIME value written by FillFaultGroups.
            Grid_FaultGroupList.Columns[3].IsVisible = MenuItem_ShowTime.CheckState == System.Windows.Forms.CheckState.Checked;
        }

        void MenuItem_ShowCost_ToggleStateChanged(object sender, StateChangedEventArgs args)
        {
            // Column 2 holds the VAR_COST value written by FillFaultGroups.
            Grid_FaultGroupList.Columns[2].IsVisible = MenuItem_ShowCost.CheckState == System.Windows.Forms.CheckState.Checked;
        }

        void MenuItem_FindInDiagnosticFlow_Click(object sender, EventArgs e)
        {
            FindInDiagnosticFlow();
        }
        void MenuItem_ShowIsolationSequence_Click(object sender, EventArgs e)
        {
            ShowIsolationSequence();
        }
        void MenuItem_ShowProbability_Click(object sender, EventArgs e)
        {
            // Flipping IsChecked raises ToggleStateChanged, whose handler shows or hides the grid
            // column; the click itself never touches the grid.
            MenuItem_ShowProbability.IsChecked = !MenuItem_ShowProbability.IsChecked;
        }
        void MenuItem_ShowTime_Click(object sender, EventArgs e)
        {
            MenuItem_ShowTime.IsChecked = !MenuItem_ShowTime.IsChecked;
        }
        void MenuItem_ShowCost_Click(object sender, EventArgs e)
        {
            MenuItem_ShowCost.IsChecked = !MenuItem_ShowCost.IsChecked;
        }
        void FillStatistics()
        {
            // Rows are cleared before any guard, so with no controller, no main diagnosis or no
            // statistics the grid is left empty.
            Grid_Statistics.Rows.Clear();
            if (Controller == null) return;
            DiagnosticProcedureDiagnosis diag = Controller.Session.CurrentMainDiagnosis;
            if (diag == null) return;
            // A null list, an empty list or a grid with no columns leaves the grid empty.
            List<DiagnosticStatistic> list = Controller.Session.CurrentMainDiagnosis.DiagnosticProcedure.Statistics;
            if (list == null || Grid_Statistics.Columns.Count == 0 || list.Count == 0) return;

            // Counting from 1 gives a one-based number in the first column, padded with three
            // spaces; two statistics give "   1" and "   2".
            for (int i=1;i<=list.Count; i++)
            {
                DiagnosticStatistic ds = list[i-1];
                Grid_Statistics.Rows.Add(String.Format("   {0}", i), ds.Label, ds.Value);
            }
            float dx;
            float dy;
            int landscape, paperSize;
            // GetDisplayInfo supplies dx, a horizontal display factor, so the extra widths scale
            // with the display: with dx = 1.5 the label column gains (int)(5 * 1.5) = 7 and the
            // value column gains (int)(44 * 1.5) = 66.
            WindowUtilities.GetDisplayInfo(this, out dx, out dy, 5, out landscape, out paperSize);
            Grid_Statistics.BestFitColumns();
            Grid_Statistics.Columns[1].Width += (int)(5 * dx);
            Grid_Statistics.Columns[2].Width += (int)(44 * dx);
            // A second best fit, in AllCells mode, then sizes the columns to their cell contents.
            Grid_Statistics.BestFitColumns(BestFitColumnMode.AllCells);
            if (Grid_Statistics.Rows.Count <= 0) return;
            // Puts the selection on the first statistic's label cell.
            Grid_Statistics.Rows[0].Cells[1].IsSelected = true;
        }

        /// <summary>
        /// One row per maintenance procedure of the design: ID, name, the VAR_COST and RES_TIME
        /// attribute values, an empty probability, then one value per attribute column.
        /// </summary>
        void FillFaultGroups()
        {
            Grid_FaultGroupList.Rows.Clear();
            ProjectData project = Controller != null ? Controller.Design : null;
            if (project == null) return;
            foreach (EVRALIX.Project.Maintenance.MaintenanceProcedure procedure in project.MaintenanceProcedures)
            {
                // The array is sized to the grid's current column count, so it has slots for the
                // attribute columns SetupFaultGroupMenu appended; slot 4, the probability, stays
                // null.
                object[] values = new object[Grid_FaultGroupList.Columns.Count];
                values[0] = procedure.ID;
                values[1] = procedure.Name;
                values[2] = procedure.Attributes.GetValueByName("VAR_COST");
                values[3] = procedure.Attributes.GetValueByName("RES_TIME");
                // Each selector's ColumnIndex was numbered from 5 as its column was appended, so
                // the values line up only while the grid starts with five columns.
                foreach (ColumnSelector selector in SelectorList)
                    values[selector.ColumnIndex] = procedure.Attributes.GetValueByName(selector.Template.Name);
                Grid_FaultGroupList.Rows.Add(values);
            }
        }

        void FillFaultGroupDetails(MaintenanceProcedureExecution mexec)
        {
            // Only test steps need the test details and parameters pages, so both are hidden here;
            // FillTestDetails puts them back.
            if (PageView_DiagnosticDetails.Pages.Contains(TabPage_TestDetails))
            {
                PageView_DiagnosticDetails.Pages.Remove(TabPage_TestDetails);
            }
            if (PageView_DiagnosticDetails.Pages.Contains(TabPage_TestParameters))
            {
                PageView_DiagnosticDetails.Pages.Remove(TabPage_TestParameters);
            }
            if (Controller == null) return;
            Controller.Design.FindMaintenanceProcedureByID(mexec.ID);
        }

        public void FillTestDetails(TestExecution texec)
        {
            // The pages go back at positions 3 and 4, after the first three pages; each Insert
            // needs at least that many pages to be present already.
            if (!PageView_DiagnosticDetails.Pages.Contains(TabPage_TestDetails))
            {
                PageView_DiagnosticDetails.Pages.Insert(3, TabPage_TestDetails);
            }
            if (!PageView_DiagnosticDetails.Pages.Contains(TabPage_TestParameters))
            {
                PageView_DiagnosticDetails.Pages.Insert(4, TabPage_TestParameters);
            }
            // The details control gets the test even when it is null, so a step without a test
            // clears it before the early return.
            testDetailsControl1.Test = texec.Test;
            Test test = texec.Test;
            if (test == null) return;
            // The parameter grid is cleared only once a test is known; with no test the early
            // return leaves it as it was.
            Grid_TestParameters.Rows.Clear();
            // Publishes the test on the session so other views that follow SelectedTest show the
            // same test.
            Controller.Session.SelectedTest = test;
            if (test.Procedure == null) return;
            for (int pi = 0; pi < test.Procedure.Parameters.Count; pi++)
            {
                Parameter p = test.Procedure.Parameters[pi];
                // One row per parameter of the test's procedure: the parameter template's name,
                // its TxV value and its usage display text.
                Grid_TestParameters.Rows.Add(p.Template.Name, p.TxV, p.Usage.GetDisplayValue());
            }
            Grid_TestParameters.BestFitColumns(BestFitColumnMode.AllCells);
        }
        void treeControl1_AfterSelect(TreeControl tc, NodeEventArgs e)
        {
            // With nothing selected, the step title is cleared and the flow view is left as it
            // was.
            if (TreeView_Diagnostics.SelectedNode == null)
            {
                TitleBar_StepName.Text = "";
                return;
            }
            if (TreeView_Diagnostics.SelectedNode.Tag is AbstractStep)
            {
                // Walks up from the selected step to its nearest ancestor tagged with a
                // DiagnosticProcedure and makes that procedure's diagnosis the session's current
                // one; the assignment raises the change event that refreshes the statistics.
                RadTreeNode parent = TreeView_Diagnostics.SelectedNode;
                while (parent != null)
                {
                    if (parent.Tag is DiagnosticProcedure)
                        break;
                    parent = parent.Parent;
                }
                if (parent != null)
                {
                    DiagnosticProcedure dproc = parent.Tag as DiagnosticProcedure;
                    DiagnosticProcedureDiagnosis diagnosis = Controller.Session.Diagnoses.Find(delegate(DiagnosticProcedureDiagnosis d)
                    {
                        return d.DiagnosticProcedure == dproc;
                    });
                    Controller.Session.CurrentMainDiagnosis = diagnosis;
                }
                // The flow view moves to the step whether or not an owning procedure was found.
                eXpressDiagnosticViewPort1.SetStep(TreeView_Diagnostics.SelectedNode.Tag as AbstractStep);
                return;
            }
            if (TreeView_Diagnostics.SelectedNode.Tag is ITroubleshootingProcedure)
            {
                // A procedure node moves the flow view to the whole procedure rather than to a
                // single step.
                eXpressDiagnosticViewPort1.SetProcedure(TreeView_Diagnostics.SelectedNode.Tag as ITroubleshootingProcedure);
            }
        }
        /// <summary>
        /// Rebuilds the session's guided test results for the path that leads to currentNode. It
        /// walks back one step at a time: each earlier step whose pass link leads to the next node
        /// on the path records a Pass, and each whose fail link leads there records a Fail. For a
        /// path A -fail-&gt; B -pass-&gt; C with C selected, B gets Pass and A gets Fail carrying
        /// B's PriorStepOutcomeID; then the walk ends and the results are compiled.
        /// </summary>
        private void FillTestResults(AbstractDiagnosis currentDiagnosis, NodeLayout currentNode)
        {
            if (Controller == null) return;
            if (Controller.Session == null) return;
            if (Controller.Session.CollectedTestResults==null) return;
            if (currentDiagnosis == null) return;
            if (currentNode == null) return;
            if (currentNode.CurrentStep == null) return;
            // Earlier results are cleared first so results from a previously chosen node never mix
            // with this path.
            Controller.Session.CollectedTestResults.ClearAllResults();
            AbstractDiagnosis diagnosis = currentDiagnosis;
            TestResults tresults = Controller.Session.CollectedTestResults.CurrentGuidedResults;
            if (tresults == null) return;
            NodeLayout prior = currentNode.PriorStep;
            // current always holds the node one step nearer the selection than prior; the pass and
            // fail links of prior are compared with it.
            NodeLayout current = currentNode;
            while (prior != null)
            {
                // The test recorded for a step depends on its execution kind: a test step gives
                // its own test, a procedure step gives the design's test for that step, and a
                // maintenance step gives none.
                DiagnosticStep step = prior.CurrentStep.GetDiagnosticStep();
                ExecutionType execType = step.Execution.ExecutionKind;
                Test test = null;
                switch (execType)
                {
                    case ExecutionType.Test:
                        test = ((TestExecution)step.Execution).Test;
                        break;
                    case ExecutionType.DiagnosticProcedure:
                        ProjectData project = Controller.Design;
                        if (project != null)
                        {
                            test = project.Tests.GetTestForStep(step);
                        }
                        break;
                    case ExecutionType.MaintenanceProcedure:
                        break;
                    default:
                        break;
                }
                // A result is created on every pass of the loop but added only when prior's pass
                // or fail link points at current; any other link records nothing for that step.
                TestResult tresult = new TestResult();
                tresult.Test = test;
                if ((prior.NextPassStep == current))
                {
                    tresult.SetResultAndOutcome(Result.Pass, OutcomeType.Void, true);
                    // A pass through a plain step that belongs to a diagnostic procedure step is
                    // recorded against that procedure's test instead of the step's own.
                    if ((prior.IsDiagnosticProcedureNode == false))
                    {
                        if ((prior.DiagnosticProcedureStep != null))
                        {
                            DiagnosticProcedureExecution dexec = (DiagnosticProcedureExecution)prior.DiagnosticProcedureStep.Execution;
                            tresult.Test = dexec.Procedure.Test;
                        }
                    }
                    tresults.Add(tresult);
                }
                else if ((prior.NextFailStep == current))
                {
                    tresult.SetResultAndOutcome(Result.Fail, OutcomeType.Void, true);
                    // The outcome ID tells which fail branch was taken; it is read from the step
                    // the branch led to.
                    tresult.FailOutcomeID = current.CurrentStep.PriorStepOutcomeID;
                    tresults.Add(tresult);
                }
                if (prior.CurrentStep.IsDetectionTest)
                {
                    // A run of consecutive procedure nodes is skipped as a whole, without
                    // recording results; continue bypasses the normal advance at the end of the
                    // loop.
                    if (prior.IsDiagnosticProcedureNode)
                    {
                        while ((prior != null) && prior.IsDiagnosticProcedureNode)
                        {
                            current = prior;
                            prior = prior.PriorStep;
                        }
                        continue;
                    }
                    // For independent-procedure diagnoses the walk stops at the first detection
                    // test, so steps before it are not recorded. In this test, a diagnosis that is
                    // not an IndependentProcedureDiagnosis is cast to
                    // DiagnosticProcedureDiagnosis.
                    if ((diagnosis is IndependentProcedureDiagnosis) || ((DiagnosticProcedureDiagnosis)diagnosis).DiagnosticProcedure.IsIndependentProcedures)
                    {
                        break;
                    }
                }
                current = prior;
                prior = prior.PriorStep;
            }
            // Compiling turns the guided results into CompiledResults, which SetSelectedDiagnosis
            // and the tree handler pass on to the diagnoses.
            Controller.Session.CollectedTestResults.CompileResults();
        }
        /// <summary>
        /// Moves the main diagnosis to the step using the compiled results. For a diagnosis built
        /// from independent procedures, it refreshes the conclusions, finds the step's detection
        /// ancestor and asks for the independent sub-diagnosis that ancestor leads to. It positions
        /// that sub-diagnosis on the step with the same ID inside its own procedure, falling back
        /// to the step itself, and makes it the session's selected diagnosis, which may be null.
        /// Otherwise the main diagnosis is also the selected one.
        /// </summary>
        private void SetSelectedDiagnosis(DiagnosticProcedureDiagnosis currentMainDiagnosis, AbstractStep currentStep)
        {
            if (currentMainDiagnosis == null) return;
            TestResults testResults = Controller.Session == null ? null : Controller.Session.CollectedTestResults.CompiledResults;
            currentMainDiagnosis.SetCurrentStep(currentStep, testResults);
            if (currentMainDiagnosis.DiagnosticProcedure.IsIndependentProcedures)
            {
                currentMainDiagnosis.IndependentDiagnosis.UpdateConclusions();
                DiagnosticStep ds = (currentStep == null ? null : currentStep.GetDiagnosticStep().FindDetectionAncestor());
                IndependentProcedureDiagnosis independentProcedureDiagnosis;
                independentProcedureDiagnosis = currentMainDiagnosis.IndependentDiagnosis.GetIndependentProcedureDiagnosis(ds, currentMainDiagnosis, testResults, Controller.Session);
                if (independentProcedureDiagnosis != null)
                {
                    independentProcedureDiagnosis.SetCurrentStep(independentProcedureDiagnosis.IndependentProcedure.DiagnosticSteps.GetStepInside(currentStep.ID), testResults);
                    if (independentProcedureDiagnosis.CurrentStep == null)
                        independentProcedureDiagnosis.SetCurrentStep(currentStep, testResults);
                }
                Controller.Session.SelectedDiagnosis = independentProcedureDiagnosis;
            }
            else
                Controller.Session.SelectedDiagnosis = Controller.Session.CurrentMainDiagnosis;
        }
        private void Grid_FaultGroups_CellContentDoubleClick(object sender, System.Windows.Forms.DataGridViewCellEventArgs e)
        {
        }
        /// <summary>
        /// Handles a node chosen in the flow view. The order matters: the results are rebuilt
        /// first, then the main diagnosis is set and the suspects are computed from them. After
        /// that the selected diagnosis is set, and item statuses are rebuilt last, from both.
        /// </summary>
        private void eXpressDiagnosticViewPort1_NodeSelected(object sender, NodeSelectedArgs e)
        {
            NodeLayout nodeLayout = e.SelectedNode;
            if (nodeLayout != null)
            {
                AbstractStep step = nodeLayout.CurrentStep;
                // The title uses the same text as the step's node in the tree.
                TitleBar_StepName.Text = GetStepNodeName(step);
                DiagnosticStep diagnosticStep = step == null ? null : step.GetDiagnosticStep();
                DiagnosticProcedureDiagnosis currentMainDiagnosis = null;
                DiagnosticStep dstep = diagnosticStep;
                // Primary diagnoses are searched before secondary ones, and the first diagnosis
                // whose procedure contains a step with this ID wins; when none matches, the
                // current main diagnosis becomes null.
                foreach (DiagnosticProcedureDiagnosis diag in Controller.Session.PrimaryDiagnoses)
                {
                    if (diag.DiagnosticProcedure.DiagnosticSteps.GetStepInside(dstep.ID) != null)
                    {
                        currentMainDiagnosis = diag;
                        break;
                    }
                }
                if (currentMainDiagnosis == null)
                {
                    foreach (DiagnosticProcedureDiagnosis diag in Controller.Session.SecondaryDiagnoses)
                    {
                        if (diag.DiagnosticProcedure.DiagnosticSteps.GetStepInside(dstep.ID) != null)
                        {
                            currentMainDiagnosis = diag;
                            break;
                        }
                    }
                }
                FillTestResults(currentMainDiagnosis, nodeLayout);
                // The current main diagnosis is assigned before the suspects are computed, because
                // both that and SetSelectedDiagnosis read it. This raises the change event, which
                // refreshes the statistics.
                Controller.Session.CurrentMainDiagnosis = currentMainDiagnosis;
                CalculateAvailableSuspectsFromStep(nodeLayout);
                SetSelectedDiagnosis(currentMainDiagnosis, step);
                Controller.Session.RebuildItemStatuses();
                // Test steps show their test pages. Maintenance steps hide those pages and clear
                // the session's selected test. Procedure and end steps leave the selected test as
                // it was, and every other kind clears it.
                ExecutionType execType = step.Execution.ExecutionKind;
                switch (execType)
                {
                    case ExecutionType.Test:
                        FillTestDetails(step.Execution as TestExecution);
                        break;
                    case ExecutionType.MaintenanceProcedure:
                        FillFaultGroupDetails(step.Execution as MaintenanceProcedureExecution);
                        Controller.Session.SelectedTest = null;
                        break;
                    case ExecutionType.DiagnosticProcedure:
                        break;
                    case ExecutionType.End:
                        break;
                    default:
                        Controller.Session.SelectedTest = null;
                        break;
                }
                // The suspect tree is refilled last, after suspects and item statuses are
                // recomputed.
                primarySuspectTreeGridView1.FillTree();
            }
            // The flow view is repainted even when the selection was cleared.
            eXpressDiagnosticViewPort1.Refresh();
        }
        /// <summary>
        /// Update all available suspects from the indicated step node
        /// </summary>
        /// <param name="node">Selected step node</param>
        public void CalculateAvailableSuspectsFromStep(NodeLayout node)
        {
            // Recomputes each diagnosis's own suspects from this node, then gathers them into the
            // session-wide set.
            WorkbenchSession session = Controller.Session;
            SuspectedFailures suspects = session.AllSuspectedFailures;
            // The aggregate is reset first because the copies below only add to it.
            suspects.Reset();
            // Every diagnosis of the session is recomputed from the same node, not only the one
            // that owns it.
            foreach (DiagnosticProcedureDiagnosis diagnosis in session.Diagnoses)
            {
                CalculateAvailableSuspectsFromStep(diagnosis, node);
            }
            // Which suspects reach the aggregate: each independent sub-diagnosis when the main
            // diagnosis is built from independent procedures; otherwise each primary diagnosis in
            // multiple-diagnosis mode, or else the main diagnosis alone. With no main diagnosis,
            // only multiple-diagnosis mode copies anything, and otherwise the aggregate stays
            // empty.
            if (session.CurrentMainDiagnosis != null)
            {
                if (session.CurrentMainDiagnosis.DiagnosticProcedure.IsIndependentProcedures)
                {
                    foreach (IndependentProcedureDiagnosis d
                            in session.CurrentMainDiagnosis.IndependentDiagnosis)
                    {
                        session.AllSuspectedFailures.CopyFrom(d.SuspectedFailures);
                    }
                }
                else if (session.IsMultipleDiagnosis)
                {
                    foreach (DiagnosticProcedureDiagnosis diagnosis in session.PrimaryDiagnoses)
                    {
                        session.AllSuspectedFailures.CopyFrom(diagnosis.SuspectedFailures);
                    }
                }
                else
                {
                    session.AllSuspectedFailures.CopyFrom(session.CurrentMainDiagnosis.SuspectedFailures);
                }
            }
            else
            {
                if (session.IsMultipleDiagnosis)
                {
                    foreach (DiagnosticProcedureDiagnosis diagnosis in session.PrimaryDiagnoses)
                    {
                        session.AllSuspectedFailures.CopyFrom(diagnosis.SuspectedFailures);
                    }
                }
            }
        }

        /// <summary>
        /// Update all available suspects from the indicated step node
        /// </summary>
        /// <param name="node">Selected step node</param>
        public void CalculateAvailableSuspectsFromStep(DiagnosticProcedureDiagnosis diagnosis, NodeLayout node)
        {
            // These returns come before the reset below, so with no node or no step the diagnosis
            // keeps its previous suspects and pending flag.
            if (node == null) return;
            if (node.CurrentStep == null) return;
            AbstractStep step = node.CurrentStep;
            diagnosis.CalculationPending = false;
            diagnosis.SuspectedFailures.Reset();
            try
            {
                // A diagnosis built from independent procedures takes the union of its
                // sub-diagnoses' suspects, each computed from the same node.
                if (diagnosis.DiagnosticProcedure.IsIndependentProcedures)
                {
                    foreach (IndependentProcedureDiagnosis dprocd in diagnosis.IndependentDiagnosis)
                    {
                        CalculateAvailableSuspectsFromStep(dprocd, node);
                        diagnosis.SuspectedFailures.CopyFrom(dprocd.SuspectedFailures);
                    }
                }
                else
                {
                    // Otherwise suspects are gathered only when the step is not a detection test,
                    // or when the procedure's DetectionApproach, read as a byte, equals 3.
                    if ((node != null) && ((step.IsDetectionTest == false) || ((byte)diagnosis.DiagnosticProcedure.DetectionApproach == 3)))
                    {
                        FillSuspectedFailuresFromStep(diagnosis.SuspectedFailures, node);
                    }
                }
                // Normalize runs on both connection sets once all suspects have been added.
                diagnosis.SuspectedFailures.UpdstreamConnections.Normalize();
                diagnosis.SuspectedFailures.DownstreamConnections.Normalize();
            }
            catch (Exception)
            {
 
            }
        }

        /// <summary>
        /// Clears the sub-diagnosis's pending flag and suspects before checking the node, so a null
        /// node leaves it with no suspects. Suspects are gathered only from a non-detection step or
        /// a procedure node. The set is always marked as not isolated at the end.
        /// </summary>
        private void CalculateAvailableSuspectsFromStep(IndependentProcedureDiagnosis diagnosis, NodeLayout node)
        {
            diagnosis.CalculationPending = false;
            diagnosis.SuspectedFailures.Reset();
            if (node == null) return;
            AbstractStep step = node.CurrentStep;
            if (step != null)
            {
                if ((step.IsDetectionTest == false) || (node.IsDiagnosticProcedureNode == true))
                {
                    FillSuspectedFailuresFromStep(diagnosis.SuspectedFailures, node);
                }
            }
            diagnosis.SuspectedFailures.SetIsolated(false);
        }


        /// <summary>
        /// Dispatches on the step's execution kind. Together with the three helpers below, this
        /// recursion walks forward from the node through pass and fail links and collects suspects
        /// from every maintenance step it reaches; a null node, a step without execution or any
        /// other kind ends a branch.
        /// </summary>
        private void FillSuspectedFailuresFromStep(SuspectedFailures suspects, NodeLayout node)
        {
            if (node == null) return;
            if (node.CurrentStep == null) return;
            AbstractStep currentStep = node.CurrentStep;
            if ((currentStep == null) || (currentStep.Execution == null))
                return;
            ExecutionType et = currentStep.Execution.ExecutionKind;
            switch (et)
            {
                case ExecutionType.Test:
                    FillSuspectedFailuresFromTestStep(suspects, node);
                    break;
                case ExecutionType.MaintenanceProcedure:
                    FillSuspectedFailuresFromMaintenanceStep(suspects, node);
                    break;
                case ExecutionType.DiagnosticProcedure:
                    FillSuspectedFailuresFromProcedureStep(suspects, node);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// The fail link is always followed, and the callee returns on null. The pass link is
        /// followed only from a non-detection step or a procedure node, so below a detection test
        /// only the fail side adds suspects.
        /// </summary>
        private void FillSuspectedFailuresFromTestStep(SuspectedFailures suspects, NodeLayout node)
        {
            if (node == null) return;
            if (node.CurrentStep == null) return;
            AbstractStep currentStep = node.CurrentStep;
            AbstractStep testStep = currentStep;
            if (testStep == null) return;
            if ((currentStep.IsDetectionTest == false) ||
                (node.IsDiagnosticProcedureNode == true))
                if ((node.NextPassStep != null))
                {
                    FillSuspectedFailuresFromStep(suspects, node.NextPassStep);
                }
            FillSuspectedFailuresFromStep(suspects, node.NextFailStep);
        }

        /// <summary>
        /// A maintenance step adds to the suspects directly: it bumps the maintenance count, then
        /// adds the execution's root functions, root failure modes, downstream and upstream
        /// connections, and a repair item for each action of the procedure.
        /// </summary>
        private void FillSuspectedFailuresFromMaintenanceStep(SuspectedFailures suspects, NodeLayout node)
        {
            if (node == null) return;
            if (node.CurrentStep == null) return;
            AbstractStep currentStep = node.CurrentStep;
            AbstractStep manStep = currentStep;
            if (manStep == null) return;
            MaintenanceProcedureExecution execution = (MaintenanceProcedureExecution)manStep.Execution;
            if (execution == null) return;
            suspects.MaintenanceCount++;
            // Each of these loops counts down with a pre-decrement, so a count of 3 visits indices
            // 2, 1 and 0, and a count of 0 visits none.
            for (int root = execution.RootFunction_IDs.Count; --root >= 0;)
            {
                suspects.AddFunction(execution.RootFunction_IDs[root], false);
            }
            for (int rm = execution.RootFailureMode_IDs.Count; --rm >= 0;)
            {
                suspects.AddFailureMode(execution.RootFailureMode_IDs[rm], false);
            }
            for (int downstreamInput = execution.SuspectedConnections.DownstreamInputs.Count;
                    --downstreamInput >= 0;)
            {
                suspects.AddDownstreamConnection(execution.SuspectedConnections.DownstreamInputs[downstreamInput]);
            }
            for (int upstreamInput = execution.SuspectedConnections.UpstreamInputs.Count;
                    --upstreamInput >= 0;)
            {
                suspects.AddUpstreamConnection(execution.SuspectedConnections.UpstreamInputs[upstreamInput]);
            }
            // The procedure is looked up through the static ProjectData.project rather than the
            // controller's design; without a match no repair items are added.
            MaintenanceProcedure mproc = ProjectData.project.FindMaintenanceProcedureByID(execution.ID);
            if (mproc == null) return;
            MaintenanceActionCollection actions = mproc.Actions;
            if (actions != null)
            {
                for (int action = actions.Count; --action >= 0;)
                {
                    MaintenanceAction act = actions[action];
                    // Repair items carry each action's isolated fail probability.
                    suspects.AddRepairItem(act.DesignItem, false, act.IsolatedFailProb);
                }
            }
        }
        /// <summary>
        /// A procedure step adds suspects only when the procedure it runs belongs to a secondary
        /// diagnosis built from independent procedures. Suspects then come from what follows the
        /// step's pass link, because the procedure itself contributes none.
        /// </summary>
        protected void FillSuspectedFailuresFromProcedureStep(SuspectedFailures suspects, NodeLayout node)
        {
            if (node == null) return;
            if (node.CurrentStep == null) return;
            AbstractStep diagnosisStep = node.CurrentStep;
            if (diagnosisStep == null) return;
            DiagnosticProcedureExecution execution = (DiagnosticProcedureExecution)diagnosisStep.Execution;
            if (execution == null) return;
            DiagnosticProcedureDiagnosis diagnosis = null;
            ITroubleshootingProcedure nextProcedure = execution.Procedure;
            // Matches the secondary diagnosis whose Procedure is the procedure this step runs;
            // without a match nothing is added.
            AbstractDiagnosis found = Controller.Session.SecondaryDiagnoses.Find(delegate(DiagnosticProcedureDiagnosis d)
                {
                    return d.Procedure == nextProcedure;
                }
                );
            // The match is narrowed to the diagnosis that owns the procedure; for an independent
            // sub-diagnosis this is its parent.
            if (found is DiagnosticProcedureDiagnosis)
                diagnosis = (found as DiagnosticProcedureDiagnosis);
            else if (found is IndependentProcedureDiagnosis)
                diagnosis = ((IndependentProcedureDiagnosis)found).ParentDiagnosis;
            else
                return;
            if (diagnosis.DiagnosticProcedure.IsIndependentProcedures == false)
                return;
            if ((node.NextPassStep != null))
            {
                FillSuspectedFailuresFromStep(suspects, node.NextPassStep);
            }
        }
        private void MenuItem_FaultGroup_Click(object sender, EventArgs e)
        {
        }
        public EVRALIX.Project.Maintenance.MaintenanceProcedure SelectedProcedure
        {
            get
            {
                return _selectedProcedure;
            }
            set
            {
                _selectedProcedure = value;
            }
        }
        /// <summary>
        /// For every step in the first strategy that runs the selected maintenance procedure, it
        /// expands the tree down to that step and selects it in the flow view. The walk back starts
        /// at the step's prior step and continues through non-detection steps until a detection
        /// test or a step with no prior. It collects the steps passed on the way, nearest first;
        /// the first prior step is not collected. When several steps match, each one redoes the
        /// collapse and selection, so the last match is what stays shown.
        /// </summary>
        void FindInDiagnosticFlow()
        {
            if (Controller == null) return;
            if (Controller.Design == null) return;
            ProjectData project = Controller.Design;
            if (project == null) return;
            MaintenanceProcedure proc = SelectedProcedure;
            if (proc == null) return;
            DiagnosticStrategy strat = project.FirstStrategy;
            if (strat == null) return;
            foreach (DiagnosticProcedure procedure in strat.DiagnosticProcedures)
            {
                foreach (AbstractStep step in procedure.DiagnosticSteps)
                {
                    if (step.Execution.ID != proc.ID) continue;
                    if (step.Execution.ExecutionKind != ExecutionType.MaintenanceProcedure) continue;
                    List<AbstractStep> list = new List<AbstractStep>();
                    AbstractStep prior = step.PriorStep;
                    while ((prior != null) && (prior.IsDetectionTest == false) && (prior.PriorStep != null))
                    {
                        prior = prior.PriorStep;
                        if ((prior.IsDetectionTest == false))
                        {
                            list.Add(prior);
                        }
                    }
                    // prior is now where the walk stopped, normally a detection test. That node is
                    // selected and expanded, then the collected steps are matched from the
                    // farthest back, each among the children of the node matched before. Example:
                    // for D(detection) -> T1 -> T2 -> M, prior starts at T2, moves to T1
                    // (collected) and then to D, where the walk stops; the list is [T1], so D is
                    // selected and T1 is expanded beneath it.
                    if (prior != null)
                    {
                        TreeView_Diagnostics.CollapseAll();
                        if (SelectNodeInTree(TreeView_Diagnostics.Nodes, prior))
                        {
                            TreeView_Diagnostics.SelectedNode.Expand();
                            RadTreeNodeCollection children = TreeView_Diagnostics.SelectedNode.Nodes;
                            int count = list.Count;
                            while (--count >= 0)
                            {
                                AbstractStep s = list[count];
                                bool found = false;
                                for(int i = 0;i < children.Count;i++)
                                {
                                    RadTreeNode child = children[i];
                                    if (child.Tag == s)
                                    {
                                        child.Expand();
                                        children = child.Nodes;
                                        found = true;
                                        break;
                                    }
                                }
                                // A collected step with no matching child stops the expansion, but
                                // the flow view is still moved to the step.
                                if (!found) break;
                            }
                            eXpressDiagnosticViewPort1.SelectNodeForStep(step);
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Depth-first, pre-order search comparing tags by reference; the first match becomes the
        /// selected node and true stops every level of the recursion.
        /// </summary>
        bool SelectNodeInTree(RadTreeNodeCollection nodes, AbstractStep step)
        {
            foreach (RadTreeNode node in nodes)
            {
                if (node.Tag == step)
                {
                    TreeView_Diagnostics.SelectedNode = node;
                    return true;
                }
                if (node.Nodes.Count == 0) continue;
                if (SelectNodeInTree(node.Nodes, step))
                    return true;
            }
            return false;
        }
        /// <summary>
        /// Same search and tree expansion as FindInDiagnosticFlow; only the final call to the flow
        /// view differs, so any change to the walk has to be made in both.
        /// </summary>
        void ShowIsolationSequence()
        {
            if (Controller == null) return;
            if (Controller.Design == null) return;
            ProjectData project = Controller.Design;
            if (project == null) return;
            MaintenanceProcedure proc = SelectedProcedure;
            if (proc == null) return;
            DiagnosticStrategy strat = project.FirstStrategy;
            if (strat == null) return;
            foreach (DiagnosticProcedure procedure in strat.DiagnosticProcedures)
            {
                foreach (AbstractStep step in procedure.DiagnosticSteps)
                {
                    if (step.Execution.ID != proc.ID) continue;
                    if (step.Execution.ExecutionKind != ExecutionType.MaintenanceProcedure) continue;
                    List<AbstractStep> list = new List<AbstractStep>();
                    AbstractStep prior = step.PriorStep;
                    while ((prior != null) && (prior.IsDetectionTest == false) && (prior.PriorStep != null))
                    {
                        prior = prior.PriorStep;
                        if ((prior.IsDetectionTest == false))
                        {
                            list.Add(prior);
                        }
                    }
                    if (prior != null)
                    {
                        TreeView_Diagnostics.CollapseAll();
                        if (SelectNodeInTree(TreeView_Diagnostics.Nodes, prior))
                        {
                            TreeView_Diagnostics.SelectedNode.Expand();
                            RadTreeNodeCollection children = TreeView_Diagnostics.SelectedNode.Nodes;
                            int count = list.Count;
                            while (--count >= 0)
                            {
                                bool found = false;
                                for (int i = 0; i < children.Count;i++)
                                {
                                    RadTreeNode child = children[i];
                                    if (child.Tag == list[count])
                                    {
                                        child.Expand();
                                        children = child.Nodes;
                                        found = true;
                                        break;
                                    }
                                }
                                if (!found) break;
                            }
                            // Asks the flow view to show the isolation sequence that leads to this
                            // maintenance step rather than only selecting it.
                            eXpressDiagnosticViewPort1.ShowIsolationSequenceForStep(step);
                        }
                    }
                }
            }
        }
        private void TabPage_Suspects_Resize(object sender, EventArgs e)
        {
            // Resizing the suspects page resets the suspect grid's column auto-sizing.
            primarySuspectTreeGridView1.ResetColumnAutoSize();
        }

        private void treeControl1_DiagnosticStepSelected(object sender, DiagnosticStepSelectedArgs e)
        {

        }

        private void TSButton_EditConfiguration_Click(object sender, EventArgs e)
        {
            // Opens the paint settings dialog modally on the design and the flow view's paint
            // settings, then rebuilds the flow tree so any changes are drawn. It needs a
            // controller.
            EVRALIX.Controls.DiagnosticFlow.NodeLayoutPaintSettingsForm2 f = new EVRALIX.Controls.DiagnosticFlow.NodeLayoutPaintSettingsForm2(Controller.Design, eXpressDiagnosticViewPort1.PaintSettings);
            f.ShowDialog(this);
            eXpressDiagnosticViewPort1.DiagnosticTree.UpdateTree();
        }

        private void Grid_FaultGroupList_SelectionChanged(object sender, EventArgs e)
        {
            // With no selected cell the selected procedure is cleared, so the find and
            // isolation-sequence items do nothing.
            if (Grid_FaultGroupList.SelectedCells.Count == 0)
            {
                _selectedProcedure = null;
                return;
            }
            ProjectData project = Controller != null ? Controller.Design : null;
            if (project != null)
            {
                // Column 0 of a row holds the procedure ID written by FillFaultGroups; the cast
                // needs it to be an int.
                _selectedProcedure = project.FindMaintenanceProcedureByID((int)Grid_FaultGroupList.SelectedCells[0].RowInfo.Cells[0].Value);
            }
            else
                _selectedProcedure = null;
        }

        private void SetupFaultGroupMenu()
        {
            ProjectData project = Controller != null ? Controller.Design : null;
            // With no design or no items, neither the menu nor the columns change.
            if ((project == null) || (project.Items.Count == 0))
                return;
            // Whether the cost and time menu items stay visible is decided from the first item's
            // attribute templates only.
            Item item = project.Items.List[0];
            if (item.Attributes.GetTemplate("RES_TIME") != null)
                hasCost = true;
            else
                MenuItem_ShowCost.Visibility = ElementVisibility.Collapsed;
            if (item.Attributes.GetTemplate("VAR_COST") != null)
            {
                hasTime = true;
            }
            else
                MenuItem_ShowTime.Visibility = ElementVisibility.Collapsed;
            // Appended columns are numbered from 5, after the grid's existing columns;
            // FillFaultGroups relies on these indices.
            int columnIndex = 5;
            // This sets the columns' context menu
            int si = 3;

            // Each project attribute template that passes HasLowNibbleFlags, other than RES_TIME
            // and VAR_COST, gets a text column, a checked menu item that toggles it, and a
            // selector. Two such templates X and Y give columns 5 and 6 and menu items inserted at
            // positions 3 and 4.
            foreach (ValueTemplate t in project.Attributes)
            {
                if (!t.Entity.HasLowNibbleFlags()) continue;
                if (t.Name.Equals("RES_TIME")) continue;
                if (t.Name.Equals("VAR_COST")) continue;
                GridViewTextBoxColumn textColumn = new GridViewTextBoxColumn(t.Name, t.Name);
                Grid_FaultGroupList.Columns.Add(textColumn);
                // The column is passed as the menu item's tag, which is how
                // AttrItem_ToggleStateChanged finds the column to show or hide.
                RadMenuItem menuItem = new RadMenuItem(string.Format("Show {0}", t.Name), textColumn);
                Menu_FaultGroups.Items.Insert(si++, menuItem);
                // Starts checked to match the new column, which starts visible.
                menuItem.IsChecked = true;
                menuItem.Click += new EventHandler(AttrItem_Click);
                menuItem.ToggleStateChanged += new StateChangedEventHandler(AttrItem_ToggleStateChanged);
                textColumn.Tag = t;
                SelectorList.Add(new ColumnSelector(t, columnIndex++));
            }
        }


        void AttrItem_ToggleStateChanged(object sender, StateChangedEventArgs args)
        {
            RadMenuItem item = sender as RadMenuItem;
            if (item == null) return;
            GridViewTextBoxColumn column = item.Tag as GridViewTextBoxColumn;
            if (column == null) return;
            // The item's check state is the single source for the column's visibility.
            column.IsVisible = item.IsChecked;
        }



        void AttrItem_Click(object sender, EventArgs e)
        {
            RadMenuItem item = sender as RadMenuItem;
            if (item == null) return;
            // Flipping the check raises ToggleStateChanged, which then updates the column.
            item.IsChecked = !item.IsChecked;
        }



        private void FillTree()
        {
            RadTreeNodeCollection tree = TreeView_Diagnostics.Nodes;
            // The tree is emptied before the controller check, so a null controller leaves it
            // blank.
            tree.Clear();
            if (_controller == null) return;
            // The images are reloaded on every fill, in the order that the node-building code
            // indexes them.
            svgImages.Clear();
            var assembly = Assembly.GetExecutingAssembly();
            using (var svgStream = assembly.GetManifestResourceStream("DesignViewer.Images.evralix-diag_tree-test.svg"))
            {
                svgImages.Add(RadSvgImage.FromStream(svgStream));
            }
            using (var svgStream = assembly.GetManifestResourceStream("DesignViewer.Images.evralix-diag_tree-test_disabled.svg"))
            {
                svgImages.Add(RadSvgImage.FromStream(svgStream));
            }
            using (var svgStream = assembly.GetManifestResourceStream("DesignViewer.Images.evralix-diag_tree-step.svg"))
            {
                svgImages.Add(RadSvgImage.FromStream(svgStream));
            }
            using (var svgStream = assembly.GetManifestResourceStream("DesignViewer.Images.evralix-diag_tree-strategy.svg"))
            {
                svgImages.Add(RadSvgImage.FromStream(svgStream));
            }
            using (var svgStream = assembly.GetManifestResourceStream("DesignViewer.Images.evralix-diag_tree-procedure.svg"))
            {
                svgImages.Add(RadSvgImage.FromStream(svgStream));
            }
            DiagnosticStrategy strategy = _controller.Design.FirstStrategy;
            if (strategy == null) return;
            // IsBuilt is cleared on every procedure so each one is placed in the tree only once
            // during this fill: FillProcedureList skips procedures already built, and
            // AddDiagnosticStep marks procedures it nests under a step.
            foreach (DiagnosticProcedure proc in strategy.PrimaryProcedures)
            {
                proc.IsBuilt = false;
            }
            foreach (DiagnosticProcedure proc in strategy.SecondaryProcedures)
            {
                proc.IsBuilt = false;
            }
            // With secondary procedures, the primary and secondary procedures are put under two
            // group nodes.
            if (strategy.SecondaryProcedures.Count > 0)
            {
                RadTreeNode strat = new RadTreeNode("Primary Path");
                strat.Value = 0;
                strat.SvgImage = svgImages[0];
                strat.Tag = strategy.PrimaryProcedures;
                tree.Add(strat);
                FillProcedureList(strategy.PrimaryProcedures, strat.Nodes);
                RadTreeNode secondaryNode = new RadTreeNode("Secondary Path");
                secondaryNode.Value = 0;
                secondaryNode.SvgImage = svgImages[0];
                secondaryNode.Tag = strategy.PrimaryProcedures;
                tree.Add(secondaryNode);
                FillProcedureList(strategy.SecondaryProcedures, secondaryNode.Nodes);
                // When every secondary procedure was already placed under a primary step, the
                // secondary group is empty; both groups are dropped and the primary procedure
                // nodes move to the root.
                if (secondaryNode.Nodes.Count == 0)
                {
                    tree.Remove(secondaryNode);
                    tree.Remove(strat);
                    // The nodes are gathered into a list and the group emptied before they are
                    // added to the root, so no collection is changed while it is being enumerated.
                    List<RadTreeNode> remove = new List<RadTreeNode>();
                    foreach (RadTreeNode node in strat.Nodes)
                    {
                        remove.Add(node);
                    }
                    strat.Nodes.Clear();
                    foreach (RadTreeNode node in remove)
                    {
                        tree.Add(node);
                    }
                }
            }
            else
                FillProcedureList(strategy.PrimaryProcedures, TreeView_Diagnostics.Nodes);
        }


        /// <summary>
        /// Adds a node for each procedure not yet built, tagged with the procedure. Each detection
        /// step of the procedure goes beneath it, added without its pass chain.
        /// </summary>
        void FillProcedureList(DiagnosticProcedureCollection procedures, RadTreeNodeCollection nodes)
        {
            foreach (DiagnosticProcedure proc in procedures)
            {
                if (proc.IsBuilt) continue;
                proc.IsBuilt = true;
                RadTreeNode child = new RadTreeNode();
                child.Tag = proc;
                nodes.Add(child);
                child.Text = proc.Name;
                child.SvgImage = svgImages[0];
                child.Value = 2;
                foreach (AbstractStep step in proc.DetectionSteps)
                {
                    AddDiagnosticStep(child.Nodes, step, proc, true);
                }
            }
        }

        /// <summary>
        /// Adds the step's node and recurses. Its pass successor goes into the same collection as a
        /// sibling unless noPassStep is set; the fail steps of a test become its children, resolved
        /// by ID within the procedure. A procedure step gets the called procedure's detection steps
        /// nested under it.
        /// </summary>
        void AddDiagnosticStep(RadTreeNodeCollection nodes, AbstractStep step, DiagnosticProcedure procedure, bool noPassStep)
        {
            RadTreeNode node = new RadTreeNode();
            node.Tag = step;
            ExecutionType execType = step.Execution.ExecutionKind;
            node.Text = GetStepNodeName(step);
            switch (execType)
            {
                case ExecutionType.Test:
                case ExecutionType.DiagnosticProcedure:
                    node.Value = 3;
                    node.SvgImage = svgImages[3];
                    break;
                case ExecutionType.MaintenanceProcedure:
                    node.Value = 4;
                    node.SvgImage = svgImages[4];
                    break;
                default:
                    break;
            }
            nodes.Add(node);
            // Example: a detection test D with pass step P and fail step F is added with
            // noPassStep set, so P is left out and F becomes D's child; if F passes to G, G is
            // added beside F under D.
            if (step.NextPassStep != null)
            {
                if (noPassStep == false)
                    AddDiagnosticStep(nodes, step.NextPassStep, procedure, false);
            }
            if (step.Execution.ExecutionKind == ExecutionType.Test)
            {
                foreach (NextTestStep next in ((TestExecution)step.Execution).FailSteps)
                {
                    if (next == null) continue;
                    // A fail step with a null entry or an ID not found in the procedure is
                    // skipped.
                    AbstractStep ds = procedure.DiagnosticSteps.Find(next.DiagnosticStep_ID);
                    if (ds == null) continue;

                    AddDiagnosticStep(node.Nodes, ds, procedure, false);
                }
                return;
            }
            if (step.Execution.ExecutionKind != ExecutionType.DiagnosticProcedure) return;
            DiagnosticProcedure proc = ((DiagnosticProcedureExecution)step.Execution).Procedure;
            // Marking the called procedure as built keeps FillProcedureList from listing it again
            // at the top level.
            proc.IsBuilt = true;
            foreach (AbstractStep detectionStep in proc.DetectionSteps)
            {
                AddDiagnosticStep(node.Nodes, detectionStep, proc, true);
            }
        }
        /// <summary>
        /// Builds the display text for a step from its execution kind. A test step gives "step name
        /// - test details name", or "step name - description" when the test or its details are
        /// missing. A maintenance step gives "procedure name - description" when the procedure has
        /// a description, or else the step name. Any other kind gives an empty string.
        /// </summary>
        internal string GetStepNodeName(AbstractStep step)
        {
            string formatedName;
            switch (step.Execution.ExecutionKind)
            {
                // A procedure step is the only case that reaches the code after the switch; it
                // starts from the called procedure's name.
                case ExecutionType.DiagnosticProcedure:
                    var dExecution = (DiagnosticProcedureExecution)step.Execution;
                    formatedName = dExecution.Procedure.Name;
                    break;
                case ExecutionType.Test:
                    Test test = ((TestExecution)step.Execution).Test;
                    if (test != null)
                        if (test.TestDetails != null)
                        {
                            return String.Format("{0} - {1}", step.Name, test.TestDetails.Name);
                        }
                    return String.Format("{0} - {1}", step.Name, step.Description);

                case ExecutionType.MaintenanceProcedure:
                    var execution = step.Execution as MaintenanceProcedureExecution;
                    MaintenanceProcedure procedure = Controller.Design.FindMaintenanceProcedureByID(execution.ID);
                    if (procedure != null)
                    {
                        if (((string.IsNullOrEmpty(procedure.Description) == false)))
                        {
                            return String.Format("{0} - {1}", procedure.Name, procedure.Description);
                        }
                    }
                    return step.Name;
                default:
                    return string.Empty;
            }
            // When the step description contains " - ", the text before the first separator
            // replaces the procedure name: a description "Power check - main" gives "StepName -
            // Power check".
            if (step.Description.Contains(" - "))
            {
                int separatorIndex = step.Description.IndexOf(" - ");
                if ((separatorIndex >= 0) && (separatorIndex < step.Description.Length))
                {
                    formatedName = step.Description.Substring(0, separatorIndex);
                }
            }
            return String.Format("{0} - {1}", step.Name, formatedName);
        }
        private void TreeView_Diagnostics_SelectedNodeChanged(object sender, RadTreeViewEventArgs e)
        {
            // Resolves the selection to a step and the nearest enclosing procedure, then to the
            // diagnosis that owns that procedure.
            AbstractStep step = null;
            AbstractDiagnosis currentMainDiagnosis = null;
            ITroubleshootingProcedure selectedProcedure = null;
            if (TreeView_Diagnostics.SelectedNode != null)
            {
                if (TreeView_Diagnostics.SelectedNode.Tag is AbstractStep)
                {
                    step = (AbstractStep)TreeView_Diagnostics.SelectedNode.Tag;
                    RadTreeNode parent = TreeView_Diagnostics.SelectedNode;
                    // Walks up from the step to its nearest ancestor tagged with any
                    // troubleshooting procedure, which may be a diagnostic procedure or another
                    // kind.
                    while (parent != null)
                    {
                        if (parent.Tag is ITroubleshootingProcedure)
                            break;
                        parent = parent.Parent;
                    }
                    if (parent != null)
                        selectedProcedure = parent.Tag as ITroubleshootingProcedure;
                }
                else if (TreeView_Diagnostics.SelectedNode.Tag is ITroubleshootingProcedure)
                {
                    selectedProcedure = (ITroubleshootingProcedure)TreeView_Diagnostics.SelectedNode.Tag;
                }
                if (selectedProcedure != null)
                {
                    if (Controller != null)
                    {
                        // A diagnostic procedure is matched to the session diagnosis for that same
                        // procedure object; any other procedure kind is matched by ID among the
                        // independent sub-diagnoses of each session diagnosis.
                        if (selectedProcedure is DiagnosticProcedure)
                        {
                            currentMainDiagnosis = Controller.Session.Diagnoses.Find(delegate(
                                                            DiagnosticProcedureDiagnosis d)
                            {
                                return (d.DiagnosticProcedure == selectedProcedure);
                            });
                        }
                        else
                        {
                            foreach (DiagnosticProcedureDiagnosis paramd in Controller.Session.Diagnoses)
                            {
                                foreach (IndependentProcedureDiagnosis ind in paramd.IndependentDiagnosis)
                                {
                                    // The chosen sub-diagnosis is the one whose independent
                                    // procedure has the same ID as the selected procedure.
                                    if (ind.IndependentProcedure.ID != selectedProcedure.ID) continue;
                                    currentMainDiagnosis = ind;
                                    break;
                                }
                                if (currentMainDiagnosis != null)
                                    break;
                            }
                        }
                    }
                }
            }
            // An independent sub-diagnosis makes its parent the current main diagnosis and becomes
            // the selected diagnosis itself. When nothing matched, the current main diagnosis is
            // left as it was.
            if (currentMainDiagnosis is DiagnosticProcedureDiagnosis)
            {
                Controller.Session.CurrentMainDiagnosis = (DiagnosticProcedureDiagnosis)currentMainDiagnosis;
            }
            else if (currentMainDiagnosis is IndependentProcedureDiagnosis)
            {
                IndependentProcedureDiagnosis ind = (IndependentProcedureDiagnosis)currentMainDiagnosis;
                Controller.Session.CurrentMainDiagnosis = ind.ParentDiagnosis;
                Controller.Session.SelectedDiagnosis = ind;
            }
            // Positions the current main diagnosis on the step using the last compiled results,
            // which are not rebuilt here. The SelectedDiagnosis set above may be replaced in this
            // block.
            DiagnosticStep atstep = (step == null ? null : step.GetDiagnosticStep());
            DiagnosticProcedureDiagnosis groupDiagnosis =  Controller == null ? null : Controller.Session.CurrentMainDiagnosis;
            if (groupDiagnosis != null)
            {
                TestResults collectedResults = (Controller.Session == null ? null : Controller.Session.CollectedTestResults.CompiledResults);
                groupDiagnosis.SetCurrentStep(atstep, collectedResults);
                if (groupDiagnosis.DiagnosticProcedure.IsIndependentProcedures)
                {
                    groupDiagnosis.IndependentDiagnosis.UpdateConclusions();
                    DiagnosticStep ds = (atstep == null ? null : atstep.FindDetectionAncestor());
                    IndependentProcedureDiagnosis preview = groupDiagnosis.IndependentDiagnosis.GetIndependentProcedureDiagnosis(ds, groupDiagnosis, collectedResults, Controller.Session);
                    if (preview != null)
                    {
                        // Unlike SetSelectedDiagnosis, there is no fallback to the step itself
                        // when the independent procedure has no step with this ID.
                        preview.SetCurrentStep(preview.IndependentProcedure.DiagnosticSteps.GetStepInside(atstep.ID), collectedResults);
                    }
                    Controller.Session.SelectedDiagnosis = preview;
                }
                else
                    Controller.Session.SelectedDiagnosis = Controller.Session.CurrentMainDiagnosis;
            }
            // The flow view shows the selected step, or the whole procedure when a procedure node
            // was chosen.
            if (step != null)
                eXpressDiagnosticViewPort1.SetStep(step);
            else
                eXpressDiagnosticViewPort1.SetProcedure(selectedProcedure);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Disposes the designer's component container on an explicit dispose before the
                // base form disposes its controls.
                if (components != null) components.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
