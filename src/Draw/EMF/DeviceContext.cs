/*
 * Holds a snapshot of drawing state so it can be saved from and later restored to an EMFImage.
 * LoadState copies the record's Graphics settings and CurrentPosition into the properties, and
 * ApplyState writes them back, so the two are used as a save and restore pair. CurrentPen and
 * CurrentBrush are held here but neither method reads or writes them.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Text;

namespace EVRALIX.Draw.EMF
{
    internal class DeviceContext
    {
        public Region Clip { get; set; }

        public CompositingMode CompositingMode { get; set; }

        public CompositingQuality CompositingQuality { get; set; }

        public Pen CurrentPen { get; set; }

        public Brush CurrentBrush { get; set; }

        public PointF CurrentPosition { get; set; }

        public InterpolationMode InterpolationMode { get; set; }

        public PixelOffsetMode PixelOffsetMode { get; set; }

        public Point RenderingOrigin { get; set; }

        public SmoothingMode SmoothingMode { get; set; }

        public int TextContrast { get; set; }

        public TextRenderingHint TextRenderingHint { get; set; }

        public Matrix Transform { get; set; }

        /// <summary>
        /// Captures the record's state at construction, so a new instance already reflects the
        /// image as it was at that moment.
        /// </summary>
        public DeviceContext(EMFImage record)
        {
            LoadState(record);
        }
        /// <summary>
        /// Reads each setting from record.Graphics, except CurrentPosition, which is kept on the
        /// record itself. GDI+ returns new objects from Graphics.Clip and Graphics.Transform, so
        /// the stored Region and Matrix are separate from the live ones.
        /// </summary>
        public void LoadState(EMFImage record)
        {
            Clip = record.Graphics.Clip;
            CompositingQuality = record.Graphics.CompositingQuality;
            TextContrast = record.Graphics.TextContrast;
            SmoothingMode = record.Graphics.SmoothingMode;
            RenderingOrigin = record.Graphics.RenderingOrigin;
            CompositingMode = record.Graphics.CompositingMode;
            CurrentPosition = record.CurrentPosition;
            PixelOffsetMode = record.Graphics.PixelOffsetMode;
            InterpolationMode = record.Graphics.InterpolationMode;
            TextRenderingHint = record.Graphics.TextRenderingHint;
            Transform = record.Graphics.Transform;
        }
        /// <summary>
        /// Writes every stored setting back, so a state captured earlier by LoadState replaces
        /// whatever the drawing has changed since.
        /// </summary>
        public void ApplyState(EMFImage record)
        {
            record.Graphics.Clip = Clip;
            record.Graphics.TextRenderingHint = TextRenderingHint;
            record.Graphics.RenderingOrigin = RenderingOrigin;
            record.Graphics.CompositingQuality = CompositingQuality;
            record.Graphics.TextContrast = TextContrast;
            record.Graphics.PixelOffsetMode = PixelOffsetMode;
            record.Graphics.SmoothingMode = SmoothingMode;
            record.Graphics.CompositingMode = CompositingMode;
            record.Graphics.InterpolationMode = InterpolationMode;
            record.Graphics.Transform = Transform;
            record.CurrentPosition = CurrentPosition;
        }
    }
}
