using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DesignViewer.DesignProperties;
using EVRALIX.Project.Types;
using Xunit;

namespace DesignViewer.Tests
{
    /// <summary>The tables of the main window's Properties panel.</summary>
    public class ShellWaveTests
    {
        [Fact]
        public void ThePropertiesPanelsNameTableFitsItsHeaderAndRows()
        {
            using (ObjectNameTable table = new ObjectNameTable())
            {
                AssertFitsHeaderAndRows(table);
            }
        }

        [Fact]
        public void ThePropertiesPanelsFailRateTableFitsItsHeaderAndRows()
        {
            using (FailRateTable table = new FailRateTable())
            {
                Assert.Equal(143, table.Width);
                AssertFitsHeaderAndRows(table);
            }
        }

        [Fact]
        public void ThePropertiesPanelsAttributesTableShowsEachNameBesideItsValue()
        {
            using (AttributesTable table = new AttributesTable())
            {
                ((ISupportInitialize)table).EndInit();
                table.Attributes = new List<Attr> { new Attr { Template = new ValueTemplate(1, "Cost", "Cost") } };
                Assert.Equal("Cost", table.Rows[0].Cells["Name"].Value);
                Assert.Equal("(blank)", table.Rows[0].Cells["Value"].Value);
            }
        }

        [Fact]
        public void ThePropertiesPanelsExpanderButtonsCollapseAndExpandTheirSections()
        {
            using (DesignPropertiesPanel panel = new DesignPropertiesPanel())
            {
                foreach (string name in new[] { "Button_UUTExpander", "Button_AssemblyExpander" })
                {
                    Button expander = (Button)panel.Controls.Find(name, true)[0];
                    expander.PerformClick();
                    Image collapsed = expander.Image;
                    expander.PerformClick();
                    Assert.NotNull(collapsed);
                    Assert.NotSame(collapsed, expander.Image);
                }
            }
        }

        private static void AssertFitsHeaderAndRows(DataGridView table)
        {
            int height = table.ColumnHeadersHeight;
            foreach (DataGridViewRow row in table.Rows) { height += row.Height; }
            Assert.Equal(height, table.Height);
        }
    }
}
