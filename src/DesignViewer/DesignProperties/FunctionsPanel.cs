/*
 * A WinForms control that stacks a functions tree grid above a title bar and an attributes table
 * in a horizontal split. When a grid row is selected, its Function or FailureMode attributes go
 * into the table and the title bar is retitled. When nothing is selected, both are reset. The
 * Functions setter clears the table before giving the grid the new list, and FontSize pushes one
 * size to every child control.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using EVRALIX.Common;
using EVRALIX.Project;
using EVRALIX.Project.Design;
using EVRALIX.Project.IDs;

namespace DesignViewer.DesignProperties
{
   public class FunctionsPanel : UserControl
   {
      private System.ComponentModel.IContainer components;
      private SplitContainer splitContainer1;
      private AttributesTable attributesTable1;
      private EVRALIX.Controls.TitleBar TitleBar_Attributes;
      private ObjectFunctionsTreeGridView objectFunctionsTreeGridView1;

      [System.ComponentModel.Browsable(false)]
      public SortedIIDList<Function> Functions
      {
         get { return objectFunctionsTreeGridView1.Functions; }
         set 
         {
            // Clears the table first, so it does not keep showing attributes of an item from the
            // previous list.
            attributesTable1.Attributes = null;
            objectFunctionsTreeGridView1.Functions = value;
         }
      }

      [System.ComponentModel.DefaultValue(8.25f)]
      [System.ComponentModel.Description("The font size used for scaling the font and title bar text.")]
      public float FontSize
      {
         get { return Font.Size; }
         set
         {
            Font = new Font(Font.FontFamily, value, Font.Style);
            this.PerformLayout();
            objectFunctionsTreeGridView1.FontSize = value;
            attributesTable1.FontSize = value;
            // The header is a quarter point larger, so 8.25 gives 8.5, and the bar is then made 4
            // pixels taller than that font's line height.
            float headerFontSize = value + 0.25f;
            TitleBar_Attributes.Font = new Font(TitleBar_Attributes.Font.FontFamily, headerFontSize, TitleBar_Attributes.Font.Style);
            TitleBar_Attributes.Height = TitleBar_Attributes.Font.Height + 4;
         }
      }

      /// <summary>
      /// The designer pairs this with FontSize by name to restore the value that DefaultValue
      /// declares.
      /// </summary>
      private void ResetFontSize()
      {
         this.FontSize = 8.25F;
      }

      public FunctionsPanel()
      {
         InitializeComponent();

         this.objectFunctionsTreeGridView1.SelectionChanged += objectFunctionsTreeGridView1_SelectionChanged;
         this.splitContainer1.BackColor = VisualStyleColors.GetColor(VisualStyle.BorderOuter);
      }

      private void objectFunctionsTreeGridView1_SelectionChanged(object sender, EventArgs e)
      {
         int rowIndex = -1;
         DataGridViewSelectedRowCollection selectedRows = objectFunctionsTreeGridView1.SelectedRows;
         // The row is taken from the first selected cell, since the grid selects single cells, and
         // it stays -1 when nothing is selected.
         if (selectedRows != null && objectFunctionsTreeGridView1.SelectedCells.Count > 0)
         {
            rowIndex = objectFunctionsTreeGridView1.SelectedCells[0].RowIndex;
         }

         if (rowIndex >= 0)
         {
            var item = objectFunctionsTreeGridView1.Rows[rowIndex].Cells[0].Value;

            // A row holding any other value leaves the title and the table as they were.
            if (item is Function)
            {
               Function function = (Function)item;
               this.TitleBar_Attributes.Text = "Attributes for '" + function.Name + "'";
               attributesTable1.Attributes = function.Attributes;
            }
            else if (item is FailureMode)
            {
               FailureMode failureMode = (FailureMode)item;
               this.TitleBar_Attributes.Text = "Attributes for '" + failureMode.Name + "'";
               attributesTable1.Attributes = failureMode.Attributes;
            }
         }
         else
         {
            this.TitleBar_Attributes.Text = "Attributes:";
            attributesTable1.Attributes = null;
         }
      }

      private void splitContainer1_Panel2_Resize(object sender, EventArgs e)
      {
         // The table is docked to the bottom under the top-docked title bar, so it gets the rest
         // of the panel: a 148-pixel panel with a 20-pixel bar leaves 128.
         this.attributesTable1.Height = this.splitContainer1.Panel2.Size.Height - TitleBar_Attributes.Height;
      }

      protected override void Dispose(bool disposing)
      {
         if (disposing)
         {
            if (components != null)
            {
               components.Dispose();
            }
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
         this.splitContainer1 = new System.Windows.Forms.SplitContainer();
         this.objectFunctionsTreeGridView1 = new DesignViewer.DesignProperties.ObjectFunctionsTreeGridView();
         this.attributesTable1 = new DesignViewer.DesignProperties.AttributesTable();
         this.TitleBar_Attributes = new EVRALIX.Controls.TitleBar();
         this.splitContainer1.Panel1.SuspendLayout();
         this.splitContainer1.Panel2.SuspendLayout();
         this.splitContainer1.SuspendLayout();
         ((System.ComponentModel.ISupportInitialize)(this.objectFunctionsTreeGridView1)).BeginInit();
         ((System.ComponentModel.ISupportInitialize)(this.attributesTable1)).BeginInit();
         this.SuspendLayout();
         // 
         // splitContainer1
         // 
         this.splitContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
         this.splitContainer1.Location = new System.Drawing.Point(0, 0);
         this.splitContainer1.Padding = new System.Windows.Forms.Padding(2, 3, 2, 3);
         this.splitContainer1.Name = "splitContainer1";
         this.splitContainer1.Orientation = System.Windows.Forms.Orientation.Horizontal;
         // 
         // splitContainer1.Panel1
         // 
         this.splitContainer1.Panel1.Controls.Add(this.objectFunctionsTreeGridView1);
         // 
         // splitContainer1.Panel2
         // 
         this.splitContainer1.Panel2.Controls.Add(this.attributesTable1);
         this.splitContainer1.Panel2.Controls.Add(this.TitleBar_Attributes);
         this.splitContainer1.Panel2.Resize += new System.EventHandler(this.splitContainer1_Panel2_Resize);
         this.splitContainer1.Size = new System.Drawing.Size(144, 148);
         this.splitContainer1.SplitterDistance = 146;
         this.splitContainer1.TabIndex = 0;
         // 
         // objectFunctionsTreeGridView1
         // 
         this.objectFunctionsTreeGridView1.AllowUserToAddRows = false;
         this.objectFunctionsTreeGridView1.AllowUserToDeleteRows = false;
         this.objectFunctionsTreeGridView1.AllowUserToOrderColumns = true;
         this.objectFunctionsTreeGridView1.AllowUserToResizeColumns = false;
         this.objectFunctionsTreeGridView1.AllowUserToResizeRows = false;
         this.objectFunctionsTreeGridView1.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
         this.objectFunctionsTreeGridView1.Dock = System.Windows.Forms.DockStyle.Fill;
         this.objectFunctionsTreeGridView1.EditMode = System.Windows.Forms.DataGridViewEditMode.EditProgrammatically;
         this.objectFunctionsTreeGridView1.Font = new System.Drawing.Font("Segoe UI", 8.25F);
         this.objectFunctionsTreeGridView1.FontSize = 8.25F;
         this.objectFunctionsTreeGridView1.Functions = null;
         this.objectFunctionsTreeGridView1.ImageList = null;
         this.objectFunctionsTreeGridView1.Location = new System.Drawing.Point(0, 0);
         this.objectFunctionsTreeGridView1.MultiSelect = false;
         this.objectFunctionsTreeGridView1.Name = "objectFunctionsTreeGridView1";
         this.objectFunctionsTreeGridView1.ReadOnly = true;
         this.objectFunctionsTreeGridView1.RowHeadersVisible = false;
         this.objectFunctionsTreeGridView1.Size = new System.Drawing.Size(144, 146);
         this.objectFunctionsTreeGridView1.ShowLines = false;
         this.objectFunctionsTreeGridView1.TabIndex = 0;
         // 
         // attributesTable1
         // 
         this.attributesTable1.AllowUserToAddRows = false;
         this.attributesTable1.AllowUserToDeleteRows = false;
         this.attributesTable1.AllowUserToOrderColumns = true;
         this.attributesTable1.AllowUserToResizeColumns = false;
         this.attributesTable1.Attributes = null;
         this.attributesTable1.AutoSizeRowsMode = System.Windows.Forms.DataGridViewAutoSizeRowsMode.AllCells;
         this.attributesTable1.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
         this.attributesTable1.Dock = System.Windows.Forms.DockStyle.Bottom;
         this.attributesTable1.EditMode = System.Windows.Forms.DataGridViewEditMode.EditOnEnter;
         this.attributesTable1.Font = new System.Drawing.Font("Segoe UI", 8.25F);
         this.attributesTable1.Location = new System.Drawing.Point(0, 149);
         this.attributesTable1.Padding = new System.Windows.Forms.Padding(2, 3, 2, 3);
         this.attributesTable1.Name = "attributesTable1";
         this.attributesTable1.ReadOnly = true;
         this.attributesTable1.RowHeadersVisible = false;
         this.attributesTable1.AlternatingRowsDefaultCellStyle.BackColor = System.Drawing.Color.WhiteSmoke;
         this.attributesTable1.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.CellSelect;
         this.attributesTable1.Size = new System.Drawing.Size(144, 148);
         this.attributesTable1.TabIndex = 1;
         // 
         // TitleBar_Attributes
         // 
         this.TitleBar_Attributes.AutoSize = false;
         this.TitleBar_Attributes.Dock = System.Windows.Forms.DockStyle.Top;
         this.TitleBar_Attributes.Gradient = EVRALIX.Controls.GradientColoring.None;
         this.TitleBar_Attributes.Location = new System.Drawing.Point(0, 0);
         this.TitleBar_Attributes.Padding = new System.Windows.Forms.Padding(2, 3, 2, 3);
         this.TitleBar_Attributes.BackColor = System.Drawing.Color.Empty;
         this.TitleBar_Attributes.Name = "TitleBar_Attributes";
         this.TitleBar_Attributes.Size = new System.Drawing.Size(144, 146);
         this.TitleBar_Attributes.DisplayStyle = EVRALIX.Common.VisualStyle.TitleBarGradient;
         this.TitleBar_Attributes.TabIndex = 0;
         this.TitleBar_Attributes.Text = "Attributes:";
         this.TitleBar_Attributes.TextAlign = System.Drawing.StringAlignment.Center;
         // 
         // FunctionsPanel
         // 
         this.AutoScaleDimensions = new System.Drawing.SizeF(11F, 11F);
         this.Controls.Add(this.splitContainer1);
         this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
         this.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
         this.Padding = new System.Windows.Forms.Padding(2, 3, 2, 3);
         this.Name = "FunctionsPanel";
         this.Size = new System.Drawing.Size(144, 148);
         this.splitContainer1.Panel1.ResumeLayout(false);
         this.splitContainer1.Panel2.ResumeLayout(false);
         this.splitContainer1.ResumeLayout(false);
         ((System.ComponentModel.ISupportInitialize)(this.objectFunctionsTreeGridView1)).EndInit();
         ((System.ComponentModel.ISupportInitialize)(this.attributesTable1)).EndInit();
         this.ResumeLayout(false);
      }

      #endregion
   }
}
