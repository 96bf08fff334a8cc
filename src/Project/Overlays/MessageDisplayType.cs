/*
 * Message severity levels: Information 0, Warning 1, Error 2. The default is Information.
 */
namespace EVRALIX.Project.Overlays
{
    internal enum MessageDisplayType
    {
        Information,
        Warning,
        Error
    }
}
