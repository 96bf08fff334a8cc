namespace EVRALIX.Project.Viewers
{
    /// <summary>
    /// Gesture identifiers, backed by int; only the numbers 0 and 1 are defined.
    /// </summary>
    internal enum Gestures : int
    {
        Gesture0 = 0,
        Gesture1 = 1
    }
}
