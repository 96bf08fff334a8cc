/*
 * Flag values; Mode0 is no bits set, and Mode3 equals Mode1 | Mode2.
 */
using System;
using EVRALIX.Projects;
using TXTextControl;
using System.Windows.Forms;
using TX = TXTextControl;

namespace EVRALIX.Reports
{
    [Flags]
    enum OperatingMode : int
    {
        Mode0 = 0x0,
        Mode1 = 0x1,
        Mode2 = 0x2,
        Mode3 = 0x3,
    }
}
