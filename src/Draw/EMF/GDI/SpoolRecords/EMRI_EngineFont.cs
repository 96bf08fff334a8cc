using System.IO;

namespace EVRALIX.Draw.EMF.GDI.SpoolRecords
{
	internal class EMRI_EngineFont : EMRI_Font
	{
		public override EMRI_RecordType RecordType => EMRI_RecordType.EMRI_ENGINE_FONT;

		public uint Type1ID
		{
			get;
			set;
		}

		public byte[][] Fonts
		{
			get;
			set;
		}

		public EMRI_EngineFont(EMFReader a, int d)
		{
			Type1ID = Holder020.twn(a);
			uint fileCount = Holder020.twn(a);
			if ((long)fileCount * 4L > d)
			{
				throw new InvalidDataException();
			}
			Fonts = new byte[fileCount][];
			uint[] fileSizes = new uint[fileCount];
			uint totalSize = (uint)ResourceArrays.GetInt32Element(1);
			long declaredSize = 0L;
			for (uint i = (uint)ResourceArrays.GetInt32Element(1); i < fileCount; i += (uint)ResourceArrays.GetInt32Element(0))
			{
				fileSizes[i] = Holder020.twn(a);
				declaredSize += fileSizes[i];
				if (declaredSize > d)
				{
					throw new InvalidDataException();
				}
				totalSize += fileSizes[i];
			}
			int padding = (int)(totalSize % (uint)ResourceArrays.GetInt32Element(25));
			if (padding > ResourceArrays.GetInt32Element(1))
			{
				Holder022.twr(a, padding);
			}
			for (uint i = (uint)ResourceArrays.GetInt32Element(1); i < fileCount; i += (uint)ResourceArrays.GetInt32Element(0))
			{
				Fonts[i] = Holder022.twr(a, (int)fileSizes[i]);
			}
		}
	}
}
