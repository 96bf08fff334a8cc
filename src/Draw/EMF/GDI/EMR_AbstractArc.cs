/*
 * Stores an arc record's box and whole-degree angles and replays it on an EMFImage. It either
 * strokes the arc, or, for an EMR_ArcTo while a path is open, adds it to the path and moves the
 * current position.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace EVRALIX.Draw.EMF.GDI
{
    internal abstract class EMR_AbstractArc : EMFRecord
    {
        public Rectangle Box { get; set; }
        public int StartAngle { get; set; }
        public int SweepAngle { get; set; }

        public override void Play(EMFImage a)
        {
            // Counter-clockwise direction turns the sweep into the same arc's other way round; for
            // example, 90 becomes -270.
            int o = SweepAngle;
            int d = o;
            if (a.ArcDirection == ArcDirection.CounterClockwise)
            {
                d = o - 360;
            }

            // Without a pen nothing is drawn, except an EMR_ArcTo with an open path, which still
            // goes on to extend that path.
            if (a.CurrentPen == null && (!(this is EMR_ArcTo) || a.Path == null))
            {
                return;
            }

            if (!(this is EMR_ArcTo) || a.Path == null)
            {
                // The pen from GetRop2Pen is disposed after the single DrawArc call.
                Pen p = a.GetRop2Pen();
                try
                {
                    a.Graphics.DrawArc(p, Box, StartAngle, d);
                }
                finally
                {
                    if (p != null)
                    {
                        p.Dispose();
                    }
                }
                return;
            }

            a.Path.AddArc(Box, StartAngle, d);

            // The arc's end point becomes the current position, where the next ...To record
            // starts.
            PointF endPoint = a.Path.GetLastPoint();
            a.CurrentPosition = endPoint;
        }

        /// <summary>
        /// Returns the angle of d around centre a in whole degrees. The acos of the horizontal
        /// share gives 0 to 90, which is mirrored for points left of the centre and reflected for
        /// points below it (larger Y). For example, a=(0,0) and d=(10,10) gives 45, then 315.
        /// </summary>
        public int ComputeAngle(PointF a, Point d)
        {
            int h;
            double x = Math.Abs(a.X - d.X);
            double e = Math.Abs(a.Y - d.Y);
            double g = Math.Sqrt((double)(x * x) + e * e);
            h = (int)Math.Round((Math.Acos(x / g) * 180.0) / Math.PI);
            if (a.X > d.X)
            {
                h = 180 - h;
            }

            if (a.Y < d.Y)
            {
                h = 360 - h;
            }

            return h;
        }

        public override string ToString()
        {
            return string.Format("Angle [{0}..{1}] in <{2}>", StartAngle, StartAngle + SweepAngle, Box);
        }
    }
}
