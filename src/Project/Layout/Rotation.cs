namespace EVRALIX.Project.Layout
{
    /// <summary>
    /// Each value is a count of quarter turns clockwise. For example, Degrees270 = 3 is 3 × 90°.
    /// </summary>
    public enum Rotation : byte
    {
        Degrees0 = 0,
        Degrees90 = 1,
        Degrees180 = 2,
        Degrees270 = 3
    }
}
