namespace EVRALIX.Project.Overlays.VectorElements
{
    /// <summary>
    /// Whether a segment is drawn straight or curved.
    /// </summary>
    internal enum SegmentType
    {
        Line = 0,
        Curve = 1,
        LINE = Line,
        CURVE = Curve,
    }
}
