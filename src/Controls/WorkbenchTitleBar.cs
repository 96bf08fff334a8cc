/*
 * Draws a non-focusable title strip from three Telerik primitives added to the control's root
 * element in the order fill, border, text. The control's Text and Font properties are forwarded to
 * the text primitive, so that element holds the caption and its font rather than the control
 * itself.
 */
using System.Drawing;
using System.Windows.Forms;
using Telerik.WinControls;
using Telerik.WinControls.Primitives;

namespace EVRALIX.Controls
{
	public class WorkbenchTitleBar : RadControl
	{
		/// <summary>
		/// Reads and writes go straight to TextPrimitive, so it is null until the constructor has
		/// created it.
		/// </summary>
		public override string Text
		{
			get
			{
				return this.TextPrimitive.Text;
			}
			set
			{
				this.TextPrimitive.Text = value;
			}
		}

		public override Font Font
		{
			get
			{
				return this.TextPrimitive.Font;
			}
			set
			{
				this.TextPrimitive.Font = value;
			}
		}

		public TextPrimitive TextPrimitive
		{
			get;
			private set;
		}

		public BorderPrimitive Border
		{
			get;
			private set;
		}

		public FillPrimitive Fill
		{
			get;
			private set;
		}

		public WorkbenchTitleBar()
		{
			this.Fill = new FillPrimitive();
			this.Fill.AutoSize = true;
			this.Fill.AutoSizeMode = RadAutoSizeMode.FitToAvailableSize;
			this.Fill.FitToSizeMode = RadFitToSizeMode.FitToParentContent;
			// Both gradient stops use the same colour, so the linear gradient draws as one flat
			// colour.
			this.Fill.BackColor = Color.FromArgb(193, 17, 210);
			this.Fill.BackColor2 = Color.FromArgb(193, 17, 210);
			this.Fill.GradientStyle = GradientStyles.Linear;
			base.ElementTree.RootElement.Children.Add(this.Fill);
			this.Border = new BorderPrimitive();
			this.Border.AutoSize = true;
			this.Border.AutoSizeMode = RadAutoSizeMode.FitToAvailableSize;
			this.Border.FitToSizeMode = RadFitToSizeMode.FitToParentContent;
			this.Border.BoxStyle = BorderBoxStyle.FourBorders;
			// Only the bottom edge has a width, so the border shows as a single 1-pixel underline.
			this.Border.LeftWidth = 0f;
			this.Border.TopWidth = 0f;
			this.Border.RightWidth = 0f;
			this.Border.BottomWidth = 1f;
			this.Border.BottomColor = Color.FromArgb(0, 16, 206);
			this.Border.BottomShadowColor = Color.FromArgb(0, 16, 206);
			base.ElementTree.RootElement.Children.Add(this.Border);
			this.TextPrimitive = new TextPrimitive();
			// TabStop is false, so the bar is left out of the tab order.
			base.TabStop = false;
			this.TextPrimitive.FitToSizeMode = RadFitToSizeMode.FitToParentContent;
			// This goes through the Font override to TextPrimitive, so it must come after
			// TextPrimitive is assigned above.
			this.Font = new Font("Segoe UI", 9.75f, FontStyle.Bold);
			this.TextPrimitive.BackColor = Color.Transparent;
			this.TextPrimitive.AutoEllipsis = true;
			this.TextPrimitive.UseMnemonic = true;
			this.TextPrimitive.Alignment = ContentAlignment.MiddleCenter;
			base.ElementTree.RootElement.Children.Add(this.TextPrimitive);
		}
	}
}
