/*
 * A menu item that holds any object and shows that object's ToString text as its caption.
 */
using System.Windows.Forms;

namespace EVRALIX.Controls.GridView
{
	internal class ToolStripObjectItem : ToolStripMenuItem
	{
		public object Value { get; set; }

		public ToolStripObjectItem(object value) : base(value.ToString())
		{
			this.Value = value;
		}
	}
}
