/*
 * Byte enum of three info categories, values 0 to 2; the five names after them are aliases that
 * share those values.
 */
using EVRALIX;
using EVRALIX.Enums;

namespace EVRALIX.Project.Info
{
    public enum InfoType : byte
    {
        [StringValue("Objects")]
        [DisplayValue("Objects")]
        Objects = 0,

        [StringValue("Tests")]
        [DisplayValue("Tests")]
        Tests = 1,

        [StringValue("FaultGroups")]
        [DisplayValue("Fault Groups")]
        FaultGroups = 2,
        /// <summary>
        /// Each alias repeats its target's StringValue and DisplayValue, so TestGroup (1) gives
        /// "Tests", the same text as Tests.
        /// </summary>
        [StringValue("Objects")][DisplayValue("Objects")] Object = Objects,
        [StringValue("Tests")][DisplayValue("Tests")] Test = Tests,
        [StringValue("Tests")][DisplayValue("Tests")] TestGroup = Tests,
        [StringValue("FaultGroups")][DisplayValue("Fault Groups")] FaultGroupTable = FaultGroups,
        [StringValue("FaultGroups")][DisplayValue("Fault Groups")] FaultGroupInfoDesign = FaultGroups,
    }
}
