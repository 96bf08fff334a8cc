using System;
using System.Drawing;
using EVRALIX.Project.Design;
using EVRALIX.Project.Diagnostics;
using EVRALIX.Project.Tests;

namespace EVRALIX.DataConverters.RALNERELDiagSheet
{
    internal static partial class RALNERELDiagnosticSpreadsheetExport
    {
        /// <summary>
        /// Adds a sheet for one detection step: the procedure header lines and the task block in
        /// column A (one row each, merged across A to G), a blank row, then the isolation blocks.
        /// </summary>
        private static void ExportProcedureHeader(DiagnosticStep step)
        {
            WorkbenchWorksheet ws = new WorkbenchSource().PrimaryWorksheetValue.Add(Type.Missing, Type.Missing, Type.Missing, Type.Missing) as WorkbenchWorksheet;
            ISheetBase sheet = ws;
            FindDiagnosticSources(Diagnostic, out DesignComments dcomments, out DesignAttributes dtattr, out Test test);
            var lines = BuildProcedureHeaderRow(Options, Diagnostic, dcomments, dtattr, test);
            lines.AddRange(CollectProcedureTasks(step));
            int row = 1;
            foreach (string line in lines)
            {
                IWorkbookView range = sheet["A" + row, "G" + row];
                range.Apply(Type.Missing);
                FullCellSet(range, line, Color.White, 16, true, false, StyleCode.xlHAlignLeft, PositionCode.xlVAlignCenter);
                row++;
            }
            row++;
            int testnumber = 1;
            ProcessIsolation(step, ws, ref row, ref testnumber);
        }

        /// <summary>
        /// Writes text into a range. Fill colour, row height, bold, wrap and alignment have no
        /// counterpart on the Excel stand-in's range yet, so only the text is written.
        /// </summary>
        private static void FullCellSet(IWorkbookView range, string text, Color fill, int height, bool bold, bool wrap,
                                        StyleCode horizontal, PositionCode vertical)
        {
            range.Label = text;
        }

        /// <summary>Outlines one cell; the Excel stand-in's range has no borders yet, so nothing is drawn.</summary>
        private static void SetCellBorder(IWorkbookView cell)
        {
        }
    }
}
