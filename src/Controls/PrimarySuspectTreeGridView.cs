using System.Windows.Forms;
using DesignViewer;
using EVRALIX.Project.Design.Suspects;

namespace EVRALIX.Controls
{
    /// <summary>The suspect tree of the diagnostic view: the session's suspects, for the viewer's controller.</summary>
    internal class PrimarySuspectTreeGridView : SuspectTreeGridView
    {
        public DesignViewerController Controller { get; set; }

        /// <summary>Fits the columns that are not fill columns to their contents again, after the panel was resized.</summary>
        public void ResetColumnAutoSize()
        {
            foreach (DataGridViewColumn column in Columns)
            {
                if (column.AutoSizeMode != DataGridViewAutoSizeColumnMode.Fill) AutoResizeColumn(column.Index, DataGridViewAutoSizeColumnMode.AllCells);
            }
        }
    }
}
