namespace EVRALIX.Collections.SelectedObjects
{
    /// <summary>
    /// Defines a handler for the FolderObject Changed event.
    /// </summary>
    /// <param name="sender">Defines the object that sent the event.</param>
    /// <param name="e">Defines the arguments for the event.</param>
    public delegate void FolderObjectChangedHandler(object sender, FolderObjectArgs e);

    /// <summary>
    /// Defines a handler for the FolderObject Added event.
    /// </summary>
    /// <param name="sender">Defines the object that sent the event.</param>
    /// <param name="e">Defines the arguments for the event.</param>
    public delegate void FolderObjectAddedHandler(object sender, FolderObjectArgs e);

    /// <summary>
    /// Defines a handler for the FolderObject Removed event.
    /// </summary>
    /// <param name="sender">Defines the object that sent the event.</param>
    /// <param name="e">Defines the arguments for the event.</param>
    public delegate void FolderObjectRemovedHandler(object sender, FolderObjectArgs e);
}
