using System.Text;

namespace EVRALIX.Draw.EMF
{
    /// <summary>
    /// Defines the different encoding types.
    /// </summary>
    ///
    /// <remarks>
    /// <b>Since</b>: Version 4.0.</para> <para><b>Revisions</b>: None.
    /// </remarks>
    internal enum EncodingType
    {
        /// <summary>
        /// Ascii is zero, so an unset EncodingType reads as Ascii.
        /// </summary>
        ASCII,
        ANSI = ASCII,
        UTF16,
    }
}
