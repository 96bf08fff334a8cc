/*
 * Builds a session report in an off-screen TX Text Control document, then shows it in a viewer,
 * saves it to a file, or writes it to a caller's stream. GenerateReport fixes the section order:
 * title, header tables, status text, test results, suspect tree, and, when a database is in use,
 * repairs and resolution tables. Each section writes at the control's current selection, and most
 * end with RestoreSelection, so each section continues from where the previous one left the
 * cursor. Tables grow one row at a time by placing the selection in a row and inserting after it.
 * The static rowColor carries the alternating row shading between the helpers that add rows.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Text;
using EVRALIX.Common;
using EVRALIX.Draw;
using EVRALIX.Project;
using EVRALIX.Project.Design;
using EVRALIX.Project.Design.Suspects;
using EVRALIX.Project.Diagnostics;
using EVRALIX.Project.Tests;
using EVRALIX.Project.Tests.Results;
using EVRALIX.Reports;
using EVRALIX.Utility;
using EVRALIX.Workbench.Reports;
using TXTextControl;
using HorizontalAlignment = TXTextControl.HorizontalAlignment;
using TableCell = TXTextControl.TableCell;
using TableColumn = EVRALIX.Workbench.Session.Report.Columns.TableColumn;
using ReportFormat = EVRALIX.Workbench.Reports.ReportFormat;

namespace EVRALIX.Workbench.Session.Report
{
    /// <summary>
    /// Summary description for WorkbenchSessionReport.
    /// </summary>
    internal static class WorkbenchSessionReportVersion1
    {
        /// <summary>
        /// Shared shading state for the table builders. Each builder resets it to color2, and each
        /// toggle flips it between color1 and color2, so the first shaded row of a table gets
        /// color1. Because the field is static, one alternation runs through every helper that adds
        /// rows to the same table, such as GenerateSequenceForProcedure and
        /// GetNewIsolationSequenceRow.
        /// </summary>
        private static Color rowColor = CommonConstants.EmptyCell;
        private static Color color1 = CommonConstants.EmptyCell;
        private static Color color2 = CommonConstants.WhiteCell;

        #region Generation of a multiple report

        /// <summary>
        /// Generates all the reports defined for each program.
        /// </summary>
        /// <param name="diagnostic">The diagnostic object.</param>
        /// <param name="session">The session instance concerned.</param>
        /// <param name="databaseDetails">Database details.</param>
        /// <param name="style">The visual style of the report viewer.</param>
        public static void GenerateReports(WorkbenchDiagnostic diagnostic, WorkbenchSession session,
            SessionDatabaseDetails databaseDetails, VisualStyle style)
        {
            // Only reports of the session type are considered; if none are defined, no document is
            // generated.
            var reports = diagnostic.Reports.ReportsByType(ReportType.SessionReport);

            if (reports.Count <= 0)
            {
                return;
            }

            var defaultFound = false;

            foreach (var item in reports)
            {
                // Each entry is cast to SessionReportOptions, so every session-type report in the
                // list has to be of that class.
                var report = (SessionReportOptions)item;
                if (!report.IsDefault)
                    continue;
                // Every report flagged as default is generated, each with the same database
                // details and no output stream, so each one is viewed or saved according to its
                // own options. For example, three reports with two defaults produce two documents.
                defaultFound = true;
                report.DatabaseOptions.DatabaseDetails = databaseDetails;
                GenerateReport(diagnostic, session, style, report, null);
            }

            if (defaultFound)
            {
                return;
            }

            // When no report is flagged as default, the first session report in the list is
            // generated instead.
            var reportOptions = (SessionReportOptions)reports[0];
            reportOptions.DatabaseOptions.DatabaseDetails = databaseDetails;
            GenerateReport(diagnostic, session, style, reportOptions);
        }

        #endregion

        #region generation of single report

        /// <summary>
        /// Builds one report for the given options. When outputStream is null, the document is
        /// saved to ReportDocumentLocation if saving is enabled. Otherwise it is written to the
        /// stream in the chosen format.
        /// </summary>
        public static void GenerateReport(WorkbenchDiagnostic diagnostic,
            WorkbenchSession session, VisualStyle style, SessionReportOptions options, Stream outputStream = null)
        {
            var project = diagnostic.Design;

            //Get the last diagnosis
            var currentMainDiagnosis = session.CurrentMainDiagnosis;
            // Results and suspects are read from the options, not the session, so the caller has
            // to fill options.Results and options.DatabaseOptions.SuspectedFailures first. Null
            // results produce no results table, and a null suspect set produces the not-found text
            // in the suspect section.
            var testResults = options.Results;
            var suspects = options.DatabaseOptions.SuspectedFailures;

            //Create a new text control - its name will be the report description
            var control = new TextControl();
            // CreateControl creates the control without placing it on a form, so the whole
            // document is built off screen.
            control.CreateControl();
            control.PageMargins.Top = CommonConstants.TopBottomMargin;
            control.PageMargins.Bottom = CommonConstants.TopBottomMargin;
            control.Tables.GridLines = false;

            // The usable text width is the page width minus the left and right margins, divided by
            // 100. Every column width below is derived from this value and then passed through
            // ToTwips, so it must use the same unit as the TableColumn constants.
            var textWidth = (control.PageSize.Width - control.PageMargins.Left -
                             control.PageMargins.Right) / 100.0;

            var name = string.Format(Translator.GetResourceString(StringConstants.SessionResultWithDot), options.Name);
            TextControlExtensions.WriteTextField(control, name, true, TabHeader.FontSizes.Large,
                HorizontalAlignment.Center, TabHeader.Fonts.Regular, Colors.Black);
            TextControlExtensions.WriteTextField(control,
                Translator.GetResourceString(StringConstants.SessionReportSubtitle), false,
                TabHeader.FontSizes.Normal, HorizontalAlignment.Left, TabHeader.Fonts.Regular, Colors.Black);
            TextControlExtensions.RestoreSelection(control);

            GenerateHeader(control, options, session);

            var fullyIsolated = session.IsFullyIsolated;
            // failureFound is true when the suspect set exists and holds at least one failure
            // mode, function or repair item. Together with fullyIsolated it picks the wording in
            // both the status block and the suspect list, so both sections describe the same case.
            var failureFound = suspects != null && (suspects.SuspectedFailureModes.Count > 0 ||
                                                    suspects.SuspectedFunctions.Count > 0 ||
                                                    suspects.RepairItems.Count > 0);

            GenerateStatus(control, options, session, fullyIsolated, failureFound);

            // DisplayUseful traces only the tests on the isolation path, and DisplayAll lists
            // every passed or failed result. DisplayNone, like any value not listed here, writes
            // no results section.
            switch (options.GeneralOptions.DisplayTestResults)
            {
                case SessionReportTestResults.DisplayUseful:
                    GenerateUseTestResults(control, options, diagnostic, project,
                        currentMainDiagnosis, testResults, textWidth);
                    break;
                case SessionReportTestResults.DisplayAll:
                    GenerateAllTestResults(control, options, testResults, textWidth);
                    break;
                case SessionReportTestResults.DisplayNone:
                    break;
            }

            //Generate the suspect list
            GenerateSuspectList(control, options, project, options.DatabaseOptions.SuspectedFailures,
                failureFound, fullyIsolated, textWidth);

            // The repairs and session-resolution sections need both database use and a non-empty
            // ticket number, while the resolution history needs only database use. Session
            // resolutions are shown with their entry date; history resolutions are shown with
            // counts.
            if (options.DatabaseOptions.DatabaseDetails.UseDatabase)
            {
                if (!string.IsNullOrEmpty(options.DatabaseOptions.DatabaseDetails.TicketNumber))
                {
                    GenerateRepairsList(control, options, options.DatabaseOptions.DatabaseDetails.Repairs,
                        textWidth);
                    GenerateSessionResolutions(control,
                        Translator.GetResourceString(StringConstants.SessionResolution),
                        options, options.DatabaseOptions.DatabaseDetails.SessionResolutions, textWidth, true);
                }

                GenerateHistoryResolutions(control,
                    Translator.GetResourceString(StringConstants.HistoryResolutions),
                    options, options.DatabaseOptions.DatabaseDetails.HistoryResolutions, textWidth);
            }

            control.Enabled = true;

            // If we need to view the report, then launch the report viewer
            if (options.ViewReport)
            {
                // The viewer opens modally, so the save below runs only after the user closes it.
                // The viewer title is formatted with the current time.
                var viewerTitle = string.Format(Translator.GetResourceString(StringConstants.ReportViewerTitle),
                    DateTime.Now);
                var viewer = new ReportViewer(style, viewerTitle);
                var fileName = Path.GetFileName(diagnostic.Filename);
                viewer.LoadDocument(control, fileName, false);
                viewer.ShowDialog();
            }

            //if we want to save the report, do it now
            try
            {
                // The save runs only when SaveReportDocument is set. Any exception thrown while
                // deleting, saving, encoding or writing is displayed through ErrorUtilities and
                // not rethrown, so the caller gets no signal that the save failed.
                if (options.SaveReportDocument)
                {
                    var saveSettings = new SaveSettings();
                    saveSettings.DocumentTitle = string.Format(Translator.GetResourceString(StringConstants.BenchDotSedt),
                        DateTime.Now);

                    // With no stream, any existing file at ReportDocumentLocation is deleted and
                    // then rewritten in the chosen format. A format outside the four cases writes
                    // nothing after the delete.
                    if (outputStream == null)
                    {
                        var reportFilename = options.ReportDocumentLocation;

                        if (File.Exists(reportFilename))
                        {
                            File.Delete(reportFilename);
                        }

                        switch (options.ReportFormat)
                        {
                            case ReportFormat.PDF:
                                control.Save(reportFilename, StreamType.AdobePDF, saveSettings);
                                break;
                            case ReportFormat.MSWord:
                                control.Save(reportFilename, StreamType.WordprocessingML, saveSettings);
                                break;
                            case ReportFormat.RTF:
                                control.Save(reportFilename, StreamType.RichTextFormat, saveSettings);
                                break;
                            case ReportFormat.Html:
                                control.Save(reportFilename, StreamType.HTMLFormat, saveSettings);
                                break;
                        }
                    }
                    else
                    {
                        // With a stream, PDF and Word are produced as byte arrays, while RTF and
                        // HTML are produced as strings that are encoded to UTF-8 before writing.
                        // The stream is only written to, so flushing and closing it stay with the
                        // caller.
                        byte[] buffer = null;
                        string stringBuffer = null;

                        switch (options.ReportFormat)
                        {
                            case ReportFormat.PDF:
                                control.Save(out buffer, BinaryStreamType.AdobePDF);
                                break;
                            case ReportFormat.MSWord:
                                control.Save(out buffer, BinaryStreamType.WordprocessingML);
                                break;
                            case ReportFormat.RTF:
                                control.Save(out stringBuffer, StringStreamType.RichTextFormat);
                                break;
                            case ReportFormat.Html:
                                control.Save(out stringBuffer, StringStreamType.HTMLFormat);
                                break;
                        }

                        if (stringBuffer != null)
                        {
                            buffer = Encoding.UTF8.GetBytes(stringBuffer);
                        }

                        if (buffer != null)
                        {
                            outputStream.Write(buffer, 0, buffer.Length);
                        }
                    }
                }
            }
            catch (Exception er)
            {
                var error = ErrorUtilities.HandleGeneralException(er);
                error.Display();
            }

            TextControlExtensions.RestoreSelection(control);
        }

        /// <summary>
        /// For a history diagnosis read from the database that has a suspect set, three records are
        /// returned. They are the data-source title, the ticket name and number, and a repair-entry
        /// line built from the repair item count and the end date formatted by GetDateRangeText. In
        /// every other case only the data-source title record is returned. The last argument of
        /// every record is null.
        /// </summary>
        private static ReportRecord[] GetSourceRecords(SessionReportOptions options)
        {
            ReportRecord[] fixedStrings;

            var databaseOptions = options.DatabaseOptions.DatabaseDetails;
            if (databaseOptions.UseDatabase && databaseOptions.IsHistoryDiagnosis &&
                options.DatabaseOptions.SuspectedFailures != null)
            {
                var currentDate = string.Format(GetDateRangeText(), databaseOptions.EndDate);
                var entryCount = string.Format(Translator.GetResourceString(StringConstants.RepairsEnteredBy),
                    options.DatabaseOptions.SuspectedFailures.RepairItems.Count, currentDate);
                fixedStrings = new[]
                {
                    new ReportRecord(Translator.GetResourceString(StringConstants.TitleDR),
                        Translator.GetResourceString(StringConstants.DASHDataSource), true, null),
                    new ReportRecord(databaseOptions.TicketName, databaseOptions.TicketNumber, true, null),
                    new ReportRecord(Translator.GetResourceString(StringConstants.RepairEntryComments), entryCount,
                        true, null)
                };
            }
            else
            {
                fixedStrings = new[]
                {
                    new ReportRecord(Translator.GetResourceString(StringConstants.TitleDR), Translator.GetResourceString(StringConstants.WorkbenchDataSource),
                        true, null)
                };
            }

            return (fixedStrings);
        }

        /// <summary>
        /// Joins five pieces into one string: resource strings around the current culture's short
        /// date pattern and long time pattern. Callers use the result as a composite format string
        /// with a date as its argument, so the date and time appear in the user's culture format.
        /// </summary>
        public static string GetDateRangeText()
        {
            var culture = CultureInfo.CurrentCulture;
            var stringParam = new[]
            {
                Translator.GetResourceString(StringConstants.DateFormatStart),
                culture.DateTimeFormat.ShortDatePattern,
                Translator.GetResourceString(StringConstants.DateTimeDot),
                culture.DateTimeFormat.LongTimePattern,
                Translator.GetResourceString(StringConstants.HTMLSpace)
            };
            return (string.Concat(stringParam));
        }

        private static void GenerateHeader(TextControl textControl, SessionReportOptions options, WorkbenchSession session)
        {
            var sourceRecords = GetSourceRecords(options);

            // GenerateHeaders runs on every call, before either branch. Its records are written
            // last in both layouts, and only when there are any.
            var repeatProcedureNames = options.Headers.GenerateHeaders(session.CollectedTestResults);

            // In combined mode a single table holds the UUT records, then the technician records,
            // then the header records. The three loops share indx. For example, 2 UUT, 1
            // technician and 3 header records give a 6-slot array filled at indices 0–1, 2 and
            // 3–5. This branch writes neither the source records nor anything that depends on
            // DisplayUUT or DisplayOperator.
            if (options.GeneralOptions.CombineSections)
            {
                var uutRecords = session.UUT.UUTRecords(options, session.CollectedTestResults);
                var operatorRecords = session.Technician.TechnicianRecords(options, session.CollectedTestResults);
                var records = new ReportRecord[uutRecords.Length + operatorRecords.Length +
                                               repeatProcedureNames.Length];

                var indx = 0;

                for (; indx < uutRecords.Length; indx++)
                {
                    records[indx] = uutRecords[indx];
                }

                for (; indx < uutRecords.Length + operatorRecords.Length; indx++)
                {
                    records[indx] = operatorRecords[indx - uutRecords.Length];
                }

                for (; indx < records.Length; indx++)
                {
                    records[indx] = repeatProcedureNames[indx - uutRecords.Length - operatorRecords.Length];
                }

                // An empty combined array writes nothing, not even the technician heading that
                // would follow the table.
                if (records.Length == 0)
                {
                    return;
                }

                TextControlExtensions.FillReportTable(textControl, records, CommonConstants.HalfWidth);
                TextControlExtensions.RestoreSelection(textControl);
                TextControlExtensions.WriteTextField(textControl, Translator.GetResourceString(StringConstants.TechnicianHeader),
                    false, TabHeader.FontSizes.Medium, HorizontalAlignment.Left, TabHeader.Fonts.Regular, Colors.Black);
                TextControlExtensions.RestoreSelection(textControl);

                return;
            }

            // In separate mode the source table always comes first, followed by the UUT heading.
            // The UUT table with the technician heading, and then the technician table, each
            // depend on their own display option.
            TextControlExtensions.FillReportTable(textControl, sourceRecords, CommonConstants.HalfWidth);

            TextControlExtensions.RestoreSelection(textControl);
            TextControlExtensions.WriteTextField(textControl, Translator.GetResourceString(StringConstants.UUT),
                false, TabHeader.FontSizes.Medium, HorizontalAlignment.Left, TabHeader.Fonts.Regular, Colors.Black);
            TextControlExtensions.RestoreSelection(textControl);

            if (options.GeneralOptions.DisplayUUT)
            {
                TextControlExtensions.FillReportTable(textControl,
                    session.UUT.UUTRecords(options, session.CollectedTestResults), CommonConstants.HalfWidth);
                TextControlExtensions.RestoreSelection(textControl);
                TextControlExtensions.WriteTextField(textControl, Translator.GetResourceString(StringConstants.TechnicianHeader),
                    false, TabHeader.FontSizes.Medium, HorizontalAlignment.Left, TabHeader.Fonts.Regular, Colors.Black);
                TextControlExtensions.RestoreSelection(textControl);
            }

            if (options.GeneralOptions.DisplayOperator)
            {
                TextControlExtensions.FillReportTable(textControl,
                    session.Technician.TechnicianRecords(options, session.CollectedTestResults),
                     CommonConstants.HalfWidth);
                TextControlExtensions.RestoreSelection(textControl);
            }

            if (repeatProcedureNames.Length == 0)
            {
                return;
            }

            TextControlExtensions.FillReportTable(textControl, repeatProcedureNames, CommonConstants.HalfWidth);
            TextControlExtensions.RestoreSelection(textControl);
        }

        /// <summary>
        /// The first block names the procedure kind, dynamic or not, with a date. For a history
        /// diagnosis from the database it uses the not-isolated wording and the database end date.
        /// Otherwise it uses the retest wording and the session start time. The date line is
        /// GetDateRangeText followed by the Started resource, formatted with that date.
        /// </summary>
        private static void GenerateStatus(TextControl textControl, SessionReportOptions options,
            WorkbenchSession session, bool fullyIsolated, bool failuresDetected)
        {
            var usesDatabase = options.DatabaseOptions.DatabaseDetails.UseDatabase;

            if (usesDatabase && options.DatabaseOptions.DatabaseDetails.IsHistoryDiagnosis)
            {
                var value = string.Format(GetDateRangeText() + Translator.GetResourceString(StringConstants.Started),
                    options.DatabaseOptions.DatabaseDetails.EndDate);

                TextControlExtensions.WriteTextField(textControl, Translator.GetResourceString(session.Design.IsDynamicProcedure
                        ? StringConstants.DynamicProcedureNotIsolated
                        : StringConstants.ProcedureNotIsolated), true, TabHeader.FontSizes.Normal,
                    HorizontalAlignment.Left, TabHeader.Fonts.Regular, Colors.Black);
                TextControlExtensions.WriteTextField(textControl, value, false, TabHeader.FontSizes.Normal,
                    HorizontalAlignment.Left, TabHeader.Fonts.Regular, Colors.Black);
            }
            else
            {
                if (session.Design.IsDynamicProcedure)
                {
                    TextControlExtensions.WriteTextField(textControl,
                        Translator.GetResourceString(StringConstants.DynamicProcedureRetestResult), true,
                        TabHeader.FontSizes.Normal, HorizontalAlignment.Left, TabHeader.Fonts.Regular, Colors.Black);
                }
                else
                {
                    TextControlExtensions.WriteTextField(textControl,
                        Translator.GetResourceString(StringConstants.ProcedureRetestResult), true,
                        TabHeader.FontSizes.Normal, HorizontalAlignment.Left, TabHeader.Fonts.Regular, Colors.Black);
                }

                TextControlExtensions.WriteTextField(textControl,
                    string.Format(GetDateRangeText() + Translator.GetResourceString(StringConstants.Started),
                        session.SessionStarted), false, TabHeader.FontSizes.Normal, HorizontalAlignment.Left,
                    TabHeader.Fonts.Regular, Colors.Black);
            }

            // The optional status block picks one of four messages from fullyIsolated and
            // failuresDetected. For example, a session that is not fully isolated but has suspects
            // gets the incomplete-with-failure text. The Started resource is then written on its
            // own line.
            if (options.GeneralOptions.DisplaySessionStatus)
            {
                TextControlExtensions.WriteTextField(textControl, Translator.GetResourceString(StringConstants.SessionStatus),
                    true, TabHeader.FontSizes.Normal, HorizontalAlignment.Left, TabHeader.Fonts.Regular, Colors.Black);

                if (fullyIsolated)
                {
                    if (failuresDetected)
                    {
                        TextControlExtensions.WriteTextField(textControl,
                            Translator.GetResourceString(StringConstants.IsolationStatusFailureDetected), false,
                            TabHeader.FontSizes.Normal, HorizontalAlignment.Left, TabHeader.Fonts.Regular, Colors.Black);
                    }
                    else
                    {
                        TextControlExtensions.WriteTextField(textControl,
                            Translator.GetResourceString(StringConstants.IsolationStatusNoFailures), false,
                            TabHeader.FontSizes.Normal, HorizontalAlignment.Left, TabHeader.Fonts.Regular, Colors.Black);
                    }
                }
                else
                {
                    if (failuresDetected)
                    {
                        TextControlExtensions.WriteTextField(textControl,
                            Translator.GetResourceString(StringConstants.IsolationStatusIncompleteFailureDetected), false,
                            TabHeader.FontSizes.Normal, HorizontalAlignment.Left, TabHeader.Fonts.Regular, Colors.Black);
                    }
                    else
                    {
                        TextControlExtensions.WriteTextField(textControl,
                            Translator.GetResourceString(StringConstants.IsolationStatusIncomplete), false,
                            TabHeader.FontSizes.Normal, HorizontalAlignment.Left, TabHeader.Fonts.Regular, Colors.Black);
                    }
                }

                TextControlExtensions.WriteTextField(textControl, Translator.GetResourceString(StringConstants.Started),
                    false, TabHeader.FontSizes.Normal, HorizontalAlignment.Left, TabHeader.Fonts.Regular, Colors.Black);
            }
        }

        #region Test results
        /// <summary>
        /// Adds a one-row results table with three fixed columns, plus one each when DisplaySource
        /// and DisplayResultValues are set. It writes the header row, resets rowColor and returns
        /// the table. Columns run: name, start time, result source (optional), saved result, result
        /// value (optional). GetNewIsolationSequenceRow fills cells in this same order using the
        /// same two flags, so the two methods must change together.
        /// </summary>
        private static TXTextControl.Table SetupResultTable(TextControl textControl, SessionReportOptions options,
            double textWidth)
        {
            var expectedValue = options.GeneralOptions.DisplaySource;
            var resultValue = options.GeneralOptions.DisplayResultValues;
            var columns = 3;

            if (expectedValue)
            {
                columns ++;
            }

            if (resultValue)
            {
                columns ++;
            }

            textControl.Tables.Add(1, columns);

            TXTextControl.Table table = null;

            // The new table is found by enumerating all tables and keeping the last one yielded,
            // which relies on the table just added being enumerated last.
            foreach (TXTextControl.Table currentTable in textControl.Tables)
            {
                table = currentTable;
            }

            var column = 1;
            // The first column takes the width that remains. With both options on, it gets
            // textWidth minus TestNumberColumn, ResultColumn, TestResultByColumn and a second
            // ResultColumn, so the five widths add up to textWidth. With both options off, it gets
            // textWidth minus TestNumberColumn and ResultColumn.
            var optionalWidth = (expectedValue ? TableColumn.TestResultByColumn : 0f) +
                                (resultValue ? TableColumn.ResultColumn : 0f);

            table.Columns.GetItem(column++).Width = TextControlExtensions.ToTwips(
                (float) (textWidth - (TableColumn.TestNumberColumn + TableColumn.ResultColumn) - optionalWidth));
            table.Columns.GetItem(column++).Width = TextControlExtensions.ToTwips(TableColumn.TestNumberColumn);

            if (expectedValue)
            {
                table.Columns.GetItem(column++).Width = TextControlExtensions.ToTwips(TableColumn.TestResultByColumn);
            }

            table.Columns.GetItem(column++).Width = TextControlExtensions.ToTwips(TableColumn.ResultColumn);

            if (resultValue)
            {
                table.Columns.GetItem(column++).Width = TextControlExtensions.ToTwips(TableColumn.ResultColumn);
            }

            column = 1;
            TextControlExtensions.WriteCellText(table.Cells.GetItem(1, column++),
                Translator.GetResourceString(StringConstants.TestName), textControl, HorizontalAlignment.Center, true,
                VerticalAlignment.Top);
            TextControlExtensions.WriteCellText(table.Cells.GetItem(1, column++),
                Translator.GetResourceString(StringConstants.StartDateTime), textControl, HorizontalAlignment.Center, true,
                VerticalAlignment.Top);

            if (expectedValue)
            {
                TextControlExtensions.WriteCellText(table.Cells.GetItem(1, column++),
                    Translator.GetResourceString(StringConstants.ResultBy), textControl, HorizontalAlignment.Center, true,
                    VerticalAlignment.Top);
            }

            TextControlExtensions.WriteCellText(table.Cells.GetItem(1, column++),
                Translator.GetResourceString(StringConstants.SavedResult), textControl, HorizontalAlignment.Center, true,
                VerticalAlignment.Top);

            if (resultValue)
            {
                TextControlExtensions.WriteCellText(table.Cells.GetItem(1, column++),
                    Translator.GetResourceString(StringConstants.ResultValue), textControl, HorizontalAlignment.Center, true,
                    VerticalAlignment.Top);
            }

            // Resetting to color2 makes the first data row, toggled in GetNewIsolationSequenceRow,
            // take color1. The header row itself is left unshaded.
            rowColor = color2;

            return (table);
        }

        private static void SetTableColumnSize(this TXTextControl.Table table, float columnWidth, ref int column)
        {
        }

        /// <summary>
        /// Lists every collected result that passed or failed, in the order CollectedTests returns
        /// them; results in any other state are skipped. If results is null, the heading and
        /// subtitle are written without a table.
        /// </summary>
        private static void GenerateAllTestResults(TextControl textControl, SessionReportOptions options,
            TestResults results, double textWidth)
        {
            var display = options.GeneralOptions.DisplayTestResults;

            // This check repeats the caller's switch, so calling the method with DisplayNone
            // writes nothing except a RestoreSelection.
            if (display == SessionReportTestResults.DisplayUseful || display == SessionReportTestResults.DisplayAll)
            {
                TextControlExtensions.WriteTextField(textControl, Translator.GetResourceString(StringConstants.TestResultsHeader),
                    true, TabHeader.FontSizes.Medium, HorizontalAlignment.Left, TabHeader.Fonts.Regular, Colors.Black);
                TextControlExtensions.WriteTextField(textControl, Translator.GetResourceString(StringConstants.AllTestResults),
                    false, TabHeader.FontSizes.Normal, HorizontalAlignment.Left, TabHeader.Fonts.Regular, Colors.Black);
                TextControlExtensions.RestoreSelection(textControl);

                if (results != null)
                {
                    var table = SetupResultTable(textControl, options, textWidth);

                    // row starts at 1, the header row. GetNewIsolationSequenceRow advances it
                    // before inserting and writing each data row.
                    var row = 1;

                    foreach (var result in results.CollectedTests())
                    {
                        if ((result.Result == Result.Fail) || (result.Result == Result.Pass))
                        {
                            GetNewIsolationSequenceRow(textControl, table, result.TestName,
                                ResultByExtensions.GetDisplayValue(result.ResultBy), result,
                                options.GeneralOptions.DisplaySource, options.GeneralOptions.DisplayResultValues,
                                ref row);
                        }
                    }
                }
            }

            TextControlExtensions.RestoreSelection(textControl);
        }

        /// <summary>
        /// For a dynamic procedure, rows follow DynamicTroubleshootingSequence, skipping steps that
        /// have no test in the design or no recorded result. Otherwise the isolation path is traced
        /// from the main diagnosis through GenerateSequenceForProcedure. When the procedure is
        /// split into independent procedures, this is done once per independent diagnosis.
        /// </summary>
        private static void GenerateUseTestResults(TextControl textControl, SessionReportOptions options,
            WorkbenchDiagnostic diagnostic, ProjectData design, DiagnosticProcedureDiagnosis diagnosis,
            TestResults results, double textWidth)
        {
            var display = options.GeneralOptions.DisplayTestResults;

            if (display == SessionReportTestResults.DisplayUseful || display == SessionReportTestResults.DisplayAll)
            {
                TextControlExtensions.WriteTextField(textControl, Translator.GetResourceString(StringConstants.TestResultsHeader),
                    true, TabHeader.FontSizes.Medium, HorizontalAlignment.Left, TabHeader.Fonts.Regular, Colors.Black);
                TextControlExtensions.WriteTextField(textControl, Translator.GetResourceString(StringConstants.UsefulTestResults),
                    false, TabHeader.FontSizes.Normal, HorizontalAlignment.Left, TabHeader.Fonts.Regular, Colors.Black);
                TextControlExtensions.RestoreSelection(textControl);

                if (results != null)
                {
                    var table = SetupResultTable(textControl, options, textWidth);

                    var row = 1;

                    var resultValues = options.GeneralOptions.DisplayResultValues;
                    var resultSource = options.GeneralOptions.DisplaySource;

                    if (design.IsDynamicProcedure)
                    {
                        foreach (var sequenceStep in diagnosis.DynamicTroubleshootingSequence)
                        {
                            var test = design.Tests.FindTestByStep(sequenceStep);

                            if (test == null)
                                continue;

                            var result = results.GetTestResult(sequenceStep);

                            if (result == null)
                                continue;

                            GetNewIsolationSequenceRow(textControl, table, test.Name,
                                ResultByExtensions.GetDisplayValue(result.ResultBy), result, resultSource,
                                resultValues, ref row);
                        }
                    }
                    else
                    {
                        // The procedure entry from the test results configuration is passed
                        // unchanged through every recursive call. It is used only to label
                        // software-set failures on the first step of independent diagnoses, and it
                        // may be null.
                        var dproc = diagnostic.FindProcedure(diagnosis.DiagnosticProcedure);
                        var procedureEntry = diagnostic.TestResultsConfiguration.FindProcedureReference(dproc);
                        if (diagnosis.DiagnosticProcedure.IsIndependentProcedures)
                        {
                            foreach (IndependentProcedureDiagnosis tempDiagnosis in diagnosis.IndependentDiagnosis)
                            {
                                // lastProcRow is 0 at the top level, so no calling row is merged
                                // for these calls.
                                GenerateSequenceForProcedure(textControl, table, diagnostic, design, diagnosis.ParentSession,
                                    results, tempDiagnosis, procedureEntry, 0, resultSource, resultValues, ref row);
                            }
                        }
                        else
                        {
                            GenerateSequenceForProcedure(textControl, table, diagnostic, design, diagnosis.ParentSession,
                                results, diagnosis, procedureEntry, 0, resultSource, resultValues, ref row);
                        }
                    }
                }
            }

            TextControlExtensions.RestoreSelection(textControl);
        }

        /// <summary>
        /// Builds a two-column table of repair names and descriptions, placing each non-blank
        /// comment on its own merged row under its repair. DisplayRepairType.None writes nothing.
        /// An empty list writes the headings and a no-entries line instead of a table.
        /// </summary>
        private static void GenerateRepairsList(TextControl textControl, SessionReportOptions options,
            List<SessionReportRepair> repairs, double textWidth)
        {
            var displayRepairValue = options.DatabaseOptions.DisplayRepairs;

            if (displayRepairValue == DisplayRepairType.None)
            {
                TextControlExtensions.RestoreSelection(textControl);
                return;
            }

            TextControlExtensions.RestoreSelection(textControl);

            TextControlExtensions.WriteTextField(textControl, Translator.GetResourceString(StringConstants.Repairs),
                true, TabHeader.FontSizes.Medium, HorizontalAlignment.Left, TabHeader.Fonts.Regular, Colors.Black);
            TextControlExtensions.WriteTextField(textControl, Translator.GetResourceString(StringConstants.RepairsSubtitle),
                false, TabHeader.FontSizes.Normal, HorizontalAlignment.Left, TabHeader.Fonts.Regular, Colors.Black);

            if (repairs.Count == 0)
            {
                TextControlExtensions.WriteTextField(textControl,
                    Translator.GetResourceString(StringConstants.NoRepairEntriesFound), true, TabHeader.FontSizes.Normal,
                    HorizontalAlignment.Left, TabHeader.Fonts.Regular, Colors.Black);
                TextControlExtensions.RestoreSelection(textControl);

                return;
            }

            TextControlExtensions.RestoreSelection(textControl);

            TableCell cell;

            textControl.Tables.Add(1, 2);
            // The table used is the one found by the enumeration loop below, which replaces this
            // GetItem result.
            var table = textControl.Tables.GetItem(textControl.Tables.Count - 1);

            foreach (TXTextControl.Table currentTable in textControl.Tables)
            {
                table = currentTable;
            }

            table.Columns.GetItem(1).Width = TextControlExtensions.ToTwips(TableColumn.ResultRunColumn);
            table.Columns.GetItem(2).Width =
                TextControlExtensions.ToTwips((float) (textWidth - TableColumn.ResultRunColumn));

            var row = 1;

            TextControlExtensions.WriteCellText(table.Cells.GetItem(row, 1),
                Translator.GetResourceString(StringConstants.RepairTable_Heading_Name), textControl,
                HorizontalAlignment.Center, true, VerticalAlignment.Top);
            TextControlExtensions.WriteCellText(table.Cells.GetItem(row, 2),
                Translator.GetResourceString(StringConstants.RepairTable_Heading_Comment), textControl,
                HorizontalAlignment.Center, true, VerticalAlignment.Top);

            rowColor = color2;

            // Each repair row is inserted after the previous row by collapsing the selection at
            // that row's first cell and adding one row after it. row starts at 1 for the header,
            // so the first repair lands in row 2.
            foreach (var entry in repairs)
            {
                row += 1;
                if (row > 1)
                {
                    cell = table.Cells.GetItem(row - 1, 1);
                    textControl.Selection.Start = cell.Start;
                    textControl.Selection.Length = 0;
                    table.Rows.Add(TableAddPosition.After, 1);
                }

                TextControlExtensions.WriteCellText(table.Cells.GetItem(row, 1), entry.Name, textControl,
                    HorizontalAlignment.Left, false, VerticalAlignment.Center);
                TextControlExtensions.WriteCellText(table.Cells.GetItem(row, 2), entry.Description, textControl,
                    HorizontalAlignment.Left, false, VerticalAlignment.Center);
            }

            // The comment pass walks the same order, counting one row per repair plus one for each
            // comment row it inserts, so row always points at the current repair. For example,
            // repair A with a comment and B without start as rows 2 and 3. A's comment is inserted
            // and merged as row 3, B moves to row 4, and the table ends with 4 rows.
            row = 1;

            foreach (var entry in repairs)
            {
                row += 1;
                if (!string.IsNullOrWhiteSpace(entry.Comments))
                {
                    row += 1;
                    cell = table.Cells.GetItem(row - 1, 1);
                    textControl.Selection.Start = cell.Start;
                    textControl.Selection.Length = 0;
                    table.Rows.Add(TableAddPosition.After, 1);
                    table.Rows.GetItem(row).Select();
                    table.MergeCells();

                    cell = table.Cells.GetItem(row, 1);
                    TextControlExtensions.WriteCellText(cell, entry.Comments,
                        textControl, HorizontalAlignment.Left, false, VerticalAlignment.Center);
                    // Comment text is indented by ExpectedResultColumn, converted to twips, so it
                    // sits inside the merged row rather than flush with the repair names.
                    cell.CellFormat.LeftTextDistance =
                        TextControlExtensions.ToTwips(TableColumn.ExpectedResultColumn);
                }
            }

            // Shading runs only after all inserts, because comment rows are inserted between
            // existing rows. Starting from color2, the first toggle gives the header row color1,
            // so in a 4-row table rows 1 and 3 get color1 and rows 2 and 4 get color2.
            var maxRows = table.Rows.Count;

            rowColor = color2;

            for (var currentRow = 0; currentRow < maxRows; currentRow++)
            {
                rowColor = rowColor == color1 ? color2 : color1;
                table.Rows.GetItem(currentRow + 1).CellFormat.BackColor = rowColor;
            }

            TextControlExtensions.RestoreSelection(textControl);
        }

        /// <summary>
        /// Builds a two-column table with one row per resolution, showing its category and type
        /// with either its entry date (showDate) or its count. Each resolution row is followed by
        /// one indented row per linked repair, and those repair rows are merged across both columns
        /// afterwards. DisplayResolutionType.None writes nothing. An empty list writes the title
        /// and a no-entries line. The title is wrapped in TitleSeparator on both sides.
        /// </summary>
        private static void GenerateSessionResolutions(TextControl textControl, string title,
            SessionReportOptions options, List<SessionReportResolution> resolutions, double textWidth, bool showDate)
        {
            var resolutionDisplayType = options.DatabaseOptions.DisplayResolutions;

            if (resolutionDisplayType == DisplayResolutionType.None)
            {
                TextControlExtensions.RestoreSelection(textControl);
                return;
            }

            TextControlExtensions.RestoreSelection(textControl);

            var separator = Translator.GetResourceString(StringConstants.TitleSeparator);

            TextControlExtensions.WriteTextField(textControl, separator + title + separator, true,
                TabHeader.FontSizes.Medium, HorizontalAlignment.Left, TabHeader.Fonts.Regular, Colors.Black);
            TextControlExtensions.WriteTextField(textControl, separator, false, TabHeader.FontSizes.Normal,
                HorizontalAlignment.Left, TabHeader.Fonts.Regular, Colors.Black);

            if (resolutions.Count == 0)
            {
                TextControlExtensions.WriteTextField(textControl,
                    Translator.GetResourceString(StringConstants.NoResolutionEntriesFound), true,
                    TabHeader.FontSizes.Normal, HorizontalAlignment.Left, TabHeader.Fonts.Regular, Colors.Black);
                TextControlExtensions.RestoreSelection(textControl);

                return;
            }

            TextControlExtensions.RestoreSelection(textControl);

            TableCell cell;

            textControl.Tables.Add(1, 2);
            var table = textControl.Tables.GetItem(textControl.Tables.Count - 1);

            foreach (TXTextControl.Table currentTable in textControl.Tables)
            {
                table = currentTable;
            }

            table.Columns.GetItem(1).Width =
                TextControlExtensions.ToTwips((float) (textWidth - TableColumn.IterationCountColumn));
            table.Columns.GetItem(2).Width = TextControlExtensions.ToTwips(TableColumn.IterationCountColumn);

            var row = 1;

            TextControlExtensions.WriteCellText(table.Cells.GetItem(row, 1),
                Translator.GetResourceString(StringConstants.AlronixResolution_ColumnHeader), textControl,
                HorizontalAlignment.Center, true, VerticalAlignment.Top);

            var resultCount = showDate
                ? Translator.GetResourceString(StringConstants.AlronixPreciseDate_ColumnHeader)
                : Translator.GetResourceString(StringConstants.AlronixCount_ColumnHeader);

            TextControlExtensions.WriteCellText(table.Cells.GetItem(row, 2), resultCount, textControl,
                HorizontalAlignment.Right, true, VerticalAlignment.Top);

            rowColor = color2;

            // Each resolution row is added after the previous row, followed by its repair rows, so
            // the table reads in list order.
            foreach (var resolution in resolutions)
            {
                row += 1;

                if (row > 1)
                {
                    cell = table.Cells.GetItem(row - 1, 1);
                    textControl.Selection.Start = cell.Start;
                    textControl.Selection.Length = 0;
                    table.Rows.Add(TableAddPosition.After, 1);
                }

                var name = string.Format(Translator.GetResourceString(StringConstants.AlronixResolution_CategoryAndType),
                    resolution.ResolutionCategory, resolution.ResolutionType);
                var value = showDate
                    ? resolution.EnteredOn.ToString()
                    : resolution.Count.ToString();

                var nameCell = table.Cells.GetItem(row, 1);
                TextControlExtensions.WriteCellText(nameCell, name, textControl, HorizontalAlignment.Left, false,
                    VerticalAlignment.Center);
                // The name cell gets a fixed left distance of 29, while repair rows get the larger
                // ExpectedResultColumn distance so they appear nested under it.
                nameCell.CellFormat.LeftTextDistance = 29;

                TextControlExtensions.WriteCellText(table.Cells.GetItem(row, 2), value, textControl,
                    HorizontalAlignment.Right, false, VerticalAlignment.Center);

                foreach (var repair in resolution.Repairs)
                {
                    row += 1;

                    cell = table.Cells.GetItem(row - 1, 1);
                    textControl.Selection.Start = cell.Start;
                    textControl.Selection.Length = 0;
                    table.Rows.Add(TableAddPosition.After, 1);

                    var repairCell = table.Cells.GetItem(row, 1);
                    TextControlExtensions.WriteCellText(repairCell, repair.Name, textControl, HorizontalAlignment.Left,
                        false, VerticalAlignment.Center);
                    repairCell.CellFormat.LeftTextDistance =
                        TextControlExtensions.ToTwips(TableColumn.ExpectedResultColumn);
                }
            }

            // Merging is done in a second pass that replays the same row count: one per resolution
            // and one per repair. For example, R1 with two repairs and R2 with none give row 2 for
            // R1, rows 3 and 4 for its repairs (which are merged), and row 5 for R2.
            row = 1;

            foreach (var resolution in resolutions)
            {
                row += 1;

                foreach (var repair in resolution.Repairs)
                {
                    row += 1;

                    table.Rows.GetItem(row).Select();
                    table.MergeCells();
                }
            }

            // Every row, including the header, alternates from color1, as in GenerateRepairsList.
            var maxRows = table.Rows.Count;

            rowColor = color2;

            for (var currentRow = 0; currentRow < maxRows; currentRow++)
            {
                rowColor = rowColor == color1 ? color2 : color1;
                table.Rows.GetItem(currentRow + 1).CellFormat.BackColor = rowColor;
            }

            TextControlExtensions.RestoreSelection(textControl);
        }

        /// <summary>
        /// Uses the same layout, row counting and merging as GenerateSessionResolutions, with three
        /// differences. It always shows counts, it is switched by the boolean
        /// DisplayResolutionHistory, and it shows the no-history text for an empty list.
        /// </summary>
        private static void GenerateHistoryResolutions(TextControl textControl, string title,
            SessionReportOptions options, List<SessionReportResolution> resolutions, double textWidth)
        {
            var resolutionDisplayType = options.DatabaseOptions.DisplayResolutionHistory;

            if (!resolutionDisplayType)
            {
                TextControlExtensions.RestoreSelection(textControl);
                return;
            }

            TextControlExtensions.RestoreSelection(textControl);

            var separator = Translator.GetResourceString(StringConstants.TitleSeparator);

            TextControlExtensions.WriteTextField(textControl, separator + title + separator, true,
                TabHeader.FontSizes.Medium, HorizontalAlignment.Left, TabHeader.Fonts.Regular, Colors.Black);
            TextControlExtensions.WriteTextField(textControl, separator, false, TabHeader.FontSizes.Normal,
                HorizontalAlignment.Left, TabHeader.Fonts.Regular, Colors.Black);

            if (resolutions.Count == 0)
            {
                TextControlExtensions.WriteTextField(textControl,
                    Translator.GetResourceString(StringConstants.NoHistoryResolutions), true,
                    TabHeader.FontSizes.Normal, HorizontalAlignment.Left, TabHeader.Fonts.Regular, Colors.Black);
                TextControlExtensions.RestoreSelection(textControl);

                return;
            }

            TextControlExtensions.RestoreSelection(textControl);

            TableCell cell;

            textControl.Tables.Add(1, 2);
            var table = textControl.Tables.GetItem(textControl.Tables.Count - 1);

            foreach (TXTextControl.Table currentTable in textControl.Tables)
            {
                table = currentTable;
            }

            table.Columns.GetItem(1).Width =
                TextControlExtensions.ToTwips((float) (textWidth - TableColumn.IterationCountColumn));
            table.Columns.GetItem(2).Width = TextControlExtensions.ToTwips(TableColumn.IterationCountColumn);

            var row = 1;

            TextControlExtensions.WriteCellText(table.Cells.GetItem(row, 1),
                Translator.GetResourceString(StringConstants.AlronixResolution_ColumnHeader), textControl,
                HorizontalAlignment.Center, true, VerticalAlignment.Top);

            var resultCount = Translator.GetResourceString(StringConstants.AlronixCount_ColumnHeader);

            TextControlExtensions.WriteCellText(table.Cells.GetItem(row, 2), resultCount, textControl,
                HorizontalAlignment.Right, true, VerticalAlignment.Top);

            rowColor = color2;

            foreach (var resolution in resolutions)
            {
                row += 1;

                if (row > 1)
                {
                    cell = table.Cells.GetItem(row - 1, 1);
                    textControl.Selection.Start = cell.Start;
                    textControl.Selection.Length = 0;
                    table.Rows.Add(TableAddPosition.After, 1);
                }

                var name = string.Format(Translator.GetResourceString(StringConstants.AlronixResolution_CategoryAndType),
                    resolution.ResolutionCategory, resolution.ResolutionType);
                var count = resolution.Count;
                var value = count.ToString();

                var nameCell = table.Cells.GetItem(row, 1);
                TextControlExtensions.WriteCellText(nameCell, name, textControl, HorizontalAlignment.Left, false,
                    VerticalAlignment.Center);
                nameCell.CellFormat.LeftTextDistance = 29;

                TextControlExtensions.WriteCellText(table.Cells.GetItem(row, 2), value, textControl,
                    HorizontalAlignment.Right, false, VerticalAlignment.Center);

                foreach (var repair in resolution.Repairs)
                {
                    row += 1;

                    cell = table.Cells.GetItem(row - 1, 1);
                    textControl.Selection.Start = cell.Start;
                    textControl.Selection.Length = 0;
                    table.Rows.Add(TableAddPosition.After, 1);

                    var repairCell = table.Cells.GetItem(row, 1);
                    TextControlExtensions.WriteCellText(repairCell, repair.Name, textControl, HorizontalAlignment.Left,
                        false, VerticalAlignment.Center);
                    repairCell.CellFormat.LeftTextDistance =
                        TextControlExtensions.ToTwips(TableColumn.ExpectedResultColumn);
                }
            }

            // As in the session table, the merge pass replays one row per resolution and one per
            // repair so that only the repair rows are merged.
            row = 1;

            foreach (var resolution in resolutions)
            {
                row += 1;

                foreach (var repair in resolution.Repairs)
                {
                    row += 1;

                    table.Rows.GetItem(row).Select();
                    table.MergeCells();
                }
            }

            var maxRows = table.Rows.Count;

            rowColor = color2;

            for (var currentRow = 0; currentRow < maxRows; currentRow++)
            {
                rowColor = rowColor == color1 ? color2 : color1;
                table.Rows.GetItem(currentRow + 1).CellFormat.BackColor = rowColor;
            }

            TextControlExtensions.RestoreSelection(textControl);
        }

        /// <summary>
        /// Appends the rows for one diagnosed procedure by walking its steps from
        /// StartDiagnosticStep_ID along the branch each recorded result took. A pass follows
        /// NextPassStep, and a fail follows the matching NextFailSteps entry. On reaching a step
        /// that runs another procedure, it writes a procedure row and recurses into that
        /// procedure's secondary diagnosis, using the same table and results. row is shared by
        /// reference through the whole recursion, so rows stay in path order.
        /// </summary>
        private static void GenerateSequenceForProcedure(TextControl textControl, TXTextControl.Table table,
            WorkbenchDiagnostic diagnostic, ProjectData design, WorkbenchSession session,
            TestResults results, AbstractDiagnosis diagnosis, ProcedureEntryReference procedureEntry,
            int lastProcRow, bool resultSource, bool resultValues, ref int row)
        {
            var currentStep = diagnosis.Procedure.DiagnosticSteps.Find(diagnosis.Procedure.StartDiagnosticStep_ID);

            var passResult = results.GetTestResult(currentStep);
            var currentDiagnosis = diagnosis;

            // For an independent procedure diagnosis, the start step is handled on its own. The
            // walk continues only when TestResult.HasResult reports false and the step has a
            // recorded Fail. That step gets a row labelled with the Step resource, and the walk
            // then moves to its fail successor.
            if (currentDiagnosis is IndependentProcedureDiagnosis)
            {
                if (TestResult.HasResult(passResult))
                {
                    return;
                }

                if (passResult == null || passResult.Result != Result.Fail)
                {
                    return;
                }

                var test = design.Tests.FindTestByStep(currentStep);
                var name = string.Format(Translator.GetResourceString(StringConstants.Step), test.Name);
                string result;

                // A software-set failure, when a procedure entry exists, is labelled with the
                // entry's code name after replacing one resource string with another. Every other
                // source uses the ResultBy display value.
                if (passResult.ResultBy == ResultBy.Software && procedureEntry != null)
                {
                    result = procedureEntry.CodeName.Replace(
                        Translator.GetResourceString(StringConstants.SubProcedure),
                        Translator.GetResourceString(StringConstants.NotFound));
                }
                else
                {
                    result = ResultByExtensions.GetDisplayValue(passResult.ResultBy);
                }

                GetNewIsolationSequenceRow(textControl, table, name, result, passResult, resultSource,
                    resultValues, ref row);

                // lastProcRow is the procedure row written by the caller. Once the first
                // independent step row exists, that row is merged into a single cell. At the top
                // level lastProcRow is 0, and nothing is merged.
                if (lastProcRow > 0)
                {
                    table.Rows.GetItem(lastProcRow).Select();
                    table.MergeCells();
                }

                // A single fail successor is taken directly. With several, the first one whose
                // IsFailingResult accepts the result is taken. If none match, the walk stays on
                // this same step.
                if (currentStep.NextFailSteps.Count == 1)
                {
                    currentStep = currentStep.NextFailSteps[0];
                    passResult = results.GetTestResult(currentStep);
                }
                else if (currentStep.NextFailSteps.Count > 1)
                {
                    foreach (var nextStep in currentStep.NextFailSteps)
                    {
                        if (nextStep.IsFailingResult(passResult))
                        {
                            currentStep = nextStep;
                            passResult = results.GetTestResult(currentStep);
                            break;
                        }
                    }
                }
            }

            // The loop runs while the current step is a test with a recorded result. It stops at a
            // step without a result or at a step of any other kind; the GetTestResult call at the
            // end of the loop feeds this check.
            while (passResult != null && currentStep.Execution.ExecutionKind == ExecutionType.Test)
            {
                var test = design.Tests.FindTestByStep(currentStep);

                var name = currentDiagnosis is IndependentProcedureDiagnosis
                    ? Translator.GetResourceString(StringConstants.IndependentProcedureSessionProcedure) + test.Name
                    : test.Name;

                // A test already seen earlier on the path, including in calling procedures, is not
                // listed again, but its step is still used to advance.
                if (!CheckTestInSequence(test.ID, currentStep, currentDiagnosis))
                {
                    GetNewIsolationSequenceRow(textControl, table, name,
                        ResultByExtensions.GetDisplayValue(passResult.ResultBy), passResult,
                        resultSource, resultValues, ref row);
                }

                // The walk ends when a step has a result other than Pass or Fail, when
                // NextPassStep is null, or when a failed step's successor could not be chosen and
                // currentStep is left unchanged.
                if (passResult.Result == Result.Pass)
                {
                    currentStep = currentStep.NextPassStep;
                }
                else if (passResult.Result == Result.Fail)
                {
                    var failedStep = currentStep;

                    if (currentStep.NextFailSteps.Count == 1)
                    {
                        currentStep = currentStep.NextFailSteps[0];
                    }
                    else if (currentStep.NextFailSteps.Count > 1)
                    {
                        foreach (var nextStep in currentStep.NextFailSteps)
                        {
                            if (nextStep.IsFailingResult(passResult))
                            {
                                currentStep = nextStep;
                                break;
                            }
                        }
                    }

                    if (currentStep == failedStep)
                    {
                        currentStep = null;
                    }
                }
                else
                {
                    currentStep = null;
                }

                if (currentStep == null)
                {
                    return;
                }

                // A procedure step gets its own centred row, prefixed with the KB resource and
                // shaded in the same alternation as the test rows.
                if (currentStep.Execution.ExecutionKind == ExecutionType.Procedure)
                {
                    row += 1;

                    if (row > 1)
                    {
                        var cell = table.Cells.GetItem(row - 1, 1);
                        textControl.Selection.Start = cell.Start;
                        textControl.Selection.Length = 0;
                        table.Rows.Add(TableAddPosition.After, 1);

                        rowColor = rowColor == color1 ? color2 : color1;
                        table.Rows.GetItem(row).CellFormat.BackColor = rowColor;
                    }

                    TextControlExtensions.WriteCellText(table.Cells.GetItem(row, 1),
                        Translator.GetResourceString(StringConstants.KB) + currentStep.Description, textControl,
                        HorizontalAlignment.Center, false, VerticalAlignment.Center);

                    var proc = ((DiagnosticProcedureExecution) currentStep.Execution).Procedure;
                    DiagnosticProcedureDiagnosis subDiagnosis = null;

                    // The sub-diagnosis is the first secondary diagnosis whose DiagnosticProcedure
                    // is this step's procedure.
                    foreach (var secondDiagnosis in session.SecondaryDiagnoses)
                    {
                        if (secondDiagnosis.DiagnosticProcedure != proc)
                            continue;

                        subDiagnosis = secondDiagnosis;
                        break;
                    }

                    // A secondary diagnosis without a SelectedDiagnosis ends the walk here, so the
                    // procedure row is the last row written.
                    if (subDiagnosis.SelectedDiagnosis == null)
                    {
                        return; // This is when you've got a sub-procedure that still needs to be ran.
                    }

                    // These links point the sub-diagnosis back to this diagnosis and step.
                    // CheckTestInSequence follows them when it runs out of prior steps, so they
                    // must be set before the recursive call.
                    subDiagnosis.CallingProcedureDiagnosis = currentDiagnosis;
                    subDiagnosis.CallingStep = currentStep;

                    // callingRow records the procedure row so that an independent sub-diagnosis
                    // can merge it. After the sub-procedure is written, this walk returns and does
                    // not continue with steps after the calling step.
                    var callingRow = row;

                    if (subDiagnosis.DiagnosticProcedure.IsIndependentProcedures)
                    {
                        foreach (IndependentProcedureDiagnosis tempDiagnosis in subDiagnosis.IndependentDiagnosis)
                        {
                            GenerateSequenceForProcedure(textControl, table, diagnostic, design, session, results,
                                tempDiagnosis, procedureEntry, callingRow, resultSource, resultValues, ref row);
                        }

                        return;
                    }

                    GenerateSequenceForProcedure(textControl, table, diagnostic, design, session,
                        results, subDiagnosis, procedureEntry, callingRow, resultSource, resultValues, ref row);

                    return;
                }

                passResult = results.GetTestResult(currentStep);
            }
        }

        /// <summary>
        /// Advances row, inserts a row after the previous one and shades it with the next
        /// alternating colour. It then writes the name, start time, optional source, result and
        /// optional value in the column order SetupResultTable laid out. Callers start row at 1 for
        /// the header, so each call adds a new row. result is dereferenced and cannot be null.
        /// </summary>
        private static void GetNewIsolationSequenceRow(TextControl textControl, TXTextControl.Table table,
            string testName, string resultBy, TestResult result,
            bool resultSource, bool resultValues, ref int row)
        {
            row += 1;

            if (row > 1)
            {
                var cell = table.Cells.GetItem(row - 1, 1);
                textControl.Selection.Start = cell.Start;
                textControl.Selection.Length = 0;
                table.Rows.Add(TableAddPosition.After, 1);

                rowColor = rowColor == color1 ? color2 : color1;
                table.Rows.GetItem(row).CellFormat.BackColor = rowColor;
            }

            var column = 1;

            TextControlExtensions.WriteCellText(table.Cells.GetItem(row, column++), testName, textControl,
                HorizontalAlignment.Left, false, VerticalAlignment.Center);
            // StartDateTime is written through string interpolation, so it uses the current
            // culture's default format.
            TextControlExtensions.WriteCellText(table.Cells.GetItem(row, column++), $"{result.StartDateTime}",
                textControl, HorizontalAlignment.Center, false, VerticalAlignment.Center);

            if (resultSource)
            {
                TextControlExtensions.WriteCellText(table.Cells.GetItem(row, column++), resultBy, textControl,
                    HorizontalAlignment.Center, false, VerticalAlignment.Center);
            }

            TextControlExtensions.WriteCellText(table.Cells.GetItem(row, column++), result.Result.ToString(),
                textControl, HorizontalAlignment.Center, false, VerticalAlignment.Center);

            if (!resultValues)
            {
                return;
            }

            TextControlExtensions.WriteCellText(table.Cells.GetItem(row, column), result.ResultValue, textControl,
                HorizontalAlignment.Left, false, VerticalAlignment.Center);
        }
        #endregion

        #region Suspect list generator
        /// <summary>
        /// Reports whether testID appears on any earlier step of the path. It starts from the step
        /// before the given one and walks PriorStep. When a procedure has no earlier step, it
        /// continues from the diagnosis's CallingStep in CallingProcedureDiagnosis, so calling
        /// procedures are searched too. Test and procedure steps are compared by Execution.TestID.
        /// It returns false once there is neither a prior step nor a calling step. For example, a
        /// test run in the caller before the sub-procedure call is found after one jump.
        /// </summary>
        private static bool CheckTestInSequence(int testID, AbstractStep step, AbstractDiagnosis diagnosis)
        {
            var currentStep = step.PriorStep;
            var currentDiagnosis = diagnosis;

            while (true)
            {
                if (currentStep == null)
                {
                    if (currentDiagnosis.CallingStep != null)
                    {
                        currentStep = currentDiagnosis.CallingStep;
                        currentDiagnosis = currentDiagnosis.CallingProcedureDiagnosis;
                    }
                }
                else
                {
                    var kind = currentStep.Execution.ExecutionKind;

                    if (kind == ExecutionType.Test || kind == ExecutionType.Procedure)
                    {
                        if (currentStep.Execution.TestID == testID)
                        {
                            return (true);
                        }
                    }

                    currentStep = currentStep.PriorStep;
                }

                if (currentStep == null && currentDiagnosis.CallingStep == null)
                {
                    return (false);
                }
            }
        }

        /// <summary>
        /// The heading depends on whether failures were detected and whether isolation is complete.
        /// When no failures were detected, the heading is green, the subtitle follows, and no table
        /// is built. Otherwise a table with a header row is set up and filled by FillFailureTree.
        /// </summary>
        private static void GenerateSuspectList(TextControl textControl, SessionReportOptions options,
            ProjectData design, SuspectedFailures suspects, bool failuresDetected, bool fullyIsolated, double textWidth)
        {
            // A null suspect set writes only the not-found heading and the subtitle.
            if (suspects == null)
            {
                TextControlExtensions.WriteTextField(textControl,
                    Translator.GetResourceString(StringConstants.DetectableFailureInformationNotFound), true,
                    TabHeader.FontSizes.Medium, HorizontalAlignment.Left, TabHeader.Fonts.Regular, Colors.Black);
                TextControlExtensions.WriteTextField(textControl,
                    Translator.GetResourceString(StringConstants.TitleSuspectFailureCauses), false,
                    TabHeader.FontSizes.Normal, HorizontalAlignment.Left, TabHeader.Fonts.Regular, Colors.Black);

                return;
            }

            var myOverrideFound = false;

            if (failuresDetected)
            {
                if (fullyIsolated)
                {
                    TextControlExtensions.WriteTextField(textControl,
                        Translator.GetResourceString(StringConstants.IsolationCompleteSuspectedFailure), true,
                        TabHeader.FontSizes.Medium, HorizontalAlignment.Left, TabHeader.Fonts.Regular, Colors.Black);
                }
                else
                {
                    TextControlExtensions.WriteTextField(textControl,
                        Translator.GetResourceString(StringConstants.IncompleteIsolationSuspectedFailure), true,
                        TabHeader.FontSizes.Medium, HorizontalAlignment.Left, TabHeader.Fonts.Regular, Colors.Black);
                }
            }
            else
            {
                if (fullyIsolated)
                {
                    TextControlExtensions.WriteTextField(textControl,
                        Translator.GetResourceString(StringConstants.IsolationCompleteSuspectedFunctionOrFailureMode), true,
                        TabHeader.FontSizes.Medium, HorizontalAlignment.Left, TabHeader.Fonts.Regular, Colors.Green);
                }
                else
                {
                    TextControlExtensions.WriteTextField(textControl,
                        Translator.GetResourceString(StringConstants.IncompleteIsolationSuspectedFunctionOrFailureMode), true,
                        TabHeader.FontSizes.Medium, HorizontalAlignment.Left, TabHeader.Fonts.Regular, Colors.Green);
                }

                myOverrideFound = true;
            }

            TextControlExtensions.WriteTextField(textControl,
                Translator.GetResourceString(StringConstants.TitleSuspectFailureCauses), false,
                TabHeader.FontSizes.Normal, HorizontalAlignment.Left, TabHeader.Fonts.Regular, Colors.Black);

            if (myOverrideFound)
            {
                return;
            }

            // FailureColumnCount has to cover the first column plus each enabled cost, time and
            // probability column, because those columns are addressed by index. They appear in
            // cost, time, probability order, which is the same order AddSuspectToTable fills them.
            textControl.Tables.Add(1, options.GeneralOptions.FailureColumnCount);

            TXTextControl.Table table = null;

            foreach (TXTextControl.Table currentTable in textControl.Tables)
            {
                table = currentTable;
            }

            TextControlExtensions.WriteCellText(table.Cells.GetItem(1, 1),
                Translator.GetResourceString(StringConstants.GuaranteedProbableFailureP), textControl,
                HorizontalAlignment.Center, true, VerticalAlignment.Top);
            var column = 2;

            if (options.GeneralOptions.DisplayCost)
            {
                table.Columns.GetItem(column).Width = TextControlExtensions.ToTwips(TableColumn.ResultColumn);
                TextControlExtensions.WriteCellText(table.Cells.GetItem(1, column),
                    Translator.GetResourceString(StringConstants.TitleCost), textControl,
                    HorizontalAlignment.Center, true, VerticalAlignment.Top);
                column += 1;
            }

            if (options.GeneralOptions.DisplayTime)
            {
                table.Columns.GetItem(column).Width = TextControlExtensions.ToTwips(TableColumn.ResultColumn);
                TextControlExtensions.WriteCellText(table.Cells.GetItem(1, column),
                    Translator.GetResourceString(StringConstants.TitleTime), textControl,
                    HorizontalAlignment.Center, true, VerticalAlignment.Top);
                column += 1;
            }

            if (options.GeneralOptions.DisplayProbability)
            {
                table.Columns.GetItem(column).Width =
                    TextControlExtensions.ToTwips(TableColumn.TestResultByColumn);
                TextControlExtensions.WriteCellText(table.Cells.GetItem(1, column),
                    Translator.GetResourceString(StringConstants.TitleProbability), textControl,
                    HorizontalAlignment.Center, true, VerticalAlignment.Top);
                column += 1;
            }

            // column ends one past the last optional column, so column - 2 counts the enabled
            // optional columns. For example, with cost and time on, column is 4 and the first
            // column gets textWidth minus two ResultColumn widths. Each optional column is
            // subtracted as one ResultColumn width.
            table.Columns.GetItem(1).Width =
                TextControlExtensions.ToTwips((float) textWidth - (float) TableColumn.ResultColumn * (column - 2));

            FillFailureTree(textControl, options, design, suspects, table);
        }

        /// <summary>
        /// Gathers the suspects under a root SuspectItem that has no entity, then writes them to
        /// the table below the header. When failure modes or functions are suspected, each one
        /// whose ParentItemObject is set is resolved with FindSuspect, and every repair item is
        /// added through CreateSuspect. Otherwise only repair items are read: each one found in the
        /// design becomes a SuspectItem with its isolated probability and the connections recorded
        /// for its ID. Every entry is merged into the root's children by CollectSuspects.
        /// </summary>
        private static void FillFailureTree(TextControl textControl, SessionReportOptions options, ProjectData design,
            SuspectedFailures suspects, TXTextControl.Table table)
        {
            var rootItem =
                new SuspectItem(null, 0.0, new SuspectedConnectionCollection(), new SuspectedConnectionCollection());

            if (suspects.SuspectedFailureModes.Count > 0 || suspects.SuspectedFunctions.Count > 0)
            {
                var failureModes = suspects.SuspectedFailureModes;

                for (var index = 0; index < failureModes.Count; index++)
                {
                    var suspect = design.FailureModes.Find(failureModes[index].SuspectID);

                    if (suspect.ParentItemObject == null)
                        continue;

                    var newItem = SuspectItem.FindSuspect(suspect, suspects.RepairItems, suspects);
                    SuspectItem.CollectSuspects(rootItem.Children, newItem);
                }

                var functions = suspects.SuspectedFunctions;

                for (var index = 0; index < functions.Count; index++)
                {
                    var suspect = design.Functions.Find(functions[index].SuspectID);

                    if (suspect.ParentItemObject == null)
                        continue;

                    var newItem = SuspectItem.FindSuspect(suspect, suspects.RepairItems, suspects);
                    SuspectItem.CollectSuspects(rootItem.Children, newItem);
                }

                var repairItems = suspects.RepairItems;

                for (var index = 0; index < repairItems.Count; index++)
                {
                    var newItem = SuspectItem.CreateSuspect(design.Items.Find(repairItems[index].SuspectID),
                        null, repairItems, suspects);

                    SuspectItem.CollectSuspects(rootItem.Children, newItem);
                }
            }
            else
            {
                using (var failures = suspects.RepairItems.GetFailureEnumerator())
                {
                    while (failures.MoveNext())
                    {
                        var entry = (RepairItem) failures.Current;
                        var entity = design.Items.Find(entry.SuspectID);

                        if (entity == null)
                            continue;

                        var downstream = suspects.DownstreamConnections.GetByFaultGroupID(entity.ID);
                        var upstream = suspects.UpdstreamConnections.GetByFaultGroupID(entity.ID);
                        var newItem = new SuspectItem(entity, entry.IsolatedFailProb, downstream, upstream);

                        SuspectItem.CollectSuspects(rootItem.Children, newItem);
                    }
                }
            }

            try
            {
                rowColor = color2;

                // Top-level entries are sorted by probability; nested lists are sorted by name
                // inside AddSuspectToTable.
                rootItem.SortByProbability();

                AddSuspectToTable(options, textControl, table, rootItem.Children, 0, false,
                    design);

                // After the rows are written, they are visited from last to first. For each row,
                // the character just before its first cell is selected and its fore colour read. A
                // colour other than black moves the selection onto that row and then collapses it.
                var startRow = table.Rows.Count + 1;

                while ((startRow -= 1) >= 1)
                {
                    var cell = table.Cells.GetItem(startRow, 1);
                    textControl.Selection.Start = cell.Start - 1;
                    textControl.Selection.Length = 1;

                    var currentColor = textControl.Selection.ForeColor;

                    if (currentColor.ToArgb() != Color.Black.ToArgb())
                    {
                        textControl.Selection.Length = 0;
                        table.Rows.GetItem(startRow).Select();
                        textControl.Selection.Length = 0;
                    }
                }
            }
            catch (Exception er)
            {
                // Errors while writing or scanning the table are displayed and swallowed, leaving
                // whatever rows were already written.
                var error = ErrorUtilities.HandleGeneralException(er);
                error.Display();
            }
        }

        /// <summary>
        /// Appends one row per entry at the table's end and recurses into children right after
        /// their parent, so the table is a depth-first listing. The indent grows with level as 29 +
        /// 143 × level; for example, level 2 gives 315. SuspectItem entries get a name, optional
        /// value columns and connections. ItemList entries get a qualified name and children.
        /// FailureMode and Function entries get a coloured name. Other entry types leave an empty
        /// row.
        /// </summary>
        private static void AddSuspectToTable(SessionReportOptions options, TextControl textControl,
            TXTextControl.Table table, List<object> list, int level, bool altColor, ProjectData design)
        {
            TableCell cell;
            int row;
            string fullName;
            // Percentages are relative to the siblings in this list only. totalProb sums the
            // SuspectItem probabilities, and a zero sum becomes 1 to avoid dividing by zero. For
            // example, siblings at 0.3 and 0.1 show as 75 and 25 percent.
            var totalProb = 0.0;

            foreach (var listEntry in list)
            {
                if (listEntry is SuspectItem)
                {
                    totalProb += ((SuspectItem) listEntry).FailProbability;
                }
            }

            if (totalProb == 0.0)
            {
                totalProb = 1.0;
            }

            var entryCount = list.Count;

            for (var i = 0; i < entryCount; i++)
            {
                // A new row is added after the current last row by placing the selection in that
                // row's first cell; the new last row then becomes the target.
                row = table.Rows.Count;
                cell = table.Cells.GetItem(row, 1);
                textControl.Selection.Start = cell.Start;
                table.Rows.Add(TableAddPosition.After, 1);

                row = table.Rows.Count;
                cell = table.Cells.GetItem(row, 1);
                cell.CellFormat.LeftTextDistance = 29 + 143 * level;
                textControl.Selection.Start = cell.Start;
                textControl.Selection.Length = 0;

                var currentSuspectItem = list[i] as SuspectItem;

                if (currentSuspectItem != null)
                {
                    var suspectItem = currentSuspectItem;
                    var suspectName = IItemObjectExtensions.GetContextPath(suspectItem.Item) +
                                      Translator.GetResourceString(StringConstants.ColonSpace) + suspectItem.Item.Name;

                    TextControlExtensions.FormatCell(cell, suspectName, textControl, HorizontalAlignment.Left, Color.Black);

                    // Value columns start at 2 and are filled in the header's cost, time,
                    // probability order, skipping any that are disabled. The cost cell shows
                    // MinProbability and the time cell shows MaxProbability, each through a
                    // resource format string.
                    var column = 2;

                    if (options.GeneralOptions.DisplayCost)
                    {
                        fullName = string.Format(Translator.GetResourceString(StringConstants.Total),
                            suspectItem.MinProbability);
                        TextControlExtensions.FormatCell(table.Cells.GetItem(row, column), fullName, textControl,
                            HorizontalAlignment.Right, Color.Black);
                        column++;
                    }

                    if (options.GeneralOptions.DisplayTime)
                    {
                        fullName = string.Format(Translator.GetResourceString(StringConstants.DynamicRecoveredJustification),
                            suspectItem.MaxProbability);
                        TextControlExtensions.FormatCell(table.Cells.GetItem(row, column), fullName, textControl,
                            HorizontalAlignment.Right, Color.Black);
                        column++;
                    }

                    if (options.GeneralOptions.DisplayProbability)
                    {
                        var prob = suspectItem.FailProbability * 100 / totalProb;

                        // Percentages below 0.05 show a fixed resource text instead of a number.
                        // For example, 0.0004 out of a total of 1.0 gives 0.04, which uses that
                        // text.
                        if (prob < 0.05)
                        {
                            fullName = Translator.GetResourceString(StringConstants.zero05percent);
                        }
                        else
                        {
                            fullName = string.Format(Translator.GetResourceString(StringConstants.percentMargin), prob);
                        }

                        TextControlExtensions.FormatCell(table.Cells.GetItem(row, column), fullName, textControl,
                            HorizontalAlignment.Right, Color.Black);
                    }

                    // Children are sorted by name and written one level deeper, before this
                    // entry's connection rows.
                    if (options.GeneralOptions.DisplayRootFailures && suspectItem.Children.Count > 0)
                    {
                        suspectItem.SortByName();
                        AddSuspectToTable(options, textControl, table, suspectItem.Children, level + 1, altColor,
                            design);
                    }

                    // Downstream connections get a heading row one level deeper, then one row per
                    // connection two levels deeper, showing the item name and port name joined by
                    // a resource separator. Connections whose port reference is not in the design
                    // are dropped, and the lines are sorted with StringUtil.partcomp.
                    if (options.GeneralOptions.DisplaySuspectedConnections &&
                        suspectItem.DownstreamConnections.Count > 0)
                    {
                        row = table.Rows.Count;
                        cell = table.Cells.GetItem(row, 1);
                        textControl.Selection.Start = cell.Start;
                        table.Rows.Add(TableAddPosition.After, 1);

                        row = table.Rows.Count;
                        cell = table.Cells.GetItem(row, 1);
                        cell.CellFormat.LeftTextDistance = 29 + 143 * (level + 1);
                        textControl.Selection.Start = cell.Start;
                        textControl.Selection.Length = 0;

                        TextControlExtensions.FormatCell(cell,
                            Translator.GetResourceString(StringConstants.DownstreamConnections), textControl,
                            HorizontalAlignment.Left, Color.Black);

                        var lineString = new List<string>(suspectItem.UpstreamConnections.Count);

                        using (var connections = suspectItem.DownstreamConnections.GetConnectionEnumerator())
                        {
                            while (connections.MoveNext())
                            {
                                var connection = connections.Current;
                                var portRef = design.PortReferences.Find(connection.PortID);

                                if (portRef == null)
                                    continue;

                                var connectedItem = portRef.IItemObject;
                                var connectedPort = portRef.Port;

                                lineString.Add(connectedItem.Name + Translator.GetResourceString(StringConstants.EmDashWithSpaces) + connectedPort.Name);
                            }
                        }

                        lineString.Sort(StringUtil.partcomp);

                        foreach (var result in lineString)
                        {
                            row = table.Rows.Count;
                            cell = table.Cells.GetItem(row, 1);
                            textControl.Selection.Start = cell.Start;
                            table.Rows.Add(TableAddPosition.After, 1);

                            row = table.Rows.Count;
                            cell = table.Cells.GetItem(row, 1);
                            cell.CellFormat.LeftTextDistance = 29 + 143 * (level + 2);
                            textControl.Selection.Start = cell.Start;
                            textControl.Selection.Length = 0;

                            TextControlExtensions.FormatCell(cell, result, textControl, HorizontalAlignment.Left,
                                Color.Black);
                        }
                    }

                    // Upstream connections use the same layout and are written after the
                    // downstream block.
                    if (options.GeneralOptions.DisplaySuspectedConnections &&
                        suspectItem.UpstreamConnections.Count > 0)
                    {
                        row = table.Rows.Count;
                        cell = table.Cells.GetItem(row, 1);
                        textControl.Selection.Start = cell.Start;
                        table.Rows.Add(TableAddPosition.After, 1);

                        row = table.Rows.Count;
                        cell = table.Cells.GetItem(row, 1);
                        cell.CellFormat.LeftTextDistance = 29 + 143 * (level + 1);
                        textControl.Selection.Start = cell.Start;
                        textControl.Selection.Length = 0;

                        TextControlExtensions.FormatCell(cell,
                            Translator.GetResourceString(StringConstants.UpstreamConnections), textControl,
                            HorizontalAlignment.Left, Color.Black);

                        var lineString = new List<string>(suspectItem.UpstreamConnections.Count);

                        using (var connections = suspectItem.UpstreamConnections.GetConnectionEnumerator())
                        {
                            while (connections.MoveNext())
                            {
                                var connection = connections.Current;
                                var portRef = design.PortReferences.Find(connection.PortID);

                                if (portRef == null)
                                    continue;

                                var connectedItem = portRef.IItemObject;
                                var connectedPort = portRef.Port;

                                lineString.Add(connectedItem.Name + Translator.GetResourceString(StringConstants.EmDashWithSpaces) + connectedPort.Name);
                            }
                        }

                        lineString.Sort(StringUtil.partcomp);

                        foreach (var result in lineString)
                        {
                            row = table.Rows.Count;
                            cell = table.Cells.GetItem(row, 1);
                            textControl.Selection.Start = cell.Start;
                            table.Rows.Add(TableAddPosition.After, 1);

                            row = table.Rows.Count;
                            cell = table.Cells.GetItem(row, 1);
                            cell.CellFormat.LeftTextDistance = 29 + 143 * (level + 2);
                            textControl.Selection.Start = cell.Start;
                            textControl.Selection.Length = 0;

                            TextControlExtensions.FormatCell(cell, result, textControl, HorizontalAlignment.Left,
                                Color.Black);
                        }
                    }
                }
                else if (list[i] is ItemList)
                {
                    // An ItemList entry shows its item's qualified name and, when
                    // DisplayRootFailures is set, its children sorted by name.
                    var itemList = (ItemList) list[i];
                    TextControlExtensions.FormatCell(cell, IItemObjectExtensions.BuildQualifiedName(itemList.Item),
                        textControl, HorizontalAlignment.Left, Color.Black);

                    if (options.GeneralOptions.DisplayRootFailures && itemList.Children.Count > 0)
                    {
                        itemList.SortByName();
                        AddSuspectToTable(options, textControl, table, itemList.Children, level + 1, altColor,
                            design);
                    }
                }
                else if (list[i] is FailureMode)
                {
                    // Failure modes are drawn in dark green and functions in brown, so they stand
                    // apart from the black item names. Their rows leave the value columns empty.
                    var suspect = (FailureMode) list[i];
                    TextControlExtensions.FormatCell(cell, suspect.Name, textControl, HorizontalAlignment.Left,
                        ColorsExtensions.ToColor(Colors.DarkGreen));
                }
                else if (list[i] is Function)
                {
                    var suspect = (Function) list[i];
                    TextControlExtensions.FormatCell(cell, suspect.Name, textControl, HorizontalAlignment.Left,
                        ColorsExtensions.ToColor(Colors.Brown));
                }

                textControl.Selection.Start = cell.Start;
                textControl.Selection.Length = 0;
            }
        }
        #endregion
        #endregion
    }
}
