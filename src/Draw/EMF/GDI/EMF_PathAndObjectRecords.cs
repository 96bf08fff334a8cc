using System.Drawing;
using System.Drawing.Drawing2D;
using EVRALIX.Draw.EMF.GDI.BitmapRecords;

namespace EVRALIX.Draw.EMF.GDI
{
    /// <summary>End of the metafile: palette count and offsets, nothing drawn.</summary>
    internal class EMR_EOF : EMFRecord
    {
        public override RecordType RecordType => RecordType.EMR_EOF;
        public EMR_EOF(EMFReader reader, int size) { }
        public override void Play(EMFImage image) { }
    }

    /// <summary>A comment (also EMF+ data); kept out of the drawing.</summary>
    internal class EMR_Comment : EMFRecord
    {
        public override RecordType RecordType => RecordType.EMR_COMMENT;
        public EMR_Comment(EMFReader reader, int size) { }
        public override void Play(EMFImage image) { }
    }

    /// <summary>An ellipse inscribed in a box, filled with the current brush and outlined with the pen.</summary>
    internal class EMR_Ellipse : EMFRecord
    {
        public override RecordType RecordType => RecordType.EMR_ELLIPSE;
        public Rectangle Box { get; set; }

        public EMR_Ellipse(EMFReader reader, int size)
        {
            Box = reader.ReadBox();
            reader.EMFImage?.IncludePoint(new Point(Box.Left, Box.Top));
            reader.EMFImage?.IncludePoint(new Point(Box.Right, Box.Bottom));
        }

        public override void Play(EMFImage image)
        {
            if (image.Path != null)
            {
                image.Path.AddEllipse(Box);
                return;
            }
            if (image.CurrentBrush != null)
                image.Graphics.FillEllipse(image.CurrentBrush, Box);
            if (image.CurrentPen != null)
                using (Pen pen = image.GetRop2Pen())
                    image.Graphics.DrawEllipse(pen, Box);
        }

        public override string ToString() { return "EMR_Ellipse " + Box; }
    }

    /// <summary>An arc that also draws a line from the current position to its start.</summary>
    internal class EMR_ArcTo : EMR_AbstractArc
    {
        public override RecordType RecordType => RecordType.EMR_ARCTO;

        public EMR_ArcTo(EMFReader reader, int dataSize)
        {
            Box = reader.ReadRectangle();
            PointF centre = new PointF(Box.Left + Box.Width / 2, Box.Top + Box.Height / 2);
            StartAngle = ComputeAngle(centre, reader.ReadPoint());
            SweepAngle = StartAngle - ComputeAngle(centre, reader.ReadPoint());
        }
    }

    /// <summary>Opens a path bracket: later lines and curves go into a new path.</summary>
    internal class EMR_BeginPath : EMFRecord
    {
        public override RecordType RecordType => RecordType.EMR_BEGINPATH;
        public EMR_BeginPath(EMFReader reader, int size) { }

        public override void Play(EMFImage image)
        {
            image.Path = new GraphicsPath(image.PolyFillMode);
            image.PathOpen = true;
        }
    }

    /// <summary>Closes the path bracket; the path stays for the fill, stroke or clip that follows.</summary>
    internal class EMR_EndPath : EMFRecord
    {
        public override RecordType RecordType => RecordType.EMR_ENDPATH;
        public EMR_EndPath(EMFReader reader, int size) { }
        public override void Play(EMFImage image) { image.PathOpen = false; }
    }

    /// <summary>Closes the current figure of the open path.</summary>
    internal class EMR_CloseFigure : EMFRecord
    {
        public override RecordType RecordType => RecordType.EMR_CLOSEFIGURE;
        public EMR_CloseFigure(EMFReader reader, int size) { }
        public override void Play(EMFImage image) { image.Path?.CloseFigure(); }
    }

    /// <summary>Creates a logical pen in the object table at Index.</summary>
    internal class EMR_CreatePen : EMFRecord
    {
        public override RecordType RecordType => RecordType.EMR_CREATEPEN;
        public int Index { get; set; }
        public LogPen Pen { get; set; }

        public EMR_CreatePen(EMFReader reader, int size)
        {
            Index = reader.ReadInt32();
            Pen = new LogPen(reader);
        }

        public override void Play(EMFImage image) { }
        public override string ToString() { return "CreatePen " + Pen; }
    }

    /// <summary>Creates a logical brush in the object table at Index.</summary>
    internal class EMR_CreateBrushIndirect : EMFRecord
    {
        public override RecordType RecordType => RecordType.EMR_CREATEBRUSHINDIRECT;
        public int Index { get; set; }
        public LogBrush Brush { get; set; }

        public EMR_CreateBrushIndirect(EMFReader reader, int size)
        {
            Index = reader.ReadInt32();
            Brush = new LogBrush(reader);
        }

        public override void Play(EMFImage image) { }
        public override string ToString() { return "CreateBrushIndirect " + Brush; }
    }

    /// <summary>Creates a brush from a device-independent bitmap in the object table at Index.</summary>
    internal class EMR_CreateDibPatternBrushPT : EMFRecord
    {
        public override RecordType RecordType => RecordType.EMR_CREATEDIBPATTERNBRUSHPT;
        public int Index { get; set; }
        public DibPatternBrush Brush { get; set; }

        public EMR_CreateDibPatternBrushPT(EMFReader reader, int size)
        {
            Index = reader.ReadInt32();
            int offset = 12;
            Brush = new DibPatternBrush(reader, size, ref offset);
        }

        public override void Play(EMFImage image) { }
        public override string ToString() { return "CreateDibPatternBrushPT " + Brush; }
    }

    /// <summary>Deletes the object at ObjectIndex; Optimize folds it away with its creation.</summary>
    internal class EMR_DeleteObject : EMFRecord
    {
        public override RecordType RecordType => RecordType.EMR_DELETEOBJECT;
        public int ObjectIndex { get; set; }
        public EMR_DeleteObject(EMFReader reader, int size) { ObjectIndex = reader.ReadInt32(); }
        public override void Play(EMFImage image) { }
        public override string ToString() { return "DeleteObject " + ObjectIndex; }
    }
}
