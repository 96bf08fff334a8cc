using System.Drawing;

namespace EVRALIX.Project.TRD.Script
{
    /// <summary>
    /// Contains details about a font
    /// </summary>
    class FontDescriptor
    {
        /// <summary>
        /// Gets or sets the name of the font
        /// </summary>
        public string Name { get; set; }
        /// <summary>
        /// Gets or sets the size of the font
        /// </summary>
        public float Size { get; set; }
        /// <summary>
        /// Gets or sets the style of the font
        /// </summary>
        public FontStyle Style { get; set; }
        /// <summary>
        /// Gets or sets the strike through value
        /// </summary>
        public FontStrikethrough StrikeThrough { get; set; }
        /// <summary>
        /// Gets or sets the script position
        /// </summary>
        public FontScriptPosition ScriptPosition { get; set; }
        /// <summary>
        /// Gets or sets the style of the caps (all capital in all case)
        /// </summary>
        public FontCaps Caps { get; set; }
        /// <summary>
        /// Gets or sets if the font is hidden
        /// </summary>
        public bool Hidden { get; set; }
        /// <summary>
        /// Gets or sets the underline format
        /// </summary>
        public CodeKind Underline { get; set; }
        /// <summary>
        /// Gets or sets the underline colour
        /// </summary>
        public ColorValue UnderlineColor { get; set; }
        /// <summary>
        /// Instantiates a new instance of the FontDescriptor class
        /// </summary>
        /// <param name="name">The name of the font</param>
        /// <param name="size">The size of the font</param>
        public FontDescriptor(string name, float size)
        {
            // Only the name and size are given by the caller. Everything else starts as plain
            // text: regular style, no strikethrough, no underline, normal caps and script
            // position.
            Name = name;
            Size = size;
            Style = FontStyle.Regular;
            Caps = FontCaps.BCAPS_NORMAL;
            ScriptPosition = FontScriptPosition.FSP_NORMAL;
            StrikeThrough = FontStrikethrough.FS_NONE;
            Hidden = false;
            Underline = CodeKind.u_none;
            // The underline colour is red by default, but it only shows when Underline is changed
            // from u_none.
            UnderlineColor = ColorValue.BC_RED;
        }
        /// <summary>
        /// Called to apply this font descriptor to the document
        /// </summary>
        /// <param name="doc">The document to apply it to</param>
        public void ApplyTo(ITextContent doc)
        {
            // Each property is compared before it is assigned, so the document's font is only
            // written where it differs from this descriptor.
            FontData font = doc.Parent;
            if (font.FaceName != Name)
                font.FaceName = Name;
            // The size is written through doc.Parent, which is the same FontData object read into
            // font above.
            if (font.Size != Size)
                doc.Parent.Size = Size;
            // Style is a flags value, so italic and bold are each tested separately. For example,
            // Bold | Italic gives true for both. Underline and Strikeout bits in Style are ignored
            // here, because underlining comes from Underline.
            bool italic = ((System.Drawing.FontStyle.Italic & Style) == System.Drawing.FontStyle.Italic);
            if (font.Italic != italic)
                font.Italic = italic;
            bool Bold = ((System.Drawing.FontStyle.Bold & Style) == System.Drawing.FontStyle.Bold);
            if (font.Bold != Bold)
                font.Bold = Bold;
            // StrikeThrough, ScriptPosition, Caps and Hidden are stored in this descriptor but are
            // never applied by this method.
            if (font.Underline != Underline)
                font.Underline = Underline;
            if (font.UnderlineColor != UnderlineColor)
                font.UnderlineColor = UnderlineColor; 
        }
    }
}
