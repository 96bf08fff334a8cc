/*
 * Reads an engine-font spool record: a Type1 identifier, a font file count, each file's size,
 * optional padding, and then each file's bytes into Fonts. The count and the running size total
 * are checked against the record size d before any font bytes are read.
 */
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
			Type1ID = a.ReadUInt32();
			uint fileCount = a.ReadUInt32();
			// Each file needs a 4-byte size entry, so a count whose entries alone exceed d is
			// rejected before any arrays are allocated. The 4L keeps the product from overflowing.
			if (fileCount * 4L > d)
			{
				throw new InvalidDataException();
			}
			Fonts = new byte[fileCount][];
			uint[] fileSizes = new uint[fileCount];
			uint totalSize = (uint)ResourceArrays.GetInt32Element(1);
			long declaredSize = 0L;
			for (uint i = (uint)ResourceArrays.GetInt32Element(1); i < fileCount; i += (uint)ResourceArrays.GetInt32Element(0))
			{
				fileSizes[i] = a.ReadUInt32();
				declaredSize += fileSizes[i];
				// declaredSize is a long, so the sum of uint sizes cannot wrap, and the record is
				// rejected once the sum passes d.
				if (declaredSize > d)
				{
					throw new InvalidDataException();
				}
				totalSize += fileSizes[i];
			}
			// The padding is totalSize modulo a preset value, and it is read and discarded only
			// when it exceeds another preset value.
			int padding = (int)(totalSize % (uint)ResourceArrays.GetInt32Element(25));
			if (padding > ResourceArrays.GetInt32Element(1))
			{
				a.ReadBytes(padding);
			}
			for (uint i = (uint)ResourceArrays.GetInt32Element(1); i < fileCount; i += (uint)ResourceArrays.GetInt32Element(0))
			{
				Fonts[i] = a.ReadBytes((int)fileSizes[i]);
			}
		}
	}
}
