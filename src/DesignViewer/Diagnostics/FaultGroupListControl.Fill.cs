using System.Windows.Forms;
using EVRALIX.Project.Maintenance;

namespace DesignViewer.Diagnostics
{
	public partial class FaultGroupListControl
	{
		/// <summary>
		/// One row per maintenance procedure (the row's Tag): name, action count, costsum, testtimesum,
		/// an empty probability, then the value of each attribute column.
		/// </summary>
		private void FillFaultGroups()
		{
			Rows.Clear();
			if (Design == null) return;
			foreach (MaintenanceProcedure procedure in Design.MaintenanceProcedures)
			{
				object[] values = new object[Columns.Count];
				values[0] = procedure.Name;
				values[1] = procedure.Actions.Count;
				values[2] = procedure.Attributes.GetValueByName("costsum");
				values[3] = procedure.Attributes.GetValueByName("testtimesum");
				foreach (ColumnSelector selector in SelectorList)
					values[selector.ColumnIndex] = procedure.Attributes.GetValueByName(selector.Template.Name);
				DataGridViewRow row = Rows[Rows.Add(values)];
				row.Tag = procedure;
			}
		}
	}
}
