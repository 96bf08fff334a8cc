using System;

namespace EVRALIX.Draw.EMF
{
    /// <summary>
    /// Defines the options for extended text output.
    /// </summary>
    /// <remarks>
    /// <b>Since</b>: Version 4.0.</para> <para><b>Revisions</b>: None.
    /// </remarks>
    [Flags]
    internal enum ExtTextOutOptions
    {
        /// <summary>
        /// These are bit flags combined with OR and matching the GDI ExtTextOut options in metafile
        /// text records, so their numbers must stay fixed.
        /// </summary>
        Opaque = 0x0002,
        Clipped = 0x0004,
        GlyphIndex = 0x0010,
        RtlReading = 0x0080,
        NoRect = 0x0100,
        SmallChars = 0x0200,
        NumericsLocal = 0x0400,
        NumericsLatin = 0x0800,
        IgnoreLanguage = 0x1000,
        Pdy = 0x2000,
        ReverseIndexMap = 0x10000,
    }
}
