namespace EVRALIX.Controls.DiagnosticFlow
{
    /// <summary>
    /// Defines a handler for the node selected event.
    /// </summary>
    /// <param name="sender">Contains the object that sent the event.</param>
    /// <param name="e">Contains the event arguements.</param>
    public delegate void NodeSelectedHandler(object sender, NodeSelectedArgs e);
}
