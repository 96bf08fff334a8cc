namespace EVRALIX.Controls.DiagnosticFlow
{
    partial class NodeLayoutPaintSettingsForm
    {
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose( bool disposing )
        {
            if( disposing && ( components != null ) )
            {
                components.Dispose();
            }
            base.Dispose( disposing );
        }

        #region Windows Form Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.nodeLayoutPaintSettingsControl1 = new EVRALIX.Controls.DiagnosticFlow.NodeLayoutPaintSettingsControl();
            this.SuspendLayout();
            // 
            // nodeLayoutPaintSettingsControl1
            // 
            this.nodeLayoutPaintSettingsControl1.Dock = System.Windows.Forms.DockStyle.Top;
            this.nodeLayoutPaintSettingsControl1.Font = new System.Drawing.Font( "Segoe UI", 12F );
            this.nodeLayoutPaintSettingsControl1.Location = new System.Drawing.Point( 1, 1 );
            this.nodeLayoutPaintSettingsControl1.Name = "nodeLayoutPaintSettingsControl1";
            this.nodeLayoutPaintSettingsControl1.Size = new System.Drawing.Size( 434, 435 );
            this.nodeLayoutPaintSettingsControl1.TabIndex = 0;
            // 
            // NodeLayoutPaintSettingsForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF( 8F, 16F );
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size( 436, 437 );
            this.Controls.Add( this.nodeLayoutPaintSettingsControl1 );
            this.MinimizeBox = false;
            this.Name = "NodeLayoutPaintSettingsForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Diagnostic Flow Layout Settings";
            this.TopMost = true;
            this.ResumeLayout( false );

        }
        private NodeLayoutPaintSettingsControl nodeLayoutPaintSettingsControl1;
        #endregion
    }
}
