// Stand-in for TX Text Control (TXTextControl.TextControl and its enums, Selection, links, images, positions):
// a RichTextBox that shows the document. The document is the model of Tables.cs; Export.cs writes it as RTF, plain
// text, HTML, PDF (PDFsharp) and DOCX (DocumentFormat.OpenXml) and reads DOCX. RTF is shown by the RichTextBox
// itself; TX's own formats (internal, binary Word .doc, XML, CSS, spreadsheets) throw NotSupportedException.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace TXTextControl
{
    /// <summary>The bits match EVRALIX.Project.Text.StreamType, which casts to and from this type.</summary>
    [Flags]
    public enum StreamType
    {
        PlainAnsiText = 1 << 0,
        InternalFormat = 1 << 1,
        HTMLFormat = 1 << 2,
        RichTextFormat = 1 << 3,
        PlainText = 1 << 4,
        InternalUnicodeFormat = 1 << 5,
        MSWord = 1 << 6,
        XMLFormat = 1 << 7,
        CascadingStyleSheet = 1 << 8,
        AdobePDF = 1 << 9,
        WordprocessingML = 1 << 10,
        SpreadsheetML = 1 << 12,
        WordprocessingMLTemplate = 1 << 13,
        All = PlainAnsiText | InternalFormat | HTMLFormat | RichTextFormat | PlainText | InternalUnicodeFormat | MSWord
              | XMLFormat | CascadingStyleSheet | AdobePDF | WordprocessingML | SpreadsheetML | WordprocessingMLTemplate
    }

    public enum StringStreamType
    {
        HTMLFormat = StreamType.HTMLFormat,
        RichTextFormat = StreamType.RichTextFormat,
        PlainText = StreamType.PlainText,
    }

    public enum BinaryStreamType
    {
        InternalUnicodeFormat = StreamType.InternalUnicodeFormat,
        AdobePDF = StreamType.AdobePDF,
        WordprocessingML = StreamType.WordprocessingML,
    }

    public enum EditMode { Edit, ReadOnly }
    public enum ViewMode { Normal, PageView, Draft, SimpleControl }

    /// <summary>Page size in hundredths of an inch (US Letter).</summary>
    public class PageSize
    {
        public double Width { get; set; } = 850;
        public double Height { get; set; } = 1100;
    }

    /// <summary>Page margins in hundredths of an inch.</summary>
    public class PageMargins
    {
        public PageMargins() : this(100, 100, 100, 100) { }

        public PageMargins(double left, double top, double right, double bottom)
        {
            Left = left;
            Top = top;
            Right = right;
            Bottom = bottom;
        }

        public double Left { get; set; }
        public double Top { get; set; }
        public double Right { get; set; }
        public double Bottom { get; set; }
    }

    public class SaveSettings
    {
        public string DocumentTitle { get; set; }
    }

    public class ParagraphFormat
    {
        readonly TextControl tx;

        internal ParagraphFormat(TextControl tx)
        {
            this.tx = tx;
        }

        public HorizontalAlignment Alignment
        {
            get => tx.Locate(tx.Sel.Start).para.Alignment;
            set => tx.Align(value);
        }
    }

    /// <summary>The selection, or with Length 0 the input position; formats set with Length 0 go to the
    /// paragraph or cell holding the input position.</summary>
    public class Selection
    {
        readonly TextControl tx;
        int start, length;

        internal Selection(TextControl tx)
        {
            this.tx = tx;
        }

        public int Start
        {
            get => start;
            set
            {
                start = Math.Max(0, Math.Min(value, tx.DocLength - 1));
                Length = length;
            }
        }

        public int Length
        {
            get => length;
            set => length = Math.Max(0, Math.Min(value, tx.DocLength - 1 - start));
        }

        CharFormat At()
        {
            var (p, off) = tx.Locate(start);
            return off < p.Text.Length ? p.Formats[off] : off > 0 ? p.Formats[off - 1] : p.Input;
        }

        public bool Bold { get => At().Bold; set => tx.Format(f => { f.Bold = value; return f; }); }
        public bool Italic { get => At().Italic; set => tx.Format(f => { f.Italic = value; return f; }); }
        public bool Strikeout { get => At().Strikeout; set => tx.Format(f => { f.Strikeout = value; return f; }); }
        public FontUnderlineStyle Underline
        {
            get => At().Underline ? FontUnderlineStyle.Single : FontUnderlineStyle.None;
            set => tx.Format(f => { f.Underline = value != FontUnderlineStyle.None; return f; });
        }
        public string FontName { get => At().Font; set => tx.Format(f => { f.Font = value; return f; }); }
        /// <summary>Font size in twips.</summary>
        public int FontSize { get => At().Size; set => tx.Format(f => { f.Size = value; return f; }); }
        public Color ForeColor { get => At().Color; set => tx.Format(f => { f.Color = value; return f; }); }
        public ParagraphFormat ParagraphFormat => new ParagraphFormat(tx);
    }

    public class HypertextLink
    {
        internal HypertextLink(string text, string target)
        {
            Text = text;
            Target = target;
        }

        public string Text { get; }
        public string Target { get; }
    }

    public class HypertextLinkCollection : IEnumerable<HypertextLink>
    {
        internal readonly List<HypertextLink> List = new List<HypertextLink>();
        public int Count => List.Count;
        public IEnumerator<HypertextLink> GetEnumerator() => List.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class HypertextLinkEventArgs : EventArgs
    {
        internal HypertextLinkEventArgs(HypertextLink link)
        {
            HypertextLink = link;
        }

        public HypertextLink HypertextLink { get; }
    }

    public delegate void HypertextLinkEventHandler(object sender, HypertextLinkEventArgs e);

    /// <summary>An image of the document, in twips.</summary>
    public class Image
    {
        public Point Location { get; set; }
        public Size Size { get; set; }
    }

    /// <summary>The model holds no images, so this stays empty; images of a loaded RTF are shown by the RichTextBox.</summary>
    public class ImageCollection : IEnumerable<Image>
    {
        readonly List<Image> list = new List<Image>();
        public int Count => list.Count;
        public IEnumerator<Image> GetEnumerator() => list.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class InputPosition
    {
        public InputPosition(int page, int line, int column)
        {
            Page = page;
            Line = line;
            Column = column;
        }

        public int Page { get; }
        public int Line { get; }
        public int Column { get; }
        /// <summary>Where the position shows in the control, in pixels.</summary>
        public Point Location { get; internal set; }
    }

    public class TextControl : RichTextBox
    {
        internal List<object> Blocks = new List<object> { new Para() };
        internal readonly Selection Sel;
        readonly HypertextLinkCollection links = new HypertextLinkCollection();
        bool dirty, noUndo;
        string loadedRtf;

        public TextControl()
        {
            Sel = new Selection(this);
            Tables = new TableCollection(this);
            TextFields = new TextFieldCollection(this);
            LinkClicked += (s, e) => OnLinkClicked(e.LinkText);
        }

        public event HypertextLinkEventHandler HypertextLinkClicked;

        public Selection Selection => Sel;
        public TableCollection Tables { get; }
        public TextFieldCollection TextFields { get; }
        public HypertextLinkCollection HypertextLinks => links;
        public ImageCollection Images { get; } = new ImageCollection();
        public PageSize PageSize { get; set; } = new PageSize();
        public PageMargins PageMargins { get; set; } = new PageMargins();
        /// <summary>Kept for the callers; the RichTextBox has a single view.</summary>
        public ViewMode ViewMode { get; set; }
        public EditMode EditMode { get => ReadOnly ? EditMode.ReadOnly : EditMode.Edit; set => ReadOnly = value == EditMode.ReadOnly; }
        public Point ScrollLocation { get; set; }

        public override string Text
        {
            get
            {
                Sync();
                return base.Text;
            }
        }

        public void DisableUndoRedo()
        {
            noUndo = true;
            ClearUndo();
        }

        public new void Clear() => Load(string.Empty, StringStreamType.PlainText);

        /// <summary>A null region repaints the whole control (Mono's Control.Invalidate does not take null).</summary>
        public new void Invalidate(Region region)
        {
            if (region == null) base.Invalidate();
            else base.Invalidate(region);
        }

        public override void Refresh()
        {
            Sync();
            base.Refresh();
        }

        #region Pages and positions (estimated: 6 lines to the inch, 12 characters to the inch)
        int LinesPerPage => Math.Max(1, (int)((PageSize.Height - PageMargins.Top - PageMargins.Bottom) * 6 / 100));
        int CharsPerLine => Math.Max(1, (int)((PageSize.Width - PageMargins.Left - PageMargins.Right) * 12 / 100));
        int LinesOf(Para p) => 1 + p.Text.Length / CharsPerLine;

        /// <summary>Each paragraph, or each table row, with its first position and its estimated lines.</summary>
        IEnumerable<(int start, int lines)> LineBlocks()
        {
            foreach (var b in Blocks)
            {
                if (b is Para p) yield return (StartOf(p), LinesOf(p));
                else foreach (var r in ((Table)b).RowList)
                        yield return (StartOf(r.CellList[0].Content), r.CellList.Max(c => LinesOf(c.Content)));
            }
        }

        public int Pages => Math.Max(1, (LineBlocks().Sum(b => b.lines) + LinesPerPage - 1) / LinesPerPage);

        public InputPosition InputPosition
        {
            get
            {
                int line = 0;
                foreach (var b in LineBlocks().TakeWhile(b => b.start <= Sel.Start)) line += b.lines;
                line = Math.Max(0, line - 1);
                return new InputPosition(line / LinesPerPage + 1, line % LinesPerPage + 1, 0) { Location = GetPositionFromCharIndex(SelectionStart) };
            }
            set
            {
                int target = (value.Page - 1) * LinesPerPage + value.Line - 1, line = 0, pos = DocLength - 1;
                foreach (var b in LineBlocks())
                {
                    if (line + b.lines > target)
                    {
                        pos = b.start + (target - line) * CharsPerLine + value.Column;
                        break;
                    }
                    line += b.lines;
                }
                Sel.Length = 0;
                Sel.Start = pos;
                Sync();
                SelectionStart = Math.Min(Sel.Start, TextLength);
                SelectionLength = 0;
            }
        }
        #endregion

        #region Loading and saving
        public void Load(string path, StreamType streamType)
        {
            if (streamType == StreamType.WordprocessingML || streamType == StreamType.AdobePDF || streamType == StreamType.InternalUnicodeFormat)
                Load(File.ReadAllBytes(path), (BinaryStreamType)streamType);
            else
                LoadText(streamType, Decode(File.ReadAllBytes(path), streamType));
        }

        public void Load(string text, StringStreamType streamType) => LoadText((StreamType)streamType, text ?? "");

        public void Load(byte[] data, BinaryStreamType streamType)
        {
            if (streamType != BinaryStreamType.WordprocessingML)
                throw Unsupported((StreamType)streamType);
            ShowModel(Export.FromDocx(this, data));
        }

        public void Save(string path, StreamType streamType, SaveSettings settings)
        {
            File.WriteAllBytes(path, SaveBytes(streamType, settings?.DocumentTitle));
        }

        public void Save(out byte[] data, BinaryStreamType streamType)
        {
            data = SaveBytes((StreamType)streamType, null);
        }

        public void Save(out string text, StringStreamType streamType)
        {
            text = SaveString((StreamType)streamType, null);
        }

        internal static NotSupportedException Unsupported(StreamType type) =>
            new NotSupportedException("The TX Text Control stand-in cannot read or write " + type + ": only RTF, plain text, HTML, DOCX and (writing only) PDF are supported.");

        static string Decode(byte[] data, StreamType type)
        {
            if (type == StreamType.PlainAnsiText || type == StreamType.RichTextFormat)
                return Encoding.Default.GetString(data);
            using (var reader = new StreamReader(new MemoryStream(data), Encoding.Default, true))
                return reader.ReadToEnd();
        }

        void LoadText(StreamType type, string text)
        {
            switch (type)
            {
                case StreamType.RichTextFormat:
                    dirty = false;
                    base.Rtf = text;
                    loadedRtf = text;
                    FromPlain(base.Text);
                    foreach (Match m in Regex.Matches(text, "HYPERLINK\\s+\"([^\"]*)\"[^{}]*}}?\\s*{\\\\fldrslt[^{}]*?([^{}\\\\]*)}"))
                        links.List.Add(new HypertextLink(m.Groups[2].Value.Trim(), m.Groups[1].Value));
                    break;
                case StreamType.PlainText:
                case StreamType.PlainAnsiText:
                    dirty = false;
                    base.Text = text;
                    loadedRtf = null;
                    FromPlain(text);
                    break;
                case StreamType.HTMLFormat:
                    LoadText(StreamType.PlainText, Export.HtmlToText(text));
                    break;
                default:
                    throw Unsupported(type);
            }
            if (noUndo) ClearUndo();
        }

        void FromPlain(string text)
        {
            links.List.Clear();
            Blocks = Regex.Split(text, "\r\n|\n|\r").Select(line => { var p = new Para(); p.Set(line); return (object)p; }).ToList();
            Sel.Length = 0;
            Sel.Start = 0;
        }

        void ShowModel(List<object> blocks)
        {
            links.List.Clear();
            Blocks = blocks;
            Sel.Length = 0;
            Sel.Start = 0;
            Changed();
            Sync();
            if (noUndo) ClearUndo();
        }

        byte[] SaveBytes(StreamType type, string title)
        {
            switch (type)
            {
                case StreamType.AdobePDF: return Export.Pdf(this, title);
                case StreamType.WordprocessingML: return Export.Docx(this, title);
                case StreamType.RichTextFormat: return Encoding.ASCII.GetBytes(SaveString(type, title));
                case StreamType.PlainAnsiText: return Encoding.Default.GetBytes(SaveString(type, title));
                default: return Encoding.UTF8.GetBytes(SaveString(type, title));
            }
        }

        string SaveString(StreamType type, string title)
        {
            switch (type)
            {
                case StreamType.RichTextFormat: return loadedRtf ?? Export.Rtf(this);
                case StreamType.PlainText:
                case StreamType.PlainAnsiText: return Export.Plain(this);
                case StreamType.HTMLFormat: return Export.Html(this, title);
                default: throw Unsupported(type);
            }
        }
        #endregion

        #region The model
        internal IEnumerable<(Para para, int start)> Paras()
        {
            int at = 0;
            foreach (var b in Blocks)
            {
                if (b is Para p)
                {
                    yield return (p, at);
                    at += p.Text.Length + 1;
                }
                else foreach (var r in ((Table)b).RowList)
                        foreach (var c in r.CellList)
                        {
                            yield return (c.Content, at);
                            at += c.Content.Text.Length + 1;
                        }
            }
        }

        internal int DocLength => Paras().Sum(p => p.para.Text.Length + 1);
        internal int StartOf(Para para) => Paras().First(p => p.para == para).start;

        /// <summary>The paragraph or cell holding this 0-based position, and the offset in it.</summary>
        internal (Para para, int offset) Locate(int position)
        {
            (Para para, int start) last = (null, 0);
            foreach (var p in Paras())
            {
                last = p;
                if (position <= p.start + p.para.Text.Length) break;
            }
            return (last.para, Math.Min(position - last.start, last.para.Text.Length));
        }

        internal void Changed()
        {
            dirty = true;
            loadedRtf = null;
        }

        void Sync()
        {
            if (!dirty) return;
            dirty = false;
            base.Rtf = Export.Rtf(this);
        }

        protected override void OnHandleCreated(EventArgs e)
        {
            base.OnHandleCreated(e);
            Sync();
        }

        protected override void OnVisibleChanged(EventArgs e)
        {
            Sync();
            base.OnVisibleChanged(e);
        }

        internal void InsertText(string text)
        {
            var (p, off) = Locate(Sel.Start);
            p.Insert(off, text);
            Changed();
            Sel.Start += text.Length;
        }

        /// <summary>A table goes in at the input position: a paragraph is split there, and a table inside a table
        /// goes after it. A paragraph always follows a table.</summary>
        internal void InsertTable(Table table)
        {
            var (p, off) = Locate(Sel.Start);
            int i = Blocks.IndexOf(p);
            if (i < 0)
            {
                i = Blocks.FindIndex(b => b is Table t && t.RowList.Any(r => r.CellList.Any(c => c.Content == p))) + 1;
                if (i >= Blocks.Count || Blocks[i] is Table) Blocks.Insert(i, new Para());
            }
            else if (off > 0)
            {
                var rest = new Para { Alignment = p.Alignment, Input = off > 0 ? p.Formats[off - 1] : p.Input };
                rest.Text.Append(p.Text.ToString(off, p.Text.Length - off));
                rest.Formats.AddRange(p.Formats.Skip(off));
                p.Text.Length = off;
                p.Formats.RemoveRange(off, p.Formats.Count - off);
                Blocks.Insert(++i, rest);
            }
            Blocks.Insert(i, table);
            Changed();
        }

        IEnumerable<Para> Touched()
        {
            if (Sel.Length == 0) return new[] { Locate(Sel.Start).para };
            int a = Sel.Start, b = a + Sel.Length;
            return Paras().Where(p => p.start < b && p.start + p.para.Text.Length >= a).Select(p => p.para);
        }

        internal void Format(Func<CharFormat, CharFormat> change)
        {
            int a = Sel.Start, b = a + Sel.Length;
            var caret = Locate(a).para;
            foreach (var (p, start) in Paras())
            {
                if (Sel.Length == 0 ? p != caret : start >= b || start + p.Text.Length < a) continue;
                int from = Sel.Length == 0 ? 0 : Math.Max(a - start, 0), to = Sel.Length == 0 ? p.Text.Length : Math.Min(b - start, p.Text.Length);
                for (int i = from; i < to; i++) p.Formats[i] = change(p.Formats[i]);
                if (Sel.Length == 0) p.Input = change(p.Input);
            }
            Changed();
        }

        internal void Align(HorizontalAlignment alignment)
        {
            foreach (var p in Touched().ToList()) p.Alignment = alignment;
            Changed();
        }
        #endregion

        void OnLinkClicked(string text)
        {
            var link = links.List.FirstOrDefault(l => l.Text == text || l.Target == text || text.Contains(l.Target)) ?? new HypertextLink(text, text);
            HypertextLinkClicked?.Invoke(this, new HypertextLinkEventArgs(link));
        }
    }
}
