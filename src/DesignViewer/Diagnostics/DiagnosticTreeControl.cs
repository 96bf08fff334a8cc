/*
 * Builds a Telerik tree from the first diagnostic strategy of the controller's design and reports
 * what the user selects in it. Procedures become nodes with their detection steps beneath them.
 * Pass steps are added as siblings, while fail steps and the steps of nested procedures become
 * children. Assigning Controller rebuilds the tree. A selection change resolves the step, its
 * enclosing procedure and a matching diagnosis from the controller's session, then raises
 * DiagnosticStepSelected. The procedures' IsBuilt flags are shared state: each fill resets them,
 * and they keep a procedure from getting a second procedure node.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using EVRALIX.Project.Diagnostics;
using Telerik.WinControls.UI;

namespace DesignViewer.Diagnostics
{
    public class DiagnosticTreeControl : RadTreeView
    {
        private DesignViewerController _controller;
        public DesignViewerController Controller
        {
            get
            {
                return this._controller;
            }
            set
            {
                // Assigning the same controller again does nothing. Any other value, null
                // included, clears the tree and rebuilds it through FillTree.
                if (this._controller == value)
                {
                    return;
                }
                this._controller = value;
                this.FillTree();
            }
        }

        /// <summary>
        /// Raised on every selection change, even when nothing resolves, so the diagnosis,
        /// procedure and step in the args may each be null.
        /// </summary>
        public event DiagnosticStepSelectedHandler DiagnosticStepSelected;

        protected virtual void OnDiagnosticStepSelected(DiagnosticStepSelectedArgs e)
        {
            if (this.DiagnosticStepSelected != null)
            {
                this.DiagnosticStepSelected(this, e);
            }
        }

        public DiagnosticTreeControl()
        {
            this.SelectedNodeChanged += DiagnosticTreeControl_SelectedNodeChanged;
        }

        /// <summary>
        /// A step node yields the step and its nearest ancestor tagged with a procedure. A
        /// procedure node yields only the procedure. Folder nodes and other tags leave all three
        /// values null, and a diagnosis is looked up only when both a procedure and a Controller
        /// exist.
        /// </summary>
        private void DiagnosticTreeControl_SelectedNodeChanged(object sender, RadTreeViewEventArgs e)
        {
            AbstractDiagnosis foundDiagnosis = null;
            AbstractStep selectedDiagnosticStep = null;
            ITroubleshootingProcedure selectedProcedure = null;

            if (this.SelectedNode != null)
            {
                if (this.SelectedNode.Tag is AbstractStep)
                {
                    selectedDiagnosticStep = (AbstractStep)this.SelectedNode.Tag;

                    // Steps of a nested procedure hang under a step node rather than a procedure
                    // node, so this walk ends at the top-level procedure that contains them.
                    RadTreeNode parentProcedureNode = this.SelectedNode;
                    while (parentProcedureNode != null && !(parentProcedureNode.Tag is ITroubleshootingProcedure))
                    {
                        parentProcedureNode = parentProcedureNode.Parent;
                    }
                    if (parentProcedureNode != null)
                    {
                        selectedProcedure = parentProcedureNode.Tag as ITroubleshootingProcedure;
                    }
                }
                else if (this.SelectedNode.Tag is ITroubleshootingProcedure)
                {
                    selectedProcedure = (ITroubleshootingProcedure)this.SelectedNode.Tag;
                }

                if (selectedProcedure != null)
                {
                    if (this.Controller != null)
                    {
                        if (selectedProcedure is DiagnosticProcedure)
                        {
                            // Plain diagnostic procedures are matched against session diagnoses by
                            // reference, and the first match wins.
                            foundDiagnosis = this.Controller.Session.Diagnoses.Find(d => d.DiagnosticProcedure == selectedProcedure);
                        }
                        else
                        {
                            // Check procedure diagnoses
                            foreach (DiagnosticProcedureDiagnosis diagnosis in this.Controller.Session.Diagnoses)
                            {
                                // Inside each session diagnosis, the first independent diagnosis
                                // whose procedure ID equals the selected procedure's ID is
                                // taken. The outer loop stops at the first match.
                                foreach (IndependentProcedureDiagnosis independentProcedureDiagnosis in diagnosis.IndependentDiagnosis)
                                {
                                    // Any other procedure kind is matched by ID against each
                                    // diagnosis's independent diagnoses.
                                    if (independentProcedureDiagnosis.IndependentProcedure.ID == selectedProcedure.ID)
                                    {
                                        foundDiagnosis = independentProcedureDiagnosis;
                                        break;
                                    }
                                }

                                if (foundDiagnosis != null)
                                    break;
                            }
                        }
                    }
                }
            }

            // Raised even when no node is selected, so listeners can clear their view.
            this.OnDiagnosticStepSelected(new DiagnosticStepSelectedArgs(foundDiagnosis, selectedProcedure, selectedDiagnosticStep));
        }

        private void FillTree()
        {
            RadTreeNodeCollection root = this.Nodes;
            // Clearing first means a null controller or a missing first strategy leaves an empty
            // tree.
            root.Clear();

            if (this._controller == null)
                return;

            DiagnosticStrategy firstStrategy = this._controller.Design.FirstStrategy;
            if (firstStrategy == null)
                return;

            // FillProcedureList skips procedures already marked as built, so without this reset a
            // rebuild after a controller change would leave those procedures out.
            foreach (DiagnosticProcedure primaryProc in firstStrategy.PrimaryProcedures)
                primaryProc.IsBuilt = false;

            foreach (DiagnosticProcedure secondaryProc in firstStrategy.SecondaryProcedures)
                secondaryProc.IsBuilt = false;

            // If strategy has secondary procedures, build primary and secondary trees
            if (firstStrategy.SecondaryProcedures.Count > 0)
            {
                // Both folders exist only when the strategy lists secondary procedures.
                RadTreeNode primaryProceduresFolder = new RadTreeNode("Primary Diagnostic Procedure(s)");
                primaryProceduresFolder.ImageIndex = 0;
                primaryProceduresFolder.Tag = firstStrategy.PrimaryProcedures;
                root.Add(primaryProceduresFolder);
                
                RadTreeNode secondaryProceduresFolder = new RadTreeNode("Secondary Diagnostic Procedure(s)");
                secondaryProceduresFolder.ImageIndex = 0;
                secondaryProceduresFolder.Tag = firstStrategy.PrimaryProcedures;
                root.Add(secondaryProceduresFolder);

                // Get steps for primary procedure(s)
                FillProcedureList(firstStrategy.PrimaryProcedures, primaryProceduresFolder.Nodes);
                // Secondary procedures are filled after the primary ones. Any secondary procedure
                // already reached as a nested procedure under a primary step is marked as built
                // and skipped here, so this folder can end up empty.
                FillProcedureList(firstStrategy.SecondaryProcedures, secondaryProceduresFolder.Nodes);

                // Without secondary entries, show the primary procedures at the top level
                if (secondaryProceduresFolder.Nodes.Count == 0)
                {
                    // Both folders are removed. The primary children are copied out and detached
                    // from their folder, then added back to the root in their original order.
                    root.Remove(secondaryProceduresFolder);
                    root.Remove(primaryProceduresFolder);

                    List<RadTreeNode> primaryNodes = new List<RadTreeNode>();
                    foreach (RadTreeNode primaryNode in primaryProceduresFolder.Nodes)
                        primaryNodes.Add(primaryNode);
                    primaryProceduresFolder.Nodes.Clear();

                    foreach (RadTreeNode primaryNode in primaryNodes)
                        root.Add(primaryNode);
                }
            }
            else
            {
                // With no secondary procedures, the primary procedure nodes go straight into the
                // root with no folder around them.
                FillProcedureList(firstStrategy.PrimaryProcedures, root);
            }
        }

        /// <summary>
        /// Adds one node per procedure not yet built, marks that procedure as built and adds its
        /// detection steps. Those steps pass noPassStep as true, so their own pass links are not
        /// followed.
        /// </summary>
        private void FillProcedureList(DiagnosticProcedureCollection procedures, RadTreeNodeCollection nodes)
        {
            foreach (DiagnosticProcedure procedure in procedures)
            {
                if (procedure.IsBuilt)
                    continue;

                procedure.IsBuilt = true;


                RadTreeNode sub = new RadTreeNode(procedure.Name);
                nodes.Add(sub);

                sub.ImageIndex = 1;
                sub.Tag = procedure;

                foreach (AbstractStep step in procedure.DetectionSteps)
                {
                    this.AddDiagnosticStep(sub.Nodes, step, procedure, true);
                }
            }
        }

        /// <summary>
        /// Recursive. A pass chain is flattened into the same collection as siblings, while fail
        /// steps and nested procedure steps go into the new node's children. For example, step C
        /// added with noPassStep false whose NextPassStep is D gives C and D side by side. If D is
        /// a test with fail step E, E goes under D.
        /// </summary>
        private void AddDiagnosticStep(RadTreeNodeCollection nodes, AbstractStep step, DiagnosticProcedure procedure, bool noPassStep)
        {
            RadTreeNode stepNode = new RadTreeNode();

            stepNode.Tag = step;
            // The label is assigned to Text.
            stepNode.Text = this.GetStepNodeName(step);

            // Procedure and test steps use image 2, and maintenance steps use image 0. Any other
            // kind keeps the node's default image.
            if (step.Execution.ExecutionKind == ExecutionType.DiagnosticProcedure)
            {
                stepNode.ImageIndex = 2;
            }
            else if (step.Execution.ExecutionKind == ExecutionType.Test)
            {
                stepNode.ImageIndex = 2;
            }
            else if (step.Execution.ExecutionKind == ExecutionType.MaintenanceProcedure)
            {
                stepNode.ImageIndex = 0;
            }

            nodes.Add(stepNode);

            // Add pass step
            if (step.NextPassStep != null && !noPassStep)
            {
                this.AddDiagnosticStep(nodes, step.NextPassStep, procedure, false);
            }

            // Add failed steps
            if (step.Execution.ExecutionKind == ExecutionType.Test)
            {
                TestExecution stepExecution = (TestExecution)step.Execution;
                foreach (NextTestStep nextTestStep in stepExecution.FailSteps)
                {
                    if (nextTestStep == null)
                        continue;

                    // Fail steps are resolved by ID within the current procedure's steps. Null
                    // entries and IDs that are not found are skipped.
                    AbstractStep found = procedure.DiagnosticSteps.Find(nextTestStep.DiagnosticStep_ID);
                    if (found != null)
                        this.AddDiagnosticStep(stepNode.Nodes, found, procedure, false);
                }
            }
            else if (step.Execution.ExecutionKind == ExecutionType.DiagnosticProcedure)
            {
                DiagnosticProcedure childProcedure = ((DiagnosticProcedureExecution)step.Execution).Procedure;
                // Marking the nested procedure as built stops FillProcedureList from also giving
                // it its own procedure node if it appears later in the primary or secondary list.
                childProcedure.IsBuilt = true;

                foreach (AbstractStep detectionStep in childProcedure.DetectionSteps)
                {
                    this.AddDiagnosticStep(stepNode.Nodes, detectionStep, childProcedure, true);
                }
            }
        }

        /// <summary>
        /// Labels take the form "name, detail", where the detail depends on the execution kind.
        /// </summary>
        internal string GetStepNodeName(AbstractStep step)
        {
            switch (step.Execution.ExecutionKind)
            {
                case ExecutionType.DiagnosticProcedure:
                    string description = ((DiagnosticProcedureExecution)step.Execution).Procedure.Name;
                    // Text before the first ", " in the description replaces the nested
                    // procedure's name. For example, step S1 with description "Check pump, then
                    // valve" gives the label "S1, Check pump". A description without ", " gives
                    // "S1, " followed by the nested procedure's name.
                    if (step.Description.Contains(", "))
                    {
                        int separatorIndex = step.Description.IndexOf(", ");
                        if (separatorIndex >= 0 && separatorIndex < step.Description.Length)
                        {
                            description = step.Description.Substring(0, separatorIndex);
                        }
                    }
                    return string.Concat(step.Name, ", ", description);
                case ExecutionType.Test:
                    EVRALIX.Project.Tests.Test test = ((TestExecution)step.Execution).Test;
                    // The test's details name is used when it is available; otherwise the step
                    // description is used.
                    if (test != null && test.TestDetails != null)
                    {
                        return string.Concat(step.Name, ", ", test.TestDetails.Name);
                    }
                    return string.Concat(step.Name, ", ", step.Description);
                case ExecutionType.MaintenanceProcedure:
                    EVRALIX.Project.Diagnostics.MaintenanceProcedureExecution mpExecution = (EVRALIX.Project.Diagnostics.MaintenanceProcedureExecution)step.Execution;
                    // The lookup goes through Controller.Design. If a maintenance procedure is
                    // found and its description is not blank, the label uses that procedure's name
                    // and description instead of the step name.
                    EVRALIX.Project.Maintenance.MaintenanceProcedure mp = this.Controller.Design.FindMaintProc(mpExecution.ID);

                    if (mp != null)
                    {
                        if (!string.IsNullOrWhiteSpace(mp.Description))
                        {
                            return string.Concat(mp.Name, ", ", mp.Description);
                        }
                    }
                    // Used when no maintenance procedure is found or its description is blank.
                    return step.Name;
                default:
                    // Any other execution kind gets an empty label.
                    return string.Empty;
            }
        }
    }
}
