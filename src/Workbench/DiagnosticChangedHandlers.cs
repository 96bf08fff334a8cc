namespace EVRALIX.Workbench
{
    /// <summary>
    /// Event handler for diagnostic changed events.
    /// </summary>
    internal delegate void DiagnosticChangedHandler(object sender, DiagnosticChangedArgs e);
}
