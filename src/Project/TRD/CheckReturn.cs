/*
 * Internal check results. OK is 5, a separate value from Passed (0).
 */
namespace EVRALIX.Project.TRD
{
    internal enum CheckReturn : byte
    {
        Passed,
        Failed,
        NotChecked,
        ERROR, NOT_MATCHED, OK
    }
}
