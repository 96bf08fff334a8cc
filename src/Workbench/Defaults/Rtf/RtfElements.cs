using System.Collections.Generic;
using System.Text;

namespace EVRALIX.Rtf
{
    public abstract class RtfElement
    {
        internal abstract void Write(StringBuilder sb);

        internal static string Escape(string text)
        {
            var sb = new StringBuilder();
            foreach (char c in text ?? string.Empty)
            {
                if (c == '\\' || c == '{' || c == '}')
                    sb.Append('\\').Append(c);
                else if (c == '\n')
                    sb.Append(@"\line ");
                else if (c > 127)
                    sb.Append(@"\u").Append((int)(short)c).Append('?');
                else
                    sb.Append(c);
            }
            return sb.ToString();
        }
    }

    public class RtfParagraphFormatting
    {
        public RtfParagraphFormatting(int fontSize, RtfTextAlign alignment)
        {
            FontSize = fontSize;
            Alignment = alignment;
        }

        public int FontSize { get; }
        public RtfTextAlign Alignment { get; }
    }

    public class RtfFormattedParagraph : RtfElement
    {
        public RtfFormattedParagraph(RtfParagraphFormatting formatting) { Formatting = formatting; }

        public RtfParagraphFormatting Formatting { get; }
        public List<RtfElement> Elements { get; } = new List<RtfElement>();
        public List<RtfElement> Segments => Elements;
        public RtfFormattedParagraph Paragraph => this;
        public void Add(RtfElement element) => Elements.Add(element);

        internal override void Write(StringBuilder sb)
        {
            sb.Append(@"\pard");
            if (Formatting != null)
                sb.Append(Formatting.Alignment == RtfTextAlign.Center ? @"\qc" : Formatting.Alignment == RtfTextAlign.Justify ? @"\qj" : @"\ql")
                  .Append(@"\fs").Append(Formatting.FontSize);
            sb.Append(' ');
            foreach (RtfElement element in Elements)
                element.Write(sb);
            sb.Append(@"\par").Append('\n');
        }
    }

    /// <summary>
    /// Plain text in the paragraph's font.
    /// </summary>
    public class RtfString : RtfElement
    {
        public RtfString(string text) { Text = text; }
        public string Text { get; }
        internal override void Write(StringBuilder sb) => sb.Append(Escape(Text));
    }

    public class RtfFormattedText : RtfElement
    {
        public RtfFormattedText(string text, RtfCharacterFormatting formatting) : this(text, formatting, -1, 0) { }

        /// <param name="fontIndex">Index into the font table; below zero keeps the current font.</param>
        /// <param name="fontSize">Size in half points; zero keeps the current size.</param>
        public RtfFormattedText(string text, RtfCharacterFormatting formatting, int fontIndex, int fontSize)
        {
            Text = text;
            Formatting = formatting;
            FontIndex = fontIndex;
            FontSize = fontSize;
        }

        public string Text { get; }
        public RtfCharacterFormatting Formatting { get; }
        public int FontIndex { get; }
        public int FontSize { get; }

        internal override void Write(StringBuilder sb)
        {
            sb.Append('{');
            if (FontIndex >= 0)
                sb.Append(@"\f").Append(FontIndex);
            if (FontSize > 0)
                sb.Append(@"\fs").Append(FontSize);
            if (Formatting == RtfCharacterFormatting.Italic)
                sb.Append(@"\i");
            sb.Append(' ').Append(Escape(Text)).Append('}');
        }
    }

    public class RtfTabCharacter : RtfElement
    {
        internal override void Write(StringBuilder sb) => sb.Append(@"\tab ");
    }

    public class RtfHyperlink : RtfElement
    {
        public RtfHyperlink(string target, RtfFormattedText text)
        {
            Target = target;
            Text = text;
        }

        public string Target { get; }
        public RtfFormattedText Text { get; }

        internal override void Write(StringBuilder sb)
        {
            sb.Append(@"{\field{\*\fldinst{HYPERLINK """).Append(Escape(Target)).Append(@"""}}{\fldrslt ");
            Text.Write(sb);
            sb.Append("}}");
        }
    }
}
