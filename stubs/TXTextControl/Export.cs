// Stand-in for TX Text Control's document filters: writes the TextControl model (Tables.cs) as RTF, plain text and
// HTML by hand, as PDF through PDFsharp and as DOCX through DocumentFormat.OpenXml, and reads DOCX and HTML text.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;
using PdfSharp.Drawing;
using PdfSharp.Fonts;
using PdfSharp.Pdf;
using W = DocumentFormat.OpenXml.Wordprocessing;

namespace TXTextControl
{
    internal static class Export
    {
        static bool Same(CharFormat a, CharFormat b) =>
            a.Bold == b.Bold && a.Italic == b.Italic && a.Strikeout == b.Strikeout && a.Underline == b.Underline
            && a.Font == b.Font && a.Size == b.Size && a.Color.ToArgb() == b.Color.ToArgb();

        /// <summary>Runs of equally formatted text.</summary>
        static IEnumerable<(string text, CharFormat format)> Runs(Para p)
        {
            for (int i = 0; i < p.Text.Length;)
            {
                int j = i + 1;
                while (j < p.Text.Length && Same(p.Formats[j], p.Formats[i])) j++;
                yield return (p.Text.ToString(i, j - i), p.Formats[i]);
                i = j;
            }
        }

        public static string Plain(TextControl tx) => string.Join("\r\n", tx.Blocks.SelectMany(b => b is Para p
            ? new[] { p.Text.ToString() }
            : ((Table)b).RowList.Select(r => string.Join("\t", r.CellList.Select(c => c.Text)))));

        #region RTF
        public static string Rtf(TextControl tx)
        {
            var fonts = new List<string>();
            var colors = new List<int>();
            int Font(string name) => Index(fonts, name ?? "Arial");
            int Colour(Color c) => Index(colors, c.ToArgb()) + 1;
            var body = new StringBuilder();

            void Text(Para p)
            {
                body.Append(p.Alignment == HorizontalAlignment.Center ? @"\qc" : p.Alignment == HorizontalAlignment.Right ? @"\qr" : p.Alignment == HorizontalAlignment.Justify ? @"\qj" : @"\ql");
                foreach (var (text, f) in Runs(p))
                {
                    body.Append(@"{\f").Append(Font(f.Font)).Append(@"\fs").Append(f.Size / 10);
                    if (f.Bold) body.Append(@"\b");
                    if (f.Italic) body.Append(@"\i");
                    if (f.Underline) body.Append(@"\ul");
                    if (f.Strikeout) body.Append(@"\strike");
                    if (!f.Color.IsEmpty) body.Append(@"\cf").Append(Colour(f.Color));
                    body.Append(' ');
                    foreach (char ch in text)
                    {
                        if (ch == '\\' || ch == '{' || ch == '}') body.Append('\\').Append(ch);
                        else if (ch == '\n') body.Append(@"\line ");
                        else if (ch == '\t') body.Append(@"\tab ");
                        else if (ch > 127) body.Append(@"\u").Append((short)ch).Append('?');
                        else if (ch != '\r') body.Append(ch);
                    }
                    body.Append('}');
                }
            }

            foreach (var block in tx.Blocks)
            {
                if (block is Para p)
                {
                    body.Append(@"\pard");
                    Text(p);
                    body.Append(@"\par").AppendLine();
                    continue;
                }
                foreach (var row in ((Table)block).RowList)
                {
                    body.Append(@"\trowd\trgaph0");
                    int x = 0;
                    foreach (var cell in row.CellList)
                    {
                        var f = cell.CellFormat;
                        body.Append(f.VerticalAlignment == VerticalAlignment.Center ? @"\clvertalc" : f.VerticalAlignment == VerticalAlignment.Bottom ? @"\clvertalb" : @"\clvertalt");
                        foreach (var (side, width) in new[] { ("t", f.TopBorderWidth), ("l", f.LeftBorderWidth), ("b", f.BottomBorderWidth), ("r", f.RightBorderWidth) })
                            if (width > 0) body.Append(@"\clbrdr").Append(side).Append(@"\brdrs\brdrw").Append(Math.Min(75, Math.Max(10, width)));
                        body.Append(@"\clpadl").Append(f.LeftTextDistance).Append(@"\clpadfl3\clpadr").Append(f.RightTextDistance).Append(@"\clpadfr3");
                        if (!f.BackColor.IsEmpty) body.Append(@"\clcbpat").Append(Colour(f.BackColor));
                        body.Append(@"\cellx").Append(x += cell.EffectiveWidth);
                    }
                    foreach (var cell in row.CellList)
                    {
                        body.Append(@"\pard\intbl");
                        Text(cell.Content);
                        body.Append(@"\cell");
                    }
                    body.Append(@"\row").AppendLine();
                }
            }

            var rtf = new StringBuilder(@"{\rtf1\ansi\ansicpg1252\deff0{\fonttbl");
            for (int i = 0; i < fonts.Count; i++) rtf.Append(@"{\f").Append(i).Append(@"\fnil ").Append(fonts[i]).Append(";}");
            rtf.Append(@"}{\colortbl;");
            foreach (var c in colors.Select(Color.FromArgb)) rtf.Append(@"\red").Append(c.R).Append(@"\green").Append(c.G).Append(@"\blue").Append(c.B).Append(';');
            rtf.Append('}');
            rtf.Append(@"\paperw").Append(Twips(tx.PageSize.Width)).Append(@"\paperh").Append(Twips(tx.PageSize.Height))
               .Append(@"\margl").Append(Twips(tx.PageMargins.Left)).Append(@"\margr").Append(Twips(tx.PageMargins.Right))
               .Append(@"\margt").Append(Twips(tx.PageMargins.Top)).Append(@"\margb").Append(Twips(tx.PageMargins.Bottom)).AppendLine();
            return rtf.Append(body).Append('}').ToString();
        }

        static int Index<T>(List<T> list, T item)
        {
            int i = list.IndexOf(item);
            if (i >= 0) return i;
            list.Add(item);
            return list.Count - 1;
        }

        /// <summary>Hundredths of an inch to twips.</summary>
        static int Twips(double hundredths) => (int)Math.Round(hundredths * 14.4);
        #endregion

        #region HTML
        public static string Html(TextControl tx, string title)
        {
            var html = new StringBuilder("<html><head><meta charset=\"utf-8\"><title>").Append(WebUtility.HtmlEncode(title ?? "")).Append("</title></head><body>\n");

            void Text(Para p)
            {
                if (p.Text.Length == 0) html.Append("&nbsp;");
                foreach (var (text, f) in Runs(p))
                {
                    html.Append("<span style=\"font-family:").Append(f.Font).Append(";font-size:").Append(f.Size / 20.0).Append("pt");
                    if (f.Bold) html.Append(";font-weight:bold");
                    if (f.Italic) html.Append(";font-style:italic");
                    if (f.Underline || f.Strikeout) html.Append(";text-decoration:").Append(f.Underline ? "underline " : "").Append(f.Strikeout ? "line-through" : "");
                    if (!f.Color.IsEmpty) html.Append(";color:").Append(Hex(f.Color));
                    html.Append("\">").Append(WebUtility.HtmlEncode(text).Replace("\n", "<br>")).Append("</span>");
                }
            }

            string Align(Para p) => p.Alignment.ToString().ToLowerInvariant();

            foreach (var block in tx.Blocks)
            {
                if (block is Para p)
                {
                    html.Append("<p style=\"margin:0;text-align:").Append(Align(p)).Append("\">");
                    Text(p);
                    html.Append("</p>\n");
                    continue;
                }
                html.Append("<table style=\"border-collapse:collapse\">\n");
                foreach (var row in ((Table)block).RowList)
                {
                    html.Append("<tr>");
                    foreach (var cell in row.CellList)
                    {
                        var f = cell.CellFormat;
                        html.Append("<td colspan=\"").Append(cell.Span).Append("\" style=\"width:").Append(cell.EffectiveWidth / 15).Append("px")
                            .Append(";border-top:").Append(f.TopBorderWidth > 0 ? "1px solid black" : "none")
                            .Append(";border-bottom:").Append(f.BottomBorderWidth > 0 ? "1px solid black" : "none")
                            .Append(";border-left:").Append(f.LeftBorderWidth > 0 ? "1px solid black" : "none")
                            .Append(";border-right:").Append(f.RightBorderWidth > 0 ? "1px solid black" : "none")
                            .Append(";padding-left:").Append(f.LeftTextDistance / 15).Append("px;padding-right:").Append(f.RightTextDistance / 15).Append("px")
                            .Append(";vertical-align:").Append(f.VerticalAlignment == VerticalAlignment.Center ? "middle" : f.VerticalAlignment.ToString().ToLowerInvariant())
                            .Append(";text-align:").Append(Align(cell.Content));
                        if (!f.BackColor.IsEmpty) html.Append(";background:").Append(Hex(f.BackColor));
                        html.Append("\">");
                        Text(cell.Content);
                        html.Append("</td>");
                    }
                    html.Append("</tr>\n");
                }
                html.Append("</table>\n");
            }
            return html.Append("</body></html>\n").ToString();
        }

        static string Hex(Color c) => "#" + c.R.ToString("x2") + c.G.ToString("x2") + c.B.ToString("x2");

        /// <summary>The text of an HTML document: scripts and styles dropped, block ends as line breaks.</summary>
        public static string HtmlToText(string html)
        {
            var text = Regex.Replace(html, @"<(script|style|head)[^>]*>.*?</\1\s*>", "", RegexOptions.Singleline | RegexOptions.IgnoreCase);
            text = Regex.Replace(text, @"\s+", " ");
            text = Regex.Replace(text, @"<br\s*/?>|</(p|div|tr|li|h[1-6])\s*>", "\n", RegexOptions.IgnoreCase);
            text = Regex.Replace(text, @"</t[dh]\s*>", "\t", RegexOptions.IgnoreCase);
            text = WebUtility.HtmlDecode(Regex.Replace(text, "<[^>]*>", ""));
            return Regex.Replace(text, @"[ \t]*\n[ \t]*", "\n").Trim();
        }
        #endregion

        #region PDF
        public static byte[] Pdf(TextControl tx, string title)
        {
            SystemFonts.Register();
            var pdf = new PdfDocument();
            if (title != null) pdf.Info.Title = title;
            new PdfLayout(pdf, tx).Write(tx.Blocks);
            using (var ms = new MemoryStream())
            {
                pdf.Save(ms, false);
                return ms.ToArray();
            }
        }

        /// <summary>TrueType files of the system's font folders for PDFsharp, which finds none itself under Mono: a family
        /// missing here falls back to Arial, Liberation Sans or DejaVu Sans, with bold and italic simulated if need be.</summary>
        sealed class SystemFonts : IFontResolver
        {
            readonly Dictionary<string, string> files = new Dictionary<string, string>();

            SystemFonts()
            {
                string home = Environment.GetFolderPath(Environment.SpecialFolder.UserProfile);
                foreach (var dir in new[] { Environment.GetFolderPath(Environment.SpecialFolder.Fonts), "/usr/share/fonts", "/usr/local/share/fonts", Path.Combine(home, ".fonts"), Path.Combine(home, ".local/share/fonts") })
                    if (dir.Length > 0 && Directory.Exists(dir))
                        foreach (var file in Directory.EnumerateFiles(dir, "*.ttf", SearchOption.AllDirectories))
                        {
                            string name = Path.GetFileNameWithoutExtension(file).ToLowerInvariant();
                            if (!files.ContainsKey(name)) files[name] = file;
                        }
            }

            internal static void Register()
            {
                if (GlobalFontSettings.FallbackFontResolver == null) GlobalFontSettings.FallbackFontResolver = new SystemFonts();
            }

            public FontResolverInfo ResolveTypeface(string familyName, bool bold, bool italic)
            {
                string style = bold ? italic ? "bi" : "bd" : italic ? "i" : "";
                string dash = bold ? italic ? "-bolditalic|-boldoblique" : "-bold" : italic ? "-italic|-oblique" : "|-regular|-book";
                foreach (var family in new[] { familyName, "arial", "liberationsans", "dejavusans" }.Select(f => f.Replace(" ", "").ToLowerInvariant()))
                {
                    foreach (var name in dash.Split('|').Select(d => family + d).Concat(new[] { family + style }))
                        if (files.TryGetValue(name, out var path)) return new FontResolverInfo(path);
                    if (files.TryGetValue(family, out var plain) || files.TryGetValue(family + "-regular", out plain)) return new FontResolverInfo(plain, bold, italic);
                }
                var any = files.Values.FirstOrDefault();
                return any == null ? null : new FontResolverInfo(any, bold, italic);
            }

            public byte[] GetFont(string faceName) => File.ReadAllBytes(faceName);
        }

        sealed class PdfLayout
        {
            sealed class Piece { public string Text; public XFont Font; public XBrush Brush; public double Width, Height; }
            sealed class Line { public readonly List<Piece> Pieces = new List<Piece>(); public double Width, Height; }

            readonly PdfDocument pdf;
            readonly double pageWidth, pageHeight, left, top, right, bottom; // points
            readonly Dictionary<string, XFont> fonts = new Dictionary<string, XFont>();
            XGraphics g;
            double y;

            public PdfLayout(PdfDocument pdf, TextControl tx)
            {
                this.pdf = pdf;
                pageWidth = tx.PageSize.Width * 0.72;
                pageHeight = tx.PageSize.Height * 0.72;
                left = tx.PageMargins.Left * 0.72;
                top = tx.PageMargins.Top * 0.72;
                right = tx.PageMargins.Right * 0.72;
                bottom = tx.PageMargins.Bottom * 0.72;
            }

            void NewPage()
            {
                g?.Dispose();
                var page = pdf.AddPage();
                page.Width = XUnit.FromPoint(pageWidth);
                page.Height = XUnit.FromPoint(pageHeight);
                g = XGraphics.FromPdfPage(page);
                y = top;
            }

            void Need(double height)
            {
                if (y + height > pageHeight - bottom && y > top) NewPage();
            }

            XFont Font(CharFormat f)
            {
                var style = (f.Bold ? XFontStyleEx.Bold : 0) | (f.Italic ? XFontStyleEx.Italic : 0)
                            | (f.Underline ? XFontStyleEx.Underline : 0) | (f.Strikeout ? XFontStyleEx.Strikeout : 0);
                string key = f.Font + "/" + f.Size + "/" + style;
                if (!fonts.TryGetValue(key, out var font))
                    fonts[key] = font = new XFont(f.Font ?? "Arial", Math.Max(1, f.Size / 20.0), style);
                return font;
            }

            /// <summary>Breaks a paragraph into lines at spaces, each word measured in its own font.</summary>
            List<Line> Wrap(Para p, double width)
            {
                var lines = new List<Line> { new Line() };
                string text = p.Text.ToString();
                for (int i = 0; i < text.Length;)
                {
                    if (text[i] == '\n')
                    {
                        lines.Add(new Line());
                        i++;
                        continue;
                    }
                    var f = p.Formats[i];
                    int j = i;
                    while (j < text.Length && !char.IsWhiteSpace(text[j]) && Same(p.Formats[j], f)) j++;
                    while (j < text.Length && (text[j] == ' ' || text[j] == '\t') && Same(p.Formats[j], f)) j++;
                    if (j == i) j++;
                    var font = Font(f);
                    var piece = new Piece { Text = text.Substring(i, j - i).Replace('\t', ' '), Font = font, Brush = new XSolidBrush(f.Color.IsEmpty ? XColors.Black : XColor.FromArgb(f.Color.ToArgb())), Height = font.GetHeight() };
                    piece.Width = g.MeasureString(piece.Text, font).Width;
                    var line = lines[lines.Count - 1];
                    if (line.Pieces.Count > 0 && line.Width + piece.Width > width && piece.Text.Trim().Length > 0) lines.Add(line = new Line());
                    line.Pieces.Add(piece);
                    line.Width += piece.Width;
                    line.Height = Math.Max(line.Height, piece.Height);
                    i = j;
                }
                foreach (var line in lines.Where(l => l.Height == 0)) line.Height = Font(p.Input).GetHeight();
                return lines;
            }

            void Draw(Line line, double x, double width, HorizontalAlignment alignment)
            {
                double lx = x + (alignment == HorizontalAlignment.Right ? width - line.Width : alignment == HorizontalAlignment.Center ? (width - line.Width) / 2 : 0);
                foreach (var piece in line.Pieces)
                {
                    g.DrawString(piece.Text, piece.Font, piece.Brush, new XRect(lx, y + line.Height - piece.Height, piece.Width, piece.Height), XStringFormats.TopLeft);
                    lx += piece.Width;
                }
            }

            public void Write(IEnumerable<object> blocks)
            {
                NewPage();
                double width = pageWidth - left - right;
                foreach (var block in blocks)
                {
                    if (block is Para p)
                    {
                        foreach (var line in Wrap(p, width))
                        {
                            Need(line.Height);
                            Draw(line, left, width, p.Alignment);
                            y += line.Height;
                        }
                    }
                    else foreach (var row in ((Table)block).RowList) Write(row);
                }
                g.Dispose();
            }

            void Write(TableRow row)
            {
                var cells = new List<(TableCell cell, double x, double width, List<Line> lines, double height)>();
                double x = left;
                foreach (var cell in row.CellList)
                {
                    var f = cell.CellFormat;
                    double w = cell.EffectiveWidth / 20.0, pad = (f.LeftTextDistance + f.RightTextDistance) / 20.0;
                    var lines = Wrap(cell.Content, Math.Max(1, w - pad));
                    cells.Add((cell, x, w, lines, lines.Sum(l => l.Height) + (f.TopTextDistance + f.BottomTextDistance) / 20.0 + 2));
                    x += w;
                }
                double rowHeight = cells.Max(c => c.height), rowTop;
                Need(rowHeight);
                rowTop = y;
                foreach (var (cell, cx, w, lines, height) in cells)
                {
                    var f = cell.CellFormat;
                    if (!f.BackColor.IsEmpty) g.DrawRectangle(new XSolidBrush(XColor.FromArgb(f.BackColor.ToArgb())), cx, rowTop, w, rowHeight);
                    y = rowTop + 1 + f.TopTextDistance / 20.0 + (f.VerticalAlignment == VerticalAlignment.Center ? (rowHeight - height) / 2 : f.VerticalAlignment == VerticalAlignment.Bottom ? rowHeight - height : 0);
                    foreach (var line in lines)
                    {
                        Draw(line, cx + f.LeftTextDistance / 20.0, w - (f.LeftTextDistance + f.RightTextDistance) / 20.0, cell.Content.Alignment);
                        y += line.Height;
                    }
                    void Border(int twips, double x1, double y1, double x2, double y2)
                    {
                        if (twips > 0) g.DrawLine(new XPen(XColors.Black, Math.Max(0.5, twips / 20.0)), x1, y1, x2, y2);
                    }
                    Border(f.TopBorderWidth, cx, rowTop, cx + w, rowTop);
                    Border(f.BottomBorderWidth, cx, rowTop + rowHeight, cx + w, rowTop + rowHeight);
                    Border(f.LeftBorderWidth, cx, rowTop, cx, rowTop + rowHeight);
                    Border(f.RightBorderWidth, cx + w, rowTop, cx + w, rowTop + rowHeight);
                }
                y = rowTop + rowHeight;
            }
        }
        #endregion

        #region DOCX
        public static byte[] Docx(TextControl tx, string title)
        {
            using (var ms = new MemoryStream())
            {
                using (var word = WordprocessingDocument.Create(ms, WordprocessingDocumentType.Document))
                {
                    if (title != null) word.PackageProperties.Title = title;
                    var body = new W.Body();
                    foreach (var block in tx.Blocks)
                    {
                        if (block is Para p)
                        {
                            body.Append(Paragraph(p));
                            continue;
                        }
                        var table = (Table)block;
                        var t = new W.Table(new W.TableProperties(new W.TableLayout { Type = W.TableLayoutValues.Fixed }),
                            new W.TableGrid(table.ColumnList.Select(c => new W.GridColumn { Width = c.Width.ToString() })));
                        foreach (var row in table.RowList)
                            t.Append(new W.TableRow(row.CellList.Select(cell => Cell(cell))));
                        body.Append(t);
                    }
                    body.Append(new W.SectionProperties(
                        new W.PageSize { Width = (UInt32Value)(uint)Twips(tx.PageSize.Width), Height = (UInt32Value)(uint)Twips(tx.PageSize.Height) },
                        new W.PageMargin
                        {
                            Left = (UInt32Value)(uint)Twips(tx.PageMargins.Left), Right = (UInt32Value)(uint)Twips(tx.PageMargins.Right),
                            Top = Twips(tx.PageMargins.Top), Bottom = Twips(tx.PageMargins.Bottom)
                        }));
                    word.AddMainDocumentPart().Document = new W.Document(body);
                }
                return ms.ToArray();
            }
        }

        static W.TableCell Cell(TableCell cell)
        {
            var f = cell.CellFormat;
            W.BorderType Border<T>(int twips) where T : W.BorderType, new() =>
                new T { Val = twips > 0 ? W.BorderValues.Single : W.BorderValues.Nil, Size = (UInt32Value)(uint)Math.Max(2, twips * 8 / 20) };
            var props = new W.TableCellProperties(
                new W.TableCellWidth { Width = cell.EffectiveWidth.ToString(), Type = W.TableWidthUnitValues.Dxa },
                new W.GridSpan { Val = cell.Span },
                new W.TableCellBorders(Border<W.TopBorder>(f.TopBorderWidth), Border<W.LeftBorder>(f.LeftBorderWidth),
                    Border<W.BottomBorder>(f.BottomBorderWidth), Border<W.RightBorder>(f.RightBorderWidth)));
            if (!f.BackColor.IsEmpty) props.Append(new W.Shading { Val = W.ShadingPatternValues.Clear, Fill = Hex(f.BackColor).Substring(1) });
            props.Append(new W.TableCellMargin(new W.LeftMargin { Width = f.LeftTextDistance.ToString(), Type = W.TableWidthUnitValues.Dxa },
                new W.RightMargin { Width = f.RightTextDistance.ToString(), Type = W.TableWidthUnitValues.Dxa }));
            props.Append(new W.TableCellVerticalAlignment
            {
                Val = f.VerticalAlignment == VerticalAlignment.Center ? W.TableVerticalAlignmentValues.Center
                    : f.VerticalAlignment == VerticalAlignment.Bottom ? W.TableVerticalAlignmentValues.Bottom : W.TableVerticalAlignmentValues.Top
            });
            return new W.TableCell(props, Paragraph(cell.Content));
        }

        static W.Paragraph Paragraph(Para p)
        {
            var para = new W.Paragraph(new W.ParagraphProperties(new W.Justification
            {
                Val = p.Alignment == HorizontalAlignment.Center ? W.JustificationValues.Center : p.Alignment == HorizontalAlignment.Right ? W.JustificationValues.Right
                    : p.Alignment == HorizontalAlignment.Justify ? W.JustificationValues.Both : W.JustificationValues.Left
            }));
            foreach (var (text, f) in Runs(p))
            {
                var props = new W.RunProperties(new W.RunFonts { Ascii = f.Font, HighAnsi = f.Font });
                if (f.Bold) props.Append(new W.Bold());
                if (f.Italic) props.Append(new W.Italic());
                if (f.Strikeout) props.Append(new W.Strike());
                if (!f.Color.IsEmpty) props.Append(new W.Color { Val = Hex(f.Color).Substring(1) });
                props.Append(new W.FontSize { Val = (f.Size / 10).ToString() });
                if (f.Underline) props.Append(new W.Underline { Val = W.UnderlineValues.Single });
                var run = new W.Run(props);
                var lines = text.Split('\n');
                for (int i = 0; i < lines.Length; i++)
                {
                    if (i > 0) run.Append(new W.Break());
                    run.Append(new W.Text(lines[i]) { Space = SpaceProcessingModeValues.Preserve });
                }
                para.Append(run);
            }
            return para;
        }

        /// <summary>Paragraphs and tables of a DOCX file, as text.</summary>
        public static List<object> FromDocx(TextControl tx, byte[] data)
        {
            var blocks = new List<object>();
            Para Text(string s)
            {
                var p = new Para();
                p.Set(s);
                return p;
            }
            using (var word = WordprocessingDocument.Open(new MemoryStream(data), false))
                foreach (var element in word.MainDocumentPart.Document.Body.Elements())
                {
                    if (element is W.Paragraph paragraph) blocks.Add(Text(paragraph.InnerText));
                    else if (element is W.Table t)
                    {
                        var rows = t.Elements<W.TableRow>().Select(r => r.Elements<W.TableCell>().ToList()).ToList();
                        int columns = Math.Max(1, rows.Max(r => (int?)r.Count) ?? 1);
                        var table = new Table(tx, Math.Max(1, rows.Count), columns, (int)((tx.PageSize.Width - tx.PageMargins.Left - tx.PageMargins.Right) * 14.4 / columns));
                        for (int r = 0; r < rows.Count; r++)
                            for (int c = 0; c < rows[r].Count; c++)
                                table.RowList[r].CellList[c].Content.Set(string.Join("\n", rows[r][c].Elements<W.Paragraph>().Select(x => x.InnerText)));
                        blocks.Add(table);
                    }
                }
            if (blocks.Count == 0 || blocks[blocks.Count - 1] is Table) blocks.Add(new Para());
            return blocks;
        }
        #endregion
    }
}
