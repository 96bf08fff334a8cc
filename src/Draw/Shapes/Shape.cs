/*
 * Defines the abstract base for drawable shapes: it holds geometry, outline, fill and text
 * settings, draws them through a transformed Graphics, and loads them from markup. Setting Bounds
 * or ShapeBounds rebuilds the shape's path and text box. During import, InitializeReader first
 * sets font defaults, then Import is called once per field and returns false for names it does not
 * handle. ReaderPostProcessing then builds the path, the text box and the Font from the collected
 * values. Draw expects the path in coordinates relative to Location, since it adds the Location
 * offset itself.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Xml;
using EVRALIX.Xml;

namespace EVRALIX.Draw.Shapes
{
	public abstract class Shape : IXmlReader, IXmlReaderPreProcess, IXmlReaderPostProcessing
	{
		private EventHandler UpdateStateChanged;
		protected Rectangle shapeBounds;
		protected Rectangle bounds;
		protected ShapeOrientation orientation;
		protected ShapeOutline outline;
		protected ShapeFill fill;
		protected string text;
		protected RectangleF textBox;
		protected Color textColor;
		protected Font font;
		protected bool verticalText;
		protected Point[] adjustmentPoints;
		protected bool isSelected;
		protected bool updateRequired;
		protected GraphicsPath path;
		private const int GlyphSize = 7;
		private string fontFamily;
		private float fontSize;
		private FontStyle fontStyle;

		public event EventHandler StateChanged
		{
			// Lock-free subscribe: the combined delegate is stored only if the field still holds
			// the value that was read; otherwise the loop retries with the newer value, so
			// concurrent subscriptions are not lost.
			add
			{
				var prNew = this.UpdateStateChanged;
				var prOld = default(EventHandler);
				do
				{
					prOld = prNew;
					prNew = System.Threading.Interlocked.CompareExchange<EventHandler>(ref this.UpdateStateChanged, prOld + value, prOld);
				} while (prOld != prNew);
			}
			// Same compare-and-swap loop as add, removing the handler instead of combining it.
			remove
			{
				var prNew = this.UpdateStateChanged;
				var prOld = default(EventHandler);
				do
				{
					prOld = prNew;
					prNew = System.Threading.Interlocked.CompareExchange<EventHandler>(ref this.UpdateStateChanged, prOld - value, prOld);
				} while (prOld != prNew);
			}
		}

		public abstract ShapeType ShapeType { get; }

		private void OnUpdateStateChanged(EventArgs e)
		{
			// Raises StateChanged with this shape as sender, and only when at least one handler is
			// attached.
			if (this.UpdateStateChanged != null)
			{
				this.UpdateStateChanged(this, e);
			}
		}

		public virtual Point Location
		{
			get { return this.bounds.Location; }
			// Keeps the size and moves the rectangle; unlike the setters below, this does not
			// rebuild the path or text box.
			set { this.bounds = new Rectangle(value, this.bounds.Size); }
		}

		public virtual Rectangle ShapeBounds
		{
			get { return this.shapeBounds; }
			// Only the size of the new value reaches bounds, which keeps its current Location.
			set { this.shapeBounds = value; this.bounds = new Rectangle(Location, this.shapeBounds.Size); this.CreatePath(); this.CreateTextBox(); }
		}

		public virtual Rectangle Bounds
		{
			get { return this.bounds; }
			// shapeBounds becomes the same size at the origin, e.g. Bounds (10,20,50,30) gives
			// shapeBounds (0,0,50,30).
			set { this.bounds = value; this.shapeBounds = new Rectangle(0, 0, value.Width, value.Height); this.CreatePath(); this.CreateTextBox(); }
		}

		public ShapeOrientation Orientation { get => orientation; set => orientation = value; }

		public ShapeOutline Outline { get => outline; set => outline = value; }

		public ShapeFill Fill { get => fill; set => fill = value; }

		public string Text { get => text; set => text = value; }

		public RectangleF TextBox { get => textBox; set => textBox = value; }

		public Color TextColor { get => textColor; set => textColor = value; }

		public Font Font { get => font; set => font = value; }

		public bool VerticalText { get => verticalText; set => verticalText = value; }

		public Point[] AdjustmentPoints { get => adjustmentPoints; set => adjustmentPoints = value; }

		public bool IsSelected { get => isSelected; set => isSelected = value; }

		public Shape()
		{
			this.InitializeDefaults();
		}

		/// <summary>
		/// The constructor calls this, so an override runs before a derived class's constructor
		/// body does.
		/// </summary>
		public virtual void InitializeDefaults()
		{
			this.shapeBounds = Rectangle.Empty;
			this.bounds = Rectangle.Empty;
			this.orientation = null;
			this.outline = null;
			this.fill = null;
			this.text = string.Empty;
			this.textColor = Color.Black;
			this.font = null;
			this.verticalText = false;
			this.textBox = Rectangle.Empty;
			this.adjustmentPoints = new Point[0];
			this.isSelected = false;
			this.updateRequired = false;
		}

		protected abstract void CreatePath();

		/// <summary>Turns the shape a quarter turn anticlockwise; shapes that turn by changing their bounds override it.</summary>
		public virtual void RotateLeft()
		{
			// Adding 270 modulo 360 steps back a quarter turn without going negative: 0 becomes
			// 270, 270 becomes 180.
			if (Orientation != null)
				Orientation.Rotation = (Orientation.Rotation + 270) % 360;
		}

		public virtual void RotateRight()
		{
			// A quarter turn forward, wrapping at 360: 270 becomes 0.
			if (Orientation != null)
				Orientation.Rotation = (Orientation.Rotation + 90) % 360;
		}

		public void Draw(Graphics g, float scale)
		{
			// The caller's transform is kept so it can be restored once the shape is drawn.
			Matrix transform = g.Transform;
			Matrix matrix = transform.Clone();

			// get the center of the figure
			Point center = new Point(
				this.Location.X + this.ShapeBounds.Width / 2,
				this.Location.Y + this.ShapeBounds.Height / 2);

			// create the new transformation: path points are moved to Location, then scaled, then
			// turned about the scaled centre (each call below is applied before the ones above it).
			matrix.RotateAt((float)this.Orientation.Rotation, new PointF(center.X * scale, center.Y * scale));
			// With Location (10,20), size 50x30 and scale 2, the centre is (35,35) and the
			// rotation pivot is (70,70); integer division truncates odd sizes.
			matrix.Scale(scale, scale);
			matrix.Translate(this.Location.X, this.Location.Y);
			g.Transform = matrix;

			// fill the shape
			this.Fill.PaintFill(g, this.path);

			// draw the outline
			this.Outline.Draw(g, this.path);

			// Handles are drawn under the same transform as the path, so they scale and rotate
			// with the shape.
			if (this.IsSelected)
			{
				this.DrawHandles(g);
			}

			// draw the text
			StringFormat stringFormat = new StringFormat();

			// DirectionVertical lays the text out in vertical lines inside the same TextBox.
			if (this.VerticalText)
			{
				stringFormat.FormatFlags |= StringFormatFlags.DirectionVertical;
			}

			using (Brush brush = new SolidBrush(this.TextColor))
			{
				g.DrawString(this.Text, this.Font, brush, this.TextBox, stringFormat);
			}

			// reset the transform
			g.Transform = transform;
		}

		public void DrawHandles(Graphics g)
		{
			using (Pen pen = new Pen(Color.FromArgb(255, 138, 202)))
			{
				using (Brush red = new SolidBrush(Color.FromArgb(246, 130, 206)))
				{
					// Corner handles are squares GlyphSize pixels wide; with Location.X 10 and
					// width 50, x1 is 7 and x2 is 54.
					int x1 = this.Location.X - 3;
					int x2 = x1 + this.ShapeBounds.Width - 3;
					int y1 = this.Location.Y - 3;
					int y2 = y1 + this.ShapeBounds.Height - 3;
					g.FillRectangle(red, x1, y1, GlyphSize, GlyphSize);
					g.DrawRectangle(pen, x1, y1, GlyphSize, GlyphSize);
					g.FillRectangle(red, x2, y1, GlyphSize, GlyphSize);
					g.DrawRectangle(pen, x2, y1, GlyphSize, GlyphSize);
					g.FillRectangle(red, x2, y2, GlyphSize, GlyphSize);
					g.DrawRectangle(pen, x2, y2, GlyphSize, GlyphSize);
					g.FillRectangle(red, x1, y2, GlyphSize, GlyphSize);
					g.DrawRectangle(pen, x1, y2, GlyphSize, GlyphSize);
				}

				using (Brush green = new SolidBrush(Color.FromArgb(0, 255, 0)))
				{
					int x1 = this.Location.X - 3;
					// Edge handles sit halfway along each side, using the same 3-pixel offsets as
					// the corner squares.
					int xm = x1 + this.ShapeBounds.Width / 2 - 3;
					int x2 = x1 + this.ShapeBounds.Width - 3;
					int y1 = this.Location.Y - 3;
					int ym = y1 + this.ShapeBounds.Height / 2 - 3;
					int y2 = y1 + this.ShapeBounds.Height - 3;
					g.FillEllipse(green, xm, y1, GlyphSize, GlyphSize);
					g.DrawEllipse(pen, xm, y1, GlyphSize, GlyphSize);
					g.FillEllipse(green, x2, ym, GlyphSize, GlyphSize);
					g.DrawEllipse(pen, x2, ym, GlyphSize, GlyphSize);
					g.FillEllipse(green, xm, y2, GlyphSize, GlyphSize);
					g.DrawEllipse(pen, xm, y2, GlyphSize, GlyphSize);
					g.FillEllipse(green, x1, ym, GlyphSize, GlyphSize);
					g.DrawEllipse(pen, x1, ym, GlyphSize, GlyphSize);
				}
			}

			using (Brush yellow = new SolidBrush(Color.FromArgb(255, 255, 0)))
			{
				// Each adjustment point becomes a diamond reaching 4 units from the point; walking
				// backwards draws the first point last, on top of the others.
				for (int i = this.AdjustmentPoints.Length - 1; i >= 0; i--)
				{
					Point p = this.AdjustmentPoints[i];
					GraphicsPath path = new GraphicsPath();

					path.AddLine(p.X - 4, p.Y, p.X, p.Y - 4);
					path.AddLine(p.X, p.Y - 4, p.X + 4, p.Y);
					path.AddLine(p.X + 4, p.Y, p.X, p.Y + 4);
					path.CloseFigure();
					g.FillPath(yellow, path);
					g.DrawPath(Pens.Black, path);
				}
			}
		}

		public virtual void OnAttached()
		{
		}

		public virtual void OnDetached()
		{
		}

		public virtual void OnActivated()
		{
		}

		public virtual void OnDeactivated()
		{
		}

		/// <summary>
		/// Sets the font defaults used when the markup has no FontFamily, FontSize or FontStyle
		/// field.
		/// </summary>
		void IXmlReaderPreProcess.InitializeReader(MlReader reader)
		{
			this.fontFamily = "Arial";
			this.fontSize = 10;
			this.fontStyle = FontStyle.Regular;
		}

		/// <summary>
		/// Dispatches on the field name with exact, case-sensitive matching; returning false tells
		/// the caller the field was not consumed, so overrides can handle their own fields and
		/// defer the rest to this method.
		/// </summary>
		public virtual bool Import(MlReader reader, string fieldName)
		{
			if (fieldName.Equals("Size", StringComparison.InvariantCulture))
			{
				// Both rectangles take the stored rectangle whole, location included, and no path
				// is built until post-processing.
				this.shapeBounds = reader.ReadRectangle(fieldName);
				this.bounds = new Rectangle(this.shapeBounds.Location, this.shapeBounds.Size);
			}
			else if (fieldName.Equals("Orientation", StringComparison.InvariantCulture))
			{
				this.orientation = reader.ReadClassData<ShapeOrientation>(fieldName);
			}
			else if (fieldName.Equals("Outline", StringComparison.InvariantCulture))
			{
				this.outline = reader.ReadClassData<ShapeOutline>(fieldName);
			}
			else if (fieldName.Equals("Fill", StringComparison.InvariantCulture))
			{
				this.fill = reader.ReadClassData<ShapeFill>(fieldName);
			}
			else if (fieldName.Equals("Text", StringComparison.InvariantCulture))
			{
				this.text = reader.ReadString(fieldName);
			}
			else if (fieldName.Equals("TextColor", StringComparison.InvariantCulture))
			{
				this.textColor = reader.ReadColor(fieldName);
			}
			else if (fieldName.Equals("FontFamily", StringComparison.InvariantCulture))
			{
				// Font parts are held separately because a Font can only be built once every part
				// has been read.
				this.fontFamily = reader.ReadString(fieldName);
			}
			else if (fieldName.Equals("FontSize", StringComparison.InvariantCulture))
			{
				this.fontSize = reader.ReadSingle(fieldName);
			}
			else if (fieldName.Equals("FontStyle", StringComparison.InvariantCulture))
			{
				// Enum.Parse accepts member names or comma-separated flag lists such as "Bold,
				// Italic", and throws on a name it does not know.
				this.fontStyle = (FontStyle)Enum.Parse(typeof(FontStyle), reader.ReadString(fieldName));
			}
			else if (fieldName.Equals("VerticalText", StringComparison.InvariantCulture))
			{
				this.verticalText = reader.ReadBoolean(fieldName);
			}
			else
			{
				return (false);
			}

			return (true);
		}

		void IXmlReaderPostProcessing.ReaderPostProcessing(MlReader reader)
		{
			// Runs after every field has been imported, so CreatePath and CreateTextBox see the
			// final size.
			this.CreatePath();
			this.CreateTextBox();
			this.font = new Font(this.fontFamily, this.fontSize, this.fontStyle);
		}

		protected virtual void CreateTextBox()
		{
			// By default the text area covers the whole shape at its Location; overrides can
			// supply a smaller box.
			this.textBox = new Rectangle(Location, this.shapeBounds.Size);
		}

		/// <summary>
		/// Writes nothing by default; overrides supply the shape's own output.
		/// </summary>
		public virtual void WriteXmlData(XmlWriter writer)
		{
		}
	}
}
