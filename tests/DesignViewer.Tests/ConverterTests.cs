using System;
using System.IO;
using System.Text;
using System.Xml;
using EVRALIX.DataConverters.DASH;
using EVRALIX.Xml;
using Xunit;

namespace DesignViewer.Tests
{
    public class ConverterTests
    {
        static MlReader Open(string xml) => new MlReader(XmlReader.Create(new StringReader(xml), new XmlReaderSettings { IgnoreWhitespace = true }));

        static string Write(Action<XmlWriter> write)
        {
            var sb = new StringBuilder();
            using (var w = XmlWriter.Create(sb, new XmlWriterSettings { OmitXmlDeclaration = true })) write(w);
            return sb.ToString();
        }

        [Fact]
        public void DashPositionStatementsReadBackAndSaveAsPosText()
        {
            var statements = new StatementCollection();
            statements.Add(new Statement("K1", "Open panel", "panel.png", string.Empty));
            statements.Add(new Statement("K2", "Check fuse", string.Empty, "fuse.pdf"));
            string xml = Write(w => statements.WriteXml(w, "Statements"));

            using (MlReader reader = Open(xml))
            {
                StatementCollection read = reader.ReadObjectData(new StatementCollection(), "Statements");
                Assert.Equal(2, read.Count);
                Assert.Equal("Check fuse", read.Find("K2").Text);
                Assert.Equal("fuse.pdf", read["K2"].File);
                Assert.Null(read.Find("K3"));
            }

            string path = Path.Combine(Path.GetTempPath(), "x9b-" + Guid.NewGuid() + ".pos");
            try
            {
                statements.SaveToFile(ref path);
                Assert.Equal("< associations =K1, Open panel, panel.png, K2, Check fuse, , fuse.pdf", File.ReadAllText(path).TrimEnd());
            }
            finally { File.Delete(path); }
        }

        [Fact]
        public void DashPathLinkKeepsItsTypeAndTarget()
        {
            Guid target = Guid.NewGuid();
            string xml = Write(w => new PathNode(PathType.FailPath, target).WriteXml(w));

            using (MlReader reader = Open(xml))
            {
                PathNode read = reader.ReadClassData<PathNode>("Node");
                Assert.Equal(PathType.FailPath, read.PathType);
                Assert.Equal(target, read.NextNodeID);
            }

            // An unknown path type leaves the link untyped; the target is still read.
            using (MlReader reader = Open("<Node Type=\"sideways\">" + target + "</Node>"))
            {
                PathNode read = reader.ReadClassData<PathNode>("Node");
                Assert.Equal(PathType.NA, read.PathType);
                Assert.Equal(target, read.NextNodeID);
            }
        }
    }
}
