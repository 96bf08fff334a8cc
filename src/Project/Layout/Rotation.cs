namespace EVRALIX.Project.Layout
{
    /// <summary>
    /// Each value is a count of quarter turns clockwise. For example, Rotate270 = 3 is 3 × 90°.
    /// </summary>
    public enum Rotation : byte
    {
        Rotate0 = 0,
        Rotate90 = 1,
        Rotate180 = 2,
        Rotate270 = 3,
        // Names the single files use for the values above.
        Angle0 = Rotate0, CCW0 = Rotate0,
        Clockwise90 = Rotate90, Degrees_90 = Rotate90, CCW90 = Rotate90,
        Clockwise180 = Rotate180, Degrees_180 = Rotate180, CCW180 = Rotate180,
        Clockwise270 = Rotate270, Degrees_270 = Rotate270, CCW270 = Rotate270
    }
}
