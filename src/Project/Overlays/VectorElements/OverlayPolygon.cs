/*
 * Stores an editable polygon overlay whose outline mixes straight and cubic Bezier runs. It keeps
 * two parallel lists, where types[k] gives the kind of segment that ends at points[k + 1].
 * AppendOutline and AppendRegion group consecutive segments of the same kind into runs and add
 * them to a GraphicsPath, and HitTest builds on that outline. HandleInput grows the lists while
 * the shape is being created and moves, inserts or deletes points while it is edited. WriteXml and
 * Import carry both lists through XML, while the binary Read and Write throw.
 */
using System;
using System.Collections.Generic;

using EVRALIX.Serialization;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using EVRALIX.Draw;
using EVRALIX.Xml;
using System.Xml;

namespace EVRALIX.Project.Overlays.VectorElements
{
	internal sealed class OverlayPolygon : AbstractVectorElement, IDSISerializer, IXmlReader
	{
		private static readonly short FILEVER = 5;
		private List<PointF> points;
		private List<SegmentType> types;
		private bool closeByLine;
		/// <summary>
		/// Set when the last point came from a right click; the next input or CloseShape removes
		/// that point and its type first, so it behaves as a preview that gets replaced.
		/// </summary>
		private bool lastPointTemp;

		/// <summary>
		/// Static, so it is shared by all polygons: when true a plain click adds LINE and Shift or
		/// Ctrl adds CURVE, and when false the two are swapped.
		/// </summary>
		public static bool AddLines { get; set; } = false;

		public bool CloseByLine
		{
			get => closeByLine;
			set
			{
				// Skips unchanged values so UpdateRequired is raised only on a real change.
				if (closeByLine == value)
				{
					return;
				}

				closeByLine = value;
				UpdateRequired = true;
			}
		}

		public List<PointF> Points => points;

		/// <summary>
		/// Clears both lists together so points and types stay paired.
		/// </summary>
		public void ClearLists()
		{
			points.Clear();
			types.Clear();
		}

		public int PointCount => points.Count;

		public OverlayPolygon() => InitializeFields();

		public void InitializeFields()
		{
			points = new List<PointF>();
			closeByLine = false;
			types = new List<SegmentType>();
		}

		/// <summary>
		/// Builds new lists so edits to the clone never reach the source; lastPointTemp is not
		/// copied and starts false.
		/// </summary>
		public OverlayPolygon(OverlayPolygon source)
		{
			points = new List<PointF>(source.points.Count);

			closeByLine = source.closeByLine;
			points.AddRange(source.points);
			types = new List<SegmentType>(source.types.Count);
			types.AddRange(source.types);
		}

		/// <summary>
		/// Returns run + 1 points: startPoint, then points[start .. start + run - 1], so start = 1
		/// and run = 2 give [startPoint, p1, p2]. A curve run that reaches the last point of an
		/// open-by-curve shape with more than two points also gets points[0], so the curve itself
		/// leads back to the start.
		/// </summary>
		private PointF[] BuildSegmentPoints(int start, int run, PointF startPoint, SegmentType currType, int count)
		{
			var numPoints = run + 1;
			var pointArray = new PointF[numPoints];
			pointArray[0] = startPoint;
			for (var j = 0; j < numPoints - 1; j += 1)
			{
				pointArray[j + 1] = points[start + j];
			}

			if (start + run == count && count > 2 && currType == SegmentType.CURVE && !closeByLine)
			{
				var newArray = new PointF[numPoints + 1];
				for (var k = 0; k < numPoints; k += 1)
				{
					newArray[k] = pointArray[k];
				}
				newArray[numPoints] = points[0];
				pointArray = newArray;
			}

			return pointArray;
		}

		private static PointF[] PadToBezier(PointF[] pts)
		{
			// Counts the copies needed so that Length - 1 is a multiple of three: Length 3 gives 1
			// (four points), Length 5 gives 2 (seven points), and Length 4 gives 0.
			var extra = (3 - (pts.Length - 1) % 3) % 3;
			if (extra == 0)
			{
				return pts;
			}
			var padded = new PointF[pts.Length + extra];
			Array.Copy(pts, padded, pts.Length);
			for (var k = pts.Length; k < padded.Length; k += 1)
			{
				padded[k] = pts[pts.Length - 1];
			}
			return padded;
		}

		/// <summary>
		/// Counts how many types in a row, starting at types[start - 1], equal currType; the result
		/// is at least 1, so types [LINE, LINE, CURVE] with start 1 give 2.
		/// </summary>
		private int GetRunLength(int start, SegmentType currType)
		{
			var run = 1;
			while (start - 1 + run < types.Count && types[start - 1 + run] == currType)
			{
				run += 1;
			}
			return run;
		}

		public override void AppendOutline(GraphicsPath path)
		{
			// With fewer than two points there is no segment to add.
			if (points.Count <= 1)
			{
				return;
			}

			path.StartFigure();

			var count = points.Count;
			var startPoint = points[0];
			var i = 1;
			while (i < count)
			{
				var currType = types[i - 1];
				var run = GetRunLength(i, currType);
				var pointArray = BuildSegmentPoints(i, run, startPoint, currType, count);

				if (currType == SegmentType.LINE)
				{
					path.AddLines(pointArray);
				}
				else
				{
					// AddBeziers expects 3n+1 points, so a curve run whose length is not a
					// multiple of three is padded by repeating its last point.
					path.AddBeziers(PadToBezier(pointArray));
				}

				// Index run is the last point the run owns; any points[0] appended for closing
				// sits after it and must not become the next start.
				startPoint = pointArray[run];
				i += run;
			}

			// CloseFigure joins the end back to the first point, so two-point shapes stay an open
			// line.
			if (count > 2)
			{
				path.CloseFigure();
			}
		}

		public override void AppendRegion(GraphicsPath path, PointF origin, float xscale, float yscale, float offsetx, float offsety)
		{
			if (points.Count <= 1)
			{
				return;
			}

			path.StartFigure();

			var count = points.Count;
			var startPoint = points[0];
			var i = 1;
			while (i < count)
			{
				var currType = types[i - 1];
				var run = GetRunLength(i, currType);
				var pointArray = BuildSegmentPoints(i, run, startPoint, currType, count);

				var scaled = new PointF[pointArray.Length];
				for (var j = 0; j < scaled.Length; j += 1)
				{
					// Maps each point about origin, then shifts: origin.X 10, X 20, xscale 2 and
					// offsetx 5 give 5 + 10 + 20 = 35.
					scaled[j] = new PointF(offsetx + origin.X + (pointArray[j].X - origin.X) * xscale, offsety + origin.Y + (pointArray[j].Y - origin.Y) * yscale);
				}

				if (currType == SegmentType.LINE)
				{
					path.AddLines(scaled);
				}
				else
				{
					path.AddBeziers(PadToBezier(scaled));
				}

				// startPoint stays in unscaled coordinates because BuildSegmentPoints works on raw
				// points and the scaling happens afterwards.
				startPoint = pointArray[run];
				i += run;
			}

			if (count > 2)
			{
				path.CloseFigure();
			}
		}

		public override string ToString() => String.Format("Polygon - {0} points", points.Count);

		/// <summary>
		/// Called once per child node and appends in document order; an unknown type name makes
		/// Enum.Parse throw, and closebyline sets the field directly without raising
		/// UpdateRequired. Other node names return false.
		/// </summary>
		bool IXmlReader.Import(MlReader reader, string NodeName)
		{
			if (NodeName == "Origin")
			{
				points.Add(reader.ReadPointFF(NodeName));
			}
			else if (NodeName == "type")
			{
				types.Add((SegmentType)Enum.Parse(typeof(SegmentType), reader.ReadString(NodeName)));
			}
			else if (NodeName == "closebyline")
			{
				closeByLine = reader.ReadBool(NodeName);
			}
			else
			{
				return false;
			}

			return true;
		}

		public override void WriteXml(XmlWriter xmlwriter)
		{
			// Writes every point, then every type, then the close flag, using the same element
			// names Import checks for.
			xmlwriter.WriteStartElement("Polygon");
			var pointcount = points.Count;
			int i = 0;
			while(i<pointcount)
			{
				xmlwriter.WritePointFF(points[i],"Origin");
				i+=1;
			}

			pointcount = types.Count;
			for (int j = 0; j < pointcount; j+=1)
			{
				xmlwriter.WriteElementString("type", types[j].ToString());
			}

			xmlwriter.WriteElementString("closebyline", closeByLine.ToString());
			xmlwriter.WriteEndElement();
		}

		/// <summary>
		/// Decides whether POLYGON_ADD_POINT puts the new point before or after the nearest
		/// existing point.
		/// </summary>
		public bool PointBefore { get; set; } = false;

		public override void HandleInput(System.Drawing.Point point, bool rightClick, Scale scale)
		{
			float yp, xp;
			// Divides by the scale to turn the screen position into model coordinates.
			var p = new PointF(point.X / scale.XScale, point.Y / scale.YScale);
			if (IsCreating)
			{
				if (awaitingFirstPoint)
				{
					if (!rightClick)
					{
						points.Add(p);
						awaitingFirstPoint = false;
						lastPointTemp = false;
					}
				}
				else
				{
					// Drops the earlier right-click preview point and its segment type before
					// adding the new one.
					if (lastPointTemp)
					{
						points.RemoveAt(points.Count - 1);
						types.RemoveAt(types.Count - 1);
					}

					lastPointTemp = rightClick;

					points.Add(p);

					if ((Control.ModifierKeys & Keys.Shift) == Keys.Shift | (Control.ModifierKeys & Keys.Control) == Keys.Control)
					{
						types.Add(AddLines ? SegmentType.CURVE : SegmentType.LINE);
					}
					else
					{
						types.Add(AddLines ? SegmentType.LINE : SegmentType.CURVE);
					}
				}
			}
			else if (IsEditing)
			{
				// The first click records editPoint and picks the edit mode from where it lands,
				// unless point or segment mode is already set.
				if (awaitingFirstPoint && EditType != EditType.POLYGON_POINT && EditType != EditType.POLYGON_SEGMENT)
				{
					if (!rightClick)
					{
						editPoint = p;
						awaitingFirstPoint = false;
						SetEditTypeByPoint(point, scale);
					}
				}
				else
				{
					switch (EditType)
					{
						case EditType.POLYGON_POINT:
							points[pointIndex] = p;
							UpdateRequired = true;
							break;
						case EditType.OVERLAY_OBJECT:
							// Moves by the change since the last input and then resets editPoint,
							// so repeated drags add up.
							xp = p.X - editPoint.X;
							yp = p.Y - editPoint.Y;
							editPoint = p;
							MoveBy(xp, yp);
							break;
						case EditType.POLYGON_ADD_POINT:
							{
								if (rightClick)
								{
									break;
								}

								// The new point copies the type of the segment it splits, so both
								// halves keep that kind. With [A, B, C], types [t0, t1], nearest B
								// and PointBefore, the result is [A, P, B, C] with [t0, t0, t1].
								// Before the first point or after the last, the point is appended
								// and copies the last type.
								var i = FindClosedPoint(p);
								if (PointBefore)
								{
									if (i == 0)
									{
										points.Add(p);
										types.Add(types[types.Count - 1]);
									}
									else
									{
										points.Insert(i, p);
										types.Insert(i - 1, types[i - 1]);
									}
								}
								else
								{
									if (i == points.Count - 1)
									{
										points.Add(p);
										types.Add(types[types.Count - 1]);
									}
									else
									{
										points.Insert(i + 1, p);
										types.Insert(i, types[i]);
									}
								}

								EditType = EditType.NONE;
								UpdateRequired = true;
								break;
							}
						case EditType.POLYGON_SEGMENT:
							if (rightClick)
							{
								break;
							}

							// Removes the nearest point and the type of the segment ending at it,
							// or types[0] for the first point, so the lists stay paired: deleting
							// B from [A, B, C] leaves type t1 for A to C.
							var j = FindClosedPoint(p);
							points.RemoveAt(j);
							if (j == 0)
							{
								types.RemoveAt(0);
							}
							else
							{
								types.RemoveAt(j - 1);
							}
							UpdateRequired = true;
							EditType = EditType.NONE;
							break;
					}
				}
			}

			// Raised after every input, including ignored right clicks.
			RaiseInvalidated();
		}

		/// <summary>
		/// Scans from the last point down with a strict less-than, so ties go to the highest index;
		/// it returns -1 when there are no points.
		/// </summary>
		private int FindClosedPoint(PointF point)
		{
			var found = -1;

			var closestDistance = float.MaxValue;
			var index = points.Count;
			while (true)
			{
				index -= 1;

				if (index < 0)
				{
					break;
				}
				var p = points[index];
				var distance = Distance(point.X, p.X, point.Y, p.Y);
				if (!(distance < closestDistance))
				{
					continue;
				}

				closestDistance = distance;
				found = index;
			}
			return found;
		}

		/// <summary>
		/// The arguments come as x1, x2, y1, y2, not as two points.
		/// </summary>
		public float Distance(float x1, float x2, float y1, float y2)
		{
			double dx = Math.Abs(x2 - x1);
			double dy = Math.Abs(y2 - y1);
			return (float)Math.Sqrt(dx * dx + dy * dy);
		}

		public void CloseShape(SegmentType type)
		{
			// A preview point is removed together with its type at index Count - 2, the segment
			// that ends at it.
			var tempPoint = lastPointTemp;
			if (tempPoint)
			{
				if (points.Count > 1)
				{
					var pcount = PointCount - 1;
					points.RemoveAt(pcount);
					types.RemoveAt(pcount - 1);
				}
				else if (points.Count == 1)
				{
					points.RemoveAt(0);
				}
			}

			// Fewer than two points, or a last point equal to the first, ends without
			// CompleteEdit.
			if (points.Count < 2)
			{
				return;
			}

			var first = points[0];
			if (first.Equals(points[points.Count - 1]))
			{
				return;
			}

			CloseByLine = type == SegmentType.LINE;

			CompleteEdit();
		}

		public void Read(ProjectReader a) => throw new NotSupportedException();

		public int Write(ProjectWriter a) => throw new NotSupportedException();

		public override AbstractVectorElement Clone() => new OverlayPolygon(this);

		public override RectangleF GetBounds()
		{
			// Starts from float.MaxValue bounds; if no points change them, an empty rectangle is
			// returned.
			var minX = 3.40282347E+38f;
			var maxX = -3.40282347E+38f;
			var minY = 3.40282347E+38f;
			var maxY = -3.40282347E+38f;
			foreach (var current in points)
			{
				if (current.X < minX)
				{
					minX = current.X;
				}
				if (current.X > maxX)
				{
					maxX = current.X;
				}
				if (current.Y < minY)
				{
					minY = current.Y;
				}
				if (current.Y > maxY)
				{
					maxY = current.Y;
				}
			}
			if (minX == 3.40282347E+38f || maxX == -3.40282347E+38f || minY == 3.40282347E+38f || maxY == -3.40282347E+38f)
			{
				return new RectangleF();
			}
			return new RectangleF(minX, minY, maxX - minX, maxY - minY);
		}
		public override void Paint(Graphics g, Scale scale, Point origin, bool renderSelection)
		{
			// Each handle is drawn in screen coordinates, scaled and then shifted by origin; Draw
			// runs only when renderSelection is set.
			for (var i = points.Count - 1; i >= 0; i -= 1)
			{
				var pointF = points[i];
				PaintSelectionPoint(g, new PointF((pointF.X) * scale.XScale + origin.X, (pointF.Y) * scale.YScale + origin.Y));
			}
			if (renderSelection)
			{
				Draw(g, scale, origin);
			}
		}
		public override void MoveBy(float xp, float yp)
		{
			for (var i = points.Count - 1; i >= 0; i -= 1)
			{
				var a = points[i];
				points[i] = new PointF(a.X + xp, a.Y + yp);
			}
			UpdateRequired = true;
		}
		/// <summary>
		/// Scales about (0, 0), unlike GroupDragScale, which scales about scalePoint and then adds
		/// the drag offset.
		/// </summary>
		internal override void Scale(float xscale, float yscale)
		{
			for (var i = points.Count - 1; i >= 0; i -= 1)
			{
				var a = points[i];

				points[i] = new PointF(a.X * xscale, a.Y * yscale);
			}
			UpdateRequired = true;
		}
		internal override void GroupDragScale(PointF scalePoint, float xscale, float yscale, float dragx, float dragy)
		{
			for (var i = 0; i < points.Count; i++)
			{
				points[i] = new PointF(dragx + scalePoint.X + (points[i].X - scalePoint.X) * xscale, dragy + scalePoint.Y + (points[i].Y - scalePoint.Y) * yscale);
			}
			UpdateRequired = true;
		}


		internal override void SetEditTypeByPoint(Point p, Scale scale) =>
			SetEditTypeForPointGroupByPoint(points.ToArray(), p, scale);

		/// <summary>
		/// Builds the outline in model coordinates, scales it to screen space and tests p against
		/// the filled region. A hit stores editPoint in model coordinates and switches to
		/// POLYGON_ADD_POINT, while a miss resets EditType to NONE; the result reports whether it
		/// was a hit.
		/// </summary>
		public override bool HitTest(Point p, Scale scale)
		{
			using (var graphicsPath = new GraphicsPath())
			{
				AppendOutline(graphicsPath);

				var matrix = new Matrix();
				matrix.Scale(scale.XScale, scale.YScale);
				graphicsPath.Transform(matrix);

				var region = new Region(graphicsPath);
				if (region.IsVisible(p))
				{
					editPoint = new PointF(p.X / scale.XScale, p.Y / scale.YScale);
					awaitingFirstPoint = false;

					EditType = EditType.POLYGON_ADD_POINT;
				}
				else
				{
					EditType = EditType.NONE;
				}
				region.Dispose();
			}

			return EditType == EditType.POLYGON_ADD_POINT;
		}
	}
}
