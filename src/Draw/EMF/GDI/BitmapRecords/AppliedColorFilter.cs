/*
 * An abstract image colour filter that adds a read-only flag telling whether the filter is
 * applied.
 */
namespace EVRALIX.Draw.EMF.GDI.BitmapRecords
{
	internal abstract class AppliedColorFilter : ImageColorFilter
	{
		public abstract bool IsApplied
		{
			get;
		}
	}
}
