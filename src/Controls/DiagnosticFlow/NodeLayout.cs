/*
 * Lays out and paints one box of a diagnostic flow tree for a diagnostic step, test or procedure.
 * Nodes are linked into a tree through PriorStep and NextPassStep/NextFailStep; nodes that share
 * one CurrentStep and are chained through NextPassStep act as the rows of that step. Every change
 * to position or size goes through the bounds setters, which call AdjustBounds to widen the step's
 * stored TopLeft/BottomRight so that the step encloses its nodes. SeqType and SeqState keep each
 * other consistent, resize the node and ask TreeControl to repaint. A node is built (init applies
 * defaults by column), sized with LayoutItems from the paint settings, then drawn with PaintNode.
 */
using System;
using System.Linq;
using System.Drawing;
using EVRALIX.Project.Diagnostics;
using EVRALIX.Project.Maintenance;
using EVRALIX.Project.Tests;

namespace EVRALIX.Controls.DiagnosticFlow
{
    /// <summary>
    /// One laid-out box of the tree. Comparing PriorStep.CurrentStep with CurrentStep (as
    /// LayoutItems and IsFirstOutcome do) tells whether this box repeats the step of the box above
    /// it.
    /// </summary>
    public class NodeLayout
    {
        /// <summary>
        /// Column index given by the caller; init gives the fault-group defaults only to columns 0,
        /// 1 and 2, so other columns keep zero default widths and line counts.
        /// </summary>
        public int NodeColumn { get; set; }
        /// <summary>
        /// Copied from the step's ID at construction, 0 when no step was given; Test_ID follows the
        /// same rule with the test.
        /// </summary>
        public int DiagnosticStep_ID { get; set; }
        public int Test_ID { get; set; }
        /// <summary>
        /// Parent box, null for a root. The first two constructors also write this node into the
        /// parent's NextPassStep or NextFailStep.
        /// </summary>
        public NodeLayout PriorStep { get; set; }
        private AbstractStep _currentStep;
        public AbstractStep CurrentStep { get { return _currentStep; } }
        private bool _isDiagnosticProcedureNode;
        private AbstractStep _diagnosticProcedureStep;
        public AbstractStep DiagnosticProcedureStep { get { return _diagnosticProcedureStep; } }
        public bool IsDiagnosticProcedureNode { get { return _isDiagnosticProcedureNode; } }
        private Test _test;
        public Test Test { get { return _test; } }
        public NodeLayout NextPassStep { get; set; }
        public NodeLayout NextFailStep { get; set; }
        public eXpressDiagnosticTreeControl TreeControl { get; set; }
        public Point FullStepControlLocation { get; set; }
        public int FailOutcome { get; set; }

        /// <summary>
        /// Links the new node under priorStep, on the pass branch when priorStepOutcome is true and
        /// on the fail branch otherwise, replacing any node already there. init runs last because
        /// it reads NodeColumn and CurrentStep set above.
        /// </summary>
        public NodeLayout(eXpressDiagnosticTreeControl t, int nodeColumn, int failOutcome, NodeLayout priorStep, 
            AbstractStep currentStep, MaintenanceProcedure maintenanceProcedure, Test test, bool priorStepOutcome)
        {
            TreeControl = t;
            if (priorStep != null)
            {
                if (priorStepOutcome)
                    priorStep.NextPassStep = this;
                else
                    priorStep.NextFailStep = this;
            }
            PriorStep = priorStep;
            NodeColumn = nodeColumn;
            FailOutcome = failOutcome;
            _currentStep = currentStep;
            DiagnosticStep_ID = currentStep != null ? currentStep.ID : 0;
            MaintenanceProcedure = maintenanceProcedure;
            _test = test;
            Test_ID = test != null ? test.ID : 0;
            // The Location setter already runs AdjustBounds with a zero size, so a step whose
            // TopLeft has positive coordinates is pulled to (0,0) here.
            Location = new Point(0, 0);
            FullStepControlLocation = new Point(0, 0);
            _diagnosticProcedureStep = null;
            _isDiagnosticProcedureNode = false;
            init();
        }

        /// <summary>
        /// Same linking as the first constructor; additionally the node counts as a
        /// diagnostic-procedure node exactly when cDiagnosticProcedureStep is non-null, and that
        /// step is kept.
        /// </summary>
        public NodeLayout(eXpressDiagnosticTreeControl t, int cNodeColumn, int cFailOutcome, NodeLayout cPriorStep,
            AbstractStep cCurrentStep, MaintenanceProcedure maintenanceProcedure, Test cTest, bool cPriorStepOutcome, AbstractStep cDiagnosticProcedureStep)
        {
            TreeControl = t;
            if (cPriorStep != null)
            {
                if (cPriorStepOutcome)
                    cPriorStep.NextPassStep = this;
                else
                    cPriorStep.NextFailStep = this;
            }
            NodeColumn = cNodeColumn;
            FailOutcome = cFailOutcome;
            PriorStep = cPriorStep;
            _currentStep = cCurrentStep;
            DiagnosticStep_ID = cCurrentStep != null ? cCurrentStep.ID : 0;
            MaintenanceProcedure = maintenanceProcedure;
            _test = cTest;
            Test_ID = cTest != null ? cTest.ID : 0;
            Location = new Point(0, 0);
            FullStepControlLocation = new Point(0, 0);
            _isDiagnosticProcedureNode = cDiagnosticProcedureStep != null;
            _diagnosticProcedureStep = cDiagnosticProcedureStep;
            init();
        }

        /// <summary>
        /// Places the node at (x, y) and records cPriorStep, but unlike the other constructors
        /// never writes the prior node's NextPassStep or NextFailStep.
        /// </summary>
        public NodeLayout(eXpressDiagnosticTreeControl t, int cNodeColumn, int cFailOutcome, NodeLayout cPriorStep,
            DiagnosticStep cCurrentStep, MaintenanceProcedure maintenanceProcedure, Test cTest, int x, int y, string test)
        {
            TreeControl = t;
            NodeColumn = cNodeColumn;
            FailOutcome = cFailOutcome;
            PriorStep = cPriorStep;
            _currentStep = cCurrentStep;
            DiagnosticStep_ID = cCurrentStep != null ? cCurrentStep.ID : 0;
            MaintenanceProcedure = maintenanceProcedure;
            _test = cTest;
            Test_ID = cTest != null ? cTest.ID : 0;
            // This position survives init, which only resets Size.
            Location = new Point(x, y);
            FullStepControlLocation = new Point(0, 0);
            _isDiagnosticProcedureNode = false;
            _diagnosticProcedureStep = null;
            init();
        }

        /// <summary>
        /// Fonts shared by every node. DescriptionFont.Height converts a line count into pixels in
        /// the LineHeight setter, so replacing it affects only later height changes.
        /// </summary>
        static NodeLayout()
        {
            HeaderFont = new Font("NodeFontFamily", 12F, FontStyle.Bold, GraphicsUnit.Pixel);
            DescriptionFont = new Font("NodeFontFamily", 12F, FontStyle.Regular, GraphicsUnit.Pixel);
        }

        public static Font HeaderFont { get; set; }
        public static Font DescriptionFont { get; set; }

        /// <summary>
        /// Stretches CurrentStep's rectangle over this node. Example: node at (100,50) sized
        /// 357x40, step TopLeft (120,60) and BottomRight (400,80) give TopLeft (100,50), then right
        /// 457 gives BottomRight (457,80), then bottom 90 gives (457,90).
        /// </summary>
        private void AdjustBounds()
        {
            // Every bounds setter calls this method, so nodes without a step pass through it
            // harmlessly.
            if (CurrentStep == null)
                return;
            Point p = Location;
            int top = p.Y;
            int left = p.X;
            p = CurrentStep.TopLeft;
            if (p.X > left)
                CurrentStep.TopLeft = new Point(left, CurrentStep.TopLeft.Y);
            // Once IsMove is set (init always sets it) the top edge is forced to this node's top
            // even when it lies lower, so the last node placed decides the step's top while left,
            // right and bottom only grow.
            if (IsMove || CurrentStep.TopLeft.Y > top)
                CurrentStep.TopLeft = new Point(CurrentStep.TopLeft.X, top);
            int right = left + Width;
            int bottom = top + Height;
            p = CurrentStep.BottomRight;
            if (p.X < right)
                CurrentStep.BottomRight = new Point(right, CurrentStep.BottomRight.Y);
            // Re-read because the previous step may have replaced BottomRight.
            p = CurrentStep.BottomRight;
            if (p.Y < bottom)
                CurrentStep.BottomRight = new Point(p.X, bottom);
        }

        /// <summary>
        /// Applies per-column defaults. The default widths and line counts are assigned before
        /// SeqType because its setter reads them to size the node.
        /// </summary>
        private void init()
        {
            // Starts from zero size so that the sizes applied through SeqType decide the node's
            // box.
            Size = new Size(0, 0);
            int lNodeColumn = NodeColumn;
            switch (lNodeColumn)
            {
                // Columns 0 to 2 get the full set of defaults: 357 px fault-group width, 5 px
                // non-fault-group width and 2 fault-group lines.
                case 0:
                case 1:
                case 2:
                    DefaultFGWidth = 357;
                    IsActive = true;
                    IsLayedOut = true;
                    // Clears this node's own branches only; the link written into PriorStep by the
                    // constructor stays.
                    NextPassStep = null;
                    DefaultFaultGroupLines = 2;
                    // Reads seqType as it stands before the SeqType assignment a few lines below.
                    AdjustBorderRectangles();
                    // Only test nodes get four lines; other nodes keep DefaultTestLines at 0.
                    if (IsTestNode)
                        DefaultTestLines = 4;
                    DefaultNotFGWidth = 5;
                    NextFailStep = null;
                    IsSuspectSet = true;
                    // Diagnostic-procedure nodes are sized like tests; an End step that fails the
                    // IsDiagnosticEndNode rules is typed as a fault group.
                    if (IsTestNode || IsDiagProcNode)
                        SeqType = DiagSeqType.Test;
                    else if (IsDiagnosticEndNode)
                        SeqType = DiagSeqType.End;
                    else
                        SeqType = DiagSeqType.FaultGroup;
                    break;

                // For other columns no defaults were set, so if the setter resizes the node it
                // applies a zero line count and zero width.
                default:
                    SeqType = DiagSeqType.Test;
                    break;
            }
            // Set before AdjustBounds so that this call already snaps the step's top to this node.
            IsMove = true;
            AdjustBounds();
        }
        /// <summary>
        /// Goes through the Location setter, so the step's rectangle is stretched as well.
        /// </summary>
        public void SetLocation(int x, int y)
        {
            Location = new Point(x, y);
        }

        /// <summary>
        /// End nodes are given a fixed 200 px height; the Height setter then runs AdjustBounds.
        /// </summary>
        private void AdjustBorderRectangles()
        {
            if (SeqType == DiagSeqType.End && Height != 200)
                Height = 200;
        }

        /// <summary>
        /// Chooses a drawing routine by the step's execution kind; nothing is drawn without a step
        /// or settings, and kinds with no case are skipped.
        /// </summary>
        public void PaintNode(Graphics g, NodeLayoutPaintSettings p, int row, float actZoom, float ZoomFactor)
        {
            if (CurrentStep == null) return;
            if (p == null) return;
            // Convert.ToInt32 rounds halves to even: Y 10, row 5 and ZoomFactor 1.5 give 22.5,
            // which becomes 22.
            int nodeRow = Convert.ToInt32((Y + row) * ZoomFactor);
            switch (CurrentStep.Execution.ExecutionKind)
            {
                case ExecutionType.Test:
                    PaintTest(g, p, nodeRow, actZoom, ZoomFactor);
                    break;

                case ExecutionType.DiagnosticProcedure:
                    PaintDiagnosticProcedure(g, p, nodeRow, actZoom, ZoomFactor);
                    break;

                // Maintenance-procedure steps are drawn with the fault-group item set.
                case ExecutionType.MaintenanceProcedure:
                    PaintFaultGroup(g, p, nodeRow, actZoom, ZoomFactor);
                    break;

                case ExecutionType.End:
                    PaintEndNode(g, p, nodeRow, actZoom, ZoomFactor);
                    break;
            }
        }
        /// <summary>
        /// Drawing is handed to the item collection in the settings, which receives this node.
        /// </summary>
        public void PaintTest(Graphics g, NodeLayoutPaintSettings p, int row, float actZoom, float ZoomFactor)
        {
            p.TestSettings.TestItems.Paint(g, this, p, actZoom, ZoomFactor);
        }
        public void PaintFaultGroup(Graphics g, NodeLayoutPaintSettings p, int row, float actZoom, float ZoomFactor)
        {
            p.FaultGroupSettings.FaultGroupItems.Paint(g, this, p, actZoom, ZoomFactor);
        }
        public void PaintDiagnosticProcedure(Graphics g, NodeLayoutPaintSettings p, int row, float actZoom, float ZoomFactor)
        {
        }
        public void PaintEndNode(Graphics g, NodeLayoutPaintSettings p, int row, float actZoom, float ZoomFactor)
        {
        }
        /// <summary>
        /// Computes Width from the settings and Height from the measured item heights, with
        /// minimums for multi-outcome steps; Height is written last so the step's rectangle is
        /// stretched once to the final size.
        /// </summary>
        public void LayoutItems(Graphics g, NodeLayoutPaintSettings p, float w, float h)
        {
            Width = p.NodeWidth;
            int tHeight = 0;
            int sHeight = 0;
            // hit is true for a root and for a node that repeats its parent's step; such nodes
            // skip measuring the test items.
            bool hit = PriorStep == null || PriorStep.CurrentStep == CurrentStep;
            if (CurrentStep != null)
                switch (CurrentStep.Execution.ExecutionKind)
                {
                    case ExecutionType.Test:
                        if (!hit)
                            foreach (NodeLayoutItem pi in p.TestSettings.TestItems)
                            {
                                if (pi is TestOutcomeNode || pi is TestOutcomeDescription)
                                    continue;
                                tHeight += pi.GetHeight(g, this, p);
                            }
                        // The flag is cleared once any test item was measured; the next block
                        // reads it.
                        if (tHeight > 0)
                            _hasOutcome = false;
                        break;
                    case ExecutionType.DiagnosticProcedure:
                        tHeight = DefaultFaultGroupLines;
                        break;
                    case ExecutionType.MaintenanceProcedure:
                        tHeight = DefaultFaultGroupLines;
                        break;
					case ExecutionType.End:
                        break;
                }
            else
                tHeight = DefaultFaultGroupLines;
            // Sums the test-item heights for a node that starts a new step.
            if ((!hit) && (!_hasOutcome))
            {
                foreach (NodeLayoutItem pi in p.TestSettings.TestItems)
                {
                    // Stops once the running total passes Y * h; for example Y 3 and h 20 stop the
                    // loop after the total exceeds 60.
                    if (sHeight > Y * h)
                        break;
                    // Items from the first FaultGroupAttributeNode on belong to the fault-group
                    // part and are not counted.
                    if (pi is FaultGroupAttributeNode)
                        break;
                    if (pi is TestOutcomeNode || pi is TestOutcomeDescription)
                        continue;
                    // Descriptions add only their own height; every other item adds 5 px of
                    // spacing.
                    if (pi is TestDescriptonNode)
                        sHeight += pi.GetHeight(g, this, p);
                    else
                        sHeight += pi.GetHeight(g, this, p) + 5;
                }
            }
            else
                sHeight = tHeight;
            // For steps that are not fault-group types, the line count is the procedure's
            // detection steps, or the test's fail steps when no procedure is set.
            if (CurrentStep != null && !CurrentStep.Execution.isFaultGroupType)
            {
                DiagnosticProcedureExecution exx = CurrentStep.Execution as DiagnosticProcedureExecution;
                int tlines;
                if (exx.Procedure != null)
                    tlines = exx.Procedure.DetectionSteps.Count;
                else
                    tlines = (CurrentStep.Execution as TestExecution).FailSteps.Count;
                // With DefaultFaultGroupLines 2 and one detection step, 1 < 2, so sHeight becomes
                // 2 and replaces the measured total; with three steps the total stays.
                if (tlines < DefaultFaultGroupLines)
                    sHeight = DefaultFaultGroupLines;
            }
            else if (CurrentStep != null && CurrentStep.IsSingleOutcomeTest)
            {
                int tlines;
                tlines = (CurrentStep.Execution as TestExecution).FailSteps.Count;
                if (tlines < DefaultFaultGroupLines)
                    sHeight = DefaultFaultGroupLines;
            }
            else
                foreach (NodeLayoutItem fgi in p.FaultGroupSettings.FaultGroupItems)
                    sHeight += fgi.GetHeight(g, this, p);

            Height = sHeight;
        }
        /// <summary>
        /// Set by init for columns 0 to 2 and read by the SeqType and SeqState setters when they
        /// resize the node.
        /// </summary>
        public int DefaultNotFGWidth { get; set; }
        public int DefaultFGWidth { get; set; }
        public int DefaultTestLines { get; set; }
        public int DefaultFaultGroupLines { get; set; }

        private int lineHeight;
        /// <summary>
        /// Line count of the description area. A new value recomputes Height as
        /// DescriptionBandOffset plus that many DescriptionFont lines; assigning the same count
        /// leaves Height unchanged.
        /// </summary>
        public int LineHeight
        {
            get
            {
                return lineHeight;
            }
            set
            {
                if (lineHeight != value)
                {
                    lineHeight = value;
                    Height = StepDrawingFormat.DescriptionBandOffset + (lineHeight * DescriptionFont.Height);
                }
            }
        }
        private DiagSeqType seqType;
        /// <summary>
        /// When seqState already belongs to the new type's family, the setter breaks before
        /// resizing; otherwise it resets the state to that family's static value and applies the
        /// default width and line count. In both cases TreeControl repaints the current bounds.
        /// </summary>
        public DiagSeqType SeqType
        {
            get
            {
                return seqType;
            }
            set
            {
                if (seqType != value)
                {
                    seqType = value;
                    switch (value)
                    {
                        case DiagSeqType.Test:
                            // For example, switching to Test while the state is TestPass keeps
                            // TestPass and the current size.
                            if (seqState == DiagSeqState.TestFail ||
                                seqState == DiagSeqState.TestInProgress ||
                                seqState == DiagSeqState.TestPass ||
                                seqState == DiagSeqState.TestStatic) break;
                            else seqState = DiagSeqState.TestStatic;
                            LineHeight = DefaultTestLines;
                            Width = DefaultNotFGWidth;
                            break;
                        case DiagSeqType.FaultGroup:
                            if (seqState == DiagSeqState.FaultGroupSelected ||
                                seqState == DiagSeqState.FaultGroupStatic) break;
                            else seqState = DiagSeqState.FaultGroupStatic;
                            Width = DefaultFGWidth;
                            LineHeight = DefaultFaultGroupLines;
                            break;
                        case DiagSeqType.End:
                            if (seqState == DiagSeqState.EndSelected ||
                                seqState == DiagSeqState.EndStatic) break;
                            else seqState = DiagSeqState.EndStatic;
                            LineHeight = DefaultFaultGroupLines;
                            Width = DefaultFGWidth;
                            break;
                    }
                    TreeControl.Invalidate(this.bounds);
                }
            }
        }
        private DiagSeqState seqState;
        /// <summary>
        /// Mirror of SeqType: a state from another family switches the type and applies its default
        /// sizes. It writes the seqType field directly, so the SeqType setter's own logic does not
        /// run.
        /// </summary>
        public DiagSeqState SeqState
        {
            get
            {
                return seqState;
            }
            set
            {
                if (seqState != value)
                {
                    seqState = value;
                    switch (value)
                    {
                        case DiagSeqState.TestFail:
                        case DiagSeqState.TestInProgress:
                        case DiagSeqState.TestPass:
                        case DiagSeqState.TestStatic:
                            if (seqType == DiagSeqType.Test) break;
                            seqType = DiagSeqType.Test;
                            LineHeight = DefaultTestLines;
                            Width = DefaultNotFGWidth;
                            break;
                        case DiagSeqState.FaultGroupSelected:
                        case DiagSeqState.FaultGroupStatic:
                            if (seqType == DiagSeqType.FaultGroup) break;
                            seqType = DiagSeqType.FaultGroup;
                            LineHeight = DefaultFaultGroupLines;
                            Width = DefaultFGWidth;
                            break;
                        case DiagSeqState.EndSelected:
                        case DiagSeqState.EndStatic:
                            if (seqType == DiagSeqType.End) break;
                            seqType = DiagSeqType.End;
                            LineHeight = DefaultFaultGroupLines;
                            Width = DefaultFGWidth;
                            break;
                    }
                    TreeControl.Invalidate(this.bounds);
                }
            }
        }
        /// <summary>
        /// Single store for the position and size properties below; each setter writes this field
        /// in place and then calls AdjustBounds.
        /// </summary>
        private System.Drawing.Rectangle bounds;
        public Rectangle Bounds
        {
            get
            {
                return bounds;
            }
            set
            {
                bounds = value;
                AdjustBounds();
            }
        }
        public Point Location
        {
            get
            {
                return bounds.Location;
            }
            set
            {
                bounds.Location = value;
                AdjustBounds();
            }
        }
        public int X
        {
            get
            {
                return bounds.X;
            }
            set
            {
                bounds.X = value;
                AdjustBounds();
            }
        }
        public int Y
        {
            get
            {
                return bounds.Y;
            }
            set
            {
                bounds.Y = value;
                AdjustBounds();
            }
        }
        public Size Size
        {
            get
            {
                return bounds.Size;
            }
            set
            {
                bounds.Size = value;
                AdjustBounds();
            }
        }
        public int Width
        {
            get
            {
                return bounds.Width;
            }
            set
            {
                bounds.Width = value;
                AdjustBounds();
            }
        }
        public int Height
        {
            get
            {
                return bounds.Height;
            }
            set
            {
                bounds.Height = value;
                AdjustBounds();
            }
        }
        public int Left { get { return bounds.Left; } }
        public int Right { get { return bounds.Right; } }
        /// <summary>
        /// Uses DefaultNotFGWidth rather than the current Width, so it equals Right only when the
        /// node has that default width.
        /// </summary>
        public int ExtremeRight { get { return bounds.X + DefaultNotFGWidth; } }
        public int Top { get { return bounds.Top; } }
        public int Bottom { get { return bounds.Bottom; } }
        private bool isActive;
        /// <summary>
        /// Setting the flag also sets it on the following nodes reached through NextPassStep while
        /// they share this node's step.
        /// </summary>
        public bool IsActive
        {
            get
            {
                return isActive;
            }
            set
            {
                isActive = value;
                NodeLayout start = this;
                // The walk stops at the first node with no pass link or a different step; the
                // nested setter call walks from that node again and assigns the same value.
                while (start.CurrentStep != null && start.NextPassStep != null && start.NextPassStep.CurrentStep == start.CurrentStep)
                {
                    start = start.NextPassStep;
                    start.IsActive = value;
                }
            }
        }
        private bool _hasOutcome;
        /// <summary>
        /// Only LayoutItems writes this flag, and it only clears it after measuring test items.
        /// </summary>
        public bool HasOutcome
        {
            get
            {
                return _hasOutcome;
            }
        }
        public bool IsMaintenanceNode
        {
            get
            {
                if (CurrentStep != null)
                    return CurrentStep.Execution.ExecutionKind == ExecutionType.MaintenanceProcedure;
                return false;
            }
        }
        public bool IsTestNode
        {
            get
            {
                if (CurrentStep != null)
                    return CurrentStep.Execution.ExecutionKind == ExecutionType.Test;
                return false;
            }
        }
        public bool IsDiagProcNode
        {
            get
            {
                if (CurrentStep != null)
                    return CurrentStep.Execution.ExecutionKind == ExecutionType.DiagnosticProcedure;
                return false;
            }
        }
        /// <summary>
        /// True for an End step with no parent. When there is a parent, it is also true if the
        /// parent's step is not a detection test or this node is on the parent's pass branch. An
        /// End node on a detection test's fail branch is false.
        /// </summary>
        public bool IsDiagnosticEndNode
        {
            get
            {
                if (CurrentStep == null) return false;
                if (CurrentStep.Execution == null) return false;
                if (CurrentStep.Execution.ExecutionKind != ExecutionType.End) return false;
                if (PriorStep == null) return true;
                if (PriorStep.CurrentStep.IsDetectionTest == false || PriorStep.NextPassStep == this)
                    return true;
                return false;
            }
        }
        /// <summary>
        /// True for a Test or diagnostic-procedure step with at least two outcomes, provided the
        /// node has no parent or repeats its parent's step.
        /// </summary>
        public bool IsFirstOutcome
        {
            get
            {
                if (CurrentStep == null) return false;
                if (CurrentStep.Execution == null) return false;
                // Lets only Test and DiagnosticProcedure kinds through.
                if ((CurrentStep.Execution.ExecutionKind != ExecutionType.Test &&
                    CurrentStep.Execution.ExecutionKind != ExecutionType.DiagnosticProcedure) ||
                    CurrentStep.Execution.ExecutionKind == ExecutionType.MaintenanceProcedure)
                { return false; }
                if (CurrentStep.Execution.ExecutionKind == ExecutionType.Test)
                {
                    if ((((TestExecution)CurrentStep.Execution).FailSteps.Count) < 2)
                        return false;
                }
                else
                {
                    DiagnosticProcedureExecution tCurrentStep = (DiagnosticProcedureExecution)CurrentStep.Execution;
                    if (tCurrentStep.Procedure != null)
                    {
                        if (tCurrentStep.Procedure.DetectionSteps.Count < 2)
                            return false;
                    }
                    else if ((((TestExecution)CurrentStep.Execution).FailSteps.Count) < 2)
                        return false;
                }
                if (PriorStep == null) return true;
                if (PriorStep.CurrentStep == CurrentStep) return true;
                return false;
            }
        }
        /// <summary>
        /// Same kind filter as IsFirstOutcome, true when there is more than one fail step or
        /// detection step; for example two fail steps give true and one gives false. PriorStep is
        /// not considered.
        /// </summary>
        public bool IsMultiOutcomeTest
        {
            get
            {
                if (CurrentStep == null) return false;
                if (CurrentStep.Execution == null) return false;
                if ((CurrentStep.Execution.ExecutionKind != ExecutionType.Test &&
                    CurrentStep.Execution.ExecutionKind != ExecutionType.DiagnosticProcedure) ||
                    CurrentStep.Execution.ExecutionKind == ExecutionType.MaintenanceProcedure)
                { return false; }
                if (CurrentStep.Execution.ExecutionKind == ExecutionType.Test)
                {
                    if ((((TestExecution)CurrentStep.Execution).FailSteps.Count) > 1)
                        return true;
                }
                else
                {
                    DiagnosticProcedureExecution tCurrentStep = (DiagnosticProcedureExecution)CurrentStep.Execution;
                    if (tCurrentStep.Procedure != null)
                    {
                        if (tCurrentStep.Procedure.DetectionSteps.Count > 1)
                            return true;
                    }
                    else if ((((TestExecution)CurrentStep.Execution).FailSteps.Count) > 1)
                        return true;
                }
                return false;
            }
        }
        /// <summary>
        /// Set by init; makes AdjustBounds overwrite the step's top edge.
        /// </summary>
        public bool IsMove { get; set; }
        /// <summary>
        /// IsLayedOut and IsSuspectSet are set true by init for columns 0 to 2.
        /// </summary>
        public bool IsLayedOut { get; set; }
        public bool IsPriorLeft { get; set; }
        public bool IsPriorUp { get; set; }
        public bool IsSuspectSet { get; set; }
        /// <summary>
        /// Set by every constructor from its maintenanceProcedure argument.
        /// </summary>
        public MaintenanceProcedure MaintenanceProcedure { get; set; }
    }
}
