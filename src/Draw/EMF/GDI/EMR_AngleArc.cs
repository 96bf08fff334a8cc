/*
 * Builds an arc from a centre, radius and two float angles, turning them into the square box and
 * integer angles that the base arc uses.
 */
using System.Drawing;

namespace EVRALIX.Draw.EMF.GDI
{
    internal class EMR_AngleArc : EMR_AbstractArc
    {
        public override RecordType RecordType
        {
            get
            {
                return RecordType.EMR_ANGLEARC;
            }
        }

        public EMR_AngleArc(EMFReader reader, int dataSize)
        {
            int x;
            Point centerPoint = reader.ReadPoint();
            x = reader.ReadInt32();
            // The box is the square of side 2r around the centre.
            Box = new Rectangle(centerPoint.X - x, centerPoint.Y - x, 2 * x, 2 * x);
            // For example, start 30 and sweep 60 give StartAngle 330 - 60 = 270 with sweep 60. The
            // angles are truncated to integers.
            StartAngle = 360 - (int)reader.ReadSingle();
            SweepAngle = (int)reader.ReadSingle();
            StartAngle -= SweepAngle;

            // Any data beyond the first 28 bytes is skipped so the reader stays aligned.
            if (dataSize > 28)
            {
                reader.Skip(dataSize - 28);
            }
        }
    }
}
