namespace EVRALIX.Workbench.PopupMessages
{
    /// <summary>
    /// The members are in order of increasing visibility, from None to AllRelatedViews.
    /// </summary>
    public enum MessageViewOption
    {
        None = 0,
        SelectedView = 1,
        AllRelatedViews = 2,
    }
}
