/*
 * Pairs a value template with a column index; both are set once by the constructor, because the
 * setters are private.
 */
using EVRALIX.Project.Types;

namespace DesignViewer.Diagnostics
{
    public class ColumnSelector
    {
        public ValueTemplate Template { get; private set; }
        public int ColumnIndex { get; private set; }

        public ColumnSelector(ValueTemplate template, int index)
        {
            this.Template = template;
            this.ColumnIndex = index;
        }
    }
}
