using EVRALIX.Enums;

namespace EVRALIX.Project.Maintenance
{
    /// <summary>
    /// Where repair instructions come from. This enum uses Description, not DisplayValue, for its
    /// display text.
    /// </summary>
    internal enum RepairInstructionsSource
    {
        [StringValue("DefaultDescriptionSource")]
        [Description("Default Description Source")]
        DefaultDescriptionSource = 0,

        [StringValue("MaintenanceProcedureDescription")]
        [Description("Maintenance Procedure Description")]
        MaintenanceProcedureDescription = 1,

        [StringValue("FaultGroupAttribute")]
        [Description("FaultGroup Attribute")]
        FaultGroupAttribute = 2,

        [StringValue("RepairItemAttribute")]
        [Description("Constructed from a composite of repair item repair instructions.")]
        RepairItemAttribute = 3
    }
}
