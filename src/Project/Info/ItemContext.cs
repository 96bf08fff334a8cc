/*
 * Byte enum of four item contexts, values 0 to 3; only RepairItem has a DisplayValue that differs
 * from its StringValue, reading "Repair Item".
 */
using System;
using EVRALIX;
using EVRALIX.Enums;

namespace EVRALIX.Project.Info
{
    public enum ItemContext : byte
    {
        [StringValue("Object")]
        [DisplayValue("Object")]
        Object = 0,
        [StringValue("RepairItem")]
        [DisplayValue("Repair Item")]
        RepairItem = 1,
        [StringValue("Test")][DisplayValue("Test")] Test = 2,
        [StringValue("AllItems")][DisplayValue("AllItems")] AllItems = 3,
    }
}
