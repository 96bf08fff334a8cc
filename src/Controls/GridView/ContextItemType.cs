namespace EVRALIX.Controls.GridView
{
    /// <summary>
    /// Members are positional, so their order is their meaning.
    /// </summary>
    public enum ContextItemType
    {
        First,
        Second,
        Third
    }
}
