/*
 * Holds a label placed on a symbol (text, font, size, style, justification and position), reads
 * and writes it in two binary layouts, and imports it from named XML nodes. SetBounds converts a
 * symbol's placement into screen space using the view offset and zoom, and stores the origin and
 * scale in static fields. Every instance therefore shares the result of the most recent SetBounds
 * call. ToScreenX and ToScreenY read that shared state, so SetBounds must run before them. Each
 * Read/Write pair must keep the same field order.
 */
using System;
using System.Drawing;
using System.Text;
using EVRALIX.Project.Layout;
using EVRALIX.Project.Types;
using EVRALIX.Project.Types.Appearance;
using EVRALIX.Serialization;
using EVRALIX.Xml;
using EVRALIX.DataConverters;
namespace EVRALIX.Project.Design.symbols
{
    public class SymbolLabel : IDSISerializer, IXmlReader, IDSIEmbeddedSerializer
    {
        /// <summary>
        /// Write emits FILEVER as its leading version value, and WriteEmbeddedFormat emits
        /// EmbeddedFILEVER the same way.
        /// </summary>
        static readonly short FILEVER = (short)ResourceArrays.GetInt32Element(5);
        static readonly short EmbeddedFILEVER = (short)ResourceArrays.GetInt32Element(5);
        /// <summary>
        /// These fields are static, so a SetBounds call on any label replaces the mapping that
        /// every other label uses.
        /// </summary>
        protected static int OriginX, OriginY, ExtentX, ExtentY;

        public void SetBounds(int minX, int minY, int maxX, int maxY, ImageViewLayout imageViewLayout)
        {
            // Example: minX 100, Offset.X 20 and Zoom 2 give OriginX (100-20)*2 = 160, with the
            // fraction dropped by the int cast.
            OriginX = (int)((minX - imageViewLayout.Offset.X) * imageViewLayout.Zoom);
            OriginY = (int)((minY - imageViewLayout.Offset.Y) * imageViewLayout.Zoom);
            ExtentX = (int)((maxX - imageViewLayout.Offset.X) * imageViewLayout.Zoom);
            ExtentY = (int)((maxY - imageViewLayout.Offset.Y) * imageViewLayout.Zoom);
            // The zoomed symbol size is divided by 42, so label coordinates from 0 to 42 span the
            // whole symbol. Example: a width of 84 at zoom 1 gives scalex 2.
            scalex = ((maxX - minX) * imageViewLayout.Zoom) / 42.0;
            scaley = ((maxY - minY) * imageViewLayout.Zoom) / 42.0;

        }
        public void SetBounds(ObjectAppearance objapp, ImageViewLayout imageViewLayout)
        {
            // The maximum corner is the placement plus the symbol's width and height.
            SetBounds(objapp.Placement.X, objapp.Placement.Y, (objapp.Placement.X + objapp.Symbol.Width), (objapp.Placement.Y + objapp.Symbol.Height), imageViewLayout);
        }
        protected static double scalex, scaley;
        public int ToScreenX(int x)
        {
            // Example: with OriginX 160 and scalex 2, x = 21 maps to 160 + 42 = 202, with
            // fractions truncated.
            return OriginX + (int)(scalex * x);
        }
        public int ToScreenY(int y)
        {
            return OriginY + (int)(scaley * y);
        }
        public string LabelText { get; set; }
        public string FontType { get; set; }
        public int TextSize { get; set; }
        public TextStyle TextStyle { get; set; }
        public Justification Justification { get; set; }
        public int X { get; set; }
        public int Y { get; set; }
        public SymbolLabel()
        {
            ResetDefaults();
        }
        public void ResetDefaults()
        {
            LabelText = "";
            FontType = StringResolver.GetString(120250);
            Justification = default(Justification);
            TextSize = ResourceArrays.GetInt32Element(80);
            X = 0;
            Y = 0;
            TextStyle = default(TextStyle);
        }
        /// <summary>
        /// After the leading check, fields are read in exactly the order Write emits them.
        /// Reordering either method breaks files already written.
        /// </summary>
        public void Read(ProjectReader reader)
        {
            reader.CheckByte();
            TextStyle = (TextStyle)reader.ReadByte();
            FontType = reader.String();
            Justification = (Justification)reader.ReadByte();
            X = reader.Integer();
            TextSize = reader.Integer();
            LabelText = reader.String();
            Y = reader.Integer();
        }
        /// <summary>
        /// The result is 1 plus whatever the two string WriteCheck calls return. The non-string
        /// writes add nothing to it.
        /// </summary>
        public int Write(ProjectWriter writer)
        {
            int i = 0;
            writer.WriteByteSized(FILEVER);
            writer.WriteCheck((byte)TextStyle);
            i += writer.WriteCheck(FontType);
            writer.WriteCheck((byte)Justification);
            writer.WriteCheck(X);
            writer.WriteCheck(TextSize);
            i += writer.WriteCheck(LabelText);
            writer.WriteCheck(Y);
            return 1 + i;
        }
        /// <summary>
        /// The embedded layout orders the fields differently from Read and must stay in step with
        /// WriteEmbeddedFormat.
        /// </summary>
        public void ReadEmbeddedFormat(ProjectReader reader)
        {
            reader.CheckByte();
            Justification = (Justification)reader.Integer();
            TextStyle = (TextStyle)reader.Integer();
            FontType = reader.String();
            TextSize = reader.Integer();
            LabelText = reader.String();
            X = reader.Integer();
            Y = reader.Integer();
        }
        public int WriteEmbeddedFormat(ProjectWriter writer)
        {
            int i = 0;
            writer.WriteByteSized(EmbeddedFILEVER);
            writer.WriteCheck((byte)Justification);
            writer.WriteCheck((byte)TextStyle);
            i += writer.WriteCheck(FontType);
            writer.WriteCheck(TextSize);
            i += writer.WriteCheck(LabelText);
            writer.WriteCheck(X);
            writer.WriteCheck(Y);
            return 1 + i;
        }
        public void Draw(System.Drawing.Graphics graphics, ObjectAppearance objectAppearance)
        {
        }

        /// <summary>
        /// Node names are compared case-sensitively. Text for style or justification that does not
        /// parse leaves the current value unchanged.
        /// </summary>
        bool IXmlReader.Import(MlReader reader, string NodeName)
        {
            if (NodeName == "label")
                LabelText = reader.XmlElementText(NodeName);
            else if (NodeName == "font")
                FontType = reader.XmlElementText(NodeName);
            else if (NodeName == "fontsize")
                TextSize = reader.XmlElementTextInt(NodeName);
            else if (NodeName == "style")
            {
                TextStyle TextStyle;
                if (TextStyleClass.TryParseTextStyle(reader.XmlElementText(NodeName), out TextStyle))
                    this.TextStyle = TextStyle;
            }
            else if (NodeName == "justification")
            {
                Justification Justification;
                if (JustificationClass.TryParse(reader.XmlElementText(NodeName), out Justification))
                    this.Justification = Justification;
            }
            else if (NodeName == "x")
                X = reader.XmlElementTextInt(NodeName);
            else if (NodeName == "y")
                Y = reader.XmlElementTextInt(NodeName);
            else
                return true;
            // False means the node was one of the recognised label fields. Any other name returns
            // true above without changing the label.
            return false;
        }
    }
}
