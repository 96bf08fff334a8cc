/*
 * Holds the text appearance of a project object (font, size, color, style, alignment, anchor
 * offsets and rotation) and moves it between memory, the binary project format and XML. Write and
 * WriteEmbeddedFormat put the same fields in the same order behind a leading Int16 version, and
 * each returns the sum of the byte counts its writer calls report. The XML side goes through
 * Import, called with one node name at a time, and WriteXml, which puts the fields on one element
 * as attributes. IsDefaultColor links the two paths: binary reads set it true, an imported
 * TextColor sets it false, and WriteXml exports the color only when it is false.
 * TextStyleExtensions and TextStyleClass convert TextStyle values to and from strings and to
 * System.Drawing FontStyle.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Xml;
using EVRALIX.Enums;
using EVRALIX.Draw;
using EVRALIX.Serialization;
using EVRALIX.Xml;


namespace EVRALIX.Project.Types.Appearance
{
    public class ObjectText : IDSISerializer, IXmlReader, IDSIEmbeddedSerializer
    {

        /// <summary>
        /// Version written at the head of the normal binary record; Read uses the stored value to
        /// decide whether TextRotate (version 2 and above) and VAlignment (version 3 and above)
        /// follow.
        /// </summary>
        private static readonly short FILEVER = 3;
        /// <summary>
        /// Version written by WriteEmbeddedFormat; ReadEmbeddedFormat reads and discards it, so the
        /// embedded layout does not depend on this value.
        /// </summary>
        private static readonly short EmbeddedFILEVER = 3;

        public string FontType { get; set; }
        public int FontSize{ get; set; }
        public Color TextColor { get; set; }
        public TextStyle TextStyle { get; set; }
        public Justification Justification { get; set; }
        public VAlignment VAlignment { get; set; }
        public int XAnchor { get; set; }
        public int YAnchor { get; set; }
        /// <summary>
        /// Stays true unless TextColor arrives through XML import; while it holds, WriteXml leaves
        /// out the TextColor attribute.
        /// </summary>
        public bool IsDefaultColor { get; set; }
        public int TextRotate { get; set; }


        public ObjectText()
        {
            ResetDefaults();
        }

        /// <summary>
        /// Restore the default text settings.
        /// </summary>
        public void ResetDefaults()
        {
            this.FontType = "Ariel";
            this.FontSize = 12;
            this.TextColor = ColorsExtensions.Black;
            this.TextStyle = TextStyle.None;
            this.Justification = Justification.Left;
            this.VAlignment = VAlignment.Center;
            this.XAnchor = 0;
            this.YAnchor = 0;
            this.IsDefaultColor = true;
            this.TextRotate = 0;
        }

        public void Read(ProjectReader Reader)
        {
            // This is the normal read
           Int16 ver = Reader.ReadInt16();
            FontType = Reader.ReadString();
            FontSize = Reader.ReadInt32();
            this.TextColor = Reader.ReadColor();
            this.TextStyle = (TextStyle)Reader.ReadInt8();
            this.Justification = (Justification) Reader.ReadInt8();
            this.XAnchor = Reader.ReadInt32();
            this.YAnchor = Reader.ReadInt32();
            // A version 1 record ends after YAnchor, so TextRotate and VAlignment keep whatever
            // they held before the call (the constructor defaults on a new object); for example a
            // version 2 record sets TextRotate but leaves VAlignment untouched.
            if (ver >= 2)
                this.TextRotate = Reader.ReadInt32();

            if (ver >= 3)
                this.VAlignment = (VAlignment) Reader.ReadInt8();

            // The binary format carries no default-color flag, so after every binary load the
            // color counts as default and a later WriteXml omits it.
            this.IsDefaultColor = true;
        }

        //Save
        public Int32 Write(ProjectWriter Writer)
        {
            // Field order must match Read exactly; TextRotate and VAlignment are always written
            // because FILEVER is 3, which makes Read take both optional branches.
            Int32 size = 0;
            size += Writer.WriteInt16(ObjectText.FILEVER);
            size += Writer.WriteString(this.FontType);
            size += Writer.WriteInt32(this.FontSize);
            size += Writer.WriteColor(this.TextColor);
            size += Writer.WriteInt8((byte)this.TextStyle);
            size += Writer.WriteInt8((byte)this.Justification);
            size += Writer.WriteInt32(this.XAnchor);
            size += Writer.WriteInt32(this.YAnchor);
            size += Writer.WriteInt32(this.TextRotate);
            size += Writer.WriteInt8((byte)this.VAlignment);
            return size;
        }

        /// <summary>
        /// Read in the embedded data
        /// </summary>
        public void ReadEmbeddedFormat(ProjectReader Reader)
        {
            // This is the embedded format
            Reader.ReadInt16();
            #region Embedded format

            //font name
            this.FontType = Reader.ReadString();

            //font size
            this.FontSize = Reader.ReadInt32();

            //text color
            this.TextColor = Reader.ReadColor();

            //font attributes
            this.TextStyle = (TextStyle)Reader.ReadInt8();

            // Unlike Read, no version check is made here, so TextRotate and VAlignment are always
            // expected and the record must have the exact layout WriteEmbeddedFormat produces.
            this.Justification = (Justification)Reader.ReadInt8();
            this.XAnchor = Reader.ReadInt32();
            this.YAnchor = Reader.ReadInt32();
            this.TextRotate = Reader.ReadInt32();
            this.VAlignment = (VAlignment)Reader.ReadInt8();
            this.IsDefaultColor = true;
            #endregion
        }
        public Int32 WriteEmbeddedFormat(ProjectWriter Writer)
        {
            // Same field sequence as Write; only the version constant differs, and both constants
            // are 3.
            Int32 size = 0;
            size += Writer.WriteInt16(ObjectText.EmbeddedFILEVER);
            size += Writer.WriteString(this.FontType);
            size += Writer.WriteInt32(this.FontSize);
            size += Writer.WriteColor(this.TextColor);
            size += Writer.WriteInt8((byte)this.TextStyle);
            size += Writer.WriteInt8((byte)this.Justification);
            size += Writer.WriteInt32(this.XAnchor);
            size += Writer.WriteInt32(this.YAnchor);
            size += Writer.WriteInt32(this.TextRotate);
            size += Writer.WriteInt8((byte)this.VAlignment);

            return size;
        }

        #region IXMLReader Members

        /// <summary>
        /// Import from XML
        /// </summary>
        /// <param name="reader"></param>
        /// <param name="NodeName"></param>
        /// <returns></returns>
        bool IXmlReader.Import(MlReader reader, string NodeName)
        {
            // Returns false for any node name not listed and true once a listed name is handled,
            // even if its value failed to parse.
            switch (NodeName)
            {
                case "FontType":
                    this.FontType = reader.ReadString(NodeName);
                    break;
                case "FontSize":
                    this.FontSize = reader.ReadShort(NodeName);
                    break;
                case "TextColor":
                    var colorText = reader.ReadString(NodeName);
                    // A null color text falls back to black; either way the color now counts as
                    // explicitly set, so WriteXml will export it.
                    this.TextColor = colorText == null ? ColorsExtensions.Black : ColorsExtensions.ParseColor(colorText);
                    this.IsDefaultColor = false;
                    break;
                case "TextStyle":
                    this.TextStyle = TextStyleExtensions.ParseTextStyle(reader.ReadString(NodeName));
                    break;
                case "Justification":
                    Justification justification;
                    // When the text does not parse, the current Justification is kept rather than
                    // reset; VAlignment below behaves the same way.
                    if (JustificationClass.TryParse(reader.ReadString(NodeName), out justification))
                        this.Justification = justification;
                    break;
                case "VAlignment":
                    VAlignment vAlignment;
                    if (VAlignmentClass.TryParse(reader.ReadString(NodeName), out vAlignment))
                        this.VAlignment = vAlignment;
                    break;
                case "XAnchor":
                    this.XAnchor = reader.ReadShort(NodeName);
                    break;
                case "YAnchor":
                    this.YAnchor = reader.ReadShort(NodeName);
                    break;
                case "TextRotate":
                    this.TextRotate = reader.ReadShort(NodeName);
                    break;
                default:
                    return false;
            }
            return true;
        }
        #endregion

        #region IXmlWriter Members
        /// <summary>
        /// Export to Xml.
        /// </summary>
        /// <param name="writer"></param>
        /// <param name="nodeName"></param>
        public virtual void WriteXml(System.Xml.XmlWriter writer, string nodeName)
        {
            writer.WriteStartElement(nodeName);
            writer.WriteAttributeString("FontType", this.FontType);
            writer.WriteAttributeString("FontSize", this.FontSize.ToString());
            // Only a color that came from Import is written; colors from defaults or binary loads
            // are left out of the element.
            if (this.IsDefaultColor == false)
                writer.WriteAttributeString("TextColor", ColorsExtensions.GetColorName(this.TextColor));
            writer.WriteAttributeString("TextStyle", this.TextStyle.GetStringValue());
            writer.WriteAttributeString("Justification", JustificationExtensions.GetStringValue(this.Justification));
            writer.WriteAttributeString("VAlignment", VAlignmentExtensions.GetStringValue(this.VAlignment));
            writer.WriteAttributeString("XAnchor", this.XAnchor.ToString());
            writer.WriteAttributeString("YAnchor", this.YAnchor.ToString());
            writer.WriteAttributeString("TextRotate", this.TextRotate.ToString());
            writer.WriteEndElement();
        }
        #endregion
    }

    internal static class TextStyleExtensions
    {
        public static string GetStringValue(this TextStyle v)
        {
            // Finds the enum field whose name matches ToString and returns the text of its first
            // StringValueAttribute, or an empty string when the field has none.
            var attributes =
                (StringValueAttribute[])
                    v.GetType()
                        .GetField(v.ToString())
                        .GetCustomAttributes(typeof(StringValueAttribute), true);
            if (attributes.Length == 0)
                return "";
            return attributes[0].StringValue;
        }

        public static TextStyle ParseTextStyle(this string s)
        {
            var v = TextStyle.None;
            // Matching is by case-sensitive substring and covers only Bold and Italic; for example
            // "BoldItalic" yields Bold|Italic, while Underline is never produced. A null string
            // throws from Contains.
            if (s.Contains("Bold"))
                v |= TextStyle.Bold;

            if (s.Contains("Italic"))
                v |= TextStyle.Italic;
            return v;
        }

        /// <summary>
        /// Convenience method to see if a TextStyle has a particular value.
        /// </summary>
        /// <param name="v"></param>
        /// <param name="val"></param>
        /// <returns></returns>
        public static bool HasStyle(this TextStyle v, TextStyle val)
        {
            // True only when every bit of val is also set in v; for example Bold|Italic has Bold,
            // but Bold does not have Bold|Italic.
            return (v & val) == val;
        }

        /// <summary>
        /// Convert a TextStyle to FontStyle
        /// </summary>
        /// <param name="v"></param>
        /// <returns></returns>
        public static FontStyle ToFontStyle(this TextStyle v)
        {
            // Starts from Regular and maps Bold, Italic and Underline onto the matching FontStyle
            // bits; any other TextStyle bits are dropped.
            var fs = FontStyle.Regular;

            if (v.HasStyle(TextStyle.Bold))
                fs |= FontStyle.Bold;

            if (v.HasStyle(TextStyle.Italic))
                fs |= FontStyle.Italic;

            if (v.HasStyle(TextStyle.Underline))
                fs |= FontStyle.Underline;

            return fs;
        }

    }

    /// <summary>
    /// Class that manages the TextStyle enum
    /// </summary>
    internal class TextStyleClass
    {
        /// <summary>
        /// Try a string and see if it is TextStyle
        /// </summary>
        /// <param name="v"></param>
        /// <param name="s"></param>
        /// <returns></returns>
        public static bool TryParseTextStyle(string s, out TextStyle v)
        {
            // Needs an exact match with a member's StringValue. On failure v is None and the
            // result is false.
            foreach (var style in typeof(TextStyle).GetEnumValues().Cast<TextStyle>())
            {
                // Members are tried in GetEnumValues order, so if two share a StringValue the
                // first one is returned, and a member without the attribute matches only an empty
                // string.
                if (style.GetStringValue() != s) continue;

                v = style;
                return true;
            }
            v = TextStyle.None;

            return false;
        }
    }
}
