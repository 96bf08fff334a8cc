/*
 * Builds a graph of NodeLayout nodes from the diagnostic procedures of a ProjectData design, lays
 * a chosen subset of those nodes out in columns, and paints them with pass and fail links.
 * Assigning Design creates every node at once: AddNode and BuildNextNode call each other
 * recursively and store each node in AllNodes. The public Add…/Create… methods then mark a subset
 * active, copy it into CurrentNodes and call LayoutCurrentNodeList, which places nodes using the
 * per-column heights in MaxColumnHeight and resizes the control. OnPaint and the mouse and
 * arrow-key handling in WndProc read only CurrentNodes. Setting CurrentNode updates the node
 * states, moves the parent viewport and raises NodeSelected.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using EVRALIX.Draw;
using EVRALIX.Project;
using EVRALIX.Project.Diagnostics;
using System.Diagnostics;
using System.Linq;
using EVRALIX.Project.Maintenance;
using EVRALIX.Project.Tests;

#region Namespace

namespace DesignViewer.Diagnostics.Nodes
{
    #region Class eXpressDiagnosticTreeControl

    /// <summary>
    /// Control that lays out and draws the nodes of a diagnostic sequence tree.
    /// </summary>
    public class eXpressDiagnosticTreeControl : System.Windows.Forms.UserControl
    {
        #region Fields

        public ToolTip NodeTip;
        /// <summary>
        /// Indexed by column minus one, since columns are numbered from 1: the lowest bottom edge
        /// laid out so far in that column. LayoutNode reads it to keep a new node clear of the
        /// nodes above it, and SetFormSize reads it to size the control.
        /// </summary>
        private List<int> MaxColumnHeight;
        /// <summary>
        /// A fail child is placed ColumnWidth + ColumnSpacing to the right of its parent, which is
        /// 21 + 65 = 86 pixels with the values set in init.
        /// </summary>
        private int ColumnWidth;
        private int ColumnSpacing;
        /// <summary>
        /// Vertical gap between a node and its pass child, and the minimum clearance below a
        /// column's lowest node when a fail branch enters that column.
        /// </summary>
        private int rowSpacing;
        private NodeLayout endNode;
        /// <summary>
        /// FailColor is used for the horizontal fail links and PassColor for the vertical pass
        /// links. OnPaint draws both 3 pixels wide.
        /// </summary>
        private Color FailColor;
        private Color PassColor;
        private System.ComponentModel.IContainer components = null;

        #endregion

        #region Constructors/Destructors

        /// <summary>
        /// Creates and initializes a ExpressDiagnosticTreeControl object.
        /// 
        /// </summary>
        public eXpressDiagnosticTreeControl()
        {
            this.MaxColumnHeight = new List<int>();

            FailColor = Color.FromArgb( 255, 92, 92 );
            PassColor = Color.FromArgb( 92, 255, 92 );

            InitializeComponent();
            // init runs while _design is still null, so its Design = null assignment returns
            // before it touches AllNodes. init then creates AllNodes and CurrentNodes, which every
            // other method here expects to be non-null.
            this.init();

            NodeTip = new ToolTip();
            
            
            //Call to improve the window's double buffering performance
            SetStyle( ControlStyles.AllPaintingInWmPaint | ControlStyles.DoubleBuffer | ControlStyles.UserPaint | ControlStyles.ContainerControl, true );
        }

        #endregion

        #region Overridden Methods
        /// <summary>
        /// Allows this control to capture and respond accordingly to arrow key selection
        /// </summary>
        /// <param name="keyData"></param>
        /// <returns></returns>
        protected override bool IsInputKey( System.Windows.Forms.Keys keyData )
        {
            // Reporting the four arrow keys as input keys keeps WinForms from using them to move
            // focus, so they arrive as key-down messages that WndProc handles.
            switch( keyData )
            {
                case Keys.Left:
                case Keys.Right:
                case Keys.Up:
                case Keys.Down:
                    return true;
                default:
                    return false;
            }
        }
        #endregion

        #region Event Handlers
        private const int WM_LBUTTONDOWN = 0x0201;
        /// <summary>
        /// The base handler runs first, so normal message processing and events happen before the
        /// tree reacts to keys or clicks.
        /// </summary>
        protected override void WndProc( ref Message m )
        {
            base.WndProc( ref m );

            // Arrow keys move the selection along the tree (WM_KEYDOWN)
            if( m.Msg == 0x0100 )
            {
                // With nothing selected there is no node to move from, so arrow keys do nothing.
                if( CurrentNode == null )
                    return;

                switch( (Keys)m.WParam.ToInt32() )
                {
                    // Left and Up both step back along PriorStep, but only onto a node that is
                    // currently active, so the selection never leaves the displayed nodes.
                    case Keys.Left:
                    case Keys.Up:
                        if( CurrentNode.PriorStep != null && CurrentNode.PriorStep.IsActive )
                            CurrentNode = CurrentNode.PriorStep;
                        return;
                    // Right prefers the fail branch and falls back to the pass branch when the
                    // fail node is inactive. A node with no fail branch at all ignores Right, even
                    // if it has a pass node.
                    case Keys.Right:
                        if( CurrentNode.NextFailStep == null )
                            return;
                        if( CurrentNode.NextFailStep.IsActive )
                            CurrentNode = CurrentNode.NextFailStep;
                        else if( CurrentNode.NextPassStep != null && CurrentNode.NextPassStep.IsActive )
                            CurrentNode = CurrentNode.NextPassStep;
                        return;
                    // Down mirrors Right: it prefers the pass branch, falls back to an active fail
                    // node, and does nothing when there is no pass node.
                    case Keys.Down:
                        if( CurrentNode.NextPassStep == null )
                            return;
                        if( CurrentNode.NextPassStep.IsActive )
                            CurrentNode = CurrentNode.NextPassStep;
                        else if( CurrentNode.NextFailStep != null && CurrentNode.NextFailStep.IsActive )
                            CurrentNode = CurrentNode.NextFailStep;
                        return;
                    default:
                        return;
                }
            }

            if( m.Msg != WM_LBUTTONDOWN )
                return;

            // For mouse messages the low 16 bits of LParam hold the client x and the high 16 bits
            // hold the client y. For example, 0x00C80064 gives x 100 and y 200.
            int lp      = (int)m.LParam;
            int x       = (ushort)(lp & 0xFFFF);
            int y       = (ushort)((lp & 0xFFFF0000) >> 16);
            Point loc   = new Point( x, y );

            // The search runs from the last node to the first, so where bounds overlap, the node
            // added later to CurrentNodes wins the click. A click that hits no node leaves the
            // selection unchanged.
            int i = CurrentNodes.Count;
            while( --i >= 0 )
            {
                Rectangle b = CurrentNodes[ i ].Bounds;
                if( !b.Contains( loc ) ) continue;
                CurrentNode = CurrentNodes[ i ];
                return;
            }
        }

        /// <summary>
        /// Paints in three layers per node: background outlines for repeated tests and procedures,
        /// then fail and pass link lines, then the node itself. Every pass is limited to the clip
        /// area. Afterwards the hidden Paint event is raised so outside code can draw on top.
        /// </summary>
        protected override void OnPaint( System.Windows.Forms.PaintEventArgs e )
        {
            Graphics   g         = e.Graphics;
            NodeLayout node;

            // Grows the clip 5 pixels to the left and upward. Because the width and height grow by
            // the same 5, the right and bottom edges stay where they were.
            Rectangle clip = new Rectangle(e.ClipRectangle.X - 5, e.ClipRectangle.Y - 5, e.ClipRectangle.Width + 5, e.ClipRectangle.Height + 5);

            g.TextRenderingHint = System.Drawing.Text.TextRenderingHint.ClearTypeGridFit;
            g.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.NearestNeighbor;
            g.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.HighQuality;
            g.Clear( DefaultColors.ControlBackground );

            int nodeCount = CurrentNodes.Count;

            // Set all nodes to back painted status
            for( int i = 0; i < nodeCount; i++ )
            {
                // IsBackPainted belongs to the shared step, not to the node. A test with fewer
                // than two fail outcomes is marked as already painted, so only tests that appear
                // as several stacked nodes get the blue group outline below.
                node = CurrentNodes[i];
                var testExecution = node.CurrentStep.Execution as TestExecution;
                if (testExecution != null) node.CurrentStep.IsBackPainted = testExecution.FailSteps.Count() < 2;
            }

            Brush boxFillBrush = new SolidBrush( Color.FromArgb( 109, 211, 225 ) );
            Pen   boxPen       = new Pen( Color.FromArgb( 0, 0, 250 ) );

            // Each node's links are drawn before the node is painted, so the node box covers the
            // line ends that run to its centre.
            for( int i = 0; i < nodeCount; i++ )
            {
                node = CurrentNodes[i];

                EVRALIX.Project.Diagnostics.AbstractStep step = null;

                // Backfill all detection test/isolation sequence steps
                if( node.CurrentStep.Execution.type == EVRALIX.Project.Diagnostics.ExecutionType.Test || node.CurrentStep.Execution.type == EVRALIX.Project.Diagnostics.ExecutionType.DiagnosticProcedure ) 
                {
                    // x is the horizontal centre of the node. Both the start of the fail line and
                    // the whole pass line sit on it.
                    int x = node.X + node.Width / 2;

                    step = node.CurrentStep;

                    //If the node doesn't have a backfilled procedure already 
                    // Find the procedure outline limits
                    if( !step.IsBackPainted )
                    {
                        // Grows a box around every node that holds the same step, walking up
                        // through PriorStep and down through NextPassStep. These are the stacked
                        // rows of one test, one row per fail outcome.
                        int minTop = node.Top;
                        int minLeft = node.Left;
                        int maxBottom = node.Bottom;
                        int maxRight = node.Right;

                        NodeLayout pNode = node.PriorStep;
                        while( ( pNode != null ) && ( pNode.CurrentStep == node.CurrentStep ) )
                        {
                            if( pNode.Top < minTop ) minTop = pNode.Top;
                            if( pNode.Left < minLeft ) minLeft = pNode.Left;
                            if( pNode.Right > maxRight ) maxRight = pNode.Right;
                            if( pNode.Bottom > maxBottom ) maxBottom = pNode.Bottom;
                            pNode = pNode.PriorStep;

                        }

                        pNode = node.NextPassStep;
                        while( ( pNode != null ) && ( pNode.CurrentStep == node.CurrentStep ) )
                        {
                            if( pNode.Top < minTop ) minTop = pNode.Top;
                            if( pNode.Left < minLeft ) minLeft = pNode.Left;
                            if( pNode.Right > maxRight ) maxRight = pNode.Right;
                            if( pNode.Bottom > maxBottom ) maxBottom = pNode.Bottom;
                            pNode = pNode.NextPassStep;

                        }

                        // if any part of the outline is on the screen then
                        Rectangle temp = new Rectangle(minLeft - 33, minTop - 33 + YScroll, maxRight - minLeft + 89, maxBottom - minTop + 89);
                        //Draw the outline
                        if( temp.Bottom > clip.Top && temp.Top < clip.Bottom && temp.Right > clip.Left && temp.Left < clip.Right )
                        {
                            // The group box reaches 33 pixels beyond the nodes on the left and top
                            // and 56 on the right and bottom, since width and height add 89. For
                            // nodes spanning Left 100 to Right 121, the box spans x 67 to 210.
                            // Marking the step as painted stops the other rows of the same test
                            // from drawing the box again in this paint pass.
                            g.FillRectangle( boxFillBrush, temp );
                            g.DrawRectangle( boxPen, temp );
                            step.IsBackPainted = true;
                        }
                    }

                    // Draw the isolation procedure outline
                    if( node.NextFailStep != null && node.NextFailStep.CurrentStep.Execution.type == EVRALIX.Project.Diagnostics.ExecutionType.DiagnosticProcedure )
                        BuildProcedureOutline( g, clip, node.NextFailStep, YScroll ); 

                    // Draw the diagnostic procedure outline
                    if( node.NextPassStep != null  && node.NextPassStep.CurrentStep.Execution.type == EVRALIX.Project.Diagnostics.ExecutionType.DiagnosticProcedure )
                        BuildProcedureOutline( g, clip, node.NextPassStep, YScroll ); 

                    step.GetDiagnosticStep();

                    // find the containing diagnostic procedure
                    EVRALIX.Project.Diagnostics.AbstractStep diagnosticProcedureStep = node.DiagnosticProcedureStep;

                    // draw the containing procedure outline on the first node of the procedure
                    if( node.IsDiagnosticProcedureNode  )
                        if( node.PriorStep == null || node.PriorStep.DiagnosticProcedureStep != diagnosticProcedureStep )
                            BuildProcedureOutline2( g, clip, node, YScroll );



                    // The link lines start 55 pixels below the node's Y, shifted by YScroll, and
                    // are skipped when their start lies to the right of or below the clip.
                    if( x <= clip.Right )
                    {
                        // if the failstep line is on screen then draw them
                        int y = node.Y + 55 + YScroll;
                        if( y <= clip.Bottom )
                        {
                            // Draw the failed stepline
                            NodeLayout nextNode = node.NextFailStep;
                            if( nextNode != null && nextNode.IsActive )
                            {
                                // The fail line runs horizontally from this node's centre to the
                                // centre x of its active fail child.
                                int right = nextNode.X + nextNode.Width / 2;
                                if( right >= clip.Left && y >= clip.Top )
                                {
                                    using( Pen redPen = new Pen( FailColor, 3 ) )
                                        g.DrawLine( redPen, x, y, right, y );
                                }
                            }

                            // Draw the pass step line
                            nextNode = node.NextPassStep;
                            if( node.NextPassStep != null && node.NextPassStep.IsActive )
                            {
                                // The pass line runs straight down from the same start point to
                                // the vertical centre of the active pass child.
                                int bottom = nextNode.Y + nextNode.Height/2 + YScroll;
                                if( bottom >= clip.Top && x >= clip.Left )
                                {
                                    using( Pen greenPen = new Pen( PassColor, 3 ) )
                                        g.DrawLine( greenPen, x, y, x, bottom );
                                }
                            }
                        }
                    }
                }

                //Paint the node according to its bounds
                Rectangle bounds = node.Bounds;
                // Only nodes whose bounds overlap the clip are painted. The null argument and
                // YScroll are handed to NodeLayout.Paint unchanged.
                if( bounds.Left <= clip.Right && bounds.Right >= clip.Left && bounds.Top <= clip.Bottom && bounds.Bottom >= clip.Top )
                    node.Paint( g, null, YScroll );
            }
            boxFillBrush.Dispose();
            boxPen.Dispose();

            // Raised after all tree drawing, so subscribers draw over the nodes. This is the
            // hiding Paint event declared below, not Control.Paint.
            if( Paint != null )
                Paint( this, e );
        }
        /// <summary>
        /// Fills and outlines one box behind a single node, starting 25 pixels left of and above
        /// the node and 16 pixels larger than it. For X 100 and Width 21, it covers x 75 to 112.
        /// Boxes wholly outside the clip are skipped.
        /// </summary>
        private void BuildProcedureOutline( Graphics g, System.Drawing.Rectangle clip, NodeLayout node, int yScroll )
        {
            // Find the procedure bounds to draw outline
            int left_ = node.X - 25;
            int top_ = node.Y - 25 + yScroll;
            int width_ = node.Width + 16;
            int height_ = node.Height + 16;

            if( ( left_ + width_ <= clip.Left ) || ( left_ >= clip.Right ) || ( top_ + height_ <= clip.Top ) || ( top_ >= clip.Bottom ) )
                return;

            // draw it
            using( Brush boxFillBrush = new SolidBrush( Color.FromArgb( 225, 225, 255 ) ) )
                g.FillRectangle( boxFillBrush, left_, top_, width_, height_ );

            using( Pen boxPen = new Pen( Color.FromArgb( 147, 255, 0 ) ) )
                g.DrawRectangle( boxPen, left_, top_, width_, height_ );
        }

        /// <summary>
        /// Draws one box behind the first node of a diagnostic procedure and stretches it down over
        /// every following pass node that shares the same DiagnosticProcedureStep.
        /// </summary>
        private void BuildProcedureOutline2( Graphics g, Rectangle clip, NodeLayout node, int yScroll )
        {
            node.CurrentStep.GetDiagnosticStep();

            EVRALIX.Project.Diagnostics.AbstractStep diagnosticProcedureStep = node.DiagnosticProcedureStep;

            int left = node.X - 25;
            int top = node.Y - 25 + yScroll;
            int width = node.Width + 16;
            int height = node.Height + 16;
            NodeLayout nextNode = node.NextPassStep;
            // The chain runs downward, so the height taken from the last matching node wins. For
            // example, with node.Top 100 and the last node's Bottom 400, the height is 316.
            while( nextNode != null && nextNode.DiagnosticProcedureStep == diagnosticProcedureStep )
            {
                height = nextNode.Bottom - node.Top + 16;
                nextNode = nextNode.NextPassStep;
            }

            if(  ( left + width <= clip.Left ) || ( left >= clip.Right ) || ( top + height <= clip.Top ) )
                return;
            if( top >= clip.Bottom )
                return;

            using( Brush boxFillBrush = new SolidBrush( Color.FromArgb( 225, 225, 255 ) ) )
                g.FillRectangle( boxFillBrush, left, top, width, height );

            using( Pen boxPen = new Pen( Color.FromArgb( 147, 255, 0 ) ) )
                g.DrawRectangle( boxPen, left, top, width, height );
        }
        #endregion
        #region Events/Handlers

        /// <summary>
        /// Raised by the CurrentNode setter whenever a non-null node becomes selected. Clearing the
        /// selection does not raise it.
        /// </summary>
        public event NodeSelectedHandler NodeSelected;
        protected virtual void OnNodeSelected( NodeSelectedArgs e )
        {
            if( NodeSelected != null )
                NodeSelected( this, e );
        }

        /// <summary>
        /// Event for external controls to draw the tree canvas
        /// </summary>
        public new event PaintEventHandler Paint;

        #endregion
        #region Public Methods
        /// <summary>
        /// Shows only the path that leads to the given step: the node for the step plus its
        /// ancestors, walking back until a detection test has been added. If the step has no node,
        /// the view stays cleared and is not invalidated.
        /// </summary>
        public void AddIsolationSequenceFromNode( EVRALIX.Project.Diagnostics.AbstractStep step )
        {
            // find the node that matches the start step
            ClearView();

            NodeLayout n = AllNodes.Find( step );
            if( n == null )
                return;

            n.IsActive = true;
            List<NodeLayout> isolations = new List<NodeLayout>();
            isolations.Add( n );
            NodeLayout node = n;
            // The check is made on the node before stepping back, so the first detection test
            // reached is still added before the loop stops. When the starting node is a
            // diagnostic-procedure node, the condition stays true and the walk goes all the way to
            // the root.
            while( node != null && ( !node.CurrentStep.IsDetectionTest || n.IsDiagnosticProcedureNode ) )
            {
                node = node.PriorStep;
                if( node == null )
                    break;

                node.IsActive = true;
                isolations.Add( node );
            }

            // isolations holds the path from the target up to its root. Adding it in reverse puts
            // the root first in CurrentNodes; for example, a path C, B, A becomes A, B, C.
            for( int i = isolations.Count; --i >= 0; )
            {
                CurrentNodes.Add( isolations[ i ] );
            }

            LayoutCurrentNodeList();
            CurrentNode = n;
            Invalidate();
        }

        /// <summary>
        /// Activates the base node and every ancestor up to the root, then rebuilds CurrentNodes in
        /// AllNodes order, selects the base node and lays out that single path.
        /// </summary>
        internal void CreateAndDrawSubTree( NodeLayout baseNode )
        {
            AllNodes.SetNodeIsActive( false );

            baseNode.IsActive = true;
            NodeLayout node = baseNode;

            // move back to the root node
            while( node.PriorStep != null )
            {
                node = node.PriorStep;
                node.IsActive = true;
            }

            FillCurrentNodesFromActive();

            CurrentNode = baseNode;
            endNode = baseNode;

            IsSubTree = true;

            LayoutCurrentNodeList();

            Invalidate();
        }

        /// <summary>
        /// Finds the index of the node that holds the given step with the given fail outcome.
        /// Returns -1 when no such node exists.
        /// </summary>
        /// <param name="step"></param>
        /// <returns></returns>
        public int FindIndexOfNode( EVRALIX.Project.Diagnostics.AbstractStep step, int failOutcome )
        {
            // Looks up a node by its step and its 1-based fail outcome, and returns the index of
            // the first match in AllNodes. This is needed because a test with several fail
            // outcomes has one node per outcome, all holding the same step.
            for( int i = 0; i < AllNodes.Count; ++i )
            {
                NodeLayout node = AllNodes[ i ];
                if( node.CurrentStep == step )
                {
                    if( node.FailOutcome == failOutcome )
                        return i;
                }
            }
            return -1;
        }

        /// <summary>
        /// Creates a prespective of all nodes from the main node given
        /// </summary>
        /// <param name="step"></param>
        public void AddNodesFromNode( EVRALIX.Project.Diagnostics.AbstractStep step )
        {
            // ClearView deactivates every node first, so the new view shows only what the
            // recursive overload reaches from the first node found for the step. Even when no node
            // is found, the view is repainted empty.
            ClearView();

            NodeLayout node = AllNodes.Find( step );
            if( node == null )
            {
                Invalidate();
                return;
            }

            AddNodesFromNode( node );

            LayoutCurrentNodeList();

            SelectFirstNode();

            Invalidate();
        }

        /// <summary>
        /// Method needed when more than one path is in a diagnostic procedure
        /// </summary>
        /// <param name="steps"></param>
        public void AddNodesFromNode( List<EVRALIX.Project.Diagnostics.AbstractStep> steps )
        {
            // Each step in the list starts its own branch, and the nodes of all branches are
            // collected into one CurrentNodes list before a single layout pass.
            ClearView();
            NodeLayout node = null;

            foreach( AbstractStep step in steps )
            {
                node = AllNodes.Find( step ); // will find the first step only

                // If a step has no node, the method returns at once, without layout, selection or
                // repaint; nodes added for earlier steps in the list stay active.
                if( node == null )
                    return;

                node.IsActive = true;

                CurrentNodes.Add( node );
               
                // Add all of the failsteps
                if( node.NextFailStep != null )
                    AddNodesFromNode( node.NextFailStep );

                // From a detection test only follow a pass step that repeats the same step
                if( node.CurrentStep.IsDetectionTest )
                    if( node.NextPassStep == null || node.NextPassStep.CurrentStep != node.CurrentStep )
                        continue;

                if( node.NextPassStep != null )
                    AddNodesFromNode( node.NextPassStep );
            }

            LayoutCurrentNodeList();
            SelectFirstNode();
            Invalidate();
        }
        /// <summary>
        /// Depth-first collection that adds a node before its fail subtree and the fail subtree
        /// before the pass chain; LayoutNode walks the tree in the same order. A detection test's
        /// pass link is followed only when it repeats the same step (the row for the next fail
        /// outcome), so the trunk stops at the next detection test.
        /// </summary>
        private void AddNodesFromNode( NodeLayout node )
        {
            node.IsActive = true;
            CurrentNodes.Add( node );

            // Add all of the failsteps
            if( node.NextFailStep != null )
                AddNodesFromNode( node.NextFailStep );

            // From a detection test only follow a pass step that repeats the same step
            if( node.CurrentStep.IsDetectionTest && !node.IsDiagnosticProcedureNode )
                if( node.NextPassStep == null || node.NextPassStep.CurrentStep != node.CurrentStep )
                    return;

            if( node.NextPassStep != null )
                AddNodesFromNode( node.NextPassStep );
        }

        /// <summary>
        /// Creates the node or nodes for a step and, through BuildNextNode, everything reachable
        /// from it, adding each one to AllNodes. Steps that run a diagnostic procedure expand into
        /// one node per Test detection step of that procedure; the returned node is the first of
        /// these. It returns null for a null step.
        /// </summary>
        private NodeLayout AddNode( DiagnosticProcedure diagnosticProcedure, EVRALIX.Project.Diagnostics.AbstractStep step, int nodeColumn, int failOutcome, NodeLayout priorStep, bool isPassStep )
        {
            MaintenanceProcedure maintenanceProcedure = null;
            EVRALIX.Project.Tests.Test test = null;

            if( step == null )
                return null;

            StepExecution execution = step.Execution;
            // The maintenance procedure or test is looked up only when a design is set, and is
            // handed to the NodeLayout constructor.
            if( Design != null )
            {
                if( execution.type == ExecutionType.MaintenanceProcedure )
                    maintenanceProcedure = Design.FindMaintenanceProcedureByID( execution.ID );
                else if( execution.type == ExecutionType.Test || execution.type == ExecutionType.DiagnosticProcedure )
                    test = Design.Tests.FromLegacyID( execution );
            }

            if( step.Execution.type == ExecutionType.DiagnosticProcedure )
            {
                DiagnosticProcedure procedure = ( (DiagnosticProcedureExecution)execution ).Procedure;
                if( procedure != null )
                {
                    // Each detection test of the procedure becomes a node on the pass line
                    NodeLayout prior = priorStep;
                    NodeLayout first = null;
                    int count = 1;
                    foreach( DiagnosticStep detectionStep in procedure.DetectionSteps )
                    {
                        if( detectionStep.Execution.type != ExecutionType.Test )
                            continue;

                        TestExecution testExecution = (TestExecution)detectionStep.Execution;
                        var diagnosticStep = step.GetDiagnosticStep();
                        NodeLayout layout;
                        // The first detection node gets the caller's column, prior node and pass
                        // flag. Each later one is chained below the previous node, in that node's
                        // column, as its pass step.
                        if( count > 1 )
                        {
                            layout = new NodeLayout( this, prior.NodeColumn, failOutcome, prior, detectionStep, null, testExecution.Test, true, diagnosticStep );
                            prior.NextPassStep = layout;
                        }
                        else
                        {
                            first = layout = new NodeLayout( this, nodeColumn, failOutcome, priorStep, detectionStep, null, testExecution.Test, isPassStep, diagnosticStep );
                        }
                        count++;

                        AllNodes.AddToAllNodes( layout );
                        BuildNextNode( layout.CurrentStep, layout, procedure );
                        prior = layout;
                    }

                    // After the procedure's own detection nodes, the sequence of the outer
                    // procedure continues from the last node created, using the outer procedure's
                    // step lookup.
                    BuildNextNode( step, prior, diagnosticProcedure );
                    return first;
                }
            }

            // A plain step gives exactly one node, which starts inactive; the views above decide
            // which nodes become visible.
            NodeLayout node = new NodeLayout( this, nodeColumn, failOutcome, priorStep, step, maintenanceProcedure, test, isPassStep );
            AllNodes.AddToAllNodes( node );
            node.IsActive = false;
            BuildNextNode( node.CurrentStep, node, diagnosticProcedure );
            return node;
        }

        /// <summary>
        /// Links the next nodes for a step. For a test, the fail step for this node's outcome
        /// becomes a node in the next column. While more outcomes remain, the same test repeats
        /// below with outcome + 1. After the last outcome, the test's pass step follows in the same
        /// column.
        /// </summary>
        private void BuildNextNode( EVRALIX.Project.Diagnostics.AbstractStep step, NodeLayout node, DiagnosticProcedure procedure )
        {
            StepExecution execution = step.Execution;
            EVRALIX.Project.Diagnostics.AbstractStep nextStep;

            switch( execution.type )
            {
                case ExecutionType.Test:
                    {
                        TestExecution testExecution = (TestExecution)execution;
                        // FailOutcome is 1-based, so outcome 1 reads FailSteps[0]. A null entry
                        // ends linking for this node, and then no pass node is built either.
                        NextTestStep failStep = testExecution.FailSteps[ node.FailOutcome - 1 ];
                        if( failStep == null )
                            return;

                        // The fail step of this outcome goes to the next column
                        nextStep = procedure.DiagnosticSteps.Find( failStep.DiagnosticStep_ID );
                        if( nextStep != null )
                            node.NextFailStep = AddNode( procedure, nextStep, node.NodeColumn + 1, 1, node, false );

                        int failOutcome;
                        // For example, with three fail steps, outcomes 1 and 2 each get a repeat
                        // of the same test below them, and outcome 3 moves on to the pass step.
                        if( node.FailOutcome < testExecution.FailSteps.Count )
                        {
                            // Repeat the step below for its next fail outcome
                            nextStep = node.CurrentStep;
                            failOutcome = node.FailOutcome + 1;
                        }
                        else
                        {
                            // A detection test inside a procedure node stops here; AddNode chains
                            // that procedure's next detection step itself.
                            if( step.IsDetectionTest && node.IsDiagnosticProcedureNode )
                                return;

                            nextStep = procedure.DiagnosticSteps.Find( testExecution.PassStep.DiagnosticStep_ID );
                            failOutcome = 1;
                        }

                        if( nextStep != null )
                            node.NextPassStep = AddNode( procedure, nextStep, node.NodeColumn, failOutcome, node, true );
                        return;
                    }
                // For a procedure step, the first next step that is a pass step and is found in
                // the procedure becomes the pass node. Any later pass steps are ignored.
                case ExecutionType.DiagnosticProcedure:
                    {
                        foreach( NextTestStep nextTestStep in ( (DiagnosticProcedureExecution)execution ).NextSteps )
                        {
                            if( !nextTestStep.IsPassStep() )
                                continue;

                            nextStep = procedure.DiagnosticSteps.Find( nextTestStep.DiagnosticStep_ID );
                            if( nextStep != null )
                            {
                                node.NextPassStep = AddNode( procedure, nextStep, node.NodeColumn, 1, node, true );
                                return;
                            }
                        }
                        return;
                    }
                default:
                    return;
            }
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="step"></param>
        internal void CreateAndDrawChildTree( EVRALIX.Project.Diagnostics.AbstractStep step )
        {
            // A null step activates every node. Any other step activates only the subtree under
            // its node, and AddChildren renumbers the columns of that subtree from 1.
            NodeLayout baseNode = AllNodes.Find( step );

            if( step != null )
            {
                AllNodes.SetNodeIsActive( false );
                AddChildren( baseNode, 1 );
            }
            else
                AllNodes.SetNodeIsActive( true );

            FillCurrentNodesFromActive();
            LayoutCurrentNodeList();
            Invalidate();
        }

        #endregion
        #region External Properties

        [System.ComponentModel.Browsable( false )]
        public SortedNodeLayoutCollection AllNodes { get; set; }

        /// <summary>
        /// Returning false from the ShouldSerialize… methods keeps the WinForms designer from
        /// writing these runtime-only properties into generated code.
        /// </summary>
        public bool ShouldSerializeAllNodes()
        {
            return false;
        }

        [System.ComponentModel.Browsable( false )]
        public List<NodeLayout> CurrentNodes { get; set; }

        public bool ShouldSerializeCurrentNodes()
        {
            return false;
        }

        public int MaxtestNodeWidth { get; set; }

        ProjectData _design;
        [System.ComponentModel.Browsable( false )]
        public ProjectData Design
        {
            // Assigning a new design discards every node and rebuilds the whole graph; assigning
            // the same design again does nothing. The design itself can be changed: a default
            // strategy and a default primary procedure are added when they are missing.
            set
            {
                if( _design == value )
                    return;

                _design = value;

                AllNodes.Clear();

                if( _design != null )
                {
                    if( _design.FirstStrategy == null )
                    {
                        DiagnosticStrategy ds = new DiagnosticStrategy();
                        ds.Name = "Strategy";
                        _design.DiagnosticStrategies.Add( ds );
                    }
                    if( _design.FirstStrategy.DiagnosticProcedures.Count == 0 )
                    {
                        DiagnosticProcedure newProc = new DiagnosticProcedure( "Primary", "Primary" );
                        newProc.Name = "Diagnostic_Sequence";
                        _design.FirstStrategy.DiagnosticProcedures.Add( newProc );
                        _design.FirstStrategy.PrimaryProcedures.Add( newProc );
                    }

                    // Process primary procedures
                    int i = 0, length = _design.FirstStrategy.DiagnosticProcedures.Count;
                    // Each procedure gets one detection trunk in column 1. For test-detected
                    // procedures a detection step is created from the procedure's detection test;
                    // otherwise the procedure's own detection steps are used.
                    for( ; i < length; ++i )
                    {
                        var procedure = _design.FirstStrategy.DiagnosticProcedures[i];
                        NodeLayout node = null;
                        if( procedure.DetectionApproach == DetectionApproach.Test ) // MOP -- Test Detected
                        {

                            // Procedures whose detection test cannot be resolved get no nodes.
                            var test = Design.Tests.FromLegacyID( procedure.DetectionTest_ID );

                            if( test == null ) continue;

                            string stepname = "TEST-" + ( i + 1 );
                            EVRALIX.Project.Diagnostics.DiagnosticStep step = new EVRALIX.Project.Diagnostics.DiagnosticStep( test.ID, stepname, test );
                            step.IsDetectionTest = true;
                            var execution = step.Execution as TestExecution;
                            EVRALIX.Project.Diagnostics.AbstractStep nextStep = procedure.FirstStep;

                            // Each coverage with a nonzero CoverageType adds one fail outcome that
                            // points to the next step along the procedure's pass chain, starting
                            // at FirstStep. For example, two such coverages and a chain S1 then S2
                            // give fail outcome 1 → S1 and outcome 2 → S2. Adding stops when the
                            // chain ends.
                            foreach( var cov in test.Coverages )
                            {
                                if( cov.CoverageType == 0 ) continue;
                                if( nextStep == null ) break;

                                var ns = new EVRALIX.Project.Diagnostics.NextTestStep();
                                ns.DiagnosticStep_ID = nextStep.ID;
                                ns.StepType = EVRALIX.Project.Diagnostics.NextStepType.FaultGroup;
                                execution.FailSteps.Add( ns );
                                nextStep = nextStep.NextPassStep;
                            }
                            step.NextFailSteps.AddRange( procedure.DiagnosticSteps.CreateCollectionOfNextSteps( procedure.StartDiagnosticStep_ID ) );

                            // The new step replaces all earlier detection steps, and those old
                            // steps lose their detection flag. This keeps them from starting
                            // trunks of their own during layout.
                            foreach( DiagnosticStep ds in procedure.DetectionSteps )
                            {
                                ds.IsDetectionTest = false;
                            }
                            procedure.DetectionSteps.Clear();

                            procedure.DetectionSteps.Add( step );
                            node = AddNode( procedure, step, 1, 1, node, true );

                            while( node.NextPassStep != null )
                            {
                                if( node.CurrentStep == node.NextPassStep.CurrentStep )
                                    node = node.NextPassStep;
                                else
                                    break;
                            }
                        }
                        else // MOP -- diag start step
                        {
                            // In this branch node carries over between detection steps. Each one
                            // is attached below the last repeated row of the previous one,
                            // together with a maintenance-procedure pass step when there is one,
                            // so the detection steps form a single column.
                            foreach( EVRALIX.Project.Diagnostics.AbstractStep abstractStep in procedure.DetectionSteps )
                            {
                                node = AddNode( procedure, abstractStep, 1, 1, node, true );
                                if( node.CurrentStep.NextPassStep != null && node.CurrentStep.NextPassStep.Execution.type == ExecutionType.MaintenanceProcedure )
                                    node = AddNode( procedure, node.CurrentStep.NextPassStep, 1, 1, node, true );

                                while( node.NextPassStep != null )
                                {
                                    if( node.CurrentStep == node.NextPassStep.CurrentStep )
                                        node = node.NextPassStep;
                                    else
                                        break;
                                }
                            }
                        }
                    }	// eo process primary procedures

                    // When the first procedure is not independent and has a first step, the
                    // initial view opens on it: from its detection step for test detection,
                    // otherwise from its first step.
                    DiagnosticProcedure procedurePt = Design.FirstProcedure;
                    if( procedurePt != null && !procedurePt.IsIndependentProcedures && procedurePt.FirstStep != null )
                    {
                        if( procedurePt.DetectionApproach == DetectionApproach.Test )
                            AddNodesFromNode( procedurePt.DetectionSteps[ 0 ] );
                        else
                            AddNodesFromNode( procedurePt.FirstStep );
                    }
                }
            }
            get
            {
                return _design;
            }
            
        }

        public bool ShouldSerializeDesign()
        {
            return false;
        }

        public int RowSpacing
        {
            get
            {
                return rowSpacing;
            }
        }

        NodeLayout _currentNode;
        [System.ComponentModel.Browsable( false )]
        public NodeLayout CurrentNode
        {
            get
            {
                return _currentNode;
            }
            // Selecting a node resets every displayed node to its static state, marks the new node
            // selected according to its type, marks the path back to the root, shifts the parent
            // viewport and raises NodeSelected. Reassigning the current node does nothing.
            set
            {
                NodeLayout oldNode = _currentNode;
                if( oldNode == value )
                    return;

                _currentNode = value;
                ClearNodeState();
                if( _currentNode != null )
                {
                    switch( _currentNode.SeqType )
                    {
                        case EVRALIX.Project.Diagnostics.DiagSeqType.Test:
                            _currentNode.SeqState = EVRALIX.Project.Diagnostics.DiagSeqState.Selected;
                            break;
                        case EVRALIX.Project.Diagnostics.DiagSeqType.FaultGroup:
                            _currentNode.SeqState = EVRALIX.Project.Diagnostics.DiagSeqState.FaultGroupSelected;
                            break;
                        case EVRALIX.Project.Diagnostics.DiagSeqType.End:
                            _currentNode.SeqState = EVRALIX.Project.Diagnostics.DiagSeqState.EndSelected;
                            break;
                        default:
                            break;
                    }
                    SetPriorNodeState( _currentNode );

                    eXpressDiagnosticViewPort parentControl = Parent as eXpressDiagnosticViewPort;
                    if( parentControl != null )
                    {
                        // The visible area takes its position from this control's client area on
                        // screen and its size from the parent viewport.
                        Rectangle bounds = new Rectangle( RectangleToScreen( this.ClientRectangle ).X, RectangleToScreen( this.ClientRectangle ).Y, parentControl.Size.Width, parentControl.Size.Height );
                        // deltaX and deltaY measure how far the node lies inside a 33-pixel margin
                        // of that area. Horizontally the left edge is checked first and
                        // ExtremeRight only when the left fits; vertically the top is checked
                        // first.
                        int deltaX = 0, deltaY = 0;

                        // Move the tree horizontally only as far as needed to fit the node
                        if( _currentNode.Left < ( bounds.X + 33 ) )
                        {
                            deltaX += ( bounds.X + 33 ) - _currentNode.Left;
                        }
                        else
                        {
                            if( _currentNode.ExtremeRight > ( bounds.Right - 33 ) )
                                deltaX -= _currentNode.ExtremeRight - ( bounds.Right - 33 );
                        }

                        // Move the tree control vertically as well
                        if( _currentNode.Top < ( bounds.Y + 33 ) )	// Want to scroll down
                        {
                            deltaY += ( bounds.Y + 33 ) - _currentNode.Top;
                        }
                        else if( _currentNode.Bottom > ( bounds.Bottom - 33 ) ) // Want to scroll up
                        {
                            deltaY -= _currentNode.Bottom - ( bounds.Bottom - 33 );
                        }

                        // The parent viewport is moved by the negated deltas. Nothing else here
                        // scrolls the tree.
                        parentControl.Location = new Point( parentControl.Location.X - deltaX, parentControl.Location.Y - deltaY );
                    }

                    OnNodeSelected( new NodeSelectedArgs( value ) );
                }

            }
        }

        public bool ShouldSerializeCurrentNode()
        {
            return false;
        }

        public Padding TreeMargin { get; set; }

        public bool IsSubTree { get; set; }

        #endregion
        #region Internal Properties
        /// <summary>
        /// Empties the view without touching the node graph: nodes stay in AllNodes and are only
        /// deactivated.
        /// </summary>
        internal void ClearView()
        {
            CurrentNodes.Clear();
            AllNodes.SetNodeIsActive( false );
        }

        /// <summary>
        /// Vertical offset added to node Y values when painting; it is set from outside this class.
        /// </summary>
        public int YScroll { get; set; }

        #endregion

        #region Private Methods
        /// <summary>
        /// The spacing values here feed both LayoutNode and SetFormSize, so changing them changes
        /// both the node positions and the control size.
        /// </summary>
        private void init()
        {
            Design = null;
            AllNodes = new SortedNodeLayoutCollection();
            rowSpacing = 65;
            ColumnWidth = 21;
            ColumnSpacing = 65;
            CurrentNodes = new List<NodeLayout>();
            MaxColumnHeight = new List<int>();

            TreeMargin = new System.Windows.Forms.Padding( 5 );

            ClearTree();

            BackColor = DefaultColors.ControlBackground;
        }
        private void ClearTree()
        {
            this.Controls.Clear();
            this.CurrentNodes.Clear();
            this.AllNodes.Clear();
        }
        /// <summary>
        /// Activates a node and its whole fail subtree, placing each fail child one column right of
        /// its parent. Pass links are followed unless they reach a detection test that is not a
        /// procedure node, so the walk stops at the next trunk.
        /// </summary>
        private void AddChildren( NodeLayout layout, int nodeColumn )
        {
            if (layout == null)
            {
                return;
            }
            layout.IsActive = true;
            layout.NodeColumn = nodeColumn;
            if (layout.NextFailStep != null)
            {
                layout.NextFailStep.IsActive = true;
                this.AddChildren(layout.NextFailStep, nodeColumn + 1);
                // IsSubTree ends up with the value set by the last branch handled in the outermost
                // call: false when the base node's pass branch was followed, true when only its
                // fail branch was.
                this.IsSubTree = true;
            }
            if (layout.NextPassStep != null)
            {
                if (!layout.NextPassStep.CurrentStep.IsDetectionTest || layout.NextPassStep.IsDiagnosticProcedureNode)
                {
                    layout.NextPassStep.IsActive = true;
                    this.AddChildren(layout.NextPassStep, nodeColumn);
                    this.IsSubTree = false;
                }
            }
        }
        /// <summary>
        /// CurrentNodes follows the order of AllNodes, not tree order, so the first current node is
        /// the first active node in that collection.
        /// </summary>
        public void FillCurrentNodesFromActive()
        {
            this.CurrentNodes.Clear();
            int count = this.AllNodes.Count;
            for(int i = 0; i < count; i++)
            {
                if(this.AllNodes[i].IsActive == true)
                {
                    this.CurrentNodes.Add(this.AllNodes[i]);
                }
            }
        }
        /// <summary>
        /// Lays out every detection trunk, or, when there is none, the tree under the first current
        /// node. It then selects a first node if none is selected and resizes the control. Any
        /// exception is shown in a message box instead of being passed on.
        /// </summary>
        public void LayoutCurrentNodeList()
        {
            try
            {
                MaxColumnHeight.Clear();

                // Layout the nodes starting with the first and laying each subsequent node in the order they appear in the node list.
                if (CurrentNodes.Count > 0)
                {
                    List<NodeLayout> sortedNodes = new List<NodeLayout>();
                    for (int i = 0; i < CurrentNodes.Count; i++)
                    {
                        var node = CurrentNodes[i];

                        // Clearing IsLayedOut and resetting the step's TopLeft and BottomRight to
                        // these starting values happens before any node is placed.
                        node.IsLayedOut = false;
                        node.CurrentStep.TopLeft = new Point(512, 512);
                        node.CurrentStep.BottomRight = new Point(0, 0);
                        // Detection tests start the trunk lines
                        if (node.CurrentStep.IsDetectionTest && !node.IsDiagnosticProcedureNode)
                            sortedNodes.Add(node);
                    }

                    // Trunks are laid out in list order, so later trunks see the column heights
                    // left by earlier ones and are pushed below them.
                    if (sortedNodes.Count > 0)
                        foreach (NodeLayout node in sortedNodes)
                            this.LayoutNode(node);
                    else
                        this.LayoutNode(CurrentNodes[0]);

                    // The SeqState set here replaces the one the CurrentNode setter chose, since
                    // here the state is picked from the execution type.
                    if ( CurrentNode == null)
                    {
                        CurrentNode = CurrentNodes[0];

                        switch (CurrentNode.CurrentStep.Execution.type)
                        {
                            case ExecutionType.Test:
                                {
                                    CurrentNode.SeqState = DiagSeqState.Selected;
                                    break;
                                }
                            case ExecutionType.DiagnosticProcedure:
                                {
                                    CurrentNode.SeqState = DiagSeqState.Selected;
                                    break;
                                }
                            case ExecutionType.MaintenanceProcedure:
                                {
                                    if( CurrentNode.IsDiagnosticEndNode )
                                        CurrentNode.SeqState = DiagSeqState.EndSelected;
                                    else
                                        CurrentNode.SeqState = DiagSeqState.FaultGroupSelected;

                                    break;
                                }
                            case ExecutionType.End:
                                {
                                    break;
                                }
                        }
                    }
                }

                SetFormSize();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Width is the right margin plus one column step per column, minus the last gap. With
        /// margin 5 and three columns: 5 + 3 × 86 − 65 = 198. Height is the tallest column plus the
        /// bottom margin. The parent is re-laid-out afterwards.
        /// </summary>
        public void SetFormSize()
        {
            int width = this.TreeMargin.Right;
            int height = 0;
	        int columnCount = this.MaxColumnHeight.Count;

	        for (int i = 0; i < columnCount; i++)
	        {
		        width += (this.ColumnWidth + this.ColumnSpacing);
		        if (height < this.MaxColumnHeight[i] + this.TreeMargin.Bottom)
			        height = this.MaxColumnHeight[i] + this.TreeMargin.Bottom;
	        }
	        width -= this.ColumnSpacing;

	        this.Size = this.AutoScrollMinSize = new Size(width, height);
	        this.Parent.PerformLayout();
        }
        /// <summary>
        /// Places a node relative to its prior node, then recurses: fail child first, then pass
        /// child. This order lets fail branches claim space in the columns to the right before the
        /// pass chain continues downward.
        /// </summary>
        private void LayoutNode(NodeLayout node)
        {
            NodeLayout Step = node.PriorStep;
            Point location;
            bool fallow = false;
            int width;
            // A node without an active prior is a root. It goes to the top-left margin and is
            // handled like a fail child with zero horizontal offset.
            if(Step == null || !Step.IsActive)
            {
                location = new Point(this.TreeMargin.Left, this.TreeMargin.Top);
                fallow = true;
                width = 0;
            }
            else
            {
                location = Step.Location;
                fallow = Step.NextFailStep == node;
                width = this.ColumnWidth + this.ColumnSpacing;
            }
            int column = node.NodeColumn;
            if(fallow)
            {
                int x = location.X + width;
                int y = location.Y;
                node.Location = new Point(x, y);
                // When the column already holds nodes, the needed drop is the column's lowest edge
                // plus rowSpacing minus y. For example, 300 + 65 − 200 = 165 pixels down.
                // Otherwise the node fits and sets the new column height.
                if (this.MaxColumnHeight.Count >= column)
                {
                    int i = this.MaxColumnHeight[column - 1] + this.rowSpacing - y;
                    if (i > 0)
                    {
                        this.MoveNodeDown(node, i, column);
                    }
                    else
                    {
                        this.MaxColumnHeight[column - 1] = y + node.Height;
                    }
                }
                else
                {
                    // A column with no height entry yet is appended, so the new entry becomes
                    // index Count and is taken to be this node's column.
                    this.MaxColumnHeight.Add(y + node.Height);
                }
            } // Fail Step
            else
            {
                // A pass child sits directly below its prior, rowSpacing below the prior's bottom
                // edge. Any skipped columns are filled with a copy of the last known height, or 0
                // for the first one.
                int x = location.X;
                int y = location.Y + Step.Height + this.rowSpacing;
                while(this.MaxColumnHeight.Count < column)
                {
                    if (MaxColumnHeight.Count > 0)
                    {
                        MaxColumnHeight.Add(this.MaxColumnHeight[this.MaxColumnHeight.Count - 1]);
                    }
                    else
                    {
                        MaxColumnHeight.Add(0);
                    }
                    
                }
                this.MaxColumnHeight[column - 1] = y + node.Height;
                node.Location = new Point(x, y);
            }
            node.IsLayedOut = true;
            // Only active children are laid out, and a pass child that is a plain detection test
            // is left for its own trunk.
            if(node.NextFailStep != null && node.NextFailStep.IsActive)
            {
                this.LayoutNode(node.NextFailStep);
            }
            if(node.NextPassStep != null && node.NextPassStep.IsActive && 
                ((!node.NextPassStep.CurrentStep.IsDetectionTest) || (node.NextPassStep.IsDiagnosticProcedureNode)))
            {
                this.LayoutNode(node.NextPassStep);
            }
        }
        /// <summary>
        /// Moves a node down and, while it was reached as a fail child, also moves its prior into
        /// the column to the left by the same amount. This keeps the horizontal fail links level.
        /// Each moved column's height is updated to the node's new bottom edge.
        /// </summary>
        private void MoveNodeDown(NodeLayout node, int verticalOffset, int column)
        {
            node.IsMove = true;
            
            node.Y += verticalOffset;
            this.MaxColumnHeight[column - 1] = node.Y + node.Height;

            if(node.PriorStep != null)
            {
                if(node.PriorStep.NextFailStep == node)
                    this.MoveNodeDown(node.PriorStep, verticalOffset, column - 1);
            }
            node.IsMove = false;
        }

        /// <summary>A node's bounds changed: repaint that area.</summary>
        public void RectangleChanged(Rectangle bounds) { Invalidate(bounds); }

        public void SelectFirstNode()
        {
            if (CurrentNodes.Count > 0)
                CurrentNode = CurrentNodes[0];
        }

        public void SelectLastNode()
        {
            if (CurrentNodes.Count > 0)
                CurrentNode = CurrentNodes[CurrentNodes.Count - 1];
        }

        public void ClearNodeState()
        {
            int i = CurrentNodes.Count;
            while(--i >= 0)
            {
                var state = CurrentNodes[i].SeqState;
                // The selected and path states that CurrentNode sets go back to their static
                // forms: a selected or path test becomes TestStatic, and a selected fault group or
                // end becomes FaultGroupStatic or EndStatic.
                switch (state)
				{
                    case DiagSeqState.Success:
					case DiagSeqState.Selected:
                    case DiagSeqState.DiagnosticProcedureStep:
                        CurrentNodes[i].SeqState = DiagSeqState.TestStatic;
                    break;
					case DiagSeqState.FaultGroupSelected:
                        CurrentNodes[i].SeqState = DiagSeqState.FaultGroupStatic;
                    break;
					case DiagSeqState.EndSelected:
						CurrentNodes[i].SeqState = DiagSeqState.EndStatic;
						break;
                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// Marks each ancestor by how the path leaves it: Success when the path continues through
        /// its fail branch, DiagnosticProcedureStep when it continues through its pass branch.
        /// ClearNodeState turns both back into TestStatic.
        /// </summary>
        private void SetPriorNodeState(NodeLayout node)
        {
            NodeLayout temp = node;
            node = node.PriorStep;
            while(node != null)
            {
                if(node.NextFailStep != temp)
                    node.SeqState = DiagSeqState.DiagnosticProcedureStep;
                else
                    node.SeqState = DiagSeqState.Success;

                temp = node;
                node = node.PriorStep;
            }
        }

        private void DiagSeqTreeControl_MouseEnter(object sender, System.EventArgs e)
        {
        }

        /// <summary>
        /// The tooltip is hidden when the pointer leaves the control.
        /// </summary>
        private void DiagSeqTreeControl_MouseLeave(object sender, System.EventArgs e)
        {
            NodeTip.Hide( this );
        }

        private void DiagSeqTreeControl_MouseMove( object sender, System.Windows.Forms.MouseEventArgs e )
        {
            CheckToolTip( e.Location );
        }

        private void CheckToolTip( Point location )
        {
        }
        #endregion

        #region [#]DiagSeqTreeControl
        /// <summary>
        /// Clearing Design empties AllNodes through the setter. Every NodeSelected subscriber is
        /// then removed one by one, so the event holds no delegates after disposal.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            if( disposing )
            {
                if( Design != null )
                    Design = null;

                if( NodeSelected != null )
                {
                    Delegate[] delegates = NodeSelected.GetInvocationList();
                    foreach( NodeSelectedHandler nodeSelectedHandlerDelegate in delegates )
                    {
                        NodeSelected -= nodeSelectedHandlerDelegate;
                    }
                }
                if( components != null )
                    components.Dispose();
            }
            base.Dispose( disposing );
        }

        #region Component Designer generated code
        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // DiagSeqTreeControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(4F, 16F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "eXpressDiagnosticTreeControl";
            this.MouseMove += new System.Windows.Forms.MouseEventHandler( this.DiagSeqTreeControl_MouseMove );
            this.MouseEnter += new System.EventHandler( this.DiagSeqTreeControl_MouseEnter );
            this.MouseLeave += new System.EventHandler( this.DiagSeqTreeControl_MouseLeave );
            this.ResumeLayout( false );
        }
        #endregion
        #endregion
    }
    #endregion
}
#endregion
