/*
 * Shows two lists side by side: a bound NodeLayoutItemCollection, ordered by index, and a bound
 * NodeLayoutItemsNotSelected set, ordered by name. BindItems attaches both collections and fills
 * the lists from them. The move buttons change the collections first, then clear and rebuild both
 * lists from them, then reselect the moved items in the list they landed in. Up and down change
 * the order within the index-ordered collection. Layout is computed in code: vertical placement on
 * load and font change, and widths, heights and horizontal positions on every resize.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Windows.Forms;
using EVRALIX.Common;

namespace EVRALIX.Controls.DiagnosticFlow
{
    internal class NodeLayoutItemSelector : UserControl
    {
        /// <summary>
        /// Backing value for Style.
        /// </summary>
        private VisualStyle style;
        private System.ComponentModel.IContainer components;
        private ButtonWithStyle Button_MoveRight;
        private ButtonWithStyle Button_MoveLeft;
        private System.Windows.Forms.Label Label_Selected;
        private ButtonWithStyle Button_MoveAllRight;
        private ButtonWithStyle Button_MoveAllLeft;
        private ButtonWithStyle Button_MoveUp;
        private ButtonWithStyle Button_MoveDown;
        private System.Windows.Forms.Label Label_NotSelected;
        private ListBox ListBox_Selected;
        private ListBox ListBox_NotSelected;

        /// <summary>
        /// Setting the style passes it on to the six buttons only. The labels and list boxes keep
        /// their own look.
        /// </summary>
        public VisualStyle Style
        {
            get { return style; }
            set
            {
                style = value;
                Button_MoveUp.Style = style;
                Button_MoveRight.Style = style;
                Button_MoveLeft.Style = style;
                Button_MoveDown.Style = style;
                Button_MoveAllRight.Style = style;
                Button_MoveAllLeft.Style = style;
            }
        }

        /// <summary>
        /// Set only through BindItems. It stays null until then, and the fill methods treat null as
        /// an empty list.
        /// </summary>
        public NodeLayoutItemCollection Selected { get; private set; }

        public NodeLayoutItemsNotSelected NotSelected { get; private set; }

        public void BindItems(NodeLayoutItemCollection selected,
            NodeLayoutItemsNotSelected notSelected)
        {
            Selected = selected;
            NotSelected = notSelected;
            FillSelectedItems();
            FillNotSelectedItems();
        }

        /// <summary>
        /// Clears the list first, so a null collection leaves it empty rather than stale. Items are
        /// added in the order the collection enumerates after SortByIndex runs.
        /// </summary>
        private void FillSelectedItems()
        {
            ListBox_Selected.Items.Clear();
            if (Selected == null)
            {
                return;
            }
            Selected.SortByIndex();
            foreach (NodeLayoutItem item in Selected)
            {
                ListBox_Selected.Items.Add(item);
            }
        }

        /// <summary>
        /// Same pattern as FillSelectedItems, but the order comes from SortByName.
        /// </summary>
        private void FillNotSelectedItems()
        {
            ListBox_NotSelected.Items.Clear();
            if (NotSelected == null)
            {
                return;
            }
            NotSelected.SortByName();
            foreach (NodeLayoutItem item in NotSelected)
            {
                ListBox_NotSelected.Items.Add(item);
            }
        }

        /// <summary>
        /// The designer positions set here stay in place until OnLoad applies InitializeLayout.
        /// </summary>
        public NodeLayoutItemSelector()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The first full layout waits until load, when the child controls exist and have sizes.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            InitializeLayout();
        }

        /// <summary>
        /// Label_Selected is AutoSize, so a font change alters its height. That moves the top of
        /// both lists and of every button below them.
        /// </summary>
        protected override void OnFontChanged(EventArgs e)
        {
            base.OnFontChanged(e);
            InitializeLayout();
        }

        /// <summary>
        /// On resize only widths, heights and horizontal positions are redone. The button stack
        /// keeps its vertical spacing.
        /// </summary>
        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            ResizeLayout();
        }

        /// <summary>
        /// Stacks the six buttons downward from the top of the lists, each one element-49 pixels
        /// below the last. The lists start 3 pixels under the label. It ends with ResizeLayout for
        /// the horizontal pass.
        /// </summary>
        private void InitializeLayout()
        {
            SuspendLayout();
            Label_Selected.Left = 3;
            ListBox_Selected.Left = ResourceArrays.GetInt32Element(49);
            Label_Selected.Top = Label_NotSelected.Top = 3;
            ListBox_Selected.Top = ListBox_NotSelected.Top =
                Label_Selected.Bottom + 3;
            Button_MoveRight.Top = ListBox_Selected.Top;
            Button_MoveLeft.Top = Button_MoveRight.Bottom +
                ResourceArrays.GetInt32Element(49);
            Button_MoveAllRight.Top = Button_MoveLeft.Bottom +
                ResourceArrays.GetInt32Element(49);
            Button_MoveAllLeft.Top = Button_MoveAllRight.Bottom +
                ResourceArrays.GetInt32Element(49);
            Button_MoveUp.Top = Button_MoveAllLeft.Bottom +
                ResourceArrays.GetInt32Element(49);
            Button_MoveDown.Top = Button_MoveUp.Bottom +
                ResourceArrays.GetInt32Element(49);
            ResizeLayout();
        }

        private void ResizeLayout()
        {
            SuspendLayout();
            // The two lists share what is left after the button column and the element-47 value,
            // with integer division. For example, a client width of 600 and a button width of 100
            // give each list (500 minus element 47) divided by 2, truncated.
            ListBox_Selected.Width = ListBox_NotSelected.Width =
                (ClientSize.Width -
                Button_MoveRight.Width -
                ResourceArrays.GetInt32Element(47)) / 2;
            // All buttons share one left edge, a fixed gap to the right of the first list. That
            // keeps the button column centred between the two lists.
            Button_MoveRight.Left = Button_MoveLeft.Left =
                Button_MoveAllRight.Left = Button_MoveAllLeft.Left =
                    Button_MoveDown.Left = Button_MoveUp.Left =
                        ListBox_Selected.Right + ResourceArrays.GetInt32Element(49);
            ListBox_NotSelected.Left = Button_MoveRight.Right +
                ResourceArrays.GetInt32Element(49);
            Label_NotSelected.Left = ListBox_NotSelected.Left - 3;
            // Both lists fill the height from their shared top down to a bottom margin.
            ListBox_Selected.Height = ListBox_NotSelected.Height =
                ClientSize.Height - ListBox_Selected.Top -
                ResourceArrays.GetInt32Element(49);
            ResumeLayout();
        }

        /// <summary>
        /// Moves the highlighted left-hand items into NotSelected. The list box itself is not
        /// changed inside the loop, only the collections, so enumerating SelectedItems stays valid
        /// until the refill.
        /// </summary>
        private void Button_MoveRight_Click(object sender, EventArgs e)
        {
            if (NotSelected == null ||
                ListBox_Selected.SelectedItems == null ||
                ListBox_Selected.SelectedItems.Count == 0)
            {
                return;
            }
            // The moved items are kept here because the refill below clears both lists and their
            // selection. They are reselected afterwards on the right.
            List<NodeLayoutItem> removedItems = new List<NodeLayoutItem>();
            foreach (object item in ListBox_Selected.SelectedItems)
            {
                removedItems.Add((NodeLayoutItem)item);
                NodeLayoutItem nodeLayoutItem = item as NodeLayoutItem;
                Selected.RemoveItem(nodeLayoutItem);
                NotSelected.AddItem(nodeLayoutItem);
            }
            // The index-ordered collection is renumbered once, after all removals, before the list
            // is rebuilt from it.
            Selected.ReindexItems();
            FillSelectedItems();
            FillNotSelectedItems();
            foreach (NodeLayoutItem item in removedItems)
            {
                ListBox_NotSelected.SelectedItems.Add(item);
            }
        }

        /// <summary>
        /// Each item moved left gets Selected.NextIndex before it is inserted. ReindexItems then
        /// renumbers the whole collection before the list is rebuilt.
        /// </summary>
        private void Button_MoveLeft_Click(object sender, EventArgs e)
        {
            if (Selected == null ||
                ListBox_NotSelected.SelectedItems == null ||
                ListBox_NotSelected.SelectedItems.Count == 0)
            {
                return;
            }
            List<NodeLayoutItem> removedItems = new List<NodeLayoutItem>();
            foreach (object item in ListBox_NotSelected.SelectedItems)
            {
                removedItems.Add((NodeLayoutItem)item);
                NodeLayoutItem nodeLayoutItem = item as NodeLayoutItem;
                NotSelected.RemoveItem(nodeLayoutItem);
                nodeLayoutItem.Index = Selected.NextIndex;
                Selected.InsertItem(nodeLayoutItem);
            }
            Selected.ReindexItems();
            FillSelectedItems();
            FillNotSelectedItems();
            foreach (NodeLayoutItem item in removedItems)
            {
                ListBox_Selected.SelectedItems.Add(item);
            }
        }

        /// <summary>
        /// Works from Items rather than SelectedItems, so it needs no selection. It returns early
        /// when the list is empty or there is no collection to move into.
        /// </summary>
        private void Button_MoveAllRight_Click(object sender, EventArgs e)
        {
            // The list box is only read inside the loop, so enumerating Items is unaffected by the
            // collection changes.
            if (NotSelected == null ||
                ListBox_Selected.Items == null ||
                ListBox_Selected.Items.Count == 0)
            {
                return;
            }
            List<NodeLayoutItem> removedItems = new List<NodeLayoutItem>();
            foreach (object item in ListBox_Selected.Items)
            {
                removedItems.Add((NodeLayoutItem)item);
                NodeLayoutItem nodeLayoutItem = item as NodeLayoutItem;
                Selected.RemoveItem(nodeLayoutItem);
                NotSelected.AddItem(nodeLayoutItem);
            }
            Selected.ReindexItems();
            FillSelectedItems();
            FillNotSelectedItems();
            foreach (NodeLayoutItem item in removedItems)
            {
                ListBox_NotSelected.SelectedItems.Add(item);
            }
        }

        /// <summary>
        /// Like Button_MoveLeft_Click, but over every right-hand item, so no selection is needed.
        /// </summary>
        private void Button_MoveAllLeft_Click(object sender, EventArgs e)
        {
            if (Selected == null ||
                ListBox_NotSelected.Items == null ||
                ListBox_NotSelected.Items.Count == 0)
            {
                return;
            }
            List<NodeLayoutItem> removedItems = new List<NodeLayoutItem>();
            foreach (object item in ListBox_NotSelected.Items)
            {
                removedItems.Add((NodeLayoutItem)item);
                NodeLayoutItem nodeLayoutItem = item as NodeLayoutItem;
                NotSelected.RemoveItem(nodeLayoutItem);
                nodeLayoutItem.Index = Selected.NextIndex;
                Selected.InsertItem(nodeLayoutItem);
            }
            Selected.ReindexItems();
            FillSelectedItems();
            FillNotSelectedItems();
            foreach (NodeLayoutItem item in removedItems)
            {
                ListBox_Selected.SelectedItems.Add(item);
            }
        }

        /// <summary>
        /// With MultiExtended selection, SelectedItem is the first highlighted entry, so only that
        /// one item moves. Reselecting it after the refill lets repeated clicks keep moving the
        /// same item.
        /// </summary>
        private void Button_MoveUp_Click(object sender, EventArgs e)
        {
            if (ListBox_Selected.SelectedItem == null)
            {
                return;
            }
            NodeLayoutItem item = ListBox_Selected.SelectedItem as NodeLayoutItem;
            if (item == null)
            {
                return;
            }
            Selected.MoveUp(item);
            FillSelectedItems();
            ListBox_Selected.SelectedItems.Add(item);
        }

        /// <summary>
        /// Mirrors Button_MoveUp_Click, using Selected.MoveDown.
        /// </summary>
        private void Button_MoveDown_Click(object sender, EventArgs e)
        {
            if (ListBox_Selected.SelectedItem == null)
            {
                return;
            }
            NodeLayoutItem item = ListBox_Selected.SelectedItem as NodeLayoutItem;
            if (item == null)
            {
                return;
            }
            Selected.MoveDown(item);
            FillSelectedItems();
            ListBox_Selected.SelectedItems.Add(item);
        }

        /// <summary>
        /// Disposes the designer container when there is one, then the base control.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the child controls, sets designer positions that the layout methods later
        /// overwrite, and wires each button to its click handler. AutoScaleMode is None, so sizing
        /// comes from InitializeLayout and ResizeLayout instead of automatic scaling. The button
        /// texts and the control name come from StringResolver by numeric id.
        /// </summary>
        private void InitializeComponent()
        {
            this.Button_MoveRight = new ButtonWithStyle();
            this.Button_MoveLeft = new ButtonWithStyle();
            this.Button_MoveAllRight = new ButtonWithStyle();
            this.Button_MoveAllLeft = new ButtonWithStyle();
            this.Button_MoveUp = new ButtonWithStyle();
            this.Button_MoveDown = new ButtonWithStyle();
            this.Label_Selected = new System.Windows.Forms.Label();
            this.Label_NotSelected = new System.Windows.Forms.Label();
            this.ListBox_Selected = new System.Windows.Forms.ListBox();
            this.ListBox_NotSelected = new System.Windows.Forms.ListBox();
            this.SuspendLayout();
            // 
            // ListBox_Selected
            // 
            this.ListBox_Selected.FormattingEnabled = true;
            this.ListBox_Selected.IntegralHeight = false;
            this.ListBox_Selected.Location = new System.Drawing.Point(17, 50);
            this.ListBox_Selected.Name = "ListBox_Selected";
            this.ListBox_Selected.SelectionMode = System.Windows.Forms.SelectionMode.MultiExtended;
            this.ListBox_Selected.Size = new System.Drawing.Size(197, 433);
            this.ListBox_Selected.TabIndex = 9;
            // 
            // Label_Selected
            // 
            this.Label_Selected.AutoSize = true;
            this.Label_Selected.Location = new System.Drawing.Point(3, 3);
            this.Label_Selected.Name = "Label_Selected";
            this.Label_Selected.Size = new System.Drawing.Size(50, 13);
            this.Label_Selected.TabIndex = 6;
            this.Label_Selected.Text = "Selected";
            // 
            // Label_NotSelected
            // 
            this.Label_NotSelected.AutoSize = true;
            this.Label_NotSelected.Location = new System.Drawing.Point(240, 3);
            this.Label_NotSelected.Name = "Label_NotSelected";
            this.Label_NotSelected.Size = new System.Drawing.Size(69, 13);
            this.Label_NotSelected.TabIndex = 7;
            this.Label_NotSelected.Text = "Not Selected";
            // 
            // ListBox_NotSelected
            // 
            this.ListBox_NotSelected.FormattingEnabled = true;
            this.ListBox_NotSelected.IntegralHeight = false;
            this.ListBox_NotSelected.Location = new System.Drawing.Point(243, 50);
            this.ListBox_NotSelected.Name = "ListBox_NotSelected";
            this.ListBox_NotSelected.SelectionMode = System.Windows.Forms.SelectionMode.MultiExtended;
            this.ListBox_NotSelected.Size = new System.Drawing.Size(197, 433);
            this.ListBox_NotSelected.TabIndex = 8;
            // 
            // Button_MoveRight
            // 
            this.Button_MoveRight.Location = new System.Drawing.Point(226, 50);
            this.Button_MoveRight.Name = "Button_MoveRight";
            this.Button_MoveRight.Size = new System.Drawing.Size(197, 91);
            this.Button_MoveRight.TabIndex = 0;
            this.Button_MoveRight.Text = StringResolver.GetString(46755);
            this.Button_MoveRight.Click += new System.EventHandler(this.Button_MoveRight_Click);
            // 
            // Button_MoveLeft
            // 
            this.Button_MoveLeft.Location = new System.Drawing.Point(226, 147);
            this.Button_MoveLeft.Name = "Button_MoveLeft";
            this.Button_MoveLeft.Size = new System.Drawing.Size(197, 91);
            this.Button_MoveLeft.TabIndex = 1;
            this.Button_MoveLeft.Text = StringResolver.GetString(46942);
            this.Button_MoveLeft.Click += new System.EventHandler(this.Button_MoveLeft_Click);
            // 
            // Button_MoveAllRight
            // 
            this.Button_MoveAllRight.Location = new System.Drawing.Point(226, 244);
            this.Button_MoveAllRight.Name = "Button_MoveAllRight";
            this.Button_MoveAllRight.Size = new System.Drawing.Size(197, 91);
            this.Button_MoveAllRight.TabIndex = 2;
            this.Button_MoveAllRight.Text = StringResolver.GetString(47832);
            this.Button_MoveAllRight.Click += new System.EventHandler(this.Button_MoveAllRight_Click);
            // 
            // Button_MoveAllLeft
            // 
            this.Button_MoveAllLeft.Location = new System.Drawing.Point(226, 341);
            this.Button_MoveAllLeft.Name = "Button_MoveAllLeft";
            this.Button_MoveAllLeft.Size = new System.Drawing.Size(197, 91);
            this.Button_MoveAllLeft.TabIndex = 3;
            this.Button_MoveAllLeft.Text = StringResolver.GetString(41356);
            this.Button_MoveAllLeft.Click += new System.EventHandler(this.Button_MoveAllLeft_Click);
            // 
            // Button_MoveUp
            // 
            this.Button_MoveUp.Location = new System.Drawing.Point(226, 438);
            this.Button_MoveUp.Name = "Button_MoveUp";
            this.Button_MoveUp.Size = new System.Drawing.Size(197, 91);
            this.Button_MoveUp.TabIndex = 4;
            this.Button_MoveUp.Text = StringResolver.GetString(47824);
            this.Button_MoveUp.Click += new System.EventHandler(this.Button_MoveUp_Click);
            // 
            // Button_MoveDown
            // 
            this.Button_MoveDown.Location = new System.Drawing.Point(226, 535);
            this.Button_MoveDown.Name = "Button_MoveDown";
            this.Button_MoveDown.Size = new System.Drawing.Size(197, 91);
            this.Button_MoveDown.TabIndex = 5;
            this.Button_MoveDown.Text = StringResolver.GetString(35945);
            this.Button_MoveDown.Click += new System.EventHandler(this.Button_MoveDown_Click);
            // 
            // NodeLayoutItemSelector
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.Controls.Add(this.ListBox_NotSelected);
            this.Controls.Add(this.ListBox_Selected);
            this.Controls.Add(this.Label_NotSelected);
            this.Controls.Add(this.Label_Selected);
            this.Controls.Add(this.Button_MoveDown);
            this.Controls.Add(this.Button_MoveUp);
            this.Controls.Add(this.Button_MoveAllLeft);
            this.Controls.Add(this.Button_MoveAllRight);
            this.Controls.Add(this.Button_MoveLeft);
            this.Controls.Add(this.Button_MoveRight);
            this.Name = StringResolver.GetString(46957);
            this.Size = new System.Drawing.Size(439, 645);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
