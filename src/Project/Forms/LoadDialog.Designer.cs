namespace EVRALIX.Project.Forms
{
    partial class LoadDialog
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

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.Label_Loading = new System.Windows.Forms.Label();
            this.Button_OK = new EVRALIX.Controls.ButtonWithStyle();
            this.Button_Cancel = new EVRALIX.Controls.ButtonWithStyle();
            this.diagMLLoadStatusControl1 = new DiagMLLoadStatusControl();
            this.SuspendLayout();
            // 
            // Label_Loading
            // 
            this.Label_Loading.AutoSize = true;
            this.Label_Loading.Location = new System.Drawing.Point(115, 39);
            this.Label_Loading.Name = "Label_Loading";
            this.Label_Loading.Size = new System.Drawing.Size(90, 37);
            this.Label_Loading.TabIndex = 0;
            this.Label_Loading.Text = "Loading... Please wait";
            // 
            // Button_OK
            // 
            this.Button_OK.Visible = false;
            this.Button_OK.Location = new System.Drawing.Point(160, 520);
            this.Button_OK.Name = "Button_OK";
            this.Button_OK.Size = new System.Drawing.Size(75, 23);
            this.Button_OK.TabIndex = 2;
            this.Button_OK.Text = "OK";
            this.Button_OK.Click += new System.EventHandler(this.Button_OK_Click);
            // 
            // Button_Cancel
            // 
            this.Button_Cancel.Cursor = System.Windows.Forms.Cursors.Hand;
            this.Button_Cancel.Location = new System.Drawing.Point(250, 520);
            this.Button_Cancel.Name = "Button_Cancel";
            this.Button_Cancel.Size = new System.Drawing.Size(75, 23);
            this.Button_Cancel.TabIndex = 3;
            this.Button_Cancel.Text = "Cancel";
            this.Button_Cancel.Click += new System.EventHandler(this.Button_Cancel_Click);
            this.Button_Cancel.MouseEnter += new System.EventHandler(this.Button_Cancel_MouseEnter);
            this.Button_Cancel.MouseLeave += new System.EventHandler(this.Button_Cancel_MouseLeave);
            // 
            // diagMLLoadStatusControl1
            // 
            this.diagMLLoadStatusControl1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.diagMLLoadStatusControl1.Location = new System.Drawing.Point(115, 96);
            this.diagMLLoadStatusControl1.Margin = new System.Windows.Forms.Padding(3, 6, 3, 3);
            this.diagMLLoadStatusControl1.Name = "diagMLLoadStatusControl1";
            this.diagMLLoadStatusControl1.Padding = new System.Windows.Forms.Padding(3, 0, 3, 0);
            this.diagMLLoadStatusControl1.Size = new System.Drawing.Size(254, 400);
            this.diagMLLoadStatusControl1.TabIndex = 1;
            // 
            // LoadDialog
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(489, 574);
            this.ControlBox = false;
            this.Controls.Add(this.Button_Cancel);
            this.Controls.Add(this.Button_OK);
            this.Controls.Add(this.diagMLLoadStatusControl1);
            this.Controls.Add(this.Label_Loading);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Name = "LoadDialog";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.Text = "Loading";
            this.TopMost = true;
            this.Load += new System.EventHandler(this.LoadDialog_Load);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Label Label_Loading;
        private EVRALIX.Controls.ButtonWithStyle Button_OK;
        private EVRALIX.Controls.ButtonWithStyle Button_Cancel;
        private DiagMLLoadStatusControl diagMLLoadStatusControl1;
    }
}
