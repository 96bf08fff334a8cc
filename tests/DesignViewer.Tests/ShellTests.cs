using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using DesignViewer.Diagnostics.Nodes;
using DesignViewer.HelpResources;
using EVRALIX.Collections.SelectedObjects;
using EVRALIX.Project.Diagnostics;
using EVRALIX.Project.Tests.Results;
using Microsoft.Win32;
using Telerik.WinControls;
using Telerik.WinControls.UI;
using Xunit;

namespace DesignViewer.Tests
{
    /// <summary>The main window as Program.Main starts it: its menus, the recent designs list in the registry, Exit and About.</summary>
    public class ShellTests : IDisposable
    {
        private const string Recent = @"Software\Document Science\DesignViewer\LastUsed\UsedLast";
        private readonly Dictionary<string, object> saved = new Dictionary<string, object>();
        private readonly List<string> files = new List<string>();

        public ShellTests()
        {
            using (RegistryKey key = Registry.CurrentUser.CreateSubKey(Recent))
            {
                foreach (string name in key.GetValueNames())
                {
                    this.saved[name] = key.GetValue(name);
                }
            }

            Registry.CurrentUser.DeleteSubKeyTree(Recent, false);
        }

        public void Dispose()
        {
            Registry.CurrentUser.DeleteSubKeyTree(Recent, false);
            using (RegistryKey key = Registry.CurrentUser.CreateSubKey(Recent))
            {
                foreach (KeyValuePair<string, object> value in this.saved)
                {
                    key.SetValue(value.Key, value.Value);
                }
            }

            this.files.ForEach(File.Delete);
        }

        /// <summary>A file that exists but holds no design (not gzip data).</summary>
        private string NotADesign()
        {
            string path = Path.GetTempFileName();
            File.WriteAllText(path, "not a design");
            this.files.Add(path);
            return path;
        }

        private static T Field<T>(object form, string name)
        {
            return (T)form.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(form);
        }

        private static string Stored(string valueName)
        {
            using (RegistryKey key = Registry.CurrentUser.OpenSubKey(Recent))
            {
                return (string)key.GetValue(valueName);
            }
        }

        private static DesignViewerForm Start(params string[] args)
        {
            DesignViewerForm form = new DesignViewerForm(args);
            form.Show();
            Application.DoEvents();
            return form;
        }

        [Fact]
        public void TheMainWindowOpensWithoutADesignAndHidesTheDesignCommands()
        {
            using (DesignViewerForm form = Start())
            {
                Assert.True(form.Visible);
                Assert.Equal("DesignViewer", form.Text);
                Assert.Null(form.Controller);
                Assert.Equal(Screen.PrimaryScreen.WorkingArea, form.Bounds);
                Assert.False(Field<CommandBarButton>(form, "TSButton_ShowProperties").Enabled);
                Assert.Equal(ElementVisibility.Collapsed, Field<RadMenuItem>(form, "Menu_View").Visibility);
                Assert.True(Field<RadMenuItem>(form, "MenuItem_OpenDesign").Enabled);
            }
        }

        [Fact]
        public void AFileOnTheCommandLineThatHoldsNoDesignOpensNothingButIsListedFirst()
        {
            string file = NotADesign();
            using (DesignViewerForm form = Start(file, NotADesign()))
            {
                Assert.Null(form.Controller);
                Assert.Equal("DesignViewer", form.Text);
                Assert.Equal(file, Stored("RecentFile_1"));
                Assert.Equal(string.Empty, Stored("RecentFile_2"));
                Assert.Equal("&1 " + file, Assert.Single(Field<RadMenuItem>(form, "MenuItem_RecentDesign").Items).Text);
            }
        }

        [Fact]
        public void AMissingFileOnTheCommandLineIsNeitherOpenedNorListed()
        {
            using (DesignViewerForm form = Start(Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".dsd")))
            {
                Assert.Empty(Field<RadMenuItem>(form, "MenuItem_RecentDesign").Items);
                Assert.Equal(string.Empty, Stored("RecentFile_1"));
            }
        }

        [Fact]
        public void ARecentDesignChosenFromTheFileMenuIsOpenedAndMovesToTheTop()
        {
            string first = NotADesign(), second = NotADesign();
            using (Start(first)) { }
            using (Start(second)) { }

            using (DesignViewerForm form = Start())
            {
                RadItemOwnerCollection recent = Field<RadMenuItem>(form, "MenuItem_RecentDesign").Items;
                Assert.Equal(new[] { "&1 " + second, "&2 " + first }, new[] { recent[0].Text, recent[1].Text });

                recent[1].PerformClick();

                Assert.Equal(first, Stored("RecentFile_1"));
                Assert.Equal(second, Stored("RecentFile_2"));
                Assert.Equal("&1 " + first, recent[0].Text);
            }
        }

        [Fact]
        public void ADeletedRecentDesignIsDroppedWhenChosen()
        {
            string gone = NotADesign(), kept = NotADesign();
            using (Start(gone)) { }
            using (Start(kept)) { }

            using (DesignViewerForm form = Start())
            {
                RadItemOwnerCollection recent = Field<RadMenuItem>(form, "MenuItem_RecentDesign").Items;
                File.Delete(gone);
                recent[1].PerformClick();

                Assert.Equal("&1 " + kept, Assert.Single(recent).Text);
                Assert.Equal(kept, Stored("RecentFile_1"));
                Assert.Equal(string.Empty, Stored("RecentFile_2"));
            }
        }

        [Fact]
        public void ExitFromTheFileMenuClosesTheMainWindow()
        {
            DesignViewerForm form = Start();
            bool closed = false;
            form.FormClosed += (s, e) => closed = true;

            Field<RadMenuItem>(form, "MenuItem_Exit").PerformClick();

            Assert.True(closed);
            Assert.True(form.IsDisposed);
        }

        [Fact]
        public void HelpHandsTheHelpFileToTheHelpViewer()
        {
            // Mono's Help.ShowHelp starts the program named by MONO_HELP_VIEWER; this one records what it is given.
            string viewer = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N")), shown = viewer + ".out";
            this.files.AddRange(new[] { viewer, shown });
            File.WriteAllText(viewer, "#!/bin/sh\necho \"$@\" > " + shown + "\n");
            System.Diagnostics.Process.Start("chmod", "+x " + viewer).WaitForExit();
            Environment.SetEnvironmentVariable("MONO_HELP_VIEWER", viewer);
            using (DesignViewerForm form = Start())
            {
                Field<RadMenuItem>(form, "MenuItem_Help").PerformClick();
            }

            Environment.SetEnvironmentVariable("MONO_HELP_VIEWER", null);
            for (int i = 0; i < 50 && !File.Exists(shown); i++) { System.Threading.Thread.Sleep(100); }
            Assert.Equal("DesignViewer.chm", File.ReadAllText(shown).Trim());
        }

        [Fact]
        public void SelectingAnotherDiagnosticNodeClearsTheOldSelectionAndPath()
        {
            using (eXpressDiagnosticTreeControl tree = new eXpressDiagnosticTreeControl())
            {
                // A test whose pass line leads to another test and whose fail line leads to a fault group.
                NodeLayout root = new NodeLayout(tree, 0, 1, null, null, null, null, true) { SeqType = DiagSeqType.Test };
                NodeLayout pass = new NodeLayout(tree, 0, 1, root, null, null, null, true) { SeqType = DiagSeqType.Test };
                NodeLayout fail = new NodeLayout(tree, 1, 1, root, null, null, null, false);
                tree.CurrentNodes.AddRange(new[] { root, pass, fail });

                tree.CurrentNode = pass;
                tree.CurrentNode = fail;
                Assert.Equal(new[] { DiagSeqState.Success, DiagSeqState.TestStatic, DiagSeqState.FaultGroupSelected }, new[] { root.SeqState, pass.SeqState, fail.SeqState });

                tree.CurrentNode = root;
                Assert.Equal(new[] { DiagSeqState.Selected, DiagSeqState.TestStatic, DiagSeqState.FaultGroupStatic }, new[] { root.SeqState, pass.SeqState, fail.SeqState });
            }
        }

        [Fact]
        public void ASelectionThatGoesEmptyDropsItsTestResultsReferences()
        {
            using (SelectedObjectCollection2 selected = new SelectedObjectCollection2())
            {
                // A test results reference is added only from a design's tree, which the hidden values stop; it is added as Fill adds it.
                typeof(SelectedObjectCollection2).GetMethod("AddTestResultsReference", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(selected, new object[] { new FaultCodesReference() });
                Assert.Equal(1, selected.TestResultsReferences.Count);

                selected.Fill((EVRALIX.Controls.SelectedNodeCollection)null, (EVRALIX.Workbench.WorkbenchDiagnostic)null);

                Assert.Empty(selected.TestResultsReferences);
            }
        }

        [Fact]
        public void TheAboutBoxWithoutADesignShowsTheProgramVersionAndNoTools()
        {
            // MenuItem_About_Click shows this box modally; here it is built as it does (no design) and shown modeless.
            using (AboutDesignViewer about = new AboutDesignViewer(null))
            {
                about.Show();
                Application.DoEvents();
                Version version = typeof(DesignViewerForm).Assembly.GetName().Version;

                Assert.Equal(version.Major + "." + version.Minor + "." + version.Build, Field<RadLabel>(about, "Label_ViewVersionValue").Text);
                Assert.Equal("N/A", Field<RadLabel>(about, "Label_DesignToolValue").Text);
                Assert.Equal("N/A", Field<RadLabel>(about, "Label_PublishingToolValue").Text);
                Assert.Equal(about.MinimumSize, about.Size);
            }
        }
    }
}
