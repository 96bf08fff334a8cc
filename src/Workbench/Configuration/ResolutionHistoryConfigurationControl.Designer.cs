namespace EVRALIX.Workbench.Configuration
{
    partial class ResolutionHistoryConfigurationControl
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose( bool disposing )
        {
            if ( disposing && ( components != null ) )
            {
                components.Dispose();
            }

            base.Dispose( disposing );
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.GroupBox_ResolutionHistoryStartup = new System.Windows.Forms.GroupBox();
            this.TextBox_ResolutionHistoryCount = new System.Windows.Forms.TextBox();
            this.Label_ResolutionHistoryCount = new System.Windows.Forms.Label();
            this.ComboBox_ResolutionHistoryDateRange = new System.Windows.Forms.ComboBox();
            this.Label_ResolutionHistoryDateRange = new System.Windows.Forms.Label();
            this.ComboBox_ResolutionHistoryMethod = new System.Windows.Forms.ComboBox();
            this.Label_ResolutionHistoryMethod = new System.Windows.Forms.Label();
            this.checkBox1 = new System.Windows.Forms.CheckBox();
            this.GroupBox_ResolutionHistoryStartup.SuspendLayout();
            this.SuspendLayout();
            // 
            // GroupBox_ResolutionHistoryStartup
            // 
            this.GroupBox_ResolutionHistoryStartup.Controls.Add(this.checkBox1);
            this.GroupBox_ResolutionHistoryStartup.Controls.Add(this.TextBox_ResolutionHistoryCount);
            this.GroupBox_ResolutionHistoryStartup.Controls.Add(this.Label_ResolutionHistoryCount);
            this.GroupBox_ResolutionHistoryStartup.Controls.Add(this.ComboBox_ResolutionHistoryDateRange);
            this.GroupBox_ResolutionHistoryStartup.Controls.Add(this.Label_ResolutionHistoryDateRange);
            this.GroupBox_ResolutionHistoryStartup.Controls.Add(this.ComboBox_ResolutionHistoryMethod);
            this.GroupBox_ResolutionHistoryStartup.Controls.Add(this.Label_ResolutionHistoryMethod);
            this.GroupBox_ResolutionHistoryStartup.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.GroupBox_ResolutionHistoryStartup.Location = new System.Drawing.Point( 21, 23 );
            this.GroupBox_ResolutionHistoryStartup.Name = "GroupBox_ResolutionHistoryStartup";
            this.GroupBox_ResolutionHistoryStartup.Size = new System.Drawing.Size( 268, 216 );
            this.GroupBox_ResolutionHistoryStartup.TabIndex = 1;
            this.GroupBox_ResolutionHistoryStartup.TabStop = false;
            this.GroupBox_ResolutionHistoryStartup.Text = "Startup behavior";
            // 
            // TextBox_ResolutionHistoryCount
            // 
            this.TextBox_ResolutionHistoryCount.Enabled = false;
            this.TextBox_ResolutionHistoryCount.Location = new System.Drawing.Point( 136, 77 );
            this.TextBox_ResolutionHistoryCount.Name = "TextBox_ResolutionHistoryCount";
            this.TextBox_ResolutionHistoryCount.Size = new System.Drawing.Size( 100, 20 );
            this.TextBox_ResolutionHistoryCount.TabIndex = 2;
            // 
            // Label_ResolutionHistoryCount
            // 
            this.Label_ResolutionHistoryCount.AutoSize = true;
            this.Label_ResolutionHistoryCount.Enabled = false;
            this.Label_ResolutionHistoryCount.Location = new System.Drawing.Point( 20, 80 );
            this.Label_ResolutionHistoryCount.Name = "Label_ResolutionHistoryCount";
            this.Label_ResolutionHistoryCount.Size = new System.Drawing.Size( 93, 13 );
            this.Label_ResolutionHistoryCount.TabIndex = 3;
            this.Label_ResolutionHistoryCount.Text = "Number of Entries";
            // 
            // ComboBox_ResolutionHistoryDateRange
            // 
            this.ComboBox_ResolutionHistoryDateRange.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.ComboBox_ResolutionHistoryDateRange.Enabled = false;
            this.ComboBox_ResolutionHistoryDateRange.FormattingEnabled = true;
            this.ComboBox_ResolutionHistoryDateRange.Location = new System.Drawing.Point( 152, 198 );
            this.ComboBox_ResolutionHistoryDateRange.Name = "ComboBox_ResolutionHistoryDateRange";
            this.ComboBox_ResolutionHistoryDateRange.Size = new System.Drawing.Size( 99, 21 );
            this.ComboBox_ResolutionHistoryDateRange.TabIndex = 3;
            // 
            // Label_ResolutionHistoryDateRange
            // 
            this.Label_ResolutionHistoryDateRange.AutoSize = true;
            this.Label_ResolutionHistoryDateRange.Enabled = false;
            this.Label_ResolutionHistoryDateRange.Location = new System.Drawing.Point( 49, 201 );
            this.Label_ResolutionHistoryDateRange.Name = "Label_ResolutionHistoryDateRange";
            this.Label_ResolutionHistoryDateRange.Size = new System.Drawing.Size( 64, 13 );
            this.Label_ResolutionHistoryDateRange.TabIndex = 2;
            this.Label_ResolutionHistoryDateRange.Text = "Date Range";
            // 
            // ComboBox_ResolutionHistoryMethod
            // 
            this.ComboBox_ResolutionHistoryMethod.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.ComboBox_ResolutionHistoryMethod.Enabled = false;
            this.ComboBox_ResolutionHistoryMethod.FormattingEnabled = true;
            this.ComboBox_ResolutionHistoryMethod.Location = new System.Drawing.Point( 152, 50 );
            this.ComboBox_ResolutionHistoryMethod.Name = "ComboBox_ResolutionHistoryMethod";
            this.ComboBox_ResolutionHistoryMethod.Size = new System.Drawing.Size( 99, 21 );
            this.ComboBox_ResolutionHistoryMethod.TabIndex = 1;
            // 
            // Label_ResolutionHistoryMethod
            // 
            this.Label_ResolutionHistoryMethod.AutoSize = true;
            this.Label_ResolutionHistoryMethod.Enabled = false;
            this.Label_ResolutionHistoryMethod.Location = new System.Drawing.Point( 39, 53 );
            this.Label_ResolutionHistoryMethod.Name = "Label_ResolutionHistoryMethod";
            this.Label_ResolutionHistoryMethod.Size = new System.Drawing.Size( 74, 13 );
            this.Label_ResolutionHistoryMethod.TabIndex = 1;
            this.Label_ResolutionHistoryMethod.Text = "Default Mode";
            // 
            // checkBox1
            // 
            this.checkBox1.AutoSize = true;
            this.checkBox1.Checked = true;
            this.checkBox1.CheckState = System.Windows.Forms.CheckState.Checked;
            this.checkBox1.Enabled = false;
            this.checkBox1.Location = new System.Drawing.Point( 152, 171 );
            this.checkBox1.Name = "checkBox1";
            this.checkBox1.Size = new System.Drawing.Size( 101, 17 );
            this.checkBox1.TabIndex = 4;
            this.checkBox1.Text = "Include Current";
            this.checkBox1.UseVisualStyleBackColor = true;
            // 
            // ResolutionHistoryConfigurationControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF( 6F, 13F );
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add( this.GroupBox_ResolutionHistoryStartup );
            this.Name = "ResolutionHistoryConfigurationControl";
            this.Size = new System.Drawing.Size( 310, 278 );
            this.GroupBox_ResolutionHistoryStartup.ResumeLayout( false );
            this.GroupBox_ResolutionHistoryStartup.PerformLayout();
            this.ResumeLayout( false );

        }

        #endregion

        private System.Windows.Forms.GroupBox GroupBox_ResolutionHistoryStartup;
        private System.Windows.Forms.TextBox TextBox_ResolutionHistoryCount;
        private System.Windows.Forms.Label Label_ResolutionHistoryCount;
        private System.Windows.Forms.ComboBox ComboBox_ResolutionHistoryDateRange;
        private System.Windows.Forms.Label Label_ResolutionHistoryDateRange;
        private System.Windows.Forms.ComboBox ComboBox_ResolutionHistoryMethod;
        private System.Windows.Forms.Label Label_ResolutionHistoryMethod;
        private System.Windows.Forms.CheckBox checkBox1;
    }
}
