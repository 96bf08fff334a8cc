using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml;
using EVRALIX.Enums;
using EVRALIX.Project;
using EVRALIX.Project.Diagnostics;
using EVRALIX.Project.Tests;
using EVRALIX.Project.Tests.Results;
using EVRALIX.Serialization;
using EVRALIX.Xml;
using Xunit;

namespace DesignViewer.Tests
{
    public class ProjectModelTests
    {
        static MlReader Open(string xml) => new MlReader(XmlReader.Create(new StringReader(xml), new XmlReaderSettings { IgnoreWhitespace = true }));

        [Fact]
        public void TestInterpretationsWrittenLikeProjectDataWriteReadBackLikeProjectDataRead()
        {
            var list = new List<TestDataInterpretation>
            {
                new TestDataInterpretation { ID = 3, Name = "Voltage", Description = "Volts at J1" },
                new TestDataInterpretation { ID = 9, Name = "Résumé", Description = "" },
            };
            var stream = new MemoryStream();
            int size = new ProjectWriter(stream, Encoding.UTF8).WriteList(list);

            stream.Position = 0;
            List<TestDataInterpretation> read = new ProjectReader(stream, Encoding.UTF8).ReadList<TestDataInterpretation>();
            Assert.Equal(new[] { 3, 9 }, read.ConvertAll(i => i.ID));
            Assert.Equal(new[] { "Voltage", "Résumé" }, read.ConvertAll(i => i.Name));
            Assert.Equal("Volts at J1", read[0].Description);
            Assert.Equal(stream.Length, stream.Position);
            Assert.Equal(stream.Length, size);
        }

        [Fact]
        public void TestInterpretationImportsItsDiagMLElementsAndLeavesOthers()
        {
            using (MlReader reader = Open("<TestDataInterpretation><ID>4</ID><Name>Ohms</Name><Unknown>x</Unknown><Description>d</Description></TestDataInterpretation>"))
            {
                TestDataInterpretation read = reader.ReadClassData<TestDataInterpretation>("TestDataInterpretation");
                Assert.Equal(4, read.ID);
                Assert.Equal("Ohms", read.Name);
                Assert.Equal("d", read.Description);
            }
        }
        [Fact]
        public void StoredResultTextsReadBackToTheirOwnValuesWhenMembersHaveSecondNames()
        {
            // Callers' second names (Failure, FaultCode, None) share the stored member's value and text.
            Assert.Equal("Fail", Result.Failure.GetStringValue());
            Assert.Equal("FaultCodes", ResultBy.FaultCode.GetStringValue());
            Assert.Equal("Unknown", OutcomeType.None.GetStringValue());
            foreach (string text in new[] { "Pass", "Fail", "Aborted", "Unknown", "Skip" })
            {
                Assert.True(EnumAttributeExtensions.TryParseStringValue(text, out Result read));
                Assert.Equal(text, read.GetStringValue());
            }
            foreach (string text in new[] { "Unknown", "Imported", "ManualEntry", "Guided", "FaultCodes", "History" })
            {
                Assert.True(EnumAttributeExtensions.TryParseStringValue(text, out ResultBy read));
                Assert.Equal(text, read.GetStringValue());
            }
            Assert.DoesNotContain(Result.Inconclusive, new[] { Result.Pass, Result.Fail, Result.Aborted, Result.Unknown, Result.Skip });
            Assert.DoesNotContain(OutcomeType.Tested, new[] { OutcomeType.Sequence, OutcomeType.ODR, OutcomeType.ODF, OutcomeType.HM });
        }

        [Fact]
        public void PublisherAndItsLogoWrittenToAProjectFileReadBack()
        {
            var publisher = new Publisher { Name = "ACME", Address = "1 Main St", SupportContact = "help@acme.test" };
            publisher.Logo.Filename = "logo.png";
            publisher.Logo.Position = LogoPosition.TopRight;
            publisher.Logo.Display = false;
            var stream = new MemoryStream();
            publisher.Write(new ProjectWriter(stream, Encoding.UTF8));

            stream.Position = 0;
            var read = new Publisher();
            read.Read(new ProjectReader(stream, Encoding.UTF8));
            Assert.Equal(new[] { "ACME", "1 Main St", "help@acme.test" }, new[] { read.Name, read.Address, read.SupportContact });
            Assert.Equal("logo.png", read.Logo.Filename);
            Assert.Equal(LogoPosition.TopRight, read.Logo.Position);
            Assert.False(read.Logo.Display);
            Assert.Equal(stream.Length, stream.Position);
        }

        [Fact]
        public void MenuBannerWithTextWrittenToXmlReadsBack()
        {
            var banner = new EVRALIX.Project.Banners.RtfProjectMenuBanner(EVRALIX.Project.Banners.BannerPosition.Top) { Visible = true, Height = 40, RtF = "{\\rtf1 Hello}" };
            var sb = new StringBuilder();
            using (var w = XmlWriter.Create(sb, new XmlWriterSettings { OmitXmlDeclaration = true }))
                banner.WriteXml(w, "WB5_TopBanner");

            using (MlReader reader = Open(sb.ToString()))
            {
                var read = reader.ReadObjectData(new EVRALIX.Project.Banners.RtfProjectMenuBanner(), "WB5_TopBanner");
                Assert.True(read.Visible);
                Assert.Equal(40, read.Height);
                Assert.Equal(banner.RtF, read.RtF);
            }
        }

        [Fact]
        public void ReleasedPublisherNoLongerHearsItsLogo()
        {
            var publisher = new Publisher();
            int raised = 0;
            publisher.StateChanged += (s, e) => raised++;
            publisher.Logo.Filename = "a.png";
            Assert.True(publisher.UpdateRequired);
            Assert.Equal(1, raised);

            publisher.RequestUpdate();
            publisher.ReleaseResources(true);
            publisher.Logo.Filename = "b.png";
            Assert.False(publisher.UpdateRequired);
            Assert.Equal(1, raised);
        }

        [Fact]
        public void SuspectedConnectionWrittenToAProjectFileReadsBackItsProbability()
        {
            var connection = new SuspectedConnection { PortID = 4, FG_Item_ID = 7, Probability = 0.25 };
            var stream = new MemoryStream();
            int size = connection.Write(new ProjectWriter(stream, Encoding.UTF8));

            stream.Position = 0;
            var read = new SuspectedConnection();
            read.Read(new ProjectReader(stream, Encoding.UTF8));
            Assert.Equal(new[] { 4, 7 }, new[] { read.PortID, read.FG_Item_ID });
            Assert.Equal(0.25, read.Probability);
            Assert.Equal(stream.Length, stream.Position);
            Assert.Equal(stream.Length, size);
        }

        [Fact]
        public void TestStepWithoutFailStepsReadsBackWithNone()
        {
            var execution = new TestExecution { ID = 12, Purpose = "Check J1" };
            var stream = new MemoryStream();
            execution.Write(new ProjectWriter(stream, Encoding.UTF8));

            stream.Position = 0;
            var read = new TestExecution();
            read.Read(new ProjectReader(stream, Encoding.UTF8));
            Assert.Equal(12, read.ID);
            Assert.Empty(read.FailSteps);
            Assert.Equal(stream.Length, stream.Position);
        }

        [Fact]
        public void StrategyImportsItsDescriptionElement()
        {
            using (MlReader reader = Open("<diagnosticStrategy><description>Power faults</description></diagnosticStrategy>"))
                Assert.Equal("Power faults", reader.ReadClassData<DiagnosticStrategy>("diagnosticStrategy").Description);
        }
    }
}
