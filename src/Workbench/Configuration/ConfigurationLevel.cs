using System;
using EVRALIX.Enums;

namespace EVRALIX.Workbench.Configuration
{
    /// <summary>
    /// Marked as flags, but Level3 equals Level1 | Level2, and Undefined is zero.
    /// </summary>
    [Flags]
    enum ConfigurationLevel : int
    {
        Undefined = 0,
        Level1 = 1,
        Level2 = 2,
        Level3 = 3
    }
}
