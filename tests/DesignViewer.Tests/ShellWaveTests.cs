using System.Drawing;
using System.Windows.Forms;
using EVRALIX.Controls;
using EVRALIX.Docking;
using DesignViewer.DesignProperties;
using Xunit;

namespace DesignViewer.Tests
{
    /// <summary>The tree levels and dock contents the main window's panels are built from.</summary>
    public class ShellWaveTests
    {
        [Fact]
        public void ANewItemNodeTakesTheSortingOfItsLevel()
        {
            using (TreeControl tree = new TreeControl())
            {
                Node folder = new Node("Folder");
                tree.Nodes.Add(folder);
                folder.Nodes.Sorted = true;
                Node item = new Node("Item");
                item.Nodes.Sorted = folder.Nodes.Sorted;
                folder.Nodes.Insert(0, item);
                item.Parent.KeepCount();

                Assert.True(item.Nodes.Sorted);
                Assert.False(tree.Nodes.Sorted);
                Assert.Same(item, Assert.Single(folder.Nodes));
            }
        }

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

        [Fact]
        public void ADockContentShowsItsTabPictureAsItsIcon()
        {
            using (DockContent content = new DockContent())
            {
                content.IconImage = new Bitmap(16, 16);

                Assert.Equal(16, content.Icon.Width);
            }
        }
    }
}
