/*
 * A user control that shows an info panel's name table with up to two caption labels to its left,
 * chosen from the panel's info design. UpdateLabels refills the table, picks which captions are
 * visible and what they say, and resizes the table, all in one suspended layout pass. Layout of
 * the control is routed through a nested layout engine into DoLayout, which right-aligns the
 * visible captions on a shared edge, places the table after it and lines each caption up with its
 * table row. Grid selection flows from the table's SelectionChanged handler into SelectedItem,
 * which raises ItemSelected only when the selected item reference changes.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Data;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using System.Windows.Forms.Layout;
using EVRALIX.Draw;
using EVRALIX.Project.Design;
using EVRALIX.Project.Info;
using Telerik.WinControls.UI;
using EVRALIX.Themes;

namespace EVRALIX.Project.Info
{
    internal class ObjectNameTableControl : System.Windows.Forms.UserControl
    {
        /// <summary>
        /// The lock object is also the key under which the handler is stored in the control's
        /// Events list, so adding, removing and raising all use this one key.
        /// </summary>
        private readonly object ItemSelectedEventLock = new object();
        public event EventHandler ItemSelected
        {
            add
            {
                lock (ItemSelectedEventLock)
                    Events.AddHandler(ItemSelectedEventLock, value);
            }
            remove
            {
                lock (ItemSelectedEventLock)
                    Events.RemoveHandler(ItemSelectedEventLock, value);
            }
        }
        /// <summary>
        /// The handler is read under the lock and invoked after the lock is released, so handlers
        /// do not run while the lock is held; with no subscribers nothing happens.
        /// </summary>
        protected void OnItemSelected()
        {
            EventHandler handler;
            lock (ItemSelectedEventLock)
                handler = (EventHandler)Events[ItemSelectedEventLock];
            if (handler != null)
                handler(this, EventArgs.Empty);
        }
        /// <summary>
        /// Supplies the InfoDesign that drives the captions; when it is null, UpdateLabels only
        /// refills and resizes the table and leaves the labels as they are.
        /// </summary>
        public InfoPanel Panel;

        private int TextHeight;
        private Design.Item selectedItem;
        private IContainer components = null;

        /// <summary>
        /// Layout is suspended first, so the visibility and text changes below cause a single
        /// layout pass at PerformLayout, which runs DoLayout. Each property is written only when
        /// its value differs, so unchanged labels are not reassigned.
        /// </summary>
        public void UpdateLabels()
        {
            RadLabel label_object = Label_Object;
            RadLabel label_repairItem = Label_RepairItem;
            SuspendLayout();
            objectNameTable1.FillPanel();
            if (Panel != null)
            {
                InfoDesign infoDesign = Panel.InfoDesign;
                if (infoDesign != null)
                {
                    // The info type selects which captions are shown. With only the second field
                    // enabled, the first label takes the second field's caption so no gap is left
                    // above it.
                    if (infoDesign.InfoType == 0)
                    {
                        // An InfoType of 0 is taken to mean an ObjectInfoDesign; any other design
                        // class here would throw an InvalidCastException.
                        ObjectInfoDesign objectInfoDesign = (ObjectInfoDesign)infoDesign;
                        if (objectInfoDesign.DisplayName)
                        {
                            if (!label_object.Visible)
                                label_object.Visible = true;
                            if (label_object.Text != "Object:")
                                label_object.Text = "Object:";
                            if (objectInfoDesign.DisplayRepairItem)
                            {
                                if (!label_repairItem.Visible)
                                    label_repairItem.Visible = true;
                                if (label_repairItem.Text != "Repair Item:")
                                    label_repairItem.Text = "Repair Item:";
                            }
                            else
                            {
                                if (label_repairItem.Visible)
                                    label_repairItem.Visible = false;
                            }
                        }
                        else if (objectInfoDesign.DisplayRepairItem)
                        {
                            if (!label_object.Visible)
                                label_object.Visible = true;
                            if (label_object.Text != "Repair Item:")
                                label_object.Text = "Repair Item:";
                            if (label_repairItem.Visible)
                                label_repairItem.Visible = false;
                        }
                        else
                        {
                            if (label_object.Visible)
                                label_object.Visible = false;
                            if (label_repairItem.Visible)
                                label_repairItem.Visible = false;
                        }
                    }
                    else if ((byte)infoDesign.InfoType == 1)
                    {
                        TestInfoDesign testInfoDesign = (TestInfoDesign)infoDesign;
                        if (testInfoDesign.DisplayName)
                        {
                            if (!label_object.Visible)
                                label_object.Visible = true;
                            if (label_object.Text != "Test:")
                                label_object.Text = "Test:";
                            if (testInfoDesign.DisplayTestGroup)
                            {
                                if (!label_repairItem.Visible)
                                    label_repairItem.Visible = true;
                                if (label_repairItem.Text != "Test Group:")
                                    label_repairItem.Text = "Test Group:";
                            }
                            else
                            {
                                if (label_repairItem.Visible)
                                    label_repairItem.Visible = false;
                            }
                        }
                        else if (testInfoDesign.DisplayTestGroup)
                        {
                            if (!label_object.Visible)
                                label_object.Visible = true;
                            if (label_object.Text != "Test Group:")
                                label_object.Text = "Test Group:";
                            if (label_repairItem.Visible)
                                label_repairItem.Visible = false;
                        }
                        else
                        {
                            if (label_object.Visible)
                                label_object.Visible = false;
                            if (label_repairItem.Visible)
                                label_repairItem.Visible = false;
                        }
                    }
                    else if ((byte)infoDesign.InfoType == 2)
                    {
                        // Only the caption text is set here; both labels end up hidden, so the
                        // table takes the full width. InfoType values other than 0, 1 and 2 leave
                        // the labels unchanged.
                        if (label_object.Text != "Fault Description:")
                            label_object.Text = "Fault Description:";
                        if (label_object.Visible)
                            label_object.Visible = false;
                        if (label_repairItem.Visible)
                            label_repairItem.Visible = false;
                    }
                }
            }
            // The table is sized after it has been refilled, so its height reflects the new
            // content before layout resumes.
            objectNameTable1.SetTableSize();
            ResumeLayout(false);
            PerformLayout();
        }

        /// <summary>
        /// Shows or hides the table's second column.
        /// </summary>
        public bool ContextVisible
        {
            get
            {
                return objectNameTable1.Columns[1].IsVisible;
            }
            set
            {
                objectNameTable1.Columns[1].IsVisible = value;
            }
        }

        /// <summary>
        /// Scratch list reused by each DoLayout call to gather the widths of the visible labels; it
        /// is cleared before use.
        /// </summary>
        private List<int> list = new List<int>();

        public ObjectNameTableControl(InfoPanel pnlDescription)
        {
            // Panel is set before InitializeComponent, but the table receives the panel only
            // afterwards, because the table does not exist until InitializeComponent creates it.
            Panel = pnlDescription;
            InitializeComponent();
            objectNameTable1.InfoPanel = pnlDescription;
            TextHeight = Label_Object.Font.Height;
            this.BackColor = DefaultColors.ControlBackground;
            objectNameTable1.ClearPanel();
        }

        public int TopGap
        {
            get
            {
                // The sum of the font height and 2 is divided by a resource value using integer
                // division, so the fractional part is dropped before adding 2.
                return 2 + (this.Font.Height + 2) / ResourceArrays.GetInt32Element(25);
            }
        }

        private bool performingLayout;

        private LayoutEngine layoutEngine;

        /// <summary>
        /// Overriding the engine sends every layout pass of this control to DoLayout instead of the
        /// default dock and anchor layout; the engine is created once, on first access.
        /// </summary>
        public override LayoutEngine LayoutEngine
        {
            get
            {
                if (layoutEngine == null)
                    layoutEngine = new CustomLayoutEngine();
                return layoutEngine;
            }
        }

        private void DoLayout()
        {
            // Example: visible labels 60 and 90 wide with a gap of 6 give a column edge of 96,
            // label lefts of 36 and 6, a table left of 102 and a table width of the control width
            // minus 102.
            float scaleX = 0f;
            float scaleY = 0f;
            int gap = 0;
            int height = 0;

            // The measurement fills gap through a ref argument, and only gap is used below; it
            // runs before the visibility check, so it happens even when the table is hidden.
            GraphicsHelper.MeasureString(this, ref scaleX, ref scaleY, ResourceArrays.GetInt32Element(49), ref gap, ref height);
            if (!objectNameTable1.Visible)
                return;
            objectNameTable1.SetTableSize();
            this.list.Clear();
            if (this.Label_Object.Visible)
                this.list.Add(this.Label_Object.Width);
            if (this.Label_RepairItem.Visible)
                this.list.Add(this.Label_RepairItem.Width);
            // Max is only called when the list has entries, because Max on an empty list throws;
            // with no visible labels the edge is 0.
            int columnEdge = this.list.Count > 0 ? this.list.Max() + gap : 0;
            if (this.Label_Object.Visible)
            {
                int left = columnEdge - this.Label_Object.Width;
                if (this.Label_Object.Left != left)
                    this.Label_Object.Left = left;
            }
            if (this.Label_RepairItem.Visible)
            {
                int left = columnEdge - this.Label_RepairItem.Width;
                if (this.Label_RepairItem.Left != left)
                    this.Label_RepairItem.Left = left;
            }
            if (columnEdge > 0)
            {
                int left = columnEdge + gap;
                if (objectNameTable1.Left != left)
                    objectNameTable1.Left = left;
            }
            else if (objectNameTable1.Left != 0)
            {
                objectNameTable1.Left = 0;
            }

            Size size = this.Size;
            // The table stretches from its left edge to the right edge of the control.
            int width = size.Width - objectNameTable1.Left;
            if (objectNameTable1.Width != width)
                objectNameTable1.Width = width;

            objectNameTable1.Columns[0].MinWidth = ResourceArrays.GetInt32Element(5);
            // The second column gets the same minimum width, but only when it exists.
            if (objectNameTable1.Columns.Count > 1)
                objectNameTable1.Columns[1].MinWidth = ResourceArrays.GetInt32Element(5);
            if (objectNameTable1.Top != 0)
                objectNameTable1.Top = 0;

            // Each caption's top comes from the table's RowLabelHeight for row 0 or row 1, so the
            // caption sits level with the row it names.
            if (Label_Object.Visible)
            {
                int rowTop = objectNameTable1.RowLabelHeight(0, Label_Object.Height);
                if (Label_Object.Top != rowTop)
                    Label_Object.Top = rowTop;
            }
            if (Label_RepairItem.Visible)
            {
                int rowTop = objectNameTable1.RowLabelHeight(1, Label_RepairItem.Height);
                if (Label_RepairItem.Top != rowTop)
                    Label_RepairItem.Top = rowTop;
            }
        }

        /// <summary>
        /// The table sizes itself first, and the control then takes the table's height, with a
        /// fixed width from resources. The minimum size uses the same height, so the control cannot
        /// shrink below the table.
        /// </summary>
        public void ResizeToFitTable()
        {
            ObjectNameTable objectNameTable = objectNameTable1;
            objectNameTable.SetTableSize();
            Size size = new Size(ResourceArrays.GetInt32Element(21), objectNameTable1.Height);
            if (this.Size != size)
                this.Size = size;
            Size minimumSize = new Size(ResourceArrays.GetInt32Element(258), objectNameTable1.Height);
            if (this.MinimumSize != minimumSize)
                this.MinimumSize = minimumSize;
        }

        public float FontSize
        {
            get
            {
                return this.Font.Size;
            }
            set
            {
                ObjectNameTable objectNameTable = objectNameTable1;
                RadLabel label_object = this.Label_Object;
                RadLabel label_repairItem = this.Label_RepairItem;
                // One new font keeps the current family and style, and the same instance is given
                // to the control, both labels and the table.
                Font font = new Font(this.Font.FontFamily, value, this.Font.Style);
                this.Font = font;
                label_repairItem.Font = font;
                label_object.Font = font;
                objectNameTable.Font = font;
            }
        }

        public Design.Item SelectedItem
        {
            get
            {
                return this.selectedItem;
            }
            set
            {
                // Reference equality means assigning the current item again raises nothing, while
                // clearing a non-null item to null does raise ItemSelected.
                if (ReferenceEquals(this.selectedItem, value))
                    return;
                this.selectedItem = value;
                this.OnItemSelected();
            }
        }

        private void objectNameTable1_SelectionChanged(object sender, EventArgs e)
        {
            if (objectNameTable1.SelectedCells.Count > 0)
            {
                GridViewRowInfo nameTableRowControl = objectNameTable1.SelectedCells[0].RowInfo;
                // The item comes from the first selected cell's row Tag; a Tag that is not a
                // Design.Item becomes null through the as cast, which clears the selection.
                this.SelectedItem = nameTableRowControl.Tag as Design.Item;
            }
            else
            {
                this.SelectedItem = null;
            }
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
                if (components != null)
                    components.Dispose();
            base.Dispose(disposing);
        }

        /// <summary>
        /// BeginInit and EndInit bracket the table's setup so its properties are applied as one
        /// batch. Label_Object starts out showing "Fault Description:" until UpdateLabels runs.
        /// Label_RepairItem has AutoSize turned off, so the width it is given here is the width
        /// DoLayout uses when right-aligning it.
        /// </summary>
        private void InitializeComponent()
        {
            Label_Object = new Telerik.WinControls.UI.RadLabel();
            Label_RepairItem = new Telerik.WinControls.UI.RadLabel();
            objectNameTable1 = new ObjectNameTable();
            EVRALIXWorkbenchTheme = new EVRALIXWorkbenchTheme();
            ((ISupportInitialize)objectNameTable1).BeginInit();
            SuspendLayout();
            Label_Object.Font = new System.Drawing.Font("Segoe UI", ResourceArrays.GetSingleElement(18), System.Drawing.FontStyle.Regular, (System.Drawing.GraphicsUnit)ResourceArrays.GetInt32Element(18), 0);
            Label_Object.Location = new System.Drawing.Point(ResourceArrays.GetInt32Element(39), ResourceArrays.GetInt32Element(29));
            Label_Object.Name = "Label_Object";
            Label_Object.Size = new System.Drawing.Size(ResourceArrays.GetInt32Element(97), ResourceArrays.GetInt32Element(55));
            Label_Object.TabIndex = 1;
            Label_Object.Text = "Fault Description:";
            Label_Object.ThemeName = StringResolver.GetString(126385);
            Label_RepairItem.AutoSize = false;
            Label_RepairItem.Font = new System.Drawing.Font("Segoe UI", ResourceArrays.GetSingleElement(18), System.Drawing.FontStyle.Regular, (System.Drawing.GraphicsUnit)ResourceArrays.GetInt32Element(18), 0);
            Label_RepairItem.Location = new System.Drawing.Point(ResourceArrays.GetInt32Element(33), ResourceArrays.GetInt32Element(151));
            Label_RepairItem.Padding = new System.Windows.Forms.Padding(ResourceArrays.GetInt32Element(33), 0, ResourceArrays.GetInt32Element(18), 0);
            Label_RepairItem.Name = "Label_RepairItem";
            Label_RepairItem.Size = new System.Drawing.Size(ResourceArrays.GetInt32Element(113), ResourceArrays.GetInt32Element(55));
            Label_RepairItem.TabIndex = 2;
            Label_RepairItem.Text = "Repair Item:";
            Label_RepairItem.ThemeName = StringResolver.GetString(126385);
            objectNameTable1.TableRowControlsWide = false;
            objectNameTable1.Font = new System.Drawing.Font("Segoe UI", ResourceArrays.GetSingleElement(18));
            objectNameTable1.Location = new System.Drawing.Point(ResourceArrays.GetInt32Element(152), ResourceArrays.GetInt32Element(33));
            objectNameTable1.Name = "objectNameTable1";
            objectNameTable1.ReadOnly = true;
            objectNameTable1.Size = new System.Drawing.Size(ResourceArrays.GetInt32Element(167), ResourceArrays.GetInt32Element(113));
            objectNameTable1.TabIndex = ResourceArrays.GetInt32Element(18);
            objectNameTable1.ThemeName = StringResolver.GetString(126385);
            objectNameTable1.SelectionChanged += objectNameTable1_SelectionChanged;
            AutoScaleDimensions = new System.Drawing.SizeF(ResourceArrays.GetSingleElement(11), ResourceArrays.GetSingleElement(11));
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            base.Controls.Add(objectNameTable1);
            base.Controls.Add(Label_RepairItem);
            base.Controls.Add(Label_Object);
            Font = new System.Drawing.Font("Segoe UI", ResourceArrays.GetSingleElement(18), System.Drawing.FontStyle.Regular, (System.Drawing.GraphicsUnit)ResourceArrays.GetInt32Element(18), 0);
            Name = "ObjectNameTableControl";
            Size = new System.Drawing.Size(ResourceArrays.GetInt32Element(496), ResourceArrays.GetInt32Element(308));
            ((ISupportInitialize)objectNameTable1).EndInit();
            ResumeLayout(false);
            PerformLayout();
        }

        private RadLabel Label_Object;
        private RadLabel Label_RepairItem;

        /// <summary>
        /// Internal, so other classes in the assembly can reach the table directly.
        /// </summary>
        internal ObjectNameTable objectNameTable1;
        private EVRALIXWorkbenchTheme EVRALIXWorkbenchTheme;

        /// <summary>
        /// The null check on Label_Object skips any layout pass that fires before
        /// InitializeComponent has created the labels. Returning false tells the parent that it
        /// does not need to lay out again.
        /// </summary>
        private class CustomLayoutEngine : LayoutEngine
        {
            public override bool Layout(object parent, LayoutEventArgs e)
            {
                ObjectNameTableControl component = parent as ObjectNameTableControl;
                if (component != null && component.Label_Object != null)
                    component.DoLayout();
                return false;
            }
        }
    }
}
