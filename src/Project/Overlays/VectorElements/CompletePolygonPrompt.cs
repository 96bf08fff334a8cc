/*
 * A modal WinForms dialog asks how an unfinished polygon should be completed and hands back the
 * chosen option. ShowCompletionDialog blocks in ShowDialog, each button's click handler stores its
 * choice in PolygonCompletion and closes the form, and the method then returns that property.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace EVRALIX.Project.Overlays.VectorElements
{
    internal class CompletePolygonPrompt : Form
    {
        public enum PolygonCompletionChoice { CloseCurve = 0, CloseLine = 1, Delete = 2 }

        private System.ComponentModel.IContainer components;
        private Button Button_Delete;
        private Button Button_CloseCurve;
        private Button Button_CloseLine;
        private Label label1;

        public CompletePolygonPrompt()
        {
            InitializeComponent();
            // default returned when the dialog closes without a button click, e.g. through Alt+F4,
            // since the control box is hidden.
            PolygonCompletion = PolygonCompletionChoice.CloseCurve;
        }

        //the user's response to the prompt
        public PolygonCompletionChoice PolygonCompletion { get; private set; }

        //method used to open the dialog. this way the calling method doesn't have additional logic for setting/handling.  
        public PolygonCompletionChoice ShowCompletionDialog(IWin32Window owner)
        {
            // ShowDialog blocks until a click handler calls Close, so the property read next
            // already holds the user's choice.
            ShowDialog(owner);
            return PolygonCompletion;
        }

        //-----------------*** Handle Events ***-------------------

        private void Button_CloseLine_Click(object sender, EventArgs e)
        {
            PolygonCompletion = PolygonCompletionChoice.CloseLine;
            this.Close();
        }

        private void Button_CloseCurve_Click(object sender, EventArgs e)
        {
            PolygonCompletion = PolygonCompletionChoice.CloseCurve;
            this.Close();
        }

        private void Button_Delete_Click(object sender, EventArgs e)
        {
            PolygonCompletion = PolygonCompletionChoice.Delete;
            this.Close();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Close Line gets TabIndex 0, so it takes initial focus even though it sits between the
        /// other two buttons.
        /// </summary>
        private void InitializeComponent()
        {
            this.Button_Delete = new Button();
            this.Button_CloseCurve = new Button();
            this.Button_CloseLine = new Button();
            this.label1 = new Label();
            this.SuspendLayout();
            // 
            // Button_Delete
            // 
            this.Button_Delete.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            this.Button_Delete.Location = new Point(174, 59);
            this.Button_Delete.Name = "Button_Delete";
            this.Button_Delete.Size = new Size(75, 23);
            this.Button_Delete.TabIndex = 2;
            this.Button_Delete.Text = "Delete";
            this.Button_Delete.UseVisualStyleBackColor = true;
            this.Button_Delete.Click += new EventHandler(this.Button_Delete_Click);
            // 
            // Button_CloseCurve
            // 
            this.Button_CloseCurve.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            this.Button_CloseCurve.Location = new Point(12, 59);
            this.Button_CloseCurve.Name = "Button_CloseCurve";
            this.Button_CloseCurve.Size = new Size(75, 23);
            this.Button_CloseCurve.TabIndex = 1;
            this.Button_CloseCurve.Text = "Close Curve";
            this.Button_CloseCurve.UseVisualStyleBackColor = true;
            this.Button_CloseCurve.Click += new EventHandler(this.Button_CloseCurve_Click);
            // 
            // Button_CloseLine
            // 
            this.Button_CloseLine.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            this.Button_CloseLine.Location = new Point(93, 59);
            this.Button_CloseLine.Name = "Button_CloseLine";
            this.Button_CloseLine.Size = new Size(75, 23);
            this.Button_CloseLine.TabIndex = 0;
            this.Button_CloseLine.Text = "Close Line";
            this.Button_CloseLine.UseVisualStyleBackColor = true;
            this.Button_CloseLine.Click += new EventHandler(this.Button_CloseLine_Click);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new Point(12, 9);
            this.label1.Name = "label1";
            this.label1.Size = new Size(190, 13);
            this.label1.TabIndex = 3;
            this.label1.Text = "How should the polygon be completed?";
            // 
            // CompletePolygonPrompt
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(261, 94);
            this.ControlBox = false;
            this.Controls.Add(this.label1);
            this.Controls.Add(this.Button_CloseLine);
            this.Controls.Add(this.Button_CloseCurve);
            this.Controls.Add(this.Button_Delete);
            this.Name = "CompletePolygonPrompt";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.Text = "Complete Polygon";
            this.TopMost = true;
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
