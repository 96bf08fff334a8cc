/*
 * Builds, lays out and draws a diagnostic tree of test steps, and lets the user move through it
 * with the mouse and arrow keys. Assigning Design walks the first strategy's procedures through
 * AddNode and BuildNextNode, which recurse into each other and fill AllNodes with one inactive
 * NodeLayout per step outcome. ActivateOutcome, ActivateOutcomes, ShowOutcome,
 * CreateAndDrawChildTree and CreateAndDrawSubTree mark a subset of those nodes active and copy it
 * into CurrentNodes. LayoutTree places CurrentNodes in columns, tracking each column's lowest
 * bottom in MaxColumnHeight, and then sizes the control with ResizeTree. OnPaint draws
 * backgrounds, then connectors, then nodes, and setting CurrentNode updates path states, scrolls
 * the parent panel and raises SelectedNodeChanged.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Text;
using System.Threading;
using System.Windows.Forms;
using EVRALIX.Draw;
using EVRALIX.Project;
using EVRALIX.Project.Diagnostics;
using EVRALIX.Project.Maintenance;
using EVRALIX.Project.Tests;
using EVRALIX.Utility;

namespace EVRALIX.Controls.DiagnosticFlow
{
    /// <summary>
    /// Control used to display a diagnostic tree.
    /// </summary>
    public class eXpressDiagnosticTreeControl : UserControl
    {
        #region Fields

        /// <summary>
        /// Tooltip created in the constructor; the MouseLeave handler hides it for this control.
        /// </summary>
        public ToolTip NodeToolTip;

        /// <summary>
        /// Windows message codes that WndProc compares with m.Msg to handle clicks and arrow keys
        /// itself.
        /// </summary>
        private const int WM_LBUTTONDOWN = 0x00000201;
        private const int WM_KEYDOWN = 0x00000100;
        /// <summary>
        /// Pixels added to both the width and the height of a procedure outline before scaling, on
        /// top of the NodeInset shift of its top-left corner.
        /// </summary>
        private const int OutlineGrowth = 16;
        /// <summary>
        /// Gap used when the selected node lies above the visible area: the panel scrolls so that
        /// the node's top sits this far below the top edge.
        /// </summary>
        private const int TopScrollMargin = 10;

        /// <summary>
        /// Layout metrics read once from the resource tables when the type is first used; NodeInset
        /// also sets where connector lines leave a node vertically.
        /// </summary>
        private static readonly int NodeInset = ResourceArrays.GetInt32Element(25);
        private static readonly int DefaultNodeWidth = ResourceArrays.GetInt32Element(21);
        private static readonly int DefaultSpacing = ResourceArrays.GetInt32Element(65);
        private static readonly int DefaultTreeMargin = ResourceArrays.GetInt32Element(89);
        /// <summary>
        /// Written into every current step's TopLeft at the start of LayoutTree, with BottomRight
        /// set to the origin, before the nodes are laid out again.
        /// </summary>
        private static readonly int UnsetStepCoordinate = ResourceArrays.GetInt32Element(262);
        /// <summary>
        /// Gap kept between a selected node and the edge of the visible panel area, and the amount
        /// a step background extends left of and above its nodes.
        /// </summary>
        private static readonly float NodeMargin = ResourceArrays.GetSingleElement(44);
        private static readonly float ClipMargin = ResourceArrays.GetSingleElement(19);
        private static readonly float ClipGrowth = ResourceArrays.GetSingleElement(64);
        private static readonly float StepOutlineGrowth = ResourceArrays.GetSingleElement(75);
        private static readonly float ConnectorWidth = ResourceArrays.GetSingleElement(3);

        /// <summary>
        /// Backing delegate of SelectedNodeChanged; the event accessors change it with a
        /// compare-exchange loop and Dispose unsubscribes each entry.
        /// </summary>
        private NodeSelectedHandler NodeSelected;
        /// <summary>
        /// Entry column-1 holds the bottom y of the lowest node laid out so far in that column;
        /// LayoutTree clears it, LayoutNode and MoveNodeDown fill it, and ResizeTree derives the
        /// control height from it.
        /// </summary>
        private List<int> MaxColumnHeight;
        private int ColumnSpacing;          // Horizontal spacing between two nodes
        private int rowSpacing;             // Vertical spacing between two nodes
        /// <summary>
        /// Assigned the base node, together with CurrentNode, in CreateAndDrawSubTree.
        /// </summary>
        private NodeLayout endNode;         // Last node on the tree
        private NodeLayout currentNode;     // selected step
        private ProjectData _design;        // source design information
        private DiagnosticProcedure procedure;
        /// <summary>
        /// Created from the design when Design is set and cleared with it; while it is null,
        /// ResizeTree and LayoutNode fall back to DefaultNodeWidth.
        /// </summary>
        private NodeLayoutPaintSettings _paintSettings;

        /// <summary>
        /// Exposed through YScroll and added to the vertical position of every background, outline
        /// and connector drawn, and passed to each node when it paints.
        /// </summary>
        private int yscroll;
        /// <summary>
        /// Colours of the connector pens in DrawConnectorLines: FailColor for horizontal fail
        /// lines, PassColor for vertical pass lines.
        /// </summary>
        private Color FailColor;
        private Color PassColor;
        private Color IndColor;
        /// <summary>
        /// Hides Control.Paint; handlers are attached through PaintHandlerChanged and run at the
        /// end of OnPaint, after the tree has been drawn.
        /// </summary>
        private new PaintEventHandler Paint;
        private int customStepID;
        private bool isMove;
        /// <summary>
        /// Designer container, disposed in Dispose when it is not null.
        /// </summary>
        private IContainer components;
        #endregion

        /// <summary>
        /// Event for when a node is selected on the diagnostic tree
        /// </summary>
        public event NodeSelectedHandler SelectedNodeChanged
        {
            // Lock-free subscribe: combine the handler with the value read, then store the result
            // only if the field still holds that value; if another thread changed it in between,
            // retry with the newer value so no subscription is lost.
            add
            {
                NodeSelectedHandler oldHandler, newHandler, currentHandler = this.NodeSelected;
                do
                {
                    oldHandler = currentHandler;
                    newHandler = (NodeSelectedHandler)global::System.Delegate.Combine(oldHandler, value);
                    currentHandler = global::System.Threading.Interlocked.CompareExchange<NodeSelectedHandler>(ref this.NodeSelected, newHandler, oldHandler);
                }
                while (currentHandler != oldHandler);
            }
            // Same compare-exchange retry as add, using Delegate.Remove; removing a handler that
            // was never added leaves the list as it was.
            remove
            {
                NodeSelectedHandler oldHandler, newHandler, currentHandler = this.NodeSelected;
                do
                {
                    oldHandler = currentHandler;
                    newHandler = (NodeSelectedHandler)global::System.Delegate.Remove(oldHandler, value);
                    currentHandler = global::System.Threading.Interlocked.CompareExchange<NodeSelectedHandler>(ref this.NodeSelected, newHandler, oldHandler);
                }
                while (currentHandler != oldHandler);
            }
        }

        /// <summary>
        /// Activate the NodeSelected event handler.
        /// </summary>
        /// <param name="e">EventArgs</param>
        protected virtual void OnNodeSelected(NodeSelectedArgs e)
        {
            // Called by the CurrentNode setter once selection states and scrolling are done;
            // nothing happens when no handler is attached.
            if (NodeSelected != null)
            {
                NodeSelected(this, e);
            }
        }

        #region Properties
        /// <summary>
        /// Gets or sets the all nodes collection contained on the eXpressDiagnosticTreeControl.
        /// </summary>
        /// <value>The complete set of possible nodes contained in the tree</value>
        [Browsable(false)]
        public SortedNodeLayoutCollection AllNodes { get; set; }

        /// <summary>
        /// Indicates whether nodes can be expanded.
        /// </summary>
        public bool CanExpandNodes()
        {
            // Always false; no expand or collapse behaviour is offered by this control.
            return false;
        }

        /// <summary>
        /// Gets or sets the current nodes.
        /// </summary>
        /// <value>The current nodes.</value>
        [Browsable(false)]
        public List<NodeLayout> CurrentNodes { get; set; }

        /// <summary>
        /// Indicates whether nodes can be collapsed.
        /// </summary>
        public bool CanCollapseNodes()
        {
            return false;
        }

        /// <summary>
        /// Gets or sets the maximum width of the test node.
        /// </summary>
        /// <value>The maximum width of the test node.</value>
        public int MaxtestNodeWidth { get; set; }

        /// <summary>
        /// Gets or sets the design linked to the eXpressDiagnostic tree
        /// </summary>
        [Browsable(false)]
        public ProjectData Design
        {
            get
            {
                return _design;
            }
            // Assigning the same instance does nothing. Any other value first empties AllNodes and
            // CurrentNodes and drops the selection, so a null design leaves an empty tree; in init
            // this returns at once because _design starts null, which matters because AllNodes
            // does not exist yet at that point.
            set
            {
                if (_design == value)
                    return;
                _design = value;
                AllNodes.Clear();
                CurrentNodes.Clear();
                currentNode = null;
                Invalidate();
                if (_design == null)
                {
                    // we have cleared the design
                    _paintSettings = null;
                    return;
                }

                // Paint settings are taken from the new design before any node is built, because
                // node layout and painting read them.
                _paintSettings = new NodeLayoutPaintSettings(Design);
                // A design with no strategy gets a default one added, so FirstStrategy can be read
                // below.
                if (_design.FirstStrategy == null)
                {
                    DiagnosticStrategy strategy = new DiagnosticStrategy();
                    strategy.Name = StringResolver.GetString(53832);
                    _design.DiagnosticStrategies.Add(strategy);
                }
                // A strategy with no procedures gets a default one, registered both as a
                // diagnostic procedure and as a primary procedure.
                if (_design.FirstStrategy.DiagnosticProcedures.Count == 0)
                {
                    DiagnosticProcedure newProcedure = new DiagnosticProcedure(StringResolver.GetString(46102), StringResolver.GetString(46501));
                    newProcedure.Name = StringResolver.GetString(46381);
                    _design.FirstStrategy.DiagnosticProcedures.Add(newProcedure);
                    _design.FirstStrategy.PrimaryProcedures.Add(newProcedure);
                }
                int procedureCount = _design.FirstStrategy.DiagnosticProcedures.Count;
                // Each procedure builds its own chain of nodes into AllNodes; priorNode restarts
                // at null for every procedure, so chains of different procedures are not linked to
                // each other.
                for (int procedureIndex = 0; procedureIndex < procedureCount; procedureIndex++)
                {
                    DiagnosticProcedure procedure = _design.FirstStrategy.DiagnosticProcedures[procedureIndex];
                    NodeLayout priorNode = null;
                    // With test detection, a detection step is made from the detection test; its
                    // name is a resource string followed by the 1-based procedure index, so the
                    // third procedure's step ends in 3. A missing test skips the procedure.
                    if (procedure.DetectionApproach == DetectionApproach.Test)
                    {
                        Test test = Design.Tests.FindTest(procedure.DetectionTest_ID);
                        if (test == null)
                        {
                            continue;
                        }
                        string stepName = StringResolver.GetString(46346) + (procedureIndex + 1);
                        DiagnosticStep step = new DiagnosticStep(test.ID, stepName, test);
                        step.IsDetectionTest = true;
                        TestExecution execution = step.Execution as TestExecution;
                        AbstractStep firstPassStep = procedure.FirstStep;

                        // Each coverage other than None gets one fail outcome pointing at the next
                        // step of the procedure's pass chain. With coverages A, None, B and a
                        // chain S1 then S2, outcome 1 leads to S1 and outcome 2 to S2; the loop
                        // stops early when the chain runs out.
                        foreach (Coverage coverage in test.Coverages)
                        {
                            if (coverage.CoverageType == CoverageType.None)
                                continue;
                            if (firstPassStep == null)
                                break;
                            NextTestStep nextTestStep = new NextTestStep();
                            nextTestStep.DiagnosticStep_ID = firstPassStep.ID;
                            nextTestStep.StepType = NextStepType.Test;
                            execution.FailSteps.Add(nextTestStep);
                            firstPassStep = firstPassStep.NextPassStep;
                        }

                        // Every procedure step found for StartDiagnosticStep_ID becomes a fail
                        // successor of the detection step.
                        step.NextFailSteps.AddRange(procedure.DiagnosticSteps.FindAll(procedure.StartDiagnosticStep_ID));
                        // Earlier detection steps lose their flag and are replaced by the new step
                        // alone, so DetectionSteps[0] is this step when the first procedure is
                        // activated below.
                        foreach (DiagnosticStep detectionStep in procedure.DetectionSteps)
                        {
                            detectionStep.IsDetectionTest = false;
                        }
                        procedure.DetectionSteps.Clear();
                        procedure.DetectionSteps.Add(step);
                        // The detection step starts in column 1 with outcome 1; AddNode
                        // recursively builds its whole tree, and returns null when that outcome
                        // already has a node.
                        priorNode = AddNode(procedure, step, 1, 1, priorNode, true);
                        // Catch up to last step on the Iterative test chain...
                        while (priorNode != null && priorNode.NextPassStep != null
                               && priorNode.CurrentStep == priorNode.NextPassStep.CurrentStep)
                        {
                            // A test with several fail outcomes is a vertical run of nodes for the
                            // same step joined by NextPassStep; this moves priorNode to the last
                            // node of that run.
                            priorNode = priorNode.NextPassStep;
                        }
                    }
                    else
                    {
                        // Without test detection, each existing detection step is added in order,
                        // passing the last node reached as its prior node.
                        foreach (AbstractStep indStep in procedure.DetectionSteps)
                        {
                            priorNode = AddNode(procedure, indStep, 1, 1, priorNode, true);
                            if (priorNode != null && priorNode.CurrentStep.NextPassStep != null
                             && priorNode.CurrentStep.NextPassStep.Execution.ExecutionKind == ExecutionType.MaintenanceProcedure)
                            {
                                // A pass successor that runs a maintenance procedure is added
                                // explicitly here, because BuildNextNode only links pass steps
                                // that are detection tests or run the same test.
                                priorNode = AddNode(procedure, priorNode.CurrentStep.NextPassStep, 1, 1, priorNode, true);
                            }
                            // AddNode returns null for a duplicate outcome or an unknown
                            // maintenance procedure; the following detection step then starts with
                            // no prior node.
                            if (priorNode != null)
                            {
                                // Catch up to last step on the Iterative test chain...
                                while (priorNode.NextPassStep != null && priorNode.CurrentStep == priorNode.NextPassStep.CurrentStep)
                                {
                                    priorNode = priorNode.NextPassStep;
                                }
                            }
                        }
                    }
                }

                DiagnosticProcedure firstProcedure = _design.FirstProcedure;
                // No activation happens without a first procedure, with independent procedures or
                // without steps, leaving CurrentNodes empty.
                if (firstProcedure == null || firstProcedure.IsIndependentProcedures)
                {
                    return;        // no assigned procedures
                }
                if (firstProcedure.FirstStep == null)
                {
                    return;    // no procedure steps defined
                }
                // With test detection, the tree opens on outcome 1 of the generated detection
                // step; otherwise on outcome 1 of the procedure's first step.
                if (firstProcedure.DetectionApproach == DetectionApproach.Test)
                {
                    ActivateOutcome(new StepOutcomeID(firstProcedure.DetectionSteps[0], 1));
                    return;
                }
                ActivateOutcome(new StepOutcomeID(firstProcedure.FirstStep, 1));
            }
        }

        /// <summary>
        /// Indicates whether the tree can be scrolled.
        /// </summary>
        public bool CanScrollTree()
        {
            return false;
        }

        /// <summary>
        /// Get the row spacing.
        /// </summary>
        /// <value>The row spacing.</value>
        public int RowSpacing
        {
            get { return rowSpacing; }
        }

        /// <summary>
        /// Gets or sets the current diagnostic node.
        /// </summary>
        /// <value>The current node.</value>
        /// <remarks>Selecting a node marks it and the path leading to it, then scrolls the
        /// parent panel so that the node is visible.</remarks>
        [Browsable(false)]
        public NodeLayout CurrentNode
        {
            get { return currentNode; }
            // Reassigning the current node does nothing and raises no event. Otherwise every
            // current node returns to its unselected state, the new node is marked current
            // according to its SeqType, and each ancestor is marked as on the fail or pass path;
            // assigning null stops after the reset.
            set
            {
                if (currentNode == value)
                    return;
                currentNode = value;
                ResetSequenceStates();
                if (value == null)
                    return;

                switch (value.SeqType)
                {
                    case DiagSeqType.Test: value.SeqState = DiagSeqState.CurrentTest; break;
                    case DiagSeqType.FaultGroup: value.SeqState = DiagSeqState.CurrentFaultGroup; break;
                    case DiagSeqType.End: value.SeqState = DiagSeqState.CurrentEnd; break;
                }
                SetPriorNodeState(value);

                Panel stepPanel = Parent as Panel;
                float xratio = 0, yratio = 0;
                // Scale factors between layout units and pixels, used with Global.LPInt for every
                // coordinate compared against the panel below.
                Global.GetDotNetRatio(PointToClient(Point.Empty), DpiType.Pixel, ref xratio, ref yratio);

                if (stepPanel != null)
                {
                    // Visible part of the tree in its own coordinates; AutoScrollPosition is
                    // negative once scrolled, hence Math.Abs.
                    Rectangle clip = new Rectangle(Math.Abs(stepPanel.AutoScrollPosition.X), Math.Abs(stepPanel.AutoScrollPosition.Y),
                                                   stepPanel.Size.Width, stepPanel.Size.Height);

                    int targetLeft = 0;
                    int targetTop = 0;
                    // A node closer than the margin m to the visible left edge gives a positive
                    // targetLeft. With clip.Left 200 and node Left 150 at ratio 1, targetLeft is
                    // 50+m and the new scroll X is 150-m, so the node ends m inside the left edge.
                    if (Global.LPInt(currentNode.Left * xratio) < clip.Left + Global.LPInt(NodeMargin * xratio))
                    {
                        targetLeft += clip.Left + Global.LPInt(NodeMargin * xratio) - Global.LPInt(currentNode.Left * xratio);
                    }
                    else if (currentNode.ExtremeRight > clip.Width - Global.LPInt(NodeMargin * xratio))
                    {
                        // A node reaching past the right side gives a negative targetLeft,
                        // scrolling right by the amount it overruns.
                        targetLeft -= Global.LPInt(currentNode.ExtremeRight * xratio) - (clip.Width - Global.LPInt(NodeMargin * xratio));
                    }
                    // With clip.Top 300 and node Top 250 at ratio 1, targetTop is 300+10-250 = 60
                    // and the new scroll Y is 240, leaving the node 10 pixels below the top edge.
                    if (Global.LPInt(currentNode.Top * yratio) < clip.Top + Global.LPInt(NodeMargin * yratio))
                    {
                        targetTop += clip.Top + TopScrollMargin - Global.LPInt(currentNode.Top * yratio);
                    }
                    else if (Global.LPInt(currentNode.Bottom * yratio) > clip.Bottom - Global.LPInt(NodeMargin * yratio))
                    {
                        // A node below the visible area scrolls down just enough to keep its
                        // bottom the margin above the bottom edge.
                        targetTop -= (Global.LPInt(currentNode.Bottom * yratio) - (clip.Bottom - Global.LPInt(NodeMargin * yratio)));
                    }
                    // AutoScrollPosition is assigned positive offsets, so the shifts are
                    // subtracted from the absolute current position.
                    stepPanel.AutoScrollPosition = new Point(Math.Abs(stepPanel.AutoScrollPosition.X) - targetLeft,
                                                             Math.Abs(stepPanel.AutoScrollPosition.Y) - targetTop);
                }
                // Raised for every change to a non-null node, including when the control is not
                // hosted in a Panel and no scrolling took place.
                OnNodeSelected(new NodeSelectedArgs(value));
            }
        }

        /// <summary>
        /// Indicates whether the tree margin can be resized.
        /// </summary>
        public bool CanResizeTreeMargin()
        {
            return false;
        }

        /// <summary>
        /// Margin kept around the tree.
        /// </summary>
        /// <value>The tree margin.</value>
        public Padding TreeMargin
        {
            get;
            set;
        }

        /// <summary>
        /// In sub-tree mode, the user should only be able to work within the tree.
        /// </summary>
        /// <value><c>true</c> if this instance is sub tree; otherwise, <c>false</c>.</value>
        public bool IsSubTree { get; set; }

        /// <summary>
        /// Settings that control the display of the diagnostic tree nodes.
        /// </summary>
        /// <value>The paint settings.</value>
        public NodeLayoutPaintSettings PaintSettings
        {
            get { return _paintSettings; }
        }
        #endregion

        #region Constructors

        ///<summary>
        ///Initializes a new instance of the <see cref="eXpressDiagnosticTreeControl"/> class.
        ///</summary>
        public eXpressDiagnosticTreeControl()
        {
            // The list is created here and again in init.
            MaxColumnHeight = new List<int>();
            FailColor = Color.FromArgb(ResourceArrays.GetInt32Element(256), ResourceArrays.GetInt32Element(92), ResourceArrays.GetInt32Element(92));
            PassColor = Color.FromArgb(ResourceArrays.GetInt32Element(92), ResourceArrays.GetInt32Element(257), ResourceArrays.GetInt32Element(92));
            IndColor = Color.FromArgb(ResourceArrays.GetInt32Element(147), ResourceArrays.GetInt32Element(147), ResourceArrays.GetInt32Element(147));
            customStepID = ResourceArrays.GetInt32Element(258);
            InitializeComponent();
            // init runs after InitializeComponent, so the node collections and spacing are in
            // place before the control is used.
            init();
            // UserPaint makes the control draw itself through OnPaint.
            SetStyle(ControlStyles.UserPaint, true);
            NodeToolTip = new ToolTip();
        }
        #endregion

        /// <summary>
        /// Control reset...
        /// </summary>
        private void init()
        {
            // Design is reset before AllNodes is recreated; the setter returns early here because
            // _design is already null.
            Design = null;
            BackColor = DefaultColors.ControlBackground;
            AllNodes = new SortedNodeLayoutCollection();
            CurrentNodes = new List<NodeLayout>();
            MaxColumnHeight = new List<int>();
            // Rows and columns start with the same spacing.
            ColumnSpacing = DefaultSpacing;
            rowSpacing = DefaultSpacing;
            TreeMargin = new Padding(DefaultTreeMargin, DefaultTreeMargin, DefaultTreeMargin, DefaultTreeMargin);
            _paintSettings = null;
            // Also removes any child controls from the control.
            ClearTree();
        }

        private void ClearTree()
        {
            Controls.Clear();
            AllNodes.Clear();
            CurrentNodes.Clear();
        }

        /// <summary>
        /// Clears the current nodes and deactivates every node of the tree.
        /// </summary>
        public void ClearNodes()
        {
            // Called at the start of each activation method so that only the nodes it chooses end
            // up active and drawn.
            CurrentNodes.Clear();
            AllNodes.SetAllActive(false);
        }

        /// <summary>
        /// verticle scroll bar
        /// </summary>
        public int YScroll
        {
            get { return yscroll; }
        }

        /// <summary>
        /// Raises the <see cref="E:Paint"/> event.
        /// </summary>
        /// <param name="e">The <see cref="System.Windows.Forms.PaintEventArgs"/> instance containing the event data.</param>
        protected override void OnPaint(PaintEventArgs e)
        {
            float xratio = 0, yratio = 0;
            Global.GetDotNetRatio(PointToClient(Point.Empty), DpiType.Pixel, ref xratio, ref yratio);

            Graphics graphics = e.Graphics;
            // The repaint area, grown by ClipMargin on the left and top and by ClipGrowth in size,
            // is passed to each painting step.
            Rectangle clip = new Rectangle(e.ClipRectangle.X - Global.LPInt(ClipMargin * xratio),
                                            e.ClipRectangle.Y - Global.LPInt(ClipMargin * yratio),
                                            e.ClipRectangle.Width + Global.LPInt(xratio * ClipGrowth),
                                            e.ClipRectangle.Height + Global.LPInt(yratio * ClipGrowth));
            // Quality settings apply to everything drawn in this pass, including by the paint
            // handlers at the end.
            graphics.TextRenderingHint = TextRenderingHint.ClearTypeGridFit;
            graphics.InterpolationMode = InterpolationMode.HighQualityBicubic;
            graphics.CompositingQuality = CompositingQuality.HighQuality;
            graphics.Clear(BackColor);

            #region Determine Pass vs Fail
            // IsBackPainted is reset each paint: a test with fewer than two fail outcomes is
            // marked as already painted, so only tests with several outcome nodes get a shared
            // background box in PaintNodeBackgrounds.
            int count = CurrentNodes.Count;
            for (int index = 0; index < count; index++)
            {
                NodeLayout nodeLayout = CurrentNodes[index];
                TestExecution testExecution = nodeLayout.CurrentStep.Execution as TestExecution;
                if (testExecution != null)
                {
                    nodeLayout.CurrentStep.IsBackPainted = testExecution.FailSteps.Count < 2;
                }
            }
            #endregion

            // Backgrounds first, then connectors, then nodes, so nodes cover the lines and boxes
            // behind them.
            PaintNodeBackgrounds(graphics, clip, xratio, yratio);
            DrawConnectorLines(graphics, clip, xratio, yratio);
            DrawNodes(graphics, clip, xratio, yratio);

            // Attached handlers run last and can draw over the finished tree.
            if (Paint != null)
                Paint(this, e);
        }

        /// <summary>
        /// Paints the backgrounds of the steps and procedures.
        /// </summary>
        /// <param name="g">The graphics.</param>
        /// <param name="clip">The clip.</param>
        /// <param name="xratio">The xratio.</param>
        /// <param name="yratio">The yratio.</param>
        protected virtual void PaintNodeBackgrounds(Graphics g, Rectangle clip, float xratio, float yratio)
        {
            int count = CurrentNodes.Count;
            // Brushes and pens are created per call and disposed at the end of the method.
            Brush stepBackgroundBrush = new SolidBrush(Color.FromArgb(ResourceArrays.GetInt32Element(109), ResourceArrays.GetInt32Element(211), ResourceArrays.GetInt32Element(225)));
            Pen stepBorderPen = new Pen(Color.FromArgb(0, 0, ResourceArrays.GetInt32Element(260)));
            Brush procedureBackgroundBrush = new SolidBrush(Color.FromArgb(ResourceArrays.GetInt32Element(225), ResourceArrays.GetInt32Element(225), ResourceArrays.GetInt32Element(261)));
            Pen procedureBorderPen = new Pen(Color.FromArgb(ResourceArrays.GetInt32Element(147), ResourceArrays.GetInt32Element(261), 0));

            for (int i = 0; i < count; i++)
            {
                NodeLayout node = CurrentNodes[i];
                ExecutionType kind = node.CurrentStep.Execution.ExecutionKind;
                // Only test and nested-procedure nodes get backgrounds or outlines; maintenance
                // and end nodes are skipped.
                if (kind != ExecutionType.Test && kind != ExecutionType.DiagnosticProcedure)
                    continue;

                AbstractStep step = node.CurrentStep;
                // The first node of a multi-outcome test walks back through PriorStep and forward
                // through NextPassStep while the step stays the same, growing a bounding box over
                // every outcome node of that step.
                if (!step.IsBackPainted)
                {
                    int top = Global.LPInt(node.Top * xratio);
                    int left = Global.LPInt(node.Left * xratio);
                    int bottom = Global.LPInt(node.Bottom * yratio);
                    int right = Global.LPInt(node.Right * yratio);
                    NodeLayout priorNode = node.PriorStep;
                    while (priorNode != null && priorNode.CurrentStep == node.CurrentStep)
                    {
                        if (priorNode.Top < top) top = Global.LPInt(priorNode.Top * xratio);
                        if (priorNode.Left < left) left = Global.LPInt(priorNode.Left * xratio);
                        if (priorNode.Right > right) right = Global.LPInt(priorNode.Right * yratio);
                        if (priorNode.Bottom > bottom) bottom = Global.LPInt(priorNode.Bottom * yratio);
                        priorNode = priorNode.PriorStep;
                    }
                    priorNode = node.NextPassStep;
                    while (priorNode != null && priorNode.CurrentStep == node.CurrentStep)
                    {
                        if (Global.LPInt(priorNode.Top * yratio) < top) top = Global.LPInt(priorNode.Top * yratio);
                        if (Global.LPInt(priorNode.Left * xratio) < left) left = Global.LPInt(priorNode.Left * xratio);
                        if (Global.LPInt(priorNode.Right * xratio) > right) right = Global.LPInt(priorNode.Right * xratio);
                        if (Global.LPInt(priorNode.Bottom * yratio) > bottom) bottom = Global.LPInt(priorNode.Bottom * yratio);
                        priorNode = priorNode.NextPassStep;
                    }
                    // The box extends NodeMargin left of and above the outermost nodes and grows
                    // by StepOutlineGrowth in each direction, shifted by YScroll.
                    Rectangle stateRec = new Rectangle(left - Global.LPInt(NodeMargin * xratio),
                        top - Global.LPInt(NodeMargin * yratio) + YScroll,
                        right - left + Global.LPInt(StepOutlineGrowth * xratio),
                        bottom - top + Global.LPInt(StepOutlineGrowth * yratio));

                    g.FillRectangle(stepBackgroundBrush, stateRec);
                    g.DrawRectangle(stepBorderPen, stateRec);
                    // Marked so the other outcome nodes of the same step do not paint the box
                    // again during this pass.
                    step.IsBackPainted = true;
                }

                // A fail or pass successor that is a nested procedure gets an outline around that
                // single node.
                if (node.NextFailStep != null
                && node.NextFailStep.CurrentStep.Execution.ExecutionKind == ExecutionType.DiagnosticProcedure)
                {
                    BuildProcedureOutline(g, clip, node.NextFailStep, YScroll, procedureBackgroundBrush, procedureBorderPen,
                                          xratio, yratio);
                }
                if (node.NextPassStep != null
                && node.NextPassStep.CurrentStep.Execution.ExecutionKind == ExecutionType.DiagnosticProcedure)
                {
                    BuildProcedureOutline(g, clip, node.NextPassStep, YScroll, procedureBackgroundBrush, procedureBorderPen,
                                          xratio, yratio);
                }

                AbstractStep procedureStep = node.DiagnosticProcedureStep;
                // Nodes inside a nested procedure share one outline, drawn at the first node of
                // the run: the node with no prior node, or whose prior node belongs to another
                // procedure.
                if (node.IsDiagnosticProcedureNode)
                {
                    if (node.PriorStep == null || node.PriorStep.DiagnosticProcedureStep != procedureStep)
                    {
                        BuildProcedureOutline2(g, clip, node, YScroll, procedureBackgroundBrush, procedureBorderPen,
                                              xratio, yratio);
                    }
                }
            }

            // Disposed here because they were created at the top of this method.
            stepBackgroundBrush.Dispose();
            stepBorderPen.Dispose();
            procedureBackgroundBrush.Dispose();
            procedureBorderPen.Dispose();
        }

        /// <summary>
        /// Draws the fail and pass connector lines between the nodes.
        /// </summary>
        /// <param name="g">The graphics.</param>
        /// <param name="clip">The clip.</param>
        /// <param name="xratio">The xratio.</param>
        /// <param name="yratio">The yratio.</param>
        public virtual void DrawConnectorLines(Graphics g, Rectangle clip, float xratio, float yratio)
        {
            int count = CurrentNodes.Count;
            // Pen widths follow the scale factors, so lines keep their thickness when scaled.
            Pen failPen = new Pen(FailColor, ConnectorWidth * xratio);
            Pen passPen = new Pen(PassColor, ConnectorWidth * yratio);

            for (int index = 0; index < count; index++)
            {
                NodeLayout layout = CurrentNodes[index];
                ExecutionType kind = layout.CurrentStep.Execution.ExecutionKind;
                if (kind == ExecutionType.Test || kind == ExecutionType.DiagnosticProcedure)
                {
                    // Lines leave from the node's horizontal centre at NodeInset below its top,
                    // shifted by YScroll.
                    int centerX = Global.LPInt((layout.X + layout.Width / 2) * xratio);
                    int topY = Global.LPInt((layout.Y + NodeInset + YScroll) * yratio);
                    NodeLayout nextNode = layout.NextFailStep;
                    // A fail line runs horizontally to the centre of the fail node; layout places
                    // fail nodes at the same Y one column to the right, so the line stays level.
                    if (nextNode != null && nextNode.IsActive)
                    {
                        int failX = Global.LPInt((nextNode.X + nextNode.Width / 2) * xratio);
                        g.DrawLine(failPen, centerX, topY, failX, topY);
                    }
                    nextNode = layout.NextPassStep;
                    // A pass line runs straight down from the node to the vertical middle of its
                    // pass node, which layout keeps in the same column.
                    if (nextNode != null && layout.NextPassStep.IsActive)
                    {
                        int bottomY = Global.LPInt((nextNode.Y + nextNode.Height / 2 + YScroll) * yratio);
                        g.DrawLine(passPen, centerX, topY, centerX, bottomY);
                    }
                }
            }
            failPen.Dispose();
            passPen.Dispose();
        }

        /// <summary>
        /// Draws the current nodes.
        /// </summary>
        /// <param name="g">The graphics.</param>
        /// <param name="clip">The clip.</param>
        /// <param name="xratio">The xratio.</param>
        /// <param name="yratio">The yratio.</param>
        public virtual void DrawNodes(Graphics g, Rectangle clip, float xratio, float yratio)
        {
            int count = CurrentNodes.Count;
            for (int index = 0; index < count; index++)
            {
                NodeLayout node = CurrentNodes[index];
                // Each node paints itself, in CurrentNodes order, so later nodes draw over earlier
                // ones where they overlap.
                node.PaintNode(g, PaintSettings, YScroll, xratio, yratio);
            }
        }

        /// <summary>
        /// Builds the procedure outline.
        /// </summary>
        /// <param name="g">The g.</param>
        /// <param name="clip">The clip.</param>
        /// <param name="node">The node.</param>
        /// <param name="yScroll">The y scroll.</param>
        /// <param name="procedureBackgroundBrush">The procedure background brush.</param>
        /// <param name="procedureBorderPen">The procedure border pen.</param>
        /// <param name="xratio">The xratio.</param>
        /// <param name="yratio">The yratio.</param>
        private void BuildProcedureOutline(Graphics g, Rectangle clip, NodeLayout node, int yScroll,
                                Brush procedureBackgroundBrush, Pen procedureBorderPen,
                                float xratio, float yratio)
        {
            // Outline for one node: shifted NodeInset up and left and OutlineGrowth larger; at
            // ratio 1, a node at X 100 and width 200 gets x = 100-NodeInset and w = 216.
            int x = Global.LPInt((node.X - NodeInset) * xratio);
            int y = Global.LPInt((node.Y - NodeInset + yScroll) * yratio);
            int w = Global.LPInt((node.Width + OutlineGrowth) * xratio);
            int h = Global.LPInt((node.Height + OutlineGrowth) * yratio);
            g.FillRectangle(procedureBackgroundBrush, x, y, w, h);
            g.DrawRectangle(procedureBorderPen, x, y, w, h);
        }

        /// <summary>
        /// Builds the outline around all the nodes of a nested procedure.
        /// </summary>
        /// <param name="g">The g.</param>
        /// <param name="clip">The clip.</param>
        /// <param name="node">The node.</param>
        /// <param name="yScroll">The y scroll.</param>
        /// <param name="procedureBackgroundBrush">The procedure background brush.</param>
        /// <param name="procedureBorderPen">The procedure border pen.</param>
        /// <param name="xratio">The xratio.</param>
        /// <param name="yratio">The yratio.</param>
        private void BuildProcedureOutline2(Graphics g, Rectangle clip, NodeLayout node, int yScroll,
                                Brush procedureBackgroundBrush, Pen procedureBorderPen,
                                float xratio, float yratio)
        {
            int x = Global.LPInt((node.X - NodeInset) * xratio);
            int y = Global.LPInt((node.Y - NodeInset + yScroll) * yratio);
            int w = Global.LPInt((node.Width + OutlineGrowth) * xratio);
            int h = Global.LPInt((node.Height + OutlineGrowth) * yratio);
            AbstractStep procedureStep = node.DiagnosticProcedureStep;
            NodeLayout nextNode = node.NextPassStep;
            // The height grows to reach the bottom of the last consecutive pass node in the same
            // procedure; with a first node Top of 50 and a last Bottom of 290 at ratio 1, h is
            // 256. Width stays that of the first node.
            while (nextNode != null && nextNode.DiagnosticProcedureStep == procedureStep)
            {
                h = Global.LPInt((nextNode.Bottom - node.Top + OutlineGrowth) * yratio);
                nextNode = nextNode.NextPassStep;
            }
            g.FillRectangle(procedureBackgroundBrush, x, y, w, h);
            g.DrawRectangle(procedureBorderPen, x, y, w, h);
        }

        /// <summary>
        /// Handlers called after the tree has been painted.
        /// </summary>
        public event PaintEventHandler PaintHandlerChanged
        {
            // Same compare-exchange subscription loop as SelectedNodeChanged, on the hidden Paint
            // field.
            add
            {
                PaintEventHandler oldHandler, newHandler, currentHandler = this.Paint;
                do
                {
                    oldHandler = currentHandler;
                    newHandler = (PaintEventHandler)global::System.Delegate.Combine(oldHandler, value);
                    currentHandler = global::System.Threading.Interlocked.CompareExchange<PaintEventHandler>(ref this.Paint, newHandler, oldHandler);
                }
                while (currentHandler != oldHandler);
            }
            // Removal mirrors add with Delegate.Remove and retries until no other thread
            // interferes.
            remove
            {
                PaintEventHandler oldHandler, newHandler, currentHandler = this.Paint;
                do
                {
                    oldHandler = currentHandler;
                    newHandler = (PaintEventHandler)global::System.Delegate.Remove(oldHandler, value);
                    currentHandler = global::System.Threading.Interlocked.CompareExchange<PaintEventHandler>(ref this.Paint, newHandler, oldHandler);
                }
                while (currentHandler != oldHandler);
            }
        }

        /// <summary>
        /// Activates the tree starting at the first step of the current tree.
        /// </summary>
        public void SelectCurrentStep()
        {
            // Uses outcome 1 of the first current node's step, or a null step when nothing is
            // shown.
            AbstractStep theStep = null;
            if (CurrentNodes.Count > 0)
                theStep = CurrentNodes[0].CurrentStep;
            ActivateOutcome(new StepOutcomeID(theStep, 1));
        }

        /// <summary>
        /// Activates the node of the passed outcome with its branches and selects the first node.
        /// </summary>
        /// <param name="outcome">The outcome.</param>
        public void ActivateOutcome(StepOutcomeID outcome)
        {
            // An outcome with no node leaves the tree empty and only repaints.
            ClearNodes();
            NodeLayout newSelectedNode = AllNodes.FindNode(outcome);
            if (newSelectedNode == null)
            {
                Invalidate();
                return;
            }

            newSelectedNode.IsActive = true;
            // The selected node is added first, so SelectFirstNode below picks it; its fail
            // subtree and then its pass subtree follow in depth-first order.
            CurrentNodes.Add(newSelectedNode);
            if (newSelectedNode.NextFailStep != null)
                AddNodesFromNode(newSelectedNode.NextFailStep);

            // Only display the pass branch when the node is not in Detection Mode.  This prevents
            // rogue tests from showing outside the detection node.
            bool hidePassBranch = newSelectedNode.CurrentStep.IsDetectionTest
                && !newSelectedNode.IsDiagnosticProcedureNode
                && (newSelectedNode.NextPassStep == null || newSelectedNode.NextPassStep.CurrentStep.Execution.ExecutionKind != ExecutionType.MaintenanceProcedure)
                && (newSelectedNode.NextPassStep == null || newSelectedNode.NextPassStep.CurrentStep != newSelectedNode.CurrentStep);
            // The pass branch of a detection test stays hidden unless the node belongs to a nested
            // procedure, the pass node runs a maintenance procedure, or the pass node is another
            // outcome of the same step.
            if (!hidePassBranch && newSelectedNode.NextPassStep != null)
            {
                AddNodesFromNode(newSelectedNode.NextPassStep);
            }
            // Layout must come before selection, because the CurrentNode setter scrolls to the
            // node's laid-out position.
            LayoutTree();
            SelectFirstNode();
            Invalidate();
        }

        /// <summary>
        /// Shows the node of the passed outcome together with the path leading to it.
        /// </summary>
        /// <param name="outcome">The outcome.</param>
        public void ShowOutcome(StepOutcomeID outcome)
        {
            // Unlike ActivateOutcome, an outcome with no node returns without repainting.
            ClearNodes();
            NodeLayout selectedNode = AllNodes.FindNode(outcome);
            if (selectedNode == null)
                return;

            selectedNode.IsActive = true;
            List<NodeLayout> path = new List<NodeLayout>();
            path.Add(selectedNode);
            NodeLayout walker = selectedNode;
            // Walks back from the selected node until reaching a detection-test node; for a
            // nested-procedure node the condition always holds, so the walk goes back to the root.
            while (!walker.CurrentStep.IsDetectionTest || selectedNode.IsDiagnosticProcedureNode)
            {
                walker = walker.PriorStep;
                if (walker == null)
                    break;
                walker.IsActive = true;
                path.Add(walker);
            }
            // The path was collected from the leaf upward, so it is added in reverse: for C, B, A
            // with A the detection test, CurrentNodes becomes A, B, C.
            for (int index = path.Count; --index >= 0;)
            {
                CurrentNodes.Add(path[index]);
            }
            LayoutTree();
            // Selected after layout so scrolling uses the new positions.
            CurrentNode = selectedNode;
            Invalidate();
        }

        /// <summary>
        /// Determines the first node matching step and outcome.
        /// </summary>
        /// <param name="step">The step.</param>
        /// <param name="outCome">The out come.</param>
        /// <returns>The index of the node, or -1 when none matches.</returns>
        public int FindNodeIndex(AbstractStep step, int outCome)
        {
            // Linear search in AllNodes order; the first node whose step and fail outcome both
            // match wins, and -1 means none.
            for (int index = 0; index < AllNodes.Count; index++)
            {
                NodeLayout iteratorNode = AllNodes[index];
                if (iteratorNode.CurrentStep == step && iteratorNode.FailOutcome == outCome)
                {
                    return index;
                }
            }
            return -1;
        }

        /// <summary>
        /// Activates the nodes based upon the list of Step Outcomes indicated.
        /// </summary>
        /// <param name="stepOutcomes">The step outcomes.</param>
        public void ActivateOutcomes(List<StepOutcomeID> stepOutcomes)
        {
            // Nodes for all outcomes accumulate in one CurrentNodes list; an outcome with no node
            // ends the method at once, before LayoutTree and Invalidate run.
            ClearNodes();
            foreach (StepOutcomeID stepOutcome in stepOutcomes)
            {
                NodeLayout newSelectedNode = AllNodes.FindNode(stepOutcome);
                if (newSelectedNode == null)
                    return;

                newSelectedNode.IsActive = true;
                CurrentNodes.Add(newSelectedNode);
                if (newSelectedNode.NextFailStep != null)
                    AddNodesFromNode(newSelectedNode.NextFailStep);

                // Only display the pass branch when the node is not in Detection Mode.  This prevents
                // rogue tests from showing outside the detection node.
                bool hidePassBranch = newSelectedNode.CurrentStep.IsDetectionTest
                    && (newSelectedNode.NextPassStep == null || newSelectedNode.NextPassStep.CurrentStep != newSelectedNode.CurrentStep)
                    && (newSelectedNode.NextPassStep == null || newSelectedNode.NextPassStep.CurrentStep.Execution.ExecutionKind != ExecutionType.MaintenanceProcedure);
                if (!hidePassBranch && newSelectedNode.NextPassStep != null)
                {
                    AddNodesFromNode(newSelectedNode.NextPassStep);
                }
            }
            // One layout and one selection cover every outcome added above.
            LayoutTree();
            SelectFirstNode();
            Invalidate();
        }

        /// <summary>
        /// Add a node and its branches to the current nodes.
        /// </summary>
        /// <param name="node">The node.</param>
        private void AddNodesFromNode(NodeLayout node)
        {
            // Depth-first, fail branch before pass branch, and each node is activated as it is
            // reached; recursion depth grows with the length of the chain.
            node.IsActive = true;
            CurrentNodes.Add(node);

            if (node.NextFailStep != null)
                AddNodesFromNode(node.NextFailStep);

            // Only display the pass branch when the node is not in Detection Mode.  This prevents
            // rogue tests from showing outside the detection node.
            if (!node.CurrentStep.IsDetectionTest
                || node.IsDiagnosticProcedureNode
                || (node.NextPassStep != null && node.NextPassStep.CurrentStep == node.CurrentStep))
            {
                if (node.NextPassStep != null)
                    AddNodesFromNode(node.NextPassStep);
            }
        }

        /// <summary>
        /// Adds the node.
        /// </summary>
        /// <param name="diagnosticProcedure">The diagnostic procedure.</param>
        /// <param name="step">The step.</param>
        /// <param name="nodeColumn">The node column.</param>
        /// <param name="failOutcome">The fail outcome.</param>
        /// <param name="priorStep">The prior step.</param>
        /// <param name="isPassStep">if set to <c>true</c> [is pass step].</param>
        /// <returns>NodeLayout.</returns>
        private NodeLayout AddNode(DiagnosticProcedure diagnosticProcedure, AbstractStep step, int nodeColumn, int failOutcome,
                                    NodeLayout priorStep, bool isPassStep)
        {
            // Returns null for a null step, a maintenance procedure the design cannot find, an
            // outcome that already has a node, or a node the collection refuses; in each case the
            // caller's link stays null.
            MaintenanceProcedure maintenanceProcedure = null;
            Test test = null;

            if (step == null)
                return null;
            StepExecution execution = step.Execution;
            // Without a design, neither the maintenance procedure nor the test is looked up and
            // the node is built with both left null.
            if (Design != null)
            {
                if (execution.ExecutionKind == ExecutionType.MaintenanceProcedure)
                {
                    maintenanceProcedure = Design.FindMaintenanceProcedureByID(execution.ID);
                    if (maintenanceProcedure == null)
                        return null;
                    test = null;
                }
                else if (execution.ExecutionKind == ExecutionType.Test || execution.ExecutionKind == ExecutionType.DiagnosticProcedure)
                {
                    maintenanceProcedure = null;
                    test = Design.Tests.FindTest(execution);
                }
            }

            // A nested procedure with a known procedure is expanded inline: its test detection
            // steps become nodes instead of one node for the procedure step.
            if (execution.ExecutionKind == ExecutionType.DiagnosticProcedure)
            {
                DiagnosticProcedure subProcedure = ((DiagnosticProcedureExecution)execution).Procedure;
                if (subProcedure != null)
                {
                    NodeLayout previousNode = priorStep;
                    NodeLayout firstNode = null;
                    int detectionCount = 1;
                    foreach (DiagnosticStep detectionStep in subProcedure.DetectionSteps)
                    {
                        if (detectionStep.Execution.ExecutionKind != ExecutionType.Test)
                            continue;

                        TestExecution testExecution = (TestExecution)detectionStep.Execution;
                        DiagnosticStep procedureStep = step.GetDiagnosticStep();
                        NodeLayout newNode;
                        // The first detection node takes the caller's column, prior node and pass
                        // flag; each later one hangs below the previous one as its pass node in
                        // the same column.
                        if (detectionCount > 1)
                        {
                            newNode = new NodeLayout(this, previousNode.NodeColumn, failOutcome, previousNode, detectionStep,
                                                     null, testExecution.Test, true, procedureStep);
                            previousNode.NextPassStep = newNode;
                        }
                        else
                        {
                            firstNode = newNode = new NodeLayout(this, nodeColumn, failOutcome, priorStep, detectionStep,
                                                                 null, testExecution.Test, isPassStep, procedureStep);
                        }
                        detectionCount++;
                        AllNodes.TryAdd(newNode);
                        // Each detection node's fail and pass branches are built within the nested
                        // procedure.
                        BuildNextNode(newNode.CurrentStep, newNode, subProcedure);
                        previousNode = newNode;
                    }
                    // The outer procedure continues from the last detection node, using the outer
                    // step's execution to find the successors; the first detection node is
                    // returned, or null when there was none.
                    BuildNextNode(step, previousNode, diagnosticProcedure);
                    return firstNode;
                }

                // A nested procedure without a procedure object becomes a single ordinary node.
                NodeLayout procedureNode = new NodeLayout(this, nodeColumn, failOutcome, priorStep, step,
                                                          maintenanceProcedure, test, isPassStep);
                AllNodes.TryAdd(procedureNode);
                procedureNode.IsActive = false;
                BuildNextNode(procedureNode.CurrentStep, procedureNode, diagnosticProcedure);
                return procedureNode;
            }

            // Cycles end here: an outcome that already has a node is not built again, so recursion
            // through looping steps stops and the link is left null.
            StepOutcomeID stepOutcome = new StepOutcomeID(step, failOutcome);
            if (AllNodes.FindNode(stepOutcome) != null)
                return null;
            NodeLayout newNodeLayout = new NodeLayout(this, nodeColumn, failOutcome, priorStep, step,
                                                      maintenanceProcedure, test, isPassStep);
            if (!AllNodes.TryAdd(newNodeLayout))
                return null;
            // New nodes start inactive; the activation methods decide which ones are shown.
            newNodeLayout.IsActive = false;
            // Recursion: building the successors calls AddNode again for each fail and pass step.
            BuildNextNode(newNodeLayout.CurrentStep, newNodeLayout, diagnosticProcedure);
            return newNodeLayout;
        }

        /// <summary>
        /// Builds the next node.
        /// </summary>
        /// <param name="step">The step.</param>
        /// <param name="node">The node.</param>
        /// <param name="procedure">The procedure.</param>
        private void BuildNextNode(AbstractStep step, NodeLayout node, DiagnosticProcedure procedure)
        {
            AbstractStep diagnosticStep;
            int failOutcome;

            StepExecution execution = step.Execution;

            switch (execution.ExecutionKind)
            {
                case ExecutionType.Test:
                    TestExecution testExecution = (TestExecution)execution;
                    // Outcome n uses FailSteps[n-1], so outcome 1 reads the first entry.
                    NextTestStep nextTestStep = testExecution.FailSteps[node.FailOutcome - 1];
                    if (nextTestStep == null)
                        return;
                    diagnosticStep = procedure.DiagnosticSteps.Find(nextTestStep.DiagnosticStep_ID);
                    // The fail successor starts at outcome 1 one column to the right, with
                    // isPassStep false.
                    if (diagnosticStep != null)
                        node.NextFailStep = AddNode(procedure, diagnosticStep, node.NodeColumn + 1, 1, node, false);

                    // While outcomes remain, the pass link goes to the same step with the next
                    // outcome; a test with three fail steps becomes a vertical run of three nodes,
                    // and only the last follows the test's PassStep.
                    if (node.FailOutcome < testExecution.FailSteps.Count)
                    {
                        diagnosticStep = node.CurrentStep;
                        failOutcome = node.FailOutcome + 1;
                    }
                    else
                    {
                        // The last outcome of a detection test inside a nested procedure ends
                        // here; AddNode continues that chain from the outer step.
                        if (step.IsDetectionTest && node.IsDiagnosticProcedureNode)
                            return;
                        diagnosticStep = procedure.DiagnosticSteps.Find(testExecution.PassStep.DiagnosticStep_ID);
                        failOutcome = 1;
                    }
                    if (diagnosticStep == null)
                        return;
                    // A pass node is only built when the target is a detection test or runs the
                    // same test as this node, which covers the outcome run above.
                    if (diagnosticStep.IsDetectionTest
                        || (diagnosticStep.Execution.ExecutionKind == ExecutionType.Test && diagnosticStep.Execution.TestID == node.Test_ID))
                    {
                        node.NextPassStep = AddNode(procedure, diagnosticStep, node.NodeColumn, failOutcome, node, true);
                    }
                    return;
                case ExecutionType.DiagnosticProcedure:
                    // The first pass edge whose step exists in the procedure becomes the pass
                    // link; fail edges are skipped.
                    foreach (NextTestStep edge in ((DiagnosticProcedureExecution)execution).NextSteps)
                    {
                        if (!edge.IsPassStep())
                            continue;
                        failOutcome = 1;
                        diagnosticStep = procedure.DiagnosticSteps.Find(edge.DiagnosticStep_ID);
                        if (diagnosticStep != null)
                        {
                            node.NextPassStep = AddNode(procedure, diagnosticStep, node.NodeColumn, failOutcome, node, true);
                            return;
                        }
                    }
                    return;
                // Maintenance procedures and end steps are leaves and get no successors.
                case ExecutionType.MaintenanceProcedure:
                    return;
                case ExecutionType.End:
                    return;
            }
        }

        /// <summary>
        /// Activates the tree below the passed step and lays it out.
        /// </summary>
        /// <param name="step">The step.</param>
        internal void CreateAndDrawChildTree(AbstractStep step)
        {
            // Looked up before the null check; with a step, only the subtree below outcome 1 of
            // that step is activated, while a null step activates every node.
            NodeLayout rootNode = AllNodes.FindNode(new StepOutcomeID(step, 1));

            if (step != null)
            {
                AllNodes.SetAllActive(false);
                AddChildren(rootNode, 1);
            }
            else
                AllNodes.SetAllActive(true);
            // CurrentNodes is rebuilt in AllNodes order, so the order does not follow the path
            // through the tree.
            ResetActiveNodes();
            LayoutTree();
            Invalidate();
        }

        /// <summary>
        /// Adds the children.
        /// </summary>
        /// <param name="layout">The layout.</param>
        /// <param name="nodeColumn">The node column.</param>
        private void AddChildren(NodeLayout layout, int nodeColumn)
        {
            if (layout == null)
                return;

            // Columns are renumbered from the given start: each fail step moves one column right
            // and each pass step stays in the same column.
            layout.IsActive = true;
            layout.NodeColumn = nodeColumn;

            if (layout.NextFailStep != null)
            {
                layout.NextFailStep.IsActive = true;
                AddChildren(layout.NextFailStep, nodeColumn + 1);
                // IsSubTree is set after a fail branch and cleared after a pass branch, so its
                // final value depends on which branch the recursion visited last.
                IsSubTree = true;
            }

            // The pass branch is not followed into another detection test unless that node belongs
            // to a nested procedure.
            if (layout.NextPassStep != null &&
              (!layout.NextPassStep.CurrentStep.IsDetectionTest
           || layout.NextPassStep.IsDiagnosticProcedureNode))
            {
                layout.NextPassStep.IsActive = true;
                AddChildren(layout.NextPassStep, nodeColumn);
                IsSubTree = false;
            }
        }

        /// <summary>
        /// Creates the and draw sub tree.
        /// </summary>
        /// <param name="baseNode">The base node.</param>
        internal void CreateAndDrawSubTree(NodeLayout baseNode)
        {
            // Only the base node and its chain of ancestors stay active.
            AllNodes.SetAllActive(false);

            baseNode.IsActive = true;
            NodeLayout layout = baseNode;
            while (layout.PriorStep != null)
            {
                layout = layout.PriorStep;
                layout.IsActive = true;
            }

            ResetActiveNodes();
            // The selection is set before LayoutTree, so the scroll in the CurrentNode setter uses
            // positions from the previous layout.
            CurrentNode = endNode = baseNode;
            IsSubTree = true;
            LayoutTree();
            Invalidate();
        }

        /// <summary>
        /// Rebuilds the current nodes from the active nodes of the tree.
        /// </summary>
        public void ResetActiveNodes()
        {
            CurrentNodes.Clear();
            int count = AllNodes.Count;
            for (int index = 0; index < count; index++)
            {
                if (AllNodes[index].IsActive)
                    CurrentNodes.Add(AllNodes[index]);
            }
        }

        /// <summary>
        /// Lays out the nodes again with the current paint settings and repaints.
        /// </summary>
        public void UpdateTree()
        {
            LayoutTree();
            Invalidate();
        }

        /// <summary>
        /// Lays out the current nodes and resizes the tree.
        /// </summary>
        public void LayoutTree()
        {
            float xratio = 0, yratio = 0;
            try
            {
                // Scale factors for this layout pass, handed on to every node's LayoutItems.
                Global.GetDotNetRatio(this, DpiType.Pixel, ref xratio, ref yratio);

                // Column heights are rebuilt from scratch by LayoutNode.
                MaxColumnHeight.Clear();
                if (CurrentNodes.Count > 0)
                {
                    int count = CurrentNodes.Count;
                    List<NodeLayout> rootNodes = new List<NodeLayout>();
                    for (int index = 0; index < count; index++)
                    {
                        NodeLayout layout = CurrentNodes[index];
                        // Every current node is flagged as not laid out and its step's bounds are
                        // reset before positions are recomputed.
                        layout.IsLayedOut = false;
                        layout.CurrentStep.TopLeft = new Point(UnsetStepCoordinate, UnsetStepCoordinate);
                        layout.CurrentStep.BottomRight = new Point(0, 0);

                        // Detection-test nodes outside nested procedures are roots; each is laid
                        // out together with its branches.
                        if (layout.CurrentStep.IsDetectionTest && !layout.IsDiagnosticProcedureNode)
                        {
                            rootNodes.Add(layout);
                        }
                    }

                    // A Graphics object is created for measuring during layout and disposed
                    // afterwards.
                    using (Graphics g = CreateGraphics())
                    {
                        if (rootNodes.Count > 0)
                        {
                            foreach (NodeLayout node in rootNodes)
                            {
                                LayoutNode(node, g, xratio, yratio);
                            }
                        }
                        else
                        {
                            // With no root, layout starts from the first current node.
                            LayoutNode(CurrentNodes[0], g, xratio, yratio);
                        }
                    }

                    if (CurrentNode == null)
                    {
                        // Without a selection, the first current node is selected; the switch then
                        // sets its state by execution kind, counting nested procedures as tests.
                        CurrentNode = CurrentNodes[0];
                        switch (CurrentNode.CurrentStep.Execution.ExecutionKind)
                        {
                            case ExecutionType.Test:
                                CurrentNode.SeqState = DiagSeqState.CurrentTest;
                                break;
                            case ExecutionType.DiagnosticProcedure:
                                CurrentNode.SeqState = DiagSeqState.CurrentTest;
                                break;
                            case ExecutionType.MaintenanceProcedure:
                                if (CurrentNode.IsDiagnosticEndNode)
                                {
                                    CurrentNode.SeqState = DiagSeqState.CurrentEnd;
                                }
                                else
                                {
                                    CurrentNode.SeqState = DiagSeqState.CurrentFaultGroup;
                                }
                                break;
                            case ExecutionType.End:
                                break;
                        }
                    }
                }

                ResizeTree();
            }
            catch (Exception exc)
            {
                // Any error during layout is shown in a message box and not rethrown; ResizeTree
                // does not run in that case.
                MessageBox.Show(exc.ToString(), StringResolver.GetString(36740), MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Resizes the tree to hold all columns, at least as wide as its parent container.
        /// </summary>
        public void ResizeTree()
        {
            float xratio = 0, yratio = 0;
            int columnCount = MaxColumnHeight.Count;
            int nodeWidth = PaintSettings != null ? PaintSettings.NodeWidth : DefaultNodeWidth;

            Global.GetDotNetRatio(PointToClient(Point.Empty), DpiType.Pixel, ref xratio, ref yratio);
            Padding margin = TreeMargin;
            // Columns are separated by ColumnSpacing only between them: three columns of width W
            // with spacing S need the horizontal margins plus 3W + 2S, then scaled.
            int width = Global.LPInt((margin.Horizontal + (columnCount * (nodeWidth + ColumnSpacing) - ColumnSpacing)) * xratio);
            int height = 0;
            // Height is the tallest column plus the vertical margins.
            for (int index = 0; index < columnCount; index++)
            {
                if (height < MaxColumnHeight[index] + TreeMargin.Vertical)
                {
                    height = MaxColumnHeight[index] + TreeMargin.Vertical;
                }
            }
            height = Global.LPInt(height * yratio);

            // The width never drops below the parent's width; the height is not adjusted to the
            // parent.
            if (width < Parent.Size.Width)
            {
                width = Parent.Size.Width;
            }
            // Size is only assigned when it changes.
            if (Size.Width == width && Size.Height == height)
                return;

            Size = new Size(width, height);
        }

        private void LayoutNode(NodeLayout node, Graphics g, float xratio, float yratio)
        {
            // The node measures its contents first so that its Height is known when placing it and
            // its children.
            node.LayoutItems(g, PaintSettings, xratio, yratio);

            Point priorNodeLocation;
            bool isFailPath;
            int horizontalStep;
            // A node with an active prior node is placed relative to it; otherwise it is a root
            // placed at the top-left tree margin with no horizontal step.
            if (node.PriorStep != null && node.PriorStep.IsActive)
            {
                priorNodeLocation = node.PriorStep.Location;
                isFailPath = node.PriorStep.NextFailStep == node;
                horizontalStep = (PaintSettings != null ? PaintSettings.NodeWidth : DefaultNodeWidth) + ColumnSpacing;
            }
            else
            {
                priorNodeLocation = new Point(TreeMargin.Left, TreeMargin.Top);
                isFailPath = true;
                horizontalStep = 0;
            }
            int column = node.NodeColumn;
            int horizontalOffset;
            int verticalOffset;

            // A fail child sits one column width plus spacing to the right of its parent, at the
            // same Y.
            if (isFailPath)
            {
                horizontalOffset = priorNodeLocation.X + horizontalStep;
                verticalOffset = priorNodeLocation.Y;
                node.Location = new Point(horizontalOffset, verticalOffset);
                // The column's first node records its bottom.
                if (MaxColumnHeight.Count < column)
                {
                    MaxColumnHeight.Add(verticalOffset + node.Height);
                }
                else
                {
                    // Overlap with the column's lowest node plus row spacing pushes the node down:
                    // with a column bottom of 300, spacing 20 and y 250, the overlap is 70 and the
                    // node moves to 320.
                    int overlap = MaxColumnHeight[column - 1] + rowSpacing - verticalOffset;
                    if (overlap > 0)
                    {
                        // push this node down to just below the longest node in the same column
                        MoveNodeDown(node, overlap, column);
                    }
                    else
                    {
                        // With no overlap, the node's bottom becomes the column's new lowest
                        // point.
                        MaxColumnHeight[column - 1] = verticalOffset + node.Height;
                    }
                }
            }
            else
            {
                horizontalOffset = priorNodeLocation.X;
                // A pass child sits directly below its parent in the same column, one row spacing
                // under the parent's bottom.
                verticalOffset = priorNodeLocation.Y + node.PriorStep.Height + rowSpacing;
                // make sure the column height list has a slot for this column
                while (MaxColumnHeight.Count < column)
                {
                    if (MaxColumnHeight.Count > 0)
                    {
                        MaxColumnHeight.Add(MaxColumnHeight[MaxColumnHeight.Count - 1]);
                    }
                    else
                    {
                        MaxColumnHeight.Add(0);
                    }
                }

                // The column's lowest point becomes this node's bottom.
                MaxColumnHeight[column - 1] = verticalOffset + node.Height;
                node.Location = new Point(horizontalOffset, verticalOffset);
            }

            node.IsLayedOut = true;
            // Fail branch before pass branch, matching the order used to build and activate the
            // tree; only active successors are laid out.
            if (node.NextFailStep != null && node.NextFailStep.IsActive)
            {
                LayoutNode(node.NextFailStep, g, xratio, yratio);
            }
            // The pass branch is not laid out into another detection test, which is laid out as
            // its own root.
            if (node.NextPassStep != null && node.NextPassStep.IsActive
                && (!node.NextPassStep.CurrentStep.IsDetectionTest || node.NextPassStep.IsDiagnosticProcedureNode))
            {
                LayoutNode(node.NextPassStep, g, xratio, yratio);
            }
        }

        /// <summary>
        /// Moves the node down
        /// </summary>
        /// <param name="node">The node.</param>
        /// <param name="verticalOffset">The vertical offset.</param>
        /// <param name="column">The column.</param>
        private void MoveNodeDown(NodeLayout node, int verticalOffset, int column)
        {
            // IsMove is set on the node while it is moved and cleared afterwards.
            node.IsMove = true;
            node.Y += verticalOffset;
            // set the new Maximum column height
            MaxColumnHeight[column - 1] = node.Y + node.Height;
            // if the node hangs on a fail branch, move its parent as well
            if (node.PriorStep != null)
            {
                if (node.PriorStep.NextFailStep == node)
                {
                    // A fail child and its parent share a row, so the parent moves down by the
                    // same amount in the column to the left and the fail connector stays level;
                    // this repeats up the chain of fail links.
                    MoveNodeDown(node.PriorStep, verticalOffset, column - 1);
                }
            }
            node.IsMove = false;
        }

        #region Tree Node Navigation - Search/Highlight

        /// <summary>
        /// Set the current node to be the first node in the tree.
        /// </summary>
        public void SelectFirstNode()
        {
            // Does nothing when no nodes are shown.
            if (CurrentNodes.Count > 0)
                CurrentNode = CurrentNodes[0];
        }

        /// <summary>
        /// Set the current node to be the last node in the tree.
        /// </summary>
        public void SelectLastNode()
        {
            // Does nothing when no nodes are shown.
            if (CurrentNodes.Count > 0)
                CurrentNode = CurrentNodes[CurrentNodes.Count - 1];
        }

        #endregion

        #region Keyboard and mouse handling
        /// <summary>
        /// Treats the arrow keys as input keys so that they reach the control.
        /// </summary>
        /// <param name="keyData">Key pressed</param>
        /// <returns>true if Key is an arrow key, otherwise false</returns>
        protected override bool IsInputKey(Keys keyData)
        {
            // Arrow keys are reported as input keys so they reach WndProc instead of being used
            // for focus navigation; combined with modifier keys they are not.
            switch (keyData)
            {
                case Keys.Up: return true;
                case Keys.Down: return true;
                case Keys.Left: return true;
                case Keys.Right: return true;
                default: return false;
            }
        }

        /// <summary>
        /// Override of Windows Procedure.
        /// </summary>
        /// <param name="m">Message to examine</param>
        protected override void WndProc(ref Message m)
        {
            // Base processing runs first, so normal mouse and keyboard handling happens before
            // navigation.
            base.WndProc(ref m);

            int message = m.Msg;
            if (message == WM_KEYDOWN)
            {
                // Navigation needs a selection; without one, keys are ignored.
                if (CurrentNode == null)
                    return;

                // WParam of a key-down message carries the virtual key code, which maps directly
                // onto Keys.
                Keys key = (Keys)m.WParam.ToInt32();
                switch (key)
                {
                    case Keys.Left:
                    case Keys.Up:
                        // Left and Up both move to the prior node, but only when it is shown.
                        if (CurrentNode.PriorStep != null
                            && CurrentNode.PriorStep.IsActive)
                        {
                            CurrentNode = CurrentNode.PriorStep;
                        }
                        break;
                    case Keys.Right:
                        // Right prefers the fail successor and falls back to the pass successor
                        // only when the fail successor exists but is hidden; with no fail
                        // successor nothing happens.
                        if (CurrentNode.NextFailStep == null)
                            break;
                        if (CurrentNode.NextFailStep.IsActive)
                        {
                            CurrentNode = CurrentNode.NextFailStep;
                        }
                        else if (CurrentNode.NextPassStep != null && CurrentNode.NextPassStep.IsActive)
                        {
                            CurrentNode = CurrentNode.NextPassStep;
                        }
                        break;
                    case Keys.Down:
                        // Down prefers the pass successor and falls back to the fail successor
                        // only when the pass successor exists but is hidden.
                        if (CurrentNode.NextPassStep == null)
                            break;
                        if (CurrentNode.NextPassStep.IsActive)
                        {
                            CurrentNode = CurrentNode.NextPassStep;
                        }
                        else if (CurrentNode.NextFailStep != null && CurrentNode.NextFailStep.IsActive)
                        {
                            CurrentNode = CurrentNode.NextFailStep;
                        }
                        break;
                }
                return;
            }

            if (message != WM_LBUTTONDOWN)
                return;

            // Extract the individual X and Y values from the lParam
            int lparam = m.LParam.ToInt32();
            // LParam packs the client x in its low word and y in its high word.
            int Mouse_X = (ushort)(lparam & 0xFFFF);
            int Mouse_Y = (ushort)((lparam >> 16) & 0xFFFF);

            Point pt = new Point(Mouse_X, Mouse_Y);

            #region Select node - Determine Node
            float xratio = 0, yratio = 0;
            Global.GetDotNetRatio(PointToClient(pt), DpiType.Pixel, ref xratio, ref yratio);
            NodeLayout candidate;
            // Nodes are tested from last to first, so the node drawn on top wins when nodes
            // overlap; YScroll is not added to these rectangles.
            for (int i = CurrentNodes.Count; --i >= 0;)
            {
                candidate = CurrentNodes[i];
                Rectangle knobRect = new Rectangle(Global.LPInt(candidate.Left * xratio),
                                                   Global.LPInt(candidate.Top * yratio),
                                                   Global.LPInt(candidate.Width * xratio),
                                                   Global.LPInt(candidate.Height * yratio));

                if (knobRect.Contains(pt))
                {
                    // Only a click inside a node changes the selection; clicks on empty space keep
                    // the current one.
                    CurrentNode = CurrentNodes[i];
                    return;
                }
            }
            #endregion
        }

        /// <summary>
        /// Returns the sequence states of the current nodes to their unselected form.
        /// </summary>
        public void ResetSequenceStates()
        {
            // Only the current-selection and path markers are changed; any other state is kept as
            // is.
            for (int index = CurrentNodes.Count; --index >= 0;)
            {
                DiagSeqState seqState = CurrentNodes[index].SeqState;

                switch (seqState)
                {
                    case DiagSeqState.PassPath:
                    case DiagSeqState.FailPath:
                    case DiagSeqState.CurrentTest:
                        // Path and current-test markers return to None.
                        CurrentNodes[index].SeqState = DiagSeqState.None;
                        break;
                    case DiagSeqState.CurrentFaultGroup:
                        // A current fault group or current end keeps its kind, losing only the
                        // current marker.
                        CurrentNodes[index].SeqState = DiagSeqState.FaultGroup;
                        break;
                    case DiagSeqState.CurrentEnd:
                        CurrentNodes[index].SeqState = DiagSeqState.End;
                        break;
                    default:
                        break;
                }
            }
        }

        private void SetPriorNodeState(NodeLayout node)
        {
            NodeLayout current = node;
            NodeLayout parent = node.PriorStep;

            // Walks up from the node: each ancestor is marked FailPath if the child below it is
            // its fail successor, and PassPath otherwise. For A fail to B pass to C, B becomes
            // PassPath and A FailPath.
            while (parent != null)
            {
                if (parent.NextFailStep == current)
                {
                    parent.SeqState = DiagSeqState.FailPath;
                }
                else
                {
                    parent.SeqState = DiagSeqState.PassPath;
                }
                current = parent;
                parent = parent.PriorStep;
            }
        }
        #endregion

        #region Tooltip Methods
        private void DiagSeqTreeControl_MouseEnter(object sender, EventArgs e)
        {
        }

        private void DiagSeqTreeControl_MouseLeave(object sender, EventArgs e)
        {
            // Hides the node tooltip when the pointer leaves the control.
            NodeToolTip.Hide(this);
        }

        private void DiagSeqTreeControl_MouseMove(object sender, MouseEventArgs e)
        {
            // Passes the pointer position on to CheckToolTip on every mouse move.
            CheckToolTip(e.Location);
        }

        private void CheckToolTip(Point location)
        {
        }
        #endregion

        #region Dispose of Design Pattern

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (Design != null)
                {
                    // Setting Design to null empties the node collections, drops the selection and
                    // clears the paint settings through the property setter.
                    Design = null;
                }
                if (NodeSelected != null)
                {
                    // The invocation list is copied first, then each handler is removed through
                    // the event's remove accessor.
                    Delegate[] array = NodeSelected.GetInvocationList();
                    for (int i = 0; i < array.Length; i++)
                    {
                        NodeSelectedHandler value = (NodeSelectedHandler)array[i];
                        SelectedNodeChanged -= value;
                    }
                }
                if (components != null)
                {
                    components.Dispose();
                }
            }
            // Base disposal runs last, for both managed and unmanaged cleanup.
            base.Dispose(disposing);
        }
        #endregion

        #region Component Designer generated code
        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            this.AutoScaleDimensions = new SizeF(ResourceArrays.GetSingleElement(11), ResourceArrays.GetSingleElement(11));
            this.AutoScaleMode = AutoScaleMode.Dpi;
            this.Font = new Font(StringResolver.GetString(34949), ResourceArrays.GetSingleElement(2), FontStyle.Regular, GraphicsUnit.Point, 0);
            this.Name = StringResolver.GetString(39410);
            this.Size = new Size(ResourceArrays.GetInt32Element(124), ResourceArrays.GetInt32Element(121));
            this.MouseEnter += new EventHandler(this.DiagSeqTreeControl_MouseEnter);
            this.MouseLeave += new EventHandler(this.DiagSeqTreeControl_MouseLeave);
            this.MouseMove += new MouseEventHandler(this.DiagSeqTreeControl_MouseMove);
            this.ResumeLayout(false);
        }
        #endregion

    }
}
