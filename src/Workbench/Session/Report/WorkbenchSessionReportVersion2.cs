/*
 * Builds a session report as a sequence of document objects, saves it to the application temporary
 * directory and starts an external report processor on it. GenerateSessionReport finds the
 * session's strategy and procedure, then adds sections in a fixed order: title, headers, status,
 * test results, suspects and, when the project uses a database, repairs and resolutions. Each
 * helper appends straight to the shared report's DocumentObjects list, so the call order is the
 * page order. Test rows come from walking a procedure's steps along its pass and fail branches.
 * Suspects are gathered under one root, sorted and written out by a recursive table routine.
 */
using EVRALIX.Common;
using EVRALIX.Draw;
using EVRALIX.Project;
using EVRALIX.Project.Design;
using EVRALIX.Project.Design.Suspects;
using EVRALIX.Project.Diagnostics;
using EVRALIX.Project.Tests.Results;
using EVRALIX.Reports;
using EVRALIX.Workbench.Reports;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Text;

namespace EVRALIX.Workbench.Session.Report
{
	/// <summary>
	/// Routines to generate a reoprt of the workbench session.
	/// </summary>
	internal static class WorkbenchSessionReportVersion2
	{
		// *************************************************************************
		/// <summary>
		/// Generate the report from the options, save it to the temporary directory
		/// and hand it to the report processor.
		/// </summary>
		/// 
		/// <param name="diagnostic">The diagnostic object for this session.</param>
		/// <param name="session">The session to generate the report for.</param>
		/// <param name="visualStyle">The visual style of DesignViewer.</param>
		/// <param name="options">The options for the report.</param>
		/// *************************************************************************
		public static void GenerateSessionReport(WorkbenchDiagnostic diagnostic,
			WorkbenchSession session, VisualStyle visualStyle,
			SessionReportOptions options, Stream stream = null)
		{
			ProjectData design = diagnostic.Design;
			// The strategy and procedure are matched by the IDs stored on the session; the
			// procedure is only read later when useful test results are displayed.
			DiagnosticStrategy strategy = design.DiagnosticStrategies.Find(
				strat => strat.ID == session.DiagnosticStrategy);
			DiagnosticProcedure procedure = strategy.DiagnosticProcedures.Find(
				proc => proc.ID == session.DiagnosticProcedure);

			// Both values come from the options, not from the session, so the report shows
			// whatever suspects and results the caller put into the options.
			SuspectedFailures suspects = options.DatabaseOptions.SuspectedFailures;
			TestResults results = options.Results;

			string reportName = Resources.Reports_Report + " - " + options.Name;

			// Generate the report
			TXTextReport report = new TXTextReport(Resources.Untitled + " - " + DateTime.Now,
				new PageMargins(24, 24, 24, 24));

			// The title line, bold 13 point and centred, comes before every other section.
			report.DocumentObjects.Add(new TextObject(reportName, FontStyle.Bold,
				13, HorizontalAlignment.Center, "Arial"));
			report.DocumentObjects.Add(new TextObject(Resources.Report_Procedure,
				FontStyle.Regular, 11, HorizontalAlignment.Left, "Arial"));
			// A MoveToEnd object closes each block, so every later section is appended after it.
			report.DocumentObjects.Add(new MoveToEnd());

			GenerateReportHeaders(report, options, session);

			// Testing counts as complete only when a current step exists and its execution type is
			// End; a null current step gives false.
			bool testingComplete = options.DatabaseOptions.CurrentStep != null &&
				options.DatabaseOptions.CurrentStep.Execution.type == ExecutionType.End;

			// Any non-empty suspect collection counts as a detected failure; a null suspect set
			// gives false.
			bool failuresDetected = suspects != null && (suspects.RepairItems.Count > 0 ||
				suspects.SuspectedFailureModes.Count > 0 || suspects.SuspectedFunctions.Count > 0);

			// Completion and detection decide which one of four status messages
			// GenerateReportStatus writes.
			GenerateReportStatus(report, options, session, testingComplete, failuresDetected);

			SessionReportTestResults testResults = options.GeneralOptions.DisplayTestResults;

			// DisplayNone adds no test section; the other two values pick either the procedure
			// walk or the flat list of every result.
			switch (testResults)
			{
				case SessionReportTestResults.DisplayNone:
					break;
				case SessionReportTestResults.DisplayUseful:
					GenerateUsefulTestResults(report, options, design, results, procedure);
					break;
				case SessionReportTestResults.DisplayAll:
					GenerateAllTestResults(report, options, design, results);
					break;
			}

			// The suspect section is always added, even when suspects is null, in which case it
			// states that none were found.
			GenerateSuspectList(report, options, design, suspects, testingComplete);

			// Start process for history database
			if (diagnostic != null && diagnostic.ParentItem != null &&
				diagnostic.ParentItem.ParentProject != null &&
				diagnostic.ParentItem.ParentProject.DatabaseConfiguration != null &&
				diagnostic.ParentItem.ParentProject.DatabaseConfiguration.UseDatabase)
			{
				// Repairs and session resolutions are added only when that property of the
				// database details holds a non-blank value; the history section below does not
				// depend on it.
				if (!string.IsNullOrWhiteSpace(options.DatabaseOptions.DatabaseDetails.TicketNumber))
				{
					GenerateRepairsList(report, options, options.DatabaseOptions.DatabaseDetails.Repairs);

					GenerateSessionResolutions(report, Resources.Report_Diagnosis, options,
						options.DatabaseOptions.DatabaseDetails.SessionResolutions, true);
				}

				GenerateHistoryResolutions(report, Resources.Report_History, options,
					options.DatabaseOptions.DatabaseDetails.HistoryResolutions);
			}

			// The prefix depends on the save and view flags; when neither is set it stays empty
			// and the argument string starts with the quoted status message.
			string prefix = string.Empty;

			if (options.SaveReportDocument && options.ViewReport)
				prefix = Resources.Shell_ShellProgress_Ellipses + " ";
			else if (options.SaveReportDocument)
				prefix = Resources.Reports_SavingReport + " ";
			else if (options.ViewReport)
				prefix = Resources.Reports_ShowingReport + " ";

			// For example, a format of Pdf gives the saving text, then " [Pdf] ", the report word
			// and "...".
			string statusMessage = Resources.Shell_ShellProgress_Saving + " [" +
				options.ReportFormat + "] " + Resources.Reports_Report + "...";

			string tempDirectory = EVRALIXPath.ApplicationTemporaryDirectory;

			// The report is written before the processor starts, because the processor is only
			// handed the directory path, not the report object.
			report.Save(tempDirectory);

			// The prefix is placed unquoted, so it may split into several arguments, while the
			// status, the directory and the save location each stay one quoted argument.
			string arguments = prefix + QuoteArgument(statusMessage) + " " +
				QuoteArgument(tempDirectory.TrimEnd('\\')) + " " +
				QuoteArgument(options.ReportDocumentLocation);

			string processorPath = ReportUtilities.GetReportProcessorPath();

			// When the processor file is absent the report is still saved but nothing is started
			// and no error is raised.
			if (File.Exists(processorPath))
				System.Diagnostics.Process.Start(processorPath, arguments);
		}

		/// <summary>
		/// Quotes a value so that it is passed as a single command line argument.
		/// </summary>
		private static string QuoteArgument(string value)
		{
			// Follows the usual Windows rule for splitting a command line: backslashes count as
			// literal unless they come right before a quote or the closing quote.
			StringBuilder builder = new StringBuilder("\"");
			// Backslashes are counted rather than written at once, because how many to emit
			// depends on the next character.
			int backslashes = 0;

			// A null value is quoted as an empty argument, producing two quote characters.
			foreach (char c in value ?? string.Empty)
			{
				if (c == '\\')
				{
					backslashes++;
				}
				else if (c == '"')
				{
					// A run of n backslashes before a quote becomes 2n+1, so the quote is escaped;
					// for a\"b, n is 1 and the output is a\\\"b.
					builder.Append('\\', backslashes * 2 + 1);
					builder.Append(c);
					backslashes = 0;
				}
				else
				{
					// Before an ordinary character the counted backslashes are copied unchanged,
					// so C:\dir keeps its single backslash.
					builder.Append('\\', backslashes);
					builder.Append(c);
					backslashes = 0;
				}
			}

			// Trailing backslashes are doubled so they cannot escape the closing quote: C:\dir\
			// becomes "C:\dir\\".
			builder.Append('\\', backslashes * 2);
			builder.Append('"');

			return builder.ToString();
		}

		/// <summary>
		/// Generate the report headers section.
		/// </summary>
		private static void GenerateReportHeaders(TXTextReport report,
			SessionReportOptions options, WorkbenchSession session)
		{
			// In combined mode the unit and technician records share one list, and the DisplayUUT
			// and DisplayOperator flags are not consulted.
			if (options.GeneralOptions.CombineSections)
			{
				ListRecord[] records = session.UUT.GetListRecord(options,
					session.CollectedTestResults);
				ListRecord[] technicianRecords = session.Technician.GetListRecord(options,
					session.CollectedTestResults);
				// The combined array is sized to hold both sets; with 2 unit records and 3
				// technician records it has 5 slots, unit records first.
				ListRecord[] combinedRecords = new ListRecord[records.Length + technicianRecords.Length];
				int i = 0;

				for (; i < records.Length; i++)
					combinedRecords[i] = records[i];

				// The index i continues from where the first loop stopped, so i - records.Length
				// starts at 0 in technicianRecords.
				for (; i < combinedRecords.Length; i++)
					combinedRecords[i] = technicianRecords[i - records.Length];

				// When both sets are empty no list, label or MoveToEnd is added for the headers.
				if (combinedRecords.Length != 0)
				{
					report.DocumentObjects.Add(new SimpleListObject(combinedRecords, 120));
					report.DocumentObjects.Add(new MoveToEnd());
					report.DocumentObjects.Add(new TextObject(Resources.Technician_UnitUnderTest,
						FontStyle.Regular, 11, HorizontalAlignment.Left, "Arial"));
					report.DocumentObjects.Add(new MoveToEnd());
				}
			}
			else
			{
				if (options.GeneralOptions.DisplayUUT)
				{
					// In separate mode each list is added only when its own flag is set, and the
					// unit list is followed by the unit under test label.
					report.DocumentObjects.Add(new SimpleListObject(session.UUT.
						GetListRecord(options, session.CollectedTestResults), 120));
					report.DocumentObjects.Add(new MoveToEnd());
					report.DocumentObjects.Add(new TextObject(Resources.Technician_UnitUnderTest,
						FontStyle.Regular, 11, HorizontalAlignment.Left, "Arial"));
					report.DocumentObjects.Add(new MoveToEnd());
				}

				if (options.GeneralOptions.DisplayOperator)
				{
					report.DocumentObjects.Add(new SimpleListObject(session.Technician.
						GetListRecord(options, session.CollectedTestResults), 120));
					report.DocumentObjects.Add(new MoveToEnd());
				}
			}
		}

		private static void GenerateReportStatus(TXTextReport report,
			SessionReportOptions options, WorkbenchSession session,
			bool fullyIsolated, bool failuresDetected)
		{
			// Live sessions use the session's own start time, while history diagnoses use the end
			// date from the database details.
			if (options.DatabaseOptions.DatabaseDetails.IsHistoryDiagnosis == false)
			{
				report.DocumentObjects.Add(new TextObject(Resources.Session_Started,
					FontStyle.Bold, 11, HorizontalAlignment.Left, "Arial"));
				// GetDateTimeFormatString supplies a {0:...} placeholder, so the date is rendered
				// in the current culture's short patterns ahead of the resource text.
				report.DocumentObjects.Add(new TextObject(string.Format(GetDateTimeFormatString() +
					Resources.Session_Ended, session.SessionStarted),
					FontStyle.Regular, 11, HorizontalAlignment.Left, "Arial"));
			}
			else
			{
				report.DocumentObjects.Add(new TextObject(Resources.Session_Started,
					FontStyle.Bold, 11, HorizontalAlignment.Left, "Arial"));
				report.DocumentObjects.Add(new TextObject(string.Format(GetDateTimeFormatString() +
					Resources.Session_Ended, options.DatabaseOptions.DatabaseDetails.EndDate),
					FontStyle.Regular, 11, HorizontalAlignment.Left, "Arial"));
			}

			// The status heading and message appear only when the option is set; the timing text
			// above is always written.
			if (options.GeneralOptions.DisplaySessionStatus)
			{
				report.DocumentObjects.Add(new TextObject(Resources.Report_Status,
					FontStyle.Bold, 11, HorizontalAlignment.Left, "Arial"));

				// The isolated flag is the caller's testingComplete value; the four combinations
				// of it with failuresDetected select exactly one message.
				if (fullyIsolated == false)
				{
					if (failuresDetected)
						report.DocumentObjects.Add(new TextObject(Resources.Report_IDisolatedTo,
							FontStyle.Regular, 11, HorizontalAlignment.Left, "Arial"));
					else
						report.DocumentObjects.Add(new TextObject(Resources.Report_UnableToIsolate,
							FontStyle.Regular, 11, HorizontalAlignment.Left, "Arial"));
				}
				else
				{
					if (failuresDetected)
						report.DocumentObjects.Add(new TextObject(Resources.Report_FullyIsolated,
							FontStyle.Regular, 11, HorizontalAlignment.Left, "Arial"));
					else
						report.DocumentObjects.Add(new TextObject(Resources.Report_NoFailuresDetected,
							FontStyle.Regular, 11, HorizontalAlignment.Left, "Arial"));
				}
			}

			report.DocumentObjects.Add(new TextObject(Resources.Session_Ended,
				FontStyle.Regular, 11, HorizontalAlignment.Left, "Arial"));

			report.DocumentObjects.Add(new MoveToEnd());
		}

		/// <summary>
		/// Builds the format string for the session date and time
		/// </summary>
		/// <returns>Composite format string for one date and time argument</returns>
		private static string GetDateTimeFormatString()
		{
			CultureInfo ci = System.Threading.Thread.CurrentThread.CurrentCulture;

			// With en-US settings this returns {0:M/d/yyyy h:mm tt}, a composite format for one
			// argument that string.Format fills with a DateTime.
			return "{0:" + ci.DateTimeFormat.ShortDatePattern + " " + ci.DateTimeFormat.ShortTimePattern + "}";
		}

		private static void GenerateAllTestResults(TXTextReport report,
			SessionReportOptions options, ProjectData design, TestResults results)
		{
			// The option is checked again here, so the section is added only when display is set
			// to useful or all tests.
			if (options.GeneralOptions.DisplayTestResults == SessionReportTestResults.DisplayUseful ||
				options.GeneralOptions.DisplayTestResults == SessionReportTestResults.DisplayAll)
			{
				report.DocumentObjects.Add(new TextObject(Resources.Report_Tests,
					FontStyle.Bold, 11, HorizontalAlignment.Left, "Arial"));
				report.DocumentObjects.Add(new TextObject(Resources.Report_Summary,
					FontStyle.Regular, 11, HorizontalAlignment.Left, "Arial"));
				report.DocumentObjects.Add(new MoveToEnd());

				if (results != null)
				{
					// The four columns in order are description, time, method and outcome; the
					// widths are passed as the second argument and the first column is created
					// with true.
					TableColumn[] columns = new TableColumn[]
					{
						new TableColumn(Resources.Session_Description, 30, true),
						new TableColumn(Resources.Session_Time, 300, false),
						new TableColumn(Resources.Session_Method, 80, false),
						new TableColumn(Resources.Session_Outcome, 80, false),
					};
					TableObject table = new TableObject(columns);

					report.DocumentObjects.Add(table);

					// Index 0, the description, keeps its default alignment; the other three
					// columns are centred.
					table.Columns[1].CellValuesTextAlign = HorizontalAlignment.Center;
					table.Columns[2].CellValuesTextAlign = HorizontalAlignment.Center;
					table.Columns[3].CellValuesTextAlign = HorizontalAlignment.Center;

					table.UseAltRowColors = true;

					// Every result is listed in the order the collection enumerates them, with no
					// filtering by procedure.
					foreach (TestResult result in results)
					{
						TableRow row = table.CreateRow();
						row.Cells[0].Value = result.TestName;
						row.Cells[1].Value = Resources.Units_OnString + " " +
								result.StartDateTime;
						// ResultBy and Result are written with ToString, so the cells show their
						// names as they stand.
						row.Cells[2].Value = result.ResultBy.ToString();
						row.Cells[3].Value = result.Result.ToString();
					}
				}
			}

			report.DocumentObjects.Add(new MoveToEnd());
		}

		private static void GenerateUsefulTestResults(TXTextReport report,
			SessionReportOptions options, ProjectData design,
			TestResults results, DiagnosticProcedure procedure)
		{
			if (options.GeneralOptions.DisplayTestResults == SessionReportTestResults.DisplayUseful ||
				options.GeneralOptions.DisplayTestResults == SessionReportTestResults.DisplayAll)
			{
				report.DocumentObjects.Add(new TextObject(Resources.Report_UsefulTests,
					FontStyle.Bold, 11, HorizontalAlignment.Left, "Arial"));
				report.DocumentObjects.Add(new TextObject(Resources.Report_Summary,
					FontStyle.Regular, 11, HorizontalAlignment.Left, "Arial"));
				report.DocumentObjects.Add(new MoveToEnd());

				// With null results only the heading and summary text appear, followed by a
				// MoveToEnd.
				if (results != null)
				{
					TableColumn[] columns = new TableColumn[]
					{
						new TableColumn(Resources.Session_Description, 30, true),
						new TableColumn(Resources.Session_Time, 300, false),
						new TableColumn(Resources.Session_Method, 80, false),
						new TableColumn(Resources.Session_Outcome, 80, false)
					};

					TableObject table = new TableObject(columns);

					report.DocumentObjects.Add(table);

					table.Columns[1].CellValuesTextAlign = HorizontalAlignment.Center;
					table.Columns[2].CellValuesTextAlign = HorizontalAlignment.Center;
					table.Columns[3].CellValuesTextAlign = HorizontalAlignment.Center;

					table.UseAltRowColors = true;

					// A procedure made of independent procedures is walked once per part, all into
					// the same table; otherwise the procedure itself is walked.
					if (procedure.IsIndependentProcedures)
					{
						foreach (IndependentProcedure proc in procedure.IndependentDiagnosis)
							GenerateSequenceForProcedure(proc, results, design, table);
					}
					else
						GenerateSequenceForProcedure(procedure, results, design, table);
				}
			}

			report.DocumentObjects.Add(new MoveToEnd());
		}

		private static void GenerateSequenceForProcedure(ITroubleshootingProcedure procedure,
			TestResults results, ProjectData design, TableObject table)
		{
			// The walk begins at the procedure's start step and its recorded result, if any.
			AbstractStep nextStep = procedure.DiagnosticSteps.Find(procedure.StartDiagnosticStep_ID);
			TestResult result = results.GetTestResult(nextStep);

			// For an independent procedure the start step only adds rows when it passes both
			// checks below; its row is written here and the walk then moves on along a fail branch
			// before the loop.
			if (procedure is IndependentProcedure)
			{
				if (TestResult.HasResult(result))
					return;

				if (result == null || result.Result != Result.Failure)
					return;

				TableRow row = table.CreateRow();

				row.Cells[0].Value = result.TestName;
				row.Cells[1].Value = Resources.Units_OnString + " " + result.StartDateTime;
				row.Cells[2].Value = result.ResultBy.ToString();
				row.Cells[3].Value = result.Result.ToString();

				// With one fail branch it is taken directly; with several, the first branch whose
				// IsFailingResult accepts the result is taken, and if none does the walk stays on
				// the start step.
				if (nextStep.NextFailSteps.Count == 1)
				{
					nextStep = nextStep.NextFailSteps[0];
					result = results.GetTestResult(nextStep);
				}
				else if (nextStep.NextFailSteps.Count > 1)
				{
					foreach (AbstractStep step in nextStep.NextFailSteps)
					{
						if (step.IsFailingResult(result))
						{
							nextStep = step;
							result = results.GetTestResult(nextStep);
							break;
						}
					}
				}
			}

			// The walk writes a row for each Test step that has a recorded result and stops at the
			// first step with no result or of another execution type.
			while (result != null && nextStep.Execution.type == ExecutionType.Test)
			{
				TableRow row = table.CreateRow();

				row.Cells[0].Value = result.TestName;
				row.Cells[1].Value = Resources.Units_OnString + " " + result.StartDateTime;
				row.Cells[2].Value = result.ResultBy.ToString();
				row.Cells[3].Value = result.Result.ToString();

				// Passed moves along the single pass step and Failure along a fail branch; any
				// other outcome ends the walk.
				if (result.Result == Result.Passed)
				{
					nextStep = nextStep.NextPassStep;
				}
				else if (result.Result == Result.Failure)
				{
					// A single fail branch is followed without checking it against the result.
					if (nextStep.NextFailSteps.Count == 1)
						nextStep = nextStep.NextFailSteps[0];
					else if (nextStep.NextFailSteps.Count > 1)
					{
						// If no fail branch matches, nextStep becomes null and the walk ends.
						AbstractStep failedStep = nextStep;
						nextStep = null;
						foreach (AbstractStep step in failedStep.NextFailSteps)
						{
							if (step.IsFailingResult(result))
							{
								nextStep = step;
								break;
							}
						}
					}
					else
						nextStep = null;
				}
				else
					nextStep = null;

				// When no next step is chosen, result becomes null and the loop condition ends the
				// walk.
				result = (nextStep != null) ? results.GetTestResult(nextStep) : null;
			}
		}

		/// <summary>
		/// Generate the list of suspects.
		/// </summary>
		private static void GenerateSuspectList(TXTextReport report, SessionReportOptions options,
			ProjectData design, SuspectedFailures suspects, bool testingComplete)
		{
			//
			// STEP 3: GENERATE THE LIST OF SUSPECTS IF ANY WERE FOUND
			//
			if (suspects != null)
			{
				// noResult decides whether the suspect table is built; it is true only when all
				// three suspect collections are empty.
				bool noResult;

				if (suspects.SuspectedFailureModes.Count == 0 &&
					suspects.SuspectedFunctions.Count == 0 &&
					suspects.RepairItems.Count == 0)
				{
					// With no suspects, a completed test reports that no failures were found, and
					// an incomplete one that there are no results; both are written in green.
					if (testingComplete)
					{
						report.DocumentObjects.Add(new TextObject(
							Resources.Report_NoFailuresFound, FontStyle.Bold,
							11, Color.Green, HorizontalAlignment.Left, "Arial"));

						noResult = true;
					}
					else
					{
						report.DocumentObjects.Add(new TextObject(Resources.Report_NoResults,
							FontStyle.Bold, 11, Color.Green, HorizontalAlignment.Left, "Arial"));

						noResult = true;
					}
				}
				else if (testingComplete)
				{
					// With suspects present, the heading says whether they come after full
					// analysis or before it, based on testingComplete.
					report.DocumentObjects.Add(new TextObject(Resources.Report_SuspectsAfterAnalysis,
						FontStyle.Bold, 11, HorizontalAlignment.Left, "Arial"));

					noResult = false;
				}
				else
				{
					report.DocumentObjects.Add(new TextObject(Resources.Report_SuspectsBeforeAnalysis,
						FontStyle.Bold, 11, HorizontalAlignment.Left, "Arial"));

					noResult = false;
				}

				report.DocumentObjects.Add(new TextObject(Resources.Report_ProbableFailure,
					FontStyle.Regular, 11, HorizontalAlignment.Left, "Arial"));

				if (noResult == false)
				{
					// The table starts with only the suspect column; the optional cost, time and
					// probability columns are appended in that order, which AddToTable relies on
					// when it fills cells by index.
					TableColumn[] columns = new TableColumn[1]
					{
						new TableColumn(Resources.Report_SuspectedFailure, 100, true)
					};

					TableObject table = new TableObject(columns);

					report.DocumentObjects.Add(table);

					if (options.GeneralOptions.DisplayCost)
						table.Columns.Add(new TableColumn(Resources.Report_Cost, 200, false));
					if (options.GeneralOptions.DisplayTime)
						table.Columns.Add(new TableColumn(Resources.Report_Time, 200, false));
					if (options.GeneralOptions.DisplayProbability)
						table.Columns.Add(new TableColumn(Resources.Report_Probability, 260, false));

					// Setup chain for sorting
					int i, j, k, count;
					// chainBase is an empty root item whose Children collect every suspect, so one
					// sort call can order them all.
					SuspectItem chainBase = new SuspectItem(null, 0,
						new SuspectedConnectionCollection(), new SuspectedConnectionCollection());

					// Failure modes
					for (i = 0, count = suspects.SuspectedFailureModes.Count; i < count; i++)
					{
						// Failure modes whose ParentItemObject is null are skipped, so they never
						// appear in the table.
						FailureMode failureMode = design.FailureModes.Find(suspects.SuspectedFailureModes[i].SuspectID);

						if (failureMode.ParentItemObject != null)
						{
							// FindSuspect gets an item for the failure mode using the repair items
							// and the full suspect set, and CollectSuspects files it into the
							// root's children.
							SuspectItem contextItem = SuspectItem.FindSuspect(failureMode, suspects.RepairItems, suspects);
							SuspectItem.CollectSuspects(chainBase.Children, contextItem);
						}
					}

					// Functions
					for (j = 0, count = suspects.SuspectedFunctions.Count; j < count; j++)
					{
						Function function = design.Functions.Find(suspects.SuspectedFunctions[j].SuspectID);

						// Functions are collected the same way as failure modes, again skipping
						// those without a parent item.
						if (function.ParentItemObject != null)
						{
							SuspectItem contextItem = SuspectItem.FindSuspect(function, suspects.RepairItems, suspects);
							SuspectItem.CollectSuspects(chainBase.Children, contextItem);
						}
					}

					// Items and Repair Items
					for (k = 0, count = suspects.RepairItems.Count; k < count; k++)
					{
						// Each repair item is looked up in the design's items and wrapped with
						// CreateSuspect, passing null as its second argument, before being
						// collected.
						SuspectItem contextItem = SuspectItem.CreateSuspect(
							design.Items.Find(suspects.RepairItems[k].SuspectID),
							null, suspects.RepairItems, suspects);
						SuspectItem.CollectSuspects(chainBase.Children, contextItem);
					}

					// Sort and add the resulting items to the table
					try
					{
						// Sorting and writing share one try block, so an error in either one is
						// traced and the table stays as far as it was filled.
						chainBase.SortByProbability();
						AddToTable(options, table, chainBase.Children, 0, false);
					}
					catch (Exception ex)
					{
						Trace.TraceError(ExceptionLogger.GetAllExceptionMessages(ex));
					}
				}
			}
			else
			{
				// A null suspect set gives the no suspects heading and no table.
				report.DocumentObjects.Add(new TextObject(Resources.Report_NoSuspectsFound,
					FontStyle.Bold, 11, HorizontalAlignment.Left, "Arial"));
				report.DocumentObjects.Add(new TextObject(Resources.Report_ProbableFailure,
					FontStyle.Regular, 11, HorizontalAlignment.Left, "Arial"));
			}

			report.DocumentObjects.Add(new MoveToEnd());
		}

		private static void GenerateRepairsList(TXTextReport report,
			SessionReportOptions options, List<SessionReportRepair> repairs)
		{
			// The whole repairs section, heading included, is left out when the display option is
			// None.
			if (options.DatabaseOptions.DisplayRepairs != DisplayRepairType.None)
			{
				report.DocumentObjects.Add(new TextObject(Resources.Report_Repairs,
					FontStyle.Bold, 11, Color.Blue,
					HorizontalAlignment.Left, Resources.StandardUnderLine));
				report.DocumentObjects.Add(new MoveToEnd());

				// An empty repair list gives a blue message in place of the table.
				if (repairs.Count > 0)
				{
					TableColumn[] columns = new TableColumn[]
					{
						new TableColumn(Resources.RepairType, 175, true),
						new TableColumn(Resources.Form_Description, 135, false)
					};

					TableObject table = new TableObject(columns);

					report.DocumentObjects.Add(table);
					table.UseAltRowColors = true;

					foreach (SessionReportRepair repair in repairs)
					{
						TableRow rowDescription = table.CreateRow();
						rowDescription.Cells[0].Value = repair.Name;
						rowDescription.Cells[1].Value = repair.Description;
						// A repair with non-blank comments gets an extra row at tree level 1 that
						// spans the row and holds the comments.
						if (!string.IsNullOrWhiteSpace(repair.Comments))
						{
							TableRow rowComments = table.CreateRow();
							rowComments.Cells[0].Value = repair.Comments;
							rowComments.TreeLevel = 1;
							rowComments.SpanRow = true;
						}
					}
				}
				else
				{
					report.DocumentObjects.Add(new TextObject(Resources.Report_NoRepairsAvailable,
						FontStyle.Bold, 11, Color.Blue,
						HorizontalAlignment.Left, Resources.StandardUnderLine));
				}

				report.DocumentObjects.Add(new MoveToEnd());
			}
		}

		private static void GenerateSessionResolutions(TXTextReport report, string title,
			SessionReportOptions options, List<SessionReportResolution> resolutions, bool showDate)
		{
			// Session resolutions are shown for any display setting above None, while the history
			// section uses its own boolean option.
			AddResolutions(report, options.DatabaseOptions.DisplayResolutions > DisplayResolutionType.None,
				title, Resources.Report_ResoultionsNotFound, resolutions, showDate);
		}

		private static void GenerateHistoryResolutions(TXTextReport report, string title,
			SessionReportOptions options, List<SessionReportResolution> resolutions)
		{
			AddResolutions(report, options.DatabaseOptions.DisplayResolutionHistory,
				title, Resources.Report_HistoryNotFound, resolutions, false);
		}

		private static void AddResolutions(TXTextReport report, bool displaySection, string title,
			string notFoundMessage, List<SessionReportResolution> resolutions, bool showDate)
		{
			// When the section is hidden only a MoveToEnd is added, so the layout still moves on.
			if (displaySection)
			{
				report.DocumentObjects.Add(new MoveToEnd());
				report.DocumentObjects.Add(new TextObject($"{Resources.Report_Resolutions}{title}{Resources.Report_Resolutions}",
					FontStyle.Bold, 11, Color.Blue,
					HorizontalAlignment.Left, Resources.StandardUnderLine));
				report.DocumentObjects.Add(new TextObject(Resources.Report_Resolutions,
					FontStyle.Regular, 11, Color.Blue,
					HorizontalAlignment.Left, Resources.StandardUnderLine));

				if (resolutions.Count > 0)
				{
					report.DocumentObjects.Add(new MoveToEnd());

					// The second column holds the entry date when showDate is true and the repair
					// count otherwise; session resolutions pass true and history passes false.
					string secondColumnTitle = (showDate == true) ? Resources.Date : Resources.Repairs;

					TableColumn[] columns = new TableColumn[]
					{
						new TableColumn(Resources.Resolution, 150, true),
						new TableColumn(secondColumnTitle, 110, false)
					};

					TableObject table = new TableObject(columns);

					report.DocumentObjects.Add(table);
					table.UseAltRowColors = true;

					foreach (SessionReportResolution resolution in resolutions)
					{
						TableRow rowResolution = table.CreateRow();
						// Each resolution row sits at tree level 0 and shows its category and
						// type, with its repairs listed under it at level 1 as spanning rows.
						rowResolution.Cells[0].Value = $"{Resources.Resolution} {resolution.ResolutionCategory}: {resolution.ResolutionType}";
						rowResolution.Cells[1].Value = (showDate == true) ? resolution.EnteredOn.ToString() : resolution.Count.ToString();
						rowResolution.TreeLevel = 0;

						foreach (SessionReportRepair repair in resolution.Repairs)
						{
							TableRow rowRepair = table.CreateRow();
							rowRepair.Cells[0].Value = repair.Name;
							rowRepair.TreeLevel = 1;
							rowRepair.SpanRow = true;
						}
					}

					report.DocumentObjects.Add(new MoveToEnd());
				}
				else
				{
					// The message passed in by the caller is used when the list is empty.
					report.DocumentObjects.Add(new TextObject(notFoundMessage + Resources.Report_Resolutions,
						FontStyle.Regular, 11, Color.Blue,
						HorizontalAlignment.Left, Resources.StandardUnderLine));
					report.DocumentObjects.Add(new MoveToEnd());
				}
			}
			else
			{
				report.DocumentObjects.Add(new MoveToEnd());
			}
		}

		/// <summary>
		/// Adds the items of the list to the table, followed by the children of
		/// each item when root failures are displayed.
		/// </summary>
		private static void AddToTable(SessionReportOptions options, TableObject table,
			List<object> list, int level, bool altColor)
		{
			//
			// Get the total weight
			//
			double accumulatedWeight = 0;

			// Only SuspectItem entries count towards the total; item lists, functions and failure
			// modes in the same list add nothing.
			foreach (var item in list)
			{
				if (item is SuspectItem suspect)
					accumulatedWeight += suspect.FailProbability;
			}

			// A zero total is replaced by 0.1 so the percentage division below never divides by
			// zero; the percentages in such a list are then all 0.
			if (accumulatedWeight == 0)
				accumulatedWeight = 0.1;

			//
			// Add the items to the table
			//
			foreach (var item in list)
			{
				// Every entry gets one row at the given level, whatever its type, before any of
				// its children are added.
				var row = table.CreateRow();
				row.TreeLevel = level;

				if (item is SuspectItem suspect)
				{
					IItemObject itemObject = suspect.Item;

					if (itemObject != null)
					{
						// The first cell holds the qualified name followed by the item's name;
						// with a null item it stays empty.
						string itemname = itemObject.BuildQualifiedName();

						row.Cells[0].Value = itemname + " " + itemObject.Name;
					}

					// Cells after the first are filled in the order the optional columns were
					// added, so index moves on only for the columns that exist.
					int index = 1;

					if (options.GeneralOptions.DisplayCost)
					{
						row.Cells[index].Value = Resources.Report_ColonSpace + suspect.MinProbability;
						++index;
					}

					if (options.GeneralOptions.DisplayTime)
					{
						row.Cells[index].Value = Resources.Report_ColonSpace + suspect.MaxProbability;
						++index;
					}

					if (options.GeneralOptions.DisplayProbability)
					{
						// Each probability is a percentage of its siblings' total; for siblings
						// 0.3 and 0.1 the total is 0.4 and they show 75 and 25.
						var probability = suspect.FailProbability * 100f / accumulatedWeight;

						// Values below 0.1 percent are shown with a resource text instead of the
						// number.
						if (probability < 0.1)
							row.Cells[index].Value = Resources.Report_LessThanTenth;
						else
							row.Cells[index].Value = Resources.Report_ColonSpace + probability;
					}

					// Children are sorted by name and written right after their parent one level
					// deeper, so each list's percentages are computed within that list only.
					if (options.GeneralOptions.DisplayRootFailures)
					{
						if (suspect.Children.Count > 0)
						{
							suspect.SortByName();
							AddToTable(options, table, suspect.Children, level + 1, altColor);
						}
					}
				}
				else if (item is ItemList itemList)
				{
					IItemObject itemObjectList = itemList.Item;

					if (itemObjectList != null)
					{
						string itemnameList = itemObjectList.Name;

						row.Cells[0].Value = itemnameList;
					}

					if (options.GeneralOptions.DisplayRootFailures)
					{
						if (itemList.Children.Count > 0)
						{
							// Item list children are written before this row is set to span, at
							// the next level down.
							itemList.SortByName();
							AddToTable(options, table, itemList.Children, level + 1, altColor);
						}
					}

					row.SpanRow = true;
				}
				else if (item is Function function)
				{
					// Functions show their name in red and failure modes theirs in blue, each on a
					// spanning row with no further children.
					row.Cells[0].Value = function.Name;
					row.Cells[0].TextColor = Colors.Red.ToColor();
					row.SpanRow = true;
				}
				else if (item is FailureMode mode)
				{
					row.Cells[0].Value = mode.Name;
					row.Cells[0].TextColor = Colors.Blue.ToColor();
					row.SpanRow = true;
				}
			}
		}
	}
}
