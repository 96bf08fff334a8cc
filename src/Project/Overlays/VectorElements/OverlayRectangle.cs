/*
 * Represents a rectangle overlay element, with the bounds kept in unscaled element coordinates.
 * Screen points given to HandleInput are divided by the current scale and then either grow a new
 * rectangle from an anchor click or resize and move an existing one. The element serializes its
 * bounds to XML and to a binary project stream, and scales them for painting, hit regions and
 * group drags. Most mutations set UpdateRequired so the element can be refreshed.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Xml;
using EVRALIX.Draw;
using EVRALIX.Serialization;
using EVRALIX.Xml;
using MlReader = EVRALIX.Xml.MlReader;
namespace EVRALIX.Project.Overlays.VectorElements
{
	internal sealed class OverlayRectangle : AbstractVectorElement, IDSISerializer
	{
		public RectangleF Rectangle
		{
			get
			{
				return this.rectangle;
			}
			set
			{
				// Assigning an equal rectangle returns early, so UpdateRequired is not raised for
				// a no-op change.
				if (this.rectangle == value)
				{
					return;
				}
				this.rectangle = value;
				base.UpdateRequired = true;
			}
		}

		public OverlayRectangle()
		{
			this.rectangle = new RectangleF(0f, 0f, 0f, 0f);
		}

		public OverlayRectangle(RectangleF rectangle)
		{
			this.rectangle = rectangle;
		}

		public OverlayRectangle(Rectangle rectangle) : this((RectangleF)rectangle)
		{
		}

		public OverlayRectangle(float x, float y, float width, float height) : this(new RectangleF(x, y, width, height))
		{
		}

		/// <summary>
		/// Casting height to float makes the call bind to the float overload, because the int
		/// arguments convert implicitly. Without the cast, this constructor would call itself.
		/// </summary>
		public OverlayRectangle(int x, int y, int width, int height) : this(x, y, width, (float)height)
		{
		}

		/// <summary>
		/// The rectangle is read inside the named element, and then that element's end tag is
		/// consumed.
		/// </summary>
		public OverlayRectangle(MlReader reader, string overlayname) : this((RectangleF)reader.Read(typeof(RectangleF), overlayname))
		{
			reader.ReadEndElement(overlayname);
		}

		internal const string XmlElementName = "OverlayRectangle";

		public override void WriteXml(XmlWriter writer)
		{
			MlWriter.WriteStartElement(writer, this.rectangle, OverlayRectangle.XmlElementName);
			MlWriter.WriteEndElement(writer, this.rectangle);
		}

		public override void AppendOutline(GraphicsPath path)
		{
			path.AddRectangle(this.rectangle);
		}

		/// <summary>
		/// This scales the rectangle about scalePoint, then offsets it by the drag amount. A
		/// negative scale mirrors the rectangle, and the box is then normalized. For example, with
		/// X=10, Width=20, scalePoint.X=0, xscale=-1 and dragx=0: x becomes -10 and width becomes
		/// -20, which flips to 20, so x becomes -30. The resulting span, -30 to -10, mirrors the
		/// original span of 10 to 30.
		/// </summary>
		public override void AppendRegion(GraphicsPath path, PointF scalePoint, float xscale, float yscale, float dragx, float dragy)
		{
			float x = dragx + scalePoint.X + (this.rectangle.X - scalePoint.X) * xscale;
			float y = dragy + scalePoint.Y + (this.rectangle.Y - scalePoint.Y) * yscale;
			float width = this.rectangle.Width * xscale;
			if (xscale < 0f && width < 0f)
			{
				width = -width;
				x -= width;
			}
			float height = this.rectangle.Height * yscale;
			if (height < 0f && yscale < 0f)
			{
				height = -height;
				y -= height;
			}
			path.AddRectangle(new RectangleF(x, y, width, height));
		}

		public override string ToString()
		{
			return string.Format("x: {0}, y: {1}, width: {2}, height: {3}", new object[]
			{
				this.rectangle.X,
				this.rectangle.Y,
				this.rectangle.Width,
				this.rectangle.Height
			});
		}

		public override void HandleInput(System.Drawing.Point p, bool drag, Scale scale)
		{
			// Screen coordinates are divided by the scale so that the rectangle stays stored in
			// unscaled units.
			PointF pointF = new PointF(p.X / scale.XScale, p.Y / scale.YScale);
			if (base.IsCreating)
			{
				// The first click without a drag fixes the anchor. Each later input stretches the
				// rectangle from the anchor to the pointer, and a non-drag input finishes
				// creation.
				if (this.awaitingFirstPoint)
				{
					if (!drag)
					{
						this.editPoint = pointF;
						this.awaitingFirstPoint = false;
					}
				}
				else
				{
					this.Rectangle = RectangleExtensions.ToRectangleF(this.editPoint, pointF);
					if (!drag)
					{
						base.CompleteEdit();
					}
				}
			}
			else if (base.IsEditing)
			{
				if (this.awaitingFirstPoint)
				{
					if (!drag)
					{
						this.editPoint = pointF;
						this.awaitingFirstPoint = false;
					}
				}
				else
				{
					// Handles 1 through 4 adjust the top, left, bottom and right edges in that
					// order. The rehook handles rebuild the box from the pointer and editPoint.
					switch (this.EditType)
					{
					case EditType.RehookHandle1:
						this.ResizeLeft(pointF);
						break;
					case EditType.RehookHandle2:
						this.ResizeRight(pointF);
						break;
					case EditType.RehookHandle3:
						this.ResizeTop(pointF);
						break;
					case EditType.RehookHandle4:
						this.ResizeBottom(pointF);
						break;
					case EditType.Handle1:
						this.ResizeTop(pointF.Y);
						break;
					case EditType.Handle2:
						this.ResizeLeft(pointF.X);
						break;
					case EditType.Handle3:
						this.ResizeBottom(pointF.Y);
						break;
					case EditType.Handle4:
						this.ResizeRight(pointF.X);
						break;
					case EditType.MoveRectangle:
					{
						float deltaX = pointF.X - this.editPoint.X;
						float deltaY = pointF.Y - this.editPoint.Y;
						// editPoint is advanced after each move, so every delta is measured from
						// the previous pointer position and not from the initial click.
						this.MoveBy(deltaX, deltaY);
						this.editPoint = pointF;
						break;
					}
					}
				}
			}
			// This is raised for every input, including inputs that change nothing.
			base.RaiseInvalidated();
		}

		/// <summary>
		/// All four point-based resize methods build the same box: the rectangle spanned by the
		/// pointer and editPoint, whichever side is named.
		/// </summary>
		public void ResizeLeft(PointF point)
		{
			this.Rectangle = RectangleExtensions.ToRectangleF(point, new PointF(this.editPoint.X, this.editPoint.Y));
		}

		public void ResizeRight(PointF point)
		{
			this.Rectangle = RectangleExtensions.ToRectangleF(point, new PointF(this.editPoint.X, this.editPoint.Y));
		}

		public void ResizeTop(PointF point)
		{
			this.Rectangle = RectangleExtensions.ToRectangleF(point, new PointF(this.editPoint.X, this.editPoint.Y));
		}

		public void ResizeBottom(PointF point)
		{
			this.Rectangle = RectangleExtensions.ToRectangleF(point, new PointF(this.editPoint.X, this.editPoint.Y));
		}

		public void ResizeLeft(float value)
		{
			// This replaces the horizontal span with the range between value and editPoint.X, and
			// keeps the current top and bottom.
			this.Rectangle = RectangleExtensions.ToRectangleF(new PointF(value, this.rectangle.Top), new PointF(this.editPoint.X, this.rectangle.Bottom));
		}

		public void ResizeRight(float value)
		{
			this.Rectangle = RectangleExtensions.ToRectangleF(new PointF(value, this.rectangle.Top), new PointF(this.editPoint.X, this.rectangle.Bottom));
		}

		public void ResizeTop(float value)
		{
			// This replaces the vertical span with the range between value and editPoint.Y, and
			// keeps the current left and right.
			this.Rectangle = RectangleExtensions.ToRectangleF(new PointF(this.rectangle.Left, value), new PointF(this.rectangle.Right, this.editPoint.Y));
		}

		public void ResizeBottom(float value)
		{
			this.Rectangle = RectangleExtensions.ToRectangleF(new PointF(this.rectangle.Left, value), new PointF(this.rectangle.Right, this.editPoint.Y));
		}

		/// <summary>
		/// The field is a struct, so setting its X and Y changes it in place. Because this bypasses
		/// the Rectangle setter, UpdateRequired must be set explicitly.
		/// </summary>
		public override void MoveBy(float x, float y)
		{
			float newX = this.rectangle.X;
			newX += x;
			this.rectangle.X = newX;
			float newY = this.rectangle.Y;
			newY += y;
			this.rectangle.Y = newY;
			base.UpdateRequired = true;
		}

		public override void Paint(Graphics graphics, Scale scale, System.Drawing.Point offset, bool drawElement)
		{
			// A scaled copy is used only for painting. A selection point is drawn at each of the
			// four corners, shifted by offset.
			RectangleF rectangle = new RectangleF(this.rectangle.X * scale.XScale, this.rectangle.Y * scale.YScale, this.rectangle.Width * scale.XScale, this.rectangle.Height * scale.YScale);
			base.PaintSelectionPoint(graphics, new PointF(rectangle.X + offset.X, rectangle.Y + offset.Y));
			base.PaintSelectionPoint(graphics, new PointF(rectangle.Right + offset.X, rectangle.Y + offset.Y));
			base.PaintSelectionPoint(graphics, new PointF(rectangle.Right + offset.X, rectangle.Bottom + offset.Y));
			base.PaintSelectionPoint(graphics, new PointF(rectangle.X + offset.X, rectangle.Bottom + offset.Y));
			if (drawElement)
			{
				base.Draw(graphics, scale, offset);
			}
		}

		internal override void SetEditTypeByPoint(System.Drawing.Point p, Scale scale)
		{
			this.SetEditTypeForRectangleByPoint(this.rectangle, p, scale);
		}

		public override bool HitTest(System.Drawing.Point p, Scale scale)
		{
			return this.CheckDragStateForRectangleByPoint(this.rectangle, p, scale);
		}

		/// <summary>
		/// The leading short written by Write is read and discarded, and then the rectangle struct
		/// is read. The order must match Write.
		/// </summary>
		public void Read(ProjectReader reader)
		{
			reader.ReadShort();
			this.rectangle = reader.ReadStruct();
		}

		/// <summary>
		/// The format version is written before the rectangle data. The return value is always 0.
		/// </summary>
		public int Write(ProjectWriter writer)
		{
			writer.WriteShort(OverlayRectangle.FILEVER);
			writer.WriteStruct(this.rectangle);
			return 0;
		}

		/// <summary>
		/// This scales both position and size about the origin. Unlike GroupDragScale, it keeps a
		/// negative width or height without normalizing it.
		/// </summary>
		internal override void Scale(float xscale, float yscale)
		{
			float x = this.rectangle.X * xscale;
			float y = this.rectangle.Y * yscale;
			float width = this.rectangle.Width * xscale;
			float height = this.rectangle.Height * yscale;
			this.rectangle = new RectangleF(x, y, width, height);
			base.UpdateRequired = true;
		}

		/// <summary>
		/// This uses the same mirror-and-normalize math as AppendRegion, but stores the result
		/// instead of adding it to a path.
		/// </summary>
		internal override void GroupDragScale(PointF scalePoint, float xscale, float yscale, float dragx, float dragy)
		{
			float x = dragx + scalePoint.X + (this.rectangle.Left - scalePoint.X) * xscale;
			float y = dragy + scalePoint.Y + (this.rectangle.Top - scalePoint.Y) * yscale;
			float width = this.rectangle.Width * xscale;
			if (width < 0f && xscale < 0f)
			{
				width = -width;
				x -= width;
			}
			float height = this.rectangle.Height * yscale;
			if (height < 0f && yscale < 0f)
			{
				height = -height;
				y -= height;
			}
			this.rectangle = new RectangleF(x, y, width, height);
			base.UpdateRequired = true;
		}

		/// <summary>
		/// Only the rectangle is passed to the new element. Every other value starts as that
		/// constructor sets it.
		/// </summary>
		public override AbstractVectorElement Clone()
		{
			return new OverlayRectangle(this.rectangle);
		}

		public override RectangleF GetBounds()
		{
			return this.rectangle;
		}

		/// <summary>
		/// This version value is written by Write and ignored by Read.
		/// </summary>
		private static readonly short FILEVER = (short)ResourceArrays.GetInt32Element(5);

		private RectangleF rectangle;
	}
}
