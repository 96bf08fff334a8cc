/*
 * Capitalization styles. BCAPS_NORMAL aliases Normal, which is 0 and the default.
 */
namespace EVRALIX.Project.TRD.Script
{
    internal enum FontCaps
    {
        Normal,
        SmallCaps,
        AllCaps,
        BCAPS_NORMAL = Normal
    }
}
