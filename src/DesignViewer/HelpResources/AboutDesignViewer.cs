/*
 * An About dialog that fills its labels with the export and publish tool names and versions from a
 * project (or a not-available text when there is none), the program's own assembly version and the
 * database version, and paints every top-level control in the default background colour. The
 * layout is not taken from the designer positions: each time the form loads or its font changes,
 * InitializeLayout measures the font, positions the controls in rows and columns spaced by that
 * measurement, sizes the window to fit, and centres it on the primary screen. InitializeComponent
 * must run before anything else touches the controls.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Reflection;

namespace DesignViewer.HelpResources
{
    public class AboutDesignViewer : Telerik.WinControls.UI.RadForm
    {
        public AboutDesignViewer(EVRALIX.Project.ProjectData design)
        {
            // The labels written below are only created here, so this call has to come first.
            InitializeComponent();

            // With no project, both tool labels get the not-available resource text and
            // design.Version is never read.
            if (design != null) {
                Label_DesignToolValue.Text = design.Version.ExportTool.Name + " " + design.Version.ExportTool.Version;
                Label_PublishingToolValue.Text = design.Version.PublishTool.Name + " " + design.Version.PublishTool.Version;
            } else {
                Label_DesignToolValue.Text = EDVResources.Text_NA;
                Label_PublishingToolValue.Text = EDVResources.Text_NA;
            }

            Label_ViewVersionValue.Text = AssemblyVersion;

            this.BackColor = EVRALIX.Draw.DefaultColors.ControlBackground;
            Label_DatabaseVersionValue.Text = EVRALIX.Project.ProjectData.DatabaseVersion.ToString();
            // Only the form's direct children are recoloured; the labels nested inside the group
            // box are not reached by this loop.
            foreach (Control childControl in this.Controls) {
                childControl.BackColor = EVRALIX.Draw.DefaultColors.ControlBackground;
            }
        }

        //Properties
        #region Properties
        public static string AssemblyVersion {
            get {
                Version assemblyVersion = Assembly.GetAssembly(typeof(AboutDesignViewer)).GetName().Version;
                if (string.IsNullOrEmpty(Program.BuildExtension)) {
                    return string.Format(EDVResources.Text_Version1Params, assemblyVersion.Major, assemblyVersion.Minor, assemblyVersion.Build);
                } else {
                    return string.Format(EDVResources.Text_Version2Params, assemblyVersion.Major, assemblyVersion.Minor, assemblyVersion.Build, Program.BuildExtension);
                }
            }
        }
        #endregion

        //Events
        #region Events
        protected override void OnLoad(EventArgs e) {
            base.OnLoad(e);

            // The designer sizes are only a starting point, and this pass replaces them once the
            // form is about to appear.
            this.InitializeLayout();
        }
        protected override void OnFontChanged(EventArgs e) {
            base.OnFontChanged(e);

            // The padding comes from font measurements, so a new font needs a new layout.
            this.InitializeLayout();
        }
        #endregion

        //Initialize Layout
        #region InitializeLayout
        private void InitializeLayout() {
            // Layout is held back while many positions change and is resumed at the end of the
            // method.
            this.SuspendLayout();

            //Get padding
            int horizontalPadding = 0;
            int verticalPadding = 0;
            // With one unit, a measured "M" of 15 by 25 pixels gives 15 across and 12 down,
            // because the division is in integers.
            this.GetPadding(1, ref horizontalPadding, ref verticalPadding);

            //Left column
            pictureBox1.Left = Label_ViewVersionLabel.Left = GroupBox_DataVersions.Left = Label_Copyright.Left = horizontalPadding;
            pictureBox2.Left = Label_ProgramTitle.Left = pictureBox1.Right + horizontalPadding;
            Label_ViewVersionValue.Left = Label_ViewVersionLabel.Right + horizontalPadding;

            //Move Labels Left
            int width = 0;
            // The three captions are right-aligned on one edge. With widths 150, 180 and 220 and a
            // padding of 15, the edge is at 235, so their Left values are 85, 55 and 15, and the
            // value labels start at 250.
            foreach (Telerik.WinControls.UI.RadLabel label in new Telerik.WinControls.UI.RadLabel[] { Label_DesignToolLabel, Label_PublishingToolLabel, Label_DatabaseVersionLabel }) {
                if (label.Width > width) { width = label.Width; }
            }
            width += horizontalPadding;
            Label_DesignToolLabel.Left = width - Label_DesignToolLabel.Width;
            Label_PublishingToolLabel.Left = width - Label_PublishingToolLabel.Width;
            Label_DatabaseVersionLabel.Left = width - Label_DatabaseVersionLabel.Width;

            //Set Labels
            Label_DesignToolValue.Left = Label_PublishingToolValue.Left = Label_DatabaseVersionValue.Left = width + horizontalPadding;
            pictureBox1.Top = pictureBox2.Top = verticalPadding;

            //Icon labels
            Label_ProgramTitle.Top = pictureBox2.Bottom + verticalPadding;
            Label_ViewVersionLabel.Top = Label_ViewVersionValue.Top = pictureBox1.Bottom + verticalPadding;

            GroupBox_DataVersions.Top = Label_ViewVersionLabel.Bottom + verticalPadding;
            // These tops are relative to the group box, so the first row starts below its header,
            // with half a padding of space.
            Label_DesignToolLabel.Top = Label_DesignToolValue.Top = GroupBox_DataVersions.GroupBoxElement.Header.Size.Height + verticalPadding / 2;
            Label_PublishingToolLabel.Top = Label_PublishingToolValue.Top = Label_DesignToolLabel.Bottom + verticalPadding;
            Label_DatabaseVersionLabel.Top = Label_DatabaseVersionValue.Top = Label_PublishingToolLabel.Bottom + verticalPadding;
            GroupBox_DataVersions.Height = Label_DatabaseVersionLabel.Bottom + verticalPadding;
            Label_Copyright.Top = GroupBox_DataVersions.Bottom + verticalPadding;

            //Set Window Size
            int borderWidth = this.Width - this.ClientSize.Width;
            int borderHeight = this.Height - this.ClientSize.Height;
            int clientWidth = pictureBox2.Right + verticalPadding;
            Label_ProgramTitle.Width = pictureBox2.Width;
            int clientHeight = Label_Copyright.Bottom + verticalPadding;
            this.MinimumSize = new Size(clientWidth + borderWidth, clientHeight + borderHeight);
            this.Size = new Size(clientWidth + borderWidth, clientHeight + borderHeight);
            
            //Set Window Location
            int horizontal = Screen.PrimaryScreen.WorkingArea.Width / 2 - this.Width / 2;
            if (horizontal < 5) { horizontal = 5; }
            int vertical = Screen.PrimaryScreen.WorkingArea.Height / 2 - this.Height / 2;
            if (vertical < 5) { vertical = 5; }
            this.Location = new Point(horizontal, vertical);

            this.ResumeLayout();
        }

        /// <summary>The padding between laid-out items: units of the font's "M" width across and half its height down.</summary>
        private void GetPadding(int units, ref int horizontalPadding, ref int verticalPadding) {
            Size em = TextRenderer.MeasureText("M", this.Font);
            horizontalPadding = units * em.Width;
            verticalPadding = units * em.Height / 2;
        }
        #endregion

        //Form Events
        #region FormEvents
        protected override void Dispose(bool disposing) {
            // The designer container is created only when components need it, so it may be null
            // here.
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent() {
            this.Label_Copyright = new Telerik.WinControls.UI.RadLabel();
            this.Label_ViewVersionValue = new Telerik.WinControls.UI.RadLabel();
            this.Label_ViewVersionLabel = new Telerik.WinControls.UI.RadLabel();
            this.pictureBox2 = new Telerik.WinControls.UI.RadPictureBox();
            this.pictureBox1 = new Telerik.WinControls.UI.RadPictureBox();
            this.EDVTheme = new DesignViewer.Themes.EDVTheme();
            this.Label_DatabaseVersionValue = new Telerik.WinControls.UI.RadLabel();
            this.Label_DesignToolLabel = new Telerik.WinControls.UI.RadLabel();
            this.Label_DesignToolValue = new Telerik.WinControls.UI.RadLabel();
            this.Label_PublishingToolValue = new Telerik.WinControls.UI.RadLabel();
            this.Label_PublishingToolLabel = new Telerik.WinControls.UI.RadLabel();
            this.Label_DatabaseVersionLabel = new Telerik.WinControls.UI.RadLabel();
            this.GroupBox_DataVersions = new Telerik.WinControls.UI.RadGroupBox();
            this.Label_ProgramTitle = new Telerik.WinControls.UI.RadLabel();
            ((System.ComponentModel.ISupportInitialize)(this.Label_Copyright)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.Label_ViewVersionValue)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.Label_ViewVersionLabel)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.Label_DatabaseVersionValue)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.Label_DesignToolLabel)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.Label_DesignToolValue)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.Label_PublishingToolValue)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.Label_PublishingToolLabel)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.Label_DatabaseVersionLabel)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.GroupBox_DataVersions)).BeginInit();
            this.GroupBox_DataVersions.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.Label_ProgramTitle)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
            this.SuspendLayout();
            // 
            // Label_Copyright
            // 
            this.Label_Copyright.Font = new System.Drawing.Font("Segoe UI", 14F);
            this.Label_Copyright.ForeColor = System.Drawing.Color.FromArgb(13, 68, 212);
            this.Label_Copyright.Location = new System.Drawing.Point(80, 213);
            this.Label_Copyright.Name = "Label_Copyright";
            this.Label_Copyright.Size = new System.Drawing.Size(214, 84);
            this.Label_Copyright.TabIndex = 0;
            this.Label_Copyright.Text = "Copyright ©2014 Obtarex Associates, Inc. All rights reserved.";
            this.Label_Copyright.ThemeName = "EDVTheme";
            // 
            // Label_ViewVersionValue
            // 
            this.Label_ViewVersionValue.Font = new System.Drawing.Font("Segoe UI", 14F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            this.Label_ViewVersionValue.ForeColor = System.Drawing.Color.FromArgb(13, 68, 212);
            this.Label_ViewVersionValue.Location = new System.Drawing.Point(171, 215);
            this.Label_ViewVersionValue.Name = "Label_ViewVersionValue";
            this.Label_ViewVersionValue.Size = new System.Drawing.Size(119, 24);
            this.Label_ViewVersionValue.TabIndex = 1;
            this.Label_ViewVersionValue.Text = "1.0.0";
            this.Label_ViewVersionValue.ThemeName = "EDVTheme";
            // 
            // Label_ViewVersionLabel
            // 
            this.Label_ViewVersionLabel.Font = new System.Drawing.Font("Segoe UI", 14F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 0);
            this.Label_ViewVersionLabel.ForeColor = System.Drawing.Color.FromArgb(13, 68, 212);
            this.Label_ViewVersionLabel.Location = new System.Drawing.Point(80, 215);
            this.Label_ViewVersionLabel.Name = "Label_ViewVersionLabel";
            this.Label_ViewVersionLabel.Size = new System.Drawing.Size(201, 24);
            this.Label_ViewVersionLabel.TabIndex = 2;
            this.Label_ViewVersionLabel.Text = "Design Viewer Version:";
            this.Label_ViewVersionLabel.ThemeName = "EDVTheme";
            // 
            // pictureBox2
            // 
            this.pictureBox2.Image = global::DesignViewer.Properties.Resources.Logo_Blue__300_x_94_;
            this.pictureBox2.Location = new System.Drawing.Point(216, 20);
            this.pictureBox2.Name = "pictureBox2";
            this.pictureBox2.Size = new System.Drawing.Size(122, 217);
            this.pictureBox2.TabIndex = 2;
            this.pictureBox2.TabStop = false;
            this.pictureBox2.ThemeName = "EDVTheme";
            // 
            // pictureBox1
            // 
            this.pictureBox1.Image = global::DesignViewer.Properties.Resources.DiagProject128;
            this.pictureBox1.Location = new System.Drawing.Point(80, 20);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(218, 218);
            this.pictureBox1.TabIndex = 1;
            this.pictureBox1.TabStop = false;
            this.pictureBox1.ThemeName = "EDVTheme";
            // 
            // Label_DatabaseVersionValue
            // 
            this.Label_DatabaseVersionValue.Font = new System.Drawing.Font("Segoe UI", 14F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            this.Label_DatabaseVersionValue.ForeColor = System.Drawing.Color.FromArgb(13, 68, 212);
            this.Label_DatabaseVersionValue.Location = new System.Drawing.Point(219, 199);
            this.Label_DatabaseVersionValue.Name = "Label_DatabaseVersionValue";
            this.Label_DatabaseVersionValue.Size = new System.Drawing.Size(220, 24);
            this.Label_DatabaseVersionValue.TabIndex = 3;
            this.Label_DatabaseVersionValue.Text = "138";
            this.Label_DatabaseVersionValue.ThemeName = "EDVTheme";
            // 
            // Label_DesignToolLabel
            // 
            this.Label_DesignToolLabel.Font = new System.Drawing.Font("Segoe UI", 14F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 0);
            this.Label_DesignToolLabel.ForeColor = System.Drawing.Color.FromArgb(13, 68, 212);
            this.Label_DesignToolLabel.Location = new System.Drawing.Point(116, 24);
            this.Label_DesignToolLabel.Name = "Label_DesignToolLabel";
            this.Label_DesignToolLabel.Size = new System.Drawing.Size(6, 24);
            this.Label_DesignToolLabel.TabIndex = 0;
            this.Label_DesignToolLabel.Text = "Database Version:";
            this.Label_DesignToolLabel.ThemeName = "EDVTheme";
            // 
            // Label_DesignToolValue
            // 
            this.Label_DesignToolValue.Font = new System.Drawing.Font("Segoe UI", 14F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            this.Label_DesignToolValue.ForeColor = System.Drawing.Color.FromArgb(13, 68, 212);
            this.Label_DesignToolValue.Location = new System.Drawing.Point(219, 24);
            this.Label_DesignToolValue.Name = "Label_DesignToolValue";
            this.Label_DesignToolValue.Size = new System.Drawing.Size(171, 24);
            this.Label_DesignToolValue.TabIndex = 4;
            this.Label_DesignToolValue.Text = "DesignCore 8.2";
            this.Label_DesignToolValue.ThemeName = "EDVTheme";
            // 
            // Label_PublishingToolValue
            // 
            this.Label_PublishingToolValue.Font = new System.Drawing.Font("Segoe UI", 14F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            this.Label_PublishingToolValue.ForeColor = System.Drawing.Color.FromArgb(13, 68, 212);
            this.Label_PublishingToolValue.Location = new System.Drawing.Point(219, 94);
            this.Label_PublishingToolValue.Name = "Label_PublishingToolValue";
            this.Label_PublishingToolValue.Size = new System.Drawing.Size(3, 24);
            this.Label_PublishingToolValue.TabIndex = 4;
            this.Label_PublishingToolValue.Text = "DivingBoard 8.4";
            this.Label_PublishingToolValue.ThemeName = "EDVTheme";
            // 
            // Label_PublishingToolLabel
            // 
            this.Label_PublishingToolLabel.Font = new System.Drawing.Font("Segoe UI", 14F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 0);
            this.Label_PublishingToolLabel.ForeColor = System.Drawing.Color.FromArgb(13, 68, 212);
            this.Label_PublishingToolLabel.Location = new System.Drawing.Point(69, 95);
            this.Label_PublishingToolLabel.Name = "Label_PublishingToolLabel";
            this.Label_PublishingToolLabel.Size = new System.Drawing.Size(221, 24);
            this.Label_PublishingToolLabel.TabIndex = 1;
            this.Label_PublishingToolLabel.Text = "and Publishing Tool:";
            this.Label_PublishingToolLabel.ThemeName = "EDVTheme";
            // 
            // Label_DatabaseVersionLabel
            // 
            this.Label_DatabaseVersionLabel.Font = new System.Drawing.Font("Segoe UI", 14F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 0);
            this.Label_DatabaseVersionLabel.ForeColor = System.Drawing.Color.FromArgb(13, 68, 212);
            this.Label_DatabaseVersionLabel.Location = new System.Drawing.Point(81, 199);
            this.Label_DatabaseVersionLabel.Name = "Label_DatabaseVersionLabel";
            this.Label_DatabaseVersionLabel.Size = new System.Drawing.Size(222, 24);
            this.Label_DatabaseVersionLabel.TabIndex = 3;
            this.Label_DatabaseVersionLabel.Text = "Compatible with Design Data:";
            this.Label_DatabaseVersionLabel.ThemeName = "EDVTheme";
            // 
            // GroupBox_DataVersions
            // 
            this.GroupBox_DataVersions.AccessibleRole = System.Windows.Forms.AccessibleRole.Grouping;
            this.GroupBox_DataVersions.Controls.Add(this.Label_DatabaseVersionValue);
            this.GroupBox_DataVersions.Controls.Add(this.Label_DesignToolLabel);
            this.GroupBox_DataVersions.Controls.Add(this.Label_DatabaseVersionLabel);
            this.GroupBox_DataVersions.Controls.Add(this.Label_DesignToolValue);
            this.GroupBox_DataVersions.Controls.Add(this.Label_PublishingToolLabel);
            this.GroupBox_DataVersions.Controls.Add(this.Label_PublishingToolValue);
            this.GroupBox_DataVersions.HeaderMargin = new System.Windows.Forms.Padding(1);
            this.GroupBox_DataVersions.HeaderText = "Design Data Version";
            this.GroupBox_DataVersions.Location = new System.Drawing.Point(80, 223);
            this.GroupBox_DataVersions.Name = "GroupBox_DataVersions";
            this.GroupBox_DataVersions.Size = new System.Drawing.Size(224, 5);
            this.GroupBox_DataVersions.TabIndex = 7;
            this.GroupBox_DataVersions.Text = "Design Data Version";
            this.GroupBox_DataVersions.ThemeName = "EDVTheme";
            // 
            // Label_ProgramTitle
            // 
            this.Label_ProgramTitle.AutoSize = false;
            this.Label_ProgramTitle.Font = new System.Drawing.Font("Segoe UI", 40.8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            this.Label_ProgramTitle.Location = new System.Drawing.Point(216, 221);
            this.Label_ProgramTitle.Name = "Label_ProgramTitle";
            this.Label_ProgramTitle.Size = new System.Drawing.Size(122, 69);
            this.Label_ProgramTitle.TabIndex = 0;
            this.Label_ProgramTitle.Text = "Default Name of Viewer";
            this.Label_ProgramTitle.TextAlignment = System.Drawing.ContentAlignment.TopCenter;
            // 
            // AboutDesignViewer
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(548, 304);
            this.Controls.Add(this.Label_ProgramTitle);
            this.Controls.Add(this.GroupBox_DataVersions);
            this.Controls.Add(this.Label_ViewVersionValue);
            this.Controls.Add(this.Label_Copyright);
            this.Controls.Add(this.pictureBox2);
            this.Controls.Add(this.pictureBox1);
            this.Controls.Add(this.Label_ViewVersionLabel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "AboutDesignViewer";
            // 
            // 
            // 
            this.RootElement.ApplyShapeToControl = true;
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.ShowItemToolTips = false;
            this.Text = "About";
            this.ThemeName = "EDVTheme";
            ((System.ComponentModel.ISupportInitialize)(this.Label_Copyright)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.Label_ViewVersionValue)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.Label_ViewVersionLabel)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.Label_DatabaseVersionValue)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.Label_DesignToolLabel)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.Label_DesignToolValue)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.Label_PublishingToolValue)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.Label_PublishingToolLabel)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.Label_DatabaseVersionLabel)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.GroupBox_DataVersions)).EndInit();
            this.GroupBox_DataVersions.ResumeLayout(false);
            this.GroupBox_DataVersions.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.Label_ProgramTitle)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion Windows Form Designer generated code
        #endregion

        //Declaratives
        #region Declaratives

        //Controls
        private Telerik.WinControls.UI.RadPictureBox pictureBox1;
        private Telerik.WinControls.UI.RadPictureBox pictureBox2;
        private Telerik.WinControls.UI.RadLabel Label_DatabaseVersionValue;
        private Telerik.WinControls.UI.RadLabel Label_ViewVersionValue;
        private Telerik.WinControls.UI.RadLabel Label_PublishingToolValue;
        private Telerik.WinControls.UI.RadLabel Label_DesignToolValue;
        private Telerik.WinControls.UI.RadLabel Label_DatabaseVersionLabel;
        private Telerik.WinControls.UI.RadLabel Label_ViewVersionLabel;
        private Telerik.WinControls.UI.RadLabel Label_PublishingToolLabel;
        private Telerik.WinControls.UI.RadLabel Label_DesignToolLabel;
        private Telerik.WinControls.UI.RadLabel Label_Copyright;
        private Themes.EDVTheme EDVTheme;
        private Telerik.WinControls.UI.RadGroupBox GroupBox_DataVersions;
        private Telerik.WinControls.UI.RadLabel Label_ProgramTitle;
        
        /// <summary>
        /// Designer component container, released in Dispose when it is not null.
        /// </summary>
        private System.ComponentModel.IContainer components;
        #endregion
    }
}
