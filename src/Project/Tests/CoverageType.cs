/*
 * Byte enum of coverage kinds. Only Pass and Fail have StringValues, and ND aliases Diagnosed (8).
 */
using EVRALIX.Enums;

namespace EVRALIX.Project.Tests
{
    public enum CoverageType : byte
    {
        [StringValue("Pass")]
        Pass = 0,
        [StringValue("Fail")]
        Fail = 1,
        CompleteCoverage, TestFunction, None, Indicted, UNSPECIFIED, Designed, Diagnosed, ND = Diagnosed
    }
}
