/*
 * Prepares a tree grid by clearing its nodes and columns before walking a project's items, and
 * builds its columns from an array of header texts, with a tree column first and text columns
 * after it.
 */
using System.Windows.Forms;
using EVRALIX.Project;
using EVRALIX.Project.Design;
using Telerik.WinControls.UI;

namespace EVRALIX.Controls.GridView
{
    internal static class GridFactory
    {
        public static void FillTreeFromItems(TreeGridView grid, ProjectData project)
        {
            TreeGridNodeCollection nodes = grid.Nodes;
            nodes.Clear();
            grid.Columns.Clear();

            foreach (Item item in project.Items)
            {
                // Runs once per item, letting the form process pending messages while the loop
                // walks the project.
                Application.DoEvents();
            }
        }

        private static void AddColumns(TreeGridView grid, string[] columns)
        {
            TreeGridColumn treeColumn = new TreeGridColumn();
            {
                treeColumn.AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCellsExceptHeader;
                // The columns array must hold at least one header, because an empty array throws
                // here before any column is added.
                treeColumn.HeaderText = columns[0];
            }
            grid.Columns.Add(treeColumn);

            // Starting at 1 skips the header the tree column already used, so three names give one
            // tree column and two text columns.
            for (int i = 1; i < columns.Length; i++)
            {
                var column = new DataGridViewTextBoxColumn();

                column.AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCellsExceptHeader;
                column.HeaderText = columns[i];
                grid.Columns.Add(column);
            }
        }
    }
}
