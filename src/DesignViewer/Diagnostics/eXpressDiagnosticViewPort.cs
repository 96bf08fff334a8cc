/*
 * A Panel that hosts one diagnostic tree control, passes a design to it and re-raises its node
 * selections as its own NodeSelected event. SetStep, SetProcedure and ShowIsolationSequenceForStep
 * turn steps into StepOutcomeID values and pass them to the tree. SetProcedure expands each
 * detection step into one outcome per fail branch when it has more than one, or outcome 1
 * otherwise. It then sends the whole list to the tree in one call.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

using EVRALIX.Project.Diagnostics;
using EVRALIX.Controls.DiagnosticFlow;
using EVRALIX.Project;
namespace DesignViewer.Diagnostics
{
    public class eXpressDiagnosticViewPort : Panel
    {
        /// <summary>
        /// Created in the constructor, placed at the origin and added to Controls, so this panel
        /// owns it.
        /// </summary>
        EVRALIX.Controls.DiagnosticFlow.eXpressDiagnosticTreeControl diagnosticTree;

        public event NodeSelectedHandler NodeSelected;
        public void SetDesign(EVRALIX.Project.ProjectData design)
        {
            diagnosticTree.Design = design;
        }

        public NodeLayoutPaintSettings PaintSettings { get { return diagnosticTree.PaintSettings; } }

        /// <summary>
        /// Sets an individual step for display into the diagnostic tree...
        /// Used to show single steps... lone nuts without branches...
        /// </summary>
        public void SetStep(AbstractStep step)
        {
            if (step != null)
                diagnosticTree.ActivateOutcome(new StepOutcomeID(step, 1));
            
        }

        /// <summary>
        /// Set an overall diagnostic procedure to show...
        /// </summary>

        public void SetProcedure(ITroubleshootingProcedure procedure)
        {
            // Procedure kinds other than these two leave the tree unchanged.
            if (procedure is DiagnosticProcedure)
            {
                var dp = procedure as DiagnosticProcedure;

                // A procedure flagged as made of independent procedures shows an empty tree, which
                // is redrawn at once.
                if(dp.IsIndependentProcedures)
                {
                    diagnosticTree.ClearNodes();
                    diagnosticTree.Refresh();
                    return;
                }

                var newSteps = new List<StepOutcomeID>();

                foreach (AbstractStep step in dp.DetectionSteps)
                {
                    // Three fail steps yield outcomes 0, 1 and 2; zero or one fail step yields
                    // only outcome 1.
                    if (step.NextFailSteps.Count > 1)
                    {
                        var fails = step.NextFailSteps.Count;
                        for (int k = 0; k < fails; k++)
                            newSteps.Add(new StepOutcomeID(step, k));
                    }
                    else
                        newSteps.Add(new StepOutcomeID(step, 1));

                }

                // The last outcome belongs to the last detection step, so its pass successor is
                // appended as outcome 1. An empty list skips this.
                if (newSteps.Count > 0 &&
                    newSteps[newSteps.Count - 1].Step.NextPassStep != null)
                {
                    newSteps.Add(new StepOutcomeID(newSteps[newSteps.Count - 1].Step.NextPassStep, 1));
                }

                diagnosticTree.ActivateOutcomes(newSteps);
            }
            else if (procedure is IndependentProcedure)
            {
                // Uses the same branch expansion as above, but activates each outcome separately
                // instead of as one list.
                var firstStep = (procedure as IndependentProcedure).FirstStep;

                if (firstStep.NextFailSteps.Count > 1)
                {
                    int fails = firstStep.NextFailSteps.Count;
                    for (int j = 0; j < fails; j++)
                    {
                        diagnosticTree.ActivateOutcome(new StepOutcomeID(firstStep, j));
                    }
                }
                else
                    diagnosticTree.ActivateOutcome(new StepOutcomeID(firstStep, 1));
            }
        }

        public void SelectNodeForStep(AbstractStep step)
        {
            // Matches by reference, and the first match wins; with no match the current node stays
            // as it is.
            foreach (var n in diagnosticTree.CurrentNodes)
            {
                if(n.CurrentStep == step)
                {
                    diagnosticTree.CurrentNode = n;
                    return;
                }
            }
        }


        public void ShowIsolationSequenceForStep(AbstractStep step)
        {
            DiagnosticTree.ShowOutcome(new StepOutcomeID(step, 1));
        }

       
        public EVRALIX.Controls.DiagnosticFlow.eXpressDiagnosticTreeControl DiagnosticTree { get { return diagnosticTree; } }

        public eXpressDiagnosticViewPort()
        {
            diagnosticTree = new eXpressDiagnosticTreeControl();
            // The tree's selections reach NodeSelected subscribers with the tree as sender.
            diagnosticTree.SelectedNodeChanged += diagnosticTree_NodeSelected;
            diagnosticTree.Location = new Point(0, 0);
            Controls.Add(diagnosticTree);
            BackColor = EVRALIX.Draw.DefaultColors.ControlBackground;
            DoubleBuffered = true;
            
        }

      
 

        void diagnosticTree_NodeSelected(object sender, NodeSelectedArgs e)
        {
            if (NodeSelected!= null)
                NodeSelected(sender, e);
        }

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
            // Removes every handler after base disposal, so this panel no longer holds references
            // to its subscribers.
            if (disposing && NodeSelected != null)
            {
                foreach (NodeSelectedHandler del in NodeSelected.GetInvocationList())
                {
                    NodeSelected -= del;
                }
            }
        }
    }
}
