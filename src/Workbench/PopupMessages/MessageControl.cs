/*
 * Windows Forms control that draws one popup message onto its own surface. SetMessage stores the
 * message and a root path, then requests a repaint. OnPaint clears the background and has the
 * message paint itself at the top-left corner, passing the root path and the control's DPI scaling
 * factor.
 */
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Resources;
using System.Runtime.CompilerServices;
using System.Runtime.Versioning;
using System.Windows.Forms;

namespace EVRALIX.Workbench.PopupMessages
{
	internal class MessageControl : UserControl
	{
		private string _rootPath;

		private Message _message;

		private IContainer components = null;

		private ImageList imageList1;

		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public Message Message => _message;

		public void SetMessage(Message message, string rootPath)
		{
			_message = message;
			_rootPath = rootPath;
			// Without this call, a new message would only show on the next unrelated repaint.
			Invalidate();
		}

		public MessageControl()
		{
			InitializeComponent();
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);
			e.Graphics.Clear(BackColor);
			// With no message set, the control shows only its background colour.
			if (_message != null)
			{
				SizeF htmlBrowserSize = Support.GetDPIScalingFactor(this);
				_message.PaintMessage(e.Graphics, new PointF(0f, 0f), _rootPath, htmlBrowserSize.Width, htmlBrowserSize.Height, false);
			}
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager component = new System.ComponentModel.ComponentResourceManager(typeof(EVRALIX.Workbench.PopupMessages.MessageControl));
			this.imageList1 = new System.Windows.Forms.ImageList(this.components);
			this.SuspendLayout();
			this.imageList1.ImageStream = (System.Windows.Forms.ImageListStreamer)component.GetObject("imageList1.ImageStream");
			this.imageList1.TransparentColor = System.Drawing.Color.Transparent;
			imageList1.Images.SetKeyName(0, "");
			imageList1.Images.SetKeyName(1, "");
			imageList1.Images.SetKeyName(2, "");
			imageList1.Images.SetKeyName(3, "");
			imageList1.Images.SetKeyName(4, "Warning_32.png");
			imageList1.Images.SetKeyName(5, "Warning_32.png");
			imageList1.Images.SetKeyName(6, "Information_32.png");
			imageList1.Images.SetKeyName(7, "Information_32.png");
			imageList1.Images.SetKeyName(8, "Information_32.png");
			imageList1.Images.SetKeyName(9, "clock.png");
			imageList1.Images.SetKeyName(10, "");
			imageList1.Images.SetKeyName(11, "");
			imageList1.Images.SetKeyName(12, "");
			imageList1.Images.SetKeyName(13, "");
			imageList1.Images.SetKeyName(14, "");
			base.AutoScaleDimensions = new System.Drawing.SizeF(4f, 16f);
			base.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			base.Name = "MessageControl";
			base.Size = new System.Drawing.Size(352, 146);
			this.ResumeLayout(false);
		}
	}
}
