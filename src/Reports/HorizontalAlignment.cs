/*
 * Int alignment codes; inside EVRALIX.Reports this name hides
 * System.Windows.Forms.HorizontalAlignment.
 */
using EVRALIX.Projects;
using TXTextControl;
using System.Windows.Forms;
using TX = TXTextControl;

namespace EVRALIX.Reports
{
    enum HorizontalAlignment : int
    {
        Center = 3,
        Justify = 4,
        Left = 1,
        Right = 2,
        Default = 5,
        Far = 6,
    }
}
