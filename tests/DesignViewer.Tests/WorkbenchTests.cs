using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Xml;
using EVRALIX.Enums;
using EVRALIX.Serialization;
using EVRALIX.Workbench.Configuration;
using EVRALIX.Workbench.Customer;
using EVRALIX.Workbench.PopupMessages;
using EVRALIX.Workbench.Session;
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

        static GuidedTroubleshootingConfiguration Guided() => new GuidedTroubleshootingConfiguration { ShowUUT = true, ShowDetectedFailure = false, UutLabel = "Unit" };

        static void AssertGuided(GuidedTroubleshootingConfiguration read)
        {
            Assert.True(read.ShowUUT);
            Assert.False(read.ShowDetectedFailure);
            Assert.Equal("Unit", read.UutLabel);
            Assert.Equal("S/N", read.SerialNumberLabel);
        }

        [Fact]
        public void GuidedTroubleshootingSettingsSavedAsXmlLoadBack()
        {
            AssertGuided(ReadXml(new GuidedTroubleshootingConfiguration(), Xml(Guided().WriteXml), "GuidedTroubleshootingConfiguration"));
        }

        [Fact]
        public void GuidedTroubleshootingSettingsSavedBinaryLoadBack()
        {
            var stream = new MemoryStream();
            Guided().Write(new ProjectWriter(stream, Encoding.UTF8));
            stream.Position = 0;
            var read = new GuidedTroubleshootingConfiguration();
            read.Read(new ProjectReader(stream, Encoding.UTF8));
            AssertGuided(read);
        }

        [Fact]
        public void StepNameTemplatesSavedAsXmlLoadBack()
        {
            var names = new EVRALIX.Workbench.Defaults.DiagnosticDefaults().DefaultStepNames;
            names.FaultGroupStepName = "Replace {?NAME?}";
            names.DiagnosticProcedureStepName = "Call {?NAME?}";
            var read = ReadXml(new EVRALIX.Workbench.Defaults.DiagnosticDefaults().DefaultStepNames, Xml(names.WriteXml), "DefaultStepNames");
            Assert.Equal("Replace {?NAME?}", read.FaultGroupStepName);
            Assert.Equal("Call {?NAME?}", read.DiagnosticProcedureStepName);
        }

        [Fact]
        public void ProcedureTitleFillsInItsMacros()
        {
            var names = new EVRALIX.Workbench.Defaults.DiagnosticDefaults().DefaultStepNames;
            names.DiagnosticProcedureTitle = "{?PROCEDURE-NAME?}: {?NAME?} ({?MEASURE-NAME?})";
            Assert.Equal("Align: Step 1 (Voltage)", names.FormatProcedureTitle("Step 1", "Voltage", "", "Align", ""));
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
        public void SessionReportConfigurationSavedAsXmlLoadsBack()
        {
            var options = new SessionReportOptions { Name = "Shift report", SaveXmlReport = true, XmlReportLocation = "/tmp/r" };
            options.Headers.AddHeader(new SessionHeaderOption("Model", true, "Unit model", SessionHeaderOption.SourceValueConstant));
            options.GeneralOptions.DisplayOperator = true;
            options.DatabaseOptions.DaysBeforeHistory = 45;
            SessionReportOptions read = ReadXml(new SessionReportOptions(), Xml(options.WriteXml), "x");
            Assert.Equal("Shift report", read.Name);
            Assert.True(read.SaveXmlReport);
            Assert.Equal("/tmp/r", read.XmlReportLocation);
            Assert.Equal("Unit model", read.Headers["Model"].Caption);
            Assert.True(read.GeneralOptions.DisplayOperator);
            Assert.Equal(45, read.DatabaseOptions.DaysBeforeHistory);
        }

        [Fact]
        public void DefaultSessionReportConfigurationStaysTheDefaultAfterLoading()
        {
            var options = new SessionReportOptions { Name = "Shift report", IsDefault = true };
            SessionReportOptions read = ReadXml(new SessionReportOptions(), Xml(options.WriteXml), "x");
            Assert.True(read.IsDefault);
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

        [Fact]
        public void PanelsStartAtTheirOwnDefaultLocations()
        {
            var panels = new EVRALIX.Workbench.PanelDefaults.PanelDefaultsCollection();
            Assert.Equal(EVRALIX.Project.Views.DockLocation.Bottom, panels.IsolationSequenceDefaults.DockLocation);
            Assert.Equal(EVRALIX.Project.Views.DockLocation.Left, panels.ObjectPropertiesDefaults.DockLocation);
            Assert.Equal(EVRALIX.Project.Views.DockLocation.Document, panels.ActionLogDefaults.DockLocation);
        }

        [Fact]
        public void UserGuideIsStoredInTheRegistryAndRestoredByteForByte()
        {
            string folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments), "EVRALIX.Workbench\\User Data");
            Directory.CreateDirectory(folder);
            string guide = Path.Combine(folder, "DBUserGuide.chm");
            byte[] bytes = { 0x49, 0x54, 0x53, 0x46, 0x03, 0x00, 0x00, 0x00, 0xE9, 0xFF, 0x80 };
            File.WriteAllBytes(guide, bytes);
            Type keys = typeof(Contact).Assembly.GetType("EVRALIX.Workbench.RegistryKeys.WorkbenchKeys");
            try
            {
                keys.GetMethod("InitializeUserFolder").Invoke(null, null);
                using (var key = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(@"Software\EVRALIX.Workbench\Capabilities"))
                    Assert.Equal(bytes, key.GetValue("InstallLocation") as byte[]);
                File.Delete(guide);
                keys.GetMethod("CleanUpRegistryFolder").Invoke(null, null);
                Assert.Equal(bytes, File.ReadAllBytes(guide));
            }
            finally
            {
                File.Delete(guide);
                using (var key = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(@"Software\EVRALIX.Workbench\Capabilities", true))
                    key.DeleteValue("InstallLocation", false);
            }
        }

        static SystemInfo Uut() => new SystemInfo { Model = "M-7", Version = "2.1", UnitID = "SN42", Location = "Bay 3", Comment = "fan noise" };

        static void AssertUut(SystemInfo read)
        {
            Assert.Equal(new[] { "M-7", "2.1", "SN42", "Bay 3", "fan noise" }, new[] { read.Model, read.Version, read.UnitID, read.Location, read.Comment });
        }

        // The session file holds the unit under test as the UUT element its reader looks for.
        [Fact]
        public void SessionUnitUnderTestSavedAsXmlLoadsBack()
        {
            string xml = Xml(Uut().WriteXml);
            Assert.Contains("<UUT>", xml);
            AssertUut(ReadXml(new SystemInfo(), xml, "UUT"));
        }

        [Fact]
        public void SessionUnitUnderTestSavedBinaryLoadsBackAndReportsTheNewUnitId()
        {
            var stream = new MemoryStream();
            var writer = new ProjectWriter(stream, Encoding.UTF8);
            writer.WriteClassData(Uut());
            writer.Write("next");
            stream.Position = 0;
            var reader = new ProjectReader(stream, Encoding.UTF8);
            var read = new SystemInfo();
            int changed = 0;
            read.UnitIdChanged += (s, e) => changed++;
            reader.ReadClassData(read);
            AssertUut(read);
            Assert.Equal(1, changed);
            Assert.Equal("next", reader.ReadString());
        }

        // The session report's unit-under-test section: only with DisplayUUT, one row per displayed header, in field order.
        [Fact]
        public void SessionReportListsTheUnitUnderTestRowsItsHeadersDisplay()
        {
            var options = new SessionReportOptions();
            options.Headers.AddHeader(new SessionHeaderOption("UnitID", true, "Serial", SessionHeaderOption.SourceValueConstant));
            options.Headers.AddHeader(new SessionHeaderOption("Model", true, "Model", SessionHeaderOption.SourceValueConstant));
            options.Headers.AddHeader(new SessionHeaderOption("Comment", false, "Comment", SessionHeaderOption.SourceValueConstant));
            var results = new EVRALIX.Project.Tests.Results.TestResultsCollection();
            options.GeneralOptions.DisplayUUT = false;
            Assert.Empty(Uut().GetReportRecords(options, results));
            options.GeneralOptions.DisplayUUT = true;
            var rows = Uut().GetReportRecords(options, results);
            Assert.Equal(new[] { "Model=M-7", "Serial=SN42" }, rows.Select(r => r.Caption + "=" + r.Value));
        }

        // Popup messages: the MessageControl paints the message it is given (caption band, icon, text).
        static Bitmap PaintInControl(EVRALIX.Workbench.PopupMessages.Message message, string rootPath)
        {
            Type type = typeof(EVRALIX.Workbench.PopupMessages.Message).Assembly.GetType("EVRALIX.Workbench.PopupMessages.MessageControl");
            using (var control = (Control)Activator.CreateInstance(type, true))
            {
                type.GetMethod("SetMessage").Invoke(control, new object[] { message, rootPath });
                control.Size = new Size(420, 120);
                var bmp = new Bitmap(420, 120);
                control.DrawToBitmap(bmp, new Rectangle(0, 0, 420, 120));
                return bmp;
            }
        }

        [Fact]
        public void MessageControlPaintsCaptionBandCustomIconAndText()
        {
            string root = Path.Combine(Path.GetTempPath(), "wb-msg-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(root);
            using (var red = new Bitmap(32, 32))
            {
                using (Graphics g = Graphics.FromImage(red)) g.Clear(Color.Red);
                red.Save(Path.Combine(root, "stop.png"), System.Drawing.Imaging.ImageFormat.Png);
            }
            var message = new EVRALIX.Workbench.PopupMessages.Message(1, 0, "Caution", "Disconnect the power first") { Icon = MessageIcon.Custom, IconFile = "stop.png" };
            using (Bitmap bmp = PaintInControl(message, root))
            {
                Assert.Equal(Color.CornflowerBlue.ToArgb(), bmp.GetPixel(300, 2).ToArgb());
                int top = Enumerable.Range(0, 120).First(y => bmp.GetPixel(20, y).ToArgb() == Color.Red.ToArgb());
                Assert.True(top > 8, "the icon sits below the caption band");
                bool text = Enumerable.Range(45, 300).Any(x => Enumerable.Range(top, 32).Any(y => bmp.GetPixel(x, y).GetBrightness() < 0.3f));
                Assert.True(text, "the message text is drawn right of the icon");
            }
        }

        [Fact]
        public void EveryBuiltInMessageIconHasAnImage()
        {
            var icons = (ImageList)typeof(EVRALIX.Workbench.PopupMessages.Message).Assembly.GetType("EVRALIX.Workbench.PopupMessages.MessageImages").GetField("Icons").GetValue(null);
            foreach (var field in typeof(MessageIcon).GetFields(System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Static))
                foreach (object a in field.GetCustomAttributes(false).Where(a => a.GetType().Name == "IndexAttribute"))
                    Assert.True((int)a.GetType().GetProperty("Index").GetValue(a) < icons.Images.Count, field.Name);
            Assert.Equal(19, icons.Images.Count);
        }

        [Theory]
        [InlineData(MessageDisplayStyle.CaptionAndText, true)]
        [InlineData(MessageDisplayStyle.TextOnly, false)]
        public void MessageCaptionBandOnlyWhenTheStyleShowsIt(MessageDisplayStyle style, bool band)
        {
            var message = new EVRALIX.Workbench.PopupMessages.Message(1, 0, "Caption", "Text") { DisplayStyle = style };
            using (Bitmap bmp = PaintInControl(message, Path.GetTempPath()))
                Assert.Equal(band, bmp.GetPixel(200, 2).ToArgb() == Color.CornflowerBlue.ToArgb());
        }

        [Theory]
        [InlineData(EVRALIX.Utility.TextJustification.Left, 0, 100)]
        [InlineData(EVRALIX.Utility.TextJustification.Right, 250, 400)]
        public void MessageCaptionIsPlacedByItsJustification(EVRALIX.Utility.TextJustification justification, int from, int to)
        {
            var message = new EVRALIX.Workbench.PopupMessages.Message(1, 0, "Caution", "") { CaptionJustification = justification };
            using (Bitmap bmp = PaintInControl(message, Path.GetTempPath()))
            {
                int first = Enumerable.Range(1, 398).First(x => Enumerable.Range(2, 10).Any(y => bmp.GetPixel(x, y).GetBrightness() < 0.3f));
                Assert.InRange(first, from, to);
            }
        }

        [Fact]
        public void FitWidthMessageGrowsToItsTextFixedWidthKeepsItsWidth()
        {
            using (var bmp = new Bitmap(10, 10))
            using (Graphics g = Graphics.FromImage(bmp))
            {
                var fixedWidth = new EVRALIX.Workbench.PopupMessages.Message(1, 0, "C", new string('W', 120));
                fixedWidth.PaintMessage(g, PointF.Empty, "", 1.5f, 1f, false);
                Assert.Equal(600f, fixedWidth.GetMeasuredSize(g).Width);
                var fit = new EVRALIX.Workbench.PopupMessages.Message(1, 0, "C", new string('W', 120)) { FitWidth = true };
                fit.PaintMessage(g, PointF.Empty, "", 1f, 1f, false);
                Assert.True(fit.GetMeasuredSize(g).Width > 600f);
            }
        }

        [Fact]
        public void MessagesKeepIdOrderRefuseRepeatedIdsAndNumberOnFromTheLast()
        {
            var messages = new MessagesCollection();
            Assert.Equal(1, messages.NextId());
            Assert.True(messages.Add(new EVRALIX.Workbench.PopupMessages.Message(7, 0, "b", "")));
            Assert.True(messages.Add(new EVRALIX.Workbench.PopupMessages.Message(3, 0, "a", "")));
            Assert.False(messages.Add(new EVRALIX.Workbench.PopupMessages.Message(7, 0, "again", "")));
            Assert.Equal(new[] { 3, 7 }, new[] { messages[0].ID, messages[1].ID });
            Assert.Equal("b", messages.GetMessage(7).CaptionText);
            Assert.Equal(8, messages.AddNew(0).ID);
        }

        // A message set loaded from the diagnostic and then edited marks the collection for saving.
        [Fact]
        public void MessageSetEditedAfterLoadingMarksTheCollectionForSaving()
        {
            var sets = new MessageSetCollection();
            sets.CreateMessageSet(4, "Safety");
            MessageSetCollection read = ReadXml(new MessageSetCollection(), Xml(w => sets.WriteXml(w, "MessageSets")), "MessageSets");
            read.ClearUpdateRequired();
            read.FindById(sets.GetFirstOrCreate().ID).Description = "Hazard notes";
            Assert.True(read.UpdateRequired);
        }

        [Fact]
        public void MessageSetsSavedWithTheDiagnosticLoadBack()
        {
            var sets = new MessageSetCollection();
            sets.CreateMessageSet(4, "Safety").Description = "Hazard notes";
            sets.CreateMessageSet(-1, "General");
            MessageSetCollection read = ReadXml(new MessageSetCollection(), Xml(w => sets.WriteXml(w, "MessageSets")), "MessageSets");
            Assert.Equal(2, read.Count);
            MessageSet first = read.FindById(sets.GetFirstOrCreate().ID);
            Assert.Equal(new object[] { "Safety", 4, "Hazard notes" }, new object[] { first.Name, first.ParentID, first.Description });
            Assert.Equal(-1, read.FindById(first.ID + 1).ParentID);
        }

        // Message icons, display styles and icon sizes are shown and stored by their texts; every value must read back as itself.
        [Theory]
        [InlineData(typeof(MessageIcon))]
        [InlineData(typeof(MessageDisplayStyle))]
        [InlineData(typeof(IconSize))]
        public void MessageEnumTextsReadBackAsTheSameValue(Type type)
        {
            var converter = new EnumValueConverter(type);
            foreach (Enum value in Enum.GetValues(type))
            {
                string shown = (string)converter.ConvertTo(null, null, value, typeof(string));
                Assert.Equal(value, converter.ConvertFrom(null, null, shown));
                Assert.Equal(value, converter.ConvertFrom(null, null, value.GetStringValue()));
            }
        }

        [Fact]
        public void PropertyGridConvertsMessageIconByItsShownText()
        {
            TypeConverter converter = TypeDescriptor.GetConverter(typeof(MessageIcon));
            Assert.Equal("Information Icon", converter.ConvertToString(MessageIcon.Info));
            Assert.Equal(MessageIcon.Gear, converter.ConvertFromString("Gear Icon"));
        }

        // A legacy binary diagnostic binds only the diagnostic's own types and the framework data types they hold.
        [Fact]
        public void LegacyDiagnosticFileBindsNoOtherFrameworkTypes()
        {
            var binder = (System.Runtime.Serialization.SerializationBinder)Activator.CreateInstance(typeof(EVRALIX.Workbench.WorkbenchDiagnostic)
                .GetNestedType("DiagnosticSerializationBinder", System.Reflection.BindingFlags.NonPublic));
            Type Bind(Type type) => binder.BindToType(type.Assembly.FullName, type.FullName);
            Assert.Equal(typeof(System.Collections.Generic.List<Color>), Bind(typeof(System.Collections.Generic.List<Color>)));
            Assert.Equal(typeof(MessageSet[]), Bind(typeof(MessageSet[])));
            Assert.Throws<System.Runtime.Serialization.SerializationException>(() => Bind(typeof(System.IO.FileInfo)));
            Assert.Throws<System.Runtime.Serialization.SerializationException>(() => Bind(typeof(System.Collections.Generic.List<Padding>)));
        }
    }
}
