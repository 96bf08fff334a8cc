/*
 * Bit flags for technician details to display. All covers only Technician, Position and ID, value
 * 7, and none of the higher flags.
 */
namespace EVRALIX.Workbench.Session
{
    using System;

    using EVRALIX.Enums;

    [Flags]
    internal enum TechnicianDisplay
    {
        None = 0,
        Technician = 1,
        Position = 2,
        ID = 4,
        MODEL = 8,
        DESCRIPTION = 16,
        SERIAL_NUMBER = 32,
        REPORT_INFORMATION = 64,
        TOP_BOTTOM_ONLY = 128,
        All = Technician | Position | ID,
    }
}
