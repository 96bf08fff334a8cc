/*
 * Represents how a design object appears on a layout: its symbol, placement, caption text format,
 * colours and flags. The drawing methods turn stored design coordinates into screen pixels using
 * the same steps: subtract the view offset plus scroll position, multiply by zoom, then add the
 * layout margin. Draw renders the symbol and then the caption. DrawHandles, DrawConnector and
 * ApplyView draw selection decorations or a pivot label at the same on-screen corners. Binary and
 * XML persistence store only the symbol, placement, text format and two flags. Every other
 * property is reset on read, and ForegroundColor is re-derived from the symbol's colour.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.Xml;

using EVRALIX.Draw;
using EVRALIX.Project.Design;
using EVRALIX.Project.Types.Appearance;
using EVRALIX.Project.Design.symbols;
using EVRALIX.Project.Layout;
using EVRALIX.Serialization;
using EVRALIX.Xml;


namespace EVRALIX.Project.Types
{
    /// <summary>
    /// Summary description for ObjectAppearance.
    /// </summary>
    [Serializable()]
    public class ObjectAppearance : AbstractAppearance, IDSISerializer, IXmlReader,                                    
                                    IXmlReaderPreProcess, IXmlReaderPostProcessing, IDSIEmbeddedSerializer
    {
        /// <summary>
        /// Written as the leading version short by Write; Read reads that short back and discards
        /// it.
        /// </summary>
        private static readonly short FILEVER = 5;
        private static readonly short EmbeddedFILEVER = 5;

        public override AppearanceType AppearanceKind
        {
            get { return AppearanceType.OBJECT;}
        }

        /// <summary>
        /// Multiplier applied with zoom to ObjectText.FontSize to get the pixel font size in
        /// DrawText. For example, size 10 at zoom 0.5 gives 10 × 0.5 × 1.13 = 5.65 px.
        /// </summary>
        private double fontAdjustment = 1.1300;

		/*************************************************************/
		// Constructor and methods as required by XmlReader interface
		/*************************************************************/
        public ObjectAppearance()
        {
            // Starts every new instance from the same default state that Reset restores.
            Reset();

        }

		/// <summary>
		/// Returns all properties to their defaults: no symbol, placement or text, in scope, not in
		/// background, black foreground, view 0, no parent and Normal status. Draw does nothing
		/// until Symbol and Placement are set again.
		/// </summary>
		public void Reset()
		{
			Symbol = null;
            InScope = true;
            InBackground = false;
            Placement = null;
            TextFormat = null;
            BackgroundColor = DefaultColors.ControlBackground;
            ForegroundColor = Color.Black;
            CurrentView = 0;
            ParentObject = null;
            this.ObjectStatus = ObjectStatus.Normal;
		}

        /// <summary>
        /// Field-by-field constructor used by Clone, which bypasses Reset.
        /// </summary>
        private ObjectAppearance(Color background, int view, Color foreground,
                                bool inBackground, bool inScope, ObjectStatus status, 
                                DesignObject parent,
                                ObjectPlacement placement, ObjectSymbol symbol,
                                ObjectText textFormat)
        {
            this.BackgroundColor = background;
            this.CurrentView = view;
            this.ForegroundColor = foreground;
            this.InBackground = inBackground;
            this.InScope = inScope;
            this.ObjectStatus = status;
            this.ParentObject = parent;
            this.Placement = placement;
            this.Symbol = symbol;
            this.TextFormat = textFormat;
        }

        /// <summary>
        /// Gets/sets the symbol for the appearance.
        /// </summary>
        public ObjectSymbol Symbol { get; set; } = null;

        /// <summary>
        /// Gets/sets the placement for the appearance.
        /// </summary>
        public ObjectPlacement Placement { get; set; }

        /// <summary>
        /// Gets/sets the TextFormat object.
        /// </summary>
        public ObjectText TextFormat {get; set;}

        /// <summary>
        /// Gets/sets whether the appearance is in the background.
        /// </summary>
        public bool InBackground { get; set; }

        /// <summary>
        /// Gets/sets the foreground color of the appearance.
        /// </summary>
        public Color ForegroundColor { get; set; }

        /// <summary>
        /// Gets/sets the background color of the appearance.
        /// </summary>
        public Color BackgroundColor { get; set; }

        /// <summary>
        /// Gets/sets the parent DesignObject of this appearance.
        /// </summary>
        public DesignObject ParentObject {get; set;}

        /// <summary>
        /// Gets/sets the ObjectStatus of the appearance.
        /// </summary>
        public ObjectStatus ObjectStatus { get; set; }

        /// <summary>
        /// Returns the in-scope flag of the appearance.
        /// </summary>
        public bool InScope { get; set; }

        /// <summary>
        /// Gets/sets the current view of the appearance.
        /// </summary>
        public int CurrentView { get; set; }

        //METHODS
        /// <summary>
        /// Returns the rectangle of the symbol taking into account
        /// the ViewLayout variables.
        /// </summary>
        /// <returns></returns>
        public Rectangle GetBounds(int xOffset, int yOffset, int H, int V, double zoom)
		{
            // Maps the placement into view pixels and scales the symbol size by zoom. For example,
            // Placement.X 50, H 10, zoom 2 and xOffset 5 give a left edge of (50 − 10) × 2 + 5 =
            // 85. Placement and Symbol must both be non-null.
            return new Rectangle((int)((Placement.X - H) * zoom) + xOffset, 
                                 (int)((Placement.Y - V) * zoom) + yOffset, 
                                 (int)(Symbol.Width * zoom), 
                                 (int)(Symbol.Height * zoom));
		}

        /// <summary>
        /// Applies the AppearanceShape symbol to the drawing canvas of the layout
        /// specified by parameter "parent".
        /// </summary>
        /// <param name="parent"></param>
        public void Draw(DesignViewLayout parent)
        {
            // Local copies are passed to DrawText after the symbol has drawn.
            ObjectPlacement placement = Placement;
            ObjectSymbol symbol = Symbol;

            // Without a placement or symbol there is nothing to position, so neither the symbol
            // nor the caption is drawn.
            if (placement == null || this.Symbol == null)
                return;

            // A failure inside the symbol's own drawing is reported and swallowed, so the caption
            // below is still drawn.
            try
            {
                this.Symbol.Symbol.Draw(this, parent);
            }
            catch (Exception ex)
            {
                EVRALIXExceptionHandler.ReportError(ex);
            }

            // The caption is drawn only when a text format exists. It uses the placement as its
            // origin and the symbol size for anchor offsets.
            if (this.TextFormat != null)
                DrawText(parent, placement.X, placement.Y, symbol.Width, symbol.Height);
        }
        
        private void DrawText(DesignViewLayout parent, int CenterX, int CenterY, 
                                                        int Width, int Height)
        {
            Graphics g = parent.Graphics;
            
            double zoom = parent.Zoom;
            Color foreground = ForegroundColor;
            ObjectText textFormat = TextFormat;
            // Pixel font size. When it is 1 or less the caption is skipped entirely; for example,
            // size 8 at zoom 0.1 gives 0.904.
            double x = textFormat.FontSize * zoom * fontAdjustment;

            if (x > 1)
            {
                Color foreColor;

                // In design view an explicit text colour wins. Otherwise the text contrasts with
                // the foreground's weighted brightness (0.30 R + 0.59 G + 0.11 B). Navy (0,0,128)
                // scores about 14, so it gets white text if the symbol is colourable, while white
                // (255,255,255) scores 255 and gets black.
                if (parent.ViewMode == DesignViewMode.DesignView && !textFormat.IsDefaultColor)
                    foreColor = textFormat.TextColor;
                else if ((((0.30F * foreground.R) +
                         (0.59F * foreground.G) +
                         (0.11F * foreground.B)) < 95) && Symbol.Symbol.IsColorable)
                {
                    foreColor = Color.White;
                }
                else
                    foreColor = Color.Black;

                FontStyle fStyle = textFormat.TextStyle.ToFontStyle();
                Font tFont = new Font(textFormat.FontType, (float)x, fStyle, GraphicsUnit.Pixel);

                // The multi-line name is preferred when it is non-empty; ParentObject must
                // therefore be set before drawing text.
                string name = ParentObject.MultiLine_Name.Length > 0 ? ParentObject.MultiLine_Name : ParentObject.Name;

                // Splits on line feeds and then strips carriage returns, so names saved with CRLF
                // endings render without stray characters.
                string[] theLines = name.Split(new char[] { '\n' });

                int i = theLines.Length;
                while (--i >= 0)
                {
                    theLines[i] = theLines[i].Replace("\r", "");
                }

                int theta = textFormat.TextRotate;
                // Positive angles become 360 − θ; for example, 90 becomes 270. GDI+ rotates
                // clockwise, so the caption turns counter-clockwise by θ. Zero and negative values
                // pass through unchanged.
                int rad = (theta > 0 ? 360 - theta : theta);

                SizeF LineSize;

                float deltaX;
                float fScale;

                // The first line's measured height serves as the spacing for every line.
                LineSize = g.MeasureString(theLines[0], tFont);
                double lineHeight = LineSize.Height;

                double startingX, startingY;
                Justification Justification = textFormat.Justification;
                VAlignment VJustification = textFormat.VAlignment;

                Padding margin = parent.ActualMargin;

                int horzMargin = margin.Left;
                int vertMargin = margin.Top;

                // H and V are the design coordinates shown at the view's top-left corner.
                int H = parent.ViewOffset.X + parent.ScrollPosition.X;
                int V = parent.ViewOffset.Y + parent.ScrollPosition.Y;

                // The anchors shift the origin in fifths of the symbol size. For example, XAnchor
                // 5 with width 40 moves it 40 units right, before the result is scaled by zoom and
                // offset by the margin.
                startingX = (CenterX - H + textFormat.XAnchor * Width / 5) * zoom + horzMargin;
                startingY = (CenterY - V + textFormat.YAnchor * Height / 5) * zoom + vertMargin;

                // Saving the state lets the translate and rotate below be undone by Restore, so
                // later drawing on the same Graphics is unaffected.
                GraphicsState grafState = g.Save();

                g.TranslateTransform((float)startingX, (float)startingY);
                g.RotateTransform(rad);

                int ascent = tFont.FontFamily.GetCellAscent(tFont.Style);
                // The starting vertical offset is a quarter of the font's ascent in pixels,
                // computed from the cell ascent over the em height.
                fScale = tFont.Size * ascent / tFont.FontFamily.GetEmHeight(tFont.Style) / 4F;

                // Middle raises the block by half its total height and Bottom by the full height,
                // so the block centres on or ends at the anchor. Top keeps the start offset as it
                // is.
                switch (VJustification)
                {
                    case VAlignment.Top:
                        break;
                    case VAlignment.Middle:
                        fScale -= (float)(theLines.Length * lineHeight / 2);
                        break;
                    case VAlignment.Bottom:
                        fScale -= (float)(theLines.Length * lineHeight);
                        break;
                }
                
                g.TextRenderingHint = System.Drawing.Text.TextRenderingHint.ClearTypeGridFit;
                for (i = 0; i < theLines.Length; ++i)
                {

                    SizeF size = g.MeasureString(theLines[i], tFont);

                    // Each line is measured on its own, so the right or centre alignment applies
                    // per line relative to the rotated origin.
                    if (Justification == Justification.Right)
                        deltaX = -size.Width;
                    else if (Justification == Justification.Center)
                        deltaX = -size.Width / 2;
                    else
                        deltaX = 0;

                    // A new brush is made per line and disposed in the finally block even if
                    // DrawString throws.
                    Brush textBrush = new SolidBrush(foreColor);

                    try
                    {
                        g.DrawString(theLines[i], tFont, textBrush, deltaX, fScale);
                    }
                    finally
                    {
                        if (textBrush != null)
                        {
                            textBrush.Dispose();
                        }
                    }

                    // Each following line is placed one first-line height lower in the rotated
                    // space.
                    fScale += (float)lineHeight;
                }
                g.Restore(grafState);

                // The font is created per call and released here, but only on the path where text
                // was drawn.
                tFont.Dispose();
                tFont = null;
            }
        }

        /// <summary>
        /// Draws the selection handles at the corners of the appearance.
        /// </summary>
        /// <param name="parent"></param>
        public void DrawHandles(DesignViewLayout parent)
        {
            int xOffsetMargin, yOffsetMargin;
            int x1, y1;
            int cenX, cenY;
            int x2, y2;
            double zoom;
            Color cBrush;

            Graphics g = parent.Graphics;

            // Integer division gives 6, so each handle spans about 12 pixels centred on a corner.
            int diameter = 13 / 2;

            Point offset = parent.ViewOffset;

            int H = offset.X + parent.ScrollPosition.X;
            int V = offset.Y + parent.ScrollPosition.Y;

            Padding margin = parent.ActualMargin;

            xOffsetMargin = margin.Left;
            yOffsetMargin = margin.Top;

            zoom = parent.Zoom;

            x1 = Placement.X;
            y1 = Placement.Y;

            // These give the top-left and bottom-right corners in pixels, using the same mapping
            // as GetBounds, with the margin in place of the caller's offsets.
            cenX = (int)((x1 - H) * zoom) + xOffsetMargin;
            cenY = (int)((y1 - V) * zoom) + yOffsetMargin;
            x2 = (int)((x1 + Symbol.Width - H) * zoom) + xOffsetMargin;
            y2 = (int)((y1 + Symbol.Height - V) * zoom) + yOffsetMargin;

            // Handles are dark blue for assemblies and black otherwise.
            if (!ParentObject.IsAssembly)
                cBrush = Colors.Black.ToColor();
            else
                cBrush = Colors.DarkBlue.ToColor();

            using (Brush brnBlack = new SolidBrush(cBrush))
            {
                // The four handles share the fill brush, and each gets a solid black outline.
                Rectangle topLeftEllipse = RectangleExtensions.ToRectangle(cenX - diameter, cenY - diameter, cenX + diameter, cenY + diameter);
                g.FillEllipse(brnBlack, topLeftEllipse);
                g.DrawEllipse(Pens.Black, topLeftEllipse);

                Rectangle botLeftEllipse = RectangleExtensions.ToRectangle(cenX - diameter, y2 - diameter, cenX + diameter, y2 + diameter);
                g.FillEllipse(brnBlack, botLeftEllipse);
                g.DrawEllipse(Pens.Black, botLeftEllipse);

                Rectangle topRightEllipse = RectangleExtensions.ToRectangle(x2 - diameter, cenY - diameter, x2 + diameter, cenY + diameter);
                g.FillEllipse(brnBlack, topRightEllipse);
                g.DrawEllipse(Pens.Black, topRightEllipse);

                Rectangle botRightEllipse = RectangleExtensions.ToRectangle(x2 - diameter, y2 - diameter, x2 + diameter, y2 + diameter);
                g.FillEllipse(brnBlack, botRightEllipse);
                g.DrawEllipse(Pens.Black, botRightEllipse);
            }

            // Functional objects then draw their own extra decorations on top of the handles.
            if (ParentObject is FunctionalObject)
            {
                ((FunctionalObject)ParentObject).Draw(g, parent);
            }
        }

        /// <summary>
        /// Draws a dashed bounding line around an appearance and, unless the
        /// selection equals the selectable item, its corner handles.
        /// </summary>
        /// <param name="parent"></param>
        public void DrawConnector(DesignViewLayout parent)
        {
            int xOffsetMargin, yOffsetMargin;
            int x1, y1;
            int cenX, cenY;
            int x2, y2;
            double zoom;
            Color cBrush;

            Graphics g = parent.Graphics;

            int diameter = 13 / 2;

            Point offset = parent.ViewOffset;

            int H = offset.X + parent.ScrollPosition.X;
            int V = offset.Y + parent.ScrollPosition.Y;

            Padding margin = parent.ActualMargin;

            xOffsetMargin = margin.Left;
            yOffsetMargin = margin.Top;

            zoom = parent.Zoom;

            x1 = Placement.X;
            y1 = Placement.Y;

            cenX = (int)((x1 - H) * zoom) + xOffsetMargin;
            cenY = (int)((y1 - V) * zoom) + yOffsetMargin;
            x2 = (int)((x1 + Symbol.Width - H) * zoom) + xOffsetMargin;
            y2 = (int)((y1 + Symbol.Height - V) * zoom) + yOffsetMargin;

            // The dashed frame starts 1 pixel up and left of the corner and is 3 pixels larger
            // than the symbol span, so it surrounds the symbol rather than covering its edge.
            int boundX = cenX - 1;
            int boundY = cenY - 1;
            int boundWidth = x2 - cenX + 3;
            int boundHeight = y2 - cenY + 3;

            // Computes the appearance's shape bounds for this layout before the frame is drawn;
            // the result is not used in this method.
            ShapeVector.ComputeAppearanceBoundsFromLayout(this, parent);

            using (Pen penDashedGray = new Pen(Colors.Gray.ToColor(), 2F))
            {
                // Dashes 4 units on, 2 units off (scaled by the 2-pixel pen width), with flat dash
                // ends.
                penDashedGray.DashPattern = new float[] { 4F, 2F };
                penDashedGray.DashCap = DashCap.Flat;
                penDashedGray.StartCap = LineCap.Triangle;
                g.DrawRectangle(penDashedGray, boundX, boundY, boundWidth, boundHeight);
            }

            // The frame is always drawn, but the handles are skipped when the layout's selected
            // item equals its selectable item.
            if (parent.Selected == parent.Selectable) return;

            if (!ParentObject.IsAssembly)
                cBrush = Colors.Black.ToColor();
            else
                cBrush = Colors.DarkBlue.ToColor();

            using (Brush brnBlack = new SolidBrush(cBrush))
            using (Pen penDashedBlack = new Pen(Colors.Black.ToColor()))
            {
                penDashedBlack.DashCap = DashCap.Flat;
                penDashedBlack.DashPattern = new float[] { 4F, 2F };

                Rectangle topLeftEllipse = RectangleExtensions.ToRectangle(cenX - diameter, cenY - diameter, cenX + diameter, cenY + diameter);
                g.FillEllipse(brnBlack, topLeftEllipse);
                g.DrawEllipse(penDashedBlack, topLeftEllipse);

                Rectangle botLeftEllipse = RectangleExtensions.ToRectangle(cenX - diameter, y2 - diameter, cenX + diameter, y2 + diameter);
                g.FillEllipse(brnBlack, botLeftEllipse);
                g.DrawEllipse(penDashedBlack, botLeftEllipse);

                Rectangle topRightEllipse = RectangleExtensions.ToRectangle(x2 - diameter, cenY - diameter, x2 + diameter, cenY + diameter);
                g.FillEllipse(brnBlack, topRightEllipse);
                g.DrawEllipse(penDashedBlack, topRightEllipse);

                Rectangle botRightEllipse = RectangleExtensions.ToRectangle(x2 - diameter, y2 - diameter, x2 + diameter, y2 + diameter);
                g.FillEllipse(brnBlack, botRightEllipse);
                g.DrawEllipse(penDashedBlack, botRightEllipse);
            }
        }

        /// <summary>
        /// Passes the name and the center of the appearance to the view control.
        /// </summary>
        /// <param name="parent"></param>
        /// <param name="selected"></param>
        public void ApplyView(DesignViewLayout parent, bool selected)
        {
            int xOffsetMargin, yOffsetMargin;
            int x1, y1;
            int cenX, cenY;
            int x2, y2;
            double zoom;

            Point offset = parent.ViewOffset;

            int H = offset.X + parent.ScrollPosition.X;
            int V = offset.Y + parent.ScrollPosition.Y;

            Padding margin = parent.ActualMargin;

            xOffsetMargin = margin.Left;
            yOffsetMargin = margin.Top;

            zoom = parent.Zoom;

            x1 = Placement.X;
            y1 = Placement.Y;

            cenX = (int)((x1 - H) * zoom) + xOffsetMargin;
            cenY = (int)((y1 - V) * zoom) + yOffsetMargin;
            x2 = (int)((x1 + Symbol.Width - H) * zoom) + xOffsetMargin;
            y2 = (int)((y1 + Symbol.Height - V) * zoom) + yOffsetMargin;

            // Midpoint of the mapped corners; for example, cenX 100 and x2 140 give 120.
            Point center = new Point(cenX + (x2 - cenX) / 2, cenY + (y2 - cenY) / 2);

            // The view control draws the label from the parent object's name and a resource string
            // at the symbol's on-screen centre. ParentObject must be set.
            parent.ViewControl.DrawPivotLabel(ParentObject.Name, StringResolver.GetString(89179),
                                              center.X, center.Y, selected);
        }

        public void Read(ProjectReader reader)
        {
            // Consumes the version short written by Write; its value does not change how the
            // fields that follow are read.
            reader.ReadInt16();

            // These properties are not stored, so they are reset here instead of keeping whatever
            // the instance held before.
            BackgroundColor = DefaultColors.ControlBackground;
            ParentObject = null;
            this.ObjectStatus = ObjectStatus.Normal;
            CurrentView = 0;
            Symbol = reader.ReadObject<ObjectSymbol>();

            // The foreground colour is not stored either. It follows the symbol's colour, or black
            // when no symbol was read.
            if (Symbol != null)
                ForegroundColor = Symbol.Color;
            else
                ForegroundColor = Color.Black;

            // The read order must stay Symbol, Placement, TextFormat, InBackground, InScope,
            // matching Write.
            Placement = reader.ReadObject<ObjectPlacement>();
            TextFormat = reader.ReadObject<ObjectText>();
            InBackground = reader.ReadBoolean();
            InScope = reader.ReadBoolean();
        }

        public int Write(ProjectWriter writer)
        {
            int size;

            writer.Write(FILEVER);

            // Null parts are passed to WriteObject just like non-null ones, so the sequence stays
            // aligned with Read.
            size = writer.WriteObject(Symbol);
            size += writer.WriteObject(Placement);
            size += writer.WriteObject(TextFormat);
            writer.Write(InBackground);
            writer.Write(InScope);

            // The summed WriteObject results plus 4 for the version and flag fields, which are
            // written directly.
            return 4 + size;
        }

        public void ReadEmbeddedFormat(ProjectReader reader)
        {
            // Same layout as Read, but for the embedded stream format. Its order must match
            // WriteEmbeddedFormat.
            reader.ReadInt16();

            BackgroundColor = DefaultColors.ControlBackground;
            ParentObject = null;
            this.ObjectStatus = ObjectStatus.Normal;
            CurrentView = 0;
            Symbol = reader.ReadObject<ObjectSymbol>();

            if (Symbol != null)
                ForegroundColor = Symbol.Color;
            else
                ForegroundColor = Color.Black;

            Placement = reader.ReadObject<ObjectPlacement>();
            TextFormat = reader.ReadObject<ObjectText>();
            InBackground = reader.ReadBoolean();
            InScope = reader.ReadBoolean();
        }

        public int WriteEmbeddedFormat(ProjectWriter writer)
        {
            int size;

            // Identical in shape to Write. It uses its own version constant and the
            // embedded-object writer for the three parts.
            writer.Write(EmbeddedFILEVER);

            size = writer.WriteEmbeddedObject(Symbol);
            size += writer.WriteEmbeddedObject(Placement);
            size += writer.WriteEmbeddedObject(TextFormat);
            writer.Write(InBackground);
            writer.Write(InScope);

            return 4 + size;
        }

        public void InitializeReader(MlReader reader)
        {
            // A missing or unparseable attribute makes TryParse fail, so InBackground keeps its
            // existing value.
            string value = reader.GetAttribute(StringResolver.GetString(89595));
            bool inBackground = false;

            if (bool.TryParse(value, out inBackground))
                InBackground = inBackground;
        }

        /// <summary>
        /// Reads the child element if its name matches one of the three parts. It returns false for
        /// any other element, leaving that element to the caller.
        /// </summary>
        public bool Import(MlReader reader, string elementName)
        {
            if (elementName == StringResolver.GetString(89807))
                Symbol = reader.ReadClassData<ObjectSymbol>(elementName);
            else if (elementName == StringResolver.GetString(89800))
                Placement = reader.ReadClassData<ObjectPlacement>(elementName);
            else if (elementName == StringResolver.GetString(89822))
                TextFormat = reader.ReadClassData<ObjectText>(elementName);
            else
                return false;

            return true;
        }

        public void WriteXML(XmlWriter writer, string elementName) => WriteXml(writer, elementName);

        public void Export(XmlWriter writer, string elementName) => WriteXml(writer, elementName);

        public void XWrite(XmlWriter writer, string elementName) => WriteXml(writer, elementName);

        /// <summary>
        /// Writes a wrapper element with one child per non-null part. Flags and colours are not
        /// written here.
        /// </summary>
        public virtual void WriteXml(XmlWriter writer, string elementName)
        {
            writer.WriteStartElement(elementName);

            Symbol?.WriteXml(writer, StringResolver.GetString(89623));
            Placement?.WriteXml(writer, StringResolver.GetString(89663));
            TextFormat?.WriteXml(writer, StringResolver.GetString(89635));

            writer.WriteEndElement();
        }

        /// <summary>
        /// Runs after XML import and sets the foreground from the symbol's colour, as the binary
        /// readers do.
        /// </summary>
        public void ReaderPostProcessing(MlReader reader)
        {
            if (Symbol != null)
                ForegroundColor = Symbol.Color;
        }

        /// <summary>
        /// Symbol must be non-null, because it is cloned through its own Clone. The other
        /// reference-typed values (Placement, TextFormat, ParentObject) are passed unchanged, so
        /// the copy refers to the same objects as the original.
        /// </summary>
        public ObjectAppearance Clone()
        {
            return new ObjectAppearance(BackgroundColor, CurrentView, ForegroundColor, InBackground, InScope,
                                        this.ObjectStatus, ParentObject, Placement, Symbol.Clone(), TextFormat);
        }
    }
}
