
/*
 * Reads a font description that extends the base LogFont record: the base constructor consumes its
 * fields first, then this constructor reads the full name, style, six integers and a Panose block
 * in sequence.
 */
namespace EVRALIX.Draw.EMF.GDI.BitmapRecords
{
	internal class LogFontPanose : LogFont
	{
		public string FullName { get; set; }

		public string Style { get; set; }

		public int Version { get; set; }

		public int StyleSize { get; set; }

		public int Match { get; set; }

		public int Reserved { get; set; }

		public int VendorID { get; set; }

		public int Culture { get; set; }

		public Panose Panose { get; set; }

		public LogFontPanose(EMFReader reader)
			: base(reader)
		{
			FullName = reader.ReadString(64);
			Style = reader.ReadString(32);
			Version = reader.ReadInt32();
			StyleSize = reader.ReadInt32();
			Match = reader.ReadInt32();
			Reserved = reader.ReadInt32();
			VendorID = reader.ReadInt32();
			Culture = reader.ReadInt32();
			Panose = new Panose(reader);
			// Two bytes after the Panose block are read and discarded so the reader ends past
			// them.
			reader.ReadBytes(2);
			// The inherited size grows by a fixed 296 on top of what the base record counted.
			size += 296;
		}
	}
}
