namespace EVRALIX.Redlining
{
    partial class RedlinePopupControl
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
            this.Label_OldValue = new System.Windows.Forms.Label();
            this.TextBox_OldValue = new System.Windows.Forms.TextBox();
            this.TextBox_NewValue = new System.Windows.Forms.TextBox();
            this.Label_NewValue = new System.Windows.Forms.Label();
            this.TextBox_Comment = new System.Windows.Forms.TextBox();
            this.Label_Comment = new System.Windows.Forms.Label();
            this.ComboBox_Source = new System.Windows.Forms.ComboBox();
            this.Label_Source = new System.Windows.Forms.Label();
            this.TextBox_Object = new System.Windows.Forms.TextBox();
            this.Label_Object = new System.Windows.Forms.Label();
            this.TextBox_Child = new System.Windows.Forms.TextBox();
            this.Label_Child = new System.Windows.Forms.Label();
            this.Label_ValueType = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // Label_OldValue
            // 
            this.Label_OldValue.AutoSize = true;
            this.Label_OldValue.Location = new System.Drawing.Point(50, 415);
            this.Label_OldValue.Name = "Label_OldValue";
            this.Label_OldValue.Size = new System.Drawing.Size(201, 55);
            this.Label_OldValue.TabIndex = 7;
            this.Label_OldValue.Text = "Old Value:";
            // 
            // TextBox_OldValue
            // 
            this.TextBox_OldValue.Location = new System.Drawing.Point(153, 220);
            this.TextBox_OldValue.Name = "TextBox_OldValue";
            this.TextBox_OldValue.ReadOnly = true;
            this.TextBox_OldValue.Size = new System.Drawing.Size(416, 89);
            this.TextBox_OldValue.TabIndex = 8;
            // 
            // TextBox_NewValue
            // 
            this.TextBox_NewValue.Location = new System.Drawing.Point(153, 17);
            this.TextBox_NewValue.Name = "TextBox_NewValue";
            this.TextBox_NewValue.Size = new System.Drawing.Size(416, 89);
            this.TextBox_NewValue.TabIndex = 16;
            // 
            // Label_NewValue
            // 
            this.Label_NewValue.AutoSize = true;
            this.Label_NewValue.Location = new System.Drawing.Point(55, 253);
            this.Label_NewValue.Name = "Label_NewValue";
            this.Label_NewValue.Size = new System.Drawing.Size(149, 55);
            this.Label_NewValue.TabIndex = 18;
            this.Label_NewValue.Text = "New Value:";
            // 
            // TextBox_Comment
            // 
            this.TextBox_Comment.Location = new System.Drawing.Point(153, 227);
            this.TextBox_Comment.Multiline = true;
            this.TextBox_Comment.Name = "TextBox_Comment";
            this.TextBox_Comment.Size = new System.Drawing.Size(416, 7);
            this.TextBox_Comment.TabIndex = 49;
            // 
            // Label_Comment
            // 
            this.Label_Comment.AutoSize = true;
            this.Label_Comment.Location = new System.Drawing.Point(24, 417);
            this.Label_Comment.Name = "Label_Comment";
            this.Label_Comment.Size = new System.Drawing.Size(298, 55);
            this.Label_Comment.TabIndex = 22;
            this.Label_Comment.Text = "Comment:";
            // 
            // ComboBox_Source
            // 
            this.ComboBox_Source.FormattingEnabled = true;
            this.ComboBox_Source.Location = new System.Drawing.Point(153, 33);
            this.ComboBox_Source.Name = "ComboBox_Source";
            this.ComboBox_Source.Size = new System.Drawing.Size(416, 24);
            this.ComboBox_Source.TabIndex = 48;
            // 
            // Label_Source
            // 
            this.Label_Source.AutoSize = true;
            this.Label_Source.Location = new System.Drawing.Point(86, 55);
            this.Label_Source.Name = "Label_Source";
            this.Label_Source.Size = new System.Drawing.Size(96, 55);
            this.Label_Source.TabIndex = 25;
            this.Label_Source.Text = "Source:";
            // 
            // TextBox_Object
            // 
            this.TextBox_Object.Location = new System.Drawing.Point(153, 72);
            this.TextBox_Object.Name = "TextBox_Object";
            this.TextBox_Object.ReadOnly = true;
            this.TextBox_Object.Size = new System.Drawing.Size(416, 89);
            this.TextBox_Object.TabIndex = 33;
            // 
            // Label_Object
            // 
            this.Label_Object.AutoSize = true;
            this.Label_Object.Location = new System.Drawing.Point(92, 94);
            this.Label_Object.Name = "Label_Object";
            this.Label_Object.Size = new System.Drawing.Size(88, 55);
            this.Label_Object.TabIndex = 28;
            this.Label_Object.Text = "Object:";
            // 
            // TextBox_Child
            // 
            this.TextBox_Child.Location = new System.Drawing.Point(153, 199);
            this.TextBox_Child.Name = "TextBox_Child";
            this.TextBox_Child.ReadOnly = true;
            this.TextBox_Child.Size = new System.Drawing.Size(416, 89);
            this.TextBox_Child.TabIndex = 80;
            // 
            // Label_Child
            // 
            this.Label_Child.AutoSize = true;
            this.Label_Child.Location = new System.Drawing.Point(95, 118);
            this.Label_Child.Name = "Label_Child";
            this.Label_Child.Size = new System.Drawing.Size(39, 55);
            this.Label_Child.TabIndex = 32;
            this.Label_Child.Text = "Child:";
            // 
            // Label_ValueType
            // 
            this.Label_ValueType.AutoSize = true;
            this.Label_ValueType.Location = new System.Drawing.Point(153, 14);
            this.Label_ValueType.Name = "Label_ValueType";
            this.Label_ValueType.Size = new System.Drawing.Size(58, 55);
            this.Label_ValueType.TabIndex = 85;
            this.Label_ValueType.Text = "Object:";
            // 
            // RedlinePopupControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(4F, 16F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.Label_ValueType);
            this.Controls.Add(this.TextBox_Child);
            this.Controls.Add(this.Label_Child);
            this.Controls.Add(this.TextBox_Object);
            this.Controls.Add(this.Label_Object);
            this.Controls.Add(this.Label_Source);
            this.Controls.Add(this.ComboBox_Source);
            this.Controls.Add(this.TextBox_Comment);
            this.Controls.Add(this.Label_Comment);
            this.Controls.Add(this.TextBox_NewValue);
            this.Controls.Add(this.Label_NewValue);
            this.Controls.Add(this.TextBox_OldValue);
            this.Controls.Add(this.Label_OldValue);
            this.Name = "RedlinePopupControl";
            this.Size = new System.Drawing.Size(578, 489);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion
        private System.Windows.Forms.Label Label_OldValue;
        private System.Windows.Forms.TextBox TextBox_OldValue;
        private System.Windows.Forms.TextBox TextBox_NewValue;
        private System.Windows.Forms.Label Label_NewValue;
        private System.Windows.Forms.TextBox TextBox_Comment;
        private System.Windows.Forms.Label Label_Comment;
        private System.Windows.Forms.ComboBox ComboBox_Source;
        private System.Windows.Forms.Label Label_Source;
        private System.Windows.Forms.TextBox TextBox_Object;
        private System.Windows.Forms.Label Label_Object;
        private System.Windows.Forms.TextBox TextBox_Child;
        private System.Windows.Forms.Label Label_Child;
        private System.Windows.Forms.Label Label_ValueType;
    }
}
