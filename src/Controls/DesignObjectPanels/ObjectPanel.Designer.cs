namespace EVRALIX.Controls.DesignObjectPanels
{
    partial class ObjectPanel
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
            if ((disposing) && (components != null))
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
            this.tabControl1 = new EVRALIX.Controls.TabControl();
            this.TabPage_Details = new EVRALIX.Controls.TabPage();
            this.TabPage_Attributes = new EVRALIX.Controls.TabPage();
            this.TabPage_FailureModes = new EVRALIX.Controls.TabPage();
            this.SuspendLayout();
            // 
            // tabControl1
            // 
            this.tabControl1.AccessibleRole = System.Windows.Forms.AccessibleRole.PageTabList;
            this.tabControl1.Animation = EVRALIX.Controls.Animation.Vertical;
            this.tabControl1.Appearance = EVRALIX.Controls.VisualAppearance.Buttons;
            this.tabControl1.AutoFill = false;
            this.tabControl1.AutoHeightPerTab = false;
            this.tabControl1.AutoHideArrows = true;
            this.tabControl1.BackColor = System.Drawing.SystemColors.Control;
            this.tabControl1.Controls.Add(this.TabPage_Details);
            this.tabControl1.Controls.Add(this.TabPage_Attributes);
            this.tabControl1.Controls.Add(this.TabPage_FailureModes);
            this.tabControl1.CurveBorderShape = EVRALIX.Controls.CurveBorderShape.All;
            this.tabControl1.CurveRadius = 1;
            this.tabControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tabControl1.DrawMode = System.Windows.Forms.TabDrawMode.OwnerDrawFixed;
            this.tabControl1.EasingSpeed = 5;
            this.tabControl1.EasingType = EVRALIX.Controls.TabPageAnimationType.EaseOut;
            this.tabControl1.ItemPadding = new System.Drawing.Point(1, 1);
            this.tabControl1.ItemSize = new System.Drawing.Size(0, 0);
            this.tabControl1.ItemSizeMode = EVRALIX.Controls.TabItemSizeMode.Fixed;
            this.tabControl1.Location = new System.Drawing.Point(0, 0);
            this.tabControl1.MultiRow = true;
            this.tabControl1.Name = "tabControl1";
            this.tabControl1.NormalStateColor = System.Drawing.SystemColors.Control;
            this.tabControl1.SelectedStateColor = System.Drawing.SystemColors.Control;
            this.tabControl1.SelectedTabIndex = 0;
            this.tabControl1.SelectedTextColor = System.Drawing.SystemColors.ControlText;
            this.tabControl1.ShowBorder = true;
            this.tabControl1.ShowFocusRect = true;
            this.tabControl1.ShowHeaderLine = false;
            this.tabControl1.ShowTabButton = false;
            this.tabControl1.ShowTabImage = true;
            this.tabControl1.ShowTabPreview = false;
            this.tabControl1.Size = new System.Drawing.Size(425, 426);
            this.tabControl1.TabIndex = 47;
            this.tabControl1.TabStateColor = System.Drawing.SystemColors.Control;
            this.tabControl1.TabStop = false;
            this.tabControl1.TextAlignment = System.Drawing.ContentAlignment.BottomCenter;
            this.tabControl1.TextVisible = false;
            // 
            // TabPage_Details
            // 
            this.TabPage_Details.BackColor = System.Drawing.Color.Empty;
            this.TabPage_Details.Location = new System.Drawing.Point(0, 47);
            this.TabPage_Details.Name = "TabPage_Details";
            this.TabPage_Details.Image = global::EVRALIX.DesignManagement.UIControls.Properties.Resources.image_550;
            this.TabPage_Details.ImageIndex = 0;
            this.TabPage_Details.ImageKey = "";
            this.TabPage_Details.MouseOverImage = null;
            this.TabPage_Details.NormalStateBackImage = null;
            this.TabPage_Details.NormalStateColor = System.Drawing.Color.Empty;
            this.TabPage_Details.Padding = new System.Windows.Forms.Padding(3);
            this.TabPage_Details.SelectedStateBackImage = null;
            this.TabPage_Details.SelectedStateColor = System.Drawing.Color.Empty;
            this.TabPage_Details.Size = new System.Drawing.Size(427, 205);
            this.TabPage_Details.TabIndex = 0;
            this.TabPage_Details.Text = "Design";
            this.TabPage_Details.TextPosition = new System.Drawing.Point(20, 3);
            // 
            // TabPage_Attributes
            // 
            this.TabPage_Attributes.BackColor = System.Drawing.Color.Empty;
            this.TabPage_Attributes.Location = new System.Drawing.Point(0, 47);
            this.TabPage_Attributes.Name = "TabPage_Attributes";
            this.TabPage_Attributes.Image = global::EVRALIX.DesignManagement.UIControls.Properties.Resources.Settings_Attributes;
            this.TabPage_Attributes.ImageIndex = 0;
            this.TabPage_Attributes.ImageKey = "";
            this.TabPage_Attributes.MouseOverImage = null;
            this.TabPage_Attributes.NormalStateBackImage = null;
            this.TabPage_Attributes.NormalStateColor = System.Drawing.Color.Empty;
            this.TabPage_Attributes.Padding = new System.Windows.Forms.Padding(3);
            this.TabPage_Attributes.SelectedStateBackImage = null;
            this.TabPage_Attributes.SelectedStateColor = System.Drawing.Color.Empty;
            this.TabPage_Attributes.Size = new System.Drawing.Size(427, 205);
            this.TabPage_Attributes.TabIndex = 1;
            this.TabPage_Attributes.Text = "Attributes";
            this.TabPage_Attributes.TextPosition = new System.Drawing.Point(22, 3);
            // 
            // TabPage_FailureModes
            // 
            this.TabPage_FailureModes.BackColor = System.Drawing.Color.Empty;
            this.TabPage_FailureModes.Location = new System.Drawing.Point(0, 47);
            this.TabPage_FailureModes.Name = "TabPage_FailureModes";
            this.TabPage_FailureModes.Image = global::EVRALIX.DesignManagement.UIControls.Properties.Resources.String_Windows_Database_16x16;
            this.TabPage_FailureModes.ImageIndex = 0;
            this.TabPage_FailureModes.ImageKey = "";
            this.TabPage_FailureModes.MouseOverImage = null;
            this.TabPage_FailureModes.NormalStateBackImage = null;
            this.TabPage_FailureModes.NormalStateColor = System.Drawing.Color.Empty;
            this.TabPage_FailureModes.Padding = new System.Windows.Forms.Padding(3);
            this.TabPage_FailureModes.SelectedStateBackImage = null;
            this.TabPage_FailureModes.SelectedStateColor = System.Drawing.Color.Empty;
            this.TabPage_FailureModes.Size = new System.Drawing.Size(427, 205);
            this.TabPage_FailureModes.TabIndex = 2;
            this.TabPage_FailureModes.Text = "Failure Modes";
            this.TabPage_FailureModes.TextPosition = new System.Drawing.Point(49, 2);
            // 
            // ObjectPanel
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(4F, 16F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.tabControl1);
            this.Name = "ObjectPanel";
            this.Size = new System.Drawing.Size(425, 426);
            this.Font = new System.Drawing.Font("Segoe UI", 7.875F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.ResumeLayout(false);

        }

        #endregion

        private EVRALIX.Controls.TabControl tabControl1;
        private EVRALIX.Controls.TabPage TabPage_Details;
        private EVRALIX.Controls.TabPage TabPage_Attributes;
        private EVRALIX.Controls.TabPage TabPage_FailureModes;
    }
}
