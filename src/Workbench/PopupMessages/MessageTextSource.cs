namespace EVRALIX.Workbench.PopupMessages
{
    using EVRALIX.Enums;

    /// <summary>
    /// The numeric values may be persisted, so renumbering would change how stored data is read.
    /// </summary>
    public enum MessageTextSource
    {
        Literal = 0,
        Resource = 1,
        Generated = 2,
    }
}
