namespace EVRALIX.Workbench.PopupMessages
{
    /// <summary>
    /// The members are in order of increasing visibility, from Hidden to Expanded.
    /// </summary>
    public enum MessageViewOption
    {
        Hidden = 0,
        Shown = 1,
        Expanded = 2,
    }
}
