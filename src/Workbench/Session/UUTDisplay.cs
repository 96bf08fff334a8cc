namespace EVRALIX.Workbench.Session
{
    using System;

    using EVRALIX.Enums;

    /// <summary>
    /// These values are sequential rather than powers of two, so OR gives overlapping results: All
    /// is 1|2|3|4|5 = 7, and Version|UnitID equals UnitID.
    /// </summary>
    internal enum UUTDisplay
    {
        None = 0,
        Model = 1,
        Version = 2,
        UnitID = 3,
        Location = 4,
        Comment = 5,
        All = Model | Version | UnitID | Location | Comment
    }
}
