using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml;
using EVRALIX.Project.Design;
using EVRALIX.Xml;
using Xunit;

namespace DesignViewer.Tests
{
    public class DesignWaveTests
    {
        static MlReader Open(string xml) => new MlReader(XmlReader.Create(new StringReader(xml), new XmlReaderSettings { IgnoreWhitespace = true }));

        [Fact]
        public void ClassificationCollectionWrittenByWriteXmlReadsBackItsHeader()
        {
            var sb = new StringBuilder();
            var written = new ClassificationCollection { ID = 12, Name = "Faults", Description = "By kind" };
            using (var w = XmlWriter.Create(sb)) written.WriteXml(w);
            using (MlReader reader = Open(sb.ToString()))
            {
                ClassificationCollection read = reader.ReadClassData<ClassificationCollection>("block01");
                Assert.Equal(new object[] { 12, "Faults", "By kind" }, new object[] { read.ID, read.Name, read.Description });
            }
        }

        class AttributeScan : IXmlReader, IXmlReaderPreProcess
        {
            public readonly List<string> Log = new List<string>();
            public void InitializeReader(MlReader reader) { while (reader.Read()) Log.Add(reader.Name + "=" + reader.ReadString()); }
            public bool Import(MlReader reader, string nodeName) { Log.Add(nodeName + ":" + reader.ReadString(nodeName)); return true; }
        }

        [Fact]
        public void ReadStepsThroughTheAttributesAndLeavesTheChildrenToImport()
        {
            using (MlReader reader = Open("<Options ID='3' Name='Daily'><Format>pdf</Format></Options>"))
            {
                AttributeScan read = reader.ReadClassData<AttributeScan>("Options");
                Assert.Equal(new[] { "ID=3", "Name=Daily", "Format:pdf" }, read.Log);
            }
        }
    }
}
