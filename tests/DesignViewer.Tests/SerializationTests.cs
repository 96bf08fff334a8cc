using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using EVRALIX.Collections;
using EVRALIX.Project.Types.PrimitiveTypes;
using EVRALIX.Serialization;
using EVRALIX.Xml;
using Xunit;

namespace DesignViewer.Tests
{
    public class SerializationTests
    {
        private static SortedIntList List(params int[] ids)
        {
            SortedIntList list = new SortedIntList();
            list.AddRange(ids);
            return list;
        }

        [Fact]
        public void FileSavedLikeSaveProjectIsReadBackLikeReadProjectFile()
        {
            Encoding latin1 = ProjectWriter.ParseEncoding("iso-8859-1");
            MemoryStream stream = new MemoryStream();
            // SaveProject's header, then objects, a list of objects and an embedded block.
            ProjectWriter pw = new ProjectWriter(stream, Encoding.UTF8);
            pw.WriteValue((short)42);
            pw.WriteValue(ProjectWriter.GetEncodingValue(latin1));
            pw.WriteValue(latin1);
            int size = pw.WriteObject(List(7, 3));
            size += pw.WriteObject(null);
            size += pw.WriteList(new List<SortedIntList> { List(2), null, List() });
            size += pw.Write("Café");
            size += pw.EmbedDataFormat(w => w.Write((short)5) + w.Write("x"));

            stream.Position = 0;
            // ReadProjectFile's reads.
            ProjectReader reader = new ProjectReader(stream, Encoding.UTF8);
            Assert.Equal(42, ProjectWriter.GetDBVersion(reader));
            reader.TextEncoding = ProjectWriter.ParseEncoding(reader.ReadString());
            Assert.Equal(latin1, reader.TextEncoding);
            Assert.Equal(new[] { 3, 7 }, reader.ReadObject<SortedIntList>().ToArray());
            Assert.Null(reader.ReadObject<SortedIntList>());
            List<SortedIntList> lists = reader.ReadList<SortedIntList>();
            Assert.Equal(3, lists.Count);
            Assert.Equal(new[] { 2 }, lists[0].ToArray());
            Assert.Null(lists[1]);
            Assert.Empty(lists[2]);
            Assert.Equal("Café", reader.ReadString());
            ProjectReader block = reader.ReadEmbeddedData();
            Assert.Equal(5, block.ReadInt16());
            Assert.Equal("x", block.ReadString());
            Assert.Equal(stream.Length, stream.Position);
            // The header is 2 + 4 + (4 + 10) bytes; the sizes returned cover the rest.
            Assert.Equal(stream.Length - 20, size);
            Assert.Null(ProjectWriter.ParseEncoding("no-such-encoding"));
        }

        [Fact]
        public void SortedIntListKeepsValuesSortedAndUnique()
        {
            SortedIntList list = new SortedIntList();
            int changes = 0;
            list.UpdateStateChanged += (s, e) => changes++;
            Assert.True(list.Add(5));
            list.AddRange(new[] { 1, 9, 5, 3 });
            Assert.False(list.AddUniqueItem(3));
            Assert.Equal(new[] { 1, 3, 5, 9 }, list.ToArray());
            Assert.Equal(2, changes);
            Assert.True(list.HasSortedValue(9) && !list.Contains(4));

            list.AddExpand(0);
            list.AddExpand(1);
            list.RemoveMissingItems();
            Assert.Equal(new[] { 1, 3, 5, 9 }, list.ToArray());
            list.Sub(List(3, 9, 11));
            Assert.Equal(new[] { 1, 5 }, list.ToArray());
            Assert.Equal(1, list.IntersectCount(List(5, 6)));

            MemoryStream stream = new MemoryStream();
            SortedIntList.Write(new ProjectWriter(stream, Encoding.UTF8), list);
            stream.Position = 0;
            Assert.Equal(list, SortedIntList.Read(new ProjectReader(stream, Encoding.UTF8)));
        }

        [Fact]
        public void VersionHistoryWriteReturnsTheBytesItWrote()
        {
            EVRALIX.EmbeddedFormat.EmbeddedVersionCollection versions = new EVRALIX.EmbeddedFormat.EmbeddedVersionCollection();
            MemoryStream stream = new MemoryStream();
            Assert.Equal(6, versions.Write(new ProjectWriter(stream, Encoding.UTF8)));
            Assert.Equal(6, versions.WriteEmbeddedFormat(new ProjectWriter(stream, Encoding.UTF8)));
            Assert.Equal(12, stream.Length);

            MemoryStream one = new MemoryStream();
            int size = new EVRALIX.EmbeddedFormat.EmbeddedVersion().Write(new ProjectWriter(one, Encoding.UTF8));
            Assert.Equal(one.Length, size);
        }

        [Fact]
        public void FileAndGroupValuesReportTheTagsTheyReadAsTakenAndOthersAsNot()
        {
            using (MlReader reader = MlReaderTests.Open("<Name>a.txt</Name>"))
            {
                reader.Reader.MoveToContent();
                FileValue file = new FileValue();
                Assert.True(file.Import(reader, "Name"));
                Assert.Equal("a.txt", file.Name);
                Assert.False(file.Import(reader, "Other"));
            }
            using (MlReader reader = MlReaderTests.Open("<String>b</String>"))
            {
                reader.Reader.MoveToContent();
                IXmlReader group = new GroupValue();
                Assert.True(group.Import(reader, "String"));
                Assert.False(group.Import(reader, "Other"));
            }
        }
    }
}
