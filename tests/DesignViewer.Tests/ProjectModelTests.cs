using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using System.Threading;
using System.Xml;
using EVRALIX.Enums;
using EVRALIX.Project;
using EVRALIX.Project.Diagnostics;
using EVRALIX.Project.Info;
using EVRALIX.Project.Instructions;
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

        // Makes an internal class of T's namespace, such as TestInfoDesign or TestInstructions.
        static T NewInternal<T>(string type) => (T)Activator.CreateInstance(typeof(T).Assembly.GetType(typeof(T).Namespace + "." + type, true), true);

        [Fact]
        public void InfoDesignsWrittenToAProjectFileReadBackAndReportTheirSize()
        {
            InfoDesign test = NewInternal<InfoDesign>("TestInfoDesign");
            test.Name = "Tests panel";
            test.GetType().GetProperty("TestGroupLocation").SetValue(test, DisplayLocation.Property);
            test.GetType().GetProperty("DisplayTestGroup").SetValue(test, false);
            InfoDesign obj = NewInternal<InfoDesign>("ObjectInfoDesign");
            obj.Name = "Objects panel";
            obj.GetType().GetProperty("DisplayRepairItem").SetValue(obj, true);
            var stream = new MemoryStream();
            var writer = new ProjectWriter(stream, Encoding.UTF8);
            test.Write(writer);
            long start = stream.Position;
            int size = obj.Write(writer);
            Assert.Equal(stream.Position - start, size);

            stream.Position = 0;
            var reader = new ProjectReader(stream, Encoding.UTF8);
            InfoDesign readTest = NewInternal<InfoDesign>("TestInfoDesign");
            readTest.Read(reader);
            InfoDesign readObj = NewInternal<InfoDesign>("ObjectInfoDesign");
            readObj.Read(reader);
            Assert.Equal(new[] { "Tests panel", "Objects panel" }, new[] { readTest.Name, readObj.Name });
            Assert.Equal(DisplayLocation.Property, readTest.GetType().GetProperty("TestGroupLocation").GetValue(readTest));
            Assert.Equal(false, readTest.GetType().GetProperty("DisplayTestGroup").GetValue(readTest));
            Assert.Equal(true, readObj.GetType().GetProperty("DisplayRepairItem").GetValue(readObj));
            Assert.Equal(stream.Length, stream.Position);
        }

        [Fact]
        public void InfoDescriptionEditedAfterProjectFileLoadMarksItsListChanged()
        {
            var list = new InfoDescriptionCollection();
            list.AddItem(new InfoDescription { DisplayName = "Part number" });
            var stream = new MemoryStream();
            list.Write(new ProjectWriter(stream, Encoding.UTF8));

            stream.Position = 0;
            var read = new InfoDescriptionCollection();
            read.Read(new ProjectReader(stream, Encoding.UTF8));
            // As after a save: the list and its items are marked clean.
            read.ResetItems();
            read[0].DisplayName = "Serial number";
            Assert.True(read.UpdateRequired);
        }

        [Fact]
        public void PublisherExportedToXmlImportsItsFields()
        {
            var publisher = new Publisher { Name = "ACME", Address = "1 Main St", SupportContact = "help@acme.test" };
            publisher.Logo.Filename = "logo.png";
            var sb = new StringBuilder();
            using (var w = XmlWriter.Create(sb, new XmlWriterSettings { OmitXmlDeclaration = true }))
                publisher.WriteXml(w);

            using (MlReader reader = Open(sb.ToString()))
            {
                Publisher read = reader.ReadClassData<Publisher>("Publisher");
                Assert.Equal(new[] { "ACME", "1 Main St", "help@acme.test" }, new[] { read.Name, read.Address, read.SupportContact });
                Assert.Equal("logo.png", read.Logo.Filename);
            }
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
        public void MenuBannerWithNullTextWritesAnEmptyElement()
        {
            var banner = new EVRALIX.Project.Banners.RtfProjectMenuBanner { RtF = null };
            Assert.Equal("<WB5_TopBanner />", ConverterTests.Write(w => banner.WriteXml(w, "WB5_TopBanner")));

            Type type = typeof(ProjectData).Assembly.GetType("EVRALIX.Project.Banners.RtfDiagnosticBanner", true);
            object diagnosticBanner = Activator.CreateInstance(type, true);
            type.GetProperty("Rtf").SetValue(diagnosticBanner, null);
            Assert.DoesNotContain("RTF", ConverterTests.Write(w => type.GetMethod("WriteXml").Invoke(diagnosticBanner, new object[] { w, "Banner" })));
        }

        [Fact]
        public void PublisherReadFromAProjectFileHearsItsNewLogo()
        {
            var stream = new MemoryStream();
            new Publisher { Name = "ACME" }.Write(new ProjectWriter(stream, Encoding.UTF8));

            stream.Position = 0;
            var read = new Publisher();
            read.Read(new ProjectReader(stream, Encoding.UTF8));
            read.Logo.Filename = "new.png";
            Assert.True(read.UpdateRequired);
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
        public void TestInstructionsWithSetupIdsExportToXmlAndReadBack()
        {
            AbstractInstructions instructions = NewInternal<AbstractInstructions>("TestInstructions");
            instructions.Reset();
            instructions.Name = "Power check";
            var ids = (List<int>)instructions.GetType().GetProperty("SetupIDs").GetValue(instructions);
            ids.AddRange(new[] { 4, 9 });
            var sb = new StringBuilder();
            using (var w = XmlWriter.Create(sb, new XmlWriterSettings { OmitXmlDeclaration = true }))
                instructions.WriteXml(w);

            AbstractInstructions read = NewInternal<AbstractInstructions>("TestInstructions");
            read.Reset();
            using (MlReader reader = Open(sb.ToString()))
                reader.ReadObjectData(read, "TEST");
            Assert.Equal("Power check", read.Name);
            Assert.Equal(new[] { 4, 9 }, (List<int>)read.GetType().GetProperty("SetupIDs").GetValue(read));
        }

        [Fact]
        public void RemediationTimeAndCostWrittenUnderACommaCultureReadBack()
        {
            AbstractInstructions remediation = NewInternal<AbstractInstructions>("RemediationInstructions");
            remediation.GetType().GetProperty("ExpectedTime").SetValue(remediation, 1.5);
            remediation.GetType().GetProperty("ExpectedCost").SetValue(remediation, 20.25);
            var sb = new StringBuilder();
            CultureInfo culture = Thread.CurrentThread.CurrentCulture;
            try
            {
                Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
                using (var w = XmlWriter.Create(sb, new XmlWriterSettings { OmitXmlDeclaration = true }))
                    remediation.WriteXml(w);
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = culture;
            }

            AbstractInstructions read = NewInternal<AbstractInstructions>("RemediationInstructions");
            using (MlReader reader = Open(sb.ToString()))
                reader.ReadObjectData(read, "XrsHeader");
            Assert.Equal(1.5, read.GetType().GetProperty("ExpectedTime").GetValue(read));
            Assert.Equal(20.25, read.GetType().GetProperty("ExpectedCost").GetValue(read));
        }

        [Fact]
        public void RemediationKindWrittenToXmlReadsBack()
        {
            AbstractInstructions remediation = NewInternal<AbstractInstructions>("RemediationInstructions");
            System.Reflection.PropertyInfo kind = remediation.GetType().GetProperty("RemediationType");
            kind.SetValue(remediation, Enum.Parse(kind.PropertyType, "Repair"));
            string xml = ConverterTests.Write(w => remediation.WriteXml(w));

            AbstractInstructions read = NewInternal<AbstractInstructions>("RemediationInstructions");
            using (MlReader reader = Open(xml))
                reader.ReadObjectData(read, "XrsHeader");
            Assert.Equal("Repair", kind.GetValue(read).ToString());
        }

        [Fact]
        public void ReferencePageTopicWrittenToAProjectFileReadsBack()
        {
            var reference = new EVRALIX.Project.References.ObjectReference { Filename = "manual.pdf", PageTopic = "12" };
            var stream = new MemoryStream();
            reference.Write(new ProjectWriter(stream, Encoding.UTF8));

            stream.Position = 0;
            var read = new EVRALIX.Project.References.ObjectReference();
            read.Read(new ProjectReader(stream, Encoding.UTF8));
            Assert.Equal("manual.pdf", read.Filename);
            Assert.Equal("12", read.PageTopic);
            Assert.Equal(stream.Length, stream.Position);
        }

        [Fact]
        public void RedlineEditedAfterLoadingMarksItsCollectionChanged()
        {
            var redlines = new RedlineCollection();
            redlines.Add(new Redline { StartPosition = 2, EndPosition = 5, Detail = "abc" });
            var stream = new MemoryStream();
            redlines.Write(new ProjectWriter(stream, Encoding.UTF8));

            stream.Position = 0;
            var read = new RedlineCollection();
            read.Read(new ProjectReader(stream, Encoding.UTF8));
            Assert.Equal(1, read.Count);
            Assert.False(read.UpdateRequired);
            read[0].Detail = "abcd";
            Assert.True(read.UpdateRequired);
        }

        [Fact]
        public void ViewCategoryHearsAViewPutInPlaceOfAnother()
        {
            var category = new EVRALIX.Project.Views.ViewCategory("Power rails", 1);
            category.Insert(0, new EVRALIX.Project.Views.ViewDetails());
            category.Insert(1, new EVRALIX.Project.Views.ViewDetails());
            category.UpdateRequired = false;
            var details = new EVRALIX.Project.Views.ViewDetails();
            category[1] = details;
            Assert.True(category.UpdateRequired);
            Assert.Equal(1, details.SortOrder);

            details.UpdateRequired = false;
            category.UpdateRequired = false;
            details.UpdateRequired = true;
            Assert.True(category.UpdateRequired);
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
        public void TestResultsFilterGroupSelectionsReadBackAfterSave()
        {
            var filter = new TestResultsFilter();
            filter.TestGroupSelections.AddOrUpdateSelection(new TestGroupSelection(3));
            filter.TestGroupSelections.AddOrUpdateSelection(new TestGroupSelection(8) { Selected = false });
            filter.TextFilter = "volt";
            var stream = new MemoryStream();
            filter.Write(new ProjectWriter(stream, Encoding.UTF8));

            stream.Position = 0;
            var read = new TestResultsFilter();
            read.Read(new ProjectReader(stream, Encoding.UTF8));
            Assert.True(read.GetGroupSelection(3).Selected);
            Assert.False(read.GetGroupSelection(8).Selected);
            Assert.Equal("volt", read.TextFilter);
            Assert.Equal(stream.Length, stream.Position);
        }

        [Fact]
        public void GroupSelectionChangedAfterLoadMarksTheSelectionsForUpdate()
        {
            var selections = new TestGroupSelectionCollection();
            selections.AddOrUpdateSelection(new TestGroupSelection(3));
            var stream = new MemoryStream();
            new ProjectWriter(stream, Encoding.UTF8).WriteObject(selections);

            stream.Position = 0;
            var read = new ProjectReader(stream, Encoding.UTF8).ReadObject<TestGroupSelectionCollection>();
            int changes = 0;
            read.StateChanged += (s, e) => changes++;
            read.FindByGroupID(3).Selected = false;
            Assert.True(read.UpdateRequired);
            Assert.Equal(1, changes);
        }

        [Fact]
        public void PercentToleranceAroundANegativeNominalPassesTheNominal()
        {
            ExpressionValue expression = ExpressionValue.ParseExpression("NOM_PER(V,-10,0.05)", string.Empty);
            bool unknown;
            Assert.True(expression.TryEvaluate(new List<string> { "-10" }, out unknown));
            Assert.True(expression.TryEvaluate(new List<string> { "-9.6" }, out unknown));
            Assert.False(expression.TryEvaluate(new List<string> { "-11" }, out unknown));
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

        [Fact]
        public void DescriptionSourceOnTestConfigurationWithoutDefinitionResolvesNoPath()
        {
            var source = new EVRALIX.Project.Text.DescriptionSource { UseTestConfiguration = true };
            Assert.Equal(string.Empty, source.ResolveFilePath(null));
        }

        [Fact]
        public void ScriptActionsWrittenToXmlReadBackWithTheirType()
        {
            var actions = new EVRALIX.Project.Scripting.ScriptActionCollection();
            actions.Add(new EVRALIX.Project.Scripting.DescriptionTypeAction(EVRALIX.Project.Scripting.ScriptActionType.FaultGroupDescriptionType));
            string xml = ConverterTests.Write(w => { w.WriteStartElement("Actions"); actions.WriteActions(w); w.WriteEndElement(); });

            var read = new EVRALIX.Project.Scripting.ScriptActionCollection();
            using (MlReader reader = Open(xml))
                reader.ReadLists((r, name) => { read.ReadAction(r, name); return true; }, "Actions", null);
            Assert.Equal(1, read.Count);
            Assert.Equal(EVRALIX.Project.Scripting.ScriptActionType.FaultGroupDescriptionType, read[0].type);
        }

        [Fact]
        public void PanelScriptActionWrittenToXmlReadsBackAsAPanelReference()
        {
            var panel = NewInternal<EVRALIX.Project.Scripting.ScriptAction>("ScriptPanelReference");
            string xml = ConverterTests.Write(w => { w.WriteStartElement("Script"); panel.WriteXml(w); w.WriteEndElement(); });

            EVRALIX.Project.Scripting.ScriptAction read = null;
            using (MlReader reader = Open(xml))
                reader.ReadLists((r, name) => { read = EVRALIX.Project.Scripting.ScriptAction.ReadFromXml(r, name); return true; }, "Script", null);
            Assert.Equal(EVRALIX.Project.Scripting.ScriptActionType.Panel, read?.type);
        }

        [Fact]
        public void DashOptionsWrittenToXmlKeepTheirGlobalSubfunctionsInsideTheirElement()
        {
            Type type = typeof(ProjectData).Assembly.GetType("EVRALIX.Project.Publishing.DASHPublishingOptions", true);
            object options = Activator.CreateInstance(type, true);
            object subfunctions = type.GetProperty("GlobalSubfunctions").GetValue(options);
            subfunctions.GetType().GetMethod("Add").Invoke(subfunctions, new object[] { new EVRALIX.DataConverters.DASH.DASHSubfunction { FunctionName = "Reset" } });
            var sb = new StringBuilder();
            using (var w = XmlWriter.Create(sb)) { w.WriteStartElement("Project"); type.GetMethod("WriteXml").Invoke(options, new object[] { w }); w.WriteEndElement(); }
            var doc = new XmlDocument();
            doc.LoadXml(sb.ToString());
            Assert.NotNull(doc.SelectSingleNode("/Project/DASH_Publish_Options/Global_Subfunctions/Subfunction[@Name='Reset']"));
        }
    }
}
