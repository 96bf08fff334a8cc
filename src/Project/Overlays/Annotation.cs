namespace EVRALIX.Project.Overlays
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Drawing.Drawing2D;
    using System.Runtime.Serialization;
    using EVRALIX.Draw.Shapes;
    using EVRALIX.Project.Layout;
    using EVRALIX.Xml;

    [Serializable]
    public sealed class Annotation : ISerializable, IXmlReader, IXmlReaderPreProcess, IXmlReaderPostProcessing
    {
        private static readonly short serializationVersion = (short)ResourceArrays.GetInt32Element(5);

        public event EventHandler Changed;
        private string text;
        private string reference;
        private bool showText;
        private bool showReference;
        private Rectangle bounds;
        private Region region;
        private Shape shape;
        private List<LeaderLine> leaders;
        private Font font;
        private bool isGeneralUsage;
        private Usage usage;

        // xml converter only
        private string xml_FontName;
        private float xml_FontSize;
        private FontStyle xml_FontStyle;

        /// <summary>
        /// Raises the <see cref="Changed" /> event.
        /// </summary>
        /// <param name="e">The event arguments.</param>
        private void OnChanged(EventArgs e)
        {
            // Handlers are called in the order they were added. None of the setters shown call
            // this method.
            if (Changed != null)
            {
                Changed(this, e);
            }
        }

        /// <summary>
        /// Gets or sets the text.
        /// </summary>
        /// <value>The text.</value>
        public string Text
        {
            get
            {
                return text;
            }

            set
            {
                text = value;
            }
        }

        /// <summary>
        /// Gets or sets the reference.
        /// </summary>
        /// <value>The reference.</value>
        public string Reference
        {
            get
            {
                return reference;
            }

            set
            {
                reference = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [show text].
        /// </summary>
        /// <value><c>true</c> if [show text]; otherwise, <c>false</c>.</value>
        public bool ShowText
        {
            get
            {
                return showText;
            }

            set
            {
                showText = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [show reference].
        /// </summary>
        /// <value><c>true</c> if [show reference]; otherwise, <c>false</c>.</value>
        public bool ShowReference
        {
            get
            {
                return showReference;
            }

            set
            {
                showReference = value;
            }
        }

        /// <summary>
        /// Gets or sets the bounds.
        /// </summary>
        /// <value>The bounds.</value>
        public Rectangle Bounds
        {
            get
            {
                return bounds;
            }

            set
            {
                bounds = value;
            }
        }

        /// <summary>
        /// Gets or sets the region.
        /// </summary>
        /// <value>The region.</value>
        public Region Region
        {
            get
            {
                return region;
            }

            set
            {
                region = value;
            }
        }

        /// <summary>
        /// Gets or sets the shape.
        /// </summary>
        /// <value>The shape.</value>
        public Shape Shape
        {
            get
            {
                return shape;
            }

            set
            {
                shape = value;
            }
        }

        /// <summary>
        /// Gets or sets the leaders.
        /// </summary>
        /// <value>The leaders.</value>
        public List<LeaderLine> Leaders
        {
            get
            {
                return leaders;
            }

            set
            {
                leaders = value;
            }
        }

        /// <summary>
        /// Gets or sets the font.
        /// </summary>
        /// <value>The font.</value>
        public Font Font
        {
            get
            {
                return font;
            }

            set
            {
                font = value;
            }
        }

        public bool IsGeneralUsage
        {
            get
            {
                return isGeneralUsage;
            }

            set
            {
                isGeneralUsage = value;
            }
        }

        public Usage Usage
        {
            get
            {
                return usage;
            }

            set
            {
                usage = value;
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Annotation" /> class.
        /// </summary>
        public Annotation()
        {
            Reset();
        }

        /// <summary>
        /// Resets this instance.
        /// </summary>
        public void Reset()
        {
            // Region is not cleared here, so a Region set earlier survives Reset. The
            // serialization constructor sets it to null on its own.
            Text = string.Empty;
            Reference = string.Empty;
            ShowText = false;
            ShowReference = false;
            Bounds = new Rectangle();
            Shape = null;
            // A fresh empty list is made here rather than null, because saving and XML import both
            // use Leaders without a null check.
            Leaders = new List<LeaderLine>();
            Font = null;
            // After Reset, Usage is null, and HasUsageType throws until a Usage is assigned.
            Usage = null;
        }

        /// <summary>
        /// Detaches all handlers of the <see cref="Changed" /> event.
        /// </summary>
        public void Refresh()
        {
            // Only the Changed subscribers are removed. Fields and the drawing objects held here
            // are left as they are.
            DetachHandlers(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Detaches all handlers of the <see cref="Changed" /> event.
        /// </summary>
        /// <param name="inform">if set to <c>true</c> the handlers are detached.</param>
        public void DetachHandlers(bool inform)
        {
            // When inform is false, nothing is removed.
            if (inform && Changed != null)
            {
                // Handlers are taken from a snapshot of the invocation list, so removing them does
                // not change the array being looped over.
                var handlers = Changed.GetInvocationList();

                for (int i = 0; i < handlers.Length; i++)
                {
                    EventHandler handler = (EventHandler)handlers[i];
                    Changed -= handler;
                }
            }
        }

        /// <summary>
        /// Determines whether the usage contains the specified usage type and id.
        /// </summary>
        /// <param name="usageType">Type of the usage.</param>
        /// <param name="uid">The id.</param>
        /// <returns><c>true</c> if the usage contains the specified usage type and id; otherwise, <c>false</c>.</returns>
        public bool HasUsageType(UsageType usageType, int uid)
        {
            // Usage must have been set, either by assignment, by loading, or by XML import.
            return Usage.ContainsId(usageType, uid);
        }

        /// <summary>
        /// Gets the round rectangle path.
        /// </summary>
        /// <param name="bounds">The bounds.</param>
        /// <param name="onlyContents">if set to <c>true</c> [only contents].</param>
        /// <returns>GraphicsPath.</returns>
        private GraphicsPath GetRoundRect(Rectangle bounds, bool onlyContents)
        {
            // With onlyContents, the path starts at the origin and keeps only the size. For
            // example, bounds (40, 25, 120, 60) becomes (0, 0, 120, 60).
            var bnds = onlyContents == false ?
                bounds : new Rectangle(0, 0, bounds.Width, bounds.Height);
            var path = new GraphicsPath();
            path.AddRoundRectangle(bnds);
            return path;
        }

        /// <summary>
        /// Gets the size of the specified bounds.
        /// </summary>
        /// <param name="bounds">The bounds.</param>
        /// <param name="onlyContents">if set to <c>true</c> [only contents].</param>
        /// <param name="height">The height.</param>
        /// <param name="width">The width.</param>
        private void Get(Rectangle bounds, bool onlyContents, out int height, out int width)
        {
            // Both branches give the same width and height, so onlyContents does not change the
            // result.
            if (onlyContents)
            {
                width = bounds.Width;
                height = bounds.Height;
                return;
            }

            width = bounds.Width;
            height = bounds.Height;
        }

        /// <summary>
        /// Draws the shape.
        /// </summary>
        /// <param name="layout">The layout.</param>
        public void DrawShape(ViewLayout layout)
        {
            var g = layout.Graphics;
            // The zoom is cast to float before being passed to Shape.Draw.
            var zoom = (float)layout.Zoom;

            // An annotation with leaders only has no shape, so nothing is drawn here.
            if (Shape != null)
            {
                this.Shape.Draw(g, zoom);
            }
        }

        #region SERIALIZATION

        /// <summary>
        /// Initializes a new instance of the <see cref="Annotation" /> class.
        /// </summary>
        /// <param name="info">The information.</param>
        /// <param name="context">The context.</param>
        public Annotation(SerializationInfo info, StreamingContext context)
        {
            // Reads fields by name, so the order here need not match GetObjectData; only the key
            // strings must match exactly. The version value written first is never read back here.
            Text = info.GetString("_Text0");
            Reference = info.GetString("_Reference1");
            ShowReference = info.GetBoolean("_ShowReference2");
            Bounds = (Rectangle)info.GetValue("_Bounds3", typeof(Rectangle));
            Region = null;
            ShowText = info.GetBoolean("_ShowText4");

            // The shape type is read before the shape, because it decides which concrete class
            // "_Shape6" is read as. A shape saved under one type cannot be read back as another.
            ShapeType shapeType = (ShapeType)info.GetValue("_ShapeType5", typeof(ShapeType));

            switch (shapeType)
            {
                case ShapeType.Ellipse:
                    this.Shape = (ShapeEllipse)info.GetValue("_Shape6", typeof(ShapeEllipse));
                    break;

                case ShapeType.Triangle:
                    this.Shape = (ShapeTriangle)info.GetValue("_Shape6", typeof(ShapeTriangle));
                    break;

                case ShapeType.Rectangle:
                    this.Shape = (ShapeRectangle)info.GetValue("_Shape6", typeof(ShapeRectangle));
                    break;

                case ShapeType.Hexagon:
                    this.Shape = (ShapeHexagon)info.GetValue("_Shape6", typeof(ShapeHexagon));
                    break;

                case ShapeType.Octagon:
                    this.Shape = (ShapeOctagon)info.GetValue("_Shape6", typeof(ShapeOctagon));
                    break;

                case ShapeType.RoundedRectangle:
                    this.Shape = (ShapeRoundedRectangle)info.GetValue("_Shape6", typeof(ShapeRoundedRectangle));
                    break;

                case ShapeType.Pointing1:
                    this.Shape = (ShapePointing1)info.GetValue("_Shape6", typeof(ShapePointing1));
                    break;

                case ShapeType.LeadersOnly:
                    this.Shape = null;
                    break;

                // For these types no "_Shape6" entry is written on save, so none is read. Shape
                // keeps its field default, which is null in this constructor.
                case ShapeType.Pentagon:
                case ShapeType.Pointing2:
                case ShapeType.Arrow:
                case ShapeType.RectangleCallout:
                case ShapeType.RoundedRectangleCallout:
                case ShapeType.OvalCallout:
                case ShapeType.ArrowCallout:
                case ShapeType.Custom:
                    break;

                default:
                    this.Shape = null;
                    break;
            }

            // The count written on save sets how many indexed "_Leaders" entries follow. With a
            // count of 3, the keys "_Leaders0", "_Leaders1" and "_Leaders2" are read.
            var leaderCount = info.GetInt32("_LeaderCount7");
            Leaders = new List<LeaderLine>(leaderCount);

            for (int i = 0; i < leaderCount; i += 1)
            {
                Leaders.Add((LeaderLine)info.GetValue("_Leaders" + i, typeof(LeaderLine)));
            }

            Font = (Font)info.GetValue("_Font9", typeof(Font));
            IsGeneralUsage = info.GetBoolean("_IsGeneralUsage10");
            Usage = (Usage)info.GetValue("_Usage11", typeof(Usage));
        }

        /// <summary>
        /// Called when [get object data].
        /// </summary>
        /// <param name="info">The information.</param>
        /// <param name="context">The context.</param>
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // This is the only key not written as a literal string, and the constructor does not
            // read it.
            info.AddValue(StringResolver.GetString(89744), serializationVersion);
            info.AddValue("_Text0", Text);
            info.AddValue("_Reference1", Reference);
            info.AddValue("_ShowText4", ShowText);
            info.AddValue("_ShowReference2", ShowReference);
            info.AddValue("_Bounds3", Bounds, typeof(Rectangle));

            // With no shape, the type is saved as LeadersOnly, and loading then sets Shape to null
            // again. Only the seven handled types write a "_Shape6" entry.
            var shapeType = Shape != null ? Shape.ShapeType : ShapeType.LeadersOnly;
            info.AddValue("_ShapeType5", shapeType, typeof(ShapeType));

            switch (shapeType)
            {
                case ShapeType.Ellipse:
                    info.AddValue("_Shape6", Shape, typeof(ShapeEllipse));
                    break;

                case ShapeType.Triangle:
                    info.AddValue("_Shape6", Shape, typeof(ShapeTriangle));
                    break;

                case ShapeType.Rectangle:
                    info.AddValue("_Shape6", Shape, typeof(ShapeRectangle));
                    break;

                case ShapeType.Hexagon:
                    info.AddValue("_Shape6", Shape, typeof(ShapeHexagon));
                    break;

                case ShapeType.Octagon:
                    info.AddValue("_Shape6", Shape, typeof(ShapeOctagon));
                    break;

                case ShapeType.RoundedRectangle:
                    info.AddValue("_Shape6", Shape, typeof(ShapeRoundedRectangle));
                    break;

                case ShapeType.Pointing1:
                    info.AddValue("_Shape6", Shape, typeof(ShapePointing1));
                    break;

                case ShapeType.LeadersOnly:
                case ShapeType.Pentagon:
                case ShapeType.Pointing2:
                case ShapeType.Arrow:
                case ShapeType.RectangleCallout:
                case ShapeType.RoundedRectangleCallout:
                case ShapeType.OvalCallout:
                case ShapeType.ArrowCallout:
                case ShapeType.Custom:
                default:
                    break;
            }

            // Leaders must not be null here. Reset and both load paths always set it to a list.
            var leaderLineCount = Leaders.Count;
            info.AddValue("_LeaderCount7", leaderLineCount);

            for (int i = 0; i < leaderLineCount; i += 1)
            {
                // Each leader gets its own indexed key, such as "_Leaders0", so the loader can
                // find it again from the saved count.
                info.AddValue("_Leaders" + i, Leaders[i], typeof(LeaderLine));
            }

            info.AddValue("_Font9", Font, typeof(Font));
            info.AddValue("_IsGeneralUsage10", IsGeneralUsage);
            info.AddValue("_Usage11", Usage, typeof(Usage));
        }
        #endregion

        /// <summary>
        /// Returns a <see cref="System.String" /> that represents this instance.
        /// </summary>
        /// <returns>A <see cref="System.String" /> that represents this instance.</returns>
        public override string ToString()
        {
            // A null Reference or Text is written as an empty part, because string concatenation
            // treats null as empty.
            return "Reference: " + this.Reference + ", Text: " + this.Text;
        }

        #region IXML

        /// <summary>
        /// Initializes the font values before reading.
        /// </summary>
        /// <param name="reader">The reader.</param>
        void IXmlReaderPreProcess.InitializeReader(MlReader reader)
        {
            // These defaults must be set before Import runs, so that a partial font entry still
            // produces a valid Font.
            xml_FontName = "Tahoma";
            xml_FontSize = 8;
            xml_FontStyle = FontStyle.Regular;
        }

        /// <summary>
        /// Imports the specified path.
        /// </summary>
        /// <param name="reader">The reader.</param>
        /// <param name="path">The path.</param>
        /// <returns><c>true</c> if the path was handled, <c>false</c> otherwise.</returns>
        bool IXmlReader.Import(MlReader reader, string path)
        {
            // Each call handles one path and returns false for any path it does not know. Shape
            // paths may arrive more than once, and the last one read wins.
            if (path.InvStringCompare("_Text0"))
                Text = reader.ReadString(path);
            else if (path.InvStringCompare("_Reference1"))
                Reference = reader.ReadString(path);
            else if (path.InvStringCompare("_ShowText4"))
                ShowText = reader.ReadBool(path);
            else if (path.InvStringCompare("_ShowReference2"))
                ShowReference = reader.ReadBool(path);
            else if (path.InvStringCompare(StringResolver.GetString(88848)))
            {
                // This path sets Shape to null after the extended data is handled.
                reader.SkipUnknownElement(path);
                Shape = null;
            }
            else if (path.InvStringCompare("_Shape6/_ShapeEllipse"))
                Shape = reader.ReadClassData<ShapeEllipse>(path);
            else if (path.InvStringCompare("_Shape6/_ShapeTriangle"))
                Shape = reader.ReadClassData<ShapeTriangle>(path);
            else if (path.InvStringCompare("_Shape6/_ShapeRectangle"))
                Shape = reader.ReadClassData<ShapeRectangle>(path);
            else if (path.InvStringCompare("_Shape6/_ShapeHexagon"))
                Shape = reader.ReadClassData<ShapeHexagon>(path);
            else if (path.InvStringCompare("_Shape6/_ShapeOctagon"))
                Shape = reader.ReadClassData<ShapeOctagon>(path);
            else if (path.InvStringCompare("_Shape6/_ShapeRoundedRectangle"))
                Shape = reader.ReadClassData<ShapeRoundedRectangle>(path);
            else if (path.InvStringCompare("_Shape6/_ShapePointing1"))
                Shape = reader.ReadClassData<ShapePointing1>(path);
            else if (path.InvStringCompare("_Leaders8"))
                Leaders.Add(reader.ReadClassData<LeaderLine>(path));
            else if (path.InvStringCompare("_Font9/_FontName10"))
                xml_FontName = reader.ReadString(path);
            else if (path.InvStringCompare("_Font9/_FontStyle12"))
                xml_FontStyle = (FontStyle)Enum.Parse(typeof(FontStyle), reader.ReadString(path));
            else if (path.InvStringCompare("_Font9/_FontSize11"))
                xml_FontSize = reader.ReadFloat(path);
            else if (path.InvStringCompare("_Usage11"))
                Usage = reader.ReadClassData<Usage>(path);
            else
                return false;

            return true;
        }

        /// <summary>
        /// Creates the font from the values read.
        /// </summary>
        /// <param name="reader">The reader.</param>
        void IXmlReaderPostProcessing.ReaderPostProcessing(MlReader reader)
        {
            // Any part missing from the XML keeps its value from InitializeReader. A file with no
            // font data therefore gets a regular Tahoma font at size 8.
            Font = new Font(xml_FontName, xml_FontSize, xml_FontStyle);
        }
        #endregion
    }
}
