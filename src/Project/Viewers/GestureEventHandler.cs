namespace EVRALIX.Project.Viewers
{
    /// <summary>
    /// Event handler for gesture events.
    /// </summary>
    internal delegate void GestureEventHandler(object sender, GestureEventArgs e);
}
