namespace EVRALIX.Project.Diagnostics
{
    /// <summary>
    /// Place Holder
    /// </summary>
    class EquivalentTests
    {
    }
}
