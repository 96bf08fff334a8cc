// Stands in for the Word automation (COM interop) types the MSWordReports converter uses, under the names the
// converter files give them (application, documents, ranges, sections, headers/footers, bookmarks, selection and
// the Wd* enums; ITextContent and the font types also serve src/Project/TRD); documents are real .docx packages held in memory and edited through DocumentFormat.OpenXml.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Wordprocessing;
using EVRALIX.DataConverters.MSWordReports.TRDEngine;

namespace EVRALIX
{
    using EVRALIX.DataConverters.MSWordReports;
    using EVRALIX.Project.TRD;

    /// <summary>A range: a whole story (document body, header or footer) or the content of a bookmark.</summary>
    public class ITextContent
    {
        private readonly FieldCollection _doc;
        private readonly OpenXmlElement _anchor;
        private readonly OpenXmlPart _part;

        internal ITextContent(FieldCollection doc, OpenXmlElement anchor, OpenXmlPart part) { _doc = doc; _anchor = anchor; _part = part; }

        public RangeSection Owner => _doc.App;
        public FieldCollection Root => _doc;
        public SectionList Children => _doc.Items;

        private BookmarkStart Bookmark => _anchor as BookmarkStart;

        /// <summary>The elements the range holds: a story's blocks (the closing section properties left out), or
        /// what lies between a bookmark's start and its end.</summary>
        private List<OpenXmlElement> Content()
        {
            if (Bookmark == null)
                return _anchor.ChildElements.Where(e => !(e is SectionProperties)).ToList();
            return Bookmark.ElementsAfter().TakeWhile(e => !(e is BookmarkEnd end && end.Id?.Value == Bookmark.Id?.Value)).ToList();
        }

        public string Text
        {
            get => string.Concat(Content().Select(e => e.InnerText));
            set
            {
                Flush();
                Run run = new Run(new Text(value ?? string.Empty) { Space = SpaceProcessingModeValues.Preserve });
                if (Bookmark != null)
                    Bookmark.InsertAfterSelf(run);
                else
                    AddBlock(new Paragraph(run));
            }
        }

        /// <summary>Adds a block after the range: a story's end (before its closing section properties), or after
        /// the paragraph that holds the bookmark.</summary>
        private void AddBlock(OpenXmlElement block)
        {
            if (Bookmark != null)
                (Bookmark.Ancestors<Paragraph>().FirstOrDefault() ?? (OpenXmlElement)Bookmark).InsertAfterSelf(block);
            else if (_anchor.LastChild is SectionProperties last)
                last.InsertBeforeSelf(block);
            else
                _anchor.AppendChild(block);
        }

        /// <summary>Adds text at the end of the range.</summary>
        public void AppendText(string text)
        {
            Run run = new Run(new Text(text ?? string.Empty) { Space = SpaceProcessingModeValues.Preserve });
            if (Bookmark != null)
                (Content().LastOrDefault() ?? Bookmark).InsertAfterSelf(run);
            else if (_anchor.ChildElements.LastOrDefault(e => e is Paragraph) is Paragraph last)
                last.AppendChild(run);
            else
                AddBlock(new Paragraph(run));
        }

        /// <summary>The font of the range's text.</summary>
        public FontData Parent => new FontData(Content().SelectMany(e => e is Run r ? new[] { r } : e.Descendants<Run>()).ToList());

        public void InsertParagraphAfter() => AddBlock(new Paragraph());

        /// <summary>Inserts a break at the end of the range; with no kind given, a page break. A section break closes the
        /// current section with a copy of the document's last section properties, so both keep the same page setup and
        /// the new section shows the previous headers and footers until unlinked.</summary>
        public void InsertSectionBreak(ref object kind)
        {
            SlotKind slot = kind is SlotKind k ? k : SlotKind.Page;
            if (slot == SlotKind.Page || slot == SlotKind.Column || slot == SlotKind.Text_wrap || slot == SlotKind.None)
            {
                BreakValues type = slot == SlotKind.Column ? BreakValues.Column : slot == SlotKind.Text_wrap ? BreakValues.TextWrapping : BreakValues.Page;
                AddBlock(new Paragraph(new Run(new Break { Type = type })));
                return;
            }
            SectionProperties last = _doc.Body.Elements<SectionProperties>().Last();
            AddBlock(new Paragraph(new ParagraphProperties(last.CloneNode(true))));
            last.RemoveAllChildren<HeaderReference>();
            last.RemoveAllChildren<FooterReference>();
            last.RemoveAllChildren<SectionType>();
            last.InsertAt(new SectionType
            {
                Val = slot == SlotKind.Continuous ? SectionMarkValues.Continuous : slot == SlotKind.Even_page ? SectionMarkValues.EvenPage
                    : slot == SlotKind.Odd_page ? SectionMarkValues.OddPage : SectionMarkValues.NextPage
            }, last.Elements<HeaderFooterReferenceType>().Count());
        }

        /// <summary>Copies the range's content to the clipboard (bookmark content is copied as one paragraph).</summary>
        public void Commit()
        {
            List<OpenXmlElement> content = Content().Select(e => e.CloneNode(true)).ToList();
            RangeSection.Clipboard = Bookmark == null ? content : new List<OpenXmlElement> { new Paragraph(content.OfType<Run>()) };
            RangeSection.ClipboardSource = _part;
        }

        /// <summary>Deletes the range's content.</summary>
        public void Flush()
        {
            foreach (OpenXmlElement e in Content())
                e.Remove();
        }

        /// <summary>Pastes the clipboard over the range, bringing along the parts (images, headers ...) its content refers to.</summary>
        public void Rollback()
        {
            Flush();
            Paste(this);
        }

        internal static void Paste(ITextContent at)
        {
            foreach (OpenXmlElement block in RangeSection.Clipboard)
            {
                OpenXmlElement copy = block.CloneNode(true);
                Relink(copy, RangeSection.ClipboardSource, at._part);
                at.AddBlock(copy);
            }
        }

        private const string RelationshipNs = "http://schemas.openxmlformats.org/officeDocument/2006/relationships";

        private static void Relink(OpenXmlElement root, OpenXmlPart from, OpenXmlPart to)
        {
            if (from == null || from == to)
                return;
            foreach (OpenXmlElement e in new[] { root }.Concat(root.Descendants()).ToList())
                foreach (OpenXmlAttribute a in e.GetAttributes().Where(a => a.NamespaceUri == RelationshipNs))
                {
                    string id = null;
                    IdPartPair pair = from.Parts.FirstOrDefault(p => p.RelationshipId == a.Value);
                    if (pair.OpenXmlPart != null)
                        id = to.GetIdOfPart(to.AddPart(pair.OpenXmlPart));
                    else if (from.HyperlinkRelationships.FirstOrDefault(r => r.Id == a.Value) is HyperlinkRelationship link)
                        id = to.AddHyperlinkRelationship(link.Uri, link.IsExternal).Id;
                    if (id != null)
                        e.SetAttribute(new OpenXmlAttribute(a.Prefix, a.LocalName, a.NamespaceUri, id));
                }
        }
    }
}

namespace EVRALIX.Project.TRD
{
    /// <summary>Underline kinds (Word's WdUnderline values).</summary>
    public enum CodeKind { u_none = 0, u_single = 1 }

    /// <summary>Colours (Word's WdColor values).</summary>
    public enum ColorValue { BC_AUTO = -16777216, BC_RED = 255 }

    /// <summary>The font of a range: read from its first run, written to all its runs.</summary>
    public class FontData
    {
        private readonly List<Run> _runs;

        internal FontData(List<Run> runs) { _runs = runs; }

        private RunProperties First => _runs.FirstOrDefault()?.RunProperties ?? new RunProperties();

        private void Set(Func<OpenXmlElement> make, Action<RunProperties> remove)
        {
            foreach (Run run in _runs)
            {
                RunProperties props = run.RunProperties ?? run.PrependChild(new RunProperties());
                remove(props);
                OpenXmlElement e = make();
                if (e != null)
                    props.AppendChild(e);
            }
        }

        public string FaceName
        {
            get => First.RunFonts?.Ascii?.Value;
            set => Set(() => new RunFonts { Ascii = value, HighAnsi = value, ComplexScript = value }, p => p.RemoveAllChildren<RunFonts>());
        }

        /// <summary>Size in points.</summary>
        public float Size
        {
            get => First.FontSize?.Val != null ? float.Parse(First.FontSize.Val.Value) / 2 : 0;
            set => Set(() => new FontSize { Val = ((int)Math.Round(value * 2)).ToString() }, p => p.RemoveAllChildren<FontSize>());
        }

        public bool Bold
        {
            get => First.Bold != null && (First.Bold.Val == null || First.Bold.Val.Value);
            set => Set(() => value ? new Bold() : null, p => p.RemoveAllChildren<Bold>());
        }

        public bool Italic
        {
            get => First.Italic != null && (First.Italic.Val == null || First.Italic.Val.Value);
            set => Set(() => value ? new Italic() : null, p => p.RemoveAllChildren<Italic>());
        }

        public CodeKind Underline
        {
            get => First.Underline?.Val != null && First.Underline.Val.Value != UnderlineValues.None ? CodeKind.u_single : CodeKind.u_none;
            set => Set(() => value == CodeKind.u_none ? null : new Underline { Val = UnderlineValues.Single, Color = ToHex(UnderlineColor) },
                p => p.RemoveAllChildren<Underline>());
        }

        public ColorValue UnderlineColor
        {
            get => First.Underline?.Color?.Value is string hex && hex != "auto"
                ? (ColorValue)(Convert.ToInt32(hex.Substring(4, 2) + hex.Substring(2, 2) + hex.Substring(0, 2), 16)) : ColorValue.BC_AUTO;
            set
            {
                foreach (Run run in _runs)
                    if (run.RunProperties?.Underline is Underline u)
                        u.Color = ToHex(value);
            }
        }

        /// <summary>Word colours are 0x00BBGGRR; WordprocessingML wants RRGGBB.</summary>
        private static string ToHex(ColorValue c) =>
            c == ColorValue.BC_AUTO ? "auto" : ((int)c & 0xFF).ToString("X2") + (((int)c >> 8) & 0xFF).ToString("X2") + (((int)c >> 16) & 0xFF).ToString("X2");
    }
}

namespace EVRALIX.DataConverters.MSWordReports.TRDEngine
{
    /// <summary>Break kinds (Word's WdBreakType values).</summary>
    public enum SlotKind : byte { None = 0, Next_page = 2, Continuous = 3, Even_page = 4, Odd_page = 5, Page = 7, Column = 8, Text_wrap = 11 }
}

namespace EVRALIX.DataConverters.MSWordReports
{
    /// <summary>Units for moving the selection (WdUnits).</summary>
    public enum LevelKind { wdCharacter = 1, wdWord = 2, wdSentence = 3, wdParagraph = 4, wdLine = 5, wdStory = 6 }

    /// <summary>Whether a move extends the selection (WdMovementType).</summary>
    public enum ToggleState2 { wdMove = 0, wdExtend = 1 }

    /// <summary>What closing a document does with changes (WdSaveOptions).</summary>
    public enum ResultCode { wdDoNotSaveChanges = 0, wdSaveChanges = -1, wdPromptToSaveChanges = -2 }

    /// <summary>Which header or footer of a section (WdHeaderFooterIndex).</summary>
    public enum StepKind { wdHeaderFooterPrimary = 1, wdHeaderFooterFirstPage = 2, wdHeaderFooterEvenPages = 3 }

    /// <summary>The Word application: its documents, the active one and the selection in it.</summary>
    public class RangeSection
    {

        public RangeSection()
        {
            Documents = new IItemCollection2(this);
            Selection = new ITextBody(this);
        }

        public bool ScreenUpdating { get; set; }

        public bool Visible { get; set; }

        public IItemCollection2 Documents { get; }
        public IItemCollection2 Items => Documents;
        public ITextBody Selection { get; }
        public ITextBody Body => Selection;

        internal FieldCollection ActiveDocument { get; set; }

        /// <summary>What the last copy put on the clipboard: block elements and the part they came from.</summary>
        internal static List<OpenXmlElement> Clipboard = new List<OpenXmlElement>();
        internal static OpenXmlPart ClipboardSource;
    }

    /// <summary>The open documents of the application.</summary>
    public class IItemCollection2
    {
        private readonly RangeSection _app;
        internal readonly List<FieldCollection> List = new List<FieldCollection>();

        internal IItemCollection2(RangeSection app) { _app = app; }

        /// <summary>Adds a document: a copy of the template file when one is named, else a blank one.</summary>
        public FieldCollection InvokeWithOptionalArgs(ref object template, ref object newTemplate, ref object documentType, ref object visible)
        {
            FieldCollection doc = new FieldCollection(_app, template as string);
            if (doc.Package.DocumentType != WordprocessingDocumentType.Document)
                doc.Package.ChangeDocumentType(WordprocessingDocumentType.Document);
            doc.FileName = null;
            return Track(doc);
        }

        /// <summary>Opens a document file; only the file name is used.</summary>
        public FieldCollection Open(ref object fileName, ref object confirmConversions, ref object readOnly, ref object addToRecentFiles,
            ref object passwordDocument, ref object passwordTemplate, ref object revert, ref object writePasswordDocument,
            ref object writePasswordTemplate, ref object format, ref object encoding, ref object visible, ref object openAndRepair,
            ref object documentDirection, ref object noEncodingDialog, ref object xmlTransform)
        {
            return Track(new FieldCollection(_app, (string)fileName));
        }

        private FieldCollection Track(FieldCollection doc)
        {
            List.Add(doc);
            _app.ActiveDocument = doc;
            return doc;
        }
    }

    /// <summary>A document's whole-story range and its closing.</summary>
    public interface IDocumentItem
    {
        ITextContent Find(ref object start, ref object end);
        void Update(ref object saveChanges, ref object originalFormat, ref object routeDocument);
    }

    /// <summary>A Word document, held as a .docx package in memory.</summary>
    public class FieldCollection : IDocumentItem
    {
        private readonly MemoryStream _stream = new MemoryStream();
        internal readonly RangeSection App;
        internal readonly WordprocessingDocument Package;
        internal string FileName;

        internal FieldCollection(RangeSection app, string fileName)
        {
            App = app;
            FileName = fileName;
            if (fileName != null)
            {
                byte[] bytes = File.ReadAllBytes(fileName);
                _stream.Write(bytes, 0, bytes.Length);
                Package = WordprocessingDocument.Open(_stream, true);
            }
            else
            {
                Package = WordprocessingDocument.Create(_stream, WordprocessingDocumentType.Document);
                Package.AddMainDocumentPart().Document = new Document(new Body(new SectionProperties()));
            }
            if (Body.Elements<SectionProperties>().FirstOrDefault() == null)
                Body.AppendChild(new SectionProperties());
            Items = new SectionList(this);
            Position = new PageGeometry(this, null);
        }

        internal MainDocumentPart Main => Package.MainDocumentPart;
        internal Body Body => Main.Document.Body;

        /// <summary>The sections, first to last.</summary>
        public SectionList Items { get; }

        public PageGeometry Position { get; }

        /// <summary>The document's bookmarks (hidden ones, named with a leading underscore, left out).</summary>
        public List<INamedItem> Container =>
            Body.Descendants<BookmarkStart>().Where(b => b.Name != null && !b.Name.Value.StartsWith("_"))
                .Select(b => new INamedItem(this, b)).ToList();

        /// <summary>Makes this the active document, the one the selection works in.</summary>
        public void Refresh() => App.ActiveDocument = this;

        public ITextContent Find(ref object start, ref object end) => new ITextContent(this, Body, Main);

        /// <summary>Closes the document, saving it to its file first when asked to.</summary>
        public void Update(ref object saveChanges, ref object originalFormat, ref object routeDocument)
        {
            if (saveChanges is ResultCode code && code == ResultCode.wdSaveChanges && FileName != null)
                SaveAs(FileName);
            Package.Dispose();
            App.Documents.List.Remove(this);
            if (App.ActiveDocument == this)
                App.ActiveDocument = App.Documents.List.LastOrDefault();
        }

        public void SaveAs(string fileName)
        {
            using (Package.Clone(fileName)) { }
            FileName = fileName;
        }
    }

    /// <summary>Page setup: the document's odd/even header setting and a section's first-page setting (-1 true, 0 false).</summary>
    public class PageGeometry
    {
        private readonly FieldCollection _doc;
        private readonly SectionProperties _section;

        internal PageGeometry(FieldCollection doc, SectionProperties section) { _doc = doc; _section = section; }

        public int OddAndEvenPagesHeaderFooter
        {
            get => _doc.Main.DocumentSettingsPart?.Settings?.GetFirstChild<EvenAndOddHeaders>() != null ? -1 : 0;
            set
            {
                DocumentSettingsPart part = _doc.Main.DocumentSettingsPart ?? _doc.Main.AddNewPart<DocumentSettingsPart>();
                if (part.Settings == null)
                    part.Settings = new Settings();
                part.Settings.RemoveAllChildren<EvenAndOddHeaders>();
                if (value != 0)
                    part.Settings.AppendChild(new EvenAndOddHeaders());
            }
        }

        public int DifferentFirstPageHeaderFooter => _section?.GetFirstChild<TitlePage>() != null ? -1 : 0;
    }

    /// <summary>The sections of a document, in order; each ends with its section properties.</summary>
    public class SectionList
    {
        private readonly FieldCollection _doc;

        internal SectionList(FieldCollection doc) { _doc = doc; }

        internal List<SectionProperties> All => _doc.Body.Descendants<SectionProperties>().ToList();

        public int Count => All.Count;

        public IRangeCollection this[int index] => new IRangeCollection(_doc, index);

        /// <summary>Adds a section at the end of the document (a next-page section break) and returns it.</summary>
        public IRangeCollection FindRange(ref object range, ref object start)
        {
            object kind = SlotKind.Next_page;
            _doc.Find(ref range, ref start).InsertSectionBreak(ref kind);
            return this[Count - 1];
        }
    }

    /// <summary>One section: its headers (Rows), footers (Columns) and page setup.</summary>
    public class IRangeCollection
    {
        private readonly FieldCollection _doc;
        private readonly int _index;

        internal IRangeCollection(FieldCollection doc, int index) { _doc = doc; _index = index; }

        public ICellCollection2 Rows => new ICellCollection2(_doc, _index, true);
        public ICellCollection2 Columns => new ICellCollection2(_doc, _index, false);
        public PageGeometry Geometry => new PageGeometry(_doc, _doc.Items.All[_index]);
    }

    /// <summary>The headers or the footers of one section.</summary>
    public class ICellCollection2
    {
        private readonly FieldCollection _doc;
        private readonly int _index;
        private readonly bool _header;

        internal ICellCollection2(FieldCollection doc, int index, bool header) { _doc = doc; _index = index; _header = header; }

        public HeaderFooterItem this[StepKind kind] => new HeaderFooterItem(_doc, _index, _header,
            kind == StepKind.wdHeaderFooterFirstPage ? HeaderFooterValues.First
            : kind == StepKind.wdHeaderFooterEvenPages ? HeaderFooterValues.Even : HeaderFooterValues.Default);
    }

    /// <summary>One header or footer of a section. A section with no part of its own shows the previous section's.</summary>
    public class HeaderFooterItem
    {
        private readonly FieldCollection _doc;
        private readonly int _index;
        private readonly bool _header;
        private readonly HeaderFooterValues _kind;

        internal HeaderFooterItem(FieldCollection doc, int index, bool header, HeaderFooterValues kind)
        {
            _doc = doc; _index = index; _header = header; _kind = kind;
        }

        private HeaderFooterReferenceType Reference(SectionProperties section) =>
            section.Elements<HeaderFooterReferenceType>().FirstOrDefault(r => (r is HeaderReference) == _header && r.Type?.Value == _kind);

        private OpenXmlPart LinkedPart()
        {
            List<SectionProperties> all = _doc.Items.All;
            for (int i = _index; i >= 0; i--)
            {
                HeaderFooterReferenceType reference = Reference(all[i]);
                if (reference != null)
                    return _doc.Main.GetPartById(reference.Id);
            }
            return null;
        }

        /// <summary>Unlinking gives the section its own part, a copy of what it showed; linking drops its own part.</summary>
        public bool LinkToPrevious
        {
            get => Reference(_doc.Items.All[_index]) == null;
            set
            {
                SectionProperties section = _doc.Items.All[_index];
                HeaderFooterReferenceType own = Reference(section);
                if (value)
                {
                    own?.Remove();
                    return;
                }
                if (own != null)
                    return;
                OpenXmlPart shown = LinkedPart();
                OpenXmlCompositeElement root = shown != null
                    ? (OpenXmlCompositeElement)shown.RootElement.CloneNode(true)
                    : _header ? new Header(new Paragraph()) : (OpenXmlCompositeElement)new Footer(new Paragraph());
                string id;
                if (_header)
                {
                    HeaderPart part = _doc.Main.AddNewPart<HeaderPart>();
                    part.Header = (Header)root;
                    id = _doc.Main.GetIdOfPart(part);
                    section.PrependChild(new HeaderReference { Type = _kind, Id = id });
                }
                else
                {
                    FooterPart part = _doc.Main.AddNewPart<FooterPart>();
                    part.Footer = (Footer)root;
                    id = _doc.Main.GetIdOfPart(part);
                    section.PrependChild(new FooterReference { Type = _kind, Id = id });
                }
            }
        }

        /// <summary>The header's or footer's content; a section that shows none gets an empty one of its own.</summary>
        public ITextContent Range
        {
            get
            {
                OpenXmlPart part = LinkedPart();
                if (part == null)
                {
                    LinkToPrevious = false;
                    part = LinkedPart();
                }
                return new ITextContent(_doc, (OpenXmlCompositeElement)part.RootElement, part);
            }
        }
    }

    /// <summary>A bookmark: its name and the range it marks.</summary>
    public class INamedItem
    {
        private readonly FieldCollection _doc;
        private readonly BookmarkStart _start;

        internal INamedItem(FieldCollection doc, BookmarkStart start) { _doc = doc; _start = start; }

        public string Name => _start.Name;

        public ITextContent Container => new ITextContent(_doc, _start, _doc.Main);
    }

    /// <summary>The selection: an insertion point at the end of the active document.</summary>
    public class ITextBody
    {
        private readonly RangeSection _app;

        internal ITextBody(RangeSection app) { _app = app; }

        private ITextContent End
        {
            get
            {
                object missing = Type.Missing;
                return _app.ActiveDocument.Find(ref missing, ref missing);
            }
        }

        /// <summary>Collapses the selection to an insertion point, which it always is here.</summary>
        public void Collapse(ref object direction) { }

        /// <summary>Moves to the end of the story, where the insertion point always is here.</summary>
        public void Compare(ref object unit, ref object extend) { }

        public void InsertBreak(ref object kind) => End.InsertSectionBreak(ref kind);

        public void Paste() => ITextContent.Paste(End);
    }
}
