/*
 * Shows a functional object's name and context in a two-row, read-only grid, with a second row for
 * a repair item resolved through the session's design. Callers pass the object and the session
 * together through SetItemObject. It stores the session first so that the ItemObject setter can
 * use it to look up the repair item. The setter fills the grid for items directly and for
 * sub-objects through their parent item, and clears it on null. Label and grid positions are
 * recomputed from the current font on load, on resize and when FontSize changes.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using EVRALIX.Project.Design;
using EVRALIX.Workbench.Session;

namespace DesignViewer.DesignProperties
{
    public class ObjectNameTableControl : UserControl
    {
        FunctionalObject itemObject;
        WorkbenchSession Session;
        /// <summary>
        /// Height of the label font, captured once in the constructor; FontSize changes do not
        /// update it.
        /// </summary>
        int TextHeight;

        /// <summary>
        /// Assigning this refills the whole grid; it can only be set through SetItemObject.
        /// </summary>
        public FunctionalObject ItemObject 
        {
            get => itemObject;
            private set
            {
                itemObject = value;

                if (value != null)
                {
                    if (itemObject is Item)
                    {
                        objectNameTable1.ObjectName = itemObject.Name;
                        objectNameTable1.ObjectContext = ((Item)itemObject).Context;
                    }
                    else if(itemObject is ItemObject)
                    {
                        // A sub-object is shown as its parent's name, an arrow, then its own name,
                        // e.g. "A → B", with the parent's context.
                        objectNameTable1.ObjectName = ((ItemObject)itemObject).ParentItem.Name + " → " + itemObject.Name;
                        objectNameTable1.ObjectContext = ((ItemObject)itemObject).ParentItem.Context;
                    }

                    // The repair lookup starts from the parent item for a sub-object, or from the
                    // item itself; without a session that starting item is shown unchanged.
                    Item repairItem = (itemObject is ItemObject ? ((ItemObject)ItemObject).ParentItem : (Item)itemObject);
                    if (repairItem != null)
                        if (Session != null)
                            repairItem = Session.Design.GetUpwardReference(repairItem);

                    if (repairItem != null)
                    {
                        objectNameTable1.RepairItemName = repairItem.Name;
                        objectNameTable1.RepairItemContext = repairItem.Context;
                    }
                    else
                    {
                        // With no repair item, the second row shows a dash and an empty context,
                        // overwriting what the previous object left there.
                        objectNameTable1.Rows[1].Cells[0].Value = "-";
                        objectNameTable1.Rows[1].Cells[1].Value = string.Empty;
                    }
                }
                else
                {
                    ClearDetails();
                }
            }
        }

        public void SetItemObject(FunctionalObject itemObject, WorkbenchSession session) 
        {
            // The session must be assigned before ItemObject, because the setter reads it to
            // resolve the repair item.
            Session = session;
            ItemObject = itemObject;
        }

        public bool ContextVisible { get => objectNameTable1.Columns[1].Visible; set => objectNameTable1.Columns[1].Visible = value; }
        public float FontSize { 
            get => Font.Size; 
            set {
                // One new font of the same family and style is shared by both labels, the grid and
                // the control, so the layout's line spacing follows the new size.
                Label_Object.Font = Label_RepairItem.Font = objectNameTable1.Font = Font = new Font(Font.Name, value, Font.Style);
                ResizeAndRepositionControls();
            } 
        }


        public ObjectNameTableControl()
        {
            InitializeComponent();
            
            ClearDetails();

            objectNameTable1.AllowUserToResizeRows = false;

            TextHeight = Label_Object.Font.Height;

            BackColor = EVRALIX.Draw.DefaultColors.ControlBackground;
        }

        private void ObjectNameTableControl_Resize(object sender, System.EventArgs e)
        {
            ResizeAndRepositionControls();
        }

        private void ResizeAndRepositionControls()
        {
            SuspendLayout();

            var linespacing = Font.Height + 2;
            // Margin grows slowly with the font, e.g. Font.Height 28 gives linespacing 30 and x =
            // 2 + 30/25 = 3.
            var x = 2 + linespacing / 25;
            var labelWidth = Label_RepairItem.Width;

            //line 1
            Label_Object.Size = new Size(labelWidth, linespacing);
            // The grid starts just right of the label column, e.g. x 3 and labelWidth 113 give 3 +
            // 113 + 3 - 3 = 116.
            var XofRightAlignedControls = x + labelWidth + x - 3;
            objectNameTable1.Location = new Point(XofRightAlignedControls, x);
            Label_Object.Location = new Point(x, x + objectNameTable1.RowLabelHeight(0, linespacing));

            //line 2
            Label_RepairItem.Location = new Point(x, x + objectNameTable1.RowLabelHeight(1, linespacing));

            Size currentSize = Size;
            // The grid takes the width left after the label column and three margins.
            objectNameTable1.Width = currentSize.Width - labelWidth - 3 * x;
            // The control's height is driven by the grid's bottom edge plus one margin.
            Height = objectNameTable1.Location.Y + objectNameTable1.Height + x;

            ResumeLayout();
        }

        void ClearDetails()
        {
            // Clearing runs only when the grid has rows; otherwise the values and the context
            // column are left as they are.
            if (objectNameTable1.RowCount > 0)
            {
                objectNameTable1.ObjectName = objectNameTable1.RepairItemName = objectNameTable1.ObjectContext = objectNameTable1.RepairItemContext = string.Empty;
                ContextVisible = false;
            }
        }


        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // Layout is redone once the control is loaded, so positions reflect its final font and
            // size.
            ResizeAndRepositionControls();
        }


        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
            this.Label_Object = new System.Windows.Forms.Label();
            this.Label_RepairItem = new System.Windows.Forms.Label();
            this.objectNameTable1 = new DesignViewer.DesignProperties.ObjectNameTable();
            this.dataGridViewTextBoxColumn1 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dataGridViewTextBoxColumn2 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            ((System.ComponentModel.ISupportInitialize)(this.objectNameTable1)).BeginInit();
            this.SuspendLayout();
            //
            // Label_Object
            //
            this.Label_Object.Location = new System.Drawing.Point(39, 29);
            this.Label_Object.Font = new System.Drawing.Font("Arial", 18F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            this.Label_Object.Name = "Label_Object";
            this.Label_Object.Size = new System.Drawing.Size(97, 55);
            this.Label_Object.TabIndex = 1;
            this.Label_Object.Text = "Function";
            this.Label_Object.TextAlign = System.Drawing.ContentAlignment.TopRight;
            //
            // Label_RepairItem
            //
            this.Label_RepairItem.AutoSize = true;
            this.Label_RepairItem.Font = new System.Drawing.Font("Arial", 18F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            this.Label_RepairItem.Location = new System.Drawing.Point(33, 151);
            this.Label_RepairItem.Name = "Label_RepairItem";
            this.Label_RepairItem.Padding = new System.Windows.Forms.Padding(33, 0, 3, 0);
            this.Label_RepairItem.Size = new System.Drawing.Size(113, 55);
            this.Label_RepairItem.TabIndex = 2;
            this.Label_RepairItem.Text = "Context";
            //
            // objectNameTable1
            //
            this.objectNameTable1.AllowUserToAddRows = false;
            this.objectNameTable1.AllowUserToDeleteRows = false;
            this.objectNameTable1.AllowUserToOrderColumns = true;
            this.objectNameTable1.AllowUserToResizeColumns = false;
            this.objectNameTable1.AutoSizeRowsMode = System.Windows.Forms.DataGridViewAutoSizeRowsMode.AllCells;
            this.objectNameTable1.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.objectNameTable1.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
            dataGridViewCellStyle1.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle1.BackColor = System.Drawing.Color.LightGray;
            dataGridViewCellStyle1.Font = new System.Drawing.Font("Arial", 18F);
            dataGridViewCellStyle1.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle1.SelectionBackColor = System.Drawing.Color.FromArgb(((byte)(157)), ((byte)(157)), ((byte)(157)));
            dataGridViewCellStyle1.SelectionForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle1.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
            this.objectNameTable1.DefaultCellStyle = dataGridViewCellStyle1;
            this.objectNameTable1.Font = new System.Drawing.Font("Arial", 18F);
            this.objectNameTable1.Location = new System.Drawing.Point(152, 33);
            this.objectNameTable1.Margin = new System.Windows.Forms.Padding(3, 33, 33, 33);
            this.objectNameTable1.Name = "objectNameTable1";
            this.objectNameTable1.ReadOnly = true;
            this.objectNameTable1.RowHeadersVisible = false;
            this.objectNameTable1.ScrollBars = System.Windows.Forms.ScrollBars.None;
            this.objectNameTable1.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.CellSelect;
            this.objectNameTable1.Size = new System.Drawing.Size(167, 113);
            this.objectNameTable1.TabIndex = 3;
            //
            // dataGridViewTextBoxColumn1
            //
            this.dataGridViewTextBoxColumn1.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.dataGridViewTextBoxColumn1.HeaderText = "Column1";
            this.dataGridViewTextBoxColumn1.Name = "dataGridViewTextBoxColumn1";
            this.dataGridViewTextBoxColumn1.ReadOnly = true;
            //
            // dataGridViewTextBoxColumn2
            //
            this.dataGridViewTextBoxColumn2.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.dataGridViewTextBoxColumn2.HeaderText = "Column1";
            this.dataGridViewTextBoxColumn2.Name = "dataGridViewTextBoxColumn2";
            this.dataGridViewTextBoxColumn2.ReadOnly = true;
            //
            // ObjectNameTableControl
            //
            this.AutoScaleDimensions = new System.Drawing.SizeF(11F, 11F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.Controls.Add(this.objectNameTable1);
            this.Controls.Add(this.Label_RepairItem);
            this.Controls.Add(this.Label_Object);
            this.Font = new System.Drawing.Font("Arial", 18F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            this.Name = "ObjectNameTableControl";
            this.Size = new System.Drawing.Size(168, 114);
            this.Resize += new System.EventHandler(this.ObjectNameTableControl_Resize);
            ((System.ComponentModel.ISupportInitialize)(this.objectNameTable1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.ComponentModel.IContainer components = null;
        private Label Label_Object;
        private Label Label_RepairItem;
        private ObjectNameTable objectNameTable1;
        private DataGridViewTextBoxColumn dataGridViewTextBoxColumn1;
        private DataGridViewTextBoxColumn dataGridViewTextBoxColumn2;
    }
}
