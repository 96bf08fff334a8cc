namespace EVRALIX.Workbench.PopupMessages
{
    /// <summary>
    /// Message ID numbering: Squence is the first ID handed out to a new popup message (0 stays "no message").
    /// </summary>
    internal enum EMessageTypes
    {
        Squence = 1,
    }
}
