/*
 * Holds a diagnostic banner's display style, position, height and RTF text, and saves and loads
 * them either as a binary project stream (Write and Read) or as XML (WriteXml, then
 * InitializeReader and Import). A property setter that changes a value raises PropertyChangedEvent
 * with the old and new values and sets UpdateRequired, which in turn raises StateChanged. Read and
 * Write share one field order: Int16 version, position byte, display-style string, Int32 height,
 * RTF string. On XML load, the display style comes from the element's attribute in
 * InitializeReader, and each child element is then passed to Import.
 */
namespace EVRALIX.Project.Banners;

using System;
using System.Threading;
using System.Xml;
using EVRALIX.DataConverters;
using EVRALIX.Events;
using EVRALIX.IO;
using EVRALIX.Serialization;
using EVRALIX.Xml;

internal sealed class RtfDiagnosticBanner : IDSISerializer, IXmlReader, IXmlReaderPreProcess
{
    /// <summary>
    /// Written first by Write as an Int16; Read reads that value back but discards it, so loading
    /// never branches on the version.
    /// </summary>
    private static readonly short FILEVER = 5;

    /// <summary>
    /// Backing delegate for StateChanged, invoked on every assignment to UpdateRequired.
    /// </summary>
    private EventHandler UpdateStateChanged;

    private PropertyChangedHandler PropertyChanged;

    private DiagnosticBannerDisplay _displayStyle;

    private BannerPosition _position;

    private int _height;

    private string _rtf;

    private bool _updateRequired;

    public event EventHandler StateChanged
    {
        // Lock-free subscription: it combines value into a snapshot and publishes the result only
        // if the field still equals that snapshot, otherwise it retries with the newer delegate,
        // so concurrent adds are not lost.
        add
        {
            EventHandler currentHandler = this.UpdateStateChanged;
            EventHandler previousHandler;
            do
            {
                previousHandler = currentHandler;
                EventHandler newHandler = (EventHandler)Delegate.Combine(previousHandler, value);
                currentHandler = Interlocked.CompareExchange(ref this.UpdateStateChanged, newHandler, previousHandler);
            } while (currentHandler != previousHandler);
        }
        // Same compare-and-swap retry loop as add, using Delegate.Remove instead of Combine.
        remove
        {
            EventHandler currentHandler = this.UpdateStateChanged;
            EventHandler previousHandler;
            do
            {
                previousHandler = currentHandler;
                EventHandler newHandler = (EventHandler)Delegate.Remove(previousHandler, value);
                currentHandler = Interlocked.CompareExchange(ref this.UpdateStateChanged, newHandler, previousHandler);
            } while (currentHandler != previousHandler);
        }
    }

    private void OnUpdateStateChanged(EventArgs e)
    {
        if (this.UpdateStateChanged != null)
        {
            this.UpdateStateChanged(this, e);
        }
    }

    public event PropertyChangedHandler PropertyChangedEvent
    {
        // Uses the same compare-and-swap loop as StateChanged so concurrent subscriptions survive.
        add
        {
            PropertyChangedHandler currentHandler = this.PropertyChanged;
            PropertyChangedHandler previousHandler;
            do
            {
                previousHandler = currentHandler;
                PropertyChangedHandler newHandler = (PropertyChangedHandler)Delegate.Combine(previousHandler, value);
                currentHandler = Interlocked.CompareExchange(ref this.PropertyChanged, newHandler, previousHandler);
            } while (currentHandler != previousHandler);
        }
        remove
        {
            PropertyChangedHandler currentHandler = this.PropertyChanged;
            PropertyChangedHandler previousHandler;
            do
            {
                previousHandler = currentHandler;
                PropertyChangedHandler newHandler = (PropertyChangedHandler)Delegate.Remove(previousHandler, value);
                currentHandler = Interlocked.CompareExchange(ref this.PropertyChanged, newHandler, previousHandler);
            } while (currentHandler != previousHandler);
        }
    }

    private void OnPropertyChanged(PropertyChangedArgs e)
    {
        if (this.PropertyChanged == null)
        {
            return;
        }
        this.PropertyChanged(this, e);
    }

    public DiagnosticBannerDisplay DisplayStyle
    {
        get
        {
            return this._displayStyle;
        }
        set
        {
            DiagnosticBannerDisplay displayStyle = this._displayStyle;
            if (displayStyle == value)
            {
                return;
            }
            // The args are built before the field is overwritten so they capture the old value;
            // because UpdateRequired is set next, StateChanged fires before PropertyChangedEvent.
            EVRALIX.Events.PropertyChangedArgs e = new EVRALIX.Events.PropertyChangedArgs(
                Strings.DISPLAY_STYLE,
                this._displayStyle,
                value
            );
            this._displayStyle = value;
            this.UpdateRequired = true;
            this.OnPropertyChanged(e);
        }
    }

    public BannerPosition Position
    {
        get
        {
            return this._position;
        }
        set
        {
            if (this._position == value)
            {
                return;
            }
            EVRALIX.Events.PropertyChangedArgs e = new EVRALIX.Events.PropertyChangedArgs(
                Strings.POSITION,
                this._position,
                value
            );
            this._position = value;
            this.UpdateRequired = true;
            this.OnPropertyChanged(e);
        }
    }

    public int Height
    {
        get
        {
            return this._height;
        }
        set
        {
            int height = this._height;
            if (height == value)
            {
                return;
            }
            EVRALIX.Events.PropertyChangedArgs e = new EVRALIX.Events.PropertyChangedArgs(
                EVRALIX.Reports.Strings.HEIGHT,
                this._height,
                value
            );
            this._height = value;
            this.UpdateRequired = true;
            this.OnPropertyChanged(e);
        }
    }

    public string Rtf
    {
        get
        {
            return this._rtf;
        }
        set
        {
            // String inequality compares contents, so assigning an equal but separate string
            // instance raises no events.
            if (this._rtf != value)
            {
                EVRALIX.Events.PropertyChangedArgs e = new EVRALIX.Events.PropertyChangedArgs(
                    EVRALIX.Report.Database.Strings.RTF,
                    this._rtf,
                    value
                );
                this._rtf = value;
                this.UpdateRequired = true;
                this.OnPropertyChanged(e);
            }
        }
    }

    public bool UpdateRequired
    {
        get
        {
            return this._updateRequired;
        }
        // Unlike the other setters, this raises StateChanged on every assignment, even when the
        // value does not change.
        set
        {
            this._updateRequired = value;
            this.OnUpdateStateChanged(EventArgs.Empty);
        }
    }

    /// <summary>
    /// Resets the flag without raising StateChanged, unlike assigning UpdateRequired = false.
    /// </summary>
    public void ClearUpdateRequired()
    {
        this._updateRequired = false;
    }

    public RtfDiagnosticBanner()
    {
        this.InitializeDefaults();
    }

    /// <summary>
    /// The position is assigned to the field directly after the defaults, so no events fire and
    /// UpdateRequired stays false.
    /// </summary>
    public RtfDiagnosticBanner(BannerPosition position)
    {
        this.InitializeDefaults();
        this._position = position;
    }

    /// <summary>
    /// Assigns fields directly, so no events are raised; subscribers are kept. The height starts at
    /// 5 and the RTF text starts empty rather than null.
    /// </summary>
    public void InitializeDefaults()
    {
        this._displayStyle = default(DiagnosticBannerDisplay);
        this._position = 0;
        this._rtf = string.Empty;
        this._height = 5;
        this._updateRequired = false;
    }

    /// <summary>
    /// Unsubscribes every StateChanged handler; PropertyChangedEvent subscribers are left in place.
    /// </summary>
    public void ReinitializeState()
    {
        this.ClearStateChangedHandlers(true);
        GC.SuppressFinalize(this);
    }

    public void ClearStateChangedHandlers(bool removeHandlers)
    {
        if (!removeHandlers)
        {
            return;
        }
        EventHandler updateStateChanged = this.UpdateStateChanged;
        if (updateStateChanged == null)
        {
            return;
        }
        // Iterates over a snapshot of the invocation list, removing one entry at a time through
        // the event's remove accessor; a handler subscribed twice appears twice and so is removed
        // both times.
        Delegate[] invocationList = updateStateChanged.GetInvocationList();
        for (int i = 0; i < invocationList.Length; i++)
        {
            EventHandler handler = (EventHandler)invocationList[i];
            this.StateChanged -= handler;
        }
    }

    public void Read(ProjectReader reader)
    {
        // The version number that Write stores is read only to advance past it.
        reader.ReadInt16();
        this._position = (BannerPosition)reader.ReadByte();
        DiagnosticBannerDisplay diagnosticBannerDisplay;
        // The TryParse result is ignored, so the field takes whatever the out argument holds even
        // if parsing fails.
        DiagnosticBannerDisplayClass.TryParse(reader.ReadString(), out diagnosticBannerDisplay);
        this._displayStyle = diagnosticBannerDisplay;
        // Fields are assigned directly, so loading raises no events and leaves UpdateRequired
        // unchanged.
        this._height = reader.ReadInt32();
        this._rtf = reader.ReadString();
    }

    public int Write(ProjectWriter writer)
    {
        writer.WritePlatformIndependentValue(FILEVER);
        writer.WriteValue((byte)this._position);
        // Only the string writes' return values are summed here; the fixed-width fields are
        // counted by the constant below.
        int byteCount = writer.WritePlatformIndependentValue(DiagnosticBannerDisplayClass.GetStringValue(this._displayStyle));
        writer.WriteValue(this._height);
        byteCount += writer.WritePlatformIndependentValue(this._rtf);
        // The fixed-width fields come to 7 bytes: 2 for the Int16 version, 1 for the position byte
        // and 4 for the Int32 height. byteCount adds the byte counts returned for the two strings.
        return 7 + byteCount;
    }

    /// <summary>
    /// Runs before Import for the banner element and reads the display style from the attribute
    /// that WriteXml emits.
    /// </summary>
    public void InitializeReader(MlReader reader)
    {
        DiagnosticBannerDisplay diagnosticBannerDisplay;
        DiagnosticBannerDisplayClass.TryParse(reader.GetAttribute(Strings.DISPLAY_STYLE), out diagnosticBannerDisplay);
        this._displayStyle = diagnosticBannerDisplay;
    }

    /// <summary>
    /// Called once per child element; it returns true for the position, height and RTF names and
    /// false for anything else, so the caller can handle unrecognised elements. Names are matched
    /// with ordinal, case-sensitive equality, and fields are assigned without raising events.
    /// </summary>
    bool IXmlReader.Import(MlReader reader, string NodeName)
    {
        if (!(NodeName == Strings.POSITION))
        {
            if (!(NodeName == EVRALIX.Reports.Strings.HEIGHT))
            {
                if (!(NodeName == EVRALIX.Report.Database.Strings.RTF))
                {
                    return false;
                }
                this._rtf = reader.ReadString(NodeName);
            }
            else
            {
                this._height = reader.ReadInt32(NodeName);
            }
        }
        else
        {
            this._position = BannerPositionClass.ParsePosition(reader.ReadString(NodeName));
        }
        return true;
    }

    /// <summary>
    /// Position and height are always written; the RTF element is omitted when the text is null,
    /// empty or whitespace, so on reload _rtf keeps its earlier value, such as string.Empty after
    /// InitializeDefaults.
    /// </summary>
    public void WriteXml(XmlWriter writer, string element)
    {
        writer.WriteStartElement(element);
        writer.WriteAttributeString(Strings.DISPLAY_STYLE, DiagnosticBannerDisplayClass.GetStringValue(this._displayStyle));
        writer.WriteElementString(Strings.POSITION, this._position.GetStringValue());
        // XmlConvert formats the number culture-invariantly, for example a height of 5 becomes
        // "5", matching ReadInt32 on import.
        writer.WriteElementString(EVRALIX.Reports.Strings.HEIGHT, XmlConvert.ToString(this._height));
        if (!string.IsNullOrWhiteSpace(this._rtf))
        {
            writer.WriteElementString(EVRALIX.Report.Database.Strings.RTF, this._rtf);
        }
        writer.WriteEndElement();
    }
}
