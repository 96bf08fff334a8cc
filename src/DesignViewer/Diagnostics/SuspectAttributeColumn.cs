/*
 * Defines a sortable text column for the suspect grid that fills the available width and records
 * which attribute it shows, taking its name, header and default cell style from the caller.
 */
using System.Windows.Forms;

namespace DesignViewer.Diagnostics
{
    /// <summary>
    /// Text column of the suspect grid that is bound to a named attribute.
    /// </summary>
    public class SuspectAttributeColumn : DataGridViewTextBoxColumn
    {
        /// <summary>
        /// Set only by the constructor, since the setter is private.
        /// </summary>
        public string AttributeName { get; private set; }

        public SuspectAttributeColumn(
                        string attributeName, 
                        string headerText, 
                        string columnName,
                        DataGridViewContentAlignment alignment, 
                        string numericFormat, 
                        DataGridViewCellStyle cellStyle)
        {
            this.AttributeName = attributeName;
            // Automatic sort mode lets a header click sort the column with no extra handling.
            SortMode = DataGridViewColumnSortMode.Automatic;
            AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            Name = columnName;
            HeaderText = headerText;
            DefaultCellStyle = cellStyle;
        }
    }
}
