using System;
using System.Drawing;

namespace EVRALIX.Workbench.Session.Report
{
    // Report captions of the session report (version 1 keys), in English; Translator hands them back as they are.
    internal static class StringConstants
    {
        public const string AllTestResults = "All test results";
        public const string AlronixCount_ColumnHeader = "Count";
        public const string AlronixPreciseDate_ColumnHeader = "Date";
        public const string AlronixResolution_CategoryAndType = "{0} / {1}";
        public const string AlronixResolution_ColumnHeader = "Resolution";
        public const string BenchDotSedt = "Workbench session {0}";
        public const string ColonSpace = ": ";
        public const string DASHDataSource = "DASH database";
        public const string DateFormatStart = "";
        public const string DateTimeDot = " ";
        public const string DetectableFailureInformationNotFound = "Detectable failure information not found";
        public const string DownstreamConnections = "Downstream connections";
        public const string DynamicProcedureNotIsolated = "Dynamic procedure not isolated";
        public const string DynamicProcedureRetestResult = "Dynamic procedure retest result";
        public const string DynamicRecoveredJustification = "{0:0.0}%";
        public const string EmDashWithSpaces = " — ";
        public const string GuaranteedProbableFailureP = "Probable failure (%)";
        public const string HTMLSpace = "";
        public const string HistoryResolutions = "History resolutions";
        public const string IncompleteIsolationSuspectedFailure = "Incomplete isolation suspected failure";
        public const string IncompleteIsolationSuspectedFunctionOrFailureMode = "Incomplete isolation suspected function or failure mode";
        public const string IndependentProcedureSessionProcedure = "Independent procedure session procedure";
        public const string IsolationCompleteSuspectedFailure = "Isolation complete suspected failure";
        public const string IsolationCompleteSuspectedFunctionOrFailureMode = "Isolation complete suspected function or failure mode";
        public const string IsolationStatusFailureDetected = "Isolation status failure detected";
        public const string IsolationStatusIncomplete = "Isolation status incomplete";
        public const string IsolationStatusIncompleteFailureDetected = "Isolation status incomplete failure detected";
        public const string IsolationStatusNoFailures = "Isolation status no failures";
        public const string KB = "KB: ";
        public const string NoHistoryResolutions = "No history resolutions";
        public const string NoRepairEntriesFound = "No repair entries found";
        public const string NoResolutionEntriesFound = "No resolution entries found";
        public const string NotFound = "Not found";
        public const string ProcedureNotIsolated = "Procedure not isolated";
        public const string ProcedureRetestResult = "Procedure retest result";
        public const string RepairEntryComments = "Repair entry comments";
        public const string RepairTable_Heading_Comment = "Comment";
        public const string RepairTable_Heading_Name = "Name";
        public const string Repairs = "Repairs";
        public const string RepairsEnteredBy = "{0} repair(s) entered on {1}";
        public const string RepairsSubtitle = "Repairs subtitle";
        public const string ReportViewerTitle = "Session report {0}";
        public const string ResultBy = "Result by";
        public const string ResultValue = "Result value";
        public const string SavedResult = "Saved result";
        public const string SessionReportSubtitle = "Session report subtitle";
        public const string SessionResolution = "Session resolution";
        public const string SessionResultWithDot = "{0}";
        public const string SessionStatus = "Session status";
        public const string StartDateTime = "Start date time";
        public const string Started = "Started";
        public const string Step = "Step: {0}";
        public const string SubProcedure = "Sub procedure";
        public const string TechnicianHeader = "Technician header";
        public const string TestName = "Test name";
        public const string TestResultsHeader = "Test results header";
        public const string TitleCost = "Title cost";
        public const string TitleDR = "Data source";
        public const string TitleProbability = "Title probability";
        public const string TitleSeparator = " - ";
        public const string TitleSuspectFailureCauses = "Title suspect failure causes";
        public const string TitleTime = "Title time";
        public const string Total = "{0:0.0}%";
        public const string UUT = "UUT";
        public const string UpstreamConnections = "Upstream connections";
        public const string UsefulTestResults = "Useful test results";
        public const string WorkbenchDataSource = "Workbench";
        public const string percentMargin = "{0:0.0}%";
        public const string zero05percent = "< 0.05%";
    }

    internal static class Translator
    {
        public static string GetResourceString(string text) => text;
    }

    // Report captions of the session report (version 2).
    internal static class Resources
    {
        public const string Date = "Date";
        public const string Form_Description = "Description";
        public const string RepairType = "Repair type";
        public const string Repairs = "Repairs";
        public const string Report_ColonSpace = ": ";
        public const string Report_Cost = "Cost";
        public const string Report_Diagnosis = "Diagnosis";
        public const string Report_FullyIsolated = "Fully isolated";
        public const string Report_History = "History";
        public const string Report_HistoryNotFound = "History not found";
        public const string Report_IDisolatedTo = "Isolated to";
        public const string Report_LessThanTenth = "< 0.1";
        public const string Report_NoFailuresDetected = "No failures detected";
        public const string Report_NoFailuresFound = "No failures found";
        public const string Report_NoRepairsAvailable = "No repairs available";
        public const string Report_NoResults = "No results";
        public const string Report_NoSuspectsFound = "No suspects found";
        public const string Report_Probability = "Probability";
        public const string Report_ProbableFailure = "Probable failure";
        public const string Report_Procedure = "Procedure";
        public const string Report_Repairs = "Repairs";
        public const string Report_Resolutions = "Resolutions";
        public const string Report_ResoultionsNotFound = "No resolutions found.";
        public const string Report_Status = "Status";
        public const string Report_Summary = "Summary";
        public const string Report_SuspectedFailure = "Suspected failure";
        public const string Report_SuspectsAfterAnalysis = "Suspects after analysis";
        public const string Report_SuspectsBeforeAnalysis = "Suspects before analysis";
        public const string Report_Tests = "Tests";
        public const string Report_Time = "Time";
        public const string Report_UnableToIsolate = "Unable to isolate";
        public const string Report_UsefulTests = "Useful tests";
        public const string Reports_Report = "Report";
        public const string Reports_SavingReport = "Saving report";
        public const string Reports_ShowingReport = "Showing report";
        public const string Resolution = "Resolution";
        public const string Session_Description = "Description";
        public const string Session_Ended = "Ended";
        public const string Session_Method = "Method";
        public const string Session_Outcome = "Outcome";
        public const string Session_Started = "Started";
        public const string Session_Time = "Time";
        public const string Shell_ShellProgress_Ellipses = "...";
        public const string Shell_ShellProgress_Saving = "Shell progress saving";
        public const string StandardUnderLine = "________________";
        public const string Technician_UnitUnderTest = "Unit Under Test";
        public const string Units_OnString = " on ";
        public const string Untitled = "Untitled";
    }
}
