using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Text;
using EVRALIX.Project.Design;
using EVRALIX.Project.Design.nets;
using EVRALIX.Project.Types;
using EVRALIX.Project.Types.PrimitiveTypes;
using EVRALIX.Serialization;
using Xunit;

namespace DesignViewer.Tests
{
    /// <summary>
    /// Design-file records written as ProjectData.Write writes them and read back as ProjectData.Read reads them.
    /// (ProjectData, ProjectLoader and the item classes are not in the build yet, and DesignObject's constructor
    /// reads ResourceArrays, so the save / read / DiagML load jobs themselves have no test here.)
    /// </summary>
    public class DesignModelTests
    {
        [Fact]
        public void DesignRecordsAndSeveritiesReadBackAsWritten()
        {
            var stream = new MemoryStream();
            var w = new ProjectWriter(stream, Encoding.UTF8);
            w.WriteList(new List<EndItemSeverity> { new EndItemSeverity { Label = "Critical", Value = 0.5 } });
            w.WriteList<EndItemSeverity>(null);
            w.WriteObject(new NetSegment { Point1 = new Point(1, 2), Point2 = new Point(30, 40) });
            w.WriteObject(new Message { MessageType = MessageType.Log, Content = "Check fuse", Destination = "UI", WaitForResponse = true });

            stream.Position = 0;
            var r = new ProjectReader(stream, Encoding.UTF8);
            EndItemSeverity severity = Assert.Single(r.ReadList<EndItemSeverity>());
            Assert.Equal("Critical", severity.Label);
            Assert.Equal(0.5, severity.Value);
            Assert.Null(r.ReadList<EndItemSeverity>());
            NetSegment segment = r.ReadObject<NetSegment>();
            Assert.Equal(new Point(30, 40), segment.Point2);
            Message message = r.ReadObject<Message>();
            Assert.Equal(MessageType.Log, message.MessageType);
            Assert.Equal("UI", message.Destination);
            Assert.True(message.WaitForResponse);
            Assert.Equal(stream.Length, stream.Position);
        }

        [Fact]
        public void FileAndGroupValuesReadBackAsWritten()
        {
            var stream = new MemoryStream();
            var w = new ProjectWriter(stream, Encoding.UTF8);
            var file = new FileValue { Name = "wiring.pdf", Encoding = "utf-8", CRLF = "CRLF", FileType = "PDF", Extension = ".pdf", Size = 3, Data = new byte[] { 7, 8, 9 } };
            Assert.True(file.Write(w) > 0);
            new GroupValue { Values = new List<string> { "12", "30.5" } }.Write(w);

            stream.Position = 0;
            var r = new ProjectReader(stream, Encoding.UTF8);
            var fileBack = new FileValue();
            fileBack.Read(r);
            Assert.Equal("wiring.pdf", fileBack.Name);
            Assert.Equal(".pdf", fileBack.Extension);
            Assert.Equal(3, fileBack.Size);
            Assert.Equal(new byte[] { 7, 8, 9 }, fileBack.Data);
            var group = new GroupValue();
            group.Read(r);
            Assert.Equal(new[] { "12", "30.5" }, group.Values);
            Assert.Equal(stream.Length, stream.Position);
        }
    }
}
