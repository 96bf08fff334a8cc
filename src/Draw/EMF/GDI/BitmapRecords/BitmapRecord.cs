/*
 * An abstract base for bitmap records that exposes each record's kind both as BMRType and as the
 * integer TypeID.
 */
namespace EVRALIX.Draw.EMF.GDI.BitmapRecords
{
	internal abstract class BitmapRecord
	{
		public abstract BMRType BMRType
		{
			get;
		}

		public abstract void __n5af0acca57065538ce20fc86(EMFImage image);

		public int TypeID => (int)BMRType;

		/// <summary>
		/// Consumes two 32-bit values from the reader and adds a preset amount to the caller's
		/// running count d.
		/// </summary>
		public static BitmapRecord ReadRecord(EMFReader a, ref int d)
		{
			a.ReadUInt32();
			a.ReadUInt32();
			d += ResourceArrays.GetInt32Element(25);
			return null;
		}
	}
}
