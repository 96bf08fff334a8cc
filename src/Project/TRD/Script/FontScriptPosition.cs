/*
 * Byte enum of baseline positions. FSP_NORMAL aliases Normal, which is 0 and the default.
 */
namespace EVRALIX.Project.TRD.Script
{
    internal enum FontScriptPosition : byte
    {
        Normal,
        Superscript,
        Subscript,
        FSP_NORMAL = Normal
    }
}
