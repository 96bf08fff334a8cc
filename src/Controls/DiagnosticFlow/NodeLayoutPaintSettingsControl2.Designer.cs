namespace EVRALIX.Controls.DiagnosticFlow
{
    partial class NodeLayoutPaintSettingsControl2
    {
        #region Component Designer generated code

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.Label_NodeWidth = new Telerik.WinControls.UI.RadLabel();
            this.TextBox_NodeWidth = new Telerik.WinControls.UI.RadTextBoxControl();
            this.TitleBar_SelectedNodeElements = new EVRALIX.Controls.WorkbenchTitleBar();
            this.PageView_SelectedElements = new Telerik.WinControls.UI.RadPageView();
            this.TabPage_TestNodes = new Telerik.WinControls.UI.RadPageViewPage();
            this.Selector_Tests = new NodeLayoutItemSelector2();
            this.TabPage_FaultGroupNodes = new Telerik.WinControls.UI.RadPageViewPage();
            this.CheckBox_DisplayMainteanceType = new Telerik.WinControls.UI.RadCheckBox();
            this.Label_DescriptionType = new Telerik.WinControls.UI.RadLabel();
            this.ComboBox_FGDescriptionType = new Telerik.WinControls.UI.RadDropDownList();
            this.Label_RepairItemFormat = new Telerik.WinControls.UI.RadLabel();
            this.TextBox_RepairItemFormat = new Telerik.WinControls.UI.RadTextBoxControl();
            this.Selector_FaultGroups = new NodeLayoutItemSelector2();
            this.EDVTheme = new DesignViewer.Themes.EDVTheme();
            this.PageView_SelectedElements.SuspendLayout();
            this.TabPage_TestNodes.SuspendLayout();
            this.TabPage_FaultGroupNodes.SuspendLayout();
            this.SuspendLayout();
            // 
            // Label_NodeWidth
            // 
            this.Label_NodeWidth.AutoSize = true;
            this.Label_NodeWidth.Name = "Label_NodeWidth";
            this.Label_NodeWidth.Text = "Node Width";
            this.Label_NodeWidth.ThemeName = "EDVTheme";
            // 
            // TextBox_NodeWidth
            // 
            this.TextBox_NodeWidth.Name = "TextBox_NodeWidth";
            this.TextBox_NodeWidth.Size = new System.Drawing.Size(52, 24);
            this.TextBox_NodeWidth.TabIndex = 1;
            this.TextBox_NodeWidth.TextChanged += new System.EventHandler(this.TextBox_NodeWidth_TextChanged);
            // 
            // TitleBar_SelectedNodeElements
            // 
            this.TitleBar_SelectedNodeElements.Name = "TitleBar_SelectedNodeElements";
            this.TitleBar_SelectedNodeElements.Text = "Selected Elements for Paint";
            // 
            // PageView_SelectedElements
            // 
            this.PageView_SelectedElements.Controls.Add(this.TabPage_TestNodes);
            this.PageView_SelectedElements.Controls.Add(this.TabPage_FaultGroupNodes);
            this.PageView_SelectedElements.Name = "PageView_SelectedElements";
            this.PageView_SelectedElements.TabIndex = 2;
            this.PageView_SelectedElements.ThemeName = "EDVTheme";
            // 
            // TabPage_TestNodes
            // 
            this.TabPage_TestNodes.Controls.Add(this.Selector_Tests);
            this.TabPage_TestNodes.Name = "TabPage_TestNodes";
            this.TabPage_TestNodes.Text = "Test Nodes";
            // 
            // Selector_Tests
            // 
            this.Selector_Tests.Name = "Selector_Tests";
            this.Selector_Tests.TabIndex = 0;
            // 
            // TabPage_FaultGroupNodes
            // 
            this.TabPage_FaultGroupNodes.Controls.Add(this.CheckBox_DisplayMainteanceType);
            this.TabPage_FaultGroupNodes.Controls.Add(this.Label_DescriptionType);
            this.TabPage_FaultGroupNodes.Controls.Add(this.ComboBox_FGDescriptionType);
            this.TabPage_FaultGroupNodes.Controls.Add(this.Label_RepairItemFormat);
            this.TabPage_FaultGroupNodes.Controls.Add(this.TextBox_RepairItemFormat);
            this.TabPage_FaultGroupNodes.Controls.Add(this.Selector_FaultGroups);
            this.TabPage_FaultGroupNodes.Name = "TabPage_FaultGroupNodes";
            this.TabPage_FaultGroupNodes.Text = "Fault Group Nodes";
            // 
            // CheckBox_DisplayMainteanceType
            // 
            this.CheckBox_DisplayMainteanceType.AutoSize = true;
            this.CheckBox_DisplayMainteanceType.Name = "CheckBox_DisplayMainteanceType";
            this.CheckBox_DisplayMainteanceType.TabIndex = 0;
            this.CheckBox_DisplayMainteanceType.Text = "Show repair type with Size";
            this.CheckBox_DisplayMainteanceType.CheckedChanged += new System.EventHandler(this.CheckBox_DisplayMainteanceType_CheckedChanged);
            // 
            // Label_DescriptionType
            // 
            this.Label_DescriptionType.AutoSize = true;
            this.Label_DescriptionType.Name = "Label_DescriptionType";
            this.Label_DescriptionType.Text = "Description Type";
            this.Label_DescriptionType.ThemeName = "EDVTheme";
            // 
            // ComboBox_FGDescriptionType
            // 
            this.ComboBox_FGDescriptionType.DropDownStyle = Telerik.WinControls.UI.RadDropDownStyle.DropDownList;
            this.ComboBox_FGDescriptionType.Name = "ComboBox_FGDescriptionType";
            this.ComboBox_FGDescriptionType.TabIndex = 1;
            this.ComboBox_FGDescriptionType.SelectedIndexChanged += new System.EventHandler(this.ComboBox_FGDescriptionType_SelectedIndexChanged);
            // 
            // Label_RepairItemFormat
            // 
            this.Label_RepairItemFormat.AutoSize = true;
            this.Label_RepairItemFormat.Name = "Label_RepairItemFormat";
            this.Label_RepairItemFormat.Text = "Repair Item Display Format";
            this.Label_RepairItemFormat.ThemeName = "EDVTheme";
            // 
            // TextBox_RepairItemFormat
            // 
            this.TextBox_RepairItemFormat.Name = "TextBox_RepairItemFormat";
            this.TextBox_RepairItemFormat.Size = new System.Drawing.Size(100, 24);
            this.TextBox_RepairItemFormat.TabIndex = 2;
            this.TextBox_RepairItemFormat.TextChanged += new System.EventHandler(this.TextBox_RepairItemFormat_TextChanged);
            // 
            // Selector_FaultGroups
            // 
            this.Selector_FaultGroups.Name = "Selector_FaultGroups";
            this.Selector_FaultGroups.TabIndex = 3;
            // 
            // NodeLayoutPaintSettingsControl2
            // 
            this.Controls.Add(this.Label_NodeWidth);
            this.Controls.Add(this.TextBox_NodeWidth);
            this.Controls.Add(this.TitleBar_SelectedNodeElements);
            this.Controls.Add(this.PageView_SelectedElements);
            this.Name = "NodeLayoutPaintSettingsControl2";
            this.Size = new System.Drawing.Size(442, 443);
            this.PageView_SelectedElements.SelectedPage = this.TabPage_TestNodes;
            this.TabPage_FaultGroupNodes.ResumeLayout(false);
            this.TabPage_FaultGroupNodes.PerformLayout();
            this.TabPage_TestNodes.ResumeLayout(false);
            this.PageView_SelectedElements.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
