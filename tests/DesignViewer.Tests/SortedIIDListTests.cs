using System.Collections.Generic;
using System.Linq;
using EVRALIX.Controls.DiagnosticFlow;
using EVRALIX.Project.IDs;
using Xunit;

namespace DesignViewer.Tests
{
    public class SortedIIDListTests
    {
        // No design class with an ID compiles yet, so the items are plain ID holders.
        private sealed class Keyed : IID
        {
            public Keyed(int id, string name) { ID = id; Name = name; }
            public int ID { get; set; }
            public string Name { get; set; }
        }

        [Fact]
        public void ItemsStaySortedByIDAndTheIndexerLooksUpByID()
        {
            var list = new SortedIIDListBase<Keyed>(new List<Keyed> { new Keyed(7, "g"), new Keyed(2, "b") });
            Assert.True(list.Add(new Keyed(5, "e")));
            Assert.True(list.Add(new Keyed(9, "i")));
            Assert.False(list.Add(new Keyed(5, "other")));

            Assert.Equal(new[] { 2, 5, 7, 9 }, list.Select(k => k.ID).ToArray());
            Assert.Equal("e", list[5].Name);
            Assert.Null(list[6]);
            Assert.Equal("g", list.List[2].Name);

            Assert.True(list.Remove(new Keyed(7, "g")));
            Assert.Null(list.FindByID(7));
            Assert.Equal("i", list.GetByName("i").Name);
        }

        [Fact]
        public void NodeLayoutsFindNoNodeForAnOutcomeWithoutAStep()
        {
            var nodes = new SortedNodeLayoutCollection();
            nodes.TryAdd(new NodeLayout(null, 3, 3, null, null, null, null, true));
            Assert.Null(nodes.FindNode(new StepOutcomeID(null, 2)));
        }
    }
}
