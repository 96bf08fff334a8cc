/*
 * Describes a formatted piece of report text: content, font, size, style flags, colour and
 * alignment. BuildListTable inserts it into a TX Text Control document as a text field and formats
 * just that field. Import and Write map each property to a child element of TextObject. Write
 * omits values equal to the constructor defaults, so reading the missing elements back leaves
 * those defaults in place.
 */
using System;
using System.Drawing;
using System.Xml;

using TXTextControl;

using EVRALIX.Xml;

namespace EVRALIX.Reports
{
    internal class TextObject: IDocumentObject, IXmlReader
    {
        public string Text { get; set; }
        public FontStyle TextStyle { get; set; }
        public float PointSize { get; set; }
        public HorizontalAlignment Alignment { get; set; }
        public string FontName { get; set; }
        public Color TextColor { get; set; }

        public TextObject()
        {
            // These defaults match the values Write leaves out, so a fully default object writes
            // no child elements and reads back unchanged.
            Initialize(string.Empty, FontStyle.Regular, 11f, Color.Black, HorizontalAlignment.Left, "Arial");
        }

        public TextObject(string text, FontStyle fontStyle, float pointSize, HorizontalAlignment alignment = HorizontalAlignment.Left, string fontName = "Arial")
        {
            Initialize(text, fontStyle, pointSize, Color.Black, alignment, fontName);
        }

        public TextObject(string text, FontStyle fontStyle, float pointSize, Color textColor, HorizontalAlignment alignment = HorizontalAlignment.Left, string fontName = "Arial")
        {
            Initialize(text, fontStyle, pointSize, textColor, alignment, fontName);
        }

        private void Initialize(string text, FontStyle fontStyle, float pointSize, Color textColor, HorizontalAlignment alignment, string fontName)
        {
            Text = text;
            Alignment = alignment;
            PointSize = pointSize;
            TextColor = textColor;
            FontName = fontName;
            TextStyle = fontStyle;
        }

        public void BuildListTable(TextControl textControl)
        {
            // Null or empty text inserts nothing and leaves the selection untouched.
            if (string.IsNullOrEmpty(Text))
                return;

            TextField textField = new TextField(Text);

            textControl.TextFields.Add(textField);
            // Selects just the new field's span so the formatting below touches only this text.
            textControl.Selection.Start = textField.Start - 1;
            textControl.Selection.Length = textField.Length;
            textControl.Selection.Bold = TextStyle.HasFlag(FontStyle.Bold);
            textControl.Selection.Italic = TextStyle.HasFlag(FontStyle.Italic);
            textControl.Selection.Strikeout = TextStyle.HasFlag(FontStyle.Strikeout);
            // Only single underline or none is set; the other FontStyle flags map to on/off
            // switches.
            textControl.Selection.Underline = TextStyle.HasFlag(FontStyle.Underline) ? FontUnderlineStyle.Single : FontUnderlineStyle.None;
            textControl.Selection.FontName = FontName;
            // PointSize is in points and is converted to twips before it is assigned.
            textControl.Selection.FontSize = GraphicUtil.PointToTwips(PointSize);
            textControl.Selection.ForeColor = TextColor;
            textControl.Selection.ParagraphFormat.Alignment = HorizontalAlignmentExtensions.ToDocumentEditorAlignment(Alignment);
            // Collapses the selection and moves it past the field so later insertions follow it
            // rather than replace it.
            textControl.Selection.Length = 0;
            textControl.Selection.Start = textField.Start + textField.Length;
        }

        #region IXmlReader Interface
        public bool Import(MlReader reader, string name)
        {
            switch (name)
            {
                case "Text":
                    Text = XmlString.EscapeText(reader.ReadString(name));
                    break;
                case "TextStyle":
                    // Enum.Parse reads the same names that Write produces through ToString. For
                    // example, Bold | Italic is written as "Bold, Italic" and parses back to both
                    // flags.
                    TextStyle = (FontStyle)Enum.Parse(typeof(FontStyle), reader.ReadString(name));
                    break;
                case "PointSize":
                    PointSize = reader.ReadFloat(name);
                    break;
                case "Alignment":
                    Alignment = (HorizontalAlignment)Enum.Parse(typeof(HorizontalAlignment), reader.ReadString(name));
                    break;
                case "FontName":
                    FontName = (reader.ReadString(name));
                    break;
                case "TextColor":
                    // The colour travels as a single ARGB integer, the inverse of ToArgb in Write.
                    TextColor = Color.FromArgb(reader.ReadInt(name));
                    break;
                default:
                    return false;
            }
            return true;
        }

        public void Write(XmlWriter writer)
        {
            writer.WriteStartElement("TextObject");
            if(!string.IsNullOrEmpty(Text))
            {
                // Empty or null text writes no Text element, and the constructor's empty string
                // stands in on read.
                writer.WriteElementString("Text", XmlString.EscapeAttributeValue(Text));
            }
            if (TextStyle != FontStyle.Regular)
            {
                writer.WriteElementString("TextStyle", TextStyle.ToString());
            }
            // Each element is written only when it differs from the constructor default, so a
            // missing element on import keeps that default.
            if (PointSize != 11f)
            {
                // Invariant culture keeps the decimal point fixed. For example, 10.5 is always
                // written "10.5", even where the local separator is a comma.
                writer.WriteElementString("PointSize", PointSize.ToString(System.Globalization.CultureInfo.InvariantCulture));
            }
            if (Alignment != HorizontalAlignment.Left)
            {
                writer.WriteElementString("Alignment", Alignment.ToString());
            }
            if (FontName != "Arial")
            {
                writer.WriteElementString("FontName", FontName.ToString());
            }
            // Compared with the factory colour used by the constructors; equal colours write no
            // element.
            if(Color.Black != TextColor)
            {
                writer.WriteElementString("TextColor", TextColor.ToArgb().ToString());
            }
            writer.WriteEndElement();
        }
        #endregion //IXmlReader Interface
    }
}
