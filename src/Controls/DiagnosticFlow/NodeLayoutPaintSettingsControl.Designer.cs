namespace EVRALIX.Controls.DiagnosticFlow
{
	partial class NodeLayoutPaintSettingsControl
	{
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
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
			this.TabControl_SelectedElements = new TabControl();
			this.TabPage_TestNodes = new TabPage();
			this.Selector_Tests = new EVRALIX.Controls.DiagnosticFlow.NodeLayoutItemSelector();
			this.TabPage_FaultGroupNodes = new TabPage();
            this.TextBox_RepairItemFormat = new System.Windows.Forms.TextBox();
            this.Label_RepairItemFormat = new System.Windows.Forms.Label();
            this.CheckBox_DisplayMainteanceType = new System.Windows.Forms.CheckBox();
            this.ComboBox_FGDescriptionType = new System.Windows.Forms.ComboBox();
            this.Label_DescriptionType = new System.Windows.Forms.Label();
            this.Selector_FaultGroups = new EVRALIX.Controls.DiagnosticFlow.NodeLayoutItemSelector();
            this.Label_NodeWidth = new System.Windows.Forms.Label();
            this.TextBox_NodeWidth = new System.Windows.Forms.TextBox();
			this.TitleBar_SelectedElements = new TitleBar();
			this.TabControl_SelectedElements.SuspendLayout();
			this.TabPage_TestNodes.SuspendLayout();
			this.TabPage_FaultGroupNodes.SuspendLayout();
			this.SuspendLayout();
			// 
			// TabControl_SelectedElements
			// 
			this.TabControl_SelectedElements.Location = new System.Drawing.Point(3, 23);
			this.TabControl_SelectedElements.Name = "TabControl_SelectedElements";
			this.TabControl_SelectedElements.Size = new System.Drawing.Size(70, 154);
			this.TabControl_SelectedElements.TabIndex = 1;
			this.TabControl_SelectedElements.TabPages.AddRange(new TabPage[] {
            this.TabPage_TestNodes,
            this.TabPage_FaultGroupNodes});
			// 
			// TabPage_TestNodes
			// 
			this.TabPage_TestNodes.Controls.Add(this.Selector_Tests);
			this.TabPage_TestNodes.Location = new System.Drawing.Point(1, 32);
			this.TabPage_TestNodes.Name = "TabPage_TestNodes";
			this.TabPage_TestNodes.Size = new System.Drawing.Size(440, 441);
			this.TabPage_TestNodes.Text = "Test Nodes";
			// 
			// Table_Tests
			// 
			this.Selector_Tests.Dock = System.Windows.Forms.DockStyle.Top;
			this.Selector_Tests.Location = new System.Drawing.Point(0, 0);
			this.Selector_Tests.Name = "Table_Tests";
			this.Selector_Tests.Size = new System.Drawing.Size(440, 441);
			this.Selector_Tests.Style = default(EVRALIX.Common.VisualStyle);
			this.Selector_Tests.TabIndex = 0;
			// 
			// TabPage_FaultGroupNodes
			// 
			this.TabPage_FaultGroupNodes.Controls.Add(this.TextBox_RepairItemFormat);
			this.TabPage_FaultGroupNodes.Controls.Add(this.Label_RepairItemFormat);
			this.TabPage_FaultGroupNodes.Controls.Add(this.CheckBox_DisplayMainteanceType);
			this.TabPage_FaultGroupNodes.Controls.Add(this.ComboBox_FGDescriptionType);
			this.TabPage_FaultGroupNodes.Controls.Add(this.Label_DescriptionType);
			this.TabPage_FaultGroupNodes.Controls.Add(this.Selector_FaultGroups);
			this.TabPage_FaultGroupNodes.Location = new System.Drawing.Point(1, 32);
			this.TabPage_FaultGroupNodes.Name = "TabPage_FaultGroupNodes";
			this.TabPage_FaultGroupNodes.Size = new System.Drawing.Size(440, 441);
            this.TabPage_FaultGroupNodes.Text = "FaultGroup Nodes";
            // 
            // TextBox_RepairItemFormat
            // 
            this.TextBox_RepairItemFormat.Location = new System.Drawing.Point(124, 68);
            this.TextBox_RepairItemFormat.Name = "TextBox_RepairItemFormat";
            this.TextBox_RepairItemFormat.Size = new System.Drawing.Size(43, 91);
            this.TextBox_RepairItemFormat.TabIndex = 17;
            this.TextBox_RepairItemFormat.TextChanged += new System.EventHandler(this.TextBox_RepairItemFormat_TextChanged);
            // 
            // Label_RepairItemFormat
            // 
            this.Label_RepairItemFormat.AutoSize = true;
            this.Label_RepairItemFormat.Location = new System.Drawing.Point(49, 151);
            this.Label_RepairItemFormat.Name = "Label_RepairItemFormat";
            this.Label_RepairItemFormat.Size = new System.Drawing.Size(378, 83);
            this.Label_RepairItemFormat.TabIndex = 16;
            this.Label_RepairItemFormat.Text = "Repair Item Display Format\r\n(Repair - \'R\', Fault Group - \'S\', Fault Group Index" +
    " - \'N\')";
            // 
            // CheckBox_DisplayMainteanceType
            // 
            this.CheckBox_DisplayMainteanceType.AutoSize = true;
            this.CheckBox_DisplayMainteanceType.Location = new System.Drawing.Point(124, 3);
            this.CheckBox_DisplayMainteanceType.Name = "CheckBox_DisplayMainteanceType";
            this.CheckBox_DisplayMainteanceType.Size = new System.Drawing.Size(349, 50);
            this.CheckBox_DisplayMainteanceType.TabIndex = 13;
            this.CheckBox_DisplayMainteanceType.Text = "Show repair type with Size";
            this.CheckBox_DisplayMainteanceType.UseVisualStyleBackColor = true;
            this.CheckBox_DisplayMainteanceType.CheckedChanged += new System.EventHandler(this.CheckBox_DisplayMainteanceType_CheckedChanged);
            // 
            // ComboBox_FGDescriptionType
            // 
            this.ComboBox_FGDescriptionType.FormattingEnabled = true;
            this.ComboBox_FGDescriptionType.Location = new System.Drawing.Point(124, 69);
            this.ComboBox_FGDescriptionType.Name = "ComboBox_FGDescriptionType";
            this.ComboBox_FGDescriptionType.Size = new System.Drawing.Size(43, 91);
            this.ComboBox_FGDescriptionType.TabIndex = 14;
            this.ComboBox_FGDescriptionType.SelectedIndexChanged += new System.EventHandler(this.ComboBox_FGDescriptionType_SelectedIndexChanged);
            this.ComboBox_FGDescriptionType.Format += new System.Windows.Forms.ListControlConvertEventHandler(this.ComboBox_FGDescriptionType_Format);
            // 
            // Label_DescriptionType
            // 
            this.Label_DescriptionType.AutoSize = true;
            this.Label_DescriptionType.Location = new System.Drawing.Point(50, 86);
            this.Label_DescriptionType.Name = "Label_DescriptionType";
            this.Label_DescriptionType.Size = new System.Drawing.Size(4, 83);
            this.Label_DescriptionType.TabIndex = 15;
            this.Label_DescriptionType.Text = "Description Type";
            // 
            // Selector_FaultGroups
            // 
            this.Selector_FaultGroups.Location = new System.Drawing.Point(3, 114);
            this.Selector_FaultGroups.Name = "Selector_FaultGroups";
            this.Selector_FaultGroups.Size = new System.Drawing.Size(102, 370);
            this.Selector_FaultGroups.Style = default(EVRALIX.Common.VisualStyle);
            this.Selector_FaultGroups.TabIndex = 2;
            // 
            // Label_NodeWidth
            // 
            this.Label_NodeWidth.AutoSize = true;
            this.Label_NodeWidth.Font = new System.Drawing.Font("Segoe UI", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Label_NodeWidth.Location = new System.Drawing.Point(28, 49);
            this.Label_NodeWidth.Name = "Label_NodeWidth";
            this.Label_NodeWidth.Size = new System.Drawing.Size(387, 83);
            this.Label_NodeWidth.TabIndex = 2;
            this.Label_NodeWidth.Text = "Node Width";
            // 
            // TextBox_NodeWidth
            // 
            this.TextBox_NodeWidth.Font = new System.Drawing.Font("Segoe UI", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.TextBox_NodeWidth.Location = new System.Drawing.Point(114, 3);
            this.TextBox_NodeWidth.Name = "TextBox_NodeWidth";
            this.TextBox_NodeWidth.Size = new System.Drawing.Size(52, 91);
            this.TextBox_NodeWidth.TabIndex = 3;
            this.TextBox_NodeWidth.TextChanged += new System.EventHandler(this.TextBox_NodeWidth_TextChanged);
			// 
			// TitleBar_SelectedElements
			// 
			this.TitleBar_SelectedElements.Font = new System.Drawing.Font("Segoe UI", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.TitleBar_SelectedElements.Location = new System.Drawing.Point(0, 11);
			this.TitleBar_SelectedElements.Name = "TitleBar_SelectedElements";
			this.TitleBar_SelectedElements.Size = new System.Drawing.Size(440, 91);
			this.TitleBar_SelectedElements.TabIndex = 10;
			this.TitleBar_SelectedElements.Text = "Selected Elements for Paint";
			this.TitleBar_SelectedElements.TextAlignment = System.Drawing.StringAlignment.Center;
			// 
			// NodeLayoutPaintSettingsControl
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.TitleBar_SelectedElements);
			this.Controls.Add(this.TextBox_NodeWidth);
			this.Controls.Add(this.Label_NodeWidth);
			this.Controls.Add(this.TabControl_SelectedElements);
			this.Name = "NodeLayoutPaintSettingsControl";
			this.Size = new System.Drawing.Size(442, 443);
			this.TabControl_SelectedElements.ResumeLayout(false);
			this.TabPage_TestNodes.ResumeLayout(false);
			this.TabPage_FaultGroupNodes.ResumeLayout(false);
			this.TabPage_FaultGroupNodes.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();
		}

        #endregion
        private NodeLayoutItemSelector Selector_Tests;
        private TabControl TabControl_SelectedElements;
        private TabPage TabPage_TestNodes;
        private TabPage TabPage_FaultGroupNodes;
        private NodeLayoutItemSelector Selector_FaultGroups;
        private System.Windows.Forms.Label Label_NodeWidth;
        private System.Windows.Forms.TextBox TextBox_NodeWidth;
        private TitleBar TitleBar_SelectedElements;
        private System.Windows.Forms.TextBox TextBox_RepairItemFormat;
        private System.Windows.Forms.Label Label_RepairItemFormat;
        private System.Windows.Forms.CheckBox CheckBox_DisplayMainteanceType;
        private System.Windows.Forms.ComboBox ComboBox_FGDescriptionType;
        private System.Windows.Forms.Label Label_DescriptionType;
    }
}
