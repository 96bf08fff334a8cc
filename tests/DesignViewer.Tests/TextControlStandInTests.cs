using System;
using System.IO;
using System.Reflection;
using EVRALIX.Draw;
using TXTextControl;
using Xunit;

namespace DesignViewer.Tests
{
    /// <summary>The program's own TX and PDF helpers (internal, so reached by reflection) over the TX and O2S stand-ins.</summary>
    public class TextControlStandInTests
    {
        static object Call(string type, string method, params object[] args) =>
            typeof(Scale).Assembly.GetType(type, true).GetMethod(method, BindingFlags.Public | BindingFlags.Static).Invoke(null, args);

        static string Temp(string extension) => Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + extension);

        [Fact]
        public void DocumentWithWideTableLoadsFromDocxAndAutoFitPicksPageView()
        {
            string docx = Temp(".docx"), txt = Temp(".txt");
            try
            {
                using (var report = new TextControl())
                {
                    report.Tables.Add(2, 3);
                    report.Tables.GetItem(0).Cells.GetItem(1, 2).Text = "Caption";
                    report.Selection.Start = report.Tables.GetItem(0).Cells.GetItem(2, 1).Start - 1;
                    report.Tables.GetItem(0).Rows.Remove();
                    report.Save(docx, StreamType.WordprocessingML, new SaveSettings { DocumentTitle = "Report" });
                }
                File.WriteAllText(txt, "one line");

                using (var view = new TextControl { Width = 300, ViewMode = ViewMode.Normal })
                {
                    Call("TXTextControl.TXTextControlEx", "LoadFromStream", view, docx, StreamType.WordprocessingML);
                    Call("TXTextControl.TXTextControlEx", "AutoFitView", view);
                    Assert.Equal(ViewMode.PageView, view.ViewMode);
                    Assert.Equal(1, view.Tables.GetItem(0).Rows.Count);
                    Assert.Contains("Caption", view.Text);

                    Call("TXTextControl.TXTextControlEx", "LoadFromStream", view, txt, StreamType.PlainText);
                    Call("TXTextControl.TXTextControlEx", "AutoFitView", view);
                    Assert.Equal(ViewMode.Normal, view.ViewMode);
                    Assert.Throws<NotSupportedException>(() => view.Load(new byte[4], BinaryStreamType.InternalUnicodeFormat));
                }
            }
            finally
            {
                File.Delete(docx);
                File.Delete(txt);
            }
        }

        [Fact]
        public void ReportTableCaptionColumnFitsItsBoldCaptions()
        {
            using (var report = new TextControl())
            {
                var records = new[] { new EVRALIX.Workbench.Reports.ReportRecord("Serial number", "A-100", false, null) };
                Call("EVRALIX.Workbench.Reports.TextControlExtensions", "FillReportTable", report, records, 234f);
                Table table = report.Tables.GetItem(0);
                // A caption of some 60 pixels at 96 DPI is close to 50 points, i.e. about 1000 twips.
                Assert.InRange(table.Columns.GetItem(1).Width, 600, 2000);
                report.Selection.Start = table.Cells.GetItem(1, 1).Start;
                Assert.True(report.Selection.Bold);
                report.Selection.Start = table.Cells.GetItem(1, 2).Start;
                Assert.False(report.Selection.Bold);
            }
        }

        [Fact]
        public void TextSavedAsPdfCountsItsPagesThroughImageUtil()
        {
            string pdf = Temp(".pdf");
            try
            {
                using (var report = new TextControl())
                {
                    for (int i = 0; i < 100; i++)
                        report.TextFields.Add(new TextField("Line " + i + "\n"));
                    report.Selection.Start = 0;
                    report.Selection.Length = 4;
                    report.Selection.Bold = true;
                    report.Save(pdf, StreamType.AdobePDF, new SaveSettings());
                }
                Assert.Equal(2, Call("EVRALIX.Draw.ImagesUtils.ImageUtil", "CountPages", pdf, ""));
                Assert.Equal(0, Call("EVRALIX.Draw.ImagesUtils.ImageUtil", "CountPages", Temp(".png"), ""));
            }
            finally
            {
                File.Delete(pdf);
            }
        }
    }
}
