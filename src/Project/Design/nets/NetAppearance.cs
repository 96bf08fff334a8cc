/*
 * Holds the drawing data for one net (segments, junctions, arrows and labels plus width, style and
 * colour settings) and turns it into screen output, binary project data and XML. PaintView and
 * PaintDesign first pick the shared currentColor from ViewType, then build a NetLayout and hand it
 * to the segment, arrow and label painters, which map each stored point as (point - offset) * zoom
 * + margin. Read/Write and ReadEmbeddedFormat/WriteEmbeddedFormat use the same field order, so
 * each reader must consume exactly what its writer emits. Import is fed one XML node name at a
 * time, and WriteXml emits names that Import accepts.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Xml;
using System.Windows.Forms;

using EVRALIX.Project;
using EVRALIX.Project.Layout;
using EVRALIX.Project.Types;
using EVRALIX.Project.Types.Appearance;
using EVRALIX.Serialization;

using EVRALIX.Xml;
using EVRALIX.Draw;

namespace EVRALIX.Project.Design.nets
{
	public class NetAppearance : AbstractAppearance, IXmlReader, IDSISerializer, IDSIEmbeddedSerializer
	{
		public override AppearanceType AppearanceKind {
			get { return AppearanceType.Net; }
		}

		private readonly static short FILEVER = 5;
		private readonly static short EmbeddedFILEVER = 5;

		public int SegmentWidth { get; set; }
		public int BorderWidth { get; set; }

		public LabelStyle LabelStyle { get; set; }
		public ArrowStyle ArrowStyle { get; set; }
		public JunctionStyle JunctionStyle { get; set; }

		public Color Color { get; set; }

		public List<NetSegment> Segments { get; private set; }
		public List<NetJunction> Junctions { get; private set; }
		public List<NetArrow> Arrows { get; private set; }
		public List<NetLabel> Labels { get; private set; }

		public  Net ParentNet { get; set; }

		public NetViewType ViewType { get; set; }

		/// <summary>
		/// These bounds are static, so every instance shares them; DrawSegments and PaintArrows
		/// compare converted screen coordinates against them to decide what to draw.
		/// </summary>
		public static int Left = 0;
		public static int Right = 0;
		public static int Top = 0;
		public static int Bottom = 0;

		public NetAppearance()
			: base()
		{
			LoadDefaults();
		}

		/// <summary>
		/// Resets every setting and gives each collection a fresh empty list; Import relies on this
		/// because it appends to the lists instead of replacing them.
		/// </summary>
		public void LoadDefaults()
		{
			SegmentWidth = 1;
			BorderWidth = 1;

			LabelStyle = default(LabelStyle);
			ArrowStyle = default(ArrowStyle);
			JunctionStyle = default(JunctionStyle);

			Color = System.Drawing.Color.White;

			Segments = new List<NetSegment>();
			Junctions = new List<NetJunction>();
			Arrows = new List<NetArrow>();
			Labels = new List<NetLabel>();

			ParentNet = null;
			ViewType = default(NetViewType);
		}

		/// <summary>
		/// Set by PaintView or PaintDesign before any drawing and read by PaintSegments and
		/// paintArrow; a ViewType outside the switch keeps whatever colour the previous paint left
		/// here.
		/// </summary>
		private Color currentColor = System.Drawing.Color.White;

		/// <summary>
		/// Used as the zoom for PaintDesign and as the font scale in PaintLabels.
		/// </summary>
		private double fontAdjustment = 1.35;

		public void Read(ProjectReader reader)
		{
			// The version is read only to advance past it; no field below depends on it.
			short ver = reader.ReadShort();

			// Widths are stored as single bytes by Write, so only values 0 to 255 come back
			// unchanged.
			SegmentWidth = reader.ReadByte();
			BorderWidth = reader.ReadByte();

			LabelStyle = (LabelStyle)reader.ReadEnum();
			ArrowStyle = (ArrowStyle)reader.ReadEnum();
			JunctionStyle = (JunctionStyle)reader.ReadEnum();

			Color = reader.ReadColor();

			Segments = reader.ReadList<NetSegment>();
			Junctions = reader.ReadList<NetJunction>();
			Arrows = reader.ReadList<NetArrow>();
			Labels = reader.ReadList<NetLabel>();

			// The owner is not stored, so the caller must set ParentNet again before labels are
			// painted, because PaintLabels reads ParentNet.Name.
			ParentNet = null;
			ViewType = default(NetViewType);
		}

		public int Write(ProjectWriter writer)
		{
			int len = 0;
			writer.Write(FILEVER);

			writer.Write((byte)SegmentWidth);
			writer.Write((byte)BorderWidth);

			writer.Write((byte)LabelStyle);
			writer.Write((byte)ArrowStyle);
			writer.Write((byte)this.JunctionStyle);

			writer.Write(Color.ToArgb());

			len += writer.WriteList<NetSegment>(Segments);
			len += writer.WriteList<NetJunction>(Junctions);
			len += writer.WriteList<NetArrow>(Arrows);
			len += writer.WriteList<NetLabel>(Labels);

			// The result is 5 plus the values returned by the four WriteList calls.
			return 5 + len;
		}

		public void PaintView(DesignViewLayout d)
		{
			switch (ViewType)
			{
				case NetViewType.Design:
					currentColor = Color;
					break;
				case NetViewType.SessionGray:
					currentColor = DefaultColors.Session;
					break;
				case NetViewType.InCoverage:
					currentColor = DefaultColors.RelatedNet;
					break;
				case NetViewType.Location:
					currentColor = DefaultColors.Location;
					break;
				case NetViewType.Hidden:
					currentColor = Colors.NonExistent.ToColor();
					break;
				default:
					break;
			}

			// Screen position is (stored point - (view offset + scroll)) * zoom + margin, computed
			// per point in the painters below.
			double zoom = d.Zoom;

			Graphics g;
			bool sel;

			int xoff, yoff;

			xoff = d.ViewOffset.X + d.ScrollPosition.X;
			yoff = d.ViewOffset.Y + d.ScrollPosition.Y;

			g = d.Graphics;
			// Selection is detected by reference, and only this path can draw the selected
			// highlight.
			sel = d.Selected == this;

			NetLayout netLayout = new NetLayout(zoom, xoff, yoff, d.ActualMargin.Left, d.ActualMargin.Top);

			this.PaintSegments(g, sel, netLayout);

			this.PaintArrows(g, netLayout);

			this.PaintLabels(g, netLayout);

		}

		public void PaintDesign(Graphics g, DesignViewMode d)
		{
			switch (ViewType)
			{
				case NetViewType.Design:
					currentColor = Color;
					break;
				case NetViewType.SessionGray:
					currentColor = DefaultColors.Session;
					break;
				case NetViewType.InCoverage:
					currentColor = DefaultColors.RelatedNet;
					break;
				case NetViewType.Location:
					currentColor = DefaultColors.Location;
					break;
				case NetViewType.Hidden:
					currentColor = Colors.NonExistent.ToColor();
					break;
				default:
					break;
			}

			// Design previews use a fixed scale of 1.35 with no offset or margin, and never draw
			// as selected.
			double zoom = fontAdjustment;
			int xoff = 0, yoff = 0;

			NetLayout netLayout = new NetLayout(zoom, xoff, yoff, 0, 0);

			this.PaintSegments(g, false, netLayout);

			this.PaintArrows(g, netLayout);

			this.PaintLabels(g, netLayout);
		}

		/// <summary>
		/// Draws up to two passes with the same segments: a wide outer pass when the width exceeds
		/// 2, then a narrower inner pass reduced by twice BorderWidth. Example: selected,
		/// SegmentWidth 1 and BorderWidth 1 give width 20, an outer pass at 20 and an inner pass at
		/// 18.
		/// </summary>
		private void PaintSegments(Graphics g, bool IsSelected, NetLayout netLayout)
		{

			Color segmentColor;
			int iSegmentWidth = SegmentWidth;
			int brightness = 0;

			if (IsSelected)
			{
				// The luminance decides below whether a light outer colour stays readable on a
				// bright net.
				brightness = this.Color.GetLuminance();
				if (SegmentWidth == 1)
					iSegmentWidth = 20;
			}

			if (iSegmentWidth > 2)
			{
				if (BorderWidth > 0)
					iSegmentWidth = 2 * ((iSegmentWidth + 1) / 2);

				if (IsSelected)
				{
					if (brightness < 95)
						segmentColor = Colors.White2.ToColor();
					else
					{
						if (this.ViewType == NetViewType.Design)
							segmentColor = Colors.White2.ToColor();
						else
							segmentColor = currentColor;
					}
				}
				else
				{
					if(this.ViewType == NetViewType.Design)
						segmentColor = Colors.White2.ToColor();
					else
						segmentColor = System.Drawing.Color.White;
				}

				DrawSegments(g, segmentColor, iSegmentWidth, netLayout);

				// With BorderWidth 0 the inner pass repeats the outer width; with a large border
				// the width can drop to zero or below, and the inner pass is then skipped.
				iSegmentWidth -= 2 * BorderWidth;
			}
			if (iSegmentWidth > 0)
			{
				Color color;
				if (IsSelected)
					color = System.Drawing.Color.White;
				else
				{
					// Wide unselected Design nets get a light green core inside the light outline;
					// narrow lines use the view colour directly.
					if (iSegmentWidth>2)
					{
						if (this.ViewType == NetViewType.Design)
							color = Colors.LightGreen.ToColor();
						else
							color = currentColor;
					}
					else
					{
						color = currentColor;
					}
				}
					
				DrawSegments(g, color, iSegmentWidth, netLayout);

			}
		}

		/// <summary>
		/// The round caps make the joins between consecutive segments look continuous.
		/// </summary>
		private void DrawSegments(Graphics g, Color color, float netWidth, NetLayout netLayout)
		{
			using (Pen p = new Pen(color, netWidth))
			{
				p.EndCap = LineCap.Round;
				p.StartCap = LineCap.Round;

				foreach (NetSegment msegment in Segments)
				{
					int px1, py1, px2, py2;

					px1 = (int)((msegment.Point1.X - netLayout.xoff) * netLayout.zoom) + netLayout.left;
					px2 = (int)((msegment.Point2.X - netLayout.xoff) * netLayout.zoom) + netLayout.left;

					// Each axis is sorted on its own so the range test below can treat p1 as the
					// low end and p2 as the high end.
					if (px2 < px1)
					{
						// switch points so first one is always smallest one
						int tmp = px2;
						px2 = px1;
						px1 = tmp;
					}

					py1 = (int)((msegment.Point1.Y - netLayout.yoff) * netLayout.zoom) + netLayout.top;
					py2 = (int)((msegment.Point2.Y - netLayout.yoff) * netLayout.zoom) + netLayout.top;

					if (py2 < py1)
					{
						// switch points so first one is always smallest one
						int tmp = py2;
						py2 = py1;
						py1 = tmp;
					}

					// Only segments whose converted ends share an x (vertical) or a y (horizontal)
					// are drawn; for those, the test passes when the far end is at or past
					// Top/Left or the near end is at or before Bottom/Right.
					if ((px1 == px2 && (py1 <= Bottom && py2 >= Top ||
										(py2 >= Top || py1 <= Bottom))) ||
							(py1 == py2 && (px1 <= Right && px2 >= Left ||
											px2 >= Left || px1 <= Right)))
					{
						g.DrawLine(p, px1, py1, px2, py2);
					}
				}
			}
		}

		private void PaintArrows(Graphics g, NetLayout netLayout)
		{
			int px1, py1, px2, py2;	// Converted from srect to monitor coordinates
			Rectangle srect;        // in System coordinates
			Rectangle rect;         // in Monitor/Window Coordinates

			foreach (NetArrow x in Arrows)
			{
				if (x == null)
					continue;

				// The rectangle is built from both stored points, so the arrow keeps the same size
				// whichever corner was stored first.
				srect = RectangleExtensions.ToRectangle(x.Point1, x.Point2);

				px1 = (int)(netLayout.zoom * (srect.Left - netLayout.xoff)) + netLayout.left;
				py1 = (int)(netLayout.zoom * (srect.Top - netLayout.yoff)) + netLayout.top;
				px2 = (int)(netLayout.zoom * (srect.Right - netLayout.xoff)) + netLayout.left;
				py2 = (int)(netLayout.zoom * (srect.Bottom - netLayout.yoff)) + netLayout.top;

				rect = RectangleExtensions.ToRectangle(px1, py1, px2, py2);

				// Arrows narrower than 5 pixels on screen are skipped because their heads would
				// collapse to a few pixels.
				if (rect.Width >= 5)
				{
					// Each axis passes when either end lies at or past the low bound and either
					// end lies at or before the high bound.
					if ((py1 >= Top || py2 >= Top) && (py1 <= Bottom || py2 <= Bottom) &&
					(px1 >= Left || px2 >= Left) && (px1 <= Right || px2 <= Right))
					{
						paintArrow(g, rect, x.Kind);
					}
				}
			}
		}

		private void PaintLabels(Graphics g, NetLayout netLayout)
		{
			// The size is truncated to a whole pixel, so the test below really means at least 1.
			// Example: zoom 1 gives 5 * 1.35 = 6.75, drawn at 6; zoom 0.1 gives 0.675, truncated
			// to 0, and no labels are drawn.
			float fontSize = (int)(5 * fontAdjustment * netLayout.zoom);
			Font f;
			Point p;
			float px, py;

			if (fontSize > .3)
			{
				using (f = new Font("Arial", fontSize, FontStyle.Bold, GraphicsUnit.Pixel))
				if (Labels.Count > 0)
				{
					// Every label shows the same text, the trimmed name of the parent net; blank
					// names draw nothing.
					if (ParentNet.Name != null)
						if (this.ParentNet.Name.Trim().Length > 0)
						{
							String s = ParentNet.Name.Trim();
							foreach (NetLabel x in Labels)
							{
								StringFormat Format = new StringFormat();
								Format.FormatFlags = StringFormatFlags.DisplayFormatControl;
								switch (x.Justification)
								{
									// Right-justified text is anchored at Point2's x and Point1's
									// y, so the string ends at the label's right edge.
									case EVRALIX.Project.Types.Appearance.Justification.Right:
										Format.Alignment = StringAlignment.Far;
										p = x.Point2;
										px = (float)((p.X - netLayout.xoff) * netLayout.zoom) + netLayout.left;
										p = x.Point1;
										py = (float)((p.Y - netLayout.yoff) * netLayout.zoom) + netLayout.top;
										break;
									case EVRALIX.Project.Types.Appearance.Justification.Center:
										Format.Alignment = StringAlignment.Center;
										p = x.Point1;
										// Centre alignment uses the integer midpoint of the two
										// points on each axis before scaling.
										py = (float)(((p.Y + (x.Point2.Y - p.Y) / 2) - netLayout.yoff) * netLayout.zoom) + netLayout.top;
										p = x.Point1;
										px = (float)(((p.X + (x.Point2.X - p.X) / 2) - netLayout.xoff) * netLayout.zoom) + netLayout.left;
										break;
									case EVRALIX.Project.Types.Appearance.Justification.Left:
									default:
										Format.Alignment = StringAlignment.Near;
										p = x.Point1;
										px = (float)((p.X - netLayout.xoff) * netLayout.zoom) + netLayout.left;
										p = x.Point1;
										py = (float)((p.Y - netLayout.yoff) * netLayout.zoom) + netLayout.top;
										break;
								}
								g.DrawString(s, f, Brushes.Black, px, py, Format);
							}
						}
				}
			}
		}

		/// <summary>
		/// Each head has its tip s pixels from the centre and its base 2 pixels from the centre
		/// with half-width s / 2. Example: rectangle x 10 to 30 and y 0 to 20 gives xc 20, yc 10, s
		/// 10, a left head tip at (10,10) and base points (18,5) and (18,15).
		/// </summary>
		private void paintArrow(Graphics g, Rectangle srect, ArrowType type)
		{
			System.Drawing.Point[] p = new System.Drawing.Point[3];
			int xc = (srect.Left + srect.Right) / 2;
			int yc = (srect.Top + srect.Bottom) / 2;
			int s = (srect.Right - srect.Left) / 2;
			// Cases are offsets from ArrowType.Left: 0 left, 1 up, 2 right, 3 down, while 4 and 5
			// reuse the up and left heads; any other offset is turned into None and nothing is
			// drawn.
			switch ((byte)type - (byte)ArrowType.Left)
			{
				case 0:
					p[1] = new Point(xc - s, yc);
					p[0] = new Point(xc - 2, yc - s / 2);
					p[2] = new Point(xc - 2, yc + s / 2);
					break;
				case 2:
					p[1] = new Point(xc + s, yc);
					p[0] = new Point(xc + 2, yc - s / 2);
					p[2] = new Point(xc + 2, yc + s / 2);
					break;
				case 1:
					p[1] = new Point(xc, yc - s);
					p[0] = new Point(xc - s / 2, yc - 2);
					p[2] = new Point(xc + s / 2, yc - 2);
					break;
				case 3:
					p[1] = new Point(xc, yc + s);
					p[0] = new Point(xc - s / 2, yc + 2);
					p[2] = new Point(xc + s / 2, yc + 2);
					break;
				case 5:
					p[1] = new Point(xc - s, yc);
					p[0] = new Point(xc - 2, yc - s / 2);
					p[2] = new Point(xc - 2, yc + s / 2);
					break;
				case 4:
					p[1] = new Point(xc, yc - s);
					p[0] = new Point(xc - s / 2, yc - 2);
					p[2] = new Point(xc + s / 2, yc - 2);
					break;
				default:
					type = ArrowType.None;
					break;
			}
			if (type != ArrowType.None)
			{
				GraphicUtil.FillAndOutlinePolygon(g, p, currentColor, System.Drawing.Color.White);

				// Double-headed types add the opposite head (right or down) after the first one
				// has been filled.
				if (type == ArrowType.LeftRight || type == ArrowType.UpDown)
				{
					if (type == ArrowType.LeftRight)
					{
						p[1] = new Point(xc + s, yc);
						p[0] = new Point(xc + 2, yc - s / 2);
						p[2] = new Point(xc + 2, yc + s / 2);
					}
					else
					{
						p[1] = new Point(xc, yc + s);
						p[0] = new Point(xc - s / 2, yc + 2);
						p[2] = new Point(xc + s / 2, yc + 2);
					}
					GraphicUtil.FillAndOutlinePolygon(g, p, currentColor, System.Drawing.Color.White);
				}
			}
		}
		/// <summary>
		/// Returns false when the node name was handled and true when it is not one of the names
		/// listed here. Singular and plural list names both append one item, so repeated nodes
		/// accumulate.
		/// </summary>
		public bool Import(MlReader reader, string nodeName)
		{
			if (nodeName == "DisplayWidth")
			{
				this.SegmentWidth = reader.GetInt(nodeName);
			}
			else if (nodeName == "DisplayThickness")
			{
				this.BorderWidth = reader.GetInt(nodeName);
			}
			else if (nodeName == "LabelStyle")
			{
				this.LabelStyle = LabelStyleClass.ParseLabelStyle(reader.GetString(nodeName));
			}
			else if (nodeName == "ArrowStyle")
			{
				this.ArrowStyle = ArrowStyleClass.ParseArrowStyle(reader.GetString(nodeName));
			}
			else if (nodeName == "NodeStyle" || nodeName == "JunctionStyle")
			{
				this.JunctionStyle = JunctionStyleClass.ParseJunctionStyle(reader.GetString(nodeName));
			}
			else if (nodeName == "Color")
			{
				string X = reader.GetString(nodeName);
				// A missing colour falls back to white, matching LoadDefaults.
				this.Color = X == null?System.Drawing.Color.White:EVRALIX.Draw.ColorsExtensions.ParseColor(X);
			}
			else if (nodeName == "NetSegments" || nodeName == "NetSegment")
			{
				Segments.Add(reader.ReadClassData<NetSegment>(nodeName));
			}
			else if (nodeName == "NetJunctions" || nodeName == "NetJunction")
			{
				Junctions.Add(reader.ReadClassData<NetJunction>(nodeName));
			}
			else if (nodeName == "NetArrows" || nodeName == "NetArrow")
			{
				Arrows.Add(reader.ReadClassData<NetArrow>(nodeName));
			}
			else if (nodeName == "NetLabels" || nodeName == "NetLabel")
			{
				Labels.Add(reader.ReadClassData<NetLabel>(nodeName));
			}
			else
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// Element names match those Import accepts, so an XML round trip restores the same
		/// settings and lists.
		/// </summary>
		public void WriteXml(XmlWriter writer, string nodeName)
		{
			writer.WriteStartElement(nodeName);

			writer.WriteElementString("DisplayWidth", this.SegmentWidth.ToString());
			writer.WriteElementString("DisplayThickness", this.BorderWidth.ToString());
			writer.WriteElementString("LabelStyle", LabelStyleExtensions.GetLabelStyleString(this.LabelStyle));
			writer.WriteElementString("ArrowStyle", ArrowStyleExtensions.GetArrowStyleString(this.ArrowStyle));
			writer.WriteElementString("JunctionStyle", JunctionStyleExtensions.GetJunctionStyleString(this.JunctionStyle));
			writer.WriteElementString("Color", EVRALIX.Draw.ColorsExtensions.GetColorName(Color));

			foreach (NetSegment segment in this.Segments)
				segment.WriteXml(writer, "NetSegment");
			
			foreach (NetJunction junction in this.Junctions)
				junction.WriteXml(writer, "NetJunction");
			
			foreach (NetArrow arrow in this.Arrows)
				arrow.WriteXml(writer, "NetArrow");
			
			foreach (NetLabel label in this.Labels)
				label.WriteXml(writer, "NetLabel");

			writer.WriteEndElement();
		}

		/// <summary>
		/// The layout matches WriteEmbeddedFormat; like Read, the version is skipped and the owner
		/// and view type are reset.
		/// </summary>
		public void ReadEmbeddedFormat(ProjectReader reader)
		{
			short ver = reader.ReadShort();

			this.SegmentWidth = reader.ReadByte();
			this.BorderWidth = reader.ReadByte();

			this.LabelStyle = (LabelStyle)reader.ReadEnum();
			this.ArrowStyle = (ArrowStyle)reader.ReadEnum();
			this.JunctionStyle = (JunctionStyle)reader.ReadEnum();

			this.Color = reader.ReadColor();

			this.Segments = reader.ReadList<NetSegment>();
			this.Junctions = reader.ReadList<NetJunction>();
			this.Arrows = reader.ReadList<NetArrow>();
			this.Labels = reader.ReadList<NetLabel>();

			this.ParentNet = null;
			this.ViewType = default(NetViewType);
		}

		public int WriteEmbeddedFormat(ProjectWriter writer)
		{
			int size = 0;
			writer.Write(EmbeddedFILEVER);

			writer.Write((byte)SegmentWidth);
			writer.Write((byte)BorderWidth);

			writer.Write((byte)LabelStyle);
			writer.Write((byte)ArrowStyle);
			writer.Write((byte)JunctionStyle);

			writer.Write(Color.ToArgb());

			// Lists go through the embedded list writer; the header fields are the same as in
			// Write.
			size += writer.WriteEmbeddedList<NetSegment>(Segments);
			size += writer.WriteEmbeddedList<NetJunction>(Junctions);
			size += writer.WriteEmbeddedList<NetArrow>(Arrows);
			size += writer.WriteEmbeddedList<NetLabel>(Labels);

			return 5 + size;
		}

		/// <summary>
		/// Carries the scale, world offset and screen margin shared by one paint call, so all three
		/// painters map points the same way.
		/// </summary>
		private struct NetLayout
		{
			internal double zoom;
			internal int xoff, yoff;
			internal int left, top;

			public NetLayout(double zoom, int xoff, int yoff, int left, int top)
			{
				this.zoom = zoom;
				this.left = left;
				this.top = top;
				this.xoff =xoff;
				this.yoff = yoff;
			}
		}
	}
}
