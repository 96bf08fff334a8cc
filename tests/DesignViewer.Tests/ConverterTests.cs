using System;
using System.IO;
using System.Text;
using System.Xml;
using System.Linq;
using System.Reflection;
using ClosedXML.Excel;
using DocumentFormat.OpenXml.Packaging;
using EVRALIX.DataConverters;
using EVRALIX.DataConverters.ATEasyCDN;
using EVRALIX.DataConverters.DASH;
using EVRALIX.DataConverters.DependencyMatrix;
using EVRALIX.DataConverters.MSWordReports;
using EVRALIX.DataConverters.MSWordReports.DataFields;
using EVRALIX.DataConverters.MSWordReports.TRDEngine;
using EVRALIX.Xml;
using Xunit;

namespace DesignViewer.Tests
{
    public class ConverterTests
    {
        static MlReader Open(string xml) => new MlReader(XmlReader.Create(new StringReader(xml), new XmlReaderSettings { IgnoreWhitespace = true }));

        internal static string Write(Action<XmlWriter> write)
        {
            var sb = new StringBuilder();
            using (var w = XmlWriter.Create(sb, new XmlWriterSettings { OmitXmlDeclaration = true })) write(w);
            return sb.ToString();
        }

        [Fact]
        public void DashPositionStatementsReadBackAndSaveAsPosText()
        {
            var statements = new StatementCollection();
            statements.Add(new Statement("K1", "Open panel", "panel.png", string.Empty));
            statements.Add(new Statement("K2", "Check fuse", string.Empty, "fuse.pdf"));
            string xml = Write(w => statements.WriteXml(w, "Statements"));

            using (MlReader reader = Open(xml))
            {
                StatementCollection read = reader.ReadObjectData(new StatementCollection(), "Statements");
                Assert.Equal(2, read.Count);
                Assert.Equal("Check fuse", read.Find("K2").Text);
                Assert.Equal("fuse.pdf", read["K2"].File);
                Assert.Null(read.Find("K3"));
            }

            string path = Path.Combine(Path.GetTempPath(), "x9b-" + Guid.NewGuid() + ".pos");
            try
            {
                statements.SaveToFile(ref path);
                Assert.Equal("< associations =K1, Open panel, panel.png, K2, Check fuse, , fuse.pdf", File.ReadAllText(path).TrimEnd());
            }
            finally { File.Delete(path); }
        }

        [Fact]
        public void DashPathLinkKeepsItsTypeAndTarget()
        {
            Guid target = Guid.NewGuid();
            string xml = Write(w => new PathNode(PathType.FailPath, target).WriteXml(w));

            using (MlReader reader = Open(xml))
            {
                PathNode read = reader.ReadClassData<PathNode>("Node");
                Assert.Equal(PathType.FailPath, read.PathType);
                Assert.Equal(target, read.NextNodeID);
            }

            // An unknown path type leaves the link untyped; the target is still read.
            using (MlReader reader = Open("<Node Type=\"sideways\">" + target + "</Node>"))
            {
                PathNode read = reader.ReadClassData<PathNode>("Node");
                Assert.Equal(PathType.NA, read.PathType);
                Assert.Equal(target, read.NextNodeID);
            }
        }

        [Fact]
        public void DashDecisionRuleLineReadsItsOperatorAndValue()
        {
            PathDecision read = PathDecision.Parse('_', "Amount gt 5", string.Empty);
            Assert.Equal("Amount", read.FieldPath);
            Assert.Equal(DecisionOperator.GT, read.Operator);
            Assert.Equal("5", read.Value);
        }

        [Fact]
        public void DashAddFaultShapeKeepsItsFaultCodeThroughXml()
        {
            Type type = typeof(DASHShape).Assembly.GetType("EVRALIX.DataConverters.DASH.AddFaultShape");
            var shape = (DASHShape)Activator.CreateInstance(type, true);
            type.GetProperty("FaultCode").SetValue(shape, "F042");
            string xml = Write(w => shape.CreateXML(w));

            using (MlReader reader = Open(xml))
            {
                var read = reader.ReadObjectData((DASHShape)Activator.CreateInstance(type, true), "Shape");
                Assert.Equal("F042", type.GetProperty("FaultCode").GetValue(read));
            }
        }

        [Theory]
        [InlineData("ClearFaultsShape")]
        [InlineData("ClearFaultFilters")]
        public void DashClearFaultStepsKeepTheirOriginalCodesThroughXml(string name)
        {
            Type type = typeof(DASHShape).Assembly.GetType("EVRALIX.DataConverters.DASH." + name);
            DASHShape shape;
            using (MlReader reader = Open("<Shape><Nodes><OriginalFaultCode>F7</OriginalFaultCode></Nodes></Shape>"))
                shape = reader.ReadObjectData((DASHShape)Activator.CreateInstance(type, true), "Shape");
            string xml = Write(w => shape.CreateXML(w));

            using (MlReader reader = Open(xml))
            {
                var read = reader.ReadObjectData((DASHShape)Activator.CreateInstance(type, true), "Shape");
                Assert.Equal(new[] { "F7" }, type.GetField("OriginalFaultCodes", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(read));
            }
        }

        [Fact]
        public void DashStepButtonsComeBackFromTheirXml()
        {
            Type type = typeof(DASHShape).Assembly.GetType("EVRALIX.DataConverters.DASH.ButtonsDisplay");
            object buttons = Activator.CreateInstance(type, true);
            type.GetMethod("LoadRows").Invoke(buttons, new object[] { new System.Collections.Generic.List<string[]> { new[] { "true", "true" }, new[] { "3", "Next" } } });
            string xml = Write(w => type.GetMethod("WriteXml").Invoke(buttons, new object[] { w }));

            using (MlReader reader = Open(xml))
            {
                object read = reader.ReadObjectData(Activator.CreateInstance(type, true), "Buttons");
                Assert.Equal(1, ((System.Collections.IList)type.GetProperty("Buttons").GetValue(read)).Count);
            }
        }

        [Fact]
        public void DashReturnValuesReadBackFromTheLabelsTheyAreSavedUnder()
        {
            // ReturnShape writes GetStringValue(Value) and reads it back through TryParse.
            Type type = typeof(DASHShape).Assembly.GetType("EVRALIX.DataConverters.DASH.ReturnValueClass");
            foreach (ReturnValue value in new[] { ReturnValue.FRACASNumber, ReturnValue.ItemNameOrNumber, ReturnValue.Subsystem, ReturnValue.Pass, ReturnValue.Fail, ReturnValue.Abort })
            {
                object[] args = { type.GetMethod("GetStringValue").Invoke(null, new object[] { value }), null };
                Assert.True((bool)type.GetMethod("TryParse").Invoke(null, args));
                Assert.Equal(value, args[1]);
            }
        }

        [Fact]
        public void DashSetAmbiguityShapesTakeNodeIdsOneAfterAnother()
        {
            MethodInfo create = typeof(DASHShape).Assembly.GetType("EVRALIX.DataConverters.DASH.SetAmbiguityShape").GetMethod("CreateShape");
            var subfunction = new DASHSubfunction();
            create.Invoke(null, new object[] { subfunction, new System.Collections.Generic.List<string> { "R1" }, "F1", null });
            create.Invoke(null, new object[] { subfunction, new System.Collections.Generic.List<string> { "R2" }, "F2", null });
            Assert.Equal(new[] { 0, 1 }, subfunction.Shapes.Select(s => s.NodeID));
            Assert.Equal(2, subfunction.NextID);
        }

        [Fact]
        public void DashShapeAddedAfterTheStartShapeTakesTheNextNodeId()
        {
            int nodeID = 1;
            var shapes = new DASHShapeCollection("P", new SubscriptionShapeCollection(), ref nodeID, out PathNode next);
            var shape = (DASHShape)Activator.CreateInstance(typeof(DASHShape).Assembly.GetType("EVRALIX.DataConverters.DASH.AddFaultShape"), true);
            shapes.AddShape(shape, ref nodeID, ref next);
            Assert.Equal(shapes[0].NodeID + 1, shapes[1].NodeID);
        }

        static string Temp(string extension) => Path.Combine(Path.GetTempPath(), "x9b-" + Guid.NewGuid() + extension);

        [Fact]
        public void TrdScriptItemRendersItsBreaksIntoAWordReportSavedAsDocx()
        {
            var item = new ScriptItem();
            item.BreaksBefore.Add((byte)SlotKind.Next_page);
            item.BreaksAfter.Add((byte)SlotKind.Page);
            item.Filename = Temp(".docx"); // no such template: nothing is appended
            object missing = Type.Missing;
            FieldCollection report = new RangeSection().Documents.InvokeWithOptionalArgs(ref missing, ref missing, ref missing, ref missing);
            EVRALIX.ITextContent range = ((IDocumentItem)report).Find(ref missing, ref missing);
            range.Text = "Cover";
            item.RenderTo(range, null, null);
            string path = Temp(".docx");
            try
            {
                report.SaveAs(path);
                using (WordprocessingDocument doc = WordprocessingDocument.Open(path, false))
                {
                    var body = doc.MainDocumentPart.Document.Body;
                    Assert.Equal(2, body.Descendants<DocumentFormat.OpenXml.Wordprocessing.SectionProperties>().Count());
                    Assert.Single(body.Descendants<DocumentFormat.OpenXml.Wordprocessing.Break>());
                    Assert.Equal("Cover", body.InnerText);
                }
            }
            finally { File.Delete(path); }
        }

        [Theory]
        [InlineData("Unit {A} of {B}.", "Unit 7 of Undefined.")]
        [InlineData("Plain text", "Plain text")]
        public void TrdFormattedTextFieldWritesItsFormatWithTheFieldsSubstituted(string format, string expected)
        {
            Assembly program = typeof(DataField).Assembly;
            var field = (DataField)Activator.CreateInstance(program.GetType("EVRALIX.DataConverters.MSWordReports.DataFields.FormattedTextField"), "Line", string.Empty, format);
            field.Fields.AddField((DataField)Activator.CreateInstance(program.GetType("EVRALIX.DataConverters.MSWordReports.DataFields.ExplicitDataField"), "7", "A", string.Empty));
            object missing = Type.Missing;
            FieldCollection report = new RangeSection().Documents.InvokeWithOptionalArgs(ref missing, ref missing, ref missing, ref missing);
            EVRALIX.ITextContent range = ((IDocumentItem)report).Find(ref missing, ref missing);

            Assert.True(field.Accepts(range));
            Assert.Equal(expected, range.Text);
        }

        [Fact]
        public void TrdScriptItemsMovedForwardTwiceKeepEveryItemOnce()
        {
            var items = new ScriptItemCollection();
            ScriptItem a = items.CreateItem("a.docx", "A");
            ScriptItem b = items.CreateItem("b.docx", "B");
            ScriptItem c = items.CreateItem("c.docx", "C");
            items.MoveItem(c, 0);
            items.MoveItem(b, 0);
            Assert.Equal(new[] { b, c, a }, items.ToArray());
            Assert.Equal("a.docx", a.Filename);
        }

        [Fact]
        public void DependencyMatrixWorksheetsBuildIntoAnXlsxWorkbook()
        {
            var matrix = new DependencyMatrixConverter(1, "Matrix", "traceability");
            matrix.Worksheets.CreateWorksheet("Failure modes", "by mode").DependencyType = DependencyType.FailureModes;
            matrix.Worksheets.CreateWorksheet("Functions", "by function").DependencyType = DependencyType.Functions;
            Assert.Equal("Functions", matrix.Worksheets.CreateWorksheet("Functions", "again").SheetName);
            Assert.Equal(2, matrix.Worksheets.Count());

            var book = new WorkbenchSource();
            foreach (DependencyMatrixWorksheet sheet in matrix.Worksheets)
                sheet.BuildWorksheets(book, null);
            string path = Temp(".xlsx");
            try
            {
                ((XLWorkbook)typeof(WorkbenchSource).GetField("Book", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(book)).SaveAs(path);
                using (var read = new XLWorkbook(path))
                    Assert.Equal(2, read.Worksheets.Count);
            }
            finally { File.Delete(path); }
        }

        [Fact]
        public void CopiedDependencyMatrixKeepsSymbolDisplayAndReportsLaterEdits()
        {
            var matrix = new DependencyMatrixConverter(1, "Matrix", "traceability");
            matrix.Worksheets.CreateWorksheet("Functions", "by function").SymbolDisplayType = SymbolDisplayType.ShowOnlyProvenSymbols;
            var copy = new DependencyMatrixConverter(2, "Copy", string.Empty);
            copy.CopyFrom(matrix);
            copy.Worksheets.UpdateWorksheets();
            DependencyMatrixWorksheet sheet = copy.Worksheets.FindWorksheet("Functions");
            Assert.Equal(SymbolDisplayType.ShowOnlyProvenSymbols, sheet.SymbolDisplayType);
            sheet.SymbolDisplayType = SymbolDisplayType.ShowBothDetectedAndProvenSymbols;
            Assert.True(copy.Worksheets.UpdateRequired);
        }

        [Fact]
        public void SavedDependencyMatrixWorkbookReadsBackItsNameAndDescription()
        {
            var matrix = new DependencyMatrixConverter(3, "Matrix", "traceability");
            matrix.Filename = "matrix.xlsx";

            using (MlReader reader = Open(Write(w => matrix.WriteXml(w))))
            {
                DependencyMatrixConverter read = reader.ReadClassData<DependencyMatrixConverter>("WORKBOOK");
                Assert.Equal(3, read.ID);
                Assert.Equal("Matrix", read.Name);
                Assert.Equal("traceability", read.Description);
                Assert.Equal("matrix.xlsx", read.Filename);
            }
        }

        [Fact]
        public void AteasyCdnProjectFileLoadsBackAndReportsItsConditionSet()
        {
            var converter = new ATEasyCDNConverter();
            converter.ConditionSet.Name = "FailCS";
            converter.ConditionSet.MaxNumberOfFaultsToDump = 7;
            string path = Temp(".xml");
            try
            {
                File.WriteAllText(path, Write(w => converter.WriteXml(w)));
                ATEasyCDNConverter read = ATEasyCDNConverter.LoadConverter(path);
                Assert.Equal("FailCS", read.ConditionSet.Name);
                Assert.Equal(path, read.Filename);
                File.WriteAllText(path, "<OTHER />");
                Assert.Null(ATEasyCDNConverter.LoadConverter(path));
            }
            finally { File.Delete(path); }

            // With no diagnostic attached the report holds the condition set's header and the trailer only.
            string report = (string)typeof(ATEasyCDNConverter).GetMethod("GetStringConversion", BindingFlags.NonPublic | BindingFlags.Instance)
                .Invoke(converter, new object[] { "Golden.csv", false });
            Assert.StartsWith("FailCSName = FailCS" + Environment.NewLine + "ProjectName = Golden.csv", report);
            Assert.Contains("MaxNumberOfFaultsToDump = 7", report);
            Assert.EndsWith("//End Diagnostics" + Environment.NewLine + "ReportToLog = FailCS" + Environment.NewLine, report);
        }

        [Fact]
        public void DashSubfunctionPrefixesCountUpInTheConvertersFormat()
        {
            var converter = new DASHConverter { PrefixFormat = "SF{0:D3}" };
            Assert.Equal("SF001", converter.GetNextPrefix());
            Assert.Equal("SF002", converter.GetNextPrefix());
        }
    }
}
