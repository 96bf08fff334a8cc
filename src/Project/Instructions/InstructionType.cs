/*
 * Byte enum of instruction kinds, with StringValue texts on values 0 to 4.
 */
using EVRALIX;
using EVRALIX.Enums;

namespace EVRALIX.Project.Instructions
{
    public enum InstructionType : byte
    {
        [StringValue("Unspecified")]
        Unspecified = 0,
        [StringValue("Test")]
        Test = 1,
        [StringValue("TestSetup")]
        TestSetup = 2,
        [StringValue("Remediation")]
        Remediation = 3,
        [StringValue("Enclosure")]
        Enclosure = 4,
        /// <summary>
        /// TESTSTEP is a new value, 5, and the other names alias earlier members, so TEST is 1 and
        /// distinct from TESTSTEP.
        /// </summary>
        TESTSTEP, RemediationInstruction = Remediation, Setup = TestSetup, TEST = Test
    }
}
