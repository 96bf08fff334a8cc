/*
 * Holds a design object's ports, description, parent link, associations, aspects and
 * classifications. It draws its ports onto a zoomed and scrolled view. It saves and loads itself
 * in three ways: a binary format with a version stamp that controls whether classifications are
 * read, an embedded binary format without classifications, and an XML import that handles the
 * nodes the base class declines. Each Read method must consume fields in the same order its
 * matching Write method produces them, starting after the base class data.
 */
using System.Collections.Generic;
using EVRALIX.Project;
using EVRALIX.Project.IDs;
using EVRALIX.Project.Overlays;
using EVRALIX.Project.Types;
using EVRALIX.Serialization;
using EVRALIX.Xml;

using EVRALIX.Project.Layout;
using System.Drawing;
using System.Windows.Forms;
using EVRALIX.Project.Diagnostics;

namespace EVRALIX.Project.Design {
    public abstract class FunctionalObject : DesignObject, IID, IParentItemObject, IXmlReader {
        //- Public Properties ---------------
        public SortedIIDList<Port> Ports { get; set; }
        public string Description { get; set; }
        public IItemObject ParentItemObject { get; set; }

        public List<Association> Associations { get; private set; }
        public List<ItemAspect> Aspects { get; private set; }
        public ClassificationInstanceCollection Classifications { get; set; }

        //- Public CTORs ---------------
        public FunctionalObject() { Initialize(); }

        /// <summary>
        /// Both constructors call this first, so every collection exists before use; the
        /// parameterized constructor then replaces the empty Ports list with the one passed in.
        /// </summary>
        private void Initialize() {
            ParentItemObject = null;
            Ports = new SortedIIDList<Port>();
            Associations = new List<Association>();
            Aspects = new List<ItemAspect>();
            Description = "";
            Classifications = new ClassificationInstanceCollection();
        }
        public FunctionalObject(int idn, int left, int top, int version, string name, DiagMLVersion diagmlVersion,
            ObjectAppearance appearance, bool readonlyAppearance, bool hidden, SortedIIDList<Port> ports, string description)
           : base(idn, left, top, version, name, diagmlVersion, appearance, readonlyAppearance, hidden) {
            Initialize();

            Description = description;
            Ports = ports;
        }

        //- Public Methods ---------------
        public void Draw(Graphics g, DesignViewLayout layout) {
            Point offset = layout.ViewOffset;
            Point scroll = layout.ScrollPosition;
            int marginLeft = layout.ActualMargin.Left;
            int marginTop = layout.ActualMargin.Top;

            double zoom = layout.Zoom;

            // Converts design coordinates to screen pixels by subtracting view offset plus scroll,
            // scaling by zoom, then adding the margin, e.g. X 150, offset 20, scroll 30, zoom 2,
            // margin 10 gives (150-50)*2+10 = 210.
            int x = (int)((Appearance.Placement.X - (offset.X + scroll.X)) * zoom) + marginLeft;
            int y = (int)((Appearance.Placement.Y - (offset.Y + scroll.Y)) * zoom) + marginTop;
            int width = (int)(Appearance.Symbol.Width * zoom);
            int height = (int)(Appearance.Symbol.Height * zoom);

            Rectangle outline = new Rectangle(x, y, width, height);
            Color foreground = Appearance.ForegroundColor;
            // Weighted integer luminance from 0 to 255; pure red (255,0,0) gives 299*255/1000 =
            // 76.
            int brightness = 299 * foreground.R / 1000 + 587 * foreground.G / 1000 + 114 * foreground.B / 1000;
            Color color = Color.White;

            Symbol symbol = layout.Design.Symbols.GetSymbol(Appearance.Symbol.Symbol_ID);

            // White is kept only for a dark foreground on a symbol whose current view is filled; a
            // missing symbol, a bright foreground or an unfilled view all fall back to the default
            // drawing color.
            if (symbol == null || brightness > 128 || !symbol.IsCurrentViewFilled())
                color = DesignConstants.DefaultDrawingColor;

            // The cast truncates the size to whole pixels, so zoom 1.3 gives 10.4 and then 10.
            float fontSize = (int)(8 * zoom);

            System.Drawing.Font font = new System.Drawing.Font("Arial", fontSize, FontStyle.Regular, GraphicsUnit.Pixel);

            // Vertical text adjustment relative to a 9-pixel height, handed to each port for label
            // placement.
            int fontIncrement = (font.Height - 9) / 2;

            int count = Ports.Count;
            Port accentedPort = null;

            // Ports are walked from last to first, so if several are accented, the one with the
            // lowest index is kept.
            while (--count >= 0) {
                Port port = Ports.List[count];

                if (port.IsAccented)
                    accentedPort = port;

                port.DrawPort(g, outline, color, font, fontIncrement);
            }

            font.Dispose();

            // The accented label is drawn after all ports so it sits on top, and only when the
            // truncated size exceeds 9 pixels: zoom 1.25 gives 10 (20 > 18), zoom 1.2 gives 9 (18,
            // skipped).
            if (accentedPort != null && fontSize * 2 > 18) {
                System.Drawing.Font accentFont = new System.Drawing.Font("Arial", fontSize * 1.2f, FontStyle.Regular, GraphicsUnit.Pixel);
                fontIncrement = (accentFont.Height - 9) / 2;

                Rectangle accentSize = accentedPort.Appearance.GetRectangle(outline);

                accentedPort.DrawLabel(g, accentSize, DesignConstants.DefaultDrawingColor, accentFont, fontIncrement, true);
                accentFont.Dispose();
            }
        }
        //- Public IXMLReader, Read/Write Methods ---------------
        public override void Read(ProjectReader reader) {
            base.Read(reader);

            // The version stamp follows the base data, as in Write, and files older than FILEVER
            // carry no classification block.
            short fileVersion = reader.ReadInt16();

            // + Read ports
            Ports = SortedIIDList<Port>.Read(reader);

            Description = reader.ReadString();
            // The parent link is not stored, so it is cleared after loading.
            ParentItemObject = null;

            if (fileVersion >= FILEVER)
                reader.ReadClassData(Classifications);
        }
        public override int Write(ProjectWriter writer) {
            int bytesWritten = base.Write(writer);

            // + Write the version this object was saved with
            writer.Write(FILEVER);

            // + Write the ports
            bytesWritten += Ports.Write(writer);

            bytesWritten += writer.Write(Description);

            bytesWritten += writer.Write(Classifications);

            // The 2 accounts for the Int16 version stamp, whose write result is not added to the
            // total.
            return 2 + bytesWritten;
        }

        //- IXMLReader, Read/Write Methods ---------------
        public override void ReadEmbeddedFormat(ProjectReader reader) {
            base.ReadEmbeddedFormat(reader);

            // The embedded version is read only to advance past it; this format stores no
            // classifications.
            reader.ReadInt16();

            Ports = SortedIIDList<Port>.Read(reader);

            Description = reader.ReadString();

            ParentItemObject = null;
        }
        public override int WriteEmbeddedFormat(ProjectWriter writer) {
            int bytesWritten = base.WriteEmbeddedFormat(writer);

            // + Write the version this object was saved with
            writer.Write(EmbeddedFILEVER);

            // + Write the ports
            bytesWritten += Ports.Write(writer);

            // + Write the description
            bytesWritten += writer.Write(Description);

            return 2 + bytesWritten;
        }

        //- IXMLReader, Read/Write Methods ---------------
        public override bool Import(MlReader reader, string nodeName) {
            bool ok = base.Import(reader, nodeName);

            // Only nodes the base class did not handle are checked here; Ports entries are
            // appended to the existing list, and unknown names return false.
            if (!ok) {
                if (nodeName == "Ports") {
                    Ports.AddRange(reader.ReadClassData<Port>(nodeName));
                } else if (nodeName == "Description") {
                    Description = reader.ReadString(nodeName);
                } else {
                    return false;
                }
            }

            return true;
        }

        //- Private Members ---------------
        static readonly short FILEVER = 107;
        static short EmbeddedFILEVER = 5;
    }
}
