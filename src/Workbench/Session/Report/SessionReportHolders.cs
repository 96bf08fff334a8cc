using System;
using System.Diagnostics;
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

    internal static class CrapLog
    {
        public static void Report(string message) => Trace.TraceError(message);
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
        /// <summary>Compares names part by part: runs of digits by value, the rest by culture, ignoring case.</summary>
        public static int partcomp(string a, string b)
        {
            if (a == null || b == null) return a == null ? (b == null ? 0 : -1) : 1;
            int i = 0, j = 0;
            while (i < a.Length && j < b.Length)
            {
                if (char.IsDigit(a[i]) && char.IsDigit(b[j]))
                {
                    int si = i, sj = j;
                    while (i < a.Length && char.IsDigit(a[i])) i++;
                    while (j < b.Length && char.IsDigit(b[j])) j++;
                    string na = a.Substring(si, i - si).TrimStart('0'), nb = b.Substring(sj, j - sj).TrimStart('0');
                    int c = na.Length != nb.Length ? na.Length.CompareTo(nb.Length) : string.CompareOrdinal(na, nb);
                    if (c != 0) return c;
                }
                else
                {
                    int c = string.Compare(a[i].ToString(), b[j].ToString(), StringComparison.CurrentCultureIgnoreCase);
                    if (c != 0) return c;
                    i++; j++;
                }
            }
            return (a.Length - i).CompareTo(b.Length - j);
        }
    }
}
