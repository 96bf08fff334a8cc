/*
 * An abstract base for font spool records, each of which reports its kind through RecordType.
 */
namespace EVRALIX.Draw.EMF.GDI.SpoolRecords
{
	internal abstract class EMRI_Font
	{
		public abstract EMRI_RecordType RecordType
		{
			get;
		}
	}
}
