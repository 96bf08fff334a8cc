/*
 * Byte-backed set of seven options, from Never at 0 to RootFunctionRootFailureStepID at 6. Each
 * option carries a StringValue key and a Description caption.
 */
using EVRALIX.Controls.GridView;
using System.Windows.Forms;
using EVRALIX.Enums;

namespace EVRALIX.DataConverters.ATEasyCDN
{
    public enum RootFailuresCondition : byte
    {
        [StringValue("Never")]
        [Description("Never Display")]
        Never,

        [StringValue("Always")]
        [Description("Always Display")]
        Always,

        /// <summary>
        /// StringValue here is not always the member name: MultipleOnly is stored as Multiple Only,
        /// so a lookup by StringValue and a lookup by name differ.
        /// </summary>
        [StringValue("Multiple Only")]
        [Description("When Item Has Multiple Failures")]
        MultipleOnly,

        [StringValue("Any")]
        [Description("Any")]
        Any,

        [StringValue("Startup Plus Operation")]
        [Description("Startup Plus Operation")]
        StartupPlusOperation,

        [StringValue("Root Failure Step ID")]
        [Description("Root Failure Step ID")]
        RootFailureStepID,

        [StringValue("Root Function Root Failure Step ID")]
        [Description("Root Function Root Failure Step ID")]
        RootFunctionRootFailureStepID
    }
}
