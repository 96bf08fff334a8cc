using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Text;
using System.Xml;
using EVRALIX.Project.Layout;
using EVRALIX.Project.Views;
using EVRALIX.Xml;
using EVRALIX.Project.Design;
using EVRALIX.Project.Design.nets;
using EVRALIX.Project.Types;
using EVRALIX.Project.Types.Appearance;
using EVRALIX.Project.Types.PrimitiveTypes;
using EVRALIX.Serialization;
using Xunit;

namespace DesignViewer.Tests
{
    /// <summary>
    /// Design-file records as ProjectData writes and reads them, and a design view drawn into a bitmap.
    /// (new ProjectData(), DesignObject and ObjectSymbol read ResourceArrays, so saving, reading or loading a
    /// whole design and drawing symbols have no test here.)
    /// </summary>
    public class DesignModelTests
    {
        [Fact]
        public void DesignRecordsAndSeveritiesReadBackAsWritten()
        {
            var stream = new MemoryStream();
            var w = new ProjectWriter(stream, Encoding.UTF8);
            w.WriteList(new List<EndItemSeverity> { new EndItemSeverity { Label = "Critical", Value = 0.5 } });
            w.WriteList<EndItemSeverity>(null);
            w.WriteObject(new NetSegment { Point1 = new Point(1, 2), Point2 = new Point(30, 40) });
            w.WriteObject(new Message { MessageType = MessageType.Log, Content = "Check fuse", Destination = "UI", WaitForResponse = true });

            stream.Position = 0;
            var r = new ProjectReader(stream, Encoding.UTF8);
            EndItemSeverity severity = Assert.Single(r.ReadList<EndItemSeverity>());
            Assert.Equal("Critical", severity.Label);
            Assert.Equal(0.5, severity.Value);
            Assert.Null(r.ReadList<EndItemSeverity>());
            NetSegment segment = r.ReadObject<NetSegment>();
            Assert.Equal(new Point(30, 40), segment.Point2);
            Message message = r.ReadObject<Message>();
            Assert.Equal(MessageType.Log, message.MessageType);
            Assert.Equal("UI", message.Destination);
            Assert.True(message.WaitForResponse);
            Assert.Equal(stream.Length, stream.Position);
        }

        [Fact]
        public void FailureModeReadsBackItsRatesUnitAndSeverityAsWritten()
        {
            // Severity is found by value in the open project; new ProjectData() reads ResourceArrays.
            var critical = new EndItemSeverity { Label = "Critical", Value = 0.5 };
            var project = (EVRALIX.Project.ProjectData)System.Runtime.Serialization.FormatterServices.GetUninitializedObject(typeof(EVRALIX.Project.ProjectData));
            project.Severities = new List<EndItemSeverity> { critical };
            EVRALIX.Project.ProjectData previous = EVRALIX.Project.ProjectData.project;
            EVRALIX.Project.ProjectData.project = project;
            try
            {
                var mode = new FailureMode { Name = "Open", Rate = 2.5, RawRate = 4.0, UnitType = (RateUnit)3, UnitDesignation = "FPMH", Severity = critical };
                var stream = new MemoryStream();
                mode.Write(new ProjectWriter(stream, Encoding.UTF8));

                stream.Position = 0;
                var read = new FailureMode();
                read.Read(new ProjectReader(stream, Encoding.UTF8));
                Assert.Equal(new object[] { "Open", 2.5, 4.0, (RateUnit)3, "FPMH" }, new object[] { read.Name, read.Rate, read.RawRate, read.UnitType, read.UnitDesignation });
                Assert.Same(critical, read.Severity);
                Assert.Equal(stream.Length, stream.Position);
            }
            finally { EVRALIX.Project.ProjectData.project = previous; }
        }

        [Fact]
        public void NewFailureModeWithoutASeveritySavesAndReadsBackWithoutOne()
        {
            var project = (EVRALIX.Project.ProjectData)System.Runtime.Serialization.FormatterServices.GetUninitializedObject(typeof(EVRALIX.Project.ProjectData));
            project.Severities = new List<EndItemSeverity> { new EndItemSeverity { Label = "None", Value = 0.0 } };
            EVRALIX.Project.ProjectData previous = EVRALIX.Project.ProjectData.project;
            EVRALIX.Project.ProjectData.project = project;
            try
            {
                var mode = new FailureMode { Name = "Short", Rate = 1.5 };
                Assert.Null(mode.Severity);
                var stream = new MemoryStream();
                mode.Write(new ProjectWriter(stream, Encoding.UTF8));

                stream.Position = 0;
                var read = new FailureMode();
                read.Read(new ProjectReader(stream, Encoding.UTF8));
                Assert.Equal(new object[] { "Short", 1.5 }, new object[] { read.Name, read.Rate });
                Assert.Null(read.Severity);
                Assert.Equal(stream.Length, stream.Position);
            }
            finally { EVRALIX.Project.ProjectData.project = previous; }
        }

        [Fact]
        public void FailureModeImportedFromXmlKeepsItsRatesAndUnitDesignation()
        {
            using (MlReader reader = Open("<FailureMode><Name>Open</Name><Failure_Rate>2.5</Failure_Rate><Raw_Failure_Rate>4</Raw_Failure_Rate><UnitDesignation>FPMH</UnitDesignation></FailureMode>"))
            {
                FailureMode read = reader.ReadClassData<FailureMode>("FailureMode");
                Assert.Equal(new object[] { "Open", 2.5, 4.0, "FPMH" }, new object[] { read.Name, read.Rate, read.RawRate, read.UnitDesignation });
            }
        }

        [Fact]
        public void SymbolWrittenToTheEmbeddedFormatReadsBackItsIdAndViews()
        {
            var symbol = new Symbol { ID = 7, Name = "TERMINATOR" };
            symbol.Views.Add(new EVRALIX.Project.Design.symbols.ShapeView { ViewName = "Front" });
            var stream = new MemoryStream();
            symbol.WriteEmbeddedFormat(new ProjectWriter(stream, Encoding.UTF8));

            stream.Position = 0;
            var read = new Symbol();
            read.ReadEmbeddedFormat(new ProjectReader(stream, Encoding.UTF8));
            Assert.Equal(new object[] { 7, "TERMINATOR", "Front" }, new object[] { read.ID, read.Name, Assert.Single(read.Views).ViewName });
            Assert.Equal(stream.Length, stream.Position);
        }

        [Fact]
        public void FileAndGroupValuesReadBackAsWritten()
        {
            var stream = new MemoryStream();
            var w = new ProjectWriter(stream, Encoding.UTF8);
            var file = new FileValue { Name = "wiring.pdf", Encoding = "utf-8", CRLF = "CRLF", FileType = "PDF", Extension = ".pdf", Size = 3, Data = new byte[] { 7, 8, 9 } };
            Assert.True(file.Write(w) > 0);
            new GroupValue { Values = new List<string> { "12", "30.5" } }.Write(w);

            stream.Position = 0;
            var r = new ProjectReader(stream, Encoding.UTF8);
            var fileBack = new FileValue();
            fileBack.Read(r);
            Assert.Equal("wiring.pdf", fileBack.Name);
            Assert.Equal(".pdf", fileBack.Extension);
            Assert.Equal(3, fileBack.Size);
            Assert.Equal(new byte[] { 7, 8, 9 }, fileBack.Data);
            var group = new GroupValue();
            group.Read(r);
            Assert.Equal(new[] { "12", "30.5" }, group.Values);
            Assert.Equal(stream.Length, stream.Position);
        }

        [Fact]
        public void NetAppearanceReadsBackItsWidthsColourAndSegmentsAsWritten()
        {
            var stream = new MemoryStream();
            var net = new NetAppearance { SegmentWidth = 3, BorderWidth = 2, Color = Color.Red };
            net.Segments.Add(new NetSegment { Point1 = new Point(1, 2), Point2 = new Point(30, 40) });
            new ProjectWriter(stream, Encoding.UTF8).WriteObject(net);

            stream.Position = 0;
            NetAppearance read = new ProjectReader(stream, Encoding.UTF8).ReadObject<NetAppearance>();
            Assert.Equal(new object[] { 3, 2, Color.Red.ToArgb() }, new object[] { read.SegmentWidth, read.BorderWidth, read.Color.ToArgb() });
            Assert.Equal(new Point(30, 40), Assert.Single(read.Segments).Point2);
            Assert.Equal(stream.Length, stream.Position);
        }

        [Fact]
        public void ObjectPlacementReportsTheBytesItWrites()
        {
            var stream = new MemoryStream();
            int size = new ObjectPlacement { X = 1, Y = 2, Order = 3 }.Write(new ProjectWriter(stream, Encoding.UTF8));
            Assert.Equal(stream.Length, size);
        }

        static HierData RedNetDesign()
        {
            var net = new NetAppearance { Color = Color.Red, SegmentWidth = 2 };
            net.Segments.Add(new NetSegment { Point1 = new Point(10, 50), Point2 = new Point(90, 50) });
            var design = new HierData(-1, null) { Bounds = new Rectangle(0, 0, 100, 100) };
            design.NetAppearances.Add(net);
            return design;
        }

        static int Count(Bitmap bmp, Color c)
        {
            int n = 0;
            for (int x = 0; x < bmp.Width; x++) for (int y = 0; y < bmp.Height; y++) if (bmp.GetPixel(x, y).ToArgb() == c.ToArgb()) n++;
            return n;
        }

        [Fact]
        public void ClonedViewDetailsOfADesignKeepsItsOwnItemIDs()
        {
            var details = new ViewDetails(RedNetDesign());
            details.ItemIDs.Add(5);
            ViewDetails copy = details.Clone();
            copy.ItemIDs.Add(7);
            Assert.Equal(new[] { 5 }, details.ItemIDs);
            Assert.Equal(new[] { 5, 7 }, copy.ItemIDs);
            Assert.NotSame(details.ItemReferences, copy.ItemReferences);
        }

        [Fact]
        public void DesignViewLayoutDrawsTheDesignsNetsIntoABitmap()
        {
            // As the thumbnail and print preview do: a layout of a given size, redrawn into a bitmap.
            using (var layout = new DesignViewLayout(null, null, null, new ViewDetails(RedNetDesign()), new Size(100, 100), DesignViewMode.DesignView))
            using (var bmp = new Bitmap(100, 100))
            using (var g = Graphics.FromImage(bmp))
            {
                layout.Redraw(g, 1, 1);
                Assert.InRange(Count(bmp, Color.Red), 100, 250);
                Assert.Equal(255, bmp.GetPixel(0, 0).A); // the background is painted, not left transparent
            }
        }

        [Fact]
        public void OnlyLevelOrUprightNetSegmentsAreDrawn()
        {
            HierData design = RedNetDesign();
            design.NetAppearances[0].Segments[0].Point2 = new Point(90, 90);
            using (var layout = new DesignViewLayout(null, null, null, new ViewDetails(design), new Size(100, 100), DesignViewMode.DesignView))
            using (var bmp = new Bitmap(100, 100))
            using (var g = Graphics.FromImage(bmp))
            {
                layout.Redraw(g, 1, 1);
                Assert.Equal(0, Count(bmp, Color.Red));
            }
        }

        [Fact]
        public void LayoutOfAViewThatIsNoDesignHasNoSizeAndLeavesTheSurfaceAlone()
        {
            using (var layout = new DesignViewLayout(null, null, null, new ViewDetails(), new Size(100, 100), DesignViewMode.DesignView))
            using (var bmp = new Bitmap(10, 10))
            using (var g = Graphics.FromImage(bmp))
            {
                layout.Redraw(g, 1, 1);
                Assert.Equal(Size.Empty, layout.ViewSize);
                Assert.Equal(0, bmp.GetPixel(0, 0).A);
            }
        }

        [Fact]
        public void ViewCanvasFitsTheDesignToItsWidthAndShowsIt()
        {
            // As ViewControl joins them: the canvas is the layout's IViewCanvas and shows that layout.
            System.Type type = typeof(DesignViewLayout).Assembly.GetType("EVRALIX.Project.Viewers.ViewCanvas");
            using (var canvas = (System.Windows.Forms.Control)System.Activator.CreateInstance(type, true))
            using (var bmp = new Bitmap(120, 100))
            {
                canvas.Size = bmp.Size;
                var layout = new DesignViewLayout(null, null, null, new ViewDetails(RedNetDesign()), (IViewCanvas)canvas, DesignViewMode.DesignView);
                type.GetProperty("ViewLayout").SetValue(canvas, layout);
                type.GetMethod("RefreshLayout").Invoke(canvas, null);
                canvas.DrawToBitmap(bmp, new Rectangle(Point.Empty, bmp.Size));
                Assert.True(layout.Zoom < 1);
                Assert.InRange(Count(bmp, Color.Red), 50, 250);
            }
        }

        static MlReader Open(string xml) => new MlReader(XmlReader.Create(new StringReader(xml), new XmlReaderSettings { IgnoreWhitespace = true }));

        [Fact]
        public void ClassificationCollectionWrittenByWriteXmlReadsBackItsHeader()
        {
            var sb = new StringBuilder();
            var written = new ClassificationCollection { ID = 12, Name = "Faults", Description = "By kind" };
            using (var w = XmlWriter.Create(sb)) written.WriteXml(w);
            using (MlReader reader = Open(sb.ToString()))
            {
                ClassificationCollection read = reader.ReadClassData<ClassificationCollection>("block01");
                Assert.Equal(new object[] { 12, "Faults", "By kind" }, new object[] { read.ID, read.Name, read.Description });
            }
        }

        [Fact]
        public void ClassificationsLoadedOutOfOrderAreFoundByIDAndTheirEditsMarkTheCollection()
        {
            using (MlReader reader = Open("<block01><block06><ID>10005</ID><Name>Kind</Name></block06><block06><ID>10000</ID><Name>Zone</Name></block06></block01>"))
            {
                ClassificationCollection read = reader.ReadClassData<ClassificationCollection>("block01");
                Assert.Equal("Zone", read.FindByID(10000)?.Name);
                Assert.False(read.UpdateRequired);
                read.FindByID(10005).Name = "Type";
                Assert.True(read.UpdateRequired);
            }
        }

        [Fact]
        public void EditingOrRemovingALoadedClassificationItemMarksTheCollection()
        {
            using (MlReader reader = Open("<ClassItems><ClassItem ID='64' Index='0' Name='Wiring' /><ClassItem ID='65' Index='1' Name='Fuse' /></ClassItems>"))
            {
                var items = new ClassificationItemCollection();
                reader.ReadObjectData(items, "ClassItems");
                Assert.False(items.UpdateRequired);
                items[0].Name = "Harness";
                Assert.True(items.UpdateRequired);
                items.ClearUpdateRequired();
                Assert.True(items.RemoveItem(items[1], true));
                Assert.True(items.UpdateRequired);
            }
        }

        [Fact]
        public void NetAppearanceExportedToXmlImportsBackItsJunctionStyleAndSegments()
        {
            var sb = new StringBuilder();
            var net = new NetAppearance { JunctionStyle = JunctionStyle.DiamondJunctions };
            net.Segments.Add(new NetSegment { Point1 = new Point(1, 2), Point2 = new Point(30, 40) });
            using (var w = XmlWriter.Create(sb)) net.WriteXml(w, "Appearance");
            using (MlReader reader = Open(sb.ToString()))
            {
                NetAppearance read = reader.ReadClassData<NetAppearance>("Appearance");
                Assert.Equal(JunctionStyle.DiamondJunctions, read.JunctionStyle);
                Assert.Equal(new Point(30, 40), Assert.Single(read.Segments).Point2);
            }
        }

        class AttributeScan : IXmlReader, IXmlReaderPreProcess
        {
            public readonly List<string> Log = new List<string>();
            public void InitializeReader(MlReader reader) { while (reader.Read()) Log.Add(reader.Name + "=" + reader.ReadString()); }
            public bool Import(MlReader reader, string nodeName) { Log.Add(nodeName + ":" + reader.ReadString(nodeName)); return true; }
        }

        [Fact]
        public void ReadStepsThroughTheAttributesAndLeavesTheChildrenToImport()
        {
            using (MlReader reader = Open("<Options ID='3' Name='Daily'><Format>pdf</Format></Options>"))
            {
                AttributeScan read = reader.ReadClassData<AttributeScan>("Options");
                Assert.Equal(new[] { "ID=3", "Name=Daily", "Format:pdf" }, read.Log);
            }
        }

        [Fact]
        public void ImportedLayoutsWithoutAnIdAreAllKeptAndNumbered()
        {
            // As Import adds each layout read; new ViewPanelLayout() reads ResourceArrays.
            var layouts = new EVRALIX.Project.Scripting.LayoutList();
            foreach (int id in new[] { 0, 0, 5 })
            {
                var layout = (EVRALIX.Project.Scripting.ViewPanelLayout)System.Runtime.Serialization.FormatterServices.GetUninitializedObject(typeof(EVRALIX.Project.Scripting.ViewPanelLayout));
                layout.ID = id;
                Assert.True(layouts.InsertLayout(layout, false));
            }
            layouts.ReaderPostProcessing(null);
            Assert.Equal(new[] { 5, 6, 7 }, System.Linq.Enumerable.Select(layouts, l => l.ID));
        }

        [Fact]
        public void PlusMinusLimitWrittenByWriteXmlReadsBackThatItIsNotInclusive()
        {
            // The class is internal, so it is built and read through its public base and properties.
            System.Type type = typeof(EVRALIX.Project.Tests.Implement.LimitComparison).Assembly.GetType("EVRALIX.Project.Tests.Implement.ComparisonPlusMinus");
            var written = (EVRALIX.Project.Tests.Implement.LimitComparison)System.Activator.CreateInstance(type, true);
            type.GetProperty("Inclusive").SetValue(written, false);
            var sb = new StringBuilder();
            using (var w = XmlWriter.Create(sb)) written.WriteXml(w);
            using (MlReader reader = Open(sb.ToString()))
            {
                object read = reader.ReadObjectData(System.Activator.CreateInstance(type, true), "TAG_REPORT_LIMIT_PM");
                Assert.False((bool)type.GetProperty("Inclusive").GetValue(read));
            }
        }

        [Fact]
        public void PercentPlusMinusLimitAroundANegativeReferencePassesTheReference()
        {
            System.Type type = typeof(EVRALIX.Project.Tests.Implement.LimitComparison).Assembly.GetType("EVRALIX.Project.Tests.Implement.ComparisonPlusMinus");
            var limit = (EVRALIX.Project.Tests.Implement.LimitComparison)System.Activator.CreateInstance(type, true);
            type.GetProperty("CompareWith").SetValue(limit, "-200");
            type.GetProperty("PlusMinusType").SetValue(limit, EVRALIX.Project.Tests.Implement.PlusMinusType.Percentage);
            type.GetProperty("PlusMinus").SetValue(limit, "0.05");
            bool error;
            Assert.True(limit.Compare("-200", out error));
            Assert.True(limit.Compare("-195", out error));
            Assert.False(limit.Compare("-215", out error));
            Assert.False(error);
        }
    }
}
