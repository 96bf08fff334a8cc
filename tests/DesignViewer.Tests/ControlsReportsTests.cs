using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using System.Xml;
using EVRALIX.Controls;
using EVRALIX.Xml;
using EVRALIX.Draw;
using EVRALIX.Collections.SelectedObjects;
using EVRALIX.Project;
using EVRALIX.Project.Tests;
using Telerik.WinControls.UI;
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

        [Fact]
        public void SavedReportKeepsCarriageReturnsInText()
        {
            string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".xml");
            var report = New("TXTextReport", "Session 2", New("PageMargins", 0.5, 0.5, 0.5, 0.5));
            ((IList)Get(report, "DocumentObjects")).Add(New("TextObject", "Line 1\r\nLine 2", FontStyle.Regular, 10f, Color.Black, Enum.Parse(T("HorizontalAlignment"), "Left"), "Verdana"));

            Call(report, "Save", file);
            var read = T("TXTextReport").GetMethod("Load", new[] { typeof(string) }).Invoke(null, new object[] { file });

            Assert.Equal("Line 1\r\nLine 2", Get(((IList)Get(read, "DocumentObjects"))[0], "Text"));
        }

        [Fact]
        public void TreeGridShowsChildRowsUnderTheirParentWhileExpanded()
        {
            using (var grid = new TreeGridView())
            {
                grid.Columns.Add(new TreeGridColumn());
                grid.Columns.Add(new DataGridViewTextBoxColumn());
                TreeGridNode a = grid.Nodes.Add("A", "1"), b = grid.Nodes.Add("B", "2");
                TreeGridNode a1 = a.Nodes.Add("A1", "3");
                a1.Nodes.Add("A1x", "4");
                Assert.Equal(2, grid.Rows.Count); // children stay hidden until their parent expands
                a.Expand();
                a1.Expand();
                Assert.Equal(new[] { "A", "A1", "A1x", "B" }, Column0(grid));
                Assert.Equal(2, a1.Nodes[0].Level);
                Assert.Equal("4", grid.Rows[2].Cells[1].Value);
                a.Nodes.Add("A2", "5"); // added at the end of A's rows, before B
                Assert.Equal(new[] { "A", "A1", "A1x", "A2", "B" }, Column0(grid));
                a.Collapse();
                Assert.Equal(new[] { "A", "B" }, Column0(grid));
                grid.Nodes.Add(b); // a node already in the list stays where it is
                Assert.Equal(2, grid.Nodes.Count);
                a.Expand(); // A1 was left expanded, so its child comes back too
                Assert.Equal(5, grid.Rows.Count);
                grid.Nodes.Clear();
                Assert.Equal(0, grid.Rows.Count);
            }
        }

        static string[] Column0(DataGridView grid)
        {
            var l = new string[grid.Rows.Count];
            for (int i = 0; i < l.Length; i++) l[i] = (string)grid.Rows[i].Cells[0].Value;
            return l;
        }

        [Fact]
        public void RedlineSourceWrittenAsXmlReadsBack()
        {
            Type t = App.GetType("EVRALIX.Redlining.RedlineSource", true);
            object source = Activator.CreateInstance(t, true);
            t.GetProperty("ID").SetValue(source, 42);
            t.GetProperty("Name").SetValue(source, "Bench <2>");
            t.GetProperty("Description").SetValue(source, "Tech & review");
            var sb = new StringBuilder();
            using (var w = XmlWriter.Create(sb, new XmlWriterSettings { OmitXmlDeclaration = true }))
                t.GetMethod("WriteXml").Invoke(source, new object[] { w });

            object read = Activator.CreateInstance(t, true);
            var unknown = new List<string>();
            using (var r = new MlReader(XmlReader.Create(new System.IO.StringReader(sb.ToString()))))
            {
                r.Reader.ReadStartElement("RedlineSource");
                while (r.Reader.NodeType == XmlNodeType.Element)
                {
                    string name = r.Reader.LocalName;
                    if (!(bool)t.GetMethod("ReadXml").Invoke(read, new object[] { r, name })) { unknown.Add(name); r.Reader.Skip(); }
                    else r.Reader.Read();
                }
            }
            Assert.Empty(unknown);
            Assert.Equal(42, t.GetProperty("ID").GetValue(read));
            Assert.Equal("Bench <2>", t.GetProperty("Name").GetValue(read));
            Assert.Equal("Tech & review", t.GetProperty("Description").GetValue(read));
            Assert.False((bool)t.GetProperty("UpdateRequired").GetValue(read)); // reading sets no change flag
        }

        [Fact]
        public void ASelectionThatGoesEmptyTellsItsListeners()
        {
            var fills = new Action<SelectedObjectCollection2>[]
            {
                s => s.Fill((SelectedNodeCollection)null, (EVRALIX.Workbench.WorkbenchDiagnostic)null),
                s => s.Fill((SelectedTreeNodeCollection)null, (EVRALIX.Workbench.WorkbenchDiagnostic)null),
                s => s.Fill((SelectedNodeCollection)null, (ProjectData)null),
                s => s.Fill((SelectedTreeNodeCollection)null, (ProjectData)null),
            };
            foreach (var fill in fills)
            {
                var selected = new SelectedObjectCollection2();
                selected.AddTestGroup(new TestGroup { ID = 4, Name = "Power" });
                int changes = 0;
                selected.ObjectsChanged += (sender, e) => changes++;
                fill(selected);
                Assert.Empty(selected.TestGroups);
                Assert.Equal(1, changes);
            }
        }

        /// <summary>As the grid view joins them: the selection, the view settings' column tree (RadTreeView), the grid rows.</summary>
        [Fact]
        public void ASelectedTestGroupFillsTheGridWithTheColumnsTickedInATelerikTree()
        {
            using (var options = new RadTreeView())
            using (var form = new Form())
            {
                var selected = new SelectedObjectCollection2(); // filled from a tree's nodes only with a design, which the hidden values stop
                selected.AddTestGroup(new TestGroup { ID = 4, Name = "Power", Description = "Supply rails" });
                Assert.Contains(Enum.Parse(App.GetType("EVRALIX.Controls.GridView.GridContentsType", true), "TestGroups"), ToArray(selected.GridContextTypes));

                var settings = Activator.CreateInstance(App.GetType("EVRALIX.Controls.GridView.ViewSettings.TestGroupViewSettings", true), true);
                Invoke(settings, "ApplyTreeSettings", options, null, selected.GridContextTypes);
                var group = options.Nodes[0];
                group.Checked = true;
                Invoke(settings, "ApplyNodeSettings", group, null); // ticking the group adds all its columns
                var grid = new DataGridView { AllowUserToAddRows = false };
                form.Controls.Add(grid);
                form.Show();
                Invoke(settings, "ApplyGridSettings", grid);
                Invoke(settings, "ApplyGridSelection", grid, selected, null, null);
                Assert.Equal(1, grid.Rows.Count);
                Assert.Equal("Power", grid.Rows[0].Cells[0].Value);
                Assert.Equal("Supply rails", grid.Rows[0].Cells["Description"].Value);

            }
        }

        [Fact]
        public void ViewCategoriesFilterByTheTextTheyContain()
        {
            var settings = (EVRALIX.Controls.GridView.ViewSettings.AbstractViewSettings)Activator.CreateInstance(App.GetType("EVRALIX.Controls.GridView.ViewSettings.ViewCategoryViewSettings", true), true);
            var name = new EVRALIX.Controls.GridView.GridContextItem("Name", EVRALIX.Controls.GridView.GridDataType.String, EVRALIX.Controls.GridView.ContextItemType.RequiredProperty, false);
            Assert.True(settings.ShouldApplyValue(new EVRALIX.Project.Views.ViewCategory("Power rails", 1), "rail", name, null));
            Assert.False(settings.ShouldApplyValue(new EVRALIX.Project.Views.ViewCategory("Wiring", 2), "pow", name, null));
        }

        [Fact]
        public void AColourTypedWithAChannelAbove255LeavesTheCellAsItWas()
        {
            var settings = (EVRALIX.Controls.GridView.ViewSettings.AbstractViewSettings)Activator.CreateInstance(App.GetType("EVRALIX.Controls.GridView.ViewSettings.ViewCategoryViewSettings", true), true);
            using (var grid = new DataGridView { AllowUserToAddRows = false })
            {
                grid.Columns.Add(new DataGridViewTextBoxColumn { Tag = new EVRALIX.Controls.GridView.GridContextItem("Colour", EVRALIX.Controls.GridView.GridDataType.Color, EVRALIX.Controls.GridView.ContextItemType.Generic, false) });
                grid.Rows.Add(1);
                settings.ApplyCellValue(grid, 0, 0, "300,10,20", null);
                Assert.Null(grid.Rows[0].Cells[0].Value);
            }
        }

        /// <summary>The column-visibility settings (internal): a group node in a TreeControl, and the grid whose columns follow them.</summary>
        [Fact]
        public void ClickingASettingsGroupShowsThenHidesItsColumns()
        {
            Type contents = App.GetType("EVRALIX.Controls.GridView.GridContentsType", true);
            object columns = Activator.CreateInstance(App.GetType("EVRALIX.Controls.GridView.GridContextSettingCollection", true), Enum.Parse(contents, "Tests"));
            Call(columns, "AddSetting", "Name");
            using (var tree = new TreeControl())
            {
                Call(columns, "PopulateTree", tree);
                Node group = tree.Nodes[0];
                Assert.False(group.Checked); // nothing shown yet
                Call(columns, "SetShowInGrid", group);
                Assert.True(group.Checked);
                Assert.Equal(1, group.Nodes.Count);
                Call(columns, "SetShowInGrid", group);
                Assert.False(group.Checked);
                Assert.Equal(0, group.Nodes.Count);
            }
        }

        [Fact]
        public void GridColumnsAddedForSettingsAreKeptOnTheNextSync()
        {
            Type contents = App.GetType("EVRALIX.Controls.GridView.GridContentsType", true);
            object columns = Activator.CreateInstance(App.GetType("EVRALIX.Controls.GridView.GridContextSettingCollection", true), Enum.Parse(contents, "Tests"));
            Call(columns, "AddSetting", "Name");
            using (var grid = (DataGridView)Activator.CreateInstance(App.GetType("EVRALIX.Controls.GridView.GridViewGrid", true), true))
            {
                grid.GetType().GetProperty("GridColumns").SetValue(grid, columns);
                Call(grid, "SyncColumns");
                DataGridViewColumn added = grid.Columns[0];
                Call(grid, "SyncColumns");
                Assert.Equal(1, grid.Columns.Count);
                Assert.Same(added, grid.Columns[0]);
                Assert.Equal("Name", added.HeaderText);
            }
        }

        static object Invoke(object o, string name, params object[] args)
        {
            foreach (var m in o.GetType().GetMethods())
            {
                var ps = m.GetParameters();
                if (m.Name == name && ps.Length == args.Length && (args[0] == null || ps[0].ParameterType.IsInstanceOfType(args[0])))
                    return m.Invoke(o, args);
            }
            throw new MissingMethodException(name);
        }

        static object[] ToArray(IEnumerable items) { var l = new ArrayList(); foreach (var i in items) l.Add(i); return l.ToArray(); }
    }
}
