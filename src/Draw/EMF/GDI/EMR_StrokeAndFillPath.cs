/*
 * Reads the bounds of an EMR_STROKEANDFILLPATH record and, when played, fills and then outlines
 * the EMFImage's pending path before discarding it.
 */
using EVRALIX.Draw;
using EVRALIX.Draw.EMF.GDI;
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Runtime.InteropServices;
namespace EVRALIX.Draw.EMF.GDI
{
	internal class EMR_StrokeAndFillPath : EMFRecord
	{
		public override RecordType RecordType
		{
			get
			{
				return RecordType.EMR_STROKEANDFILLPATH;
			}
		}

		public Rectangle Bounds
		{
			get;
			set;
		}

		[DllImport("gdi32.dll")]
		private static extern bool StrokeAndFillPath(IntPtr hdc);

		public EMR_StrokeAndFillPath(EMFReader reader, int maximumPosition)
		{
			this.Bounds = reader.ReadRectangle();
			// The 8-byte header plus the 16-byte bounds rectangle make 24.
			int position = 24;
			if (position < maximumPosition)
			{
				reader.Skip(maximumPosition - position);
			}
		}

		public override void Play(EMFImage image)
		{
			GraphicsPath path = image.Path;
			// When no path has been built, nothing is drawn and the image state is left unchanged.
			if (path == null)
			{
				return;
			}
			// Closing every figure makes open subpaths outline as closed shapes, so the outline
			// matches the filled area.
			path.CloseAllFigures();
			if (image.CurrentBrush != null)
			{
				DslUtilities.FillPath(image.Graphics, image.CurrentBrush, image.Path);
			}
			if (image.CurrentPen != null)
			{
				// The pen from GetRop2Pen is disposed in the finally block, so it is released even
				// if drawing throws.
				Pen pen = image.GetRop2Pen();
				try
				{
					DslUtilities.DrawPath(image.Graphics, pen, image.Path);
				}
				finally
				{
					if (pen != null)
					{
						pen.Dispose();
					}
				}
			}
			// Resetting and clearing the path makes a later path record start empty instead of
			// drawing these figures again.
			path.Reset();
			image.Path = null;
		}

		public override string ToString()
		{
			return "EMR_STROKEANDFILLPATH";
		}
	}
}
