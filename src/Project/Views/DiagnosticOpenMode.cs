/*
 * Byte flag set of diagnostic open modes, combined with | and tested with &; None is no bits set.
 */
using System;
using EVRALIX.Enums;

namespace EVRALIX.Project.Views
{
    [Flags]
    public enum DiagnosticOpenMode : byte
    {
        [StringValue("None")]
        None = 0x0,
        [StringValue("GuidedTroubleshooting")]
        GuidedTroubleshooting = 0x01,
        [StringValue("Interactive")]
        Interactive = 0x02,
        [StringValue("Monitor")]
        Monitor = 0x04,
        [StringValue("Automated")]
        Automated = 0x08,
        /// <summary>
        /// All is 0x0F, the union of the four single-bit modes: 0x01 | 0x02 | 0x04 | 0x08.
        /// </summary>
        [StringValue("All")]
        All = 0x0F,
    }
}
