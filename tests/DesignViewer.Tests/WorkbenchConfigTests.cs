using System.IO;
using System.Text;
using System.Xml;
using EVRALIX.Project.Banners;
using EVRALIX.Xml;
using Xunit;

namespace DesignViewer.Tests
{
    public class WorkbenchConfigTests
    {
        static string Write(System.Action<XmlWriter> write)
        {
            var sb = new StringBuilder();
            using (var w = XmlWriter.Create(sb, new XmlWriterSettings { OmitXmlDeclaration = true, ConformanceLevel = ConformanceLevel.Fragment })) write(w);
            return sb.ToString();
        }

        static MlReader Reader(string xml) => new MlReader(XmlReader.Create(new StringReader(xml), new XmlReaderSettings { IgnoreWhitespace = true }));

        [Fact]
        public void UserAgreementsOfADiagnosticComeBackWithTheirPassphraseStoredCiphered()
        {
            var safety = new UserAgreement { Name = "Safety", RequiresPassphrase = true, Passphrase = "open sesame" };
            var export = new UserAgreement { Name = "Export" };
            string stored = Write(w => { w.WriteStartElement("UserAgreements"); safety.WriteXml(w); export.WriteXml(w); w.WriteEndElement(); });
            Assert.DoesNotContain("open sesame", stored);

            var agreements = new UserAgreementCollection();
            using (var r = Reader(stored)) r.ReadObjectData(agreements, "UserAgreements");
            string written = Write(agreements.WriteXml);
            Assert.Equal(stored, written);

            var read = new System.Collections.Generic.List<UserAgreement>();
            using (var r = Reader(written))
                r.ReadClassDataWithCallBack((reader, name) => { read.Add(reader.ReadClassData<UserAgreement>(name)); return true; }, "UserAgreements", null);
            Assert.Equal(new[] { "Safety", "open sesame", "Export", "" }, new[] { read[0].Name, read[0].Passphrase, read[1].Name, read[1].Passphrase });
        }

        [Fact]
        public void EmbeddedConfigurationWritesASingleWordRepairInstructionsNameInFull()
        {
            var config = new EVRALIX.EmbeddedFormat.EmbeddedDiagnosticConfiguration { FaultCodeAttribute = "FaultCode", RepairInstructionsAttribute = "RepairText" };
            var stream = new MemoryStream();
            config.WriteEmbeddedFormat(new EVRALIX.Serialization.ProjectWriter(stream, Encoding.UTF8));

            stream.Position = 0;
            var r = new EVRALIX.Serialization.ProjectReader(stream, Encoding.UTF8);
            r.ReadInt16();
            r.ReadByte(); r.ReadString();   // context name
            r.ReadString(); r.ReadString(); // delimiter, test context name
            r.ReadByte(); r.ReadString();   // test code name
            Assert.Equal(new object[] { (byte)1, "FaultCode" }, new object[] { r.ReadByte(), r.ReadString() });
            r.ReadByte(); r.ReadString();   // test procedure name
            Assert.Equal(new object[] { (byte)1, "RepairText" }, new object[] { r.ReadByte(), r.ReadString() });
            Assert.Equal(stream.Length, stream.Position);
        }
    }
}
