namespace EVRALIX.Project.Viewers
{
    /// <summary>
    /// Refresh kinds for the viewers, stored in a byte with values 0 to 3.
    /// </summary>
    internal enum RefreshType : byte
    {
        Refresh0 = 0,
        Refresh1 = 1,
        Refresh2 = 2,
        Refresh3 = 3
    }
}
