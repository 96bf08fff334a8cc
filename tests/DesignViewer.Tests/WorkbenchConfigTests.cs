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
        [Fact]
        public void UserAgreementsReadFromADiagnosticAreWrittenBackUnchanged()
        {
            const string a1 = "<UserAgreement ID=\"1\" Index=\"0\"><Name>Safety</Name><IsLogin>true</IsLogin></UserAgreement>";
            const string a2 = "<UserAgreement ID=\"2\" Index=\"1\"><Name>Export</Name></UserAgreement>";
            var agreements = new UserAgreementCollection();
            using (var r = new MlReader(XmlReader.Create(new StringReader("<UserAgreements>" + a1 + "<Other/>" + a2 + "</UserAgreements>"), new XmlReaderSettings { IgnoreWhitespace = true })))
                r.ReadObjectData(agreements, "UserAgreements");
            Assert.Equal(2, agreements.Count);

            var sb = new StringBuilder();
            using (var w = XmlWriter.Create(sb, new XmlWriterSettings { OmitXmlDeclaration = true })) agreements.WriteXml(w);
            Assert.Equal("<UserAgreements>" + a1 + a2 + "</UserAgreements>", sb.ToString());
        }
    }
}
