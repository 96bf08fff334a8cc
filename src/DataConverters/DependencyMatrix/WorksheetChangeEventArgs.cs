namespace EVRALIX.DataConverters.DependencyMatrix
{
    using System;

    /// <summary>
    /// Arguements used when a worksheet is changed
    /// </summary>
    public class WorksheetChangeEventArgs : EventArgs
    {
        /// <summary>
        /// The worksheet that was changed
        /// </summary>
        public DependencyMatrixWorksheet Worksheet { get; private set; }

        /// <summary>
        /// Stores the reference as given, null included; the property can only be set here.
        /// </summary>
        public WorksheetChangeEventArgs(DependencyMatrixWorksheet worksheet)
        {
            Worksheet = worksheet;
        }
    }
}
