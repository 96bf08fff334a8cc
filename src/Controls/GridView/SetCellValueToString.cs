/*
 * Callback signature taking a grid cell and a string, returning nothing.
 */
using System.Windows.Forms;

namespace EVRALIX.Controls.GridView
{
    public delegate void SetCellValueToString(DataGridViewCell row,
        string initialValue);
}
