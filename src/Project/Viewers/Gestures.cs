/*
 * Viewer gesture kinds; Zoom is zero, so it is the default.
 */
namespace EVRALIX.Project.Viewers
{
    internal enum Gestures : int
    {
        Zoom = 0,
        Pan = 1
    }
}
