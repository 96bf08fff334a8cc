// Stands in for the Excel automation (COM interop) types the data converters use (RALNERELDiagSheet,
// DependencyMatrix), under the names the converter files give them; it writes real .xlsx files through ClosedXML.
using System;
using System.Collections;
using System.Collections.Generic;
using ClosedXML.Excel;

namespace EVRALIX.DataConverters
{
    /// <summary>Horizontal alignment of a cell range (Excel's xlHAlign values).</summary>
    public enum StyleCode { xlHAlignGeneral = 1, xlHAlignLeft = -4131, xlHAlignCenter = -4108, xlHAlignRight = -4152 }

    /// <summary>Vertical alignment of a cell range (Excel's xlVAlign values).</summary>
    public enum PositionCode { xlVAlignTop = -4160, xlVAlignCenter = -4108, xlVAlignBottom = -4107 }

    /// <summary>The Excel application: holds the visibility flags; no window is shown.</summary>
    public class ExcelApplication
    {
        public bool Visible { get; set; }
        public bool Interactive { get; set; }
    }

    /// <summary>A workbook held in memory until it is saved.</summary>
    public class WorkbenchSource
    {
        internal readonly XLWorkbook Book = new XLWorkbook();

        public WorkbenchSource()
        {
            PrimaryWorksheetValue = new WorkbenchSheets(this);
        }

        /// <summary>The workbook's worksheets.</summary>
        public WorkbenchSheets PrimaryWorksheetValue { get; }
    }

    /// <summary>The worksheets of a workbook.</summary>
    public class WorkbenchSheets
    {
        private readonly WorkbenchSource _book;

        internal WorkbenchSheets(WorkbenchSource book) { _book = book; }

        /// <summary>Adds a worksheet after the last one; the placement and type arguments are ignored.</summary>
        public object Add(object before, object after, object count, object type)
        {
            return new WorkbenchWorksheet(_book.Book.Worksheets.Add("Sheet" + (_book.Book.Worksheets.Count + 1)));
        }
    }

    /// <summary>A worksheet, addressed by A1 ranges.</summary>
    public interface ISheetBase
    {
        IWorkbookView this[string cell1, string cell2] { get; }
    }

    public class WorkbenchWorksheet : ISheetBase
    {
        internal readonly IXLWorksheet Sheet;

        internal WorkbenchWorksheet(IXLWorksheet sheet) { Sheet = sheet; }

        public IWorkbookView this[string cell1, string cell2] => new IWorkbookView(Sheet.Range(cell1 + ":" + cell2));
    }

    /// <summary>A cell range; enumerating it gives its cells one by one.</summary>
    public class IWorkbookView : IEnumerable
    {
        private readonly IXLRange _range;

        internal IWorkbookView(IXLRange range) { _range = range; }

        /// <summary>Writes the text into every cell of the range.</summary>
        public string Label
        {
            get => _range.FirstCell().GetString();
            set => _range.Value = value;
        }

        /// <summary>Merges the cells of the range; the argument (merge across) is ignored.</summary>
        public void Apply(object across) => _range.Merge();

        public IEnumerator GetEnumerator()
        {
            foreach (IXLCell cell in _range.Cells())
                yield return new IWorkbookView(cell.AsRange());
        }
    }
}
