/*
 * Viewer zoom modes; FitWidth is zero and therefore the default.
 */
namespace EVRALIX.Project.Viewers
{
    internal enum ZoomMode : int
    {
        FitWidth = 0,
        FitHeight = 1,
        Custom = 2,
        Percent = 3
    }
}
