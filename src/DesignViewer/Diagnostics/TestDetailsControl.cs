/*
 * Shows the name and description of one test object in a WinForms user control built from Telerik
 * labels and a text box. Setting the Test property copies the object's fields into the controls,
 * and assigning null blanks them. On load and on font change the controls are placed at fixed
 * 49-pixel offsets, and on every resize the description box is stretched to fill the rest of the
 * client area.
 */
using EVRALIX.Project.Tests;
using System;
using System.Drawing;
using System.Windows.Forms;
using Telerik.WinControls.UI;

namespace DesignViewer.Diagnostics
{
    public class TestDetailsControl : UserControl
    {
        Test _test;
        private System.ComponentModel.IContainer components;
        private RadLabel Label_NameValue;
        private RadLabel Label_Description;
        private RadTextBoxControl TextBox_Description;
        private RadLabel Label_NameLabel;

        public EVRALIX.Project.Tests.Test Test
        {
            get
            {
                return _test;
            }

            set
            {
                // Assigning the same reference, or null when already null, returns early and
                // leaves the shown text as it is.
                if (_test == value)
                    return;//no nothing if the new value is the same
                _test = value;
                if (_test == null)
                {
                    Label_NameValue.Text = "";
                    TextBox_Description.Text = string.Empty;
                }
                else
                {
                    Label_NameValue.Text = _test.Name;
                    TextBox_Description.Text = _test.Description;
                }                    
            }
        }

        public TestDetailsControl()
        {
            InitializeComponent();
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // InitializeLayout ends by calling ResizeLayout, so positions are set before the text
            // box is sized.
            InitializeLayout();
        }

        protected override void OnFontChanged(EventArgs e)
        {
            base.OnFontChanged(e);

            InitializeLayout();
        }

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);

            ResizeLayout();
        }

        void InitializeLayout()
        {
            SuspendLayout();
            //Left, top aligned controls
            Label_NameLabel.Left = Label_Description.Left = TextBox_Description.Left = 49;
            // With the name label at left 49 and designer width 93, its right edge is 142, so the
            // value label starts at 191.
            Label_NameValue.Left = Label_NameLabel.Right + 49;
            Label_NameLabel.Top = Label_NameValue.Top = 49;
            Label_Description.Top = Label_NameLabel.Bottom + 49;
            TextBox_Description.Top = Label_Description.Bottom + 49;

            ResizeLayout();
            // Passing false skips an immediate layout pass after the batched position changes.
            ResumeLayout(false);
        }

        void ResizeLayout()
        {
            SuspendLayout();
            //Bottom, Right aligned controls
            var size = this.ClientSize;
            // For a 400x500 client area, the box top is 257 (49+55+49+55+49), giving width 302 and
            // height 194.
            TextBox_Description.Width = size.Width - TextBox_Description.Left - 49;
            TextBox_Description.Height = size.Height - TextBox_Description.Top - 49;
            ResumeLayout(false);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Positions set here are replaced by InitializeLayout when the control loads.
        /// </summary>
        private void InitializeComponent()
        {
            Label_NameLabel = new RadLabel();
            Label_NameValue = new RadLabel();
            Label_Description = new RadLabel();
            TextBox_Description = new RadTextBoxControl();
            SuspendLayout();
            // 
            // Label_NameLabel
            // 
            Label_NameLabel.AutoSize = false;
            Label_NameLabel.Location = new Point(18, 1);
            Label_NameLabel.Name = "Label_NameLabel";
            Label_NameLabel.Size = new Size(93, 55);
            Label_NameLabel.TabIndex = 20;
            Label_NameLabel.Text = "Test Name:";
            // 
            // Label_NameValue
            // 
            Label_NameValue.AutoSize = false;
            Label_NameValue.Location = new Point(116, 1);
            Label_NameValue.Name = "Label_NameValue";
            Label_NameValue.Size = new Size(78, 55);
            Label_NameValue.TabIndex = 48;
            Label_NameValue.Text = "Test Name:";
            // 
            // Label_Description
            // 
            Label_Description.AutoSize = false;
            Label_Description.Location = new Point(18, 83);
            Label_Description.Name = "Label_Description";
            Label_Description.Size = new Size(199, 55);
            Label_Description.TabIndex = 49;
            Label_Description.Text = "Description:";
            // 
            // TextBox_Description
            // 
            TextBox_Description.AutoSize = false;
            TextBox_Description.BackColor = Color.White;
            TextBox_Description.Location = new Point(49, 39);
            TextBox_Description.Name = "TextBox_Description";
            TextBox_Description.Size = new Size(252, 253);
            TextBox_Description.TabIndex = 22;
            TextBox_Description.TabStop = false;
            // 
            // TestDetailsControl
            // 
            AutoScaleDimensions = new SizeF(4F, 16F);
            AutoScaleMode = AutoScaleMode.None;
            Controls.Add(TextBox_Description);
            Controls.Add(Label_Description);
            Controls.Add(Label_NameValue);
            Controls.Add(Label_NameLabel);
            Name = "TestDetailsControl";
            Size = new Size(254, 12);
            ResumeLayout(true);
            PerformLayout();
        }
    }
}
