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
        MODEL = 8,
        DESCRIPTION = 16,
        SERIAL_NUMBER = 32,
        REPORT_INFORMATION = 64,
        TOP_BOTTOM_ONLY = 128,
        ADDITIONAL_FIELDS = 256,
        LOCAL_IP_INFO = 512,
        All = Model | Version | UnitID | Location | Comment
    }
}
