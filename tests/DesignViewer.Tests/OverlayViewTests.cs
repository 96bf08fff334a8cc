using System;
using System.IO;
using System.Reflection;
using System.Text;
using System.Xml;
using EVRALIX.Project.Overlays;
using EVRALIX.Project.Text;
using EVRALIX.Project.Views;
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
        static DescriptionSourceDefinition ReadDefinition(string xml)
        {
            using (var reader = new MlReader(XmlReader.Create(new StringReader(xml), new XmlReaderSettings { IgnoreWhitespace = true })))
                return reader.ReadClassData<DescriptionSourceDefinition>("DescriptionSourceDefinition");
        }

        static object Call(string type, string method, params object[] args) =>
            typeof(Usage).Assembly.GetType(type, true).GetMethod(method, BindingFlags.Public | BindingFlags.Static).Invoke(null, args);

        [Fact]
        public void DescriptionSourceDefinitionWrittenAsXmlReadsBack()
        {
            var written = new DescriptionSourceDefinition(4, 2, "Wiring") { SourceType = DescriptionSourceType.ReferenceDocument, ReferenceDocumentID = 9, IsDefault = true };
            var sb = new StringBuilder();
            using (var w = XmlWriter.Create(sb)) written.WriteXml(w);
            DescriptionSourceDefinition read = ReadDefinition(sb.ToString());
            Assert.Equal(new object[] { 4, 2, true, "Wiring", DescriptionSourceType.ReferenceDocument, 9 },
                new object[] { read.ID, read.SortOrder, read.IsDefault, read.Name, read.SourceType, read.ReferenceDocumentID });
        }

        [Fact]
        public void UnknownSourceTypeReadsAsDefaultAndSourceTypesPickTheirTextSource()
        {
            Assert.Equal(DescriptionSourceType.DefaultDescription, ReadDefinition("<DescriptionSourceDefinition ID=\"1\"><SourceType>Bogus</SourceType></DescriptionSourceDefinition>").SourceType);
            const string ext = "EVRALIX.Project.Text.DescriptionSourceTypeExtensions";
            Assert.Equal(TextSourceType.NotShown, Call(ext, "ToTextSourceType", DescriptionSourceType.NotUsed));
            Assert.Equal(TextSourceType.DetectionReferenceDocument, Call(ext, "ToTextSourceType", DescriptionSourceType.DetectionReferenceDocument));
        }

        [Fact]
        public void DefaultViewDocksAtItsLocationOrFloatsAutoHiddenOnThatSide()
        {
            const string ext = "EVRALIX.Project.Views.DockLocationExtensions";
            Assert.Equal(DockState.DockedRight, Call(ext, "GetDockState", DockLocation.MiddleRight, true));
            Assert.Equal(DockState.FloatingAutoHiddenBottomRight, Call(ext, "GetDockState", DockLocation.MiddleRight, false));
            Assert.Equal(DockLocation.BottomLeft, Call("EVRALIX.Project.Views.DockLocationClass", "ParseDockLocation", "Bottom Left"));
        }
    }
}
