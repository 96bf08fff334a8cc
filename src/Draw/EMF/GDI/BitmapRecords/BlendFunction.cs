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
			BlendOperation = Holder076.uav(a);
			BlendFlags = Holder076.uav(a);
			SourceConstantAlpha = Holder076.uav(a);
			UseConstantAlpha = (Holder076.uav(a) == ResourceArrays.GetInt32Element(1));
		}
	}
}
