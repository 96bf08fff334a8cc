using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace EVRALIX.Workbench.Session.Report
{
    internal static class CommonConstants
    {
        /// <summary>Width (points) of a two-column caption/value table.</summary>
        public const float HalfWidth = 234f;
        /// <summary>Top and bottom page margin, hundredths of an inch.</summary>
        public const int TopBottomMargin = 50;
        public static readonly Color EmptyCell = Color.FromArgb(240, 240, 240);
        public static readonly Color WhiteCell = Color.White;
    }

    internal static class TabHeader
    {
        internal static class Fonts { public const string Regular = "Arial"; }
        internal static class FontSizes { public const float Large = 16f, Medium = 12f, Normal = 10f; }
    }

    /// <summary>An error met while building a report, shown to the user.</summary>
    internal sealed class ReportError
    {
        private readonly Exception _error;
        public ReportError(Exception error) { _error = error; }
        public void Display() => MessageBox.Show(_error.Message, "Session report", MessageBoxButtons.OK, MessageBoxIcon.Error);
    }

    internal static class ErrorUtilities
    {
        public static ReportError HandleGeneralException(Exception error)
        {
            error.Log();
            return new ReportError(error);
        }
    }

    internal static class EVRALIXPath
    {
        /// <summary>The application's folder under the user's temporary folder (made when missing).</summary>
        public static string ApplicationTemporaryDirectory => Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "EVRALIX")).FullName;
    }

    internal static class ReportUtilities
    {
        /// <summary>The report processor program beside the application.</summary>
        public static string GetReportProcessorPath() => Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ReportProcessor.exe");
    }
}

namespace EVRALIX.Workbench.Session.Report.Columns
{
    /// <summary>Fixed column widths (points) of the session report tables.</summary>
    internal static class TableColumn
    {
        public const int TestNumberColumn = 40, ResultColumn = 60, TestResultByColumn = 70;
        public const int ResultRunColumn = 60, ExpectedResultColumn = 90, IterationCountColumn = 50;
    }
}

namespace EVRALIX.Workbench
{
    internal static class StringUtil
    {
        public static int partcomp(string a, string b) => EVRALIX.Project.Maintenance.StringUtil.partcomp(a, b);
    }
}
