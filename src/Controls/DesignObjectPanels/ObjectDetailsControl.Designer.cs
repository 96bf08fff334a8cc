namespace EVRALIX.Controls.DesignObjectPanels
{
    partial class ObjectDetailsControl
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
            this.Label_Abbreviation = new System.Windows.Forms.Label();
            this.TextBox_Abbreviation = new System.Windows.Forms.TextBox();
            this.Label_ObjectType = new System.Windows.Forms.Label();
            this.Label_Description = new System.Windows.Forms.Label();
            this.label5 = new System.Windows.Forms.Label();
            this.TextBox_Description = new System.Windows.Forms.TextBox();
            this.TextBox_ObjectType = new System.Windows.Forms.TextBox();
            this.TextBox_Context = new System.Windows.Forms.TextBox();
            this.Label_Context = new System.Windows.Forms.Label();
            this.TextBox_ObjectColor = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.TextBox_TextColor = new System.Windows.Forms.TextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.label13 = new System.Windows.Forms.Label();
            this.TextBox_ObjectSize = new System.Windows.Forms.TextBox();
            this.TextBox_TextPosition = new System.Windows.Forms.TextBox();
            this.SuspendLayout();
            // 
            // Label_Abbreviation
            // 
            this.Label_Abbreviation.AutoSize = true;
            this.Label_Abbreviation.Location = new System.Drawing.Point(80, 81);
            this.Label_Abbreviation.Name = "Label_Abbreviation";
            this.Label_Abbreviation.Size = new System.Drawing.Size(420, 55);
            this.Label_Abbreviation.TabIndex = 3;
            this.Label_Abbreviation.Text = "&Name:";
            // 
            // TextBox_Abbreviation
            // 
            this.TextBox_Abbreviation.BackColor = System.Drawing.SystemColors.Control;
            this.TextBox_Abbreviation.Location = new System.Drawing.Point(308, 32);
            this.TextBox_Abbreviation.Name = "TextBox_Abbreviation";
            this.TextBox_Abbreviation.ReadOnly = true;
            this.TextBox_Abbreviation.Size = new System.Drawing.Size(383, 68);
            this.TextBox_Abbreviation.TabIndex = 4;
            this.TextBox_Abbreviation.Text = "";
            // 
            // Label_ObjectType
            // 
            this.Label_ObjectType.AutoSize = true;
            this.Label_ObjectType.Location = new System.Drawing.Point(55, 52);
            this.Label_ObjectType.Name = "Label_ObjectType";
            this.Label_ObjectType.Size = new System.Drawing.Size(323, 55);
            this.Label_ObjectType.TabIndex = 5;
            this.Label_ObjectType.Text = "&Object Type:";
            // 
            // Label_Description
            // 
            this.Label_Description.AutoSize = true;
            this.Label_Description.Location = new System.Drawing.Point(107, 81);
            this.Label_Description.Name = "Label_Description";
            this.Label_Description.Size = new System.Drawing.Size(199, 55);
            this.Label_Description.TabIndex = 7;
            this.Label_Description.Text = "&Abbreviation:";
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(421, 52);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(15, 55);
            this.label5.TabIndex = 8;
            this.label5.Text = "&";
            // 
            // TextBox_Description
            // 
            this.TextBox_Description.BackColor = System.Drawing.SystemColors.Control;
            this.TextBox_Description.Location = new System.Drawing.Point(422, 32);
            this.TextBox_Description.Name = "TextBox_Description";
            this.TextBox_Description.ReadOnly = true;
            this.TextBox_Description.Size = new System.Drawing.Size(105, 68);
            this.TextBox_Description.TabIndex = 17;
            this.TextBox_Description.Text = "";
            // 
            // TextBox_ObjectType
            // 
            this.TextBox_ObjectType.BackColor = System.Drawing.SystemColors.Control;
            this.TextBox_ObjectType.Location = new System.Drawing.Point(308, 5);
            this.TextBox_ObjectType.Name = "TextBox_ObjectType";
            this.TextBox_ObjectType.ReadOnly = true;
            this.TextBox_ObjectType.Size = new System.Drawing.Size(5, 89);
            this.TextBox_ObjectType.TabIndex = 19;
            this.TextBox_ObjectType.Text = "(None)";
            // 
            // TextBox_Context
            // 
            this.TextBox_Context.BackColor = System.Drawing.SystemColors.Control;
            this.TextBox_Context.Location = new System.Drawing.Point(308, 387);
            this.TextBox_Context.Name = "TextBox_Context";
            this.TextBox_Context.ReadOnly = true;
            this.TextBox_Context.Size = new System.Drawing.Size(383, 89);
            this.TextBox_Context.TabIndex = 21;
            this.TextBox_Context.Text = "";
            // 
            // Label_Context
            // 
            this.Label_Context.AutoSize = true;
            this.Label_Context.Location = new System.Drawing.Point(58, 173);
            this.Label_Context.Name = "Label_Context";
            this.Label_Context.Size = new System.Drawing.Size(198, 55);
            this.Label_Context.TabIndex = 20;
            this.Label_Context.Text = "&Context:";
            // 
            // TextBox_ObjectColor
            // 
            this.TextBox_ObjectColor.BackColor = System.Drawing.SystemColors.Control;
            this.TextBox_ObjectColor.Location = new System.Drawing.Point(422, 387);
            this.TextBox_ObjectColor.Name = "TextBox_ObjectColor";
            this.TextBox_ObjectColor.ReadOnly = true;
            this.TextBox_ObjectColor.Size = new System.Drawing.Size(105, 89);
            this.TextBox_ObjectColor.TabIndex = 24;
            this.TextBox_ObjectColor.Text = "";
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(421, 173);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(323, 55);
            this.label1.TabIndex = 23;
            this.label1.Text = "Text &Position:";
            // 
            // TextBox_TextColor
            // 
            this.TextBox_TextColor.BackColor = System.Drawing.SystemColors.Control;
            this.TextBox_TextColor.Location = new System.Drawing.Point(422, 45);
            this.TextBox_TextColor.Name = "TextBox_TextColor";
            this.TextBox_TextColor.ReadOnly = true;
            this.TextBox_TextColor.Size = new System.Drawing.Size(105, 89);
            this.TextBox_TextColor.TabIndex = 26;
            this.TextBox_TextColor.Text = "";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(421, 155);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(271, 55);
            this.label2.TabIndex = 25;
            this.label2.Text = "Text &Color:";
            // 
            // label13
            // 
            this.label13.AutoSize = true;
            this.label13.Location = new System.Drawing.Point(421, 146);
            this.label13.Name = "label13";
            this.label13.Size = new System.Drawing.Size(391, 55);
            this.label13.TabIndex = 22;
            this.label13.Text = "Color:";
            // 
            // TextBox_ObjectSize
            // 
            this.TextBox_ObjectSize.BackColor = System.Drawing.SystemColors.Control;
            this.TextBox_ObjectSize.Location = new System.Drawing.Point(422, 5);
            this.TextBox_ObjectSize.Name = "TextBox_ObjectSize";
            this.TextBox_ObjectSize.ReadOnly = true;
            this.TextBox_ObjectSize.Size = new System.Drawing.Size(105, 89);
            this.TextBox_ObjectSize.TabIndex = 28;
            this.TextBox_ObjectSize.Text = "";
            // 
            // TextBox_TextPosition
            // 
            this.TextBox_TextPosition.BackColor = System.Drawing.SystemColors.Control;
            this.TextBox_TextPosition.Location = new System.Drawing.Point(422, 325);
            this.TextBox_TextPosition.Name = "TextBox_TextPosition";
            this.TextBox_TextPosition.ReadOnly = true;
            this.TextBox_TextPosition.Size = new System.Drawing.Size(105, 89);
            this.TextBox_TextPosition.TabIndex = 27;
            this.TextBox_TextPosition.Text = "";
            // 
            // ObjectDetailsControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(4F, 16F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.TextBox_TextPosition);
            this.Controls.Add(this.TextBox_ObjectSize);
            this.Controls.Add(this.label13);
            this.Controls.Add(this.TextBox_TextColor);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.TextBox_ObjectColor);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.TextBox_Context);
            this.Controls.Add(this.Label_Context);
            this.Controls.Add(this.TextBox_ObjectType);
            this.Controls.Add(this.TextBox_Description);
            this.Controls.Add(this.label5);
            this.Controls.Add(this.Label_Description);
            this.Controls.Add(this.Label_ObjectType);
            this.Controls.Add(this.TextBox_Abbreviation);
            this.Controls.Add(this.Label_Abbreviation);
            this.Name = "ObjectDetailsControl";
            this.Size = new System.Drawing.Size(423, 424);
            this.Font = new System.Drawing.Font("Segoe UI", 7.875F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Label Label_Abbreviation;
        private System.Windows.Forms.TextBox TextBox_Abbreviation;
        private System.Windows.Forms.Label Label_ObjectType;
        private System.Windows.Forms.Label Label_Description;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.TextBox TextBox_Description;
        private System.Windows.Forms.TextBox TextBox_ObjectType;
        private System.Windows.Forms.TextBox TextBox_Context;
        private System.Windows.Forms.Label Label_Context;
        private System.Windows.Forms.TextBox TextBox_ObjectColor;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TextBox TextBox_TextColor;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label13;
        private System.Windows.Forms.TextBox TextBox_ObjectSize;
        private System.Windows.Forms.TextBox TextBox_TextPosition;
    }
}
