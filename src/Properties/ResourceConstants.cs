namespace EVRALIX.Properties
{
    internal partial class Resources
    {
        /// <summary>Port text is drawn only while the font is larger than this (points).</summary>
        internal const int PORT_MIN_FONT_SIZE = 4;
    }
}
