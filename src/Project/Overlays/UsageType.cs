/*
 * Byte flag set of usages. Values combine with |, so Test | Remediation is 10, and Global (255)
 * sets every bit of the byte.
 */
using System;
using EVRALIX;
using EVRALIX.Enums;

namespace EVRALIX.Project.Overlays
{
    [Flags()]
    public enum UsageType : byte
    {
        None = 0,
        [StringValue("ItemObject")]
        Diagnostic = 1,
        [StringValue("Test")]
        Test = 2,
        [StringValue("TestSetup")]
        TestSetup = 4,
        [StringValue("Remediation")]
        Remediation = 8,
        [StringValue("Level")]
        Level = 16,
        [StringValue("General")]
        Global = 255,
    }
}
