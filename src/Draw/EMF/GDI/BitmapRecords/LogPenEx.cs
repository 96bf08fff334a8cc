using System;
using System.Linq;

namespace EVRALIX.Draw.EMF.GDI.BitmapRecords
{
	internal partial class LogPenEx
	{
		/// <summary>Equal when style, width, brush and dash pattern are the same, so Optimize can share one pen.</summary>
		public bool Equals(LogPenEx other)
		{
			if (other == null)
				return false;
			return Style == other.Style && Width == other.Width && BrushStyle == other.BrushStyle && Color.Equals(other.Color)
				&& ColorUsage == other.ColorUsage && BrushHatch == other.BrushHatch
				&& (DashPattern ?? new float[0]).SequenceEqual(other.DashPattern ?? new float[0]) && PatternImage == other.PatternImage;
		}
	}
}
