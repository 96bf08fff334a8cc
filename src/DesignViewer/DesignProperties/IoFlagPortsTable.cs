/*
 * Shows the ports of a design object as a read-only two-column grid of port names and the names of
 * the nets they connect to. The constructor builds an in-memory DataTable and binds it to the grid
 * through a BindingSource. It then replaces the grid's columns with two text columns whose
 * DataPropertyName values match the table's column names. Assigning Ports rebuilds the table's
 * rows, and the binding pushes them to the grid, while FontSize rescales the cell font and the
 * header style shared by both columns.
 */
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Drawing.Design;
using System.Windows.Forms;
using EVRALIX.Controls;
using EVRALIX.Draw;
using EVRALIX.Project;
using EVRALIX.Project.Design;
using EVRALIX.Project.IDs;

namespace DesignViewer.DesignProperties
{
    public class IoFlagPortsTable : StyledGrid
    {
		/// <summary>
		/// Backing store for the grid; holds one row per port in its "PortName" and "NetName"
		/// columns, and only the Ports setter fills it.
		/// </summary>
		private DataTable portTable;
        private System.Windows.Forms.BindingSource AttrBindingSource;
        /// <summary>
        /// One style instance shared by both column header cells, so changing its font in FontSize
        /// changes both headers at once.
        /// </summary>
        private DataGridViewCellStyle CenterAlignedHeaderStyle;
        private SortedIIDList<Port>   ports;
		private System.Windows.Forms.DataGridViewTextBoxColumn NetNameColumn;
		private System.Windows.Forms.DataGridViewTextBoxColumn PortNameColumn;

		[Browsable(false)]	public SortedIIDList<Port> Ports
		{
			get { return ports; }

			set
			{
				ports = value;

				// Clearing first makes each assignment replace the rows rather than append to
				// them; assigning null leaves the table empty.
				portTable.Clear();

				if (ports != null)
				{
					int numberOfPorts = ports.Count;

					Net       net;
					string netName;
					string portName;

					for (int index = 0; index < numberOfPorts; index++)
					{
						// Looks up the port's net in the loaded project by its NetID; when the
						// lookup gives null, the port still gets a row, with an empty net name.
						net = ProjectData.project.Nets[ports.List[index].NetID];
						netName = "";

						if (net != null)
						{
							netName = net.Name.ToSafeString();
						}

						portName = ports.List[index].Name.ToSafeString();

						// Values go in table column order, port name then net name, which the
						// DataPropertyName settings in SetupColumns map onto the grid columns.
						portTable.Rows.Add(portName, netName);
					}
				}
			}
		}
        /// <summary>
        /// Hides the base member of the same name; the designer pairs the DefaultValue of 8.25 with
        /// ResetFontSize below.
        /// </summary>
        [DefaultValue(8.25f)]
        [Description("The font size used for scaling the font and title bar text.")]
        public new float FontSize
        {
            get { return Font.Size; }
            set {
                if (Font != null)
                {
                    // For example, setting 10 gives the control, the cells and the headers a
                    // 10-point font, each in its current family.
                    Font = new Font(Font.FontFamily, value);
                }

                if (DefaultCellStyle != null)
                {
                    if (DefaultCellStyle.Font != null)
                    {
                        DefaultCellStyle.Font = new Font(DefaultCellStyle.Font.FontFamily, value);
                    }
                    else
                    {
                        DefaultCellStyle.Font = new Font(SystemFonts.DialogFont.FontFamily, value);
                    }
                }
                if (CenterAlignedHeaderStyle != null)
                {
                    if (CenterAlignedHeaderStyle.Font != null)
                    {
                        // Passing the existing style keeps the header font, made bold in the
                        // constructor, bold at the new size; the fallback below creates a regular
                        // font instead.
                        CenterAlignedHeaderStyle.Font = new Font(CenterAlignedHeaderStyle.Font.FontFamily, value, CenterAlignedHeaderStyle.Font.Style);
                    }
                    else
                    {
                        CenterAlignedHeaderStyle.Font = new Font(SystemFonts.DialogFont.FontFamily, value);
                    }
                }
            }
        }
        /// <summary>
        /// The designer finds this method by its name as the reset action for FontSize; it restores
        /// the same 8.25 size that the constructor uses.
        /// </summary>
        private void ResetFontSize()
        {
            FontSize = 8.25f;
        }

        /// <summary>
        /// Re-exposes base.Columns so the column collection editor is available, while Hidden
        /// serialization keeps the designer from writing column code; the columns come only from
        /// SetupColumns.
        /// </summary>
        [Editor("System.Windows.Forms.Design.DataGridViewColumnCollectionEditor, System.Design, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a", typeof(UITypeEditor))]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[MergableProperty(false)]
        public new DataGridViewColumnCollection Columns
		{
			get { return base.Columns;            }
		}


        /// <summary>
        /// Order matters here: the table columns must exist before binding, and the header style
        /// must be created before SetupColumns assigns it to the header cells.
        /// </summary>
        public IoFlagPortsTable()
            : base()
        {
			portTable               = new DataTable();
			PortNameColumn          = new DataGridViewTextBoxColumn();
			NetNameColumn           = new DataGridViewTextBoxColumn();
			AttrBindingSource       = new BindingSource();
			CenterAlignedHeaderStyle= new DataGridViewCellStyle();

			portTable.Columns.Add("PortName");
			portTable.Columns.Add("NetName");
			// Binding through a BindingSource lets the grid pick up rows added to portTable
			// without rebinding.
			AttrBindingSource.DataSource                = portTable;

			(this).AllowUserToAddRows				    = false;
			(this).AllowUserToDeleteRows			    = false;
			(this).AllowUserToResizeColumns			    = false;
			(this).AllowUserToResizeRows			    = false;
			(this).ColumnHeadersVisible				    = false;
			(this).ColumnHeadersHeightSizeMode		    = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
			(this).DataSource						    = AttrBindingSource;
			(this).ReadOnly							    = true;
			(this).AutoSizeRowsMode			            = DataGridViewAutoSizeRowsMode.AllHeaders;
			(this).RowHeadersVisible			        = true;
			(this).SelectionMode					    = DataGridViewSelectionMode.RowHeaderSelect;

            CenterAlignedHeaderStyle.Alignment          = DataGridViewContentAlignment.MiddleCenter;
            CenterAlignedHeaderStyle.Font               = new Font(SystemFonts.DialogFont.FontFamily, 8.25f, FontStyle.Bold);

            SetupColumns();
        }

		/// <summary>
		/// Sets the default cell style and configures both text columns, each read-only, unsortable
		/// and filling the available width.
		/// </summary>
		private void SetupColumns()
		{

            this.DefaultCellStyle.Font                  = new Font(SystemFonts.DialogFont.FontFamily, 8.25f);
            this.DefaultCellStyle.Alignment             = DataGridViewContentAlignment.MiddleLeft;
            this.DefaultCellStyle.BackColor             = Color.White;
            this.DefaultCellStyle.ForeColor             = Color.Black;
            this.DefaultCellStyle.SelectionBackColor    = ColorScheme.EVRALIXTopNavBlueDark;
            this.DefaultCellStyle.SelectionForeColor    = Colors.White.ToColor();
            this.CenterAlignedHeaderStyle.Padding       = new Padding(0, 0, 0, 0);
            this.DefaultCellStyle.WrapMode              = DataGridViewTriState.False;

            this.PortNameColumn.AutoSizeMode            = DataGridViewAutoSizeColumnMode.Fill;
            this.PortNameColumn.Name                    = "Name";
            this.PortNameColumn.ReadOnly                = true;
            this.PortNameColumn.SortMode                = DataGridViewColumnSortMode.NotSortable;
            this.PortNameColumn.HeaderCell.Style        = this.CenterAlignedHeaderStyle;
            this.PortNameColumn.HeaderText              = "Port Name";
            // Must match the DataTable column name added in the constructor, or the column shows
            // no data.
            this.PortNameColumn.DataPropertyName        = "PortName";
            
            this.NetNameColumn.AutoSizeMode             = DataGridViewAutoSizeColumnMode.Fill;
            this.NetNameColumn.Name                     = "Net";
            this.NetNameColumn.ReadOnly                 = true;
            this.NetNameColumn.SortMode                 = DataGridViewColumnSortMode.NotSortable;
            this.NetNameColumn.HeaderCell.Style         = this.CenterAlignedHeaderStyle;
            this.NetNameColumn.HeaderText               = "Connected Net";
            this.NetNameColumn.DataPropertyName         = "NetName";

            // Removes any columns already on the grid, such as ones generated from the bound
            // table, so that only the two configured columns remain.
            this.Columns.Clear();

			this.Columns.AddRange(new DataGridViewColumn[] {
            this.PortNameColumn,
            this.NetNameColumn});
		}
	}
}
