using System;

namespace EVRALIX.Draw.EMF
{
    /// <summary>
    /// Defines the different signatures.
    /// </summary>
    ///
    /// <remarks>
    /// <b>Since</b>: Version 4.0.</para> <para><b>Revisions</b>: None.
    /// </remarks>
    internal enum FormatSignature : uint
    {
        /// <summary>
        /// EMF signature.
        /// </summary>
        PrimarySignature = 0x464D4520,

        /// <summary>
        /// Secondary format signature.
        /// </summary>
        SecondarySignature = 0x46535045,
    }
}
