using EVRALIX.Common;
using System.IO;
using System.Linq;

namespace EVRALIX.Workbench.Session.Report
{
    /// <summary>
    /// A class for building and outputting the Workbench Session Report - an html-based report summarising all relevant details from a particular Workbench session
    /// </summary>
    internal static class WorkbenchSessionReport
    {
        /// <summary>
        /// Writes a report using <see cref="WorkbenchSessionReportVersion2"/>
        /// </summary>
        public static void WriteReport(WorkbenchDiagnostic diag, WorkbenchSession session,
            EVRALIX.Common.VisualStyle visualStyle, SessionReportOptions reportOptions, Stream writeTo = null)
        {
            // Only the layout-version-2 path; all other entry points here use version 1. A null
            // stream is passed straight through, so where the output goes is decided by the
            // version 2 generator.
            WorkbenchSessionReportVersion2.GenerateSessionReport(diag, session, visualStyle, reportOptions, writeTo);
        }

        /// <summary>
        /// Writes a report using <see cref="WorkbenchSessionReportVersion1"/>
        /// </summary>
        public static void WriteDefaultReport(WorkbenchDiagnostic diag, WorkbenchSession session, VisualStyle visualStyle)
        {
            //Select the mode to read from the database depending on the user being administrator
            var dbd = new SessionDatabaseDetails(
                (UserPermissionDetails.IsAdminUser) ? SessionDatabaseDetails.ReadMode.XML : SessionDatabaseDetails.ReadMode.Database,
                FileLocation.ReportsFolder, FileLocation.ReportsFolder);

            // Default entries are filled only after the read mode and both folders are set in the
            // constructor, so they are populated against the reports folder.
            dbd.PopulateDefaultEntries();

            //Write the report using version 1.
            WorkbenchSessionReportVersion1.GenerateReports(diag, session, dbd, visualStyle);
        }

        /// <summary>
        /// Writes a report using <see cref="WorkbenchSessionReportVersion1"/>
        /// </summary>
        public static void WriteReportWithDetails(WorkbenchDiagnostic diag, WorkbenchSession session,
            SessionDatabaseDetails databaseDetails, VisualStyle visualStyle)
        {
            //Write the report using version 1.
            WorkbenchSessionReportVersion1.GenerateReports(diag, session, databaseDetails, visualStyle);
        }

        /// <summary>
        /// Writes a report using <see cref="WorkbenchSessionReportVersion1"/>
        /// </summary>
        public static void WriteLegacyReport(WorkbenchDiagnostic diag, WorkbenchSession session,
            VisualStyle visualStyle, SessionReportOptions reportOptions, Stream writeTo = null)
        {
            // Unlike the overloads that take database details, this leaves
            // reportOptions.DatabaseOptions as the caller supplied it.
            WorkbenchSessionReportVersion1.GenerateReport(diag, session, visualStyle, reportOptions, writeTo);
        }

        /// <summary>
        /// Writes a report using <see cref="WorkbenchSessionReportVersion1"/>
        /// </summary>
        public static void WriteReportWithOptions(WorkbenchDiagnostic diag, WorkbenchSession session,
            SessionDatabaseDetails databaseDetails, VisualStyle visualStyle,
            SessionReportOptions reportOptions, Stream writeTo = null)
        {
            // This overwrites any database details already on the caller's options object, and the
            // caller sees the change after return. reportOptions and its DatabaseOptions must be
            // non-null here, or this line throws before any report is written.
            reportOptions.DatabaseOptions.DatabaseDetails = databaseDetails;

            //Write the report using version 1.
            WorkbenchSessionReportVersion1.GenerateReport(diag, session, visualStyle, reportOptions, writeTo);
        }
    }
}
