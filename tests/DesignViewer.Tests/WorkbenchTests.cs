using System.IO;
using System.Text;
using System.Xml;
using EVRALIX.Serialization;
using EVRALIX.Workbench.Configuration;
using EVRALIX.Workbench.Customer;
using EVRALIX.Workbench.Session.Report;
using EVRALIX.Xml;
using Xunit;

namespace DesignViewer.Tests
{
    public class WorkbenchTests
    {
        static string Xml(System.Action<XmlWriter> write)
        {
            var sb = new StringBuilder();
            using (var w = XmlWriter.Create(sb)) write(w);
            return sb.ToString();
        }

        static T ReadXml<T>(T target, string xml, string tag)
        {
            using (var r = new MlReader(XmlReader.Create(new StringReader(xml), new XmlReaderSettings { IgnoreWhitespace = true })))
                return r.ReadObjectData(target, tag);
        }

        static SuspectListConfiguration Suspects()
        {
            var c = new SuspectListConfiguration { SortSuspectsBy = "Name", ShowRootFailures = true, ShowProbabilities = false, IndependentModeListType = IndependentModeListType.Seperate, AlwaysDisplayByType = false };
            c.DisplayAtributes.Add("Cost");
            return c;
        }

        static void AssertSuspects(SuspectListConfiguration read)
        {
            Assert.Equal("Name", read.SortSuspectsBy);
            Assert.True(read.ShowRootFailures);
            Assert.False(read.ShowProbabilities);
            Assert.False(read.AlwaysDisplayByType);
            Assert.Equal(IndependentModeListType.Seperate, read.IndependentModeListType);
            Assert.Equal(new[] { "Cost" }, read.DisplayAtributes);
        }

        [Fact]
        public void SuspectListSettingsSavedAsXmlLoadBack()
        {
            string xml = Xml(Suspects().WriteXml);
            AssertSuspects(ReadXml(new SuspectListConfiguration(), xml, "SuspectListConfiguration"));
        }

        [Fact]
        public void SuspectListSettingsSavedBinaryLoadBack()
        {
            var stream = new MemoryStream();
            Suspects().Write(new ProjectWriter(stream, Encoding.UTF8));
            stream.Position = 0;
            var read = new SuspectListConfiguration();
            read.Read(new ProjectReader(stream, Encoding.UTF8));
            AssertSuspects(read);
        }

        [Fact]
        public void IsolationSequenceSettingsSavedAsXmlLoadBack()
        {
            var c = new IsolationSequenceConfiguration { ShowCost = true, ShowTime = true, CostLabel = "Euro" };
            IsolationSequenceConfiguration read = ReadXml(new IsolationSequenceConfiguration(), Xml(c.WriteXml), "IsolationSequenceConfiguration");
            Assert.True(read.ShowCost);
            Assert.True(read.ShowTime);
            Assert.Equal("Euro", read.CostLabel);
        }

        [Fact]
        public void ReportSettingsSavedAsXmlLoadBack()
        {
            var options = SessionReportGeneralOptions.CreateDefault();
            options.CombineSections = true;
            options.DisplayOperator = true;
            options.DisplayTestResults = SessionReportTestResults.DisplayAll;
            SessionReportGeneralOptions read = ReadXml(SessionReportGeneralOptions.CreateDefault(), Xml(options.WriteXml), "Report_Settings");
            Assert.True(read.CombineSections);
            Assert.True(read.DisplayOperator);
            Assert.Equal(SessionReportTestResults.DisplayAll, read.DisplayTestResults);
        }

        [Fact]
        public void ReportSettingsSavedToTheRegistryAreTheUsersDefaults()
        {
            var options = SessionReportGeneralOptions.CreateDefault();
            options.DisplayOperator = true;
            options.DisplayUUT = false;
            options.DisplayTestResults = SessionReportTestResults.DisplayUseful;
            options.SaveToRegistry();
            var loaded = new SessionReportGeneralOptions(true);
            Assert.True(loaded.DisplayOperator);
            Assert.False(loaded.DisplayUUT);
            Assert.Equal(SessionReportTestResults.DisplayUseful, loaded.DisplayTestResults);
        }
        [Fact]
        public void CustomerReportListsAddressLinesAndCloneKeepsItsOwnLines()
        {
            var customer = new CustomerInfo { CustomerID = "C1", CustemerName = "Acme" };
            customer.Address.Add("1 Main St");
            customer.Address.Add("Springfield");
            var clone = customer.Clone();
            clone.Address.Add("USA");
            var records = customer.ToReportRecords();
            Assert.Equal(4, records.Length);
            Assert.Equal("Springfield", records[3].Value);
            Assert.NotEqual(records[2].Caption, records[3].Caption);
            Assert.Equal(3, clone.Address.Count);
        }
    }
}
