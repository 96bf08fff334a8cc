/*
 * Shows and edits a workbench configuration's user rights in six tabbed grids, one per rights type
 * (Project, Menu, Toolbar, View, Panel, Database), plus an administrator password box. Setting
 * Configuration subscribes to its applied-rights-changed event and rebinds: BindValues clears the
 * controls and calls FillRightsLists, which recomputes the applied rights, adds one row per
 * applied right to the matching grid (filtered by the ConfigurationLevel flags) and sorts each
 * grid by name. A click on a combo cell opens its drop-down, and Grid_CellValueChanged writes the
 * choice back into the current user's rights. The flags settingValues, fillingList, valueChanging
 * and startingEditing stop handlers from reacting to the control's own writes. Grid columns are
 * only built in BeginInit, so BeginInit must run before binding or every grid stays empty.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using EVRALIX;

namespace EVRALIX.Workbench.Configuration
{
	internal class EditConfigurationControl : UserControl, ISupportInitialize
	{
		/// <summary>
		/// Flags tested in FillRightsLists with HasFlagZero and HasFlagTwo to choose which Project,
		/// Toolbar, View and Database rights get rows; changing it takes effect on the next fill.
		/// </summary>
		private ConfigurationLevel _configurationLevel = ConfigurationLevel.Undefined;
		private EVRALIX.Common.VisualStyle style = EVRALIX.Common.VisualStyle.Default;
		/// <summary>
		/// Only stored and compared here; Grid_CellValueChanged reads the configuration's own
		/// InheritedRights, not this field.
		/// </summary>
		private UserRights inheritedRights = null;
		private WorkbenchConfiguration configuration = null;
		private bool isProjectRights = false;
		private bool isDefaultRights = false;
		private bool isAdminRights = false;
		private bool isDatabaseRights = false;
		/// <summary>
		/// True while BindValues writes the password box, so TextBox_AdminPassword_TextChanged does
		/// not push that text back into the configuration.
		/// </summary>
		private bool settingValues = false;
		/// <summary>
		/// Both styles are rebuilt on each InitializeRightsGrid call, so these fields hold the
		/// instances from the last grid built; earlier grids' columns keep their own.
		/// </summary>
		private DataGridViewCellStyle rowStyle;
		private DataGridViewCellStyle readOnlyRowStyle;
		/// <summary>
		/// Cell value captured by grid_KeyDown when a handled Backspace reaches the combo column.
		/// </summary>
		private object savedValue = null;
		/// <summary>
		/// True for the whole of FillRightsLists; blocks re-entry and makes Grid_CellValueChanged
		/// ignore the cell writes that fill rows.
		/// </summary>
		private bool fillingList = false;
		/// <summary>
		/// True while Grid_CellValueChanged updates rights; if any of those calls raises the
		/// configuration's change event, the refill it triggers returns at once instead of
		/// rebuilding rows under the edit.
		/// </summary>
		private bool valueChanging = false;

		/// <summary>
		/// Grid whose drop-down was opened by a click; control_DropDownClosed commits its current
		/// cell and resets this to null.
		/// </summary>
		private DataGridView editingGrid = null;
		private int editingRow = 0;
		private int editingColumn = 0;
		/// <summary>
		/// True while BeginEdit runs, so value changes raised by entering edit mode are not treated
		/// as user choices.
		/// </summary>
		private bool startingEditing = false;

		private System.ComponentModel.IContainer components = null;

		/// <summary>
		/// Both delegate types are only used to marshal calls onto the UI thread through Invoke.
		/// </summary>
		private delegate void basicDelegate();
		private delegate void callback();



		public ConfigurationLevel ConfigurationLevel
		{
			get
			{
				return this._configurationLevel;
			}
			set
			{
				this._configurationLevel = value;
			}
		}


		/// <summary>
		/// Only the tab control and PanelRightsGrid take the new style; the other grids keep the
		/// style set in designer code and InitializeRightsGrid.
		/// </summary>
		public EVRALIX.Common.VisualStyle Style
		{
			get
			{
				return this.style;
			}
			set
			{
				this.RightsTabs.Style =
				this.PanelRightsGrid.Style = this.style = value;
			}
		}


		/// <summary>
		/// Assigning the same reference does nothing; any other value clears and rebinds all
		/// controls.
		/// </summary>
		public UserRights InheritedRights
		{
			get
			{
				return this.inheritedRights;
			}
			set
			{
				if (this.inheritedRights == value)
				{
					return;
				}

				this.inheritedRights = value;
				this.BindValues();
			}
		}


		/// <summary>
		/// There is no equality check, so assigning the current configuration again still rebinds.
		/// </summary>
		public WorkbenchConfiguration Configuration
		{
			get
			{
				return configuration;
			}
			set
			{
				// The handler is detached from the old configuration before the swap, so it no
				// longer refills these grids.
				if (this.configuration != null)
				{
					this.configuration.CurrentAppliedRightsChanged -= new EventHandler(configuration_CurrentAppliedRightsChanged);
				}

				this.configuration = value;

				if (this.configuration != null)
				{
					this.configuration.CurrentAppliedRightsChanged += new EventHandler(configuration_CurrentAppliedRightsChanged);
				}

				// Binding touches controls, so a set from a worker thread is marshalled
				// synchronously onto the UI thread.
				if (this.InvokeRequired == true)
				{
					this.Invoke(new basicDelegate(BindConfiguration));
				}
				else
				{
					this.BindConfiguration();
				}
			}
		}
		/// <summary>
		/// A null configuration disables the whole control; BindValues then only clears it.
		/// </summary>
		private void BindConfiguration()
		{
			this.Enabled = this.configuration != null;

			this.BindValues();
		}
		/// <summary>
		/// May be raised on any thread; FillRightsLists marshals itself.
		/// </summary>
		private void configuration_CurrentAppliedRightsChanged(object sender, EventArgs e)
		{
			this.FillRightsLists();
		}


		/// <summary>
		/// Showing or hiding the Project tab and password row happens in InitializeLayout.
		/// </summary>
		public bool IsProjectRights
		{
			get
			{
				return this.isProjectRights;
			}
			set
			{
				if (this.isProjectRights == value)
				{
					return;
				}

				this.isProjectRights = value;
				this.InitializeLayout();
			}
		}
		/// <summary>
		/// Besides the menu items, this flag decides in InitializeLayout whether combos offer
		/// "undefined" and whether column 2 is shown. IsAdminRights writes the same Visible
		/// properties, so whichever flag is set last decides them.
		/// </summary>
		public bool IsDefaultRights
		{
			get
			{
				return this.isDefaultRights;
			}
			set
			{
				this.isDefaultRights = value;

				this.ContextItem_ClearAllRights.Visible =
				this.ContextItem_ClearGroup.Visible =
				this.toolStripSeparator1.Visible = (value == false);

				this.InitializeLayout();
			}
		}
		/// <summary>
		/// When true, the combo column of every grid becomes read-only in SetDropDownItems, so
		/// clicks open no drop-down.
		/// </summary>
		public bool IsAdminRights
		{
			get
			{
				return this.isAdminRights;
			}
			set
			{
				this.isAdminRights = value;

				this.ContextItem_ClearAllRights.Visible =
				this.ContextItem_ClearGroup.Visible =
				this.toolStripSeparator1.Visible = (value == false);

				this.InitializeLayout();
			}
		}
		/// <summary>
		/// When true, InitializeLayout appends the Database tab after all others.
		/// </summary>
		public bool IsDatabaseRights
		{
			get
			{
				return this.isDatabaseRights;
			}
			set
			{
				this.isDatabaseRights = value;

				this.InitializeLayout();
			}
		}



		/// <summary>
		/// The field is written directly, not through the property, so no layout runs before
		/// InitializeComponent has created the controls. Designer code adds all six tabs; OnLoad's
		/// InitializeLayout later removes those the flags exclude.
		/// </summary>
		public EditConfigurationControl()
		{
			this.isProjectRights = true;

			this.editingColumn = 9;

			this.InitializeComponent();

			this.isDefaultRights = false;
		}

		/// <summary>
		/// Layout waits until load so the flags set by the host after construction are applied once
		/// with the real size.
		/// </summary>
		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);

			this.InitializeLayout();
		}
		/// <summary>
		/// Keeps the tab control filling the client area below the password row.
		/// </summary>
		protected override void OnResize(EventArgs e)
		{
			base.OnResize(e);

			this.LayoutControls();
		}

		/// <summary>
		/// Example: with the Project tab hidden and Menus selected, index 0 + 1 = 1 gives Menu.
		/// With no tab selected (index -1) the result is Project either way: -1 falls to default,
		/// and -1 + 1 = 0. The mapping assumes the tabs stay in designer order.
		/// </summary>
		public RightsType GroupRights
		{
			get
			{
				// The case is picked by tab position, counted as if the Project tab were shown.
				// Any index not listed here falls back to Project.
				switch (this.RightsTabs.SelectedIndex + (this.isProjectRights == true ? 0 : 1))
				{
					case 0:
					default:
						return RightsType.Project;

					case 1:
						return RightsType.Menu;

					case 2:
						return RightsType.Toolbar;

					case 3:
						return RightsType.View;

					case 4:
						return RightsType.Panel;

					case 5:
						return RightsType.Database;
				}
			}
		}



		/// <summary>
		/// Only rows are removed; the columns built by InitializeRightsGrid stay.
		/// </summary>
		private void ClearValues()
		{
			this.TextBox_AdminPassword.Text = string.Empty;
			this.Check_DisplayPassword.Checked = false;
			this.TextBox_AdminPassword.PasswordChar = '*';

			this.MenuRightsGrid.Rows.Clear();
			this.ProjectRightsGrid.Rows.Clear();
			this.ToolbarRightsGrid.Rows.Clear();
			this.Grid_ViewRights.Rows.Clear();
			this.PanelRightsGrid.Rows.Clear();
			this.Grid_DatabaseRights.Rows.Clear();
		}

		/// <summary>
		/// settingValues brackets the clear as well, so emptying the password box does not write an
		/// empty password into the configuration.
		/// </summary>
		private void BindValues()
		{
			this.settingValues = true;

			this.ClearValues();

			this.settingValues = false;

			if (this.configuration == null)
			{
				return;
			}

			this.settingValues = true;

			this.TextBox_AdminPassword.Text = this.configuration.AdminPassword;
			this.Check_DisplayPassword.Checked = false;

			this.FillRightsLists();

			this.settingValues = false;
		}

		/// <summary>
		/// EndEdit commits any open combo edit before the selection is cleared; the first cell is
		/// then explicitly unselected when the grid has both rows and columns.
		/// </summary>
		private void DeselectGrid(DataGridView grid)
		{
			grid.EndEdit();
			grid.ClearSelection();

			if (grid.Rows.Count > 0)
			{
				if (grid.Columns.Count > 0)
				{
					grid.Rows[0].Cells[0].Selected = false;
				}
			}
		}
		public void DeselectAllGrids()
		{
			this.DeselectGrid(this.MenuRightsGrid);
			this.DeselectGrid(this.ProjectRightsGrid);
			this.DeselectGrid(this.ToolbarRightsGrid);
			this.DeselectGrid(this.Grid_ViewRights);
			this.DeselectGrid(this.PanelRightsGrid);
			this.DeselectGrid(this.Grid_DatabaseRights);
		}

		/// <summary>
		/// Returns when the grid has fewer than three columns, as happens when BeginInit was
		/// skipped at design time. The Contains checks keep repeated calls from adding or removing
		/// "undefined" more than once.
		/// </summary>
		private void SetDropDownItems(DataGridView grid, bool defaultItems)
		{
			if (grid.Columns.Count < 3)
			{
				return;
			}

			// Default rights hide column 2, the applied value, and drop "undefined" from the
			// choices; otherwise "undefined" is inserted at the top of the list.
			grid.Columns[2].Visible = (defaultItems == false);

			// Column 1 is the combo column built by InitializeRightsGrid.
			DataGridViewComboBoxColumn column = grid.Columns[1] as DataGridViewComboBoxColumn;

			column.ReadOnly = this.isAdminRights;

			if (defaultItems == true)
			{
				if (column.Items.Contains("undefined"))
				{
					column.Items.Remove("undefined");
				}
				return;
			}

			if (!column.Items.Contains("undefined"))
			{
				column.Items.Insert(0, "undefined");
			}
		}

		/// <summary>
		/// Marshals itself onto the UI thread because it is reached from property setters and from
		/// FillRightsLists.
		/// </summary>
		private void InitializeLayout()
		{
			if (this.InvokeRequired == true)
			{
				this.Invoke(new callback(InitializeLayout));
				return;
			}

			this.SuspendLayout();

			this.TextBox_AdminPassword.Visible =
			this.Label_UserLabel.Visible =
			this.Check_DisplayPassword.Visible = this.IsProjectRights;

			if (this.isProjectRights == true)
			{
				// Contains checks keep the tab from being added twice; Project always goes first
				// and Database always last, matching the index offset in GroupRights.
				if (this.RightsTabs.Tabs.Contains(this.Tabpage_Project) == false)
				{
					this.RightsTabs.Tabs.Insert(0, this.Tabpage_Project);
				}
			}
			else
			{
				if (this.RightsTabs.Tabs.Contains(this.Tabpage_Project) == true)
				{
					this.RightsTabs.Tabs.Remove(this.Tabpage_Project);
				}
			}
			if (this.isDatabaseRights == true)
			{
				if (this.RightsTabs.Tabs.Contains(this.Tabpage_Database) == false)
				{
					this.RightsTabs.Tabs.Insert(this.RightsTabs.Tabs.Count, this.Tabpage_Database);
				}
			}
			else
			{
				if (this.RightsTabs.Tabs.Contains(this.Tabpage_Database) == true)
				{
					this.RightsTabs.Tabs.Remove(this.Tabpage_Database);
				}
			}

			this.SetDropDownItems(this.MenuRightsGrid, this.isDefaultRights);
			this.SetDropDownItems(this.ProjectRightsGrid, this.isDefaultRights);
			this.SetDropDownItems(this.ToolbarRightsGrid, this.isDefaultRights);
			this.SetDropDownItems(this.Grid_ViewRights, this.isDefaultRights);
			this.SetDropDownItems(this.PanelRightsGrid, this.isDefaultRights);
			this.SetDropDownItems(this.Grid_DatabaseRights, this.isDefaultRights);

			// Lays the password row out left to right with 6-pixel gaps and centres label and
			// checkbox on the text box. Example: text box height 20 and label height 13 give label
			// top 6 + (7 / 2) = 9.
			this.Label_UserLabel.Left = 6;
			this.TextBox_AdminPassword.Left = this.Label_UserLabel.Right + 6;
			this.Check_DisplayPassword.Left = this.TextBox_AdminPassword.Right + 6;
			this.TextBox_AdminPassword.Top = 6;
			this.Label_UserLabel.Top = this.TextBox_AdminPassword.Top + ((this.TextBox_AdminPassword.Height - this.Label_UserLabel.Height) / 2);
			this.Check_DisplayPassword.Top = this.TextBox_AdminPassword.Top + ((this.TextBox_AdminPassword.Height - this.Check_DisplayPassword.Height) / 2);

			// Tabs sit 6 pixels below the password row, or at the top when that row is hidden.
			if (this.IsProjectRights == true)
			{
				this.RightsTabs.Location = new Point(0, this.TextBox_AdminPassword.Bottom + 6);
			}
			else
			{
				this.RightsTabs.Location = new Point(0, 0);
			}

			this.ResumeLayout(false);

			this.LayoutControls();
		}
		/// <summary>
		/// Height is what remains below the tabs' top edge; for example client height 172 with tabs
		/// at 32 gives 140.
		/// </summary>
		private void LayoutControls()
		{
			this.SuspendLayout();

			this.RightsTabs.Width = this.ClientSize.Width;
			this.RightsTabs.Height = this.ClientSize.Height - this.RightsTabs.Top;

			this.ResumeLayout(true);
		}

		/// <summary>
		/// Builds the three columns every rights grid relies on: 0 is the read-only name (fill
		/// weight 250 against the default 100, so about 2.5 times as wide), 1 is the user's own
		/// setting as a combo, and 2 is the read-only applied value.
		/// </summary>
		private void InitializeRightsGrid(EVRALIX.Controls.StyledGrid grid)
		{
			grid.Style = EVRALIX.Common.VisualStyle.Default;

			grid.AllowUserToAddRows = false;
			grid.AllowUserToDeleteRows = false;
			grid.RowHeadersVisible = false;

			// Combo cells whose value is not in the item list raise ArgumentException;
			// grid_DataError cancels those.
			grid.DataError += new System.Windows.Forms.DataGridViewDataErrorEventHandler(grid_DataError);

			grid.KeyDown += new System.Windows.Forms.KeyEventHandler(grid_KeyDown);

			this.rowStyle = new System.Windows.Forms.DataGridViewCellStyle();
			this.rowStyle.WrapMode = DataGridViewTriState.False;
			this.rowStyle.Alignment = DataGridViewContentAlignment.MiddleLeft;
			this.rowStyle.SelectionBackColor = EVRALIX.Controls.StyledGrid.GetColor(EVRALIX.Common.VisualStyle.Default, EVRALIX.Controls.OfficeStyle.Silver);
			this.rowStyle.SelectionForeColor = Color.Black;
			this.rowStyle.BackColor = Color.White;
			this.rowStyle.ForeColor = Color.Black;

			this.readOnlyRowStyle = new DataGridViewCellStyle();
			this.readOnlyRowStyle.WrapMode = DataGridViewTriState.False;
			this.readOnlyRowStyle.Alignment = DataGridViewContentAlignment.MiddleLeft;
			this.readOnlyRowStyle.SelectionBackColor = Color.WhiteSmoke;
			this.readOnlyRowStyle.SelectionForeColor = Color.Black;
			this.readOnlyRowStyle.BackColor = Color.FromArgb(245, 245, 245);
			this.readOnlyRowStyle.ForeColor = Color.Black;

			DataGridViewTextBoxColumn column0 = new DataGridViewTextBoxColumn();
			column0.Name = "Column0";
			column0.FillWeight = 250;
			column0.DefaultCellStyle = this.readOnlyRowStyle;
			column0.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
			column0.ReadOnly = true;

			DataGridViewComboBoxColumn column1 = new DataGridViewComboBoxColumn();
			column1.Name = "Column1";
			// The combo's values are strings, so FillRightsLists writes "null" or bool.ToString()
			// and Grid_CellValueChanged compares against the same text.
			column1.Items.Add("null");
			column1.Items.Add("False");
			column1.Items.Add("True");
			column1.DefaultCellStyle = this.rowStyle;
			column1.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;

			DataGridViewTextBoxColumn column2 = new DataGridViewTextBoxColumn();
			column2.Name = "Column2";
			column2.DefaultCellStyle = this.readOnlyRowStyle;
			column2.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
			column2.ReadOnly = true;

			grid.Columns.AddRange(new DataGridViewColumn[] { column0, column1, column2 });
		}
		/// <summary>
		/// Only reacts on the combo column at a real row.
		/// </summary>
		private void grid_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			DataGridView grid = sender as DataGridView;

			if (grid.CurrentCell == null)
			{
				return;
			}

			if (grid.CurrentCell.ColumnIndex != 1)
			{
				return;
			}

			if (grid.CurrentCell.RowIndex < 0)
			{
				return;
			}

			if (e.KeyCode == Keys.Back && e.Handled == true)
			{
				this.savedValue = grid.CurrentCell.Value;
				return;
			}

			if (e.KeyValue == 8 && e.Handled == true)
			{
				grid.CurrentCell.Value = this.savedValue;
			}
		}
		/// <summary>
		/// Only ArgumentException is cancelled; any other data error goes to the grid's default
		/// handling.
		/// </summary>
		private void grid_DataError(object sender, DataGridViewDataErrorEventArgs e)
		{
			if (e.Exception is ArgumentException)
			{
				e.Cancel = true;
			}
		}

		/// <summary>
		/// The columns are built here rather than in designer code; at design time this returns,
		/// leaving the grids column-less so SetDropDownItems and FillRightsLists skip them.
		/// </summary>
		public void BeginInit()
		{
			if (this.DesignMode == true)
			{
				return;
			}

			this.InitializeRightsGrid(this.ProjectRightsGrid);
			this.InitializeRightsGrid(this.MenuRightsGrid);
			this.InitializeRightsGrid(this.ToolbarRightsGrid);
			this.InitializeRightsGrid(this.Grid_ViewRights);
			this.InitializeRightsGrid(this.PanelRightsGrid);
			this.InitializeRightsGrid(this.Grid_DatabaseRights);
		}
		/// <summary>
		/// Has no body; all setup is done in BeginInit.
		/// </summary>
		public void EndInit()
		{
		}

		/// <summary>
		/// Writes only on a real change, and never during BindValues.
		/// </summary>
		private void TextBox_AdminPassword_TextChanged(object sender, EventArgs e)
		{
			if (this.settingValues == true || this.configuration == null)
			{
				return;
			}

			if (this.configuration.AdminPassword != this.TextBox_AdminPassword.Text)
			{
				this.configuration.AdminPassword = this.TextBox_AdminPassword.Text;
			}
		}
		/// <summary>
		/// '\0' shows the text plainly; '*' masks it again.
		/// </summary>
		private void Check_DisplayPassword_CheckedChanged(object sender, EventArgs e)
		{
			if (this.Check_DisplayPassword.Checked == true)
			{
				if (this.TextBox_AdminPassword.PasswordChar == '*')
				{
					this.TextBox_AdminPassword.PasswordChar = '\0';
				}
				return;
			}

			if (this.TextBox_AdminPassword.PasswordChar != '*')
			{
				this.TextBox_AdminPassword.PasswordChar = '*';
			}
		}



		/// <summary>
		/// Rebuilds all six grids from the configuration's applied rights. Steps run in this order:
		/// guards, marshal, fillingList on, InitializeLayout (so tabs and combo items match the
		/// flags before rows exist), clear rows, column check, recompute applied rights, add rows,
		/// sort.
		/// </summary>
		private void FillRightsLists()
		{
			// Skips a refill requested while a cell edit is being written or while a fill is
			// already running.
			if (this.valueChanging == true || this.fillingList == true)
			{
				return;
			}

			if (this.InvokeRequired == true)
			{
				this.Invoke(new callback(FillRightsLists));
				return;
			}

			this.fillingList = true;

			this.InitializeLayout();

			this.ProjectRightsGrid.Rows.Clear();
			this.MenuRightsGrid.Rows.Clear();
			this.ToolbarRightsGrid.Rows.Clear();
			this.Grid_ViewRights.Rows.Clear();
			this.PanelRightsGrid.Rows.Clear();
			this.Grid_DatabaseRights.Rows.Clear();

			if (this.ProjectRightsGrid.Columns.Count < 3 ||
				this.MenuRightsGrid.Columns.Count < 3 ||
				this.ToolbarRightsGrid.Columns.Count < 3 ||
				this.Grid_ViewRights.Columns.Count < 3 ||
				this.PanelRightsGrid.Columns.Count < 3 ||
				this.Grid_DatabaseRights.Columns.Count < 3)
			{
				// fillingList must be reset before this early return, or every later fill and cell
				// edit would be ignored.
				this.fillingList = false;
				return;
			}

			// if the CurrentUser is not set then set it to DefaultUser
			if (this.configuration.CurrentUser == null)
			{
				this.configuration.CurrentUser = this.configuration.DefaultUser;
			}

			// Applied rights are recomputed before reading CurrentUserAppliedRights, so the rows
			// reflect the current user's latest entries.
			this.configuration.DetermineAppliedRights(false);

			// iterate through the rights adding anything appropriate to the lists
			UserRights appliedRights = this.configuration.CurrentUserAppliedRights;
			// The user's own entries decide column 1; the applied entries decide which rows exist
			// and column 2.
			UserRights userRights = this.configuration.CurrentUser;

			DataGridViewRow row = null;

			foreach (SecurityRight securityRight in appliedRights.Rights)
			{
				switch (securityRight.SecurityType)
				{
					// Resets row so a right of another type is not written into the row added on
					// an earlier pass.
					default:
						row = null;
						break;

					case RightsType.Project:
					{
						// Filter, traced case by case: when flag two is set, the right shows only
						// if IsWorkbench5Enabled passes; otherwise, when flag zero is set, only if
						// IsWorkbench4Enabled passes; with neither flag set every right shows. The
						// Toolbar, View and Database cases follow the same rule with their own
						// checks.
						ProjectRights projectRight = (ProjectRights)securityRight.RightID;

						if (ConfigurationLevelClass.HasFlagZero(this._configurationLevel) == true && ProjectRightsClass.IsWorkbench4Enabled(projectRight) != true)
						{
							if (ConfigurationLevelClass.HasFlagTwo(this._configurationLevel) != true)
							{
								continue;
							}
							if (ProjectRightsClass.IsWorkbench5Enabled(projectRight) != true)
							{
								continue;
							}
						}
						else if (ConfigurationLevelClass.HasFlagTwo(this._configurationLevel) == true)
						{
							if (ProjectRightsClass.IsWorkbench5Enabled(projectRight) != true)
							{
								continue;
							}
						}

						int index = this.ProjectRightsGrid.Rows.Add();
						row = this.ProjectRightsGrid.Rows[index];
						break;
					}

					case RightsType.Menu:
					{
						// Menu and Panel rights are never filtered by level.
						int index = this.MenuRightsGrid.Rows.Add();
						row = this.MenuRightsGrid.Rows[index];
						break;
					}

					case RightsType.Toolbar:
					{
						ToolbarRights toolbarRight = (ToolbarRights)securityRight.RightID;

						if (ConfigurationLevelClass.HasFlagZero(this._configurationLevel) == true && ToolbarRightsClass.ToolbarAllowedInWorkbench4(toolbarRight) != true)
						{
							if (ConfigurationLevelClass.HasFlagTwo(this._configurationLevel) != true)
							{
								continue;
							}
							if (ToolbarRightsClass.ToolbarAllowedInWorkbench5(toolbarRight) != true)
							{
								continue;
							}
						}
						else if (ConfigurationLevelClass.HasFlagTwo(this._configurationLevel) == true)
						{
							if (ToolbarRightsClass.ToolbarAllowedInWorkbench5(toolbarRight) != true)
							{
								continue;
							}
						}

						int index = this.ToolbarRightsGrid.Rows.Add();
						row = this.ToolbarRightsGrid.Rows[index];
						break;
					}

					case RightsType.View:
					{
						ViewRights viewRight = (ViewRights)securityRight.RightID;

						if (ConfigurationLevelClass.HasFlagZero(this._configurationLevel) == true && ViewRightsClass.ViewAllowedInWorkbench4(viewRight) != true)
						{
							if (ConfigurationLevelClass.HasFlagTwo(this._configurationLevel) != true)
							{
								continue;
							}
							if (ViewRightsClass.ViewAllowedInWorkbench5(viewRight) != true)
							{
								continue;
							}
						}
						else if (ConfigurationLevelClass.HasFlagTwo(this._configurationLevel) == true)
						{
							if (ViewRightsClass.ViewAllowedInWorkbench5(viewRight) != true)
							{
								continue;
							}
						}

						int index = this.Grid_ViewRights.Rows.Add();
						row = this.Grid_ViewRights.Rows[index];
						break;
					}

					case RightsType.Panel:
					{
						int index = this.PanelRightsGrid.Rows.Add();
						row = this.PanelRightsGrid.Rows[index];
						break;
					}

					case RightsType.Database:
					{
						DatabaseRights databaseRight = (DatabaseRights)securityRight.RightID;

						if (ConfigurationLevelClass.HasFlagZero(this._configurationLevel) == true && DatabaseRightsClass.IsWorkbench4Enabled(databaseRight) != true)
						{
							if (ConfigurationLevelClass.HasFlagTwo(this._configurationLevel) != true)
							{
								continue;
							}
							if (DatabaseRightsClass.IsWorkbench5Enabled(databaseRight) != true)
							{
								continue;
							}
						}
						else if (ConfigurationLevelClass.HasFlagTwo(this._configurationLevel) == true)
						{
							if (DatabaseRightsClass.IsWorkbench5Enabled(databaseRight) != true)
							{
								continue;
							}
						}

						int index = this.Grid_DatabaseRights.Rows.Add();
						row = this.Grid_DatabaseRights.Rows[index];
						break;
					}
				}

				if (row != null)
				{
					// Tag keeps the applied right for Grid_CellValueChanged. Column 1 shows "null"
					// when the user has no entry of their own for this ID, else "True" or "False";
					// these writes happen while fillingList is true, so they are not taken as
					// edits.
					SecurityRight userRight = userRights.Rights.GetSecurityRightfromRightsID(securityRight.RightID);

					row.Tag = securityRight;
					row.Cells[0].Value = securityRight.DisplayValue;

					if (userRight == null)
					{
						row.Cells[1].Value = "null";
					}
					else
					{
						row.Cells[1].Value = userRight.Allowed.ToString();
					}

					row.Cells[2].Value = securityRight.Allowed.ToString();
				}
			}

			// Sorts by the name in column 0 with culture-sensitive string comparison; rows with no
			// name go last.
			RowComparer comparer = new RowComparer();

			this.ProjectRightsGrid.Sort(comparer);
			this.MenuRightsGrid.Sort(comparer);
			this.ToolbarRightsGrid.Sort(comparer);
			this.Grid_ViewRights.Sort(comparer);
			this.PanelRightsGrid.Sort(comparer);
			this.Grid_DatabaseRights.Sort(comparer);

			this.fillingList = false;
		}

		/// <summary>
		/// Applies a choice in column 1 to both the row's applied right and the current user's own
		/// entries, then shows the new applied value in column 2.
		/// </summary>
		private void Grid_CellValueChanged(object sender, DataGridViewCellEventArgs e)
		{
			if (this.startingEditing == true || this.fillingList == true)
			{
				return;
			}

			if (e.RowIndex < 0)
			{
				return;
			}

			if (e.ColumnIndex != 1)
			{
				return;
			}

			DataGridView grid = sender as DataGridView;
			DataGridViewRow row = grid.Rows[e.RowIndex];
			SecurityRight right = row.Tag as SecurityRight;

			if (right == null)
			{
				return;
			}

			// "null" and "undefined" both mean the user has no entry of their own.
			string displayValue = row.Cells[1].Value.ToString();
			this.valueChanging = true;

			if (displayValue == "null" || displayValue == "undefined")
			{
				// The user's entry is removed and the applied right falls back to the
				// configuration's inherited value. If inherited rights exist but lack this ID, the
				// applied value is left as it was; with no inherited rights at all, the default
				// from FromRightId is used.
				SecurityRight userRight = this.configuration.CurrentUser.Rights.GetSecurityRightfromRightsID(right.RightID);

				if (userRight != null)
				{
					this.configuration.CurrentUser.Rights.RemoveSecurityRight(userRight, true);
				}

				if (this.configuration.InheritedRights != null)
				{
					SecurityRight inheritedRight = this.configuration.InheritedRights.Rights.GetSecurityRightfromRightsID(right.RightID);

					if (inheritedRight != null)
					{
						right.SetValue(inheritedRight.Allowed, false, false, true);
					}
				}
				else
				{
					right.SetValue(SecurityRight.FromRightId(right.RightID).Allowed, false, false, true);
				}
			}
			else
			{
				// Any text other than "True" counts as false. Example: choosing "False" for a
				// right the user has no entry for sets the applied right to false, adds a new user
				// entry with false, and column 2 then shows "False".
				bool allowed = (displayValue.CompareTo("True") == 0);

				SecurityRight userRight = this.configuration.CurrentUser.Rights.GetSecurityRightfromRightsID(right.RightID);

				right.SetValue(allowed, false, false, false);

				if (userRight == null)
				{
					userRight = new SecurityRight(right.RightID, allowed);
					this.Configuration.CurrentUser.Rights.AddSecurityRight(userRight, true, true, true);
				}
				else
				{
					userRight.SetValue(right.Allowed, false, false, false);
				}
			}

			(row.Cells[2] as DataGridViewTextBoxCell).Value = right.Allowed.ToString();

			this.valueChanging = false;
		}
		/// <summary>
		/// Has no body; wired to the Project, Menu and Toolbar grids, while editing starts in
		/// Grid_ProjectRights_CellMouseClick.
		/// </summary>
		private void Grid_CellClick(object sender, DataGridViewCellEventArgs e)
		{
		}

		/// <summary>
		/// Detaches itself so each opening of a drop-down leaves exactly one handler on the editing
		/// control, which the grid reuses between edits.
		/// </summary>
		private void control_DropDownClosed(object sender, EventArgs e)
		{
			(sender as DataGridViewComboBoxEditingControl).DropDownClosed -= new EventHandler(control_DropDownClosed);

			if (this.editingGrid != null)
			{
				if (this.editingGrid.EditingControl != null && this.editingGrid.CurrentCell != null)
				{
					// Copying the editing control's text into the cell and ending the edit commits
					// the choice as soon as the list closes, raising Grid_CellValueChanged.
					this.editingGrid.CurrentCell.Value = this.editingGrid.EditingControl.Text;
				}
				this.editingGrid.EndEdit();
				this.editingGrid = null;
			}
		}
		/// <summary>
		/// Wired to all six grids; opens the combo's list on a single click in column 1 instead of
		/// waiting for a second click.
		/// </summary>
		private void Grid_ProjectRights_CellMouseClick(object sender, DataGridViewCellMouseEventArgs e)
		{
			if (e.RowIndex < 0)
			{
				return;
			}

			if (e.ColumnIndex != 1)
			{
				return;
			}

			this.editingRow = e.RowIndex;
			this.editingColumn = e.ColumnIndex;

			this.editingGrid = sender as DataGridView;
			this.editingGrid.Focus();

			this.startingEditing = true;

			this.editingGrid.BeginEdit(false);

			DataGridViewComboBoxEditingControl control = this.editingGrid.EditingControl as DataGridViewComboBoxEditingControl;
			// EditingControl is null when no edit began, for example when IsAdminRights made the
			// combo column read-only; startingEditing must still be reset.
			if (control == null)
			{
				this.startingEditing = false;
				return;
			}

			// DropDownList stops typing free text, so only listed values reach the cell.
			control.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			control.DropDownClosed += new EventHandler(control_DropDownClosed);
			control.Focus();
			control.DroppedDown = true;

			this.startingEditing = false;
		}

		private void control_SelectedValueChanged(object sender, EventArgs e)
		{

		}



		/// <summary>
		/// Works on the group of the selected tab. In default mode CurrentUser is pointed at
		/// DefaultUser before recomputing, and the grids are then refilled directly.
		/// </summary>
		public void SetGroupTrue()
		{
			if (this.configuration == null)
			{
				return;
			}

			this.SetRightsForGroupTo(this.GroupRights, true);

			if (this.isDefaultRights == true)
			{
				this.configuration.CurrentUser = this.configuration.DefaultUser;
			}

			this.configuration.DetermineAppliedRights(true);

			this.FillRightsLists();
		}

		/// <summary>
		/// Unlike SetGroupTrue, this does not call FillRightsLists itself; the grids update through
		/// configuration_CurrentAppliedRightsChanged only if RefreshAppliedRights raises that
		/// event.
		/// </summary>
		public void SetGroupFalse()
		{
			if (this.configuration == null)
			{
				return;
			}

			this.SetRightsForGroupTo(this.GroupRights, false);

			if (this.isDefaultRights == true)
			{
				this.configuration.CurrentUser = this.configuration.DefaultUser;
			}

			this.configuration.RefreshAppliedRights();
		}

		/// <summary>
		/// Sets every rights type, including Database while its tab is hidden.
		/// </summary>
		public void SetAllTrue()
		{
			if (this.configuration == null)
			{
				return;
			}

			this.SetRightsForGroupTo(RightsType.Project, true);
			this.SetRightsForGroupTo(RightsType.Menu, true);
			this.SetRightsForGroupTo(RightsType.Toolbar, true);
			this.SetRightsForGroupTo(RightsType.View, true);
			this.SetRightsForGroupTo(RightsType.Panel, true);
			this.SetRightsForGroupTo(RightsType.Database, true);

			if (this.isDefaultRights == true)
			{
				this.configuration.CurrentUser = this.configuration.DefaultUser;
			}

			this.configuration.RefreshAppliedRights();
		}
		public void SetAllFalse()
		{
			if (this.configuration == null)
			{
				return;
			}

			this.SetRightsForGroupTo(RightsType.Project, false);
			this.SetRightsForGroupTo(RightsType.Menu, false);
			this.SetRightsForGroupTo(RightsType.Toolbar, false);
			this.SetRightsForGroupTo(RightsType.View, false);
			this.SetRightsForGroupTo(RightsType.Panel, false);
			this.SetRightsForGroupTo(RightsType.Database, false);

			if (this.isDefaultRights == true)
			{
				this.configuration.CurrentUser = this.configuration.DefaultUser;
			}

			this.configuration.RefreshAppliedRights();
		}

		/// <summary>
		/// Default mode writes into DefaultUser, otherwise into CurrentUser. One entry per enum
		/// value is added, cast to the ushort right ID, so rights that FillRightsLists filters out
		/// by level are set as well.
		/// </summary>
		private void SetRightsForGroupTo(RightsType rightsType, bool allowed)
		{
			if (this.configuration == null)
			{
				return;
			}

			UserRights userRights;

			if (this.isDefaultRights == true)
			{
				userRights = this.configuration.DefaultUser;
			}
			else
			{
				userRights = this.configuration.CurrentUser;
			}

			switch (rightsType)
			{
				case RightsType.Project:
				{
					foreach (ProjectRights projectRight in Enum.GetValues(typeof(ProjectRights)))
					{
						userRights.Rights.AddSecurityRight(new SecurityRight((ushort)projectRight, allowed), false, true, true);
					}
					break;
				}

				case RightsType.Menu:
				{
					foreach (MenuRights menuRight in Enum.GetValues(typeof(MenuRights)))
					{
						userRights.Rights.AddSecurityRight(new SecurityRight((ushort)menuRight, allowed), false, true, true);
					}
					break;
				}

				case RightsType.Toolbar:
				{
					foreach (ToolbarRights toolbarRight in Enum.GetValues(typeof(ToolbarRights)))
					{
						userRights.Rights.AddSecurityRight(new SecurityRight((ushort)toolbarRight, allowed), false, true, true);
					}
					break;
				}

				case RightsType.View:
				{
					foreach (ViewRights viewRight in Enum.GetValues(typeof(ViewRights)))
					{
						userRights.Rights.AddSecurityRight(new SecurityRight((ushort)viewRight, allowed), false, true, true);
					}
					break;
				}

				case RightsType.Panel:
				{
					foreach (PanelRights panelRight in Enum.GetValues(typeof(PanelRights)))
					{
						userRights.Rights.AddSecurityRight(new SecurityRight((ushort)panelRight, allowed), false, true, true);
					}
					break;
				}

				case RightsType.Database:
				{
					foreach (DatabaseRights databaseRight in Enum.GetValues(typeof(DatabaseRights)))
					{
						userRights.Rights.AddSecurityRight(new SecurityRight((ushort)databaseRight, allowed), false, true, true);
					}
					break;
				}
			}

			userRights.Rights.DetermineAppliedRights(true);
		}

		/// <summary>
		/// Removes only the current user's own entries of the selected group, so those rows fall
		/// back to their inherited or default values.
		/// </summary>
		public void ClearGroup()
		{
			if (this.configuration == null)
			{
				return;
			}

			RightsType rightsType = this.GroupRights;

			UserRights userRights = this.configuration.CurrentUser;

			// Walks backwards so a removal does not shift the next entry still to be checked; for
			// example, matches at 2 and 3 are removed as 3, then 2.
			for (int index = userRights.Rights.Count - 1; index >= 0; index--)
			{
				if (userRights.Rights[index].SecurityType == rightsType)
				{
					userRights.Rights.RemoveSecurityRight(index);
				}
			}
			userRights.Rights.DetermineAppliedRights(true);

			if (this.isDefaultRights == true)
			{
				this.configuration.CurrentUser = this.configuration.DefaultUser;
			}

			this.configuration.RefreshAppliedRights();
		}

		/// <summary>
		/// The current user's entries are cleared first; in default mode CurrentUser is then
		/// pointed at DefaultUser, and whichever one ends up current has its applied rights
		/// recomputed.
		/// </summary>
		public void ClearAllRights()
		{
			if (this.configuration == null)
			{
				return;
			}

			UserRights userRights = this.configuration.CurrentUser;

			userRights.Rights.Clear();

			if (this.isDefaultRights == true)
			{
				this.configuration.CurrentUser = userRights = this.configuration.DefaultUser;
			}
			else
			{
				userRights = this.configuration.CurrentUser;
			}

			userRights.Rights.DetermineAppliedRights(true);

			this.configuration.RefreshAppliedRights();
		}

		/// <summary>
		/// Orders rows by the text in column 0; a null cell value sorts after any non-null one, and
		/// two nulls or non-row objects count as equal.
		/// </summary>
		private class RowComparer : IComparer
		{
			public int Compare(object a, object b)
			{
				DataGridViewRow x = a as DataGridViewRow;
				DataGridViewRow y = b as DataGridViewRow;

				if (x == null || y == null)
				{
					return 0;
				}

				object member1 = x.Cells[0].Value;
				object member2 = y.Cells[0].Value;

				if (member1 == null && member2 == null)
				{
					return 0;
				}

				if (member1 == null)
				{
					return 1;
				}

				if (member2 == null)
				{
					return -1;
				}

				return Comparer<string>.Default.Compare(member1.ToString(), member2.ToString());
			}
		}

		/// <summary>
		/// The six context-menu handlers forward to the public group and all-rights methods; the
		/// menu is attached to the tab control and to the Project, Menu, View and Panel grids.
		/// </summary>
		private void ContextItem_ClearGroup_Click(object sender, EventArgs e)
		{
			this.ClearGroup();
		}
		private void ContextItem_ClearAllRights_Click(object sender, EventArgs e)
		{
			this.ClearAllRights();
		}
		private void ContextItem_SetGroupTrue_Click(object sender, EventArgs e)
		{
			this.SetGroupTrue();
		}
		private void ContextItem_SetAllTrue_Click(object sender, EventArgs e)
		{
			this.SetAllTrue();
		}
		private void ContextItem_SetGroupFalse_Click(object sender, EventArgs e)
		{
			this.SetGroupFalse();
		}
		private void ContextItem_SetAllFalse_Click(object sender, EventArgs e)
		{
			this.SetAllFalse();
		}



		/// <summary>
		/// components holds the context menu created in designer code; base.Dispose disposes the
		/// child controls.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Component Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.Label_UserLabel = new System.Windows.Forms.Label();
			this.node1 = new EVRALIX.Controls.Node();
			this.RightsTabs = new EVRALIX.Controls.TabControl();
			this.contextMenuStrip1 = new System.Windows.Forms.ContextMenuStrip(this.components);
			this.ContextItem_ClearGroup = new System.Windows.Forms.ToolStripMenuItem();
			this.ContextItem_ClearAllRights = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
			this.ContextItem_SetGroupTrue = new System.Windows.Forms.ToolStripMenuItem();
			this.ContextItem_SetAllTrue = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
			this.ContextItem_SetGroupFalse = new System.Windows.Forms.ToolStripMenuItem();
			this.ContextItem_SetAllFalse = new System.Windows.Forms.ToolStripMenuItem();
			this.Tabpage_Project = new EVRALIX.Controls.TabPage();
			this.ProjectRightsGrid = new EVRALIX.Controls.StyledGrid();
			this.Tabpage_Menus = new EVRALIX.Controls.TabPage();
			this.MenuRightsGrid = new EVRALIX.Controls.StyledGrid();
			this.Tabpage_Toolbars = new EVRALIX.Controls.TabPage();
			this.ToolbarRightsGrid = new EVRALIX.Controls.StyledGrid();
			this.Tabpage_Views = new EVRALIX.Controls.TabPage();
			this.Grid_ViewRights = new EVRALIX.Controls.StyledGrid();
			this.Tabpage_Panels = new EVRALIX.Controls.TabPage();
			this.PanelRightsGrid = new EVRALIX.Controls.StyledGrid();
			this.Tabpage_Database = new EVRALIX.Controls.TabPage();
			this.Grid_DatabaseRights = new EVRALIX.Controls.StyledGrid();
			this.TextBox_AdminPassword = new System.Windows.Forms.TextBox();
			this.Check_DisplayPassword = new System.Windows.Forms.CheckBox();
			this.RightsTabs.SuspendLayout();
			this.contextMenuStrip1.SuspendLayout();
			this.Tabpage_Project.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.ProjectRightsGrid)).BeginInit();
			this.Tabpage_Menus.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.MenuRightsGrid)).BeginInit();
			this.Tabpage_Toolbars.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.ToolbarRightsGrid)).BeginInit();
			this.Tabpage_Views.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.Grid_ViewRights)).BeginInit();
			this.Tabpage_Panels.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.PanelRightsGrid)).BeginInit();
			this.Tabpage_Database.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.Grid_DatabaseRights)).BeginInit();
			this.SuspendLayout();
			// 
			// Label_UserLabel
			// 
			this.Label_UserLabel.AutoSize = true;
			this.Label_UserLabel.Location = new System.Drawing.Point(8, 6);
			this.Label_UserLabel.Name = "Label_UserLabel";
			this.Label_UserLabel.Size = new System.Drawing.Size(411, 13);
			this.Label_UserLabel.TabIndex = 1;
			this.Label_UserLabel.Text = "If changing project rights, enter the administrator password to override this act" +
    "ion:";
			// 
			// node1
			// 
			this.node1.AutoSave = false;
			// 
			// RightsTabs
			// 
			this.RightsTabs.ContextMenuStrip = this.contextMenuStrip1;
			this.RightsTabs.Location = new System.Drawing.Point(3, 82);
			this.RightsTabs.Multiline = false;
			this.RightsTabs.Name = "RightsTabs";
			this.RightsTabs.SelectedIndex = 0;
			this.RightsTabs.ShowClose = false;
			this.RightsTabs.Size = new System.Drawing.Size(368, 177);
			this.RightsTabs.TabIndex = 3;
			this.RightsTabs.Tabs.AddRange(new EVRALIX.Controls.TabPage[] {
            this.Tabpage_Project,
            this.Tabpage_Menus,
            this.Tabpage_Toolbars,
            this.Tabpage_Views,
            this.Tabpage_Panels,
            this.Tabpage_Database});
			// 
			// contextMenuStrip1
			// 
			this.contextMenuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.ContextItem_ClearGroup,
            this.ContextItem_ClearAllRights,
            this.toolStripSeparator1,
            this.ContextItem_SetGroupTrue,
            this.ContextItem_SetAllTrue,
            this.toolStripSeparator2,
            this.ContextItem_SetGroupFalse,
            this.ContextItem_SetAllFalse});
			this.contextMenuStrip1.Name = "ClearAllContextMenu";
			this.contextMenuStrip1.Size = new System.Drawing.Size(157, 369);
			// 
			// ContextItem_ClearGroup
			// 
			this.ContextItem_ClearGroup.Name = "ContextItem_ClearGroup";
			this.ContextItem_ClearGroup.Size = new System.Drawing.Size(156, 36);
			this.ContextItem_ClearGroup.Text = "Clear all in group";
			this.ContextItem_ClearGroup.Click += new System.EventHandler(this.ContextItem_ClearGroup_Click);
			// 
			// ContextItem_ClearAllRights
			// 
			this.ContextItem_ClearAllRights.Name = "ContextItem_ClearAllRights";
			this.ContextItem_ClearAllRights.Size = new System.Drawing.Size(156, 36);
			this.ContextItem_ClearAllRights.Text = "Clear all rights";
			this.ContextItem_ClearAllRights.Click += new System.EventHandler(this.ContextItem_ClearAllRights_Click);
			// 
			// toolStripSeparator1
			// 
			this.toolStripSeparator1.Name = "toolStripSeparator1";
			this.toolStripSeparator1.Size = new System.Drawing.Size(153, 6);
			// 
			// ContextItem_SetGroupTrue
			// 
			this.ContextItem_SetGroupTrue.Name = "ContextItem_SetGroupTrue";
			this.ContextItem_SetGroupTrue.Size = new System.Drawing.Size(156, 36);
			this.ContextItem_SetGroupTrue.Text = "Set group True";
			this.ContextItem_SetGroupTrue.Click += new System.EventHandler(this.ContextItem_SetGroupTrue_Click);
			// 
			// ContextItem_SetAllTrue
			// 
			this.ContextItem_SetAllTrue.Name = "ContextItem_SetAllTrue";
			this.ContextItem_SetAllTrue.Size = new System.Drawing.Size(156, 36);
			this.ContextItem_SetAllTrue.Text = "Set all True";
			this.ContextItem_SetAllTrue.Click += new System.EventHandler(this.ContextItem_SetAllTrue_Click);
			// 
			// toolStripSeparator2
			// 
			this.toolStripSeparator2.Name = "toolStripSeparator2";
			this.toolStripSeparator2.Size = new System.Drawing.Size(153, 6);
			// 
			// ContextItem_SetGroupFalse
			// 
			this.ContextItem_SetGroupFalse.Name = "ContextItem_SetGroupFalse";
			this.ContextItem_SetGroupFalse.Size = new System.Drawing.Size(156, 36);
			this.ContextItem_SetGroupFalse.Text = "Set Group False";
			this.ContextItem_SetGroupFalse.Click += new System.EventHandler(this.ContextItem_SetGroupFalse_Click);
			// 
			// ContextItem_SetAllFalse
			// 
			this.ContextItem_SetAllFalse.Name = "ContextItem_SetAllFalse";
			this.ContextItem_SetAllFalse.Size = new System.Drawing.Size(156, 36);
			this.ContextItem_SetAllFalse.Text = "Set All False";
			this.ContextItem_SetAllFalse.Click += new System.EventHandler(this.ContextItem_SetAllFalse_Click);
			// 
			// Tabpage_Project
			// 
			this.Tabpage_Project.Controls.Add(this.ProjectRightsGrid);
			this.Tabpage_Project.Location = new System.Drawing.Point(1, 47);
			this.Tabpage_Project.Name = "Tabpage_Project";
			this.Tabpage_Project.Size = new System.Drawing.Size(371, 372);
			this.Tabpage_Project.TabIndex = 5;
			this.Tabpage_Project.TabBackColor = System.Drawing.Color.Empty;
			this.Tabpage_Project.TabBorderColor = System.Drawing.Color.Empty;
			this.Tabpage_Project.TabForeColor = System.Drawing.Color.Empty;
			// 
			// ProjectRightsGrid
			// 
			this.ProjectRightsGrid.ContextMenuStrip = this.contextMenuStrip1;
			this.ProjectRightsGrid.Dock = System.Windows.Forms.DockStyle.Fill;
			this.ProjectRightsGrid.Location = new System.Drawing.Point(0, 0);
			this.ProjectRightsGrid.MediaPlayerStyle = EVRALIX.Controls.MediaPlayerStyle.Small;
			this.ProjectRightsGrid.Name = "ProjectRightsGrid";
			this.ProjectRightsGrid.OfficeStyle = EVRALIX.Controls.OfficeStyle.Silver;
			this.ProjectRightsGrid.ReadOnly = false;
			this.ProjectRightsGrid.Size = new System.Drawing.Size(371, 372);
			this.ProjectRightsGrid.Style = EVRALIX.Common.VisualStyle.Gray;
			this.ProjectRightsGrid.TabIndex = 0;
			this.ProjectRightsGrid.CellClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.Grid_CellClick);
			this.ProjectRightsGrid.CellMouseClick += new System.Windows.Forms.DataGridViewCellMouseEventHandler(this.Grid_ProjectRights_CellMouseClick);
			this.ProjectRightsGrid.CellValueChanged += new System.Windows.Forms.DataGridViewCellEventHandler(this.Grid_CellValueChanged);
			// 
			// Tabpage_Menus
			// 
			this.Tabpage_Menus.Controls.Add(this.MenuRightsGrid);
			this.Tabpage_Menus.Location = new System.Drawing.Point(1, 47);
			this.Tabpage_Menus.Name = "Tabpage_Menus";
			this.Tabpage_Menus.Size = new System.Drawing.Size(371, 372);
			this.Tabpage_Menus.TabIndex = 6;
			this.Tabpage_Menus.TabBackColor = System.Drawing.Color.Empty;
			this.Tabpage_Menus.TabBorderColor = System.Drawing.Color.Empty;
			this.Tabpage_Menus.TabForeColor = System.Drawing.Color.Empty;
			// 
			// MenuRightsGrid
			// 
			this.MenuRightsGrid.ContextMenuStrip = this.contextMenuStrip1;
			this.MenuRightsGrid.Dock = System.Windows.Forms.DockStyle.Fill;
			this.MenuRightsGrid.Location = new System.Drawing.Point(0, 0);
			this.MenuRightsGrid.MediaPlayerStyle = EVRALIX.Controls.MediaPlayerStyle.Small;
			this.MenuRightsGrid.Name = "MenuRightsGrid";
			this.MenuRightsGrid.OfficeStyle = EVRALIX.Controls.OfficeStyle.Silver;
			this.MenuRightsGrid.ReadOnly = false;
			this.MenuRightsGrid.Size = new System.Drawing.Size(371, 372);
			this.MenuRightsGrid.Style = EVRALIX.Common.VisualStyle.Gray;
			this.MenuRightsGrid.TabIndex = 0;
			this.MenuRightsGrid.CellClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.Grid_CellClick);
			this.MenuRightsGrid.CellMouseClick += new System.Windows.Forms.DataGridViewCellMouseEventHandler(this.Grid_ProjectRights_CellMouseClick);
			this.MenuRightsGrid.CellValueChanged += new System.Windows.Forms.DataGridViewCellEventHandler(this.Grid_CellValueChanged);
			// 
			// Tabpage_Toolbars
			// 
			this.Tabpage_Toolbars.Controls.Add(this.ToolbarRightsGrid);
			this.Tabpage_Toolbars.Location = new System.Drawing.Point(1, 47);
			this.Tabpage_Toolbars.Name = "Tabpage_Toolbars";
			this.Tabpage_Toolbars.Size = new System.Drawing.Size(371, 372);
			this.Tabpage_Toolbars.TabIndex = 7;
			this.Tabpage_Toolbars.TabBackColor = System.Drawing.Color.Empty;
			this.Tabpage_Toolbars.TabBorderColor = System.Drawing.Color.Empty;
			this.Tabpage_Toolbars.TabForeColor = System.Drawing.Color.Empty;
			// 
			// ToolbarRightsGrid
			// 
			this.ToolbarRightsGrid.Dock = System.Windows.Forms.DockStyle.Fill;
			this.ToolbarRightsGrid.Location = new System.Drawing.Point(0, 0);
			this.ToolbarRightsGrid.MediaPlayerStyle = EVRALIX.Controls.MediaPlayerStyle.Small;
			this.ToolbarRightsGrid.Name = "ToolbarRightsGrid";
			this.ToolbarRightsGrid.OfficeStyle = EVRALIX.Controls.OfficeStyle.Silver;
			this.ToolbarRightsGrid.ReadOnly = false;
			this.ToolbarRightsGrid.Size = new System.Drawing.Size(371, 372);
			this.ToolbarRightsGrid.Style = EVRALIX.Common.VisualStyle.Gray;
			this.ToolbarRightsGrid.TabIndex = 0;
			this.ToolbarRightsGrid.CellClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.Grid_CellClick);
			this.ToolbarRightsGrid.CellMouseClick += new System.Windows.Forms.DataGridViewCellMouseEventHandler(this.Grid_ProjectRights_CellMouseClick);
			this.ToolbarRightsGrid.CellValueChanged += new System.Windows.Forms.DataGridViewCellEventHandler(this.Grid_CellValueChanged);
			// 
			// Tabpage_Views
			// 
			this.Tabpage_Views.Controls.Add(this.Grid_ViewRights);
			this.Tabpage_Views.Location = new System.Drawing.Point(1, 47);
			this.Tabpage_Views.Name = "Tabpage_Views";
			this.Tabpage_Views.Size = new System.Drawing.Size(371, 372);
			this.Tabpage_Views.TabIndex = 8;
			this.Tabpage_Views.TabBackColor = System.Drawing.Color.Empty;
			this.Tabpage_Views.TabBorderColor = System.Drawing.Color.Empty;
			this.Tabpage_Views.TabForeColor = System.Drawing.Color.Empty;
			// 
			// Grid_ViewRights
			// 
			this.Grid_ViewRights.ContextMenuStrip = this.contextMenuStrip1;
			this.Grid_ViewRights.Dock = System.Windows.Forms.DockStyle.Fill;
			this.Grid_ViewRights.Location = new System.Drawing.Point(0, 0);
			this.Grid_ViewRights.MediaPlayerStyle = EVRALIX.Controls.MediaPlayerStyle.Small;
			this.Grid_ViewRights.Name = "Grid_ViewRights";
			this.Grid_ViewRights.OfficeStyle = EVRALIX.Controls.OfficeStyle.Silver;
			this.Grid_ViewRights.ReadOnly = false;
			this.Grid_ViewRights.Size = new System.Drawing.Size(371, 372);
			this.Grid_ViewRights.Style = EVRALIX.Common.VisualStyle.Gray;
			this.Grid_ViewRights.TabIndex = 0;
			this.Grid_ViewRights.CellMouseClick += new System.Windows.Forms.DataGridViewCellMouseEventHandler(this.Grid_ProjectRights_CellMouseClick);
			this.Grid_ViewRights.CellValueChanged += new System.Windows.Forms.DataGridViewCellEventHandler(this.Grid_CellValueChanged);
			// 
			// Tabpage_Panels
			// 
			this.Tabpage_Panels.Controls.Add(this.PanelRightsGrid);
			this.Tabpage_Panels.Location = new System.Drawing.Point(1, 47);
			this.Tabpage_Panels.Name = "Tabpage_Panels";
			this.Tabpage_Panels.Size = new System.Drawing.Size(371, 372);
			this.Tabpage_Panels.TabIndex = 9;
			this.Tabpage_Panels.TabBackColor = System.Drawing.Color.Empty;
			this.Tabpage_Panels.TabBorderColor = System.Drawing.Color.Empty;
			this.Tabpage_Panels.TabForeColor = System.Drawing.Color.Empty;
			// 
			// PanelRightsGrid
			// 
			this.PanelRightsGrid.ContextMenuStrip = this.contextMenuStrip1;
			this.PanelRightsGrid.Dock = System.Windows.Forms.DockStyle.Fill;
			this.PanelRightsGrid.Location = new System.Drawing.Point(0, 0);
			this.PanelRightsGrid.MediaPlayerStyle = EVRALIX.Controls.MediaPlayerStyle.Small;
			this.PanelRightsGrid.Name = "PanelRightsGrid";
			this.PanelRightsGrid.OfficeStyle = EVRALIX.Controls.OfficeStyle.Silver;
			this.PanelRightsGrid.ReadOnly = false;
			this.PanelRightsGrid.Size = new System.Drawing.Size(371, 372);
			this.PanelRightsGrid.Style = EVRALIX.Common.VisualStyle.Gray;
			this.PanelRightsGrid.TabIndex = 1;
			this.PanelRightsGrid.CellMouseClick += new System.Windows.Forms.DataGridViewCellMouseEventHandler(this.Grid_ProjectRights_CellMouseClick);
			this.PanelRightsGrid.CellValueChanged += new System.Windows.Forms.DataGridViewCellEventHandler(this.Grid_CellValueChanged);
			// 
			// Tabpage_Database
			// 
			this.Tabpage_Database.Controls.Add(this.Grid_DatabaseRights);
			this.Tabpage_Database.Location = new System.Drawing.Point(1, 47);
			this.Tabpage_Database.Name = "Tabpage_Database";
			this.Tabpage_Database.Size = new System.Drawing.Size(371, 372);
			this.Tabpage_Database.TabIndex = 10;
			this.Tabpage_Database.TabBackColor = System.Drawing.Color.Empty;
			this.Tabpage_Database.TabBorderColor = System.Drawing.Color.Empty;
			this.Tabpage_Database.TabForeColor = System.Drawing.Color.Empty;
			// 
			// Grid_DatabaseRights
			// 
			this.Grid_DatabaseRights.Dock = System.Windows.Forms.DockStyle.Fill;
			this.Grid_DatabaseRights.Location = new System.Drawing.Point(0, 0);
			this.Grid_DatabaseRights.MediaPlayerStyle = EVRALIX.Controls.MediaPlayerStyle.Small;
			this.Grid_DatabaseRights.Name = "Grid_DatabaseRights";
			this.Grid_DatabaseRights.OfficeStyle = EVRALIX.Controls.OfficeStyle.Silver;
			this.Grid_DatabaseRights.Size = new System.Drawing.Size(371, 372);
			this.Grid_DatabaseRights.Style = EVRALIX.Common.VisualStyle.Gray;
			this.Grid_DatabaseRights.TabIndex = 0;
			this.Grid_DatabaseRights.CellMouseClick += new System.Windows.Forms.DataGridViewCellMouseEventHandler(this.Grid_ProjectRights_CellMouseClick);
			this.Grid_DatabaseRights.CellValueChanged += new System.Windows.Forms.DataGridViewCellEventHandler(this.Grid_CellValueChanged);
			// 
			// TextBox_AdminPassword
			// 
			this.TextBox_AdminPassword.Location = new System.Drawing.Point(105, 3);
			this.TextBox_AdminPassword.Name = "TextBox_AdminPassword";
			this.TextBox_AdminPassword.Size = new System.Drawing.Size(9, 16);
			this.TextBox_AdminPassword.TabIndex = 4;
			this.TextBox_AdminPassword.TextChanged += new System.EventHandler(this.TextBox_AdminPassword_TextChanged);
			// 
			// Check_DisplayPassword
			// 
			this.Check_DisplayPassword.AutoSize = true;
			this.Check_DisplayPassword.Location = new System.Drawing.Point(206, 5);
			this.Check_DisplayPassword.Name = "Check_DisplayPassword";
			this.Check_DisplayPassword.Size = new System.Drawing.Size(147, 19);
			this.Check_DisplayPassword.TabIndex = 5;
			this.Check_DisplayPassword.Text = "display the password";
			this.Check_DisplayPassword.UseVisualStyleBackColor = false;
			this.Check_DisplayPassword.CheckedChanged += new System.EventHandler(this.Check_DisplayPassword_CheckedChanged);
			// 
			// EditConfigurationControl
			// 
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
			this.Controls.Add(this.Check_DisplayPassword);
			this.Controls.Add(this.TextBox_AdminPassword);
			this.Controls.Add(this.RightsTabs);
			this.Controls.Add(this.Label_UserLabel);
			this.Name = "EditConfigurationControl";
			this.Size = new System.Drawing.Size(374, 172);
			this.RightsTabs.ResumeLayout(false);
			this.contextMenuStrip1.ResumeLayout(false);
			this.Tabpage_Project.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.ProjectRightsGrid)).EndInit();
			this.Tabpage_Menus.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.MenuRightsGrid)).EndInit();
			this.Tabpage_Toolbars.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.ToolbarRightsGrid)).EndInit();
			this.Tabpage_Views.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.Grid_ViewRights)).EndInit();
			this.Tabpage_Panels.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.PanelRightsGrid)).EndInit();
			this.Tabpage_Database.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.Grid_DatabaseRights)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();

		}

		#endregion

		private System.Windows.Forms.Label Label_UserLabel;
		private EVRALIX.Controls.Node node1;
		/// <summary>
		/// Tabpage_Project and Tabpage_Database are added and removed by InitializeLayout; the
		/// other pages stay in the tab control.
		/// </summary>
		private EVRALIX.Controls.TabPage Tabpage_Project;
		private EVRALIX.Controls.TabPage Tabpage_Menus;
		private EVRALIX.Controls.TabPage Tabpage_Toolbars;
		private EVRALIX.Controls.TabPage Tabpage_Views;
		public EVRALIX.Controls.TabControl RightsTabs;
		public EVRALIX.Controls.StyledGrid ProjectRightsGrid;
		public EVRALIX.Controls.StyledGrid MenuRightsGrid;
		public EVRALIX.Controls.StyledGrid ToolbarRightsGrid;
		private System.Windows.Forms.TextBox TextBox_AdminPassword;
		private System.Windows.Forms.CheckBox Check_DisplayPassword;
		private ContextMenuStrip contextMenuStrip1;
		private ToolStripMenuItem ContextItem_ClearAllRights;
		private ToolStripMenuItem ContextItem_ClearGroup;
		private ToolStripSeparator toolStripSeparator1;
		private ToolStripMenuItem ContextItem_SetGroupTrue;
		private ToolStripMenuItem ContextItem_SetAllTrue;
		private ToolStripSeparator toolStripSeparator2;
		private ToolStripMenuItem ContextItem_SetGroupFalse;
		private ToolStripMenuItem ContextItem_SetAllFalse;
		private EVRALIX.Controls.TabPage Tabpage_Panels;
		public EVRALIX.Controls.StyledGrid PanelRightsGrid;
		private EVRALIX.Controls.StyledGrid Grid_ViewRights;
		private EVRALIX.Controls.TabPage Tabpage_Database;
		private EVRALIX.Controls.StyledGrid Grid_DatabaseRights;
	}
}
