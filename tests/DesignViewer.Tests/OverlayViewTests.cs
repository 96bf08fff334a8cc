using System.IO;
using System.Text;
using System.Xml;
using EVRALIX.Project.Overlays;
using EVRALIX.Xml;
using Xunit;

namespace DesignViewer.Tests
{
    public class OverlayViewTests
    {
        static Usage RoundTrip(Usage usage)
        {
            var sb = new StringBuilder();
            using (var w = XmlWriter.Create(sb)) usage.WriteXml(w);
            using (var reader = new MlReader(XmlReader.Create(new StringReader(sb.ToString()), new XmlReaderSettings { IgnoreWhitespace = true })))
                return reader.ReadClassData<Usage>("Usage");
        }

        [Fact]
        public void OverlayUsageWrittenAsXmlReadsBackWithItsIds()
        {
            Usage read = RoundTrip(new Usage(UsageType.Test, 7));
            Assert.Equal(UsageType.Test, read.UsageType);
            Assert.True(read.ContainsId(UsageType.Test, 7));
            Assert.False(read.ContainsId(UsageType.Test, 8));
        }

        [Fact]
        public void DiagnosticUsageMatchesAnyIdAndGeneralUsageHasEveryFlag()
        {
            Assert.True(RoundTrip(new Usage(UsageType.Diagnostic, 0)).ContainsId(UsageType.Diagnostic, 42));
            Usage general = RoundTrip(new Usage(UsageType.Global, 0));
            Assert.Equal(UsageType.Global, general.UsageType);
            Assert.True(general.HasUsage(UsageType.Test | UsageType.Remediation));
        }
    }
}
