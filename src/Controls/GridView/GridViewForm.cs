/*
 * A dockable window that holds one GridViewControl filling its client area. The window keeps its
 * Diagnostic value and passes each new value on to that control.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using EVRALIX.Docking;
using EVRALIX.Workbench;

namespace EVRALIX.Controls.GridView
{
	internal class GridViewForm : DockContent
	{
		private WorkbenchDiagnostic _diagnostic;
		private System.ComponentModel.IContainer components;
		private GridViewControl gridViewControl1;

		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public WorkbenchDiagnostic Diagnostic
		{
			get { return _diagnostic; }
			set
			{
				// Assigning the same diagnostic again is skipped, so the inner control is not set
				// a second time.
				if (_diagnostic == value)
					return;
				
				// This chained assignment stores the value and gives it to gridViewControl1 in one
				// step, so the form and the control keep the same diagnostic.
				_diagnostic = gridViewControl1.Diagnostic = value;
			}
		}

		public GridViewForm(WorkbenchDiagnostic diagnostic)
			: base()
		{
			// InitializeComponent must run first, because the Diagnostic setter writes to
			// gridViewControl1, which stays null until the designer code creates it.
			InitializeComponent();
			Diagnostic = diagnostic;
		}

		#region Windows Form Designer generated code

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.gridViewControl1 = new EVRALIX.Controls.GridView.GridViewControl();
			this.SuspendLayout();
			// 
			// gridViewControl1
			// 
			this.gridViewControl1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.gridViewControl1.Location = new System.Drawing.Point(0, 0);
			this.gridViewControl1.Name = "gridViewControl1";
			this.gridViewControl1.Size = new System.Drawing.Size(176, 456);
			this.gridViewControl1.TabIndex = 0;
			this.gridViewControl1.ViewType = EVRALIX.Controls.GridView.GridViewType.TEXT;
			// 
			// GridViewForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(176, 456);
			this.Controls.Add(this.gridViewControl1);
			this.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
			this.IconImage = global::EVRALIX.Properties.Resources.GridView;
			this.Name = "GridViewForm";
			this.Text = "GridView";
			this.ResumeLayout(false);

		}
		#endregion
	}
}
