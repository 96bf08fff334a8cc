/*
 * Byte refresh scopes; None, value zero, is the default.
 */
namespace EVRALIX.Project.Viewers
{
    internal enum RefreshType : byte
    {
        None = 0,
        Full = 1,
        UIOnly = 2,
        BackgroundOnly = 3
    }
}
