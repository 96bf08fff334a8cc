/*
 * Holds the position, size, display state and branch links of one node in a diagnostic tree
 * drawing, and paints that node with GDI+. Nodes form a graph through PriorStep, NextPassStep and
 * NextFailStep, and the first two constructors hook a new node into its prior node's pass or fail
 * link. Every setter that changes the node's rectangle ends in AdjustBounds, which widens the
 * bounding box kept on the underlying step so that it encloses the node. SeqType and SeqState are
 * kept in the same family (test, fault group or end): setting either one can reset the other,
 * along with the line count and width, and then reports the rectangle to the tree control. Paint
 * reads these values, plus the step's execution kind and test type, to pick colors, text and an
 * icon.
 */
using EVRALIX.Project.Diagnostics;
using EVRALIX.Project.Maintenance;
using EVRALIX.Project.Tests;
using EVRALIX.Project.Types;
using EVRALIX.Draw;
using DesignViewer.Properties;
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;

namespace DesignViewer.Diagnostics.Nodes
{
    /// <summary>
    /// One drawn node of the tree. Several nodes can point at the same AbstractStep, as the outcome
    /// checks and the shared step box in AdjustBounds assume.
    /// </summary>
    [Serializable()]
    public class NodeLayout
    {
        /// <summary>
        /// Pixel height of the title band. LineHeight adds whole description lines below it, and
        /// Paint fills the header and draws the title inside this band.
        /// </summary>
        private const int HeaderHeight = 15;
        /// <summary>One line unit, the height of a node with nothing but its title (see FaultGroupNodePaintSettings).</summary>
        public const int MIN_NODE_HEIGHT = 1;

        public int NodeColumn { get; set; }
        public int DiagnosticStep_ID { get; set; }
        public int Test_ID { get; set; }
        
        /// <summary>
        /// Parent node, set by the constructors. Several getters and Paint read
        /// PriorStep.CurrentStep directly, so a prior node is expected to carry a step.
        /// </summary>
        public NodeLayout PriorStep { get; set; }
        private AbstractStep _currentStep;
        public AbstractStep CurrentStep { get => _currentStep; }

        private bool _isDiagnosticProcedureNode;
        private AbstractStep _diagnosticProcedureStep;
        public AbstractStep DiagnosticProcedureStep { get => _diagnosticProcedureStep; }
        public bool IsDiagnosticProcedureNode { get => _isDiagnosticProcedureNode; }

        private Test _test;
        public Test Test { get => _test; }

        /// <summary>
        /// Child links for the pass and fail branches. The first two constructors fill one of these
        /// on the prior node, and init resets this node's own links to null.
        /// </summary>
        public NodeLayout NextPassStep { get; set; }
        public NodeLayout NextFailStep { get; set; }
        public eXpressDiagnosticTreeControl TreeControl { get; set; }

        public Point FullStepControlLocation { get; set; }
        /// <summary>
        /// One-based outcome number. Paint reads exec.FailSteps at FailOutcome - 1, so a value of 1
        /// picks the first fail step and 2 picks the second.
        /// </summary>
        public int FailOutcome { get; set; }
        private Rectangle bounds;

        /// <summary>
        /// This setter and the Location, X, Y, Size, Width and Height setters below write into the
        /// bounds field and then call AdjustBounds. As a result the step's enclosing box follows
        /// every move or resize.
        /// </summary>
        public Rectangle Bounds
        {
            get => bounds;
            set
            {
                bounds = value;
                AdjustBounds();
            }
        }

        public Point Location
        {
            get => bounds.Location;
            set
            {
                bounds.Location = value;
                AdjustBounds();
            }
        }

        public int X
        {
            get => bounds.X;
            set
            {
                bounds.X = value;
                AdjustBounds();
            }
        }

        public int Y
        {
            get => bounds.Y;
            set
            {
                bounds.Y = value;
                AdjustBounds();
            }
        }

        public Size Size
        {
            get => bounds.Size;
            set
            {
                bounds.Size = value;
                AdjustBounds();
            }
        }

        public int Width
        {
            get => bounds.Width;
            set
            {
                bounds.Width = value;
                AdjustBounds();
            }
        }

        public int Height
        {
            get => bounds.Height;
            set
            {
                bounds.Height = value;
                AdjustBounds();
            }
        }

        public int Left
        {
            get => bounds.Left;
        }

        public int Right
        {
            get => bounds.Right;
        }

        /// <summary>
        /// Right edge of a test-width node placed at this X, whatever the current Width is. For a
        /// fault group node Width is DefaultFGWidth, so Right can lie beyond this value.
        /// </summary>
        public int ExtremeRight
        {
            get => bounds.X + DefaultNotFGWidth;
        }

        public int Top
        {
            get => bounds.Top;
        }

        public int Bottom
        {
            get => bounds.Bottom;
        }

        private bool isActive;
        /// <summary>
        /// Setting the flag also sets it on the run of following pass-branch nodes that share this
        /// node's step.
        /// </summary>
        public bool IsActive
        {
            get => isActive;
            set
            {
                isActive = value;
                // The walk stops at a node without a step, at the end of the pass chain, or at the
                // first pass child that belongs to another step. Each recursive set walks ahead
                // again from its own node, so later nodes in the run get the same value more than
                // once.
                for (NodeLayout node = this; node.CurrentStep != null; )
                {
                    if (node.NextPassStep == null || node.NextPassStep.CurrentStep != node.CurrentStep)
                    {
                        break;
                    }
                    node = node.NextPassStep;
                    node.IsActive = value;
                }
            }
        }

        public bool IsMove { get; set; }

        public bool IsLayedOut { get; set; }
        public bool IsSuspectSet { get; set; }

        /// <summary>
        /// This check and the two after it read the step's execution kind, and each one returns
        /// false when the node has no step.
        /// </summary>
        public bool IsMaintenanceNode
        {
            get
            {
                if (CurrentStep != null)
                {
                    if (CurrentStep.Execution.ExecutionKind == ExecutionType.Maintenance)
                        return true;
                }
                return false;
            }
        }

        public bool IsTestNode
        {
            get
            {
                if (CurrentStep != null)
                {
                    if (CurrentStep.Execution.ExecutionKind == ExecutionType.Test)
                        return true;
                }
                return false;
            }
        }

        public bool IsDiagProcNode
        {
            get
            {
                if (CurrentStep != null)
                {
                    if (CurrentStep.Execution.ExecutionKind == ExecutionType.DiagnosticProcedure)
                        return true;
                }
                return false;
            }
        }

        /// <summary>
        /// True for a maintenance step that has no prior node, or whose prior node is a detection
        /// test reached through that prior's pass link. Every other case gives false, including a
        /// missing step or execution, a non-maintenance kind, or the fail link.
        /// </summary>
        public bool IsDiagnosticEndNode
        {
            get
            {
                if (CurrentStep != null)
                {
                    if (CurrentStep.Execution != null)
                    {
                        if (CurrentStep.Execution.ExecutionKind != ExecutionType.Maintenance)
                            return false;
                        else if (PriorStep != null)
                        {
                            if (PriorStep.CurrentStep.IsDetectionTest && PriorStep.NextPassStep == this)
                                return true;
                            return false;
                        }
                        return true;
                    }
                    return false;
                }
                return false;
            }
        }

        /// <summary>
        /// True unless the step has several outcomes and the prior node holds the same step.
        /// Example: a test with 3 fail steps whose prior node shares its step gives false. With 1
        /// fail step the result is true, and it is also true with no prior node, with no step, with
        /// no execution, or for maintenance.
        /// </summary>
        public bool IsFirstOutcome
        {
            get
            {
                if (CurrentStep != null)
                {
                    if (CurrentStep.Execution != null && CurrentStep.Execution.ExecutionKind != ExecutionType.Maintenance)
                    {
                        if (CurrentStep.Execution.ExecutionKind != ExecutionType.Test)
                        {
                            DiagnosticProcedureExecution execution = CurrentStep.Execution as DiagnosticProcedureExecution;
                            if (execution.Procedure != null && execution.Procedure.DetectionSteps.Count < 2)
                                return true;
                        }
                        else if ((CurrentStep.Execution as TestExecution).FailSteps.Count < 2)
                            return true;

                        if (PriorStep != null && PriorStep.CurrentStep == CurrentStep)
                            return false;
                    }
                    return true;
                }
                return true;
            }
        }

        /// <summary>
        /// True when a test step has more than one fail step, or a diagnostic procedure step has
        /// more than one detection step. Paint uses the same fail-step count to decide whether to
        /// name the outcome.
        /// </summary>
        public bool IsMultiOutcomeTest
        {
            get
            {
                if (CurrentStep != null)
                {
                    if (CurrentStep.Execution != null && CurrentStep.Execution.ExecutionKind != ExecutionType.Maintenance)
                    {
                        if (CurrentStep.Execution.ExecutionKind != ExecutionType.Test)
                        {
                            DiagnosticProcedureExecution execution = CurrentStep.Execution as DiagnosticProcedureExecution;
                            if (execution.Procedure != null && execution.Procedure.DetectionSteps.Count > 1)
                                return true;
                        }
                        else if ((CurrentStep.Execution as TestExecution).FailSteps.Count > 1)
                            return true;
                    }
                    return false;
                }
                return false;
            }
        }

        public bool IsPriorLeft { get; set; }

        public bool IsPriorUp { get; set; }

        public MaintenanceProcedure MaintenanceProcedure { get; set; }

        /// <summary>
        /// Layout defaults, assigned in init before SeqType. The SeqType and SeqState setters copy
        /// them into Width and LineHeight.
        /// </summary>
        public int DefaultFGWidth { get; set; }
        public int DefaultNotFGWidth { get; set; }
        public int DefaultTestLines { get; set; }
        public int DefaultFaultGroupLines { get; set; }

        /// <summary>
        /// Both fonts are created in init. DescriptionFont must exist before LineHeight changes,
        /// because the LineHeight setter reads DescriptionFont.Height.
        /// </summary>
        public Font HeaderFont { get; set; }
        public Font DescriptionFont { get; set; }

        private int lineHeight;

        /// <summary>
        /// Number of description lines. A change resizes the node to the header plus that many font
        /// heights. Example: with lineHeight 1 and a description font 10 pixels high, Height
        /// becomes 15 + 1 * 10 = 25. Setting the same value again leaves Height alone.
        /// </summary>
        public int LineHeight
        {
            set
            {
                if (lineHeight != value)
                {
                    lineHeight = value;
                    Height = HeaderHeight + lineHeight * DescriptionFont.Height;
                }
            }
            get => lineHeight;
        }

        private DiagSeqType seqType;
        /// <summary>
        /// Changing the type keeps SeqState in the matching family. If the current state belongs to
        /// another family, the setter resets it to that family's static state and resizes the node
        /// from the defaults. After that it stores the type and notifies the tree control.
        /// </summary>
        public DiagSeqType SeqType
        {
            get => seqType;
            set
            {
                if (seqType != value)
                {
                    switch (value)
                    {
                        case DiagSeqType.Test:
                            // A state that is already in the test family is kept, so a node in
                            // TestPass stays in TestPass. Any other state is replaced by
                            // TestStatic and gets test sizes.
                            if (seqState == DiagSeqState.TestStatic ||
                                seqState == DiagSeqState.TestPass ||
                                seqState == DiagSeqState.TestFail || seqState == DiagSeqState.TestInProgress)
                            {
                            }
                            else
                            {
                                seqState = DiagSeqState.TestStatic;
                                LineHeight = DefaultTestLines;
                                Width = DefaultNotFGWidth;
                            }
                            break;

                        case DiagSeqType.FaultGroup:
                            if (seqState != DiagSeqState.FaultGroupStatic && seqState != DiagSeqState.FaultGroupSelected)
                            {
                                seqState = DiagSeqState.FaultGroupStatic;
                                LineHeight = DefaultFaultGroupLines;
                                Width = DefaultFGWidth;
                            }
                            break;

                        case DiagSeqType.End:
                            if (seqState != DiagSeqState.EndStatic && seqState != DiagSeqState.EndSelected)
                            {
                                seqState = DiagSeqState.EndStatic;
                                LineHeight = DefaultFaultGroupLines;
                                Width = DefaultFGWidth;
                            }
                            break;
                    }

                    // The type is stored after the switch, so the notification reports the final
                    // bounds, including any Width and Height set above.
                    seqType = value;
                    TreeControl.RectangleChanged(bounds);
                }
            }
        }

        private DiagSeqState seqState;

        /// <summary>
        /// This setter mirrors the SeqType setter. A state from another family switches seqType to
        /// match and applies that family's line count and width, then stores the state and notifies
        /// the tree control.
        /// </summary>
        public DiagSeqState SeqState
        {
            get => seqState;
            set
            {
                if (seqState != value)
                {
                    switch (value)
                    {
                        case DiagSeqState.TestStatic:
                        case DiagSeqState.TestPass:
                        case DiagSeqState.TestFail:
                        case DiagSeqState.TestInProgress:
                            if (seqType != DiagSeqType.Test)
                            {
                                seqType = DiagSeqType.Test;
                                LineHeight = DefaultTestLines;
                                Width = DefaultNotFGWidth;
                            }
                            break;

                        case DiagSeqState.FaultGroupStatic:
                        case DiagSeqState.FaultGroupSelected:
                            if (seqType != DiagSeqType.FaultGroup)
                            {
                                seqType = DiagSeqType.FaultGroup;
                                LineHeight = DefaultFaultGroupLines;
                                Width = DefaultFGWidth;
                            }
                            break;

                        case DiagSeqState.EndStatic:
                        case DiagSeqState.EndSelected:
                            if (seqType != DiagSeqType.End)
                            {
                                seqType = DiagSeqType.End;
                                LineHeight = DefaultFaultGroupLines;
                                Width = DefaultFGWidth;
                            }
                            break;
                    }

                    // The state is stored after any resize, so RectangleChanged receives the
                    // bounds that match the new state.
                    seqState = value;
                    TreeControl.RectangleChanged(bounds);
                }
            }
        }

        /// <summary>
        /// Builds a node and links it under priorStep, as its pass child when isPassStep is true
        /// and as its fail child otherwise. A null or missing test or step is recorded as ID 0.
        /// </summary>
        public NodeLayout(eXpressDiagnosticTreeControl treeControl, int nodeColumn, int failOutcome, NodeLayout priorStep,
            AbstractStep currentStep, MaintenanceProcedure maintenance, Test test, bool isPassStep)
        {
            TreeControl = treeControl;
            NodeColumn = nodeColumn;
            FailOutcome = failOutcome;

            PriorStep = priorStep;
            if (PriorStep != null)
            {
                if (isPassStep)
                    PriorStep.NextPassStep = this;
                else
                    PriorStep.NextFailStep = this;
            }

            _currentStep = currentStep;
            DiagnosticStep_ID = currentStep != null ? currentStep.ID : 0;

            MaintenanceProcedure = maintenance;

            _test = test;
            Test_ID = test != null ? test.ID : 0;

            // Setting Location runs AdjustBounds while Width and Height are still zero, so the
            // step's box is stretched to cover the origin point.
            this.FullStepControlLocation = new Point(0, 0);
            this.Location = new Point(0, 0);

            _diagnosticProcedureStep = null;
            this._isDiagnosticProcedureNode = false;

            // init must run after the step, the prior node and the links are set, because it reads
            // the execution kind and the prior node to choose SeqType.
            init();
        }

        /// <summary>
        /// Same as the previous constructor, but it also records a diagnostic procedure step.
        /// IsDiagnosticProcedureNode is true exactly when that step is not null.
        /// </summary>
        public NodeLayout(eXpressDiagnosticTreeControl treeControl, int nodeColumn, int failOutcome, NodeLayout priorStep,
            AbstractStep currentStep, MaintenanceProcedure maintenance, Test test, bool isPassStep, AbstractStep diagnosticProcedureStep)
        {
            TreeControl = treeControl;
            NodeColumn = nodeColumn;
            FailOutcome = failOutcome;

            PriorStep = priorStep;
            if (PriorStep != null)
            {
                if (isPassStep)
                    PriorStep.NextPassStep = this;
                else
                    PriorStep.NextFailStep = this;
            }

            _currentStep = currentStep;
            DiagnosticStep_ID = currentStep != null ? currentStep.ID : 0;

            MaintenanceProcedure = maintenance;

            _test = test;
            Test_ID = test != null ? test.ID : 0;

            this.FullStepControlLocation = new Point(0, 0);
            this.Location = new Point(0, 0);

            _diagnosticProcedureStep = diagnosticProcedureStep;
            this._isDiagnosticProcedureNode = _diagnosticProcedureStep != null;

            init();
        }

        /// <summary>
        /// Builds a node at a given position. Unlike the other two constructors, it leaves the
        /// prior node's NextPassStep and NextFailStep untouched.
        /// </summary>
        public NodeLayout(eXpressDiagnosticTreeControl treeControl, int nodeColumn, int failOutcome, NodeLayout priorStep,
            DiagnosticStep currentStep, MaintenanceProcedure maintenance, Test test, int x, int y, string FaultGroupDescription)
        {
            TreeControl = treeControl;
            NodeColumn = nodeColumn;
            FailOutcome = failOutcome;
            _currentStep = currentStep;

            PriorStep = priorStep;

            DiagnosticStep_ID = currentStep != null ? currentStep.ID : 0;

            MaintenanceProcedure = maintenance;

            _test = test;
            Test_ID = test != null ? test.ID : 0;

            this.FullStepControlLocation = new Point(0, 0);
            this.Location = new Point(x, y);

            _diagnosticProcedureStep = null;
            this._isDiagnosticProcedureNode = false;

            init();
        }

        /// <summary>
        /// Grows the step's TopLeft/BottomRight box so that it encloses this node, and does nothing
        /// when there is no step. Example: with a box of (50,40)-(60,70) and a node at (30,60) of
        /// size 21x25, TopLeft becomes (30,40) and BottomRight becomes (60,85), because 30+21=51 is
        /// not past 60 but 60+25=85 is past 70.
        /// </summary>
        private void AdjustBounds()
        {
            if (CurrentStep == null)
            {
                return;
            }

            int newx = this.Location.X;
            int newy = this.Location.Y;

            if (this.CurrentStep.TopLeft.X > newx)
            {
                this.CurrentStep.TopLeft = new Point(newx, this.CurrentStep.TopLeft.Y);
            }

            // While IsMove is set, the top edge follows this node's Y even when that moves the
            // edge down. Otherwise the edge only ever moves up.
            if (this.IsMove || this.CurrentStep.TopLeft.Y > newy)
            {
                this.CurrentStep.TopLeft = new Point(this.CurrentStep.TopLeft.X, newy);
            }

            int right = newx + Width;
            if (this.CurrentStep.BottomRight.X < right)
            {
                this.CurrentStep.BottomRight = new Point(right, this.CurrentStep.BottomRight.Y);
            }

            int bottom = newy + this.Height;
            if (this.CurrentStep.BottomRight.Y < bottom)
            {
                this.CurrentStep.BottomRight = new Point(this.CurrentStep.BottomRight.X, bottom);
            }
        }

        /// <summary>
        /// Sets up the defaults and then chooses the sequence type. The order matters here:
        /// defaults and fonts must be in place before SeqType is assigned, because its setter reads
        /// them to size the node.
        /// </summary>
        private void init()
        {
            // Provisional size. The SeqType assignment below can replace Width and Height with the
            // family defaults.
            this.Size = new Size(265, 266);

            // Runs before SeqType is assigned, so it sees seqType as it stands at this point,
            // which is the field's default on a new node.
            this.AdjustBorderRectangles();
            this.DefaultFGWidth = 0x10b;
            this.DefaultFaultGroupLines = 1;
            this.DefaultNotFGWidth = (0x15);
            this.DefaultTestLines = 1;
            this.NextPassStep = null;
            this.NextFailStep = null;
            // The propagation walk ends at once here, because NextPassStep was just set to null.
            this.IsActive = false;
            this.IsLayedOut = false;
            this.IsSuspectSet = false;
            this.HeaderFont = new System.Drawing.Font("Tahoma", 8.25f, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel);
            this.DescriptionFont = new System.Drawing.Font("Tahoma", 8.25f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);

            // Test and diagnostic procedure steps are drawn as test boxes, and maintenance steps
            // accepted by IsDiagnosticEndNode are drawn as end nodes. Everything else becomes a
            // fault group, including a node without a step.
            if (this.IsTestNode || this.IsDiagProcNode)
            {
                this.SeqType = DiagSeqType.Test;
            }
            else if (this.IsDiagnosticEndNode == true)
            {
                this.SeqType = DiagSeqType.End;
            }
            else
            {
                this.SeqType = DiagSeqType.FaultGroup;
            }
            // IsMove is cleared before the final AdjustBounds, so that call only grows the step's
            // box.
            this.IsMove = false;

            AdjustBounds();
        }

        /// <summary>
        /// Equivalent to assigning Location, so AdjustBounds runs as well.
        /// </summary>
        public void SetLocation(int x, int y)
        {
            this.Location=new Point(x,y); 
        }

        /// <summary>
        /// Forces an end node to a fixed height. Other types, or a height that already has that
        /// value, are left unchanged, which also skips the AdjustBounds call.
        /// </summary>
        private void AdjustBorderRectangles()
        {
            if (this.SeqType != DiagSeqType.End || this.Height == 0xc6)
            {
                return;
            }
            this.Height = 0xc6;
        }

        /// <summary>
        /// Draws the node shifted down by yScroll. The node's own coordinates stay unchanged, so
        /// every text and icon position adds yScroll to this.Y.
        /// </summary>
        public void Paint(Graphics g, NodePaintPaintSettings settings, int yScroll)
        {
            // Base colors. States with no case below, such as TestStatic and FaultGroupStatic,
            // keep these colors.
            System.Drawing.Color nodeColor = ColorsExtensions.ToColor(Colors.NodeNormalColor);
            System.Drawing.Color nodeSecondaryColor = ColorsExtensions.ToColor(Colors.NodeNormalDarkColor);
            System.Drawing.Color nodeBorderColor = System.Drawing.Color.DarkGray;

            int x = this.X;
            int y = this.Y + yScroll;
            int width = this.Width;
            int height = this.Height;

            // End nodes skip this block and are drawn by the code after it as a rounded shape with
            // a status text.
            if (this.SeqType != DiagSeqType.End)
            {
                switch (this.SeqState)
                {
                    case DiagSeqState.TestPass:
                        nodeColor = System.Drawing.Color.FromArgb(244, 255, 244);
                        nodeSecondaryColor = System.Drawing.Color.FromArgb(237, 255, 237);
                        nodeBorderColor = System.Drawing.Color.FromArgb(244, 255, 244);
                        break;

                    case DiagSeqState.TestFail:
                    case DiagSeqState.FaultGroupSelected:
                        nodeColor = System.Drawing.Color.FromArgb(255, 244, 244);
                        nodeSecondaryColor = System.Drawing.Color.FromArgb(255, 237, 237);
                        nodeBorderColor = System.Drawing.Color.FromArgb(255, 244, 244);
                        break;

                    case DiagSeqState.TestInProgress:
                        nodeColor = System.Drawing.Color.FromArgb(0, 0, 255);
                        nodeSecondaryColor = System.Drawing.Color.FromArgb(237, 237, 255);
                        nodeBorderColor = System.Drawing.Color.FromArgb(0, 0, 255);
                        break;
                }
                // Fault groups are drawn as a rounded shape centered on the narrower test width.
                // Example: with Width 267 and DefaultNotFGWidth 21, x moves by (21 - 267) / 2 =
                // -123, so a node at X 100 is drawn from 100 - 123 = -23.
                if (this.SeqType == DiagSeqType.FaultGroup)
                {
                    x += (this.DefaultNotFGWidth - this.Width) / 2;

                    GraphicsPath path = GraphicUtil.CreateRoundedRectPath(x, y, width - 1, height - 1, 0x10a, height - 1, RectangleCorners.All);

                    using (Brush brush = new SolidBrush(nodeColor))
                    {
                        g.FillPath(brush, path);
                    }
                }
                else
                {
                    // Test boxes get a header band in the primary color and a body in the
                    // secondary color below it, split at HeaderHeight.
                    using (Brush headerBrush = new SolidBrush(nodeColor))
                    {
                        g.FillRectangle(headerBrush, x, y, width, HeaderHeight);
                    }
                    using (Brush descBrush = new SolidBrush(nodeSecondaryColor))
                    {
                        g.FillRectangle(descBrush, x, y + HeaderHeight, width, height - HeaderHeight);
                    }
                    using (Pen nodeBorderPen = new Pen(nodeBorderColor))
                    {
                        g.DrawRectangle(nodeBorderPen, x, y, width - 1, height - 1);
                        // Any state other than TestStatic draws a second border one pixel inside
                        // the first, to mark pass, fail or in-progress nodes.
                        if (this.SeqState != DiagSeqState.TestStatic)
                        {
                            g.DrawRectangle(nodeBorderPen, x + 1, y + 1, width - 3, height - 3);
                        }

                    }
                }

                // The title is skipped only when the prior node is a diagnostic procedure and this
                // step's execution ID is 0. In that case the FaultGroup branch below writes the
                // step name into the body instead.
                if ((this.PriorStep == null || this.PriorStep.CurrentStep.Execution.ExecutionKind != ExecutionType.DiagnosticProcedure)
                    || this.CurrentStep.Execution.ID != 0)
                {
                    if (this.SeqType == DiagSeqType.FaultGroup && this.MaintenanceProcedure != null)
                    {
                        g.DrawString(this.MaintenanceProcedure.Name, this.HeaderFont, Brushes.Black, new Rectangle(x, y, width, HeaderHeight));
                    }
                    else
                    {
                        g.DrawString(this.CurrentStep.Name, this.HeaderFont, Brushes.Black, new Rectangle(x, y, width, HeaderHeight));
                    }
                }
                switch (this.SeqType)
                {
                    case DiagSeqType.Test:
                        string desc = string.Empty;
                        if (CurrentStep.Execution.ExecutionKind == ExecutionType.Test)
                        {
                            TestExecution exec = CurrentStep.Execution as TestExecution;

                            // For a test with several fail outcomes, the text names the outcome
                            // this node stands for, taken from its FailOutcome. Example:
                            // FailOutcome 2 gives the step description plus " for " plus the
                            // outcome name of the second fail step. A test with one fail step
                            // shows the test name.
                            if (exec.FailSteps.Count > 1)
                            {
                                NextTestStep failStep = exec.FailSteps.ElementAt(this.FailOutcome - 1);
                                TestOutcome outcome = exec.Test.Procedure.Outcomes.GetItem(failStep.Outcome_ID);

                                desc = CurrentStep.Description + " for " + outcome.Name;
                            }
                            else
                                desc = exec.Test.Name;
                        }
                        else if (CurrentStep.Execution.ExecutionKind == ExecutionType.DiagnosticProcedure)
                        {
                            desc = this.CurrentStep.Description;
                        }
                        // Text starts 5 pixels in from the left edge and just below the header
                        // band.
                        g.DrawString(desc, this.DescriptionFont, Brushes.Black, new Rectangle(x + 5, this.Y + HeaderHeight + yScroll, width - 5, height - HeaderHeight));
                        // The icon is chosen by the linked test's procedure type, drawn 3 pixels
                        // in and 20 pixels below the header. Each listed type returns right after
                        // drawing its own icon.
                        if (this.Test != null && this.Test.Procedure != null)
                        {
                            switch (this.Test.Procedure.TestType)
                            {
                                case TestType.Unspecified:
                                    break;

                                case TestType.Operational:
                                    g.DrawImage(Resources.OpTest, x + 3, this.Y + HeaderHeight + 20 + yScroll);
                                    return;

                                case TestType.UserInitiated:
                                    g.DrawImage(Resources.UserInitTest, x + 3, this.Y + HeaderHeight + 20 + yScroll);
                                    return;

                                case TestType.Probe:
                                    g.DrawImage(Resources.ProbeTest, x + 3, this.Y + HeaderHeight + 20 + yScroll);
                                    return;

                                case TestType.Signature:
                                    g.DrawImage(Resources.SigTest, x + 3, this.Y + HeaderHeight + 20 + yScroll);
                                    return;

                                case TestType.Inspection:
                                    g.DrawImage(Resources.InspectTest, x + 3, this.Y + HeaderHeight + 20 + yScroll);
                                    return;

                                case TestType.Hierarchical:
                                    g.DrawImage(Resources.HierTest, x + 3, this.Y + HeaderHeight + 20 + yScroll);
                                    return;

                                case TestType.Group:
                                    g.DrawImage(Resources.GroupTest, x + 3, this.Y + HeaderHeight + 20 + yScroll);
                                    return;

                                case TestType.Effect:
                                    g.DrawImage(Resources.efftest, x + 3, this.Y + HeaderHeight + 20 + yScroll);
                                    return;

                                case TestType.BIT:
                                    g.DrawImage(Resources.BITTest, x + 3, this.Y + HeaderHeight + 20 + yScroll);
                                    return;

                                case TestType.TemplateBased:
                                    g.DrawImage(Resources.mptest, x + 3, this.Y + HeaderHeight + 20 + yScroll);
                                    return;

                                case TestType.DiagnosticProc:
                                    g.DrawImage(Resources.DiagProcTest, x + 3, this.Y + HeaderHeight + 20 + yScroll);
                                    return;

                                case TestType.MultipleOutcome:
                                    g.DrawImage(Resources.GroupTest, x + 3, this.Y + HeaderHeight + 20 + yScroll);
                                    return;
                            }
                            // Reached for Unspecified and for any type not listed above.
                            g.DrawImage(Resources.Test, x + 3, this.Y + HeaderHeight + 20 + yScroll);
                        }
                        else if (this.CurrentStep.Execution.ExecutionKind == ExecutionType.DiagnosticProcedure)
                        {
                            g.DrawImage(Resources.DiagProcTest, x + 3, this.Y + HeaderHeight + 20 + yScroll);
                        }
                        else
                        {
                            g.DrawImage(Resources.Test, x + 3, this.Y + HeaderHeight + 20 + yScroll);
                        }
                        return;

                    case DiagSeqType.FaultGroup:
                        // Case matching the title skip above: the step name fills the whole node
                        // box. Otherwise the maintenance description goes below the header, and
                        // with neither, no body text is drawn.
                        if (this.PriorStep != null && this.PriorStep.CurrentStep.Execution.ExecutionKind == ExecutionType.DiagnosticProcedure
                            && this.CurrentStep.Execution.ID == 0)
                        {
                            g.DrawString(this.CurrentStep.Name, this.DescriptionFont, Brushes.Black, new Rectangle(x, this.Y + yScroll, width, height));
                        }
                        else if (this.MaintenanceProcedure != null)
                        {
                            g.DrawString(this.MaintenanceProcedure.Description, this.DescriptionFont, Brushes.Black, 
                                new Rectangle(x, this.Y + HeaderHeight - 1 + yScroll, width, height - HeaderHeight));
                        }
                        return;

                    case DiagSeqType.End:
                        if (this.CurrentStep != null)
                        {
                            g.DrawString(this.CurrentStep.Description, this.DescriptionFont, Brushes.Black, 
                                new Rectangle(x, this.Y + HeaderHeight - 1 + yScroll, width, height - HeaderHeight));
                        }
                        return;
                }
                return;
            }
            // End nodes are centered on the test width only when they have a prior node, using the
            // same offset rule as fault groups.
            if (this.PriorStep != null)
            {
                x += (this.DefaultNotFGWidth - this.Width) / 2;
            }
            // Any end state other than EndStatic draws in the pass tint.
            if (this.SeqState != DiagSeqState.EndStatic)
            {
                nodeColor = System.Drawing.Color.FromArgb(244, 255, 244);
            }
            GraphicsPath nodePath = GraphicUtil.CreateRoundedRectPath(x, y, width, height, 0x10a, height, RectangleCorners.All);

            using (Brush nodeColorBrush = new SolidBrush(nodeColor))
            {
                g.FillPath(nodeColorBrush, nodePath);
            }
            // The outline uses the same color as the fill, so the edge does not stand out from the
            // body.
            using (Pen jackPen = new Pen(nodeColor))
            {
                g.DrawPath(jackPen, nodePath);
            }

            // The maintenance name takes priority. Without it, EndStatic shows StartClearTestsStr
            // and any other end state shows DiagporcedureIsCompleteStr.
            string descriptionString;
            if (this.MaintenanceProcedure != null)
            {
                descriptionString = this.MaintenanceProcedure.Name;
            }
            else if (this.SeqState == DiagSeqState.EndStatic)
            {
                descriptionString = Resources.StartClearTestsStr;
            }
            else
            {
                descriptionString = Resources.DiagporcedureIsCompleteStr;
            }

            g.DrawString(descriptionString, DescriptionFont, Brushes.Black, new Rectangle(x, this.Y + yScroll, width, height));
        }
    }
}
