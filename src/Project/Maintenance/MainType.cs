/*
 * Byte enum of maintenance kinds; only the first four members carry texts, a lower-case
 * StringValue and a capitalized DisplayValue.
 */
using EVRALIX.Enums;

namespace EVRALIX.Project.Maintenance
{
    public enum MainType : byte
    {
        [StringValue("adjust")]
        [DisplayValue("Adjust")]
        Adjust = 0,

        [StringValue("repair")]
        [DisplayValue("Repair")]
        Repair = 1,

        [StringValue("replace")]
        [DisplayValue("Replace")]
        Replace = 2,

        [StringValue("inspect")]
        [DisplayValue("Inspect")]
        Inspect = 3,
        /// <summary>
        /// These continue at 4. Preventative aliases Preventive (7), so Predictive is 8 and
        /// HousingFit is 12.
        /// </summary>
        Fixed, Undetermined, Corrective, Preventive, Preventative = Preventive, Predictive, Verification, FaultIsolation, Modification, HousingFit
    }
}
