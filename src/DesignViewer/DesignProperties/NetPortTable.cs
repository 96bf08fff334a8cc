/*
 * Shows a list of ports in a read-only grid, one row per port, with four columns: the port object,
 * its port type as text, its parent object, and that parent's object type as a string. The
 * constructor creates the column and style objects, but SetupColumns only configures them and adds
 * them to the grid when ISupportInitialize.EndInit runs. The Ports setter then rebuilds the rows
 * positionally against those four columns. FontSize rescales the shared cell style and every
 * existing cell, while the header font stays at 8.25. Resizes and data changes force a layout pass
 * through ResizeColumns.
 */
using EVRALIX.Controls;
using EVRALIX.Project.Design;
using EVRALIX.Project.Design.ports;

using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.Drawing.Design;
using EVRALIX.Draw;
using System.Drawing;

namespace DesignViewer.DesignProperties
{
    public partial class NetPortTable : StyledGrid, ISupportInitialize
    {
        private DataGridViewTextBoxColumn PortNameColumn;
        private DataGridViewTextBoxColumn PortFlowColumn;
        private DataGridViewTextBoxColumn PortObjectColumn;
        private DataGridViewTextBoxColumn ObjectTypeColumn;
        private DataGridViewCellStyle CenterAlignedHeaderStyle;
        private DataGridViewCellStyle CellStyle;

        /// <summary>
        /// Holds the last assigned list. Rows are built from it once in the setter and are not
        /// bound to it, so later changes to the list do not reach the grid until Ports is assigned
        /// again.
        /// </summary>
        private List<Port> ports;

        #region publics

        [Browsable(false)]
        public List<Port> Ports
        {
            get { return ports; }
            set
            {
                // All rows are cleared on every assignment, so null or an empty list leaves an
                // empty grid rather than keeping the old rows.
                ports = value;
                Rows.Clear();

                if (ports != null)
                {
                    int yControllableRows = ports.Count;

                    for (int yRowIndex = 0; yRowIndex < yControllableRows; yRowIndex++)
                    {
                        Port yPort = ports[yRowIndex];
                        // The four values fill the columns in their AddRange order. ParentObject
                        // is dereferenced for its ObjectType, so every port must have a parent
                        // set.
                        Rows.Add(
                            yPort,
                            yPort.PortType.ToString(),
                            yPort.ParentObject,
                            yPort.ParentObject.ObjectType.GetStringValue());
                    }
                }

                ResizeColumns();
            }
        }

        #endregion

        #region "Font"

        [DefaultValue(8.25f), Description("The font size used for scaling the font and title bar text.")]
        public float FontSize
        {
            get { return Font.Size; }
            // The getter reports the control font size, but the setter changes several fonts, so
            // the two can differ if Font was replaced elsewhere.
            set
            {
                SuspendLayout();

                if (Font != null)
                {
                    Font = new Font(Font.Name, value);
                }

                if (CellStyle.Font != null)
                {
                    CellStyle.Font = new Font(CellStyle.Font.FontFamily, value);
                }
                else
                {
                    CellStyle.Font = new Font("Arial", value);
                }

                // Existing cells carry their own Style objects, so each one is overwritten here.
                // Rows added later pick up the font through the shared CellStyle instead.
                for (int yI = 0; yI < RowCount; yI++)
                    for (int yJ = 0; yJ < ColumnCount; yJ++)
                        this.Rows[yI].Cells[yJ].Style.Font = CellStyle.Font;

                // The height only applies to rows created from the template afterwards.
                // AutoSizeRowsMode AllCells can still resize rows to fit their content.
                RowTemplate.Height = CellStyle.Font.Height + 4;

                // Header text does not follow the requested size: it is always set back to 8.25.
                // Its existing style, such as the bold set in SetupColumns, is kept.
                float yHeaderFontSize = 8.25f;
                if (CenterAlignedHeaderStyle != null)
                {
                    if (CenterAlignedHeaderStyle.Font != null)
                    {
                        CenterAlignedHeaderStyle.Font = new Font(CenterAlignedHeaderStyle.Font.FontFamily, yHeaderFontSize, CenterAlignedHeaderStyle.Font.Style);
                    }
                    else
                    {
                        // In this fallback no style argument is given, so the header font here is
                        // regular, not bold.
                        CenterAlignedHeaderStyle.Font = new Font("Arial", yHeaderFontSize);
                    }
                }

                // Passing true applies the layout that was suspended at the start, so all the font
                // changes are laid out once.
                ResumeLayout(true);
            }
        }

        /// <summary>
        /// The designer and PropertyGrid use a Reset method named after a property to reset that
        /// property; this one restores the 8.25 default.
        /// </summary>
        private void ResetFontSize()
        {
            FontSize = 8.25f;
        }

        #endregion

        #region Constructor

        /// <summary>
        /// Only the column and style objects are created here. They are not configured or added to
        /// the grid until SetupColumns runs from EndInit.
        /// </summary>
        public NetPortTable()
        {
            this.PortNameColumn = new DataGridViewTextBoxColumn();
            this.PortFlowColumn = new DataGridViewTextBoxColumn();
            this.PortObjectColumn = new DataGridViewTextBoxColumn();
            this.ObjectTypeColumn = new DataGridViewTextBoxColumn();
            this.CenterAlignedHeaderStyle = new DataGridViewCellStyle();
            this.CellStyle = new DataGridViewCellStyle();

            float yFontSize = 8.25f;
            Font = new Font("Arial", yFontSize);

            // Allow the rows to resize and adjust the width of columns accordingly. 
            this.AutoSizeRowsMode = DataGridViewAutoSizeRowsMode.AllCells;
            // Users cannot add, delete or reorder anything; only row heights can be dragged.
            this.AllowUserToAddRows = false;
            this.AllowUserToDeleteRows = false;
            this.AllowUserToResizeColumns = false;
            this.AllowUserToResizeRows = true;
            this.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.RowHeadersVisible = false;
            this.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.None;
            this.AllowUserToOrderColumns = false;
            this.ReadOnly = true;

            ResizeColumns();
        }

        #endregion

        #region "Columns"

        /// <summary>
        /// Base Columns is re-exposed to change its designer attributes. Hidden serialization keeps
        /// the designer from writing column definitions, since SetupColumns builds them in code.
        /// </summary>
        [Editor("System.Windows.Forms.Design.DataGridViewColumnCollectionEditor, System.Design, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a", typeof(UITypeEditor)), MergableProperty(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public new DataGridViewColumnCollection Columns
        {
            get
            {
                return base.Columns;
            }
        }

        #endregion

        #region Setup

        private void SetupColumns()
        {
            this.CenterAlignedHeaderStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
            this.CenterAlignedHeaderStyle.Padding = new Padding(1, 1, 1, 1);
            this.CenterAlignedHeaderStyle.Font = new Font("Arial", 8.25f, FontStyle.Bold);

            //
            // CellStyle
            //
            this.CellStyle.Alignment = DataGridViewContentAlignment.MiddleLeft;
            this.CellStyle.BackColor = SystemColors.Window;
            this.CellStyle.Font = new Font("Arial", 8.25f, FontStyle.Regular);
            this.CellStyle.ForeColor = SystemColors.ControlText;
            this.CellStyle.SelectionBackColor = EVRALIX.Draw.Colors.White.ToColor();
            this.CellStyle.SelectionForeColor = SystemColors.ControlText;
            this.CellStyle.WrapMode = DataGridViewTriState.False;
            // A single CellStyle instance is shared by the grid default, the row template and
            // every column. Changing its font in FontSize therefore affects all of them at once.
            this.DefaultCellStyle = this.CellStyle;
            this.RowTemplate.DefaultCellStyle = this.CellStyle;

            //
            // PortNameColumn
            //
            this.PortNameColumn.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            this.PortNameColumn.HeaderText = "Details.PropertiesGrid.Port";
            this.PortNameColumn.Name = "PortNameColumn";
            this.PortNameColumn.ReadOnly = true;
            this.PortNameColumn.HeaderCell.Style = this.CenterAlignedHeaderStyle;
            this.PortNameColumn.DefaultCellStyle = this.CellStyle;
            // The fill weights are 29, 19, 19 and 19, a total of 86. The name column gets about
            // 29/86, roughly 34% of the width, and each other column about 22%.
            this.PortNameColumn.FillWeight = 29;

            //
            // PortFlowColumn
            //
            this.PortFlowColumn.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            this.PortFlowColumn.HeaderText = "Type";
            this.PortFlowColumn.Name = "PortFlowColumn";
            this.PortFlowColumn.ReadOnly = true;
            this.PortFlowColumn.DefaultCellStyle = this.CellStyle;
            this.PortFlowColumn.HeaderCell.Style = this.CenterAlignedHeaderStyle;
            this.PortFlowColumn.FillWeight = 19;

            //
            // PortObjectColumn
            //
            this.PortObjectColumn.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            this.PortObjectColumn.HeaderText = "Details.PropertiesGrid.ParentObject";
            this.PortObjectColumn.Name = "PortObjectColumn";
            this.PortObjectColumn.ReadOnly = true;
            this.PortObjectColumn.DefaultCellStyle = this.CellStyle;
            this.PortObjectColumn.HeaderCell.Style = this.CenterAlignedHeaderStyle;
            this.PortObjectColumn.FillWeight = 19;

            //
            // ObjectTypeColumn
            //
            this.ObjectTypeColumn.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            this.ObjectTypeColumn.HeaderText = "ObjectType";
            this.ObjectTypeColumn.Name = "ObjectTypeColumn";
            this.ObjectTypeColumn.ReadOnly = true;
            this.ObjectTypeColumn.DefaultCellStyle = this.CellStyle;
            this.ObjectTypeColumn.HeaderCell.Style = this.CenterAlignedHeaderStyle;
            this.ObjectTypeColumn.FillWeight = 19;

            //
            // Columns Collection
            //
            this.Columns.Clear();
            this.Columns.AddRange(
                this.PortNameColumn,
                this.PortFlowColumn,
                this.PortObjectColumn,
                this.ObjectTypeColumn);

            ResizeColumns();
        }
        #endregion

        /// <summary>
        /// Forcing a layout lets the Fill-mode columns recompute their widths from their weights.
        /// </summary>
        private void ResizeColumns() { PerformLayout(); }

        protected override void OnResize(EventArgs e)
        {
            // Layout is requested before the base handler so the fill widths match the new size.
            this.ResizeColumns();
            base.OnResize(e);
        }

        #region Implementation of ISupportInitialize

        /// <summary>
        /// Nothing is suspended during initialization; all setup happens in EndInit.
        /// </summary>
        void ISupportInitialize.BeginInit()
        {
        }

        void ISupportInitialize.EndInit()
        {
            // Columns are built only while no window handle exists. If EndInit runs after the
            // handle is created, the grid keeps whatever columns it already has.
            if (IsHandleCreated == false)
            {
                this.SetupColumns();
            }
        }
        #endregion
    }
}
