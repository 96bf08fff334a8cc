using System;
using System.Drawing.Drawing2D;
using System.IO;
using System.Reflection;
using System.Text;
using System.Xml;
using EVRALIX.Draw;
using EVRALIX.Project.Overlays;
using EVRALIX.Project.Overlays.VectorElements;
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
        [Fact]
        public void PolygonWithACurvedSegmentReadFromXmlGivesAnOutline()
        {
            Type polygonType = typeof(Usage).Assembly.GetType("EVRALIX.Project.Overlays.VectorElements.OverlayPolygon", true);
            const string xml = "<Polygon><Origin X=\"0\" Y=\"0\"/><Origin X=\"40\" Y=\"10\"/><Origin X=\"20\" Y=\"30\"/><type>CURVE</type><type>CURVE</type><closebyline>True</closebyline></Polygon>";
            var polygon = (AbstractVectorElement)Activator.CreateInstance(polygonType);
            using (var reader = new MlReader(XmlReader.Create(new StringReader(xml), new XmlReaderSettings { IgnoreWhitespace = true })))
                reader.ReadObjectData(polygon, "Polygon");
            using (var path = new GraphicsPath())
            {
                polygon.AppendOutline(path);
                Assert.True(path.PointCount >= 4);
            }
        }

        [Fact]
        public void ZoomedOverlayVectorIsHitAtItsVertexOnScreen()
        {
            var polygon = (AbstractVectorElement)Activator.CreateInstance(typeof(Usage).Assembly.GetType("EVRALIX.Project.Overlays.VectorElements.OverlayPolygon", true));
            const string xml = "<Polygon><Origin X=\"10\" Y=\"10\"/><Origin X=\"50\" Y=\"10\"/><Origin X=\"30\" Y=\"40\"/><type>LINE</type><type>LINE</type><closebyline>True</closebyline></Polygon>";
            using (var reader = new MlReader(XmlReader.Create(new StringReader(xml), new XmlReaderSettings { IgnoreWhitespace = true })))
                reader.ReadObjectData(polygon, "Polygon");
            var vector = new OverlayVector();
            vector.AddElement(polygon, false);
            vector.UpdatePath();
            Scale old = OverlayVector.scale;
            OverlayVector.scale = new Scale(2f, 2f);
            try
            {
                var p = new System.Drawing.Point(101, 21);
                Assert.True(vector.HitTest(ref p, EVRALIX.Project.Layout.Rotation.Rotate0, System.Drawing.Point.Empty));
                Assert.Equal(new System.Drawing.Point(100, 20), p);
            }
            finally { OverlayVector.scale = old; }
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
        public void DescriptionSourceReadFromTheLegacyElementMarksItsCollectionWhenChanged()
        {
            DescriptionSourceCollection sources;
            using (var reader = new MlReader(XmlReader.Create(new StringReader("<DescriptionSources><EVRALIX.Project.Mapping.SequenceCollection SourceDefinitionID=\"3\"><Page>2</Page></EVRALIX.Project.Mapping.SequenceCollection></DescriptionSources>"), new XmlReaderSettings { IgnoreWhitespace = true })))
                sources = reader.ReadClassData<DescriptionSourceCollection>("DescriptionSources");
            Assert.False(sources.UpdateRequired);
            sources[0].Page = 4;
            Assert.True(sources.UpdateRequired);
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

        [Fact]
        public void PolygonPromptReturnsTheChoiceOfTheButtonClicked()
        {
            Type type = typeof(Usage).Assembly.GetType("EVRALIX.Project.Overlays.VectorElements.CompletePolygonPrompt", true);
            foreach (string choice in new[] { "CloseLine", "CloseCurve" })
                using (var prompt = (System.Windows.Forms.Form)Activator.CreateInstance(type, true))
                {
                    type.GetMethod("Button_" + choice + "_Click", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(prompt, new object[] { null, EventArgs.Empty });
                    Assert.Equal(choice, type.GetProperty("PolygonCompletion").GetValue(prompt).ToString());
                }
        }
    }
}
