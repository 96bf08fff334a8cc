using System;
using System.Collections.Generic;
using System.IO;
using EVRALIX.Utility;
using Microsoft.Win32;
using Telerik.WinControls.UI;
using Xunit;

namespace DesignViewer.Tests
{
    /// <summary>The recent designs list of the main window, kept as DesignViewerForm keeps it (a test key stands for its registry path).</summary>
    public class ShellTests : IDisposable
    {
        private readonly string company = @"Software\DesignViewer.Tests\" + Guid.NewGuid().ToString("N");
        private readonly string design = Path.GetTempFileName();
        private readonly List<string> opened = new List<string>();

        public void Dispose()
        {
            Registry.CurrentUser.DeleteSubKeyTree(company, false);
            File.Delete(design);
        }

        private RecentFileHandler2 Handler(RadMenuItem recentDesigns)
        {
            return new RecentFileHandler2(company, "LastUsed", "UsedLast", 5, recentDesigns.Items, this.opened.Add);
        }

        private string Stored(string valueName)
        {
            using (RegistryKey key = Registry.CurrentUser.OpenSubKey(company + @"\LastUsed\UsedLast"))
            {
                return (string)key.GetValue(valueName);
            }
        }

        [Fact]
        public void AnOpenedDesignIsListedAtTheNextStartAndReopensFromTheMenu()
        {
            Handler(new RadMenuItem()).UpdateRecentFileList(design);
            RadMenuItem recentDesigns = new RadMenuItem();
            Handler(recentDesigns).FillRecentFileList();

            Assert.Equal(design, Stored("RecentFile_1"));
            Assert.Equal(string.Empty, Stored("RecentFile_5"));
            Assert.Equal("&1 " + design, Assert.Single(recentDesigns.Items).Text);
            recentDesigns.Items[0].PerformClick();
            Assert.Equal(new[] { design }, opened);
        }

        [Fact]
        public void ADeletedDesignIsDroppedFromTheListWhenChosen()
        {
            RadMenuItem recentDesigns = new RadMenuItem();
            Handler(recentDesigns).UpdateRecentFileList(design);
            File.Delete(design);

            recentDesigns.Items[0].PerformClick();

            Assert.Empty(opened);
            Assert.Empty(recentDesigns.Items);
            Assert.Equal(string.Empty, Stored("RecentFile_1"));
        }
    }
}
