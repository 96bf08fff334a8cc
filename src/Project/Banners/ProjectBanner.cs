/*
 * Holds a project banner's settings: two display flags, position, height, caption text and font
 * size, image path, size, alignment and scaling, and text alignment. Each property setter acts
 * only when the value actually changes. It then sets UpdateRequired, which raises StateChanged,
 * and raises PropertyChangedEvent with the old and new values. Read and Write persist the fields
 * as a binary record headed by a version stamp, and the two must keep the same field order. XML
 * export writes one element with a combined display attribute and child elements. XML import reads
 * that attribute in InitializeReader and each child element in Import.
 */
using System;
using System.Drawing;
using System.Xml;
using System.Windows;

using EVRALIX.Events;
using EVRALIX.Serialization;
using EVRALIX.Xml;

using Size = System.Drawing.Size;

namespace EVRALIX.Project.Banners
{
    /// <summary/>
    public sealed class ProjectBanner : IDSISerializer, IXmlReader, IXmlReaderPreProcess
    {
        /// <summary>
        /// Write always stamps this version first, and Read compares the stored stamp against it. A
        /// record stamped 363 or higher carries a trailing text-alignment byte; a record stamped
        /// 362 ends after the scale byte, so text alignment keeps whatever value the object already
        /// had.
        /// </summary>
        private const Int16 FILEVER = 363;
        #region fields
        /// <summary>
        /// Backing delegate for StateChanged, invoked on every assignment to UpdateRequired.
        /// </summary>
        private EventHandler UpdateStateChanged;
        /// <summary>
        /// Backing delegate for PropertyChangedEvent, invoked by the property setters after a real
        /// change.
        /// </summary>
        private PropertyChangedHandler PropertyChanged;
        private Boolean _displayInSystemMenu;
        private Boolean _displayInDiagnostics;
        private BannerPosition _position;
        private Int32 _height;
        private String _description;
        private Single _fontSize;
        private String _imageFilename;
        private Size _imageSize;
        private ImageAlignment _alignment;
        private ImageScaling _scale;
        private TextAlignment _textAlignment;
        /// <summary>
        /// Set to true by every property setter on a change and cleared silently by
        /// ResetUpdateFlag.
        /// </summary>
        private bool _updateRequired;
        #endregion
        #region delegates support
        /// <summary/>
        public event EventHandler StateChanged
        {
            // Lock-free subscribe: it snapshots the delegate, builds the combined delegate and
            // swaps it in only if the field still equals the snapshot. If another thread changed
            // the field meanwhile, it retries with the newer value, so no concurrent subscription
            // is lost.
            add { var Comparand = UpdateStateChanged; EventHandler Value; do { Value = Comparand; Comparand = System.Threading.Interlocked.CompareExchange(ref UpdateStateChanged, (EventHandler)Delegate.Combine(Value, value), Comparand); } while (Comparand != (object)Value); }
            // Same compare-and-swap retry loop as add, but removing the handler instead of
            // combining it.
            remove { var Comparand = UpdateStateChanged; EventHandler Value; do { Value = Comparand; Comparand = System.Threading.Interlocked.CompareExchange(ref UpdateStateChanged, (EventHandler)Delegate.Remove(Value, value), Comparand); } while (Comparand != (object)Value); }
        }
        #endregion
        /* event generators */
        private void OnUpdateStateChanged(EventArgs e)
        {
            if (UpdateStateChanged != null)
            {
                // Handlers run synchronously on the thread that assigned UpdateRequired, with this
                // instance as sender.
                UpdateStateChanged(this, e);
            }
        }
        #region delegates support
        /// <summary/>
        public event PropertyChangedHandler PropertyChangedEvent
        {
            add { var Comparand = PropertyChanged; PropertyChangedHandler Value; do { Value = Comparand; Comparand = System.Threading.Interlocked.CompareExchange(ref PropertyChanged, (PropertyChangedHandler)Delegate.Combine(Value, value), Comparand); } while (Comparand != (object)Value); }
            remove { var Comparand = PropertyChanged; PropertyChangedHandler Value; do { Value = Comparand; Comparand = System.Threading.Interlocked.CompareExchange(ref PropertyChanged, (PropertyChangedHandler)Delegate.Remove(Value, value), Comparand); } while (Comparand != (object)Value); }
        }
        #endregion
        /* event generators */
        private void OnPropertyChanged(PropertyChangedArgs e)
        {
            // The delegate is copied to a local first, so an unsubscribe between the null check
            // and the call cannot leave the call on a null reference.
            var handler = this.PropertyChanged; if (handler == null) return; handler(this, e);
        }
        #region properties
        /// <summary>
        /// Controls whether the banner is displayed at all.
        /// </summary>
        public Boolean DisplayInSystemMenu
        {
            get { return this._displayInSystemMenu; }
            set
            {
                var oldValue = this._displayInSystemMenu;
                var newValue = value;
                if (oldValue != newValue)
                {
                    // The args are built before the field is assigned, so they carry the previous
                    // value as well as the new one. Listeners identify this change by the literal
                    // name given here, not by the property's name.
                    var e = new PropertyChangedArgs("File.PROPERTYNAME", this._displayInSystemMenu, value);
                    this._displayInSystemMenu = value;
                    // UpdateRequired is set before PropertyChanged is raised, so StateChanged
                    // handlers run before property-change handlers.
                    this.UpdateRequired = true;
                    OnPropertyChanged(e);
                }
            }
        }
        /// <summary>
        /// Controls whether the banner is displayed at all.
        /// </summary>
        public Boolean DisplayInDiagnostics
        {
            get { return this._displayInDiagnostics; }
            set
            {
                var oldValue = this._displayInDiagnostics;
                var newValue = value;
                if (oldValue != newValue)
                {
                    // Listeners identify this change by this literal name, not by the property's
                    // name.
                    var e = new PropertyChangedArgs("Workbench.PROPERTYNAME", this._displayInDiagnostics, value);
                    this._displayInDiagnostics = value;
                    this.UpdateRequired = true;
                    OnPropertyChanged(e);
                }
            }
        }
        /// <summary>
        /// Specifies the banner type.
        /// </summary>
        public BannerPosition Position
        {
            get { return this._position; }
            set
            {
                // Assigning the current value returns here, so no event is raised and
                // UpdateRequired is left as it was.
                if (this._position == value) return;
                var e = new PropertyChangedArgs("Position", this._position, value);
                this._position = value;
                this.UpdateRequired = true;
                OnPropertyChanged(e);
            }
        }
        /// <summary>
        /// Specifies the height of the banner in pixels.
        /// </summary>
        public Int32 Height
        {
            get { return this._height; }
            set
            {
                var oldValue = this._height;
                var newValue = value;
                if (oldValue != newValue)
                {
                    var e = new PropertyChangedArgs("Height", this._height, value);
                    this._height = value;
                    this.UpdateRequired = true;
                    OnPropertyChanged(e);
                }
            }
        }
        /// <summary>
        /// Specifies the optional banner description / caption.
        /// </summary>
        public String Description
        {
            get { return this._description; }
            set
            {
                var oldValue = this._description;
                var newValue = value;
                // String != compares contents, so replacing "Logo" with an equal string raises
                // nothing, while null versus string.Empty counts as a change.
                if (oldValue != newValue)
                {
                    var e = new PropertyChangedArgs("Description", this._description, value);
                    this._description = value;
                    this.UpdateRequired = true;
                    OnPropertyChanged(e);
                }
            }
        }
        /// <summary>
        /// Specifies the optional banner description / caption font size.
        /// </summary>
        public Single FontSize
        {
            get { return this._fontSize; }
            set
            {
                var oldValue = this._fontSize;
                var newValue = value;
                // Because NaN != NaN is true, assigning NaN while the size is already NaN raises
                // the events again every time.
                if (oldValue != newValue)
                {
                    var e = new PropertyChangedArgs("FontSize", this._fontSize, value);
                    this._fontSize = value;
                    this.UpdateRequired = true;
                    OnPropertyChanged(e);
                }
            }
        }
        /// <summary>
        /// Specifies the path to the optional banner image.
        /// </summary>
        public String ImageFilename
        {
            get { return this._imageFilename; }
            set
            {
                var oldValue = this._imageFilename;
                var newValue = value;
                if (oldValue != newValue)
                {
                    var e = new PropertyChangedArgs("ImageFilename", this._imageFilename, value);
                    this._imageFilename = value;
                    this.UpdateRequired = true;
                    OnPropertyChanged(e);
                }
            }
        }
        /// <summary>
        /// Specifies the size to render the optional banner image.
        /// </summary>
        public Size ImageSize
        {
            get { return this._imageSize; }
            set
            {
                var oldValue = this._imageSize;
                var newValue = value;
                // Size inequality compares both Width and Height, so a change in either dimension
                // triggers the events.
                if (oldValue != newValue)
                {
                    var e = new PropertyChangedArgs("ImageSize", this._imageSize, value);
                    this._imageSize = value;
                    this.UpdateRequired = true;
                    OnPropertyChanged(e);
                }
            }
        }
        /// <summary>
        /// Specifies the position of the banner image with respect to the banner text.
        /// </summary>
        public ImageAlignment Alignment
        {
            get { return this._alignment; }
            set
            {
                if (this._alignment == value) return;
                var e = new PropertyChangedArgs("Alignment", this._alignment, value);
                this._alignment = value;
                this.UpdateRequired = true;
                OnPropertyChanged(e);
            }
        }
        /// <summary>
        /// Specifies how the banner image is to be scaled.
        /// </summary>
        public ImageScaling ImageScale
        {
            get { return this._scale; }
            set
            {
                if (this._scale == value) return;
                // The event reports "Scale", not the property name ImageScale.
                var e = new PropertyChangedArgs("Scale", this._scale, value);
                this._scale = value;
                this.UpdateRequired = true;
                OnPropertyChanged(e);
            }
        }
        /// <summary>
        /// Controls text alignment within the banner.
        /// </summary>
        public TextAlignment TextAlignment
        {
            get { return this._textAlignment; }
            set
            {
                if (this._textAlignment == value) return;
                var e = new PropertyChangedArgs("TextAlignment", this._textAlignment, value);
                this._textAlignment = value;
                this.UpdateRequired = true;
                OnPropertyChanged(e);
            }
        }
        #endregion
        /// <summary/>
        public Boolean UpdateRequired
        {
            get { return _updateRequired; }
            set
            {
                // StateChanged is raised on every assignment, even when the value is unchanged or
                // is set to false.
                _updateRequired = value;
                OnUpdateStateChanged(EventArgs.Empty);
            }
        }
        /// <summary>
        /// Resets the <see cref="UpdateRequired"/> flag to <c>false</c>.
        /// </summary>
        public void ResetUpdateFlag()
        {
            // Writes the field directly, so unlike assigning the property, no StateChanged is
            // raised.
            _updateRequired = false;
        }
        /// <summary>
        /// Creates a new instance of the object.
        /// </summary>
        public ProjectBanner()
        {
            this.InitializeFields();
        }
        /// <summary>
        /// Creates a new instance of the object.
        /// </summary>
        /// <param name="position"> Banner type. </param>
        /// <param name="height"> Banner height. </param>
        public ProjectBanner(BannerPosition position, Int32 height)
        {
            this.InitializeFields();
            // Fields are written directly, so constructing with a position and height raises no
            // events and UpdateRequired stays false.
            this._position = position;
            this._height = height;
        }
        /// <summary/>
        public void InitializeFields()
        {
            // Defaults: both flags off, no position, height 0, caption font 18, empty caption and
            // image path, a 0×0 image, Fit scaling, image on the right and text on the left.
            // Calling this later resets every field without raising any event.
            this._displayInSystemMenu = false;
            this._imageSize = new Size(0, 0);
            this._position = BannerPosition.None;
            this._height = 0;
            this._fontSize = +18f;
            this._imageFilename = string.Empty;
            this._description = string.Empty;
            this._scale = ImageScaling.Fit;
            this._displayInDiagnostics = false;
            this._updateRequired = false;
            this._alignment = ImageAlignment.Right;
            this._textAlignment = TextAlignment.Left;
        }
        /// <summary/>
        public void ReleaseHandlers()
        {
            // Only StateChanged subscribers are removed here; PropertyChangedEvent handlers stay
            // attached.
            this.DetachStateChangedHandlers(true);
            GC.SuppressFinalize(this);
        }
        /// <summary/>
        public void DetachStateChangedHandlers(Boolean disposing)
        {
            // With false, nothing is detached.
            if (!disposing)
                return;
            if (this.UpdateStateChanged == null)
                return;

            // The invocation list is a snapshot array, so each removal through the remove accessor
            // does not disturb the loop.
            var handlers = this.UpdateStateChanged.GetInvocationList();
            for (var i = 0; i < handlers.Length; i++)
            {
                var handler = (EventHandler)handlers[i];
                this.StateChanged -= handler;
            }
        }
        #region Read/Write Control
        /// <summary/>
        public void Read(EVRALIX.Serialization.ProjectReader reader)
        {
            // The version must be read first, and every later read must follow the exact order and
            // widths used by Write.
            var fileVer = reader.readInt16();
            this._displayInSystemMenu = reader.readBoolean();
            this._displayInDiagnostics = reader.readBoolean();
            this._height = reader.readInt32();
            this._description = reader.readUnicodeString();
            this._fontSize = reader.ReadSingle();
            this._imageFilename = reader.readUnicodeString();
            this._imageSize = reader.readSize();
            // Each enum is stored as a single byte, matching the Byte casts in Write.
            this._alignment = (ImageAlignment)reader.readByte();
            this._scale = (ImageScaling)reader.readByte();

            if (fileVer >= FILEVER)
                this._textAlignment = (TextAlignment)reader.readByte();
        }
        /// <summary/>
        public Int32 Write(EVRALIX.Serialization.ProjectWriter writer)
        {
            // Only the two string writes report their byte counts; the fixed-width values are
            // covered by the constant in the return.
            var totalCount = 0;
            writer.write(FILEVER);
            { writer.write(this._displayInSystemMenu); }
            { writer.write(this._displayInDiagnostics); }
            { writer.write(this._height); }
            { totalCount += writer.write(this._description); }
            { writer.write(this._fontSize); }
            { totalCount += writer.write(this._imageFilename); }
            { writer.write(this._imageSize); }
            { writer.write((Byte)this._alignment); }
            { writer.write((Byte)this._scale); }
            { writer.write((Byte)this._textAlignment); }
            // 23 is the fixed part of the record, and the string byte counts returned by the
            // writer are added to it. Adding, removing or widening a fixed-width field means
            // changing this constant.
            return 23 + totalCount;
        }
        #endregion
        #region Import/Export Control
        /// <summary/>
        public void InitializeReader(MlReader reader)
        {
            // The attribute value is matched as a whole string. Either menu spelling, "System" or
            // "File" sets the menu flag; "DisplayInDiagnostics", "System" or "Workbench" sets the
            // diagnostics flag.
            var nodeName = reader.ElementValue("DisplayInSystemMenu").Trim();
            switch (nodeName)
            {
                case "DisplayInSystemMenu":
                case "DisplayInFileMenu":
                case "System":
                case "File":
                    this._displayInSystemMenu = true;
                    break;
            }
            // A second switch is needed because "System" must set both flags, and one switch
            // cannot list it twice. Flags are only ever set to true here. For example, "False"
            // leaves both flags as they were, and "Workbench" sets only diagnostics.
            switch (nodeName)
            {
                case "DisplayInDiagnostics":
                case "System":
                case "Workbench":
                    this._displayInDiagnostics = true;
                    break;
            }
        }
        /// <summary/>
        bool IXmlReader.Import(MlReader reader, string NodeName)
        {
            // Returns true when the element name is handled and false otherwise, so the caller can
            // deal with unrecognised elements. Both "ImageFilename" and "Image" fill the same
            // fields.
            switch (NodeName)
            {
                case "Height": this._height = reader.GetInt32(NodeName); break;
                case "Description": this._description = reader.GetString(NodeName); break;
                case "FontSize": this._fontSize = reader.GetFloat32(NodeName); break;
                case "ImageFilename":
                case "Image":
                    this._imageFilename = reader.GetString(NodeName);
                    // The image size is read from "Size" together with the path, pairing with the
                    // Image element that WriteXml emits with its size and the path as text.
                    this._imageSize = reader.GetSize("Size");
                    break;
                case "Alignment": this._alignment = ImageAlignmentClass.FindByStringValue(reader.GetString(NodeName)); break;
                case "Scale": this._scale = ImageScalingClass.FindByStringValue(reader.GetString(NodeName)); break;
                default: return false;
            }
            return true;
        }
        /// <summary/>
        public void WriteXml(XmlWriter writer, string tag)
        {
            writer.WriteStartElement(tag);
            // Packs the two flags into one attribute value: both on gives "System", menu only
            // gives "File", diagnostics only gives "Workbench", and neither gives
            // Boolean.FalseString. InitializeReader reverses this mapping.
            var xmlStrBoo = this.DisplayInSystemMenu ? (this.DisplayInDiagnostics ? "System" : "File") : (this.DisplayInDiagnostics ? "Workbench" : Boolean.FalseString);
            writer.WriteAttributeString("DisplayInSystemMenu", xmlStrBoo);
            // When neither flag is set, only the empty element with its attribute is written, and
            // the other settings are not exported.
            if (this.DisplayInSystemMenu || this.DisplayInDiagnostics)
            {
                writer.WriteElementString("Height", this._height.ToString());
                // A caption that is empty or only whitespace is omitted, and FontSize is omitted
                // with it, so the font size is exported only alongside a caption.
                if (this._description.Trim().Length > 0)
                {
                    writer.WriteElementString("Description", this._description);
                    writer.WriteElementString("FontSize", this._fontSize.ToString());
                }
                if (!String.IsNullOrEmpty(this._imageFilename))
                {
                    // The image path becomes the element's text, and the size is written inside
                    // the same Image element.
                    writer.WriteStartElement("Image");
                    writer.write("Size", this._imageSize);
                    writer.WriteString(this._imageFilename);
                    writer.WriteEndElement();
                }
                // Alignment and scaling are exported as their string forms, which Import turns
                // back into enum values through FindByStringValue.
                writer.WriteElementString("Alignment", ImageAlignmentExtensions.GetStringValue(this._alignment));
                writer.WriteElementString("Scale", ImageScalingExtensions.GetStringValue(this._scale));
            }
            writer.WriteEndElement();
        }
        #endregion
    }
}
