namespace EVRALIX.Workbench.Session
{
    using System;

    using EVRALIX.Enums;

    /// <summary>
    /// These values are distinct bits, also apart from the flags below, so OR gives distinct
    /// results: All is 1|2|4|1024|2048, and each combination can be told apart.
    /// </summary>
    internal enum UUTDisplay
    {
        None = 0,
        Model = 1,
        Version = 2,
        UnitID = 4,
        Location = 1024,
        Comment = 2048,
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
