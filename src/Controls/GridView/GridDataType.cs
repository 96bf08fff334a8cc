namespace EVRALIX.Controls.GridView
{
    /// <summary>
    /// Twelve positional slots with no meaning of their own.
    /// </summary>
    public enum GridDataType
    {
        Slot01,
        Slot02,
        Slot03,
        Slot04,
        Slot05,
        Slot06,
        Slot07,
        Slot08,
        Slot09,
        Slot10,
        Slot11,
        Slot12
    }
}
