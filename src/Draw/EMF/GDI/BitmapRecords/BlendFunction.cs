/*
 * Reads four blend-function bytes in order: the operation, the flags, the constant source alpha,
 * and a final byte compared against a preset value.
 */
namespace EVRALIX.Draw.EMF.GDI.BitmapRecords
{
	internal class BlendFunction
	{
		public static readonly int ExpectedLength = ResourceArrays.GetInt32Element(20);

		public byte BlendOperation
		{
			get;
			set;
		}

		public byte BlendFlags
		{
			get;
			set;
		}

		public byte SourceConstantAlpha
		{
			get;
			set;
		}

		public bool UseConstantAlpha
		{
			get;
			set;
		}

		public BlendFunction(EMFReader a)
		{
			BlendOperation = a.ReadByte();
			BlendFlags = a.ReadByte();
			SourceConstantAlpha = a.ReadByte();
			// Any final byte other than that preset value leaves UseConstantAlpha false.
			UseConstantAlpha = (a.ReadByte() == ResourceArrays.GetInt32Element(1));
		}
	}
}
