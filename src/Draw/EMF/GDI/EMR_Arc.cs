/*
 * Builds an arc from a bounding box and two radial end points, turning the points into integer
 * start and sweep angles.
 */
using System.Drawing;

namespace EVRALIX.Draw.EMF.GDI
{
    internal class EMR_Arc : EMR_AbstractArc
    {
        public override RecordType RecordType
        {
            get
            {
                return RecordType.EMR_ARC;
            }
        }

        public EMR_Arc(EMFReader reader, int dataSize)
        {
            int g = default(int);
            int h = default(int);
            Box = reader.ReadRectangle();
            Rectangle box = Box;
            // The centre uses integer halves, so a width of 101 puts it 50 from the left.
            PointF point = new PointF(box.Left + box.Width / 2, box.Top + box.Height / 2);
            StartAngle = ComputeAngle(point, reader.ReadPoint());
            g = ComputeAngle(point, reader.ReadPoint());
            // The sweep is the start angle minus the end angle; for example, start 90 and end 0
            // give 90.
            SweepAngle = StartAngle - g;
            h = 40;

            // Any data past the first 40 bytes is skipped to reach the next record.
            if (h < dataSize)
            {
                reader.Skip(dataSize - h);
            }
        }
    }
}
