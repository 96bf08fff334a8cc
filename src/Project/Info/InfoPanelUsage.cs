/*
 * Byte enum of info panel uses. Baseline and General are aliases of Standard (0) and repeat its
 * texts, so text lookups agree whichever of the three names is used.
 */
using EVRALIX;
using EVRALIX.Enums;

namespace EVRALIX.Project.Info
{
    public enum InfoPanelUsage : byte
    {
        [StringValue("Standard")]
        [DisplayValue("Standard Info Panel")]
        Standard = 0,

        [StringValue("GuidedTroubleshooting")]
        [DisplayValue("Guided Troubleshooting")]
        GuidedTroubleshooting = 1,
        [StringValue("Standard")][DisplayValue("Standard Info Panel")] Baseline = Standard,
        [StringValue("Standard")][DisplayValue("Standard Info Panel")] General = Standard,
    }
}
