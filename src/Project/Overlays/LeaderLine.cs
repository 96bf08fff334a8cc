/*
 * Represents a leader line as a list of anchor points, start and end marker shapes, a color and a
 * straight-or-curved flag. It draws from a point just inside the top of a box to the anchors and
 * caps the line with a marker. DrawLeaderLine maps each stored point through
 * OverlayMessageReference.GetRotatedPoint and puts a start point derived from the box in front of
 * them. It then draws straight segments or chained Bézier curves and finishes with DrawEndShape,
 * which hands off to the arrow, marker and outline helpers. Outline end shapes pull the last
 * segment back to the marker edge through GetSquareEdgePoint or GetCircleEdgePoint. The same state
 * round-trips through binary serialization and through XML via Import and WriteXml, and Clone
 * copies it into a fresh list.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Runtime.Serialization;
using System.Xml;
using EVRALIX.Draw;
using EVRALIX.Project.Layout;
using EVRALIX.Xml;

namespace EVRALIX.Project.Overlays
{
    /// <summary>
    /// Holds mutable drawing state; each draw method reads Color at call time and disposes the pens
    /// and brushes it creates in finally blocks.
    /// </summary>
    [Serializable]
    public sealed class LeaderLine : ISerializable, IXmlReader
    {
        /// <summary>
        /// Anchor points in unrotated coordinates, each mapped through GetRotatedPoint at draw
        /// time; DrawLeaderLine needs at least one, since it reads the last element before any
        /// check.
        /// </summary>
        private List<PointF> points;
        private LeaderEndShape startShape;
        private LeaderEndShape endShape;
        private Color color;
        private bool isBezier;

        public List<PointF> Points
        {
            get
            {
                return points;
            }
            set
            {
                points = value;
            }
        }

        public LeaderEndShape StartShape
        {
            get
            {
                return startShape;
            }
            set
            {
                startShape = value;
            }
        }

        public LeaderEndShape EndShape
        {
            get
            {
                return endShape;
            }
            set
            {
                endShape = value;
            }
        }

        public Color Color
        {
            get
            {
                return color;
            }
            set
            {
                color = value;
            }
        }

        public bool IsBezier
        {
            get
            {
                return isBezier;
            }
            set
            {
                isBezier = value;
            }
        }

        public LeaderLine()
        {
            InitializeDefaults();
        }

        /// <summary>
        /// Starts with the single anchor A and a FilledCircle end, unlike InitializeDefaults, which
        /// leaves the list empty and both ends None.
        /// </summary>
        public LeaderLine(PointF A)
        {
            Points = new List<PointF>();
            Points.Add(A);
            StartShape = LeaderEndShape.None;
            EndShape = LeaderEndShape.FilledCircle;
            Color = Color.Black;
            IsBezier = false;
        }

        /// <summary>
        /// Resets every field; the parameterless constructor, and through it Clone and XML import,
        /// start from this empty list.
        /// </summary>
        public void InitializeDefaults()
        {
            Points = new List<PointF>();
            StartShape = LeaderEndShape.None;
            EndShape = LeaderEndShape.None;
            Color = Color.Black;
            IsBezier = false;
        }

        /// <summary>
        /// P and S give the location and size of the box the line leaves from; the rotation, scale
        /// and grid arguments feed GetRotatedPoint for every anchor.
        /// </summary>
        public void DrawLeaderLine(Graphics A, SizeF S, PointF P, Point C, Rotation UserRotation, Scale Factor, Point GridConnection)
        {
            int numPoints = Points.Count;
            List<PointF> thePoints = new List<PointF>(numPoints + 1);
            // Only the last anchor decides where the line leaves the box, so the start point sits
            // above or beside that target.
            PointF endLinePoint = OverlayMessageReference.GetRotatedPoint(Points[numPoints - 1], UserRotation, Factor, GridConnection, PointF.Empty);
            // The inset d scales with the box height and keeps the start point d inside the left,
            // right and top edges.
            float newPointsDisplacement = S.Height / ResourceArrays.GetSingleElement(1);
            PointF startLinePoint;
            // Example: for a box at P=(10,10) with width 100 and inset d, an end X of 5 lies left
            // of 10+d, so the start is (10+d, 10+d); an end X of 60 inside the range gives (60,
            // 10+d), a vertical drop.
            if (endLinePoint.X < P.X + newPointsDisplacement)
            {
                startLinePoint = new PointF(P.X + newPointsDisplacement, P.Y + newPointsDisplacement);
            }
            else if (endLinePoint.X > P.X + S.Width - newPointsDisplacement)
            {
                startLinePoint = new PointF(P.X + S.Width - newPointsDisplacement, P.Y + newPointsDisplacement);
            }
            else
            {
                startLinePoint = new PointF(endLinePoint.X, P.Y + newPointsDisplacement);
            }
            // The start point goes first, so thePoints has one more entry than Points and always
            // at least two.
            thePoints.Add(startLinePoint);
            for (int i = 0; i < numPoints; i++)
            {
                PointF tempPoint = OverlayMessageReference.GetRotatedPoint(Points[i], UserRotation, Factor, GridConnection, PointF.Empty);
                thePoints.Add(tempPoint);
            }
            Brush theBrush = new SolidBrush(Color);
            try
            {
                Pen thePen = new Pen(Color, ResourceArrays.GetSingleElement(1));
                try
                {
                    // From here numPoints counts the combined list, including the start point.
                    numPoints = thePoints.Count;
                    if (numPoints > 1)
                    {
                        int startIndex = 0;
                        int pointIndex = 1;
                        int nextBezierIndex = 2;
                        do
                        {
                            // Straight mode, or a curve with only the start and one anchor, draws
                            // segment startIndex to pointIndex; nextBezierIndex stays 2 here, so
                            // with two points the loop ends after one pass, and with three it
                            // draws 0 to 1 and then 1 to 2.
                            if (!IsBezier || numPoints == 2)
                            {
                                PointF p1 = thePoints[startIndex];
                                PointF p2;
                                // Only the final segment is trimmed, so the line stops on the
                                // outline marker's edge instead of running to its centre.
                                if (pointIndex == numPoints - 1 && EndShape == LeaderEndShape.OutlineSquare)
                                {
                                    p2 = GetSquareEdgePoint(p1, thePoints[pointIndex]);
                                }
                                else if (pointIndex == numPoints - 1 && EndShape == LeaderEndShape.OutlineCircle)
                                {
                                    p2 = GetCircleEdgePoint(p1, thePoints[pointIndex]);
                                }
                                else
                                {
                                    p2 = thePoints[pointIndex];
                                }
                                A.DrawLine(thePen, p1, p2);
                            }
                            else
                            {
                                // Curve mode draws a cubic Bézier from thePoints[startIndex] to
                                // thePoints[nextBezierIndex] with both control points on the
                                // middle point. With four points the first pass goes from 0 to 2
                                // pulled toward 1 and the second from 1 to 3 pulled toward 2. Then
                                // nextBezierIndex reaches 4 and the loop stops, so consecutive
                                // curves overlap.
                                PointF p1 = thePoints[pointIndex];
                                PointF p4;
                                // In curve mode only an OutlineSquare end is pulled back; any
                                // other end keeps the exact last point.
                                if (nextBezierIndex == numPoints - 1 && EndShape == LeaderEndShape.OutlineSquare)
                                {
                                    p4 = GetSquareEdgePoint(p1, thePoints[nextBezierIndex]);
                                }
                                else
                                {
                                    p4 = thePoints[nextBezierIndex];
                                }
                                A.DrawBezier(thePen, thePoints[startIndex], p1, p1, p4);
                                nextBezierIndex++;
                            }
                            startIndex++;
                            pointIndex++;
                        }
                        while (pointIndex < numPoints && nextBezierIndex < numPoints);
                        // The point before the end serves as reference, so arrows follow the final
                        // leg; the shape is centred on the real last point even when the line was
                        // trimmed.
                        DrawEndShape(A, EndShape, thePoints[numPoints - 1], thePoints[numPoints - 2], Factor.XScale);
                    }
                }
                finally
                {
                    if (thePen != null) thePen.Dispose();
                }
            }
            finally
            {
                if (theBrush != null) theBrush.Dispose();
            }
        }

        /// <summary>
        /// Returns where a ray from B meets a square of half-width offset centred on B. The value
        /// GraphicUtil.Distance gives for A and B is used as an angle in degrees, turned into 180
        /// minus it and wrapped into 0 to 360. Screen Y grows downward, so angles below 180
        /// subtract from B.Y.
        /// </summary>
        private PointF GetSquareEdgePoint(PointF A, PointF B)
        {
            PointF x;
            float offset = ResourceArrays.GetSingleElement(3);
            double angleAB = GraphicUtil.Distance(A, B);
            angleAB = 180 - angleAB;
            // These loops leave exactly 360 unchanged; it falls into the last branch, where
            // radians minus pi equals pi and the tangent term is 0, giving (B.X+offset, B.Y), the
            // same as angle 0.
            while (angleAB > 360)
            {
                angleAB -= 360;
            }
            while (angleAB < 0)
            {
                angleAB += 360;
            }
            double radians = angleAB / 180 * Math.PI;
            if (angleAB == 0)
            {
                x = new PointF(B.X + offset, B.Y);
            }
            else if (angleAB < 180)
            {
                // Each 45-degree octant pins one coordinate to a side of the square and scales the
                // other by a tangent. At 30 degrees tan is about 0.577, giving (B.X+offset,
                // B.Y-0.577·offset); at 60 degrees tan(90-60) gives (B.X+0.577·offset,
                // B.Y-offset).
                if (angleAB <= 45)
                {
                    float xo = (float)Math.Tan(radians);
                    x = new PointF(B.X + offset, B.Y - offset * xo);
                }
                else if (angleAB < 90)
                {
                    float xo = (float)Math.Tan(Math.PI / 2 - radians);
                    x = new PointF(B.X + offset * xo, B.Y - offset);
                }
                else if (angleAB == 90)
                {
                    x = new PointF(B.X, B.Y - offset);
                }
                else if (angleAB <= 135)
                {
                    float xo = (float)Math.Tan(radians - Math.PI / 2);
                    x = new PointF(B.X - offset * xo, B.Y - offset);
                }
                else
                {
                    float xo = (float)Math.Tan(Math.PI - radians);
                    x = new PointF(B.X - offset, B.Y - offset * xo);
                }
            }
            else if (angleAB == 180)
            {
                x = new PointF(B.X - offset, B.Y);
            }
            else
            {
                // Shifting by pi reuses the upper-half formulas with the signs flipped; at 210
                // degrees the shifted angle is 30, giving (B.X-offset, B.Y+0.577·offset).
                radians -= Math.PI;
                if (angleAB <= 225)
                {
                    float xo = (float)Math.Tan(radians);
                    x = new PointF(B.X - offset, B.Y + offset * xo);
                }
                else if (angleAB < 270)
                {
                    float xo = (float)Math.Tan(Math.PI / 2 - radians);
                    x = new PointF(B.X - offset * xo, B.Y + offset);
                }
                else if (angleAB == 270)
                {
                    x = new PointF(B.X, B.Y + offset);
                }
                else if (angleAB <= 315)
                {
                    float xo = (float)Math.Tan(radians - Math.PI / 2);
                    x = new PointF(B.X + offset * xo, B.Y + offset);
                }
                else
                {
                    float xo = (float)Math.Tan(Math.PI - radians);
                    x = new PointF(B.X + offset, B.Y + offset * xo);
                }
            }
            return x;
        }

        /// <summary>
        /// Uses the same angle derivation as GetSquareEdgePoint, but the result lies on a circle
        /// around B whose radius is the same value DrawOutlineCircle uses to offset its bounding
        /// box.
        /// </summary>
        private PointF GetCircleEdgePoint(PointF A, PointF B)
        {
            PointF x;
            float xo;
            float y;
            float radius = ResourceArrays.GetSingleElement(3);
            double angleAB = GraphicUtil.Distance(A, B);
            angleAB = 180 - angleAB;
            while (angleAB > 360)
            {
                angleAB -= 360;
            }
            while (angleAB < 0)
            {
                angleAB += 360;
            }
            double radians = angleAB / 180 * Math.PI;
            if (angleAB == 0)
            {
                x = new PointF(B.X + radius, B.Y);
            }
            else if (angleAB < 180)
            {
                // Example at 30 degrees: cos 0.866 and sin 0.5 give (B.X+0.866r, B.Y-0.5r).
                if (angleAB < 90)
                {
                    xo = radius * (float)Math.Cos(radians);
                    y = radius * (float)Math.Sin(radians);
                    x = new PointF(B.X + xo, B.Y - y);
                }
                else if (angleAB == 90)
                {
                    x = new PointF(B.X, B.Y - radius);
                }
                else
                {
                    // Past 90 degrees the angle is measured from the vertical, so sine and cosine
                    // swap; at 120 degrees the shifted 30 gives (B.X-0.5r, B.Y-0.866r), the same
                    // as the plain polar result.
                    radians -= Math.PI / 2;
                    xo = radius * (float)Math.Sin(radians);
                    y = radius * (float)Math.Cos(radians);
                    x = new PointF(B.X - xo, B.Y - y);
                }
            }
            else if (angleAB == 180)
            {
                x = new PointF(B.X - radius, B.Y);
            }
            else
            {
                // At 210 degrees the shift leaves 30, giving (B.X-0.866r, B.Y+0.5r).
                radians -= Math.PI;
                if (angleAB < 270)
                {
                    xo = radius * (float)Math.Cos(radians);
                    y = radius * (float)Math.Sin(radians);
                    x = new PointF(B.X - xo, B.Y + y);
                }
                else if (angleAB == 270)
                {
                    x = new PointF(B.X, B.Y + radius);
                }
                else
                {
                    radians -= Math.PI / 2;
                    xo = radius * (float)Math.Sin(radians);
                    y = radius * (float)Math.Cos(radians);
                    x = new PointF(B.X + xo, B.Y + y);
                }
            }
            return x;
        }

        /// <summary>
        /// Picks the drawing routine from the shape; None, and any value not listed, draws nothing.
        /// RefPoint matters only to the two arrow styles, which use it to aim.
        /// </summary>
        public void DrawEndShape(Graphics G, LeaderEndShape ArrowType, PointF Point, PointF RefPoint, float ZoomFactor)
        {
            switch (ArrowType)
            {
                case LeaderEndShape.None:
                    break;
                case LeaderEndShape.Arrow:
                    DrawArrowHead(G, Point, RefPoint, ZoomFactor);
                    break;
                case LeaderEndShape.FilledCircle:
                    DrawMarker(G, Point, ZoomFactor, true, true);
                    break;
                case LeaderEndShape.OutlineCircle:
                    DrawOutlineCircle(G, Point);
                    break;
                case LeaderEndShape.FilledSquare:
                    DrawMarker(G, Point, ZoomFactor, true, false);
                    break;
                case LeaderEndShape.OutlineSquare:
                    DrawMarker(G, Point, ZoomFactor, false, false);
                    break;
                case LeaderEndShape.LineArrow:
                    DrawLineArrowHead(G, Point, RefPoint, ZoomFactor);
                    break;
            }
        }

        public void DrawArrowHead(Graphics G, PointF centerPoint, PointF refPoint, float ZoomFactor)
        {
            // The value from GraphicUtil.Distance is taken directly as the rotation in degrees
            // about the tip.
            float angle = (float)GraphicUtil.Distance(centerPoint, refPoint);
            // Graphics.Transform returns a copy, so savedMatrix keeps the caller's transform to
            // put back at the end; Append applies the rotation after any transform already in
            // place.
            Matrix savedMatrix = G.Transform;
            Matrix translateMatrix = G.Transform.Clone();
            translateMatrix.RotateAt(angle, centerPoint, MatrixOrder.Append);
            G.Transform = translateMatrix;
            // In the unrotated frame the tip sits at centerPoint and the base is offset along X,
            // symmetric about the tip's Y; the rotation then aims the triangle.
            PointF[] polyPoints =
            {
                new PointF(centerPoint.X, centerPoint.Y),
                new PointF(centerPoint.X + ResourceArrays.GetSingleElement(43), centerPoint.Y + ResourceArrays.GetSingleElement(96)),
                new PointF(centerPoint.X + ResourceArrays.GetSingleElement(43), centerPoint.Y - ResourceArrays.GetSingleElement(96))
            };
            // A Start point followed by two Line points forms an open three-point path; FillPath
            // closes it implicitly when filling.
            byte[] polyBytes = { (byte)PathPointType.Start, (byte)PathPointType.Line, (byte)PathPointType.Line };
            GraphicsPath polyPath = new GraphicsPath(polyPoints, polyBytes);
            Brush LeaderLineBrush = new SolidBrush(Color);
            try
            {
                G.FillPath(LeaderLineBrush, polyPath);
            }
            finally
            {
                if (LeaderLineBrush != null) LeaderLineBrush.Dispose();
            }
            Pen LeaderLinePen = new Pen(Color);
            try
            {
                G.DrawPath(LeaderLinePen, polyPath);
            }
            finally
            {
                if (LeaderLinePen != null) LeaderLinePen.Dispose();
            }
            G.Transform = savedMatrix;
        }

        public void DrawLineArrowHead(Graphics G, PointF centerPoint, PointF refPoint, float ZoomFactor)
        {
            float angle = (float)GraphicUtil.Distance(centerPoint, refPoint);
            Matrix savedMatrix = G.Transform;
            Matrix translateMatrix = G.Transform.Clone();
            translateMatrix.RotateAt(angle, centerPoint, MatrixOrder.Append);
            G.Transform = translateMatrix;
            // The tip comes in the middle of the point order, so the open path strokes a V of two
            // lines with no base.
            PointF[] polyPoints =
            {
                new PointF(centerPoint.X + ResourceArrays.GetSingleElement(43), centerPoint.Y + ResourceArrays.GetSingleElement(96)),
                new PointF(centerPoint.X, centerPoint.Y),
                new PointF(centerPoint.X + ResourceArrays.GetSingleElement(43), centerPoint.Y - ResourceArrays.GetSingleElement(96))
            };
            byte[] polyBytes = { (byte)PathPointType.Start, (byte)PathPointType.Line, (byte)PathPointType.Line };
            GraphicsPath polyPath = new GraphicsPath(polyPoints, polyBytes);
            Pen LeaderLinePen = new Pen(Color, ResourceArrays.GetSingleElement(1));
            try
            {
                G.DrawPath(LeaderLinePen, polyPath);
            }
            finally
            {
                if (LeaderLinePen != null) LeaderLinePen.Dispose();
            }
            G.Transform = savedMatrix;
        }

        /// <summary>
        /// Draws a square or circle of width and height size whose box starts offset up and left of
        /// centerPoint; when filled, the fill is painted first and the outline over it.
        /// </summary>
        public void DrawMarker(Graphics G, PointF centerPoint, float ZoomFactor, bool filled, bool circle)
        {
            float offset = ResourceArrays.GetSingleElement(3);
            float size = ResourceArrays.GetSingleElement(4);
            if (filled)
            {
                Brush LeaderLineBrush = new SolidBrush(Color);
                try
                {
                    if (!circle)
                    {
                        G.FillRectangle(LeaderLineBrush, centerPoint.X - offset, centerPoint.Y - offset, size, size);
                    }
                    else
                    {
                        G.FillEllipse(LeaderLineBrush, centerPoint.X - offset, centerPoint.Y - offset, size, size);
                    }
                }
                finally
                {
                    if (LeaderLineBrush != null) LeaderLineBrush.Dispose();
                }
            }
            Pen LeaderLinePen = new Pen(Color);
            try
            {
                if (!circle)
                {
                    G.DrawRectangle(LeaderLinePen, centerPoint.X - offset, centerPoint.Y - offset, size, size);
                }
                else
                {
                    G.DrawEllipse(LeaderLinePen, centerPoint.X - offset, centerPoint.Y - offset, size, size);
                }
            }
            finally
            {
                if (LeaderLinePen != null) LeaderLinePen.Dispose();
            }
        }

        /// <summary>
        /// Outline only, using the same offset and size as an unfilled circle from DrawMarker.
        /// </summary>
        private void DrawOutlineCircle(Graphics G, PointF centerPoint)
        {
            Pen LeaderLinePen = new Pen(Color);
            try
            {
                G.DrawEllipse(LeaderLinePen, centerPoint.X - ResourceArrays.GetSingleElement(3), centerPoint.Y - ResourceArrays.GetSingleElement(3), ResourceArrays.GetSingleElement(4), ResourceArrays.GetSingleElement(4));
            }
            finally
            {
                if (LeaderLinePen != null) LeaderLinePen.Dispose();
            }
        }

        #region ISerializable member

        /// <summary>
        /// Reads the count first, then one PointF per index under a key string with the index
        /// appended; the color comes back from its ARGB integer.
        /// </summary>
        public LeaderLine(SerializationInfo info, StreamingContext context)
        {
            int pointCount = info.GetInt32(StringResolver.GetString(96519));
            Points = new List<PointF>(pointCount);
            for (int i = 0; i < pointCount; i++)
            {
                Points.Add((PointF)info.GetValue(string.Concat(StringResolver.GetString(96524), i), typeof(PointF)));
            }
            StartShape = (LeaderEndShape)info.GetValue(StringResolver.GetString(96635), typeof(LeaderEndShape));
            EndShape = (LeaderEndShape)info.GetValue(StringResolver.GetString(96576), typeof(LeaderEndShape));
            Color = Color.FromArgb(info.GetInt32(StringResolver.GetString(96940)));
            IsBezier = info.GetBoolean(StringResolver.GetString(96982));
        }

        /// <summary>
        /// The list is flattened into a count plus one entry per index, and the color is stored as
        /// its ARGB integer.
        /// </summary>
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue(StringResolver.GetString(96799), SerializationVersion);
            int pCount = Points.Count;
            info.AddValue(StringResolver.GetString(95602), pCount);
            for (int index = 0; index < pCount; index++)
            {
                info.AddValue(string.Concat(StringResolver.GetString(94232), index), Points[index], typeof(PointF));
            }
            info.AddValue(StringResolver.GetString(94324), StartShape, typeof(LeaderEndShape));
            info.AddValue(StringResolver.GetString(85624), EndShape, typeof(LeaderEndShape));
            info.AddValue(StringResolver.GetString(94626), Color.ToArgb());
            info.AddValue(StringResolver.GetString(94292), IsBezier);
        }

        /// <summary>
        /// Shows only a label and the number of points.
        /// </summary>
        public override string ToString()
        {
            return string.Concat(StringResolver.GetString(85809), Points.Count);
        }

        #endregion

        #region IXmlReader

        /// <summary>
        /// Called once per node path and returns false for unknown paths so the caller can handle
        /// them. Each point element appends to Points, so points come back in document order and
        /// add to any already present.
        /// </summary>
        bool IXmlReader.Import(MlReader reader, string nodePath)
        {
            if (nodePath == StringResolver.GetString(85886))
            {
                Points.Add(reader.ImportPointF(nodePath));
            }
            else if (nodePath == StringResolver.GetString(84128))
            {
                StartShape = LeaderEndShapeClass.FromStringValue(reader.ImportString(nodePath));
            }
            else if (nodePath == StringResolver.GetString(84153))
            {
                EndShape = LeaderEndShapeClass.FromStringValue(reader.ImportString(nodePath));
            }
            else if (nodePath == StringResolver.GetString(84116))
            {
                Color = XmlReaderWriterExtensions.ReadColor(reader, nodePath);
            }
            else if (nodePath == StringResolver.GetString(84893))
            {
                IsBezier = reader.ImportBool(nodePath);
            }
            else
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Writes one wrapper element holding each point in list order. Both shapes follow as their
        /// string values, then the color as decimal ARGB text and the curve flag as bool.ToString
        /// text.
        /// </summary>
        public void WriteXml(XmlWriter writer)
        {
            writer.WriteStartElement(StringResolver.GetString(82952));
            int count = Points.Count;
            for (int i = 0; i < count; i++)
            {
                writer.ExportPointF(StringResolver.GetString(83020), Points[i]);
            }
            writer.WriteElementString(StringResolver.GetString(83030), LeaderEndShapeExtensions.GetStringValue(StartShape));
            writer.WriteElementString(StringResolver.GetString(83401), LeaderEndShapeExtensions.GetStringValue(EndShape));
            writer.WriteElementString(StringResolver.GetString(83449), Color.ToArgb().ToString());
            writer.WriteElementString(StringResolver.GetString(83439), IsBezier.ToString());
            writer.WriteEndElement();
        }

        #endregion

        /// <summary>
        /// Builds a new list, so later edits to either Points list leave the other alone; PointF is
        /// a struct, so the points themselves are copied.
        /// </summary>
        public LeaderLine Clone()
        {
            LeaderLine lL = new LeaderLine { Color = Color, EndShape = EndShape, IsBezier = IsBezier };
            lL.Points.Capacity = Points.Count;
            lL.Points.AddRange(Points);
            lL.StartShape = StartShape;
            return lL;
        }

        /// <summary>
        /// Read once when the type is initialised and written first into every binary
        /// serialization.
        /// </summary>
        private static readonly short SerializationVersion = (short)ResourceArrays.GetInt32Element(5);
    }
}
