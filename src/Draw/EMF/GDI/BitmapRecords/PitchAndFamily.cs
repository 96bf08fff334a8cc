namespace EVRALIX.Draw.EMF.GDI.BitmapRecords
{
    static class PitchAndFamily
    {
        /// <summary>
        /// Gets the family of the font
        /// </summary>
        public static FamilyFont GetFamilyFont(byte input)
        {
            // The high four bits carry the family; for example an input of 0x25 gives family value
            // 2.
            return (FamilyFont)((input >> 4) & 0x0F);
        }
        public static PitchFont GetPitchFont(byte input)
        {
            // Bits 0 and 1 carry the pitch; for 0x25, 0x25 & 0x03 gives 1.
            return (PitchFont)(input & 0x03);
        }

    }
}
