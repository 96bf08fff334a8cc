namespace DesignViewer.DesignProperties
{
    partial class ObjectPropertiesPanel
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.ioFlagPanel1 = new DesignViewer.DesignProperties.IoFlagPanel();
            this.objectPanel1 = new DesignViewer.DesignProperties.ObjectPanel();
            this.designPropertiesPanel1 = new DesignViewer.DesignProperties.DesignPropertiesPanel();
            this.netPanel1 = new DesignViewer.DesignProperties.NetPanel();
            this.SuspendLayout();
            // 
            // ioFlagPanel1
            // 
            this.ioFlagPanel1.Controller = null;
            this.ioFlagPanel1.FlagMessage = "";
            this.ioFlagPanel1.IoObject = null;
            this.ioFlagPanel1.Location = new System.Drawing.Point(8, 80);
            this.ioFlagPanel1.Name = "ioFlagPanel1";
            this.ioFlagPanel1.Size = new System.Drawing.Size(176, 144);
            this.ioFlagPanel1.TabIndex = 7;
            this.ioFlagPanel1.Visible = false;
            // 
            // objectPanel1
            // 
            this.objectPanel1.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(109)))), ((int)(((byte)(109)))), ((int)(((byte)(109)))));
            this.objectPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.objectPanel1.FontSize = 11F;
            this.objectPanel1.Location = new System.Drawing.Point(1, 1);
            this.objectPanel1.Margin = new System.Windows.Forms.Padding(1, 2, 1, 2);
            this.objectPanel1.Name = "objectPanel1";
            this.objectPanel1.Size = new System.Drawing.Size(30, 177);
            this.objectPanel1.TabIndex = 9;
            this.objectPanel1.TitleFontSize = 11F;
            this.objectPanel1.Visible = false;
            // 
            // designPropertiesPanel1
            // 
            this.designPropertiesPanel1.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(109)))), ((int)(((byte)(109)))), ((int)(((byte)(109)))));
            this.designPropertiesPanel1.Location = new System.Drawing.Point(28, 28);
            this.designPropertiesPanel1.Name = "designPropertiesPanel1";
            this.designPropertiesPanel1.ProjectTests = null;
            this.designPropertiesPanel1.Size = new System.Drawing.Size(122, 123);
            this.designPropertiesPanel1.Style = EVRALIX.Common.VisualStyle.Default;
            this.designPropertiesPanel1.TabIndex = 10;
            this.designPropertiesPanel1.Visible = false;
            // 
            // netPanel1
            // 
            this.netPanel1.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(109)))), ((int)(((byte)(109)))), ((int)(((byte)(109)))));
            this.netPanel1.Controller = null;
            this.netPanel1.Location = new System.Drawing.Point(1, 28);
            this.netPanel1.Name = "netPanel1";
            this.netPanel1.Net = null;
            this.netPanel1.Size = new System.Drawing.Size(181, 108);
            this.netPanel1.TabIndex = 11;
            this.netPanel1.Visible = false;
            // 
            // ObjectPropertiesPanel
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.designPropertiesPanel1);
            this.Controls.Add(this.objectPanel1);
            this.Controls.Add(this.ioFlagPanel1);
            this.Controls.Add(this.netPanel1);
            this.Name = "ObjectPropertiesPanel";
            this.Size = new System.Drawing.Size(182, 181);
            this.ResumeLayout(false);

        }

        #endregion

        private IoFlagPanel ioFlagPanel1;
        private ObjectPanel objectPanel1;
        private DesignPropertiesPanel designPropertiesPanel1;
        private NetPanel netPanel1;
    }
}
