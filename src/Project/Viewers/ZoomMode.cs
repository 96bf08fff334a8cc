namespace EVRALIX.Project.Viewers
{
    /// <summary>
    /// Zoom modes for the viewers, backed by int with values 0 to 3.
    /// </summary>
    internal enum ZoomMode : int
    {
        Mode0 = 0,
        Mode1 = 1,
        Mode2 = 2,
        Mode3 = 3
    }
}
