namespace EVRALIX.Project.Tests
{
    using System.Collections.Generic;
    using EVRALIX.Serialization;

    /// <summary>
    /// The test groups of a design.
    /// </summary>
    public class TestGroupCollection : List<TestGroup>, IDSIEmbeddedSerializer
    {
        public TestGroup GetByID(int id) => Find(g => g.ID == id);
        public TestGroup GetTestGroupByID(int id) => GetByID(id);
        public TestGroup FindByID(int id) => GetByID(id);

        /// <summary>Orders the groups by ID, parents being defined before their children.</summary>
        public void SortByPriority() => Sort((a, b) => a.ID.CompareTo(b.ID));

        public void ReadData(ProjectReader reader)
        {
            Clear();
            reader.ReadList(this);
        }

        public int WriteData(ProjectWriter writer) => writer.WriteList(this);

        public void ReadEmbeddedFormat(ProjectReader reader)
        {
            Clear();
            reader.ReadEmbeddedList(this);
        }

        public int WriteEmbeddedFormat(ProjectWriter writer) => writer.WriteEmbeddedList(this);
    }
}
