namespace EVRALIX.Workbench.Reports
{
    /// <summary>
    /// One caption/value row of a report header table.
    /// </summary>
    public class ReportRecord
    {
        public ReportRecord(string caption, object value, bool displayWhenEmpty, object tag)
        {
            Caption = caption;
            Value = value;
            DisplayWhenEmpty = displayWhenEmpty;
            Tag = tag;
        }

        public string Caption { get; }
        public object Value { get; }
        /// <summary>
        /// Keeps the row when the value is null, empty or whitespace.
        /// </summary>
        public bool DisplayWhenEmpty { get; }
        public object Tag { get; }
    }
}
