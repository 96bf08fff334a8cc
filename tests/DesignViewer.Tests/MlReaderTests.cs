using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml;
using EVRALIX.Workbench.Session.Report;
using EVRALIX.Xml;
using Xunit;

namespace DesignViewer.Tests
{
    public class MlReaderTests
    {
        internal static MlReader Open(string xml) => new MlReader(XmlReader.Create(new StringReader(xml), new XmlReaderSettings { IgnoreWhitespace = true }));

        [Fact]
        public void SessionHeaderOptionWrittenByWriteXmlReadsBackThroughMlReader()
        {
            var option = new SessionHeaderOption { Name = "UUT", Display = true, Caption = "Unit & serial", Source = "Session", SourceField = "Serial" };
            var sb = new StringBuilder();
            using (var w = XmlWriter.Create(sb, new XmlWriterSettings { Indent = true })) option.WriteXml(w);
            using (MlReader reader = Open(sb.ToString()))
            {
                SessionHeaderOption read = reader.ReadClassData<SessionHeaderOption>("HeaderOption");
                Assert.Equal(new[] { "UUT", "Unit & serial", "Session", "Serial" }, new[] { read.Name, read.Caption, read.Source, read.SourceField });
                Assert.True(read.Display);
            }
        }

        class Recorder : IXmlReader, IXmlReaderPreProcess, IXmlReaderPostProcessing
        {
            public readonly List<string> Log = new List<string>();
            public void InitializeReader(MlReader reader) => Log.Add("pre " + reader.GetAttribute("id"));
            public void ReaderPostProcessing(MlReader reader) => Log.Add("post");
            public bool Import(MlReader reader, string nodeName)
            {
                if (nodeName == "Known") Log.Add(reader.ReadString(nodeName));
                else if (nodeName == "Raw") Log.Add(reader.Reader.ReadElementContentAsString()); // XmlReader's own call moves past the end tag
                else return false;
                return true;
            }
        }

        [Fact]
        public void ChildrenComeBetweenThePreAndPostHooksAndUnknownElementsAreSkippedWhole()
        {
            using (MlReader reader = Open("<Root id='7'><Known>a</Known><Unknown><Known>hidden</Known></Unknown><Empty/><Raw>r</Raw><Known>b</Known></Root><Next/>"))
            {
                Recorder read = reader.ReadClassData<Recorder>("Root");
                Assert.Equal(new[] { "pre 7", "a", "r", "b", "post" }, read.Log);
                Assert.Equal(XmlNodeType.EndElement, reader.NodeType);
                Assert.Equal("Root", reader.Name);
            }
        }
    }
}
