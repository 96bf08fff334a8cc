using System.Windows.Forms;
using DesignViewer.DesignProperties;
using Xunit;

namespace DesignViewer.Tests
{
    /// <summary>The name table of the main window's Properties panel.</summary>
    public class ShellWaveTests
    {
        [Fact]
        public void ThePropertiesPanelsNameTableFitsItsHeaderAndRows()
        {
            using (ObjectNameTable table = new ObjectNameTable())
            {
                int height = table.ColumnHeadersHeight;
                foreach (DataGridViewRow row in table.Rows) { height += row.Height; }
                Assert.Equal(height, table.Height);
            }
        }
    }
}
