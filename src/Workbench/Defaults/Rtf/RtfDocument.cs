using System.Collections.Generic;
using System.Text;

namespace EVRALIX.Rtf
{
    public enum RtfCodePage { WIN_1252 = 1252, Windows = WIN_1252 }

    public enum RtfCharacterFormatting { None = 0, Regular = None, Italic = 1 }

    public enum RtfTextAlign { Left, Center, Justify }

    public class RtfFont
    {
        public RtfFont(string name) { Name = name; }
        public string Name { get; }
    }

    /// <summary>
    /// Options of the RTF text written by <see cref="RtfDocument.Write"/>.
    /// </summary>
    public class RtfStyleInfo
    {
        /// <summary>
        /// Font size, in half points, of text that names none.
        /// </summary>
        public int DefaultFontSize { get; set; } = 24;
        public static RtfStyleInfo Create() => new RtfStyleInfo();
    }

    /// <summary>
    /// A document of paragraphs, written out as RTF text.
    /// </summary>
    public class RtfDocument
    {
        public RtfDocument(RtfCodePage codePage) { CodePage = codePage; }

        public RtfCodePage CodePage { get; }
        public List<RtfFont> FontTable { get; } = new List<RtfFont>();
        public List<RtfElement> Contents { get; } = new List<RtfElement>();
        public List<RtfElement> Blocks => Contents;
        public List<RtfElement> Formats => Contents;
        public RtfDocument Text => this;

        /// <summary>
        /// Adds a paragraph holding the text alone.
        /// </summary>
        public void WriteLine(RtfString text)
        {
            var paragraph = new RtfFormattedParagraph(null);
            paragraph.Add(text);
            Contents.Add(paragraph);
        }

        public string Flush() => Write(RtfStyleInfo.Create());

        public string Write(RtfStyleInfo style)
        {
            var sb = new StringBuilder();
            sb.Append(@"{\rtf1\ansi\ansicpg").Append((int)CodePage).Append(@"\deff0{\fonttbl");
            for (int i = 0; i < FontTable.Count; i++)
                sb.Append(@"{\f").Append(i).Append(' ').Append(RtfElement.Escape(FontTable[i].Name)).Append(";}");
            sb.Append(@"}\fs").Append(style.DefaultFontSize).Append('\n');
            foreach (RtfElement element in Contents)
                element.Write(sb);
            return sb.Append('}').ToString();
        }
    }
}
