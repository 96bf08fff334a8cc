using System;
using System.Xml;
using System.Drawing;
using System.Drawing.Drawing2D;

using EVRALIX.Xml;
using EVRALIX.Draw;
using EVRALIX.Serialization;

namespace EVRALIX.Project.Overlays.VectorElements
{
	internal sealed class OverlayEllipse : AbstractVectorElement, IDSISerializer
	{
		/// <summary>
		/// The binary format version is written ahead of the data by Write.
		/// </summary>
		static readonly short FILEVER = (short)ResourceArrays.GetInt32Element(5);

		/// <summary>
		/// the the rectangle defining the Ellipse
		/// </summary>
		private RectangleF rectangle;
		/// <summary>
		/// gets and sets the the rectangle defining the Ellipse
		/// </summary>
		public RectangleF Rectangle {
			get { return rectangle; }
			set {
				// Only a real change marks the element for update. Assigning the same rectangle
				// leaves UpdateRequired untouched.
				if (rectangle != value) {
					rectangle = value;
					UpdateRequired = true;
				}
			}
		}

		/// <summary>
		/// Creates the element, must set Flags.EditNew after creating it.
		/// </summary>
		public OverlayEllipse() {
			rectangle = new RectangleF();
		}

		/// <summary>
		/// Creates the element using the specified RectangleF
		/// </summary>
		/// <param name="rectangle">The RectangleF defining the OverlayEllipse</param>
		public OverlayEllipse(RectangleF rectangle) {
			this.rectangle = rectangle;
		}

		/// <summary>
		/// Creates the element using the specified Rectangle
		/// </summary>
		/// <param name="rectangle">The Rectangle defining the OverlayEllipse</param>
		public OverlayEllipse(Rectangle rectangle) {
			this.rectangle = rectangle.RectToRectF();
		}

		/// <summary>
		/// Creates the element using the specified values to create a RectangleF
		/// </summary>
		/// <param name="left">The RectangleF left location of the upper Left OverlayEllipse corner</param>
		/// <param name="top">The RectangleF top location of the upper Left OverlayEllipse corner</param>
		/// <param name="width">The width of the OverlayEllipse</param>
		/// <param name="height">The height of the OverlayEllipse</param>
		public OverlayEllipse(float left, float top, float width, float height) {
			this.rectangle = new RectangleF(left, top, width, height);
		}

		/// <summary>
		/// Creates the element using the specified values to create a Rectangle
		/// </summary>
		/// <param name="left">The Rectangle left location of the upper Left OverlayEllipse corner</param>
		/// <param name="top">The Rectangle top location of the upper Left OverlayEllipse corner</param>
		/// <param name="width">The width of the OverlayEllipse</param>
		/// <param name="height">The height of the OverlayEllipse</param>
		public OverlayEllipse(int left, int top, int width, int height) {
			this.rectangle = new RectangleF(left, top, width, height);
		}

		/// <summary>
		/// Creates the element using the specified MlReader to parse the <elementwithtag> element of the xml
		/// </summary>
		/// <param name="xml">The MlReader used to read the information from</param>
		/// <param name="elementtag">The name of the xml element that defines the destination area</param>
		public OverlayEllipse(MlReader xml, string elementtag) {
			// The element must be concluded after reading, so the reader is positioned past this
			// element's end.
			this.rectangle = RectElement.ReadRectangleFVersioned(xml, elementtag);
			xml.ConcludeElement(elementtag);
		}

		/// <summary>
		/// writes the OverlayEllipse element to the provided XmlWriter
		/// </summary>
		public override void WriteXml(XmlWriter xml) {
			RectElement.WriteRectangleElement(xml, rectangle, "Rectangle");
		}

		/// <summary>
		/// Adds the OverlayEllipse element to the provided GraphicsPath
		/// </summary>
		/// <param name="path">The GraphicsPath to add the OverlayEllipse to</param>
		public override void AppendOutline(GraphicsPath path) {
			path.AddEllipse(rectangle);
		}

		/// <summary>
		/// Adds the OverlayEllipse element to the provided GraphicsPath
		/// </summary>
		/// <param name="path">The GraphicsPath to add the OverlayEllipse to</param>
		/// <param name="pt">The point to scale around.</param>
		/// <param name="xScale">Amount to scale the segment on the x axis</param>
		/// <param name="yScale">Amount to scale the segment on the y axis</param>
		/// <param name="negxScale">Negation of the x axis movement, in pixels.</param>
		/// <param name="negyScale">Negation of the y axis movement, in pixels.</param>
		public override void AppendRegion(GraphicsPath path, PointF pt, float xScale, float yScale, float negxScale, float negyScale) {
			// Maps the rectangle into the scaled space around pt, then offsets it by the neg
			// values. For example, Left=10, pt.X=0, xScale=2 and negxScale=5 give x=25, and
			// Width=4 gives width=8. The stored rectangle is not changed.
			float x = negxScale + pt.X + (rectangle.Left - pt.X) * xScale,
						y = negyScale + pt.Y + (rectangle.Top - pt.Y) * yScale,
						width = rectangle.Width * xScale,
						height = rectangle.Height * yScale;
			path.AddEllipse(new RectangleF(x, y, width, height));
		}

		/// <summary>
		/// converts a OverlayEllipse object to a string representation
		/// </summary>
		public override string ToString() {
			return String.Format("Left:{0} Top:{1} Width:{2} Height:{3}", rectangle.Left, rectangle.Top, rectangle.Width, rectangle.Height);
		}

		/// <summary>
		/// Sets the edit point of the OverlayEllipse and, if the update param is false, commits the current action.
		/// </summary>
		/// <param name="p">The point that the OverlayEllipse element should be located</param>
		/// <param name="update">If the point is only an intermediate update</param>
		/// <param name="scale">The scale factor</param>
		public override void HandleInput(Point p, bool update, Scale scale) {
			// Converts the screen point into unscaled document coordinates, so the rectangle is
			// always stored independent of zoom.
			var scaled = new PointF(p.X / scale.XScale, p.Y / scale.YScale);
			if (IsCreating) {
				// The anchor is fixed only on a committed point. Intermediate updates before it
				// are ignored, apart from the redraw below.
				if (awaitingFirstPoint) {
					if (!update) {
						editPoint = scaled;
						awaitingFirstPoint = false;
					}
				} else {
					// Builds the rectangle from the anchor and the current point, so dragging in
					// any direction gives a rectangle. Only a committed point ends creation.
					Rectangle = RectangleExtensions.ToRectangleF(editPoint, scaled);
					if (!update) CompleteEdit();
				}
			} else if (IsEditing) {
				if (awaitingFirstPoint) {
					if (!update) {
						editPoint = scaled;
						awaitingFirstPoint = false;
					}
				} else {
					var type = EditType;
					switch (type) {
						case EditType.DragShapeTopLeft: ResizeLeft(scaled); break;
						case EditType.DragShapeTopRight: ResizeRight(scaled); break;
						case EditType.DragShapeBottomRight: ResizeTop(scaled); break;
						case EditType.DragShapeBottomLeft: ResizeBottom(scaled); break;
						case EditType.DragShapeTop: ResizeTop(scaled.Y); break;
						case EditType.DragShapeLeft: ResizeLeft(scaled.X); break;
						case EditType.DragShapeRight: ResizeRight(scaled.X); break;
						case EditType.DragShapeBottom: ResizeBottom(scaled.Y); break;
						case EditType.DragShape:
							// The move is incremental. The anchor advances to the current point
							// after each step, so repeated updates do not add the same offset
							// twice.
							var dragx = scaled.X - editPoint.X;
							var dragy = scaled.Y - editPoint.Y;
							MoveBy(dragx, dragy);
							editPoint = scaled;
							break;
					}
				}
			}
			// Raised on every call, including ignored intermediate points, so the view always
			// repaints.
			RaiseInvalidated();
		}

		public void ResizeLeft(PointF p) {
			Rectangle = RectangleExtensions.ToRectangleF(p, new PointF(editPoint.X, editPoint.Y));
		}

		public void ResizeRight(PointF p) {
			Rectangle = RectangleExtensions.ToRectangleF(p, new PointF(editPoint.X, editPoint.Y));
		}

		public void ResizeTop(PointF p) {
			Rectangle = RectangleExtensions.ToRectangleF(p, new PointF(editPoint.X, editPoint.Y));
		}

		public void ResizeBottom(PointF p) {
			Rectangle = RectangleExtensions.ToRectangleF(p, new PointF(editPoint.X, editPoint.Y));
		}

		public void ResizeTop(float top) {
			// Keeps the left and right edges and spans from the new top to the anchor's Y.
			Rectangle = RectangleExtensions.ToRectangleF(new PointF(rectangle.Left, top), new PointF(rectangle.Right, editPoint.Y));
		}

		public void ResizeLeft(float left) {
			// Keeps the top and bottom edges and spans from the new left to the anchor's X.
			Rectangle = RectangleExtensions.ToRectangleF(new PointF(left, rectangle.Top), new PointF(editPoint.X, rectangle.Bottom));
		}

		public void ResizeRight(float right) {
			Rectangle = RectangleExtensions.ToRectangleF(new PointF(right, rectangle.Top), new PointF(editPoint.X, rectangle.Bottom));
		}

		public void ResizeBottom(float bottom) {
			Rectangle = RectangleExtensions.ToRectangleF(new PointF(rectangle.Left, bottom), new PointF(rectangle.Right, editPoint.Y));
		}

		/// <summary>
		/// Updates all the information for the OverlayEllipse based on the passed in x and y changed
		/// </summary>
		/// <param name="x">The ammount x changed</param>
		/// <param name="y">The ammount y changed</param>
		public override void MoveBy(float x, float y) {
			// The fields are changed directly, bypassing the Rectangle setter, so UpdateRequired
			// has to be set here by hand.
			rectangle.X += x;
			rectangle.Y += y;
			UpdateRequired = true;
		}

		/// <summary>
		/// Paints the corner points of the OverlayEllipse based on the provided parameters
		/// </summary>
		/// <param name="g">The Graphics to paint to</param>
		/// <param name="scale">The scaling that is presently occuring in the PictureBox</param>
		/// <param name="offset">the offset of the pictureBox (y scroll)</param>
		/// <param name="SelectionPoints">If the element should also be drawn with its selection points</param>
		public override void Paint(Graphics g, Scale scale, Point offset, bool SelectionPoints) {
			// Create a new rectangle
			RectangleF r = new RectangleF(rectangle.Left * scale.XScale, rectangle.Top * scale.YScale, rectangle.Width * scale.XScale, rectangle.Height * scale.YScale);
			// add the Corner points
			PaintSelectionPoint(g, new PointF(r.Left + offset.X, r.Top + offset.Y));
			// Each corner is in scaled screen space plus the scroll offset, so the handles follow
			// both zoom and scrolling.
			PaintSelectionPoint(g, new PointF(r.Right + offset.X, r.Top + offset.Y));
			PaintSelectionPoint(g, new PointF(r.Right + offset.X, r.Bottom + offset.Y));
			PaintSelectionPoint(g, new PointF(r.Left + offset.X, r.Bottom + offset.Y));
			// The shape itself is drawn only when the flag is set. The corner handles are always
			// painted.
			if (SelectionPoints) {
				Draw(g, scale, offset);
			}
		}

		internal override void SetEditTypeByPoint(Point p, Scale scale) {
			SetEditTypeForRectangleByPoint(rectangle, p, scale);
		}

		/// <summary>
		/// Checks if the mouse position is at a point where the OverlayEllipse element chould start dragging and returns the results.
		/// </summary>
		public override bool HitTest(Point p, Scale scale) {
			return CheckDragStateForRectangleByPoint(rectangle, p, scale);
		}

		/// <summary>
		/// Reads the overlayrectangle element from the provided ProjectReader
		/// </summary>
		/// <param name="reader">The ProjectReader to read the overlayrectangle element from</param>
		public void Read(ProjectReader reader) {
			// Reads in the same order that Write produces, with the version first and then the
			// rectangle. The two methods must change together.
			reader.ReadVersion();
			rectangle = reader.ReadRectangleF().RectToRectF();
		}

		/// <summary>
		/// Writes the overlayrectangle element to the provided ProjectWriter
		/// </summary>
		/// <param name="writer">The ProjectWriter to write the overlayrectangle element to</param>
		public int Write(ProjectWriter writer) {
			// The version is written ahead of the rectangle, and Read expects exactly this layout.
			writer.Write(FILEVER);
			writer.Write(rectangle);
			// Always returns 0.
			return 0;
		}

		/// <summary>
		/// Scales about the origin rather than about a point. For example, Left=10 and Width=4 at
		/// xscale 2 become Left=20 and Width=8. Negative scales are not normalised here.
		/// </summary>
		internal override void Scale(float xscale, float yscale) {
			float x = rectangle.Left * xscale,
			y = rectangle.Top * yscale,
			width = rectangle.Width * xscale,
			height = rectangle.Height * yscale;
			rectangle = new RectangleF(x, y, width, height);
			UpdateRequired = true;
		}

		/// <summary>
		/// Scales the rectangle about scalePoint, then shifts it by the group drag. A negative
		/// scale mirrors the shape, so the width or height is made positive again and the origin
		/// moves back by that amount. For example, Left=10, Width=20, scalePoint.X=0, xscale=-1 and
		/// dragx=0 give x=-10 and width=-20. That becomes width 20 and x=-30, which covers the
		/// mirrored span -30..-10.
		/// </summary>
		internal override void GroupDragScale(PointF scalePoint, float xscale, float yscale, float dragx, float dragy) {
			var x = dragx + scalePoint.X + (rectangle.Left - scalePoint.X) * xscale;
			var y = dragy + scalePoint.Y + (rectangle.Top - scalePoint.Y) * yscale;
			var width = rectangle.Width * xscale;
			if (width < 0) {
				width = -width;
				// The origin only moves when the scale itself is negative. A rectangle whose width
				// was already negative is just normalised in place.
				if (xscale < 0) x -= width;
			}
			var height = rectangle.Height * yscale;
			if (height < 0) {
				height = -height;
				if (yscale < 0) y -= height;
			}
			rectangle = new RectangleF(x, y, width, height);
			UpdateRequired = true;
		}

		/// <summary>
		/// Clones the elements data and returns a new OverlayEllipse with that data.
		/// </summary>
		public override AbstractVectorElement Clone() {
			// RectangleF is a struct, so the clone holds its own copy of the bounds and has no
			// edit state.
			return new OverlayEllipse(rectangle);
		}

		/// <summary>
		/// Gets the elements RectangleF defining the elements location and size.
		/// </summary>
		public override RectangleF GetBounds() {
			return rectangle;
		}
	}
}
