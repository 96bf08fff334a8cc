namespace EVRALIX.Utility
{
    /// <summary>Where text is placed inside its box (flow-chart rows, popup messages).</summary>
    public enum TextJustification
    {
        Left,
        Center,
        Right,
        Full,
        TopLeft,
        LeftCenter,
        BaselineCenter,
        RightCenter,
        FillCenter
    }
}
