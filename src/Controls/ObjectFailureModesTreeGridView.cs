using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using EVRALIX.Project;
using EVRALIX.Project.Design;
using EVRALIX.Project.IDs;

namespace EVRALIX.Controls
{
    /// <summary>The failure modes of an object with their relative failure probability; under each, the functions it fails.</summary>
    public class ObjectFailureModesTreeGridView : TreeGridView
    {
        private SortedIIDList<FailureMode> failureModes;
        private readonly TreeGridColumn failureModeColumn = new TreeGridColumn();
        private readonly DataGridViewTextBoxColumn probabilityColumn = new DataGridViewTextBoxColumn();

        public ObjectFailureModesTreeGridView()
        {
            failureModeColumn.Name = "FailureMode";
            failureModeColumn.HeaderText = "Failure Mode";
            failureModeColumn.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            failureModeColumn.FillWeight = 40F;
            probabilityColumn.Name = "FailureProb";
            probabilityColumn.HeaderText = "Relative Failure Probability";
            probabilityColumn.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            probabilityColumn.DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleRight;
            Columns.AddRange(new DataGridViewColumn[] { failureModeColumn, probabilityColumn });
            AllowUserToAddRows = false;
            ReadOnly = true;
            RowHeadersVisible = false;
            SelectionMode = DataGridViewSelectionMode.FullRowSelect;
        }

        /// <summary>The object the failure modes belong to.</summary>
        public object RootObject { get; set; }

        /// <summary>Setting the list rebuilds the rows; null leaves the grid empty.</summary>
        public SortedIIDList<FailureMode> FailureModes
        {
            get { return failureModes; }
            set
            {
                failureModes = value;
                Nodes.Clear();
                if (failureModes == null) return;
                foreach (FailureMode fm in failureModes)
                {
                    TreeGridNode node = Nodes.Add(fm, FormatProbability(fm.RelativeFailProb));
                    if (fm.Function_IDs == null || ProjectData.project == null) continue;
                    foreach (int id in fm.Function_IDs)
                    {
                        Function function = ProjectData.project.Functions[id];
                        if (function != null) node.Nodes.Add(function, FormatProbability(function.RelativeFailProb));
                    }
                }
            }
        }

        private static string FormatProbability(double p)
        {
            return p.ToString("F7", CultureInfo.CurrentCulture);
        }
    }
}
