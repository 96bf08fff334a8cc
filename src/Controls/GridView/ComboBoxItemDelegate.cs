/*
 * Callback signature: given a grid cell, returns a list of objects.
 */
using System.Collections.Generic;
using System.Windows.Forms;

namespace EVRALIX.Controls.GridView
{
    public delegate List<object> ComboBoxItemDelegate(DataGridViewCell editor);
}
