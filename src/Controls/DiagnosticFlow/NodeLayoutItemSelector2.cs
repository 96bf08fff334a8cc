/*
 * Lets a user move node layout items between an ordered "Selected" list and a name-sorted "Not
 * Selected" list, and reorder the selected ones. SetItems stores both collections and fills both
 * list boxes. Each button handler changes the collections through their own methods, then rebuilds
 * the affected list boxes from them, keeping highlighted rows highlighted where the items are
 * still shown. Positioning is done by a private layout engine that calls InitializeLayout on every
 * layout pass, which OnLoad and OnResize request through PerformLayout.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.Layout;
using EVRALIX.Utility;
using Telerik.WinControls.UI;

namespace EVRALIX.Controls.DiagnosticFlow
{
    public partial class NodeLayoutItemSelector2 : UserControl
    {
        /// <summary>
        /// Assigned only through SetItems; handlers change it with RemoveItem, InsertItem, MoveUp
        /// and MoveDown, and ListBox_Selected is rebuilt from it afterwards.
        /// </summary>
        public NodeLayoutItemCollection Selected { get; private set; }
        public NodeLayoutItemsNotSelected NotSelected { get; private set; }

        /// <summary>
        /// Created on first request by the LayoutEngine getter and reused afterwards.
        /// </summary>
        private LayoutEngine layoutEngine;

        public NodeLayoutItemSelector2()
        {
            InitializeComponent();
        }

        // Re-implement (override) this property to return a LayoutEngine providing a custom layout.
        public override LayoutEngine LayoutEngine
        {
            get
            {
                // Built once and kept, so every layout pass goes through the same
                // CustomLayoutEngine.
                if (layoutEngine == null)
                    layoutEngine = new CustomLayoutEngine();
                return layoutEngine;
            }
        }



        // This procedure is invoked when the UserControl has finished loading.
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // Runs CustomLayoutEngine, so controls move from their designer positions to the
            // computed ones.
            PerformLayout();
        }

        // This procedure is invoked when the UserControl is resized.
        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            PerformLayout();
        }

        void InitializeLayout()
        {
            // Calibrate the layout according to the base form font.
            float BaseFormHBaseUnitWidth = 0;
            float BaseFormVBaseUnitHeight = 0;
            // Fills the two ref values, which the lines below multiply by unit counts to get pixel
            // gaps. Example: a horizontal unit of 1.75 gives HorizontalSep = Convert.ToInt32(7.0)
            // = 7 and XMargin = Convert.ToInt32(5.25) = 5.
            DpiLayoutTools.ConvertPixelsToDluFromFont(PointToScreen(new Point(Width / 2, Height / 2)), DpiType.Vertical, ref BaseFormHBaseUnitWidth, ref BaseFormVBaseUnitHeight);
            int HorizontalSep = Convert.ToInt32(4 * BaseFormHBaseUnitWidth);
            int VerticalSep = Convert.ToInt32(4 * BaseFormVBaseUnitHeight);
            int XMargin = Convert.ToInt32(3 * BaseFormHBaseUnitWidth);
            int YMargin = Convert.ToInt32(3 * BaseFormVBaseUnitHeight);

            Label_NotSelected.Top = Label_Selected.Top = YMargin;

            ListBox_NotSelected.Top = ListBox_Selected.Top = Label_Selected.Bottom + VerticalSep;
            // Both lists stretch to the bottom, leaving YMargin below them.
            ListBox_NotSelected.Height = ListBox_Selected.Height = ClientSize.Height - ListBox_Selected.Top - YMargin;

            Label_Selected.Left = ListBox_Selected.Left = XMargin;

            // Two list widths, one button column and two gaps fill the width inside the margins.
            // Example: width 460, button 40, gap 7, margin 5 gives (460 - 40 - 14 - 10) / 2 = 198;
            // integer division drops any odd pixel.
            int WidthOfListBoxes = ((ClientSize.Width - Button_MoveRight.Width - HorizontalSep * 2 - XMargin * 2) / 2);
            ListBox_Selected.Width = WidthOfListBoxes;
            ListBox_NotSelected.Width = WidthOfListBoxes;

            Button_MoveRight.Left = Button_MoveLeft.Left = Button_MoveAllRight.Left = Button_MoveAllLeft.Left = Button_MoveDown.Left = Button_MoveUp.Left = ListBox_Selected.Right + HorizontalSep;

            // The "Not Selected" column starts one gap right of the button column.
            int CenterX = (Button_MoveRight.Right + HorizontalSep);
            ListBox_NotSelected.Left = CenterX;
            Label_NotSelected.Left = CenterX;

            // Buttons stack from the top of the lists, one VerticalSep apart, in their tab order.
            Button_MoveRight.Top = ListBox_Selected.Top;
            Button_MoveLeft.Top = Button_MoveRight.Bottom + VerticalSep;
            Button_MoveAllRight.Top = Button_MoveLeft.Bottom + VerticalSep;
            Button_MoveAllLeft.Top = Button_MoveAllRight.Bottom + VerticalSep;
            Button_MoveUp.Top = Button_MoveAllLeft.Bottom + VerticalSep;
            Button_MoveDown.Top = Button_MoveUp.Bottom + VerticalSep;
        }


        /// <summary>
        /// Each handler clears this list and refills it with the items it acts on.
        /// </summary>
        List<NodeLayoutItem> SelectedInInterface = new List<NodeLayoutItem>();
        void Button_MoveRight_Click(object sender, EventArgs e)
        {
            // No highlighted rows means nothing to move.
            if (ListBox_Selected.SelectedItems == null)
                return;
            if (ListBox_Selected.SelectedItems.Count == 0)
                return;

            SelectedInInterface.Clear();

            NodeLayoutItem nodeLayoutItem = null;
            // Only the collections change inside the loop; the list box is rebuilt afterwards, so
            // enumerating its selection stays stable.
            foreach (var radListDataItem in ListBox_Selected.SelectedItems)
            {
                SelectedInInterface.Add(radListDataItem.Value as NodeLayoutItem);
                nodeLayoutItem = radListDataItem.Value as NodeLayoutItem;
                Selected.RemoveItem(nodeLayoutItem);
                NotSelected.AddItem(nodeLayoutItem);
            }
            // Renumbers the remaining selected items once, after all removals.
            Selected.ReindexItems();
            FillSelectedItems();
            FillNotSelectedItems();
        }

        void Button_MoveLeft_Click(object sender, EventArgs e)
        {
            if (ListBox_NotSelected.SelectedItems == null)
                return;
            if (ListBox_NotSelected.SelectedItems.Count == 0)
                return;

            SelectedInInterface.Clear();

            NodeLayoutItem nodeLayoutItem = null;
            foreach (var radListDataItem in ListBox_NotSelected.SelectedItems)
            {
                SelectedInInterface.Add(radListDataItem.Value as NodeLayoutItem);
                nodeLayoutItem = radListDataItem.Value as NodeLayoutItem;
                NotSelected.RemoveItem(nodeLayoutItem);
                // Index comes from Selected.NextIndex before InsertItem; ReindexItems renumbers
                // the whole collection after the loop.
                nodeLayoutItem.Index = Selected.NextIndex;
                Selected.InsertItem(nodeLayoutItem);
            }
            Selected.ReindexItems();
            FillSelectedItems();
            FillNotSelectedItems();
        }

        void Button_MoveAllRight_Click(object sender, EventArgs e)
        {
            if (ListBox_Selected.Items == null)
                return;
            if (ListBox_Selected.Items.Count == 0)
                return;

            SelectedInInterface.Clear();
            NodeLayoutItem nodeLayoutItem = null;
            // Walks every row of ListBox_Selected, not just the highlighted ones.
            foreach (var radListDataItem in ListBox_Selected.Items)
            {
                SelectedInInterface.Add(radListDataItem.Value as NodeLayoutItem);
                nodeLayoutItem = radListDataItem.Value as NodeLayoutItem;
                Selected.RemoveItem(nodeLayoutItem);
                NotSelected.AddItem(nodeLayoutItem);
            }
            Selected.ReindexItems();
            FillSelectedItems();
            FillNotSelectedItems();
        }

        void Button_MoveAllLeft_Click(object sender, EventArgs e)
        {
            if (ListBox_NotSelected.Items == null)
                return;
            if (ListBox_NotSelected.Items.Count == 0)
                return;

            SelectedInInterface.Clear();
            NodeLayoutItem nodeLayoutItem = null;
            // Walks every row of ListBox_NotSelected and appends each item to Selected.
            foreach (var radListDataItem in ListBox_NotSelected.Items)
            {
                SelectedInInterface.Add(radListDataItem.Value as NodeLayoutItem);
                nodeLayoutItem = radListDataItem.Value as NodeLayoutItem;
                NotSelected.RemoveItem(nodeLayoutItem);
                nodeLayoutItem.Index = Selected.NextIndex;
                Selected.InsertItem(nodeLayoutItem);
            }
            Selected.ReindexItems();
            FillSelectedItems();
            FillNotSelectedItems();
        }

        void Button_MoveUp_Click(object sender, EventArgs e)
        {
            // Only the single SelectedItem moves, even when several rows are highlighted.
            if (ListBox_Selected.SelectedItem == null)
                return;

            RadListDataItem radListDataItem = ListBox_Selected.SelectedItem;
            SelectedInInterface.Clear();
            SelectedInInterface.Add(radListDataItem.Value as NodeLayoutItem);
            Selected.MoveUp(radListDataItem.Value as NodeLayoutItem);
            // Only the selected list is rebuilt, since NotSelected is unchanged.
            FillSelectedItems();
        }

        void Button_MoveDown_Click(object sender, EventArgs e)
        {
            if (ListBox_Selected.SelectedItem == null)
                return;

            RadListDataItem radListDataItem = ListBox_Selected.SelectedItem;
            SelectedInInterface.Clear();
            SelectedInInterface.Add(radListDataItem.Value as NodeLayoutItem);
            Selected.MoveDown(radListDataItem.Value as NodeLayoutItem);
            FillSelectedItems();
        }

        /// <summary>
        /// Rebuilds ListBox_Selected in index order. The highlighted values are captured before
        /// Items.Clear, which drops the selection, and rows for items still present are highlighted
        /// again. Example: B highlighted and moved up from index 2 to 1 is redrawn one row higher
        /// and still highlighted.
        /// </summary>
        void FillSelectedItems()
        {
            List<NodeLayoutItem> SelectedOnInterface = new List<NodeLayoutItem>();
            foreach (RadListDataItem item in ListBox_Selected.SelectedItems)
            {
                SelectedOnInterface.Add(item.Value as NodeLayoutItem);
            }
            ListBox_Selected.Items.Clear();

            RadListDataItem selectedItemInList = null;

            // With no collection set, the box is left empty.
            if (Selected != null)
            {
                Selected.SortByIndex();
                foreach (var nodeLayoutItem in Selected)
                {
                    RadListDataItem radListDataItem = new RadListDataItem(nodeLayoutItem.Name, nodeLayoutItem);
                    ListBox_Selected.Items.Add(radListDataItem);
                    if (SelectedOnInterface.Contains(nodeLayoutItem))
                    {
                        selectedItemInList = radListDataItem;
                        radListDataItem.Selected = true;
                    }
                    else
                        radListDataItem.Selected = false;
                }
            }

            // With exactly one highlighted item it also becomes SelectedItem, which MoveUp and
            // MoveDown read; if that item left the list, selectedItemInList is null and
            // SelectedItem is set to null.
            if (SelectedOnInterface.Count == 1)
                ListBox_Selected.SelectedItem = selectedItemInList;
        }

        /// <summary>
        /// Same rebuild as FillSelectedItems, for the "Not Selected" box.
        /// </summary>
        void FillNotSelectedItems()
        {
            List<NodeLayoutItem> SelectedOnInterface = new List<NodeLayoutItem>();
            foreach (RadListDataItem item in ListBox_NotSelected.SelectedItems)
            {
                SelectedOnInterface.Add(item.Value as NodeLayoutItem);
            }
            ListBox_NotSelected.Items.Clear();

            RadListDataItem selectedItemInList = null;
            if (NotSelected != null)
            {
                // Sorted by name, while the selected list keeps index order.
                NotSelected.SortByName();
                foreach (var nodeLayoutItem in NotSelected)
                {
                    RadListDataItem radListDataItem = new RadListDataItem(nodeLayoutItem.Name, nodeLayoutItem);
                    ListBox_NotSelected.Items.Add(radListDataItem);
                    if (SelectedOnInterface.Contains(nodeLayoutItem))
                    {
                        selectedItemInList = radListDataItem;
                        radListDataItem.Selected = true;
                    }
                    else
                        radListDataItem.Selected = false;
                }
            }

            if (SelectedOnInterface.Count == 1)
                ListBox_NotSelected.SelectedItem = selectedItemInList;
        }

        /// <summary>
        /// Entry point for data; both fills run at once so the boxes match the new collections. A
        /// null collection leaves its box empty.
        /// </summary>
        public void SetItems(NodeLayoutItemCollection selected, NodeLayoutItemsNotSelected notSelected)
        {
            Selected = selected;
            NotSelected = notSelected;
            FillSelectedItems();
            FillNotSelectedItems();
        }

        /// <summary>
        /// Lays out by calling InitializeLayout on the owning control.
        /// </summary>
        private class CustomLayoutEngine : LayoutEngine
        {
            public override bool Layout(object container, LayoutEventArgs layoutEventArgs)
            {
                var p = container as NodeLayoutItemSelector2;

                // ListBox_NotSelected is null until InitializeComponent assigns it, so a layout
                // pass requested earlier does nothing.
                if (p == null || p.ListBox_NotSelected == null)
                    return false;

                p.InitializeLayout();
                // False tells WinForms the parent does not need another layout pass.
                return false;
            }
        }
    }
}
