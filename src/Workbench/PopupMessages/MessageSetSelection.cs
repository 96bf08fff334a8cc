namespace EVRALIX.Workbench.PopupMessages
{
    /// <summary>
    /// Keep the values stable, since stored settings may refer to them by number.
    /// </summary>
    public enum MessageSetSelection
    {
        Single = 0,
        Multiple = 1,
    }
}
