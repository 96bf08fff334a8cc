/*
 * Builds font-classification data from an EMF reader. The constructor fills ten enum properties,
 * one byte each, in the order they are declared. Each byte is cast straight to its enum without
 * any range check, so a byte with no named member keeps its numeric value. The property order is
 * the byte layout, so changing it shifts every later field.
 */
namespace EVRALIX.Draw.EMF.GDI.BitmapRecords
{
    /// <summary>
    /// The Panose field defines font characteristics.
    /// The structure is described 
    /// at http://www.microsoft.com/typography/otspec/os2.htm#pan
    /// </summary>
    class Panose
    {
        #region Properties
        public FamilyType FamilyType { get; set; }

        public SerifType SerifStyle { get; set; }

        public FontWeight Weight { get; set; }

        public FontProportion Proportion { get; set; }

        public Contrast Contrast { get; set; }

        public StrokeVariation StrokeVariation { get; set; }

        public ArmStyle ArmStyle { get; set; }

        public Letterform Letterform { get; set; }

        public Midline Midline { get; set; }

        public XHeight XHeight { get; set; }
        #endregion

        /// <summary>
        /// Each statement takes exactly one byte, ten in all. Swapping two statements would
        /// silently swap the values those two properties receive.
        /// </summary>
        public Panose(EMFReader reader)
        {
            FamilyType = (FamilyType)reader.ReadByte();
            SerifStyle = (SerifType)reader.ReadByte();
            Weight = (FontWeight)reader.ReadByte();
            Proportion = (FontProportion)reader.ReadByte();
            Contrast = (Contrast)reader.ReadByte();
            StrokeVariation = (StrokeVariation)reader.ReadByte();
            ArmStyle = (ArmStyle)reader.ReadByte();
            Letterform = (Letterform)reader.ReadByte();
            Midline = (Midline)reader.ReadByte();
            XHeight = (XHeight)reader.ReadByte();
        }
    }
}
