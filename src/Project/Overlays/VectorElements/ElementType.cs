namespace EVRALIX.Project.Overlays.VectorElements
{
    /// <summary>
    /// The shape of a vector element.
    /// </summary>
    internal enum ElementType
    {
        Line = 0,
        Rectangle = 1,
        Ellipse = 2,
        Polygon = 3
    }
}
