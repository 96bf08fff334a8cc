namespace EVRALIX.Draw.EMF.GDI.BitmapRecords
{
    static class PitchAndFamily
    {
        /// <summary>
        /// Gets the family of the font
        /// </summary>
        public static FamilyFont GetFamilyFont(byte input)
        {
            // The low four bits carry the family; for example an input of 0x25 gives family value
            // 5.
            return (FamilyFont)(input & 0x0F);
        }
        public static PitchFont GetPitchFont(byte input)
        {
            // Bits 4 and 5 carry the pitch; for 0x25, (0x25 & 0x30) >> 4 gives 2.
            return (PitchFont)((input & 0x30) >> 4);
        }

    }
}
