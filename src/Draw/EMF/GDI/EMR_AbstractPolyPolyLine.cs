using System.Drawing;
using System.Drawing.Drawing2D;
using EVRALIX.Draw.EMF.GDI;

namespace EVRALIX.Draw.EMF.GDI
{
    /// <summary>
    /// <para>Common processing for all EMF Polygon and Polyline record types.</para>
    /// </summary>
    internal abstract class EMR_AbstractPolyPolyLine : EMR_AbstractPolyShape
    {
        /// <summary>
        /// <para>Creates a GDI drawn image.</para>
        /// </summary>
        /// <param name="image">The image.</param>
        public override void Play(EMFImage image)
        {
            var length = Points.Length;
            // Nothing is drawn when Points is no longer than the lookup value.
            if (length <= ResourceArrays.GetInt32Element(1)) return;
            for (var pen = ResourceArrays.GetInt32Element(1); pen < length; pen += ResourceArrays.GetInt32Element(0))
            {
                var polyPolyLine = Points[pen];
                // Without a current pen, every polyline is skipped.
                if (image.CurrentPen != null)
                {
                    // A fresh pen is built for each polyline, and it is disposed even if DrawLines
                    // throws.
                    var streamPen = image.GetRop2Pen();

                    try
                    {
                        image.Graphics.DrawLines(streamPen, polyPolyLine);
                    }
                    finally
                    {
                        // GetRop2Pen may give null, so disposal is guarded.
                        if (streamPen != null) streamPen.Dispose();
                    }
                }
            }
        }

        /// <summary>
        /// <para>Returns a <see cref="System.String"/> that represents this instance.</para>
        /// </summary>
        /// <returns>A <see cref="System.String"/> that represents this instance.</returns>
        public override string ToString()
        {
            return string.Concat("(POLYPOLYLINES)", Points.Length);
        }
    }
}
