/*
 * A user control that lists functions and failure modes in a tree grid above a splitter, and below
 * it shows a title bar and an attributes table for the selected row. Assigning FailureModes
 * empties the table and passes the list to the grid. The grid's SelectionChanged event then sets
 * the title text and the attributes shown. FontSize applies one size to the control, the grid, the
 * table and the title bar.
 */
using EVRALIX.Common;
using EVRALIX.Controls;
using EVRALIX.Controls.GridView;
using EVRALIX.Project.Design;
using EVRALIX.Project.IDs;
using EVRALIX.Project.Views;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace DesignViewer.DesignProperties
{
  public class FailureModesPanel : UserControl
  {
    private IContainer components;
    private SplitContainer splitContainer1;
    private AttributesTable attributesTable1;
    private TitleBar titleBar1;
    private ObjectFailureModesTreeGridView objectFailureModesTreeGridView1;

    [Browsable(false)]
    public SortedIIDList<FailureMode> FailureModes
    {
      get
      {
        return this.objectFailureModesTreeGridView1.FailureModes;
      }
      set
      {
        // Emptying the table first stops it from showing attributes of a record left over from the
        // previous list.
        this.attributesTable1.Attributes = null;
        this.objectFailureModesTreeGridView1.FailureModes = value;
      }
    }

    [Description("The font size used for scaling the font and title bar text."), DefaultValue(8.25f)]
    public float FontSize
    {
      get
      {
        return this.Font.Size;
      }
      set
      {
        this.Font = new Font(this.Font.FontFamily, value, this.Font.Style);
        this.objectFailureModesTreeGridView1.FontSize = value;
        this.attributesTable1.FontSize = value;
        float title_font_size = TitleBar.GetTitleFontSize(value);
        this.titleBar1.Font = new Font(this.titleBar1.Font.FontFamily, title_font_size, this.titleBar1.Font.Style);
        // The title bar height follows its font height plus 4 pixels so that rescaled title text
        // still fits.
        this.titleBar1.Height = this.titleBar1.Font.Height + 4;
      }
    }

    /// <summary>
    /// Restores the 8.25 size that DefaultValue declares for FontSize.
    /// </summary>
    private void ResetFontSize()
    {
      this.FontSize = 8.25f;
    }

    public FailureModesPanel()
    {
      this.InitializeComponent();
      this.objectFailureModesTreeGridView1.SelectionChanged += new EventHandler(this.objectFailureModesTreeGridView1_SelectionChanged);
      this.splitContainer1.BackColor = TitleBar.GetBackColor(VisualStyle.OfficeXP);
    }

    private void objectFailureModesTreeGridView1_SelectionChanged(object sender, EventArgs e)
    {
      // Stays -1 when nothing is selected, which resets the title and empties the table.
      int rowIndex = -1;
      DataGridViewSelectedRowCollection selectedRows = this.objectFailureModesTreeGridView1.SelectedRows;
      if (selectedRows != null && this.objectFailureModesTreeGridView1.SelectedRows.Count > 0)
        rowIndex = this.objectFailureModesTreeGridView1.SelectedRows[0].Index;
      if (rowIndex < 0)
      {
        this.titleBar1.Text = StringResolver.GetString(26597);
        this.attributesTable1.Attributes = null;
        return;
      }
      // Cell 0 holds the record; values that are neither Function nor FailureMode leave the title
      // and table unchanged.
      object recordFromGridViewRow = this.objectFailureModesTreeGridView1.Rows[rowIndex].Cells[0].Value;
      if (recordFromGridViewRow is Function)
      {
        this.titleBar1.Text = StringResolver.GetString(28298) + ((Function) recordFromGridViewRow).Name + StringResolver.GetString(28586);
        this.attributesTable1.Attributes = ((Function) recordFromGridViewRow).Attributes;
      }
      else if (recordFromGridViewRow is FailureMode)
      {
        this.titleBar1.Text = StringResolver.GetString(26511) + ((FailureMode) recordFromGridViewRow).Name + StringResolver.GetString(28586);
        this.attributesTable1.Attributes = ((FailureMode) recordFromGridViewRow).Attributes;
      }
    }

    private void splitContainer1_Panel2_Resize(object sender, EventArgs e)
    {
      // The title bar is docked at the top and the table at the bottom, so the table takes what
      // remains; a 200-pixel panel with a 20-pixel title gives a 180-pixel table.
      this.attributesTable1.Height = this.splitContainer1.Panel2.Size.Height - this.titleBar1.Height;
    }

    protected override void Dispose(bool disposing)
    {
      if (disposing && this.components != null)
        this.components.Dispose();
      base.Dispose(disposing);
    }

    private void InitializeComponent()
    {
      this.splitContainer1 = new SplitContainer();
      this.objectFailureModesTreeGridView1 = new ObjectFailureModesTreeGridView();
      this.attributesTable1 = new AttributesTable();
      this.titleBar1 = new TitleBar();
      this.splitContainer1.Panel1.SuspendLayout();
      this.splitContainer1.Panel2.SuspendLayout();
      this.splitContainer1.SuspendLayout();
      ((ISupportInitialize) this.objectFailureModesTreeGridView1).BeginInit();
      ((ISupportInitialize) this.attributesTable1).BeginInit();
      this.SuspendLayout();
      this.splitContainer1.Dock = DockStyle.Fill;
      this.splitContainer1.Location = new Point(0, 0);
      this.splitContainer1.Name = StringResolver.GetString(24947);
      this.splitContainer1.Orientation = Orientation.Horizontal;
      this.splitContainer1.Panel1.Controls.Add(this.objectFailureModesTreeGridView1);
      this.splitContainer1.Panel2.Controls.Add(this.attributesTable1);
      this.splitContainer1.Panel2.Controls.Add(this.titleBar1);
      this.splitContainer1.Panel2.Resize += new EventHandler(this.splitContainer1_Panel2_Resize);
      this.splitContainer1.Size = new Size(ResourceArrays.GetInt32Element(144), ResourceArrays.GetInt32Element(145));
      this.splitContainer1.SplitterDistance = ResourceArrays.GetInt32Element(146);
      this.splitContainer1.TabIndex = 0;
      this.objectFailureModesTreeGridView1.AllowUserToAddRows = false;
      this.objectFailureModesTreeGridView1.AllowUserToDeleteRows = false;
      this.objectFailureModesTreeGridView1.AllowUserToResizeColumns = true;
      this.objectFailureModesTreeGridView1.AllowUserToResizeRows = false;
      this.objectFailureModesTreeGridView1.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
      this.objectFailureModesTreeGridView1.Dock = DockStyle.Fill;
      this.objectFailureModesTreeGridView1.EditMode = DataGridViewEditMode.EditProgrammatically;
      this.objectFailureModesTreeGridView1.FailureModes = null;
      this.objectFailureModesTreeGridView1.Font = new Font(StringResolver.GetString(31312), 8.25f);
      this.objectFailureModesTreeGridView1.FontSize = 8.25f;
      this.objectFailureModesTreeGridView1.RootObject = null;
      this.objectFailureModesTreeGridView1.Location = new Point(0, 0);
      this.objectFailureModesTreeGridView1.MultiSelect = false;
      this.objectFailureModesTreeGridView1.Name = StringResolver.GetString(29873);
      this.objectFailureModesTreeGridView1.ReadOnly = true;
      this.objectFailureModesTreeGridView1.RowHeadersVisible = false;
      this.objectFailureModesTreeGridView1.Size = new Size(ResourceArrays.GetInt32Element(144), ResourceArrays.GetInt32Element(146));
      this.objectFailureModesTreeGridView1.TabIndex = 0;
      this.attributesTable1.AllowUserToAddRows = false;
      this.attributesTable1.AllowUserToDeleteRows = false;
      this.attributesTable1.AllowUserToResizeColumns = true;
      this.attributesTable1.AllowUserToResizeRows = false;
      this.attributesTable1.Attributes = null;
      this.attributesTable1.AutoSizeRowsMode = (DataGridViewAutoSizeRowsMode) ResourceArrays.GetInt32Element(48);
      this.attributesTable1.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
      this.attributesTable1.Dock = DockStyle.Bottom;
      this.attributesTable1.EditMode = DataGridViewEditMode.EditOnEnter;
      this.attributesTable1.Font = new Font(StringResolver.GetString(31312), 8.25f);
      this.attributesTable1.Location = new Point(0, ResourceArrays.GetInt32Element(23));
      this.attributesTable1.Name = StringResolver.GetString(31523);
      this.attributesTable1.ReadOnly = true;
      this.attributesTable1.RowHeadersVisible = false;
      this.attributesTable1.RowTemplate.Height = ResourceArrays.GetInt32Element(84);
      this.attributesTable1.SelectionMode = DataGridViewSelectionMode.CellSelect;
      this.attributesTable1.Size = new Size(ResourceArrays.GetInt32Element(144), ResourceArrays.GetInt32Element(147));
      this.attributesTable1.TabIndex = 1;
      this.titleBar1.ShowBorder = true;
      this.titleBar1.Dock = DockStyle.Top;
      this.titleBar1.GradientColoring = GradientColoring.BottomUp;
      this.titleBar1.Location = new Point(0, 0);
      this.titleBar1.AlternativeGradientEndColor = Color.Empty;
      this.titleBar1.Name = StringResolver.GetString(29939);
      this.titleBar1.Size = new Size(ResourceArrays.GetInt32Element(144), ResourceArrays.GetInt32Element(85));
      this.titleBar1.VisualStyle = VisualStyle.OfficeXP;
      this.titleBar1.TabIndex = 0;
      this.titleBar1.Text = StringResolver.GetString(29911);
      this.titleBar1.StringAlignment = StringAlignment.Center;
      this.AutoScaleDimensions = new SizeF(ResourceArrays.GetSingleElement(11), ResourceArrays.GetSingleElement(11));
      this.AutoScaleMode = AutoScaleMode.None;
      this.Controls.Add(this.splitContainer1);
      this.Name = StringResolver.GetString(26382);
      this.Size = new Size(ResourceArrays.GetInt32Element(144), ResourceArrays.GetInt32Element(145));
      this.splitContainer1.Panel1.ResumeLayout(false);
      this.splitContainer1.Panel2.ResumeLayout(false);
      this.splitContainer1.ResumeLayout(false);
      ((ISupportInitialize) this.objectFailureModesTreeGridView1).EndInit();
      ((ISupportInitialize) this.attributesTable1).EndInit();
      this.ResumeLayout(false);
    }
  }
}
