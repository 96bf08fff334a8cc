namespace DesignViewer.Diagnostics
{
    partial class FaultGroupListControl
    {
        private System.ComponentModel.IContainer components = null;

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
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle3 = new System.Windows.Forms.DataGridViewCellStyle();
            this.FaultGroupNameColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.FaultGroupSizeColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.FaultGroupCostColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.FaultGroupTimeColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.FaultGroupProbabilityColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            ((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
            this.SuspendLayout();
            // 
            // FaultGroupNameColumn
            // 
            this.FaultGroupNameColumn.HeaderText = "Fault Group";
            this.FaultGroupNameColumn.Name = "FaultGroupNameColumn";
            this.FaultGroupNameColumn.ReadOnly = true;
            // 
            // FaultGroupSizeColumn
            // 
            this.FaultGroupSizeColumn.HeaderText = "Size";
            this.FaultGroupSizeColumn.Name = "FaultGroupSizeColumn";
            this.FaultGroupSizeColumn.ReadOnly = true;
            // 
            // FaultGroupCostColumn
            // 
            this.FaultGroupCostColumn.HeaderText = "Cost";
            this.FaultGroupCostColumn.Name = "FaultGroupCostColumn";
            this.FaultGroupCostColumn.ReadOnly = true;
            // 
            // FaultGroupTimeColumn
            // 
            this.FaultGroupTimeColumn.HeaderText = "Time";
            this.FaultGroupTimeColumn.Name = "FaultGroupTimeColumn";
            this.FaultGroupTimeColumn.ReadOnly = true;
            // 
            // FaultGroupProbabilityColumn
            // 
            this.FaultGroupProbabilityColumn.HeaderText = "Probability";
            this.FaultGroupProbabilityColumn.Name = "FaultGroupProbabilityColumn";
            this.FaultGroupProbabilityColumn.ReadOnly = true;
            // 
            // FaultGroupListControl
            // 
            this.AllowUserToAddRows = false;
            this.AllowUserToDeleteRows = false;
            this.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.FaultGroupNameColumn,
            this.FaultGroupSizeColumn,
            this.FaultGroupCostColumn,
            this.FaultGroupTimeColumn,
            this.FaultGroupProbabilityColumn});
            dataGridViewCellStyle3.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle3.BackColor = System.Drawing.SystemColors.Control;
            dataGridViewCellStyle3.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle3.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle3.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle3.SelectionForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle3.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
            this.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle3;
            this.ReadOnly = true;
            this.RowHeadersVisible = false;
            this.VisualStyle = EVRALIX.Common.VisualStyle.DesignViewer;
            ((System.ComponentModel.ISupportInitialize)(this)).EndInit();
            this.ResumeLayout(false);
        }
        #endregion

        private System.Windows.Forms.DataGridViewTextBoxColumn FaultGroupNameColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn FaultGroupSizeColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn FaultGroupCostColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn FaultGroupTimeColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn FaultGroupProbabilityColumn;
    }
}
