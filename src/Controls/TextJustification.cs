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

namespace EVRALIX.Utility
{
    public static class TextJustificationExtensions
    {
        /// <summary>Reads a justification by name, without regard to case.</summary>
        public static bool TryParse(string text, out TextJustification value)
        {
            return System.Enum.TryParse((text ?? string.Empty).Trim(), true, out value) && System.Enum.IsDefined(typeof(TextJustification), value);
        }
    }
}
