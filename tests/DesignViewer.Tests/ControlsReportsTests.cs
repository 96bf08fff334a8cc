using System;
using System.Collections;
using System.Drawing;
using System.IO;
using System.Reflection;
using EVRALIX.Draw;
using Xunit;

namespace DesignViewer.Tests
{
    /// <summary>The report document model (internal, so reached by reflection): saved with Save, read back with Load.</summary>
    public class ControlsReportsTests
    {
        static readonly Assembly App = typeof(Scale).Assembly;
        static Type T(string name) => App.GetType("EVRALIX.Reports." + name, true);
        static object New(string type, params object[] args) =>
            Activator.CreateInstance(T(type), BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, args, null);
        static object Get(object o, string property) => o.GetType().GetProperty(property).GetValue(o);
        static object Call(object o, string method, params object[] args) => o.GetType().GetMethod(method, Array.ConvertAll(args, a => a.GetType())).Invoke(o, args);

        [Fact]
        public void SavedReportReadsBackWithItsObjects()
        {
            string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".xml");
            var report = New("TXTextReport", "Session 1", New("PageMargins", 0.5, 0.75, 1.0, 1.25));
            var objects = (IList)Get(report, "DocumentObjects");
            objects.Add(New("TextObject", "Total $5", FontStyle.Bold | FontStyle.Italic, 14.5f, Color.Red, Enum.Parse(T("HorizontalAlignment"), "Center"), "Verdana"));
            var records = Array.CreateInstance(T("ListRecord"), 2);
            records.SetValue(New("ListRecord", "Unit", "UUT-7", true, null), 0);
            records.SetValue(New("ListRecord", "Operator", "", false, null), 1);
            objects.Add(New("SimpleListObject", records, 6.5f));
            objects.Add(New("MoveToEnd"));
            var table = New("TableObject", new[] { "Test", "Result" }, new[] { 150, 80 }, true);
            var row = Call(table, "CreateRow");
            T("TableCell").GetProperty("Value").SetValue(((IList)Get(row, "Cells"))[1], "Passed");
            objects.Add(table);

            Call(report, "Save", file);
            Assert.True(File.Exists(file)); // Load shows a message box for a missing file
            var read = T("TXTextReport").GetMethod("Load", new[] { typeof(string) }).Invoke(null, new object[] { file });

            Assert.False(File.Exists(file)); // Load deletes what it read
            Assert.Equal("Session 1", Get(read, "Name"));
            Assert.Equal(1.25, Get(Get(read, "Margins"), "Right"));
            var back = (IList)Get(read, "DocumentObjects");
            Assert.Equal(new[] { "TextObject", "SimpleListObject", "MoveToEnd", "TableObject" }, Array.ConvertAll(ToArray(back), o => o.GetType().Name));
            Assert.Equal("Total $5", Get(back[0], "Text"));
            Assert.Equal(FontStyle.Bold | FontStyle.Italic, Get(back[0], "TextStyle"));
            Assert.Equal(14.5f, Get(back[0], "PointSize"));
            Assert.Equal(Color.Red.ToArgb(), ((Color)Get(back[0], "TextColor")).ToArgb());
            Assert.Equal("Center", Get(back[0], "Alignment").ToString());
            var list = (Array)Get(back[1], "ListData");
            Assert.Equal(2, list.Length);
            Assert.Equal("UUT-7", Get(list.GetValue(0), "Value"));
            Assert.False((bool)Get(list.GetValue(1), "DisplayWhenEmpty"));
            Assert.Equal(6.5f, Get(back[1], "MaxTableWidth"));
            Assert.True((bool)Get(back[3], "UseAltRowColors"));
            Assert.Equal(80, Get(((IList)ToArray((IEnumerable)Get(back[3], "Columns")))[1], "Width"));
            var rows = ToArray((IEnumerable)Get(back[3], "Rows"));
            Assert.Single(rows);
            Assert.Equal("Passed", Get(((IList)Get(rows[0], "Cells"))[1], "Value"));
        }

        static object[] ToArray(IEnumerable items) { var l = new ArrayList(); foreach (var i in items) l.Add(i); return l.ToArray(); }
    }
}
