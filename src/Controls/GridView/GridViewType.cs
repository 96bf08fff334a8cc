/*
 * Three-value kind numbered in order: TEXT 0, Second 1, Third 2.
 */
using System.Windows.Forms;

namespace EVRALIX.Controls.GridView
{
    public enum GridViewType
    {
        TEXT,
        Second,
        Third,
    }
}
