/*
 * Shows the suspected failures of the current diagnosis as a sortable tree grid with a suspect
 * column and three numeric columns. Assigning Session subscribes to its StepChanged event, and
 * each step change calls FillTree. FillTree recalculates the suspects and walks every suspected
 * failure mode and function up its parent chain with GetRootList. It then merges the resulting
 * single-branch chains into TreeRoot with AddOrInsertItemList and turns the merged tree into grid
 * nodes through AddToTempList and AddToNodeList. GetRootList reads the suspectedFailures field,
 * which FillTree assigns first, so it only works inside a fill. Fonts and cell styles are built in
 * the constructor and can be resized later through FontSize.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Telerik.WinControls.UI;
using EVRALIX.Controls;
using EVRALIX.Draw;
using EVRALIX.Project.Design;
using EVRALIX.Project.Diagnostics;
using EVRALIX.Project.Events;
using EVRALIX.Workbench.Session;
using EVRALIX.Project.Types;
using EVRALIX.DataConverters.DASH;

namespace EVRALIX.Project.Design.Suspects
{
    internal class SuspectTreeGridView : TreeGridView
    {
        /// <summary>
        /// The parameterless signature lets FillTree marshal itself onto the control's UI thread
        /// through Invoke.
        /// </summary>
        private delegate void FillTreeDelegate();

        #region Session

        /// <summary>
        /// Session whose StepChanged event drives refills; the handler is moved whenever the
        /// property changes and removed on Dispose.
        /// </summary>
        private WorkbenchSession _session;
        /// <summary>
        /// Snapshot of the session's AllSuspectedFailures, taken by FillTree on each fill that has
        /// a diagnosis. GetRootList reads its connections and repair items from here, so it stays
        /// null until the first such fill.
        /// </summary>
        private SuspectedFailures suspectedFailures;
        /// <summary>
        /// Gets or sets the workbench session.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public WorkbenchSession Session
        {
            get { return _session; }
            set
            {
                // Returning early on the same instance keeps the handler from being attached
                // twice, which would refill the tree twice per step.
                if (value == _session) return;
                if (_session != null)
                {
                    // Detach from the previous session first so it no longer refills this grid.
                    _session.StepChanged -=
                        new EventHandler(_session_CurrentStepChanged);
                }

                _session = value;

                if (_session != null)
                {
                    _session.StepChanged +=
                        new EventHandler(_session_CurrentStepChanged);
                }
            }
        }

        private void _session_CurrentStepChanged(object sender, EventArgs e)
        {
            // Each step change rebuilds the whole tree from scratch; FillTree handles the thread
            // switch if the event is raised off the UI thread.
            FillTree();
        }

        internal bool ShouldSerializeSession()
        {
            return true;
        }
        #endregion

        /// <summary>
        /// Hidden serialization keeps the designer from persisting these columns, which
        /// InitializeTreeGridView builds in code on every construction.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public new DataGridViewColumnCollection Columns
        {
            get { return base.Columns; }
        }

        public bool ShouldSerializeDefaultSettings()
        {
            return true;
        }

        private void currentProcedure_CurrentStepChanged(object sender, CurrentStepChangedArgs e)
        {
            FillTree();
        }

        /// <summary>
        /// The four columns, in display order, that InitializeTreeGridView adds; FillTree sorts on
        /// FailureProbColumn.
        /// </summary>
        private TreeGridColumn SuspectColumn = new TreeGridColumn();
        private DataGridViewTextBoxColumn CostColumn = new DataGridViewTextBoxColumn();
        private DataGridViewTextBoxColumn TimeColumn = new DataGridViewTextBoxColumn();
        private DataGridViewTextBoxColumn FailureProbColumn = new DataGridViewTextBoxColumn();

        /// <summary>
        /// Both header styles get their fonts in InitializeTreeGridView and are rebuilt together by
        /// the FontSize setter.
        /// </summary>
        private DataGridViewCellStyle RightAlignedHeaderStyle = new DataGridViewCellStyle();
        private DataGridViewCellStyle LeftAlignedHeaderStyle = new DataGridViewCellStyle();
        /// <summary>
        /// These initializer instances are replaced by InitializeCellStyle, which creates new ones
        /// through its out parameter; only the new instances are attached to the columns.
        /// </summary>
        private DataGridViewCellStyle SuspectCellStyle = new DataGridViewCellStyle();
        private DataGridViewCellStyle CostCellStyle = new DataGridViewCellStyle();
        private DataGridViewCellStyle TimeCellStyle = new DataGridViewCellStyle();
        private DataGridViewCellStyle FPCellStyle = new DataGridViewCellStyle();

        /// <summary>
        /// Sentinel whose Children list collects the merged suspect chains; only its Children are
        /// rendered, and FillTree clears them before each rebuild.
        /// </summary>
        private SuspectItem TreeRoot = 
            new SuspectItem(null, -1.0, new SuspectedConnectionCollection(), new SuspectedConnectionCollection());

        /// <summary>
        /// Top-level nodes created by AddToTempList during the current fill; cleared at the start
        /// of every FillTree.
        /// </summary>
        private List<TreeGridNode> tempnodes = new List<TreeGridNode>();

        public SuspectTreeGridView()
        {
            InitializeTreeGridView();

            // Image order matters: the node builders use index 0 for components and list rows, 1
            // for failure modes and 2 for functions.
            this.ImageList = new ImageList();
            this.ImageList.Images.Add(EVRALIX.Properties.Resources.Component);
            this.ImageList.Images.Add(EVRALIX.Properties.Resources.FailureMode);
            this.ImageList.Images.Add(EVRALIX.Properties.Resources.Function);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Unhooking keeps the session's event from holding a reference to this control and
                // from refilling it after disposal.
                if (_session != null)
                {
                    _session.StepChanged -=
                        new EventHandler(_session_CurrentStepChanged);
                }
            }
            base.Dispose(disposing);
        }
        public override float FontSize
        {
            get { return base.FontSize; }
            set
            {
                base.FontSize = value;

                // The header font keeps the family and style of the right-aligned header font and
                // only takes the new size; both header styles then share this one Font instance.
                Font headerFont =
                    new Font(RightAlignedHeaderStyle.Font.FontFamily,
                        value, RightAlignedHeaderStyle.Font.Style);

                LeftAlignedHeaderStyle.Font = headerFont;
                RightAlignedHeaderStyle.Font = headerFont;

                // The four cell styles likewise share a single Font built from SuspectCellStyle's
                // family and style.
                Font cellFont = new Font(SuspectCellStyle.Font.FontFamily, value, SuspectCellStyle.Font.Style);

                SuspectCellStyle.Font = CostCellStyle.Font = TimeCellStyle.Font = FPCellStyle.Font = cellFont;

                // Row height follows the font with a small margin; a font height of 16 pixels
                // gives 20-pixel rows.
                RowTemplate.Height = SuspectCellStyle.Font.Height + 4;
            }
        }

        /// <summary>
        /// Builds a fresh style and hands it back through Style, so the caller's field is replaced
        /// rather than modified. The font family comes from RightAlignedHeaderStyle, so this must
        /// run after the header fonts are set.
        /// </summary>
        private void InitializeCellStyle(out DataGridViewCellStyle Style,
            DataGridViewContentAlignment Alignment, string NumericFormat)
        {

            Style = new DataGridViewCellStyle();

            Style.Font = new Font(FontManager.GetFamilyName(RightAlignedHeaderStyle.Font), 10);
            Style.SelectionBackColor = DefaultColors.SelectionBackgroundColor;
            Style.Alignment = Alignment;
            Style.NullValue = null;
            Style.SelectionForeColor = Color.White;
            Style.WrapMode = DataGridViewTriState.False;
            // Format applies to numeric cell values: "#,##0.0" shows 1234.56 as 1,234.6, and
            // "#0.0" shows 0.456 as 0.5. The empty strings written into rows without probabilities
            // are shown as they are.
            Style.Format = NumericFormat;
            Style.ForeColor = Color.FromArgb(32, 32, 32);
            Style.BackColor = Color.White;

        }

        private void InitializeTreeGridView()
        {
           SuspendLayout();

            #region Label Header Styles
            // The right-aligned header font is set first because the left header font and every
            // cell style copy its family name.
            RightAlignedHeaderStyle.Font = new Font(FontManager.GetFamilyName(RightAlignedHeaderStyle.Font), 10, FontStyle.Bold);
            RightAlignedHeaderStyle.Alignment = DataGridViewContentAlignment.BottomRight;
            RightAlignedHeaderStyle.Padding = new Padding(1, 1, 1, 1);

            LeftAlignedHeaderStyle.Alignment = DataGridViewContentAlignment.MiddleLeft;
            LeftAlignedHeaderStyle.Padding = new Padding(1, 1, 1, 1);

            this.LeftAlignedHeaderStyle.Font =
                new Font(FontManager.GetFamilyName(RightAlignedHeaderStyle.Font), 10, FontStyle.Bold);

            #endregion

            #region Cell Styles

            #region SuspectCell Style

            // Cell styles must be created before the columns below take them as DefaultCellStyle.
            // Created later, the columns would keep the discarded initializer instances, out of
            // reach of FontSize.
            InitializeCellStyle(out SuspectCellStyle, DataGridViewContentAlignment.MiddleLeft, "");

            #endregion

            #region CostCell Style

            InitializeCellStyle(out CostCellStyle, DataGridViewContentAlignment.BottomRight, "#,##0.0");

            #endregion

            #region TimeCell Style

            InitializeCellStyle(out TimeCellStyle, DataGridViewContentAlignment.BottomRight, "#,##0.0");

            #endregion

            #region FailureProb Cell Style

            InitializeCellStyle(out FPCellStyle, DataGridViewContentAlignment.BottomRight, "#0.0");

            #endregion
            #endregion

            #region tvwEvents

            Columns.AddRange(this.SuspectColumn, this.CostColumn, this.TimeColumn, this.FailureProbColumn);

            this.AutoSizeRowsMode = DataGridViewAutoSizeRowsMode.AllCells;
            this.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.None;

            #region SuspectCol

            this.SuspectColumn.HeaderText = "Suspect";
            this.SuspectColumn.Name = "SuspectColumn";
            this.SuspectColumn.SortMode = DataGridViewColumnSortMode.Automatic;
            this.SuspectColumn.HeaderCell.Style = this.LeftAlignedHeaderStyle;
            this.SuspectColumn.DefaultCellStyle = this.SuspectCellStyle;
            // All columns fill the width. With the default weight of 100 on the other three, the
            // suspect column gets 150 of 450, a third of the space.
            this.SuspectColumn.FillWeight = 150;
            this.SuspectColumn.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            #endregion

            #region CostCol

            this.CostColumn.HeaderText = "Cost";
            this.CostColumn.Name = "CostColumn";
            this.CostColumn.SortMode = DataGridViewColumnSortMode.Automatic;
            this.CostColumn.HeaderCell.Style = this.RightAlignedHeaderStyle;
            this.CostColumn.DefaultCellStyle = this.CostCellStyle;
            this.CostColumn.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            #endregion

            #region TimeCol

            this.TimeColumn.HeaderText = "Time";
            this.TimeColumn.Name = "TimeColumn";
            this.TimeColumn.SortMode = DataGridViewColumnSortMode.Automatic;
            this.TimeColumn.HeaderCell.Style = this.RightAlignedHeaderStyle;
            this.TimeColumn.DefaultCellStyle = this.TimeCellStyle;
            this.TimeColumn.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            #endregion

            #region FailureProbCol

            this.FailureProbColumn.HeaderText = "Failure Probability";
            this.FailureProbColumn.Name = "FailureProbColumn";
            this.FailureProbColumn.SortMode = DataGridViewColumnSortMode.Automatic;
            this.FailureProbColumn.HeaderCell.Style = this.RightAlignedHeaderStyle;
            this.FailureProbColumn.DefaultCellStyle = this.FPCellStyle;
            this.FailureProbColumn.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            #endregion


            #endregion

            // Keeps a data source, if one is ever set, from adding columns beyond the four built
            // above; rows come from nodes added in FillTree.
            AutoGenerateColumns = false;
            AlternatingRowColors = false;

            ResumeLayout();
        }

        private void SetupColumn(Attr attr)
        {
            EVRALIX.Project.Types.ValueType type = attr.Value.ValueType;
            switch (type)
            {
                default:
                    return;

                case EVRALIX.Project.Types.ValueType.Primitive:
                    {
                        IEnumerator<PrimType> typeEnumerator = 
                            (((attr.Value as PrimitiveValue).types).GetEnumerator());
                        try
                        {
                            PrimType t;
                            while (typeEnumerator.MoveNext())
                            {
                                t = typeEnumerator.Current;
                            }
                        }
                        finally
                        {
                            typeEnumerator.Dispose();
                        }
                        return;
                    }
            }

        }

        #region FillTreeGrid

        /// <summary>
        /// Builds one branch from Child up to the nearest ancestor for which RemoveRepairItem
        /// returns true, one level per recursive call. Child is either a suspected item or an
        /// ItemList built by the previous call; any other object yields null. Example: failure mode
        /// F under function G under component C, where only C is accepted, gives SuspectItem(C) →
        /// ItemList(G) → F.
        /// </summary>
        private SuspectItem GetRootList(object Child, RootFailureCollection repairItems)
        {
            IParentItemObject itemparent = Child as IParentItemObject;
            ItemList childList = Child as ItemList;

            if (itemparent == null && childList == null)
                return null;

            IItemObject parent;

            if (itemparent != null)
            {
                parent = itemparent.ParentItemObject;
            }
            else
            {
                // An ItemList's parent comes from its Item: through ParentItemObject when the Item
                // is an Item, otherwise through the ItemObject's ParentItem.
                IItemObject childItem = childList.Item;

                if (childItem is Item)
                    parent = childItem.ParentItemObject;
                else
                    parent = ((ItemObject)childItem).ParentItem;
            }

            // No stopping ancestor was found, so the topmost item on the chain becomes the
            // SuspectItem; a bare item with no parent yields null.
            if (parent == null)
            {
                if (childList == null)
                    return null;

                IItemObject child = childList.Item;

                // Stays -1 when no repair entry matches the ID or the match is not a RepairItem.
                double repairFailProb = -1.0;

                int i = repairItems.Count;

                // Scanning from the end means the last entry with this SuspectID wins; the loop
                // stops at the first match it meets.
                while (--i >= 0)
                {
                    if (repairItems[i].SuspectID == child.ID)
                    {
                        if (repairItems[i] is RepairItem)
                            repairFailProb = ((RepairItem)repairItems[i]).IsolatedFailProb;
                        break;
                    }
                }

                // Downstream and upstream connections are looked up with the item's ID as the
                // fault group ID.
                SuspectedConnectionCollection downConns = suspectedFailures.DownstreamConnections.GetByFaultGroupID(child.ID);

                SuspectedConnectionCollection upConns = suspectedFailures.UpdstreamConnections.GetByFaultGroupID(child.ID);

                // The new SuspectItem takes over the list's Children rather than nesting the list,
                // so the chain gains no extra level.
                return new SuspectItem(child, repairFailProb, downConns,
                    upConns)
                {
                    Children = childList.Children
                };
            }

            // When RemoveRepairItem returns true for the parent's ID, the parent becomes the top
            // SuspectItem and the branch so far becomes its only child.
            if (suspectedFailures.RemoveRepairItem(parent.ID))
            {
                double repairFailProb = -1.0;

                int i = repairItems.Count;
                while (--i >= 0)
                {
                    if (repairItems[i].SuspectID == parent.ID)
                    {
                        if (repairItems[i] is RepairItem)
                            repairFailProb = ((RepairItem)repairItems[i]).IsolatedFailProb;
                        break;
                    }
                }

                SuspectedConnectionCollection downConns = suspectedFailures.DownstreamConnections.GetByFaultGroupID(parent.ID);
                SuspectedConnectionCollection upConns = suspectedFailures.UpdstreamConnections.GetByFaultGroupID(parent.ID);

                SuspectItem listitem = new SuspectItem(parent, repairFailProb, downConns, upConns)
                {
                    Item = parent
                };

                listitem.Children.Add(Child);

                return listitem;
            }

            // Otherwise the parent is wrapped in an ItemList and the climb continues one level up.
            ItemList parentList = new ItemList(parent);
            parentList.Children.Add(Child);

            return GetRootList(parentList, repairItems);
        }

        /// <summary>
        /// Merges a single-branch chain from GetRootList into BaseList. If no ItemList there has
        /// the same Item, the whole chain is appended. Otherwise only the chain's first child is
        /// followed: it recurses while that child is an ItemList and adds it directly when it is a
        /// leaf. Two failure modes under the same component and function therefore meet in one
        /// component row and one function row.
        /// </summary>
        private void AddOrInsertItemList(List<object> BaseList, ItemList itemList)
        {
            bool itemAdded = false;
            int j;

            // The search runs from the end; j is kept after the loop so the merge below can reach
            // the matching entry.
            for (j = BaseList.Count; --j >= 0; )
            {
                if ((BaseList[j] as ItemList) != null)
                {
                    if ((((ItemList)BaseList[j]).Item == itemList.Item))
                    {
                        itemAdded = true;
                        break;
                    }
                }
            }

            if (!itemAdded)
            {
                BaseList.Add(itemList);
            }
            else
                if (itemList.Children.Count > 0)
                {
                    // Only Children[0] is examined because each level of a GetRootList chain holds
                    // a single child; a matching chain with no children adds nothing.
                    if (itemList.Children[0] is ItemList)
                    {
                        // insert the item into the list
                        AddOrInsertItemList(
                            (((ItemList)(BaseList[j])).Children), 
                            (ItemList)(itemList.Children[0]));
                    }
                    else
                        ((ItemList)(BaseList[j])).Children.Add(
                            itemList.Children[0]);
                }
        }

        /// <summary>
        /// Expands every node at every depth, calling Expand on each node before descending into
        /// its children.
        /// </summary>
        internal void ExpandAll()
        {
           ExpandAllNodes(Nodes);
        }

        private static void ExpandAllNodes(TreeGridNodeCollection nodes)
        {
            foreach (TreeGridNode node in nodes)
            {
                node.Expand();
                if (node.Nodes.Count > 0)
                    ExpandAllNodes(node.Nodes);
            }
        }

        internal void FillTree()
        {
            
            // FillTree is called from the StepChanged handler, which may run off the UI thread.
            // Invoke runs the fill synchronously on the control's thread, and this call then
            // returns.
            if (InvokeRequired)
            {
                Invoke(new FillTreeDelegate(FillTree));
                return;
            }
            #region Clear the tree grid and the treelist

            // Layout stays suspended through the rebuild; every exit path, including the early
            // returns, calls ResumeLayout(true).
            SuspendLayout();
            Nodes.Clear();
            tempnodes.Clear();
            #endregion

            // With no session or no current main diagnosis, the grid is left empty.
            if (_session == null)
            {
                ResumeLayout(true);
                return;
            }
            if (_session.CurrentMainDiagnosis == null)
            {
                ResumeLayout(true);
                return;
            }

            // Suspects are recalculated before AllSuspectedFailures is read, so the snapshot
            // matches the current step.
            _session.CalculateSuspectedFailures();

            ProjectData design = _session.Diagnostic.Design;
            suspectedFailures = _session.AllSuspectedFailures;
            // TreeRoot is reused across fills, so its old chains must be cleared before new ones
            // are merged in.
            TreeRoot.Children.Clear();
            #region Add root nodes to treelist

            int count;

            FailureItem item;

            RootFailureCollection rootFailuresData = suspectedFailures.SuspectedFailureModes;
            count = rootFailuresData.Count;
            for (int i = 0; i < count; i++)
            {
                item = design.FailureModes.GetByID(rootFailuresData[i].SuspectID);
                // Suspects without a parent item are left out of the tree; each other suspect
                // contributes one chain that is merged into TreeRoot.
                if (item.ParentItemObject != null)
                {
                    SuspectItem failureitem = GetRootList(item,
                        suspectedFailures.RepairItems);

                    AddOrInsertItemList(TreeRoot.Children,
                        failureitem);
                }
            }

            // Suspected functions go through the same climb and merge, so they share ancestor rows
            // with the failure modes already placed.
            rootFailuresData = suspectedFailures.SuspectedFunctions;
            count = rootFailuresData.Count;
            for (int i = 0; i < count; i++)
            {
                item = design.Functions.GetByID(rootFailuresData[i].SuspectID);
                if (item.ParentItemObject != null)
                {
                    SuspectItem failureitem = GetRootList(item,
                        suspectedFailures.RepairItems);

                    AddOrInsertItemList(TreeRoot.Children, failureitem);
                }
            }
            #endregion

            #region Add list into the tree grid
            // A failure while building nodes is reported through Debug.Fail, which shows an
            // assertion in debug builds; nodes already built are kept and the fill goes on.
            try
            {
                AddToTempList(tempnodes, TreeRoot.Children);
            }
            catch (Exception exception)
            {
                System.Diagnostics.Debug.Fail(exception.ToString());
            }
            
            foreach (TreeGridNode node in tempnodes)
                Nodes.Add(node);


            // Highest failure probability first.
            Sort(FailureProbColumn, ListSortDirection.Descending);


            // After sorting, the first node is deselected and the first cell of the top row is
            // selected instead.
            if (Rows.Count > 0)
            {
                Nodes[0].Selected = false;
                Rows[0].Cells[0].Selected = true;
            }

            ResumeLayout(true);
            #endregion
        }

        /// <summary>
        /// Turns the top level of the merged tree into nodes. SuspectItem rows show the item with
        /// its MinProbability, MaxProbability and FailProbability in the three numeric columns;
        /// plain ItemList rows show only the item. Entries of any other type are skipped at this
        /// level, and children are handed to AddToNodeList.
        /// </summary>
        private void AddToTempList(List<TreeGridNode> nodes, List<object> list)
        {
            TreeGridNode node = null;

            for (int i = 0, count = list.Count; i < count; i++)
            {
                // SuspectItem is tested before ItemList because FillTree also passes it as an
                // ItemList; the other order would drop its probability values.
                SuspectItem suspect = (list[i] as SuspectItem);
                if (suspect != null)
                {
                    SuspectItem t = (list[i] as SuspectItem);
                    node = Nodes.Add(
                        new object[] { t.Item, t.MinProbability, t.MaxProbability, t.FailProbability });

                    node.ImageIndex = 0;
                    // Each top-level node is also recorded in tempnodes.
                    tempnodes.Add(node);

                    if (t.Children.Count > 0)
                        AddToNodeList(node.Nodes, t.Children);
                }
                else
                {
                    if (!(list[i] is ItemList))
                        continue;
                    ItemList lst = (ItemList)list[i];

                    node = Nodes.Add(new object[] { lst.Item, "", "", "" });
                    node.ImageIndex = 0;
                    tempnodes.Add(node);
                    if (lst.Children.Count > 0) AddToNodeList(node.Nodes, lst.Children);
                }
            }
        }
        /// <summary>
        /// Adds nested entries below a node, recursing through SuspectItem and ItemList children.
        /// Leaves that are failure modes or functions get their own icon, a light background and
        /// empty strings in the numeric columns; objects of any other type are skipped.
        /// </summary>
        private void AddToNodeList(TreeGridNodeCollection nodes, List<object> list)
        {
            TreeGridNode node = null;

            for (int i = 0, count = list.Count; i < count; i++)
            {
                // As in AddToTempList, SuspectItem is tested ahead of ItemList so its
                // probabilities are kept.
                SuspectItem suspect = list[i] as SuspectItem;
                if (suspect != null)
                {
                    SuspectItem t = (list[i] as SuspectItem);
                    node = nodes.Add(new object[] { t.Item, t.MinProbability, t.MaxProbability, t.FailProbability });
                    node.ImageIndex = 0;
                    
                    if (t.Children.Count > 0)
                        AddToNodeList(node.Nodes, t.Children);
                }
                else if (list[i] is ItemList)
                {
                    ItemList lst = (ItemList)list[i];
                    node = nodes.Add(new object[] { lst.Item, "", "", "" });
                    node.ImageIndex = 0;
                    if (lst.Children.Count > 0) AddToNodeList(node.Nodes, lst.Children);
                }
                else if (list[i] is FailureMode)
                {
                    FailureMode fm = (FailureMode)list[i];
                    node = nodes.Add(new object[] { fm, "", "", "" });
                    node.ImageIndex = 1;
                    node.DefaultCellStyle.BackColor = 
                        Colors.FailureModeLight.ToColor();
                    node.DefaultCellStyle.SelectionForeColor = node.DefaultCellStyle.BackColor;
                }
                else if (list[i] is Function)
                {
                    Function f = (Function)list[i];
                    node = nodes.Add(new object[] { f, "", "", "" });
                    node.ImageIndex = 2;
                    node.DefaultCellStyle.BackColor = 
                        Colors.FunctionLight.ToColor();
                    node.DefaultCellStyle.SelectionForeColor = node.DefaultCellStyle.BackColor;
                }
            }
        }
        #endregion
    }
}
