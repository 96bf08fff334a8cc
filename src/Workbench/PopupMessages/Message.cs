/*
 * Holds one popup message's definition: caption, body text, per-part colours, fonts,
 * justification, an optional icon, the overall width and a display style that picks caption, text
 * or both. The object loads from XML through InitializeReader and Import, and saves through
 * WriteToXml. It paints itself onto a Graphics, measures its size and can show its texts in a
 * modal dialog. Changing a property through its setter sets UpdateRequired, which raises
 * StateChanged, and a caption change also raises NameChangedEvent. Loading and the constructors
 * write fields directly. PaintMessage and MeasureMessage both store their result in a size cache
 * that GetMeasuredSize returns.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using System.Xml;
using System.Drawing;

using System.Windows.Forms;


using EVRALIX.Forms;
using EVRALIX.Utility;
using EVRALIX.Common;
using EVRALIX.Xml;
using EVRALIX.Project.Text;

namespace EVRALIX.Workbench.PopupMessages
{
    /// <summary>
    /// Summary Message
    /// </summary>
    public class Message : IXmlReader, IXmlReaderPreProcess, INameChanged
    {
        #region Events

        /// <summary>
        /// Raised on every assignment to UpdateRequired, whether it is set true or false.
        /// ResetUpdateState clears the flag without raising it.
        /// </summary>
        public event EventHandler StateChanged;

        /// <summary>
        /// Copies nothing and checks for subscribers first, so raising with no handlers attached is
        /// a no-op.
        /// </summary>
        private void OnUpdateStateChanged(EventArgs e)
        {
            if (StateChanged != null)
                StateChanged(this, e);
        }
        /// <summary>
        /// Raised only from the CaptionText setter, because the caption doubles as Name.
        /// </summary>
        public event EventHandler NameChangedEvent;

        protected void OnNameChanged()
        {
            if (NameChangedEvent != null)
                NameChangedEvent(this, EventArgs.Empty);
        }

        /// <summary>
        /// Drops every subscriber of both events by nulling the delegate fields. The object holds
        /// no fonts or images between calls, so there is nothing else to release here.
        /// </summary>
        public void Dispose()
        {
            StateChanged = null;
            NameChangedEvent = null;
        }

        #endregion Events

        #region Variables

        /// <summary>
        /// Summary ID
        /// </summary>
        private int _id;
        /// <summary>
        /// Summary message set ID
        /// </summary>
        private int _messageSetID;
        /// <summary>
        /// Summary display style
        /// </summary>
        private MessageDisplayStyle _displayStyle;
        /// <summary>
        /// Summary width
        /// </summary>
        private int _overallWidth;
        /// <summary>
        /// Summary fit width as possible
        /// </summary>
        private bool _fitWidth;
        /// <summary>
        /// Summary caption
        /// </summary>
        private string _captionText;
        /// <summary>
        /// Summary caption justification
        /// </summary>
        private TextJustification _captionJustification;
        /// <summary>
        /// Summary caption text color
        /// </summary>
        private Color _captionTextColor;
        /// <summary>
        /// Summary caption background color
        /// </summary>
        private Color _captionBackgroundColor;
        /// <summary>
        /// Summary caption font name
        /// </summary>
        private string _captionFontName;
        /// <summary>
        /// Summary caption font size
        /// </summary>
        private float _captionFontSize;
        /// <summary>
        /// Summary message
        /// </summary>
        private string _messageText;
        /// <summary>
        /// Summary message justification
        /// </summary>
        private TextJustification _messageJustification;
        /// <summary>
        /// Summary message text color
        /// </summary>
        private Color _messageTextColor;
        /// <summary>
        /// Summary message background color
        /// </summary>
        private Color _messageBackgroundColor;
        /// <summary>
        /// Summary message font name
        /// </summary>
        private string _messageFontName;
        /// <summary>
        /// Summary message font size
        /// </summary>
        private float _messageFontSize;
        /// <summary>
        /// Summary message icon
        /// </summary>
        private MessageIcon _messageIcon;
        /// <summary>
        /// Summary icon size
        /// </summary>
        private IconSize _iconSize;
        /// <summary>
        /// Summary icon file
        /// </summary>
        private string _iconFile;
        /// <summary>
        /// Summary measured size F
        /// </summary>
        private SizeF _measuredSizeF = SizeF.Empty;
        /// <summary>
        /// Summary update required
        /// </summary>
        private bool _updateRequired;
        /// <summary>
        /// Summary is visible
        /// </summary>
        private bool _isVisible;

        #endregion Variables

        #region Properties
        #region Get Only Properties
        /// <summary>
        /// Summary ID
        /// </summary>
        public virtual int ID
        {
            // Like every styled property below, the setter returns early on an equal value, so a
            // no-op assignment never sets UpdateRequired or raises StateChanged.
            get { return _id; }
            set
            {
                if (_id == value)
                    return;
                _id = value;
                UpdateRequired = true;
            }
        }

        /// <summary>
        /// Summary message set ID
        /// </summary>
        public int MessageSetID
        {
            get { return _messageSetID; }
            // The default constructor leaves this at -1, while the other constructors assign it
            // through this setter.
            set
            {
                if (_messageSetID == value)
                    return;
                _messageSetID = value;
                UpdateRequired = true;
            }
        }

        /// <summary>
        /// Summary display style
        /// </summary>
        public virtual MessageDisplayStyle DisplayStyle
        {
            get { return _displayStyle; }
            set
            {
                if (_displayStyle == value)
                    return;
                _displayStyle = value;
                UpdateRequired = true;
            }
        }
        /// <summary>
        /// Summary width
        /// </summary>
        public virtual int OverallWidth
        {
            // Stored unscaled. PaintMessage multiplies it by scaleX, and it is ignored while
            // FitWidth is true.
            get { return _overallWidth; }
            set
            {
                if (_overallWidth == value)
                    return;
                _overallWidth = value;
                UpdateRequired = true;
            }
        }
        /// <summary>
        /// Summary fit width as possible
        /// </summary>
        public virtual bool FitWidth
        {
            // When true, PaintMessage and MeasureMessage take the width from the measured caption
            // and text instead of OverallWidth.
            get { return _fitWidth; }
            set
            {
                if (_fitWidth == value)
                    return;
                _fitWidth = value;
                UpdateRequired = true;
            }
        }
        /// <summary>
        /// Summary caption list
        /// </summary>
        public virtual string CaptionText
        {
            get { return _captionText; }
            set
            {
                // The caption is also the message's Name, so changing it raises NameChangedEvent after
                // the update flag is set.
                if (_captionText == value)
                    return;
                _captionText = value;
                UpdateRequired = true;
                OnNameChanged();
            }
        }
        /// <summary>
        /// Summary ca caption justification
        /// </summary>
        public virtual TextJustification CaptionJustification
        {
            get { return _captionJustification; }
            set
            {
                if (_captionJustification == value)
                    return;
                _captionJustification = value;
                UpdateRequired = true;
            }
        }
        /// <summary>
        /// Summary caption text color
        /// </summary>
        public virtual Color CaptionTextColor
        {
            get { return _captionTextColor; }
            set
            {
                if (_captionTextColor == value)
                    return;
                _captionTextColor = value;
                UpdateRequired = true;
            }
        }
        /// <summary>
        /// Summary caption background color
        /// </summary>
        public virtual Color CaptionBackgroundColor
        {
            get { return _captionBackgroundColor; }
            set
            {
                if (_captionBackgroundColor == value)
                    return;
                _captionBackgroundColor = value;
                UpdateRequired = true;
            }
        }
        /// <summary>
        /// Summary caption font name
        /// </summary>
        public virtual string CaptionFontName
        {
            get { return _captionFontName; }
            set
            {
                if (_captionFontName == value)
                    return;
                _captionFontName = value;
                UpdateRequired = true;
            }
        }
        /// <summary>
        /// Summary caption font size
        /// </summary>
        public virtual float CaptionFontSize
        {
            get { return _captionFontSize; }
            set
            {
                if (_captionFontSize == value)
                    return;
                _captionFontSize = value;
                UpdateRequired = true;
            }
        }
        /// <summary>
        /// Summary message
        /// </summary>
        public virtual string MessageText
        {
            get { return _messageText; }
            set
            {
                if (_messageText == value)
                    return;
                _messageText = value;
                UpdateRequired = true;
            }
        }
        /// <summary>
        /// Summary message justification
        /// </summary>
        public virtual TextJustification MessageJustification
        {
            get { return _messageJustification; }
            set
            {
                if (_messageJustification == value)
                    return;
                _messageJustification = value;
                UpdateRequired = true;
            }
        }
        /// <summary>
        /// Summary message text color
        /// </summary>
        public virtual Color MessageTextColor
        {
            get { return _messageTextColor; }
            set
            {
                if (_messageTextColor == value)
                    return;
                _messageTextColor = value;
                UpdateRequired = true;
            }
        }
        /// <summary>
        /// Summary message background color
        /// </summary>
        public virtual Color MessageBackgroundColor
        {
            get { return _messageBackgroundColor; }
            set
            {
                if (_messageBackgroundColor == value)
                    return;
                _messageBackgroundColor = value;
                UpdateRequired = true;
            }
        }
        /// <summary>
        /// Summary message font name
        /// </summary>
        public virtual string MessageFontName
        {
            get { return _messageFontName; }
            set
            {
                if (_messageFontName == value)
                    return;
                _messageFontName = value;
                UpdateRequired = true;
            }
        }
        /// <summary>
        /// Summary message font size
        /// </summary>
        public virtual float MessageFontSize
        {
            get { return _messageFontSize; }
            set
            {
                if (_messageFontSize == value)
                    return;
                _messageFontSize = value;
                UpdateRequired = true;
            }
        }
        /// <summary>
        /// Summary message icon
        /// </summary>
        public virtual MessageIcon Icon
        {
            get { return _messageIcon; }
            set
            {
                if (_messageIcon == value)
                    return;
                _messageIcon = value;
                UpdateRequired = true;
            }
        }
        /// <summary>
        /// Summary icon file
        /// </summary>
        public virtual string IconFile
        {
            get { return _iconFile; }
            set
            {
                if (_iconFile == value)
                    return;
                _iconFile = value;
                UpdateRequired = true;
            }
        }
        /// <summary>
        /// Summary icon size
        /// </summary>
        public virtual IconSize IconSize
        {
            get { return _iconSize; }
            set
            {
                if (_iconSize == value)
                    return;
                _iconSize = value;
                UpdateRequired = true;
            }
        }
        #endregion Get Only Properties
        #region INameChanged Members

        /// <summary>
        /// Summary name
        /// </summary>
        public string Name
        {
            // Has no setter of its own; renaming goes through CaptionText, which raises
            // NameChangedEvent.
            get { return _captionText; }
        }
        #endregion  INameChanged Members

        /// <summary>
        /// Summary update required
        /// </summary>
        public bool UpdateRequired
        {
            // Has no equality check, unlike the other setters, so even setting the same value
            // raises StateChanged.
            get { return _updateRequired; }
            set
            {
                _updateRequired = value;
                OnUpdateStateChanged(EventArgs.Empty);
            }
        }

        /// <summary>
        /// Summary is visible
        /// </summary>
        public bool IsVisible
        {
            // Changing visibility neither marks the message for update nor raises any event.
            get { return _isVisible; }
            set
            {
                if (_isVisible == value)
                    return;
                _isVisible = value;
            }
        }
        #endregion Peroperties

        #region Constructors

        /// <summary>
        /// Summary constructor
        /// </summary>
        public Message()
        {
            // SetDefaults supplies the styling. The ID, set ID and texts are set here because
            // SetDefaults does not touch them. FitWidth and UpdateRequired keep their false
            // defaults.
            _id = 0;
            SetDefaults();
            _messageSetID = -1;
            _captionText = string.Empty;
            _messageText = string.Empty;
        }
        /// <summary>
        /// Summary constructor
        /// </summary>
        /// <param name="id">Summary message ID</param>
        /// <param name="messageSetID">Summary container display set ID</param>
        /// <param name="captionText">Summary caption</param>
        /// <param name="messageText">Summary message</param>
        public Message(int id, int messageSetID, string captionText, string messageText)
        {
            _id = id;
            _captionText = captionText;
            // This goes through the property, so any set ID other than the field's starting 0 sets
            // UpdateRequired to true. For example, 5 marks the new message dirty, while 0 returns
            // early and leaves it clean.
            MessageSetID = messageSetID;
            _messageText = messageText;
            // Runs after the texts are stored, and only overwrites styling fields, so the passed
            // ID, set ID, caption and text survive.
            SetDefaults();
        }
        /// <summary>
        /// Summary constructor
        /// </summary>
        /// <param name="id">Summary message ID</param>
        /// <param name="messageSetID">Summary container display set ID</param>
        /// <param name="captionText">Summary caption</param>
        /// <param name="messageText">Summary message</param>
        /// <param name="options">Summary definition options</param>
        public Message(int id, int messageSetID, string captionText, string messageText, MessageEditOptions options)
        {
            // Takes all styling from options, which must not be null, and does not call
            // SetDefaults. FitWidth is not copied and stays false.
            _id = id;
            _messageTextColor = options.MessageTextColor;
            _captionTextColor = options.CaptionTextColor;
            _captionBackgroundColor = options.CaptionBackgroundColor;
            _messageText = messageText;
            _messageFontName = options.MessageFontName;
            _messageJustification = options.MessageJustification;
            _iconFile = options.IconFile;
            _captionFontSize = options.CaptionFontSize;
            _messageFontSize = options.MessageFontSize;
            _captionFontName = options.CaptionFontName;
            _displayStyle = options.DisplayStyle;
            _captionJustification = options.CaptionJustification;
            _overallWidth = options.OverallWidth;
            _iconSize = options.IconSize;
            _messageBackgroundColor = options.MessageBackgroundColor;
            _captionText = captionText;
            // As in the other constructor, a non-zero set ID goes through the setter and leaves
            // the message marked as needing an update.
            MessageSetID = messageSetID;
            _messageIcon = options.Icon;
        }

        #endregion Constructors

        #region Methods

        /// <summary>
        /// Summary create a message
        /// </summary>
        private void SetDefaults()
        {
            // Writes only styling fields directly, so no events fire. The ID, set ID, caption,
            // text, FitWidth and visibility are left as they are.
            _displayStyle = MessageDisplayStyle.CaptionAndText;
            _iconFile = string.Empty;
            _messageJustification = TextJustification.TopLeft;
            _messageIcon = MessageIcon.None;
            _messageFontSize = 10.0f;
            _captionTextColor = Color.Black;
            _messageBackgroundColor = Color.White;
            _messageFontName = "Copperplate Gothic Light";
            _captionFontSize = 10.0f;
            _iconSize = IconSize.Size32X32;
            _captionJustification = TextJustification.TopLeft;
            _messageTextColor = Color.Black;
            _overallWidth = 400;
            _captionFontName = "Copperplate Gothic Light";
            _captionBackgroundColor = Color.CornflowerBlue;
        }

        /// <summary>
        /// Summary reset the update state
        /// </summary>
        public void ResetUpdateState()
        {
            // Clears the flag without going through the UpdateRequired setter, so StateChanged is
            // not raised.
            _updateRequired = false;
        }

        /// <summary>
        /// Summary release the event handlers of the message
        /// </summary>
        public void ReleaseAndNotify()
        {
            // Removes every handler from both events and then suppresses finalization for this
            // object.
            ReleaseEventHandlers(true);
            GC.SuppressFinalize(this);
        }
        /// <summary>
        /// Summary release the event handlers
        /// </summary>
        /// <param name="bRelease">Summary release the handlers</param>
        public void ReleaseEventHandlers(bool bRelease)
        {
            // Passing false does nothing at all.
            if (!bRelease)
                return;
            if (StateChanged != null)
            {
                // GetInvocationList returns a separate array, so removing handlers while looping
                // over it does not disturb the iteration.
                foreach (EventHandler item in StateChanged.GetInvocationList())
                    StateChanged -= item;
            }
            if (NameChangedEvent != null)
            {
                foreach (EventHandler item in NameChangedEvent.GetInvocationList())
                    NameChangedEvent -= item;
            }
        }
        /// <summary>
        /// Summary show the message
        /// </summary>
        /// <param name="hOwner">Summary owner</param>
        /// <param name="visualStyle">Summary visual style</param>
        public void ShowDialog(IWin32Window hOwner, VisualStyle visualStyle)
        {
            // Uses only the caption and text with the information icon and a single OK button. The
            // colours, fonts, custom icon and width are not applied to the dialog.
            IconMessageBox dlg = new IconMessageBox(_captionText, _messageText, DefaultIcons.Information, System.Windows.Forms.MessageBoxButtons.OK);
            dlg.InitializeDialogStyle(visualStyle);
            // With no owner window, the dialog is shown through the overload that takes none.
            if (hOwner != null)
                dlg.ShowDialogWorkbench(hOwner);
            else
                dlg.ShowDialogWorkbench();
        }
        /// <summary>
        /// Summary draw the message text in a box
        /// </summary>
        /// <param name="g">Summary graphics</param>
        /// <param name="maxWidth">Summary maximum text width</param>
        /// <param name="topLeftPoint">Summary top left point</param>
        /// <param name="points">Summary points</param>
        public void DrawMessageText(Graphics g, int maxWidth, PointF topLeftPoint, List<PointF> points)
        {
            // Sizes a plain white box around the text using a fixed 10-point font, whose name
            // comes from the string resolver rather than MessageFontName. The measured text is
            // wrapped at maxWidth.
            StringFormat sfMessage = new StringFormat();
            sfMessage.Alignment = StringAlignment.Near;
            Font fntMessage = new Font(StringResolver.GetString(13859), 10.0f, System.Drawing.FontStyle.Regular);
            SizeF szMessage = g.MeasureString(MessageText, fntMessage, maxWidth, sfMessage);
            // Pads the measured text by 26 on each axis. For example, a 100 by 20 text gives a 126
            // by 46 box anchored at topLeftPoint.
            RectangleF messageArea = new RectangleF(topLeftPoint.X, topLeftPoint.Y, szMessage.Width + 26, szMessage.Height + 26);

            using (SolidBrush solidBrush = new SolidBrush(Color.White))
                g.FillRectangle(solidBrush, messageArea);
            g.DrawRectangle(Pens.Black, messageArea.X, messageArea.Y, messageArea.Width, messageArea.Height);

            // The text is inset 4 units from the box corner and drawn with the same font used for
            // measuring, which is disposed right after.
            g.DrawString(MessageText, fntMessage, Brushes.Black, topLeftPoint.X + 4, topLeftPoint.Y + 4);
            fntMessage.Dispose();
            fntMessage = null;
        }
        /// <summary>
        /// Summary draw a message
        /// </summary>
        /// <param name="g">Summary graphics</param>
        /// <param name="topLeftPoint">Summary top left point</param>
        /// <param name="rootPath">Summary folder of custom icon files</param>
        /// <param name="scaleX">Summary horizontal scale</param>
        /// <param name="scaleY">Summary vertical scale</param>
        /// <param name="thickOutline">Summary draw a thick outline</param>
        /// <returns>Summary height of the drawn message</returns>
        public float PaintMessage(Graphics g, PointF topLeftPoint, string rootPath, float scaleX, float scaleY, bool thickOutline)
        {
            // Lays out and draws the whole message at topLeftPoint, scaled by scaleX and scaleY.
            // It builds fonts, works out the width, places the icon, measures the body text and
            // fills the regions for the display style. It then outlines the result, caches the
            // size and returns the drawn height. Built-in icons come from the shared image list;
            // custom icons are loaded from disk for this call only.
            ImageList iconImages = MessageImages.Icons;
            // Sets the hint on the caller's Graphics and does not restore it, so later drawing on
            // the same Graphics keeps anti-aliased grid-fit text.
            g.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAliasGridFit;

            Font fntCaption = null;
            Font fntMessage = null;
            StringFormat sfMessage = new StringFormat(StringFormatFlags.NoWrap);

            // Starts at 0 when fitting, so the measured caption and text decide the width.
            // Otherwise it is the stored width scaled and truncated; for example, 400 at scaleX
            // 1.5 gives 600.
            float fMessageWidth = (FitWidth) ? 0 : (int)(_overallWidth * scaleX);

            // A caption font is needed for both styles that show a caption. A null name becomes
            // Arial and a zero size becomes 10, and both repairs are written into the fields
            // without raising any event.
            if (_displayStyle != MessageDisplayStyle.TextOnly)
            {
                if (_captionFontName == null)
                    _captionFontName = "Arial";
                try
                {
                    if (_captionFontSize == 0.0f)
                        _captionFontSize = 10.0f;
                    fntCaption = new Font(CaptionFontName, CaptionFontSize, System.Drawing.FontStyle.Regular);
                }
                catch
                {
                    // If the font cannot be created, Arial at 10 points is used so drawing still
                    // proceeds.
                    fntCaption = new Font("Arial", 10.0f, System.Drawing.FontStyle.Regular);
                }
            }
            if (_displayStyle != MessageDisplayStyle.CaptionOnly)
            {
                // Unlike the caption path, this repair goes through the MessageFontName setter, so
                // a null message font name marks the message for update and raises StateChanged
                // during painting.
                if (MessageFontName == null)
                    MessageFontName = "Arial";
                try
                {
                    if (_messageFontSize == 0.0f)
                        _messageFontSize = 10.0f;
                    fntMessage = new Font(MessageFontName, MessageFontSize, System.Drawing.FontStyle.Regular);
                }
                catch
                {
                    fntMessage = new Font("Arial", 10.0f, System.Drawing.FontStyle.Regular);
                }
            }

            float captionHeight;
            // In TextOnly style there is no caption font, so the caption height stays 0 and the
            // body starts at the top edge. Fonts themselves are not scaled, only positions and
            // widths.
            if (fntCaption != null)
            {
                SizeF sz = g.MeasureString(_captionText, fntCaption);
                // In fit mode the caption sets the starting width with 26 units of padding; for
                // example, a 150-wide caption gives 176.
                if (FitWidth)
                    fMessageWidth = sz.Width + 26;
                captionHeight = sz.Height;
            }
            else
            {
                captionHeight = 0.0f;
            }


            // This is the x position where the body text starts. It begins 4 scaled units in and
            // is pushed right past the icon below.
            float fX = topLeftPoint.X + 4 * scaleX;

            // Get image for the icon
            Image imgIcon = null;

            RectangleF iconRect = new RectangleF();

            // The IconSize enum value is used as the icon's pixel size and scaled per axis. For
            // example Size32X32 at scaleX 2 gives 64 pixels wide.
            int iconSizeY = (int)((int)_iconSize * scaleY);
            int iconSizeX = (int)((int)_iconSize * scaleX);
            float fIconSizeX = 0.0f;
            if (_messageIcon != MessageIcon.None)
            {
                // Reserves the icon width plus a 4-unit gap for text layout; for example, a
                // 32-pixel icon at scale 1 reserves 36.
                fIconSizeX = iconSizeX + 4 * scaleX;

                float iconPositionX = topLeftPoint.X + 4 * scaleX;
                float iconPositionY = topLeftPoint.Y + 4 * scaleY;
                // With both caption and text shown, the icon sits below the caption band; in
                // TextOnly style it stays at the top. CaptionOnly style never draws it.
                if (DisplayStyle == MessageDisplayStyle.CaptionAndText)
                    iconPositionY += (captionHeight + 4 * scaleY);

                iconRect = new RectangleF(iconPositionX, iconPositionY, iconSizeX, iconSizeY);

                fX += iconSizeX + 4 * scaleX;

                // The index is only used for built-in icons; the custom branch ignores it.
                int index = MessageIconExtensions.GetIndex(_messageIcon);

                // A custom icon file is looked up relative to rootPath first. Any failure to find
                // or load it is swallowed and leaves the image null, so the message is drawn
                // without an icon.
                if (Icon == MessageIcon.Custom)
                {
                    try
                    {
                        string fileName = ResolveFilename(IconFile, rootPath);
                        if (File.Exists(fileName))
                            imgIcon = Image.FromFile(fileName);
                    }
                    catch
                    {
                        // Consume any errors
                    }
                }
                else if (Icon != MessageIcon.None && index >= 0 && iconImages != null && iconImages.Images.Count > index)
                {
                    // The index is checked against the image list's count before use, so an
                    // unknown icon draws nothing instead of throwing.
                    imgIcon = iconImages.Images[index];
                }
            }

            // Message text
            float messageTextWidth;
            float messageTextHeight;
            if (fntMessage != null)
            {
                // Fit mode widens the box when the icon, the unwrapped text and 26 units of
                // padding need more than the caption did. For example, with width 176, an icon
                // reserve of 36 and text 200 wide, the needed 262 replaces 176. The text layout
                // width then becomes 262 - 36 + 52 + 33 = 311.
                if (FitWidth)
                {
                    SizeF szMessage = g.MeasureString(MessageText, fntMessage);
                    float tempWidth = fIconSizeX + szMessage.Width;

                    if (fMessageWidth < tempWidth + 26)
                        fMessageWidth = tempWidth + 26;
                    messageTextHeight = szMessage.Height;
                    messageTextWidth = fMessageWidth - fIconSizeX + 26 * 2 + 33;
                }
                else
                {
                    // With a fixed width, the text gets what is left after the icon reserve and 26
                    // scaled units of padding. For example, 400 - 36 - 26 = 338 at scale 1, and it
                    // is measured with the no-wrap format at that width.
                    messageTextWidth = fMessageWidth - fIconSizeX - 26 * scaleX;
                    SizeF sz = g.MeasureString(MessageText, fntMessage, (int)messageTextWidth, sfMessage);
                    messageTextHeight = sz.Height;
                }
            }
            else
            {
                messageTextHeight = 0.0f;
                messageTextWidth = 0.0f;
            }

            float fIconTopToMessage = 0.0f;

            // When the text is shorter than the icon, the body is made icon-high and the text is
            // centred against it. For example, a 32-pixel icon and 20-high text give an offset of
            // 6 and a height of 32.
            if (_messageIcon != MessageIcon.None && messageTextHeight < iconSizeY)
            {
                fIconTopToMessage = (iconSizeY - messageTextHeight) / 2.0f;
                messageTextHeight = iconSizeY;
            }

            g.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.High;

            // The body gets 26 scaled units of vertical padding and the caption band gets 4. These
            // are the same figures MeasureMessage uses at scale 1.
            float fMessageBodyHeight = messageTextHeight + 26 * scaleY;
            float fHeaderBottom = captionHeight + 4 * scaleY;
            float fMessageHeight = 0.0f;

            RectangleF messageTextArea;
            MessageDisplayStyle style = DisplayStyle;
            switch (style)
            {
                // Draws the caption band, then the body directly beneath it. The total height is
                // the band plus the body.
                case MessageDisplayStyle.CaptionAndText:
                    using (SolidBrush solidBrush = new SolidBrush(_captionBackgroundColor))
                        g.FillRectangle(solidBrush, topLeftPoint.X, topLeftPoint.Y, fMessageWidth, fHeaderBottom);

                    using (SolidBrush brushText = new SolidBrush(_captionTextColor))
                    {
                        // These caption offsets are not scaled, unlike the icon and body margins.
                        float textPositionX = topLeftPoint.X + 4;
                        float textPositionY = topLeftPoint.Y + 3;
                        float width = fMessageWidth - 26;
                        float lineHeight = 0.0f;
                        List<float> lineWidths = null;
                        // MeasureString fills lineHeight and lineWidths by reference. The draw
                        // call needs both, so the measure must come first.
                        GraphicsUtility.MeasureString(g, _captionText, fntCaption, ref lineHeight, ref lineWidths);
                        GraphicsUtility.DrawVerticallyAlignedString(g, _captionText, fntCaption, brushText, textPositionX, textPositionY, width, _captionJustification, lineHeight, lineWidths);
                    }

                    using (SolidBrush solidBrush = new SolidBrush(_messageBackgroundColor))
                        g.FillRectangle(solidBrush, topLeftPoint.X, topLeftPoint.Y + fHeaderBottom, fMessageWidth, fMessageBodyHeight);
                    if (imgIcon != null)
                        g.DrawImage(imgIcon, iconRect);

                    // Text starts 4 units below the band plus any centring offset, to the right of
                    // the icon.
                    messageTextArea = new RectangleF(fX, topLeftPoint.Y + fHeaderBottom + 4 + fIconTopToMessage, messageTextWidth, messageTextHeight);
                    using (SolidBrush brush = new SolidBrush(_messageTextColor))
                        GraphicsUtility.DrawString(g, messageTextArea, fntMessage, brush, MessageText, MessageJustification, 1.0f, 0.0f, 0.0f);

                    fMessageHeight = fHeaderBottom + fMessageBodyHeight;
                    break;
                // The caption band alone is 4 units taller than in CaptionAndText style. No icon
                // or body is drawn.
                case MessageDisplayStyle.CaptionOnly:
                    fHeaderBottom += 4;
                    using (SolidBrush solidBrush = new SolidBrush(_captionBackgroundColor))
                        g.FillRectangle(solidBrush, topLeftPoint.X, topLeftPoint.Y, fMessageWidth, fHeaderBottom);

                    using (SolidBrush brushText = new SolidBrush(_captionTextColor))
                    {
                        float textPositionX = topLeftPoint.X + 4;
                        float textPositionY = topLeftPoint.Y + 4;
                        float width = fMessageWidth - 26;
                        float lineHeight = 0.0f;
                        List<float> lineWidths = null;
                        GraphicsUtility.MeasureString(g, _captionText, fntCaption, ref lineHeight, ref lineWidths);
                        GraphicsUtility.DrawVerticallyAlignedString(g, _captionText, fntCaption, brushText, textPositionX, textPositionY, width, _captionJustification, lineHeight, lineWidths);
                    }
                    fMessageHeight = fHeaderBottom;
                    break;
                // The caption height is 0 here because no caption font was built, so the body
                // fills from the top.
                case MessageDisplayStyle.TextOnly:
                    using (SolidBrush solidBrush = new SolidBrush(_messageBackgroundColor))
                        g.FillRectangle(solidBrush, topLeftPoint.X, topLeftPoint.Y + captionHeight, fMessageWidth, fMessageBodyHeight);

                    if (imgIcon != null)
                        g.DrawImage(imgIcon, iconRect);

                    messageTextArea = new RectangleF(fX, topLeftPoint.Y + captionHeight + 4f + fIconTopToMessage, messageTextWidth, messageTextHeight);
                    using (SolidBrush brush = new SolidBrush(_messageTextColor))
                        GraphicsUtility.DrawString(g, messageTextArea, fntMessage, brush, MessageText, MessageJustification, 1.0f, 0.0f, 0.0f);
                    fMessageHeight = fMessageBodyHeight;
                    break;
            }
            // The outline width scales with scaleX only; for example, a thick outline at scaleX 2
            // is 6 units wide.
            float fOutlineWidth = scaleX * ((thickOutline) ? 3.0f : 1.0f);
            using (Pen outlinePen = new Pen(Color.Black, fOutlineWidth))
                g.DrawRectangle(outlinePen, topLeftPoint.X, topLeftPoint.Y, fMessageWidth, fMessageHeight);
            if (fntCaption != null)
            {
                fntCaption.Dispose();
                fntCaption = null;
            }
            if (fntMessage != null)
            {
                fntMessage.Dispose();
                fntMessage = null;
            }
            // Caches the scaled size, so a later GetMeasuredSize returns this value rather than an
            // unscaled measurement.
            _measuredSizeF = new SizeF(fMessageWidth, fMessageHeight);
            // Only a custom icon was loaded by this call; built-in icons belong to the shared
            // image list and are not disposed.
            if (Icon == MessageIcon.Custom && imgIcon != null)
            {
                imgIcon.Dispose();
                imgIcon = null;
            }

            // Only the height is returned; the width is available through the cached size.
            return fMessageHeight;
        }

        #region Initialize Reader

        /// <summary>
        /// Summary initialize from a file
        /// </summary>
        /// <param name="xmlReader">Summary xml reader</param>
        public void InitializeReader(MlReader xmlReader)
        {
            // Reads the ID, set ID, display style, fit flag and width with keys looked up from the
            // string resolver. Fields are assigned directly, so no events fire and UpdateRequired
            // is untouched.
            _id = xmlReader.ReadInt32(StringResolver.GetString(13243));
            _messageSetID = xmlReader.ReadInt32(StringResolver.GetString(13240));
            _displayStyle = MessageDisplayStyleClass.Parse(xmlReader.ReadString(StringResolver.GetString(13195)));
            _fitWidth = xmlReader.ReadBoolean(StringResolver.GetString(13214));
            _overallWidth = xmlReader.ReadInt32(StringResolver.GetString(1260));
        }

        #endregion Initialize Reader

        #region File Import

        /// <summary>
        /// Summary import a file
        /// </summary>
        /// <param name="xmlReader">Summary xml reader</param>
        /// <param name="sElementName">Summary element name</param>
        /// <returns>Summary import a message</returns>
        public bool Import(MlReader xmlReader, string sElementName)
        {
            // Handles one child element per call and returns whether it recognised and consumed
            // it. Both the caption and the message text accept two alternative element names.
            // Every value goes straight into its field, so nothing is raised during loading.
            bool ret = true;
            if (string.Equals(sElementName, StringResolver.GetString(7465), StringComparison.Ordinal) || string.Equals(sElementName, StringResolver.GetString(6445), StringComparison.Ordinal))
            {
                // Import sets the fields directly, so loading raises neither StateChanged nor
                // NameChangedEvent.
                _captionText = xmlReader.ReadElementString(sElementName);
            }
            else if (string.Equals(sElementName, StringResolver.GetString(6404), StringComparison.Ordinal))
            {
                _captionTextColor = XmlReaderWriterExtensions.ReadColor(xmlReader, sElementName);
            }
            else if (string.Equals(sElementName, StringResolver.GetString(5768), StringComparison.Ordinal))
            {
                _captionBackgroundColor = XmlReaderWriterExtensions.ReadColor(xmlReader, sElementName);
            }
            else if (string.Equals(sElementName, StringResolver.GetString(4617), StringComparison.Ordinal))
            {
                _captionJustification = JustificationConverter.Parse(xmlReader.ReadElementString(sElementName));
            }
            else if (string.Equals(sElementName, StringResolver.GetString(5015), StringComparison.Ordinal))
            {
                _captionFontName = xmlReader.ReadElementString(sElementName);
            }
            else if (string.Equals(sElementName, StringResolver.GetString(60658), StringComparison.Ordinal))
            {
                _captionFontSize = xmlReader.ReadElementSingle(sElementName);
            }
            else if (string.Equals(sElementName, StringResolver.GetString(59830), StringComparison.Ordinal) || string.Equals(sElementName, StringResolver.GetString(59965), StringComparison.Ordinal))
            {
                _messageText = xmlReader.ReadElementString(sElementName);
            }
            else if (string.Equals(sElementName, StringResolver.GetString(60238), StringComparison.Ordinal))
            {
                _messageTextColor = XmlReaderWriterExtensions.ReadColor(xmlReader, sElementName);
            }
            else if (string.Equals(sElementName, StringResolver.GetString(57495), StringComparison.Ordinal))
            {
                _messageBackgroundColor = XmlReaderWriterExtensions.ReadColor(xmlReader, sElementName);
            }
            else if (string.Equals(sElementName, StringResolver.GetString(57582), StringComparison.Ordinal))
            {
                _messageJustification = JustificationConverter.Parse(xmlReader.ReadElementString(sElementName));
            }
            else if (string.Equals(sElementName, StringResolver.GetString(57540), StringComparison.Ordinal))
            {
                _messageFontName = xmlReader.ReadElementString(sElementName);
            }
            else if (string.Equals(sElementName, StringResolver.GetString(58303), StringComparison.Ordinal))
            {
                _messageFontSize = xmlReader.ReadElementSingle(sElementName);
            }
            else if (string.Equals(sElementName, StringResolver.GetString(58262), StringComparison.Ordinal))
            {
                _messageIcon = MessageIconClass.Parse(xmlReader.ReadElementString(sElementName));
            }
            else if (string.Equals(sElementName, StringResolver.GetString(65028), StringComparison.Ordinal))
            {
                _iconFile = xmlReader.ReadElementString(sElementName);
            }
            else if (string.Equals(sElementName, StringResolver.GetString(65035), StringComparison.Ordinal))
            {
                _iconSize = IconSizeClass.Parse(xmlReader.ReadElementString(sElementName));
            }
            else
            {
                // An unrecognised name reads nothing, so the caller keeps the reader position and
                // can deal with the element itself.
                ret = false;
            }

            return ret;
        }
        #endregion File Import

        #region File Export

        /// <summary>
        /// Summary export a file
        /// </summary>
        /// <param name="xmlWriter">Summary xml writer</param>
        /// <param name="sElementName">Summary element name</param>
        public void WriteToXml(XmlWriter xmlWriter, string sElementName)
        {
            // All attributes are written before any child element, as XmlWriter requires
            // attributes to come before element content.
            xmlWriter.WriteStartElement(sElementName);

            xmlWriter.WriteAttributeString(StringResolver.GetString(51374), _id.ToString());
            xmlWriter.WriteAttributeString(StringResolver.GetString(53046), _messageSetID.ToString());
            xmlWriter.WriteAttributeString(StringResolver.GetString(63085), _overallWidth.ToString());
            xmlWriter.WriteAttributeString(StringResolver.GetString(61955), FitWidth.ToString());
            xmlWriter.WriteAttributeString(StringResolver.GetString(51316), MessageDisplayStyleExtensions.GetStringValue(_displayStyle));
            xmlWriter.WriteElementString(StringResolver.GetString(53008), _captionText);
            // Colours are stored as their ARGB integer in text form.
            xmlWriter.WriteElementString(StringResolver.GetString(51287), _captionTextColor.ToArgb().ToString());
            xmlWriter.WriteElementString(StringResolver.GetString(51241), _captionBackgroundColor.ToArgb().ToString());
            // Justification is written as the enum name and read back through
            // JustificationConverter.Parse.
            xmlWriter.WriteElementString(StringResolver.GetString(51225), _captionJustification.ToString());
            xmlWriter.WriteElementString(StringResolver.GetString(53150), _captionFontName);
            // Font sizes are written with the invariant culture's number format.
            xmlWriter.WriteElementString(StringResolver.GetString(63737), _captionFontSize.ToString(System.Globalization.CultureInfo.InvariantCulture));
            xmlWriter.WriteElementString(StringResolver.GetString(53197), _messageText);
            xmlWriter.WriteElementString(StringResolver.GetString(64142), _messageTextColor.ToArgb().ToString());
            xmlWriter.WriteElementString(StringResolver.GetString(63180), _messageBackgroundColor.ToArgb().ToString());
            xmlWriter.WriteElementString(StringResolver.GetString(61992), _messageJustification.ToString());
            xmlWriter.WriteElementString(StringResolver.GetString(50203), _messageFontName);
            xmlWriter.WriteElementString(StringResolver.GetString(63645), _messageFontSize.ToString(System.Globalization.CultureInfo.InvariantCulture));
            // The icon and icon size are written through their extension string helpers, which
            // pair with the Parse methods used in Import.
            xmlWriter.WriteElementString(StringResolver.GetString(63789), MessageIconExtensions.GetStringValue(_messageIcon));
            xmlWriter.WriteElementString(StringResolver.GetString(51218), _iconFile);
            xmlWriter.WriteElementString(StringResolver.GetString(63004), IconSizeExtensions.GetStringValue(_iconSize));

            xmlWriter.WriteEndElement();
        }
        #endregion File Export

        /// <summary>
        /// Summary measure the size of a message
        /// </summary>
        /// <param name="g">Summary graphics</param>
        /// <returns>Summary measure the size of a message</returns>
        public SizeF MeasureSize(Graphics g) => GetMeasuredSize(g);

        /// <summary>
        /// Measures only when the cache is empty. A message that measured 0 by 0 is therefore
        /// measured again on each call, and any other cached size is returned even after properties
        /// change.
        /// </summary>
        public SizeF GetMeasuredSize(Graphics g)
        {
            if (_measuredSizeF == SizeF.Empty)
                MeasureMessage(g);
            return _measuredSizeF;
        }
        /// <summary>
        /// Summary measure the size of a message
        /// </summary>
        /// <param name="g">Summary graphics</param>
        public void MeasureMessage(Graphics g)
        {
            // Repeats PaintMessage's layout at scale 1 without drawing, and stores the unscaled
            // size in the same cache. A zero font size is not replaced here; the Font constructor
            // rejects it, so the Arial 10 fallback is used instead.
            Font fntCaption = null;
            Font fntMessage = null;
            float captionHeight = 0.0f;
            if (_displayStyle != MessageDisplayStyle.TextOnly)
            {
                if (_captionFontName == null)
                    _captionFontName = "Arial";
                try
                {
                    fntCaption = new Font(CaptionFontName, CaptionFontSize, System.Drawing.FontStyle.Regular);
                }
                catch
                {
                    fntCaption = new Font("Arial", 10.0f, System.Drawing.FontStyle.Regular);
                }
                if (fntCaption != null)
                {
                    SizeF sz = g.MeasureString(_captionText, fntCaption);
                    captionHeight = sz.Height;
                }
            }
            if (_displayStyle != MessageDisplayStyle.CaptionOnly)
            {
                if (MessageFontName == null)
                    MessageFontName = "Arial";
                try
                {
                    fntMessage = new Font(MessageFontName, MessageFontSize, System.Drawing.FontStyle.Regular);
                }
                catch
                {
                    fntMessage = new Font("Arial", 10.0f, System.Drawing.FontStyle.Regular);
                }
            }
            StringFormat sfMessage = new StringFormat(StringFormatFlags.NoWrap);
            // Icon sizes are the unscaled enum values, so a 32 by 32 icon counts as 32 on both
            // axes.
            int iconSizeY = (int)_iconSize;
            int iconSize = (int)_iconSize;

            // Uses the stored width unscaled; for example, a width of 400 stays 400 whatever scale
            // the last paint used.
            float fMessageWidth = (FitWidth) ? 0 : _overallWidth;
            if (fntCaption != null)
            {
                SizeF sz = g.MeasureString(_captionText, fntCaption);
                if (FitWidth)
                    fMessageWidth = sz.Width + 26;
                captionHeight = sz.Height;
            }
            else
            {
                captionHeight = 0;
            }
            float iconSizeX = 0.0f;
            if (_messageIcon != MessageIcon.None)
            {
                // Reserves the icon plus a 4-unit gap, matching PaintMessage at scale 1.
                iconSizeX = iconSize + 4;
            }

            float messageTextHeight;
            if (fntMessage != null)
            {
                if (FitWidth)
                {
                    SizeF szMessage = g.MeasureString(MessageText, fntMessage);
                    float tempWidth = (iconSizeX) + szMessage.Width;
                    if (fMessageWidth < tempWidth + 26)
                    {
                        fMessageWidth = tempWidth + 26;
                    }
                    messageTextHeight = szMessage.Height;
                }
                else
                {
                    // Leaves room for the icon and 26 units of padding; for example, 400 - 36 - 26
                    // = 338 for a 32-pixel icon.
                    float fWidthAdjust = fMessageWidth - (iconSizeX) - 26;
                    SizeF sz = g.MeasureString(MessageText, fntMessage, (int)fWidthAdjust, sfMessage);
                    messageTextHeight = sz.Height;
                }
            }
            else
            {
                messageTextHeight = 0;
            }

            // Text shorter than the icon is raised to icon height. No centring offset is kept
            // because nothing is drawn here.
            if (_messageIcon != MessageIcon.None && messageTextHeight < iconSizeY)
            {
                messageTextHeight = iconSizeY;
            }
            float fMessageBodyHeight = messageTextHeight + 26;
            float fHeaderBottom = captionHeight + 4;
            float fMessageHeight = 0.0f;
            MessageDisplayStyle style = DisplayStyle;
            switch (style)
            {
                case MessageDisplayStyle.CaptionAndText:
                    fMessageHeight = fHeaderBottom + fMessageBodyHeight;
                    break;
                case MessageDisplayStyle.CaptionOnly:
                    // Matches the extra 4 units the caption-only band gets when painted.
                    fHeaderBottom += 4;
                    fMessageHeight = fHeaderBottom;
                    break;
                case MessageDisplayStyle.TextOnly:
                    fMessageHeight = fMessageBodyHeight;
                    break;
            }
            if (fntCaption != null)
            {
                fntCaption.Dispose();
                fntCaption = null;
            }
            if (fntMessage != null)
            {
                fntMessage.Dispose();
                fntMessage = null;
            }
            // Overwrites any scaled size PaintMessage cached with this unscaled one.
            _measuredSizeF = new SizeF(fMessageWidth, fMessageHeight);
        }

        /// <summary>
        /// Summary resolve file name
        /// </summary>
        /// <param name="filename">Summary filename</param>
        /// <param name="rootPath">Summary root path</param>
        /// <returns>Summary resolve a file name</returns>
        private string ResolveFilename(string filename, string rootPath)
        {
            // Path.Combine returns filename unchanged when it is already rooted. If nothing exists
            // at the combined path, the name is returned as given, so the caller's own existence
            // check decides whether an icon is loaded.
            string path = Path.Combine(rootPath, filename);
            if (File.Exists(path))
                return path;
            return filename;
        }

        #endregion Methods
    }
}
