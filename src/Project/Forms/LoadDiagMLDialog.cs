/*
 * A file dialog extension that places one check box in the dialog's add-on area. LeaveOpen exposes
 * whether that box is checked.
 */
using System.Drawing;
using System.Windows.Forms;
using Telerik.WinControls;
using Telerik.WinControls.UI;

namespace EVRALIX.Project.Forms
{
    internal class LoadDiagMLDialog : FileDialogExtenders.FileDialogControlBase
    {
        #region Fields

        private System.ComponentModel.IContainer components;
        private CheckBox CheckBox_StatusBox;

        #endregion

        #region Properties

        /// <summary>
        /// Reads the check box directly, so no separate copy of the choice is kept.
        /// </summary>
        public bool LeaveOpen => CheckBox_StatusBox.Checked;

        #endregion

        #region Constructor

        public LoadDiagMLDialog()
        {
            // The check box is created here. LeaveOpen would throw a NullReferenceException if it
            // were read before this runs.
            InitializeComponent();
        }

        #endregion

        #region Dispose

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">
        /// true if managed resources should be disposed; otherwise, false.
        /// </param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion

        #region Component Designer generated code

        /// <summary>
        /// Layout is suspended while the check box and dialog properties are set, then resumed. The
        /// numbers and texts come from ResourceArrays and StringResolver lookups by index.
        /// </summary>
        private void InitializeComponent()
        {
            this.CheckBox_StatusBox = new CheckBox();
            this.SuspendLayout();
            //
            // CheckBox_StatusBox
            //
            this.CheckBox_StatusBox.AutoSize = ResourceArrays.GetInt32Element(0) != 0;
            this.CheckBox_StatusBox.Location = new Point(ResourceArrays.GetInt32Element(452), -1);
            this.CheckBox_StatusBox.Name = StringResolver.GetString(91236);
            this.CheckBox_StatusBox.Padding = new Padding(ResourceArrays.GetInt32Element(18), ResourceArrays.GetInt32Element(1), ResourceArrays.GetInt32Element(18), ResourceArrays.GetInt32Element(18));
            this.CheckBox_StatusBox.Size = new Size(ResourceArrays.GetInt32Element(105), ResourceArrays.GetInt32Element(84));
            this.CheckBox_StatusBox.TabIndex = ResourceArrays.GetInt32Element(1);
            this.CheckBox_StatusBox.Text = StringResolver.GetString(91386);
            this.CheckBox_StatusBox.UseVisualStyleBackColor = ResourceArrays.GetInt32Element(0) != 0;
            //
            // LoadDiagMLDialog
            //
            this.AutoScaleDimensions = new SizeF(ResourceArrays.GetSingleElement(4), ResourceArrays.GetSingleElement(16));
            this.AutoScaleMode = (AutoScaleMode)ResourceArrays.GetInt32Element(0);
            this.Controls.Add(this.CheckBox_StatusBox);
            this.AddonLocation = (FileDialogExtenders.AddonWindowLocation)ResourceArrays.GetInt32Element(2);
            this.Title = StringResolver.GetString(91214);
            this.DefaultButtonText = StringResolver.GetString(91578);
            this.Text = StringResolver.GetString(91220);
            this.Size = new Size(ResourceArrays.GetInt32Element(59), ResourceArrays.GetInt32Element(50));
            this.ResumeLayout(ResourceArrays.GetInt32Element(1) != 0);
            this.PerformLayout();
        }

        #endregion
    }
}
