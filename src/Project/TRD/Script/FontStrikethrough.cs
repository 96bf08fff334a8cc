/*
 * Strikethrough styles None, Single and Double as 0 to 2. FS_NONE aliases None.
 */
namespace EVRALIX.Project.TRD.Script
{
    internal enum FontStrikethrough
    {
        None,
        Single,
        Double,
        FS_NONE = None
    }
}
