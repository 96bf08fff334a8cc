// Stand-in for O2S PDFView4NET (O2S.Components.PDFView4NET: PDFDocument, PDFPageView, zoom modes, text search):
// documents are read through PdfPig, which gives page sizes, words and their positions for search, highlight and
// text selection. Page content is NOT rendered (no served package rasterises PDF): the view shows blank pages of
// the right size, with search hits and the selection marked on them.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using O2S.Components.PDFView4NET.Text;
using UglyToad.PdfPig;
using UglyToad.PdfPig.Content;

namespace O2S.Components.PDFView4NET
{
    public enum PDFZoomMode { Custom, FitWidth, FitPage }
    public enum UserInteractiveWorkMode { TextSelection }
    public enum PDFPageDisplayLayout { Continuous }

    /// <summary>A point in PDF page space: points from the bottom left corner.</summary>
    public class PDFPoint
    {
        public PDFPoint(double x, double y)
        {
            X = x;
            Y = y;
        }

        public double X { get; }
        public double Y { get; }
    }

    public class AfterTextSelectEventArgs : EventArgs
    {
        internal AfterTextSelectEventArgs(PDFTextSelection selection)
        {
            TextSelection = selection;
        }

        public PDFTextSelection TextSelection { get; }
    }

    public class PDFDocument : IDisposable
    {
        PdfDocument pdf;
        internal event Action Loaded;

        public string FileName { get; private set; }
        public PDFPageCollection Pages { get; private set; } = new PDFPageCollection(new PDFPage[0]);

        public void LoadFile(string fileName)
        {
            var opened = PdfDocument.Open(fileName);
            pdf?.Dispose();
            pdf = opened;
            FileName = fileName;
            Pages = new PDFPageCollection(Enumerable.Range(1, pdf.NumberOfPages).Select(n => new PDFPage(pdf.GetPage(n), n - 1)).ToList());
            Loaded?.Invoke();
        }

        public void Dispose()
        {
            pdf?.Dispose();
            pdf = null;
        }
    }

    public class PDFPageCollection : ReadOnlyCollection<PDFPage>
    {
        internal PDFPageCollection(IList<PDFPage> pages) : base(pages) { }
    }

    public class PDFPage
    {
        readonly Page page;
        List<Word> words;

        internal PDFPage(Page page, int index)
        {
            this.page = page;
            Index = index;
        }

        internal int Index { get; }
        internal double Width => page.Width;
        internal double Height => page.Height;
        internal List<Word> Words => words ?? (words = page.GetWords().ToList());

        /// <summary>Every place the text occurs on the page, ignoring case; words are joined by single spaces.</summary>
        public PDFSearchTextResultCollection SearchText(string text)
        {
            var all = new StringBuilder();
            var letters = new List<Letter>();
            foreach (var word in Words)
            {
                if (all.Length > 0)
                {
                    all.Append(' ');
                    letters.Add(null);
                }
                foreach (var letter in word.Letters)
                {
                    all.Append(letter.Value);
                    letters.AddRange(Enumerable.Repeat(letter, letter.Value.Length));
                }
            }
            var results = new List<PDFSearchTextResult>();
            string s = all.ToString();
            for (int i = string.IsNullOrEmpty(text) ? -1 : s.IndexOf(text, StringComparison.OrdinalIgnoreCase); i >= 0; i = s.IndexOf(text, i + text.Length, StringComparison.OrdinalIgnoreCase))
            {
                var runs = new List<PDFTextRun>();
                double baseline = double.NaN;
                foreach (var letter in letters.Skip(i).Take(text.Length).Where(l => l != null).Distinct())
                {
                    var r = letter.GlyphRectangle;
                    if (Math.Abs(letter.StartBaseLine.Y - baseline) < 1) runs[runs.Count - 1].Add(letter.Value, r.Bottom, r.Right, r.Top);
                    else runs.Add(new PDFTextRun(letter.Value, r.Left, r.Bottom, r.Right, r.Top));
                    baseline = letter.StartBaseLine.Y;
                }
                results.Add(new PDFSearchTextResult(s.Substring(i, text.Length), Index, runs));
            }
            return new PDFSearchTextResultCollection(results);
        }

        /// <summary>The words inside a rectangle given in page space.</summary>
        internal string TextIn(double left, double bottom, double right, double top) =>
            string.Join(" ", Words.Where(w => w.BoundingBox.Left < right && w.BoundingBox.Right > left && w.BoundingBox.Bottom < top && w.BoundingBox.Top > bottom).Select(w => w.Text));
    }

    /// <summary>Shows the pages one under another, blank (see the top of this file), and lets text be found and selected.</summary>
    public class PDFPageView : ScrollableControl
    {
        const int Gap = 10;
        PDFDocument document;
        double zoom = 1;
        PDFZoomMode zoomMode;
        PDFSearchTextResult highlight;
        Point dragFrom;
        Rectangle drag;
        bool selected;

        public PDFPageView()
        {
            DoubleBuffered = true;
            AutoScroll = true;
            BackColor = Color.Gray;
        }

        public event EventHandler<AfterTextSelectEventArgs> AfterTextSelect;
        public event EventHandler<EventArgs> TextSelectionCleared;

        public bool HighlightFormFields { get; set; }
        public bool ThumbnailsAvailable { get; set; }
        public bool ShowToolbar { get; set; }
        public bool ShowProgress { get; set; }
        public bool ShowScrollbars { get => AutoScroll; set => AutoScroll = value; }
        public UserInteractiveWorkMode WorkMode { get; set; }
        public PDFPageDisplayLayout PageLayout { get; set; }

        public PDFDocument Document
        {
            get => document;
            set
            {
                if (document != null) document.Loaded -= Relayout;
                document = value;
                if (document != null) document.Loaded += Relayout;
                highlight = null;
                Relayout();
            }
        }

        IList<PDFPage> Pages => (IList<PDFPage>)document?.Pages ?? new PDFPage[0];

        /// <summary>The zoom in use: for FitWidth and FitPage, the one that fits the control.</summary>
        public double Zoom
        {
            get
            {
                if (zoomMode == PDFZoomMode.Custom || Pages.Count == 0) return zoom;
                double width = (ClientSize.Width - 2 * Gap) / (Pages.Max(p => p.Width) * 96 / 72);
                double height = (ClientSize.Height - 2 * Gap) / (Pages.Max(p => p.Height) * 96 / 72);
                return Math.Max(0.01, zoomMode == PDFZoomMode.FitWidth ? width : Math.Min(width, height));
            }
            set
            {
                zoom = value;
                Relayout();
            }
        }

        public PDFZoomMode ZoomMode
        {
            get => zoomMode;
            set
            {
                zoomMode = value;
                Relayout();
            }
        }

        double Scale => Zoom * 96 / 72;

        RectangleF PageRect(int index)
        {
            double y = Gap;
            for (int i = 0; i < index; i++) y += Pages[i].Height * Scale + Gap;
            return new RectangleF(Gap, (float)y, (float)(Pages[index].Width * Scale), (float)(Pages[index].Height * Scale));
        }

        /// <summary>A rectangle in page space, in the control's content space.</summary>
        RectangleF ToView(int index, double left, double bottom, double right, double top)
        {
            var page = PageRect(index);
            double height = Pages[index].Height;
            return new RectangleF(page.X + (float)(left * Scale), page.Y + (float)((height - top) * Scale), (float)((right - left) * Scale), (float)((top - bottom) * Scale));
        }

        void Relayout()
        {
            AutoScrollMinSize = Pages.Count == 0 ? Size.Empty
                : new Size((int)(Pages.Max(p => p.Width) * Scale) + 2 * Gap, (int)PageRect(Pages.Count - 1).Bottom + Gap);
            Invalidate();
        }

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            if (zoomMode != PDFZoomMode.Custom) Relayout();
        }

        void ScrollTo(double y) => AutoScrollPosition = new Point(-AutoScrollPosition.X, Math.Max(0, (int)y));

        /// <summary>Scrolls to the top of the page with this 0-based index.</summary>
        public void GoToPageNumber(int pageIndex)
        {
            if (pageIndex >= 0 && pageIndex < Pages.Count) ScrollTo(PageRect(pageIndex).Top - Gap);
        }

        public void ScrollPositionTo(int pageIndex, PDFPoint point)
        {
            if (pageIndex >= 0 && pageIndex < Pages.Count) ScrollTo(ToView(pageIndex, point.X, point.Y, point.X, point.Y).Top - Gap);
        }

        public void ScrollPositionTo(PDFSearchTextResult result)
        {
            if (result.TextRuns.Count == 0) GoToPageNumber(result.PageIndex);
            else ScrollPositionTo(result.PageIndex, new PDFPoint(0, result.TextRuns[0].Top));
        }

        public void HighlightSearchResult(PDFSearchTextResult result)
        {
            highlight = result;
            Invalidate();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            e.Graphics.TranslateTransform(AutoScrollPosition.X, AutoScrollPosition.Y);
            for (int i = 0; i < Pages.Count; i++)
            {
                var r = PageRect(i);
                e.Graphics.FillRectangle(Brushes.White, r);
                e.Graphics.DrawRectangle(Pens.Black, r.X, r.Y, r.Width, r.Height);
            }
            if (highlight != null && highlight.PageIndex < Pages.Count)
                using (var brush = new SolidBrush(Color.FromArgb(100, Color.Yellow)))
                    foreach (var run in highlight.TextRuns)
                        e.Graphics.FillRectangle(brush, ToView(highlight.PageIndex, run.BottomLeft.X, run.Bottom, run.Right, run.Top));
            if (drag.Width > 0 && drag.Height > 0)
                using (var brush = new SolidBrush(Color.FromArgb(60, Color.Blue)))
                    e.Graphics.FillRectangle(brush, drag);
        }

        Point Content(Point p) => new Point(p.X - AutoScrollPosition.X, p.Y - AutoScrollPosition.Y);

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            Focus();
            dragFrom = Content(e.Location);
            drag = Rectangle.Empty;
            if (selected)
            {
                selected = false;
                TextSelectionCleared?.Invoke(this, EventArgs.Empty);
            }
            Invalidate();
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            if (e.Button != MouseButtons.Left) return;
            var to = Content(e.Location);
            drag = Rectangle.FromLTRB(Math.Min(dragFrom.X, to.X), Math.Min(dragFrom.Y, to.Y), Math.Max(dragFrom.X, to.X), Math.Max(dragFrom.Y, to.Y));
            Invalidate();
        }

        /// <summary>The words under the dragged rectangle become the selection.</summary>
        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            for (int i = 0; i < Pages.Count && drag.Width > 0 && drag.Height > 0; i++)
            {
                var page = PageRect(i);
                if (!page.IntersectsWith(drag)) continue;
                double height = Pages[i].Height;
                string text = Pages[i].TextIn((drag.Left - page.X) / Scale, height - (drag.Bottom - page.Y) / Scale, (drag.Right - page.X) / Scale, height - (drag.Top - page.Y) / Scale);
                if (text.Length == 0) continue;
                selected = true;
                AfterTextSelect?.Invoke(this, new AfterTextSelectEventArgs(new PDFTextSelection(text)));
                break;
            }
        }
    }
}

namespace O2S.Components.PDFView4NET.Text
{
    public class PDFTextSelection
    {
        internal PDFTextSelection(string text)
        {
            SelectedText = text;
        }

        public string SelectedText { get; }
    }

    /// <summary>Text on one line, with its box in page space.</summary>
    public class PDFTextRun
    {
        internal PDFTextRun(string text, double left, double bottom, double right, double top)
        {
            Text = text;
            BottomLeft = new PDFPoint(left, bottom);
            Right = right;
            Top = top;
        }

        public string Text { get; private set; }
        public PDFPoint BottomLeft { get; private set; }
        internal double Bottom => BottomLeft.Y;
        internal double Right { get; private set; }
        internal double Top { get; private set; }

        internal void Add(string text, double bottom, double right, double top)
        {
            Text += text;
            BottomLeft = new PDFPoint(BottomLeft.X, Math.Min(BottomLeft.Y, bottom));
            Right = Math.Max(Right, right);
            Top = Math.Max(Top, top);
        }
    }

    public class PDFSearchTextResult
    {
        internal PDFSearchTextResult(string text, int pageIndex, IList<PDFTextRun> runs)
        {
            Text = text;
            PageIndex = pageIndex;
            TextRuns = new ReadOnlyCollection<PDFTextRun>(runs);
        }

        public string Text { get; }
        public ReadOnlyCollection<PDFTextRun> TextRuns { get; }
        internal int PageIndex { get; }
    }

    public class PDFSearchTextResultCollection : ReadOnlyCollection<PDFSearchTextResult>
    {
        internal PDFSearchTextResultCollection(IList<PDFSearchTextResult> results) : base(results) { }
    }
}
