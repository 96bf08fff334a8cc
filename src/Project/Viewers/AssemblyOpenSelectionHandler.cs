namespace EVRALIX.Project.Viewers
{
    /// <summary>
    /// Event handler for open selection events.
    /// </summary>
    internal delegate void AssemblyOpenSelectionHandler(object sender, AssemblyOpenSelectionArgs e);
}
