namespace EVRALIX.Controls.DiagnosticFlow
{
    partial class NodeLayoutItemSelector2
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
            this.Button_MoveRight = new Telerik.WinControls.UI.RadButton();
            this.Button_MoveLeft = new Telerik.WinControls.UI.RadButton();
            this.Button_MoveAllRight = new Telerik.WinControls.UI.RadButton();
            this.Button_MoveAllLeft = new Telerik.WinControls.UI.RadButton();
            this.Button_MoveUp = new Telerik.WinControls.UI.RadButton();
            this.Button_MoveDown = new Telerik.WinControls.UI.RadButton();
            this.Label_Selected = new Telerik.WinControls.UI.RadLabel();
            this.Label_NotSelected = new Telerik.WinControls.UI.RadLabel();
            this.ListBox_NotSelected = new Telerik.WinControls.UI.RadListControl();
            this.ListBox_Selected = new Telerik.WinControls.UI.RadListControl();
            this.EDVTheme = new DesignViewer.Themes.EDVTheme();
            ((System.ComponentModel.ISupportInitialize)(this.Button_MoveRight)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.Button_MoveLeft)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.Button_MoveAllRight)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.Button_MoveAllLeft)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.Button_MoveUp)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.Button_MoveDown)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.Label_Selected)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.Label_NotSelected)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.ListBox_NotSelected)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.ListBox_Selected)).BeginInit();
            this.SuspendLayout();
            // 
            // Button_MoveRight
            // 
            this.Button_MoveRight.Location = new System.Drawing.Point(209, 21);
            this.Button_MoveRight.Name = "Button_MoveRight";
            this.Button_MoveRight.Size = new System.Drawing.Size(40, 24);
            this.Button_MoveRight.TabIndex = 0;
            this.Button_MoveRight.Text = ">";
            this.Button_MoveRight.ThemeName = "EDVTheme";
            this.Button_MoveRight.Click += new System.EventHandler(this.Button_MoveRight_Click);
            // 
            // Button_MoveLeft
            // 
            this.Button_MoveLeft.Location = new System.Drawing.Point(209, 51);
            this.Button_MoveLeft.Name = "Button_MoveLeft";
            this.Button_MoveLeft.Size = new System.Drawing.Size(40, 24);
            this.Button_MoveLeft.TabIndex = 1;
            this.Button_MoveLeft.Text = "<";
            this.Button_MoveLeft.ThemeName = "EDVTheme";
            this.Button_MoveLeft.Click += new System.EventHandler(this.Button_MoveLeft_Click);
            // 
            // Button_MoveAllRight
            // 
            this.Button_MoveAllRight.Location = new System.Drawing.Point(209, 81);
            this.Button_MoveAllRight.Name = "Button_MoveAllRight";
            this.Button_MoveAllRight.Size = new System.Drawing.Size(40, 24);
            this.Button_MoveAllRight.TabIndex = 2;
            this.Button_MoveAllRight.Text = ">>";
            this.Button_MoveAllRight.ThemeName = "EDVTheme";
            this.Button_MoveAllRight.Click += new System.EventHandler(this.Button_MoveAllRight_Click);
            // 
            // Button_MoveAllLeft
            // 
            this.Button_MoveAllLeft.Location = new System.Drawing.Point(209, 111);
            this.Button_MoveAllLeft.Name = "Button_MoveAllLeft";
            this.Button_MoveAllLeft.Size = new System.Drawing.Size(40, 24);
            this.Button_MoveAllLeft.TabIndex = 3;
            this.Button_MoveAllLeft.Text = "<<";
            this.Button_MoveAllLeft.ThemeName = "EDVTheme";
            this.Button_MoveAllLeft.Click += new System.EventHandler(this.Button_MoveAllLeft_Click);
            // 
            // Button_MoveUp
            // 
            this.Button_MoveUp.Location = new System.Drawing.Point(209, 141);
            this.Button_MoveUp.Name = "Button_MoveUp";
            this.Button_MoveUp.Size = new System.Drawing.Size(40, 24);
            this.Button_MoveUp.TabIndex = 4;
            this.Button_MoveUp.Text = "+";
            this.Button_MoveUp.ThemeName = "EDVTheme";
            this.Button_MoveUp.Click += new System.EventHandler(this.Button_MoveUp_Click);
            // 
            // Button_MoveDown
            // 
            this.Button_MoveDown.Location = new System.Drawing.Point(209, 171);
            this.Button_MoveDown.Name = "Button_MoveDown";
            this.Button_MoveDown.Size = new System.Drawing.Size(40, 24);
            this.Button_MoveDown.TabIndex = 5;
            this.Button_MoveDown.Text = "-";
            this.Button_MoveDown.ThemeName = "EDVTheme";
            this.Button_MoveDown.Click += new System.EventHandler(this.Button_MoveDown_Click);
            // 
            // Label_Selected
            // 
            this.Label_Selected.Location = new System.Drawing.Point(3, 3);
            this.Label_Selected.Name = "Label_Selected";
            this.Label_Selected.Size = new System.Drawing.Size(48, 18);
            this.Label_Selected.TabIndex = 6;
            this.Label_Selected.Text = "Selected";
            this.Label_Selected.ThemeName = "EDVTheme";
            // 
            // Label_NotSelected
            // 
            this.Label_NotSelected.Location = new System.Drawing.Point(255, 3);
            this.Label_NotSelected.Name = "Label_NotSelected";
            this.Label_NotSelected.Size = new System.Drawing.Size(72, 18);
            this.Label_NotSelected.TabIndex = 7;
            this.Label_NotSelected.Text = "Not Selected";
            this.Label_NotSelected.ThemeName = "EDVTheme";
            // 
            // ListBox_NotSelected
            // 
            this.ListBox_NotSelected.ItemHeight = 20;
            this.ListBox_NotSelected.Location = new System.Drawing.Point(255, 21);
            this.ListBox_NotSelected.Name = "ListBox_NotSelected";
            this.ListBox_NotSelected.SelectionMode = System.Windows.Forms.SelectionMode.MultiExtended;
            this.ListBox_NotSelected.Size = new System.Drawing.Size(200, 171);
            this.ListBox_NotSelected.TabIndex = 8;
            this.ListBox_NotSelected.ThemeName = "EDVTheme";
            // 
            // ListBox_Selected
            // 
            this.ListBox_Selected.ItemHeight = 20;
            this.ListBox_Selected.Location = new System.Drawing.Point(3, 21);
            this.ListBox_Selected.Name = "ListBox_Selected";
            this.ListBox_Selected.SelectionMode = System.Windows.Forms.SelectionMode.MultiExtended;
            this.ListBox_Selected.Size = new System.Drawing.Size(200, 171);
            this.ListBox_Selected.TabIndex = 9;
            this.ListBox_Selected.ThemeName = "EDVTheme";
            // 
            // NodeLayoutItemSelector2
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.Controls.Add(this.ListBox_NotSelected);
            this.Controls.Add(this.ListBox_Selected);
            this.Controls.Add(this.Label_NotSelected);
            this.Controls.Add(this.Label_Selected);
            this.Controls.Add(this.Button_MoveDown);
            this.Controls.Add(this.Button_MoveUp);
            this.Controls.Add(this.Button_MoveAllLeft);
            this.Controls.Add(this.Button_MoveAllRight);
            this.Controls.Add(this.Button_MoveLeft);
            this.Controls.Add(this.Button_MoveRight);
            this.Name = "NodeLayoutItemSelector2";
            this.Size = new System.Drawing.Size(460, 196);
            ((System.ComponentModel.ISupportInitialize)(this.Button_MoveRight)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.Button_MoveLeft)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.Button_MoveAllRight)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.Button_MoveAllLeft)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.Button_MoveUp)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.Button_MoveDown)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.Label_Selected)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.Label_NotSelected)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.ListBox_NotSelected)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.ListBox_Selected)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private Telerik.WinControls.UI.RadButton Button_MoveRight;
        private Telerik.WinControls.UI.RadButton Button_MoveLeft;
        private Telerik.WinControls.UI.RadButton Button_MoveAllRight;
        private Telerik.WinControls.UI.RadButton Button_MoveAllLeft;
        private Telerik.WinControls.UI.RadButton Button_MoveUp;
        private Telerik.WinControls.UI.RadButton Button_MoveDown;
        private Telerik.WinControls.UI.RadLabel Label_Selected;
        private Telerik.WinControls.UI.RadLabel Label_NotSelected;
        private Telerik.WinControls.UI.RadListControl ListBox_Selected;
        private Telerik.WinControls.UI.RadListControl ListBox_NotSelected;
        private DesignViewer.Themes.EDVTheme EDVTheme;
    }
}
