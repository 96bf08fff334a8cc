/*
 * Holds a design-symbol shape as a shape kind, a fill mode, an outline mode and a list of points,
 * and paints it with GDI+. Read and ReadEmbeddedFormat replace the point list from binary data,
 * while XML import appends one point per coordinate node. Draw maps points through the base
 * class's GetHorizontalPosition and GetVerticalPosition. The arc case also reads the static
 * ShapeVector scale, rotation and flip fields, which are shared by every shape and must be set
 * before Draw. Draw swallows every exception, so a shape with too few points paints nothing rather
 * than failing the caller.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using EVRALIX.Draw;
using EVRALIX.Project.Types;
using EVRALIX.Serialization;
using EVRALIX.Xml;

namespace EVRALIX.Project.Design.symbols
{
    internal class SymbolShape : ShapeVector, IDSISerializer, IXmlReader, IDSIEmbeddedSerializer
    {
        /// <summary>
        /// Written as the leading Int16 by Write; Read reads that value and discards it, so any
        /// version is accepted with the same layout.
        /// </summary>
        private static readonly short FILEVER = 1;
        private static readonly short EmbeddedFILEVER = 1;
        /// <summary>
        /// Static and shared by all instances: Draw uses it in place of the appearance colour when
        /// the fill mode's byte value is 2.
        /// </summary>
        public static Color DefaultFillColor = Color.White;

        public override bool IsImage
        {
            get
            {
                return false;
            }
        }

        public override VectorType ShapeType2
        {
            get
            {
                return (byte)0;
            }
        }

        /// <summary>
        /// Uses the same IsExtended test that Draw uses to decide whether to fill.
        /// </summary>
        public override bool IsFilled
        {
            get
            {
                return this.FillType.IsExtended();
            }
        }

        public ShapeType ShapeType { get; set; }

        public FillType FillType { get; set; }

        public OutlineType OutlineType { get; set; }

        public SymbolShape()
        {
        }

        /// <summary>
        /// Runs the base initialisation first, so these mode and kind values are set after whatever
        /// the base does.
        /// </summary>
        public override void InitializeCoordinates()
        {
            base.InitializeCoordinates();
            this.OutlineType = 0;
            this.FillType = 0;
            this.ShapeType = (ShapeType)(byte)1;
        }

        /// <summary>
        /// Starts with an empty point list; Draw needs at least two points, or three for arcs and
        /// polygons.
        /// </summary>
        public SymbolShape(ShapeType ShapeType, FillType FillType, OutlineType OutlineType)
        {
            this.ShapeType = ShapeType;
            this.FillType = FillType;
            this.OutlineType = OutlineType;
            Coordinates = new Coordinates();
        }

        /// <summary>
        /// Layout: Int16 version, three single-byte modes, Int32 count, then count points; a count
        /// of zero or less leaves an empty list.
        /// </summary>
        public void Read(ProjectReader projectReader)
        {
            projectReader.ReadInt16();
            this.ShapeType = (ShapeType)projectReader.ReadByte();
            this.FillType = (FillType)projectReader.ReadByte();
            this.OutlineType = (OutlineType)projectReader.ReadByte();
            int count = projectReader.ReadInt32();
            Coordinates = new Coordinates();
            int index = 0;
            while (index < count)
            {
                Coordinates.Add(projectReader.ReadPoint());
                ++index;
            }
        }

        /// <summary>
        /// The return value counts 2 + 3 + 4 = 9 header bytes plus 8 per point, so three points
        /// give 9 + 24 = 33.
        /// </summary>
        public int Write(ProjectWriter projectWriter)
        {
            projectWriter.Write(SymbolShape.FILEVER);
            projectWriter.Write((byte)this.ShapeType);
            projectWriter.Write((byte)this.FillType);
            projectWriter.Write((byte)this.OutlineType);
            int count = Coordinates.Count;
            projectWriter.Write(count);
            int index = 0;
            while (index < count)
            {
                projectWriter.WritePoint(Coordinates[index]);
                ++index;
            }
            return 9 + 8 * count;
        }

        /// <summary>
        /// Same layout as Read; the two formats differ only in which version constant the writer
        /// puts first.
        /// </summary>
        public void ReadEmbeddedFormat(ProjectReader projectReader)
        {
            projectReader.ReadInt16();
            this.ShapeType = (ShapeType)projectReader.ReadByte();
            this.FillType = (FillType)projectReader.ReadByte();
            this.OutlineType = (OutlineType)projectReader.ReadByte();
            int count = projectReader.ReadInt32();
            Coordinates = new Coordinates();
            int index = 0;
            while (index < count)
            {
                Coordinates.Add(projectReader.ReadPoint());
                ++index;
            }
        }

        public int WriteEmbeddedFormat(ProjectWriter projectWriter)
        {
            projectWriter.Write(SymbolShape.EmbeddedFILEVER);
            projectWriter.Write((byte)this.ShapeType);
            projectWriter.Write((byte)this.FillType);
            projectWriter.Write((byte)this.OutlineType);
            int count = Coordinates.Count;
            projectWriter.Write(count);
            int index = 0;
            while (index < count)
            {
                projectWriter.WritePoint(Coordinates[index]);
                ++index;
            }
            return 9 + 8 * count;
        }

        public override void Draw(Graphics g, ObjectAppearance Appearance)
        {
            try
            {
                // The outline pen is black in every case, whatever the outline mode.
                Color color = Color.Black;
                Color foregroundColor = Appearance.ForegroundColor;
                if ((byte)this.FillType == 2)
                    foregroundColor = SymbolShape.DefaultFillColor;
                if ((byte)this.OutlineType == 1)
                    color = Color.Black;
                switch (this.ShapeType)
                {
                    // Uses only the first two points and draws whatever the fill and outline modes
                    // are.
                    case ShapeType.Line:
                        {
                            // This exception is caught at the end of Draw, so a line with fewer
                            // than two points simply isn't drawn.
                            if (Coordinates.Count < 2)
                                throw new Exception("Error in Design Symbol - Line requires 2 coordinates. Actual: ");
                            using (Pen pen = new Pen(color))
                                g.DrawLine(pen, this.GetHorizontalPosition(0), this.GetVerticalPosition(0), this.GetHorizontalPosition(1), this.GetVerticalPosition(1));
                            break;
                        }
                    case ShapeType.Frame:
                        {
                            if (Coordinates.Count < 2)
                                throw new Exception("Error in Design Symbol - Frame requires 2 coordinates. Actual: ");
                            float x1 = this.GetHorizontalPosition(0);
                            float y1 = this.GetVerticalPosition(0);
                            float x2 = this.GetHorizontalPosition(1);
                            float y2 = this.GetVerticalPosition(1);
                            // Orders the corners so width and height are never negative: (50,10)
                            // and (20,40) give left 20, top 10, width 30, height 30.
                            float left = x2 < x1 ? x2 : x1;
                            float right = x2 < x1 ? x1 : x2;
                            float top = y2 < y1 ? y2 : y1;
                            float bottom = y2 < y1 ? y1 : y2;
                            float width = right - left;
                            float height = bottom - top;
                            // The fill is painted before the outline, so the outline stays on top.
                            if (this.FillType.IsExtended())
                            {
                                using (Brush brush = new SolidBrush(foregroundColor))
                                    g.FillRectangle(brush, left, top, width, height);
                            }
                            if (this.OutlineType.IsExtended())
                            {
                                using (Pen pen = new Pen(color))
                                    g.DrawRectangle(pen, left, top, width, height);
                            }
                            break;
                        }
                    case ShapeType.Oval:
                        {
                            if (Coordinates.Count < 2)
                                throw new Exception("Error in Design Symbol - Oval requires 2 coordinates. Actual: ");
                            float x1 = this.GetHorizontalPosition(0);
                            float x2 = this.GetHorizontalPosition(1);
                            float y1 = this.GetVerticalPosition(0);
                            float y2 = this.GetVerticalPosition(1);
                            // Uses the same corner ordering as Frame; the ellipse is inscribed in
                            // the resulting box.
                            float left = x2 < x1 ? x2 : x1;
                            float right = x2 < x1 ? x1 : x2;
                            float top = y2 < y1 ? y2 : y1;
                            float bottom = y2 < y1 ? y1 : y2;
                            float width = right - left;
                            float height = bottom - top;
                            if (this.FillType.IsExtended())
                            {
                                using (Brush brush = new SolidBrush(foregroundColor))
                                    g.FillEllipse(brush, left, top, width, height);
                            }
                            if (this.OutlineType.IsExtended())
                            {
                                using (Pen pen = new Pen(color))
                                    g.DrawEllipse(pen, left, top, width, height);
                            }
                            break;
                        }
                    // Point 0 is the centre and point 1 holds the raw X and Y radii. Point 2 holds
                    // the start angle in X and the end angle in Y. Optional points 3 and 4 are
                    // corners of a clip box.
                    case ShapeType.Arc:
                        {
                            if (Coordinates.Count < 3)
                                throw new Exception("Error in Design Symbol - Arc requires 4 coordinates. Actual: ");
                            float startAngle = Coordinates[2].X;
                            float endAngle = Coordinates[2].Y;
                            float centerX = this.GetHorizontalPosition(0);
                            float centerY = this.GetVerticalPosition(0);
                            // The sweep is taken from the raw angles before rotation or flips, so
                            // those changes move the arc without changing its length.
                            float sweepAngle = endAngle - startAngle;
                            bool restoreClip = false;
                            if (Coordinates.Count > 3)
                            {
                                RectangleF clipRect = RectangleExtensions.ToRectangleF(this.GetHorizontalPosition(3), this.GetVerticalPosition(3), this.GetHorizontalPosition(4), this.GetVerticalPosition(4));
                                // Grows the clip box by 2 units on every side, so drawing up to 2
                                // units beyond the stored corners stays visible.
                                clipRect.Inflate(2f, 2f);
                                g.SetClip(clipRect);
                                restoreClip = true;
                            }
                            float radiusX;
                            float radiusY;
                            // When rotated, the radii swap axes and both angles shift by -90. The
                            // short cast truncates the scaled radius, so a scale of 1.5 on 7 gives
                            // 10.
                            if (ShapeVector.isRotated)
                            {
                                radiusX = (short)(ShapeVector.scalex * Coordinates[1].Y);
                                radiusY = (short)(ShapeVector.scaley * Coordinates[1].X);
                                startAngle -= 90f;
                                endAngle -= 90f;
                            }
                            else
                            {
                                radiusX = (short)(ShapeVector.scalex * Coordinates[1].X);
                                radiusY = (short)(ShapeVector.scaley * Coordinates[1].Y);
                            }
                            // Mirrors left-to-right: start 30 and end 90 (sweep 60) become start
                            // 90 and end 150. When both flips are set, the vertical one runs on
                            // this result.
                            if (ShapeVector.isHorzFlipped)
                            {
                                startAngle = 180f - endAngle;
                                endAngle = startAngle + sweepAngle;
                            }
                            if (ShapeVector.isVertFlipped)
                            {
                                // Mirrors top-to-bottom: start 30 and end 90 become start 270 and
                                // end 330.
                                startAngle = 360f - endAngle;
                                endAngle = startAngle + sweepAngle;
                            }
                            // Absolute radii keep the bounding box size positive even if a stored
                            // radius is negative.
                            float x = centerX - Math.Abs(radiusX);
                            float y = centerY - Math.Abs(radiusY);
                            float w = Math.Abs(radiusX) * 2f;
                            float h = Math.Abs(radiusY) * 2f;
                            // GDI+ angles run clockwise, so the range is reflected. Start 30 with
                            // sweep 60 becomes 270, and the clockwise 270 to 330 matches the
                            // counterclockwise 30 to 90.
                            startAngle = 360f - startAngle - sweepAngle;
                            // Wraps into range when start plus sweep passes 360: start 300 with
                            // sweep 90 gives -30, then 330.
                            if (startAngle < 0f)
                                startAngle += 360f;
                            // A zero radius skips all drawing, but the clip is still reset below.
                            if (w > 0f && h > 0f)
                            {
                                // The fill is a pie wedge back to the centre, while the outline is
                                // only the curve, so the wedge's straight edges are never stroked.
                                if (this.FillType.IsExtended())
                                {
                                    using (Brush brush = new SolidBrush(foregroundColor))
                                        g.FillPie(brush, x, y, w, h, startAngle, sweepAngle);
                                }
                                if (this.OutlineType.IsExtended())
                                {
                                    using (Pen pen = new Pen(color))
                                        g.DrawArc(pen, x, y, w, h, startAngle, sweepAngle);
                                }
                            }
                            if (restoreClip)
                                g.ResetClip();
                            break;
                        }
                    case ShapeType.Polygon:
                        {
                            if (Coordinates.Count < 3)
                                throw new Exception("Error in Design Symbol - Polygon requires 3 coordinates. Actual: ");
                            // Every stored point is used in order. GDI+ closes the polygon from
                            // the last point back to the first.
                            PointF[] points = new PointF[Coordinates.Count];
                            int count = Coordinates.Count;
                            for (int index = 0; index < count; ++index)
                                points[index] = new PointF(this.GetHorizontalPosition(index), this.GetVerticalPosition(index));
                            if (this.FillType.IsExtended())
                            {
                                using (Brush brush = new SolidBrush(foregroundColor))
                                    g.FillPolygon(brush, points);
                            }
                            if (this.OutlineType.IsExtended())
                            {
                                using (Pen pen = new Pen(color))
                                    g.DrawPolygon(pen, points);
                            }
                            break;
                        }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Returns true when the node name matches one of the resolved strings and the node was
        /// consumed, and false otherwise so other readers can handle it.
        /// </summary>
        bool IXmlReader.Import(MlReader reader, string NodeName)
        {
            if (NodeName == StringResolver.GetString(106662))
            {
                this.ShapeType = ShapeTypeClass.Parse(reader.ReadString(NodeName));
                return true;
            }
            if (NodeName == StringResolver.GetString(113710))
            {
                this.FillType = FillTypeClass.Parse(reader.ReadString(NodeName));
                return true;
            }
            if (NodeName == StringResolver.GetString(113713))
            {
                this.OutlineType = OutlineTypeClass.Parse(reader.ReadString(NodeName));
                return true;
            }
            if (NodeName == StringResolver.GetString(113364))
            {
                // Coordinates isn't recreated here, so each coordinate node appends in document
                // order. Point.Round turns (2.6, 3.4) into (3, 3).
                Coordinates.Add(Point.Round(reader.ReadPoint(NodeName)));
                return true;
            }
            return false;
        }
    }
}
