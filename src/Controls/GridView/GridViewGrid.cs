/*
 * A tree-style grid whose columns follow the settings in GridColumns. SyncColumns links each
 * existing column to a setting by reference through the column's Tag. It removes columns with no
 * matching setting and adds a text column for each setting that has no column yet. ReloadColumns
 * clears all rows and then syncs the columns.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

using EVRALIX.Controls.GridView.ViewSettings;
using EVRALIX.Project.IDs;

namespace EVRALIX.Controls.GridView
{
	internal class GridViewGrid : TreeGridView
	{
		public List<IID> SelectedObjects { get; private set; }
		public GridContentsType ContextType { get; set; }
		public GridContextSettingCollection GridColumns { get; set; }
		public ObjectViewSettings ObjectSettings { get; set; }

		public GridViewGrid() : base()
		{
			InitializeGrid();
		}
		
		private void InitializeGrid()
		{
			this.Font = new System.Drawing.Font("Segoe UI", 9f);
			SelectedObjects = new List<IID>();
		}

		public void ReloadColumns()
		{
			this.Rows.Clear();
			SyncColumns();
		}

		public void SyncColumns()
		{
			bool doNotDelete;
			int index;
			DataGridViewColumn column;
			List<GridContextSettings> setToRemove = new List<GridContextSettings>(Math.Max(this.Columns.Count - 1, 0));
			List<GridContextSettings> setToAdd = new List<GridContextSettings>(GridColumns.Count);
			// setToAdd starts with every setting, and matched settings are taken out below, so the
			// ones left over need new columns.
			using (IEnumerator<GridContextSettings> settings = this.GridColumns.GetSettingsEnumerator())
			{
				while (settings.MoveNext())
					setToAdd.Add(settings.Current);
			}
			
			// The loop walks the columns from the end, so RemoveAt(index) never shifts a column
			// that is still to be checked.
			for (index = this.Columns.Count - 1; index >= 0; --index)
			{
				column = this.Columns[index];
				doNotDelete = false;
				for (int loop = setToAdd.Count - 1; loop >= 0; --loop)
				{
					var setting = setToAdd[loop];
					// The match is by reference, so a column tagged with setting A is kept and A
					// is not added again.
					if (column.Tag == setting)
					{
						setToRemove.Add(setting);
						doNotDelete = true;
						setToAdd.RemoveAt(loop);
						break;
					}
				}

				if (!doNotDelete)
					Columns.RemoveAt(index);
			}
			
			foreach (var item in setToAdd)
			{
				column = new DataGridViewTextBoxColumn();
				column.HeaderText = item.Name;
				column.Tag = item;
				this.Columns.Add(column);
			}
		}
	}
}
