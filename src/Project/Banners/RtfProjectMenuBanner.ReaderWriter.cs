/*
 * Stores a rich-text menu banner's text, visibility, height and position in two formats: a binary
 * project stream and XML. Binary Read and Write handle the fields in one fixed order after a
 * version header, so the two must change together. XML loading takes visibility from an attribute
 * in InitializeReader, then Import fills the other fields one child element at a time.
 */
#pragma warning disable
using EVRALIX.Serialization;
using EVRALIX.Xml;
namespace EVRALIX.Project.Banners;
public sealed partial class RtfProjectMenuBanner : IDSISerializer, IXmlReader, IXmlReaderPreProcess
{
    private static readonly short FILEVER = 25;
    public void MarkUpdateRequired()
    {
        _updateRequired = false;
    }
    public RtfProjectMenuBanner()
    {
        InitializeDefaults();
    }
    public RtfProjectMenuBanner(BannerPosition position)
    {
        InitializeDefaults();
        _position = position;
    }
    /// <summary>
    /// A banner built by either constructor starts hidden with empty text, and a loaded banner
    /// keeps these values for any field its XML omits.
    /// </summary>
    public void InitializeDefaults()
    {
        _visibile = false;
        _updateRequired = false;
        _position = BannerPosition.Document;
        _rtf = string.Empty;
        _height = 25;
    }
    public void Refresh()
    {
        ClearStateChangedHandlers(true);
        System.GC.SuppressFinalize(this);
    }
    /// <summary>
    /// Acts only when the flag is true and handlers exist; it walks a snapshot of the handler list
    /// and detaches each one through the StateChanged remove accessor.
    /// </summary>
    public void ClearStateChangedHandlers(bool postOnlyIfZero)
    {
        if (!postOnlyIfZero)
        {
            return;
        }
        if (UpdateStateChanged == null)
        {
            return;
        }
        System.Delegate[] handlers = UpdateStateChanged.GetInvocationList();
        for (int i = 0; i < handlers.Length; i++)
        {
            StateChanged -= (System.EventHandler)handlers[i];
        }
    }
    public void Read(ProjectReader reader)
    {
        // Fields must be read in the exact order Write emits them: version, text, visibility,
        // height, then position as one byte.
        reader.ReadVersion();
        _rtf = reader.ReadString();
        _visibile = BoolReader.ReadBoolean(reader);
        _height = reader.ReadInt32();
        _position = (BannerPosition)reader.ReadByte();
    }
    public int Write(ProjectWriter writer)
    {
        int start;
        VersionWriter.WriteVersion(writer, FILEVER);
        start = writer.Write(_rtf);
        BoolWriter.WriteBoolean(writer, _visibile);
        IntWriter.WriteInt32(writer, _height);
        ByteWriter.WriteByte(writer, (byte)_position);
        // Adds 4, the size of two shorts, to the count returned by writing the text; a count of 30
        // gives 34.
        return (sizeof(short) * 2) + start;
    }
    public void InitializeReader(EVRALIX.Xml.MlReader reader)
    {
        // A missing or unparsable VISIBLE attribute makes TryParse fail, so the banner stays
        // hidden.
        _visibile = bool.TryParse(reader.GetXmlReader().GetAttribute("VISIBLE"), out bool value) && value;
    }
    bool EVRALIX.Xml.IXmlReader.Import(EVRALIX.Xml.MlReader reader, string NodeName)
    {
        // Returns true only for the three known element names, so the caller can tell handled
        // nodes from unknown ones.
        switch (NodeName)
        {
            case "POSITION":
                _position = BannerPositionClass.ParsePosition(reader.ReadString(NodeName));
                break;
            case "HEIGHT":
                _height = XmlIntReader.ReadInt32(reader, NodeName);
                break;
            case "RIFFDATA":
                _rtf = reader.ReadString(NodeName);
                break;
            default:
                return false;
        }
        return true;
    }
    public void WriteXml(System.Xml.XmlWriter writer, string nodeName)
    {
        writer.WriteStartElement(nodeName);
        // A banner with empty or null text is saved as an empty element. On load, the loaded fields
        // then keep their defaults.
        if (!string.IsNullOrEmpty(_rtf))
        {
            writer.WriteAttributeString(("VISIBLE"), _visibile.ToString());
            writer.WriteElementString("POSITION", BannerPositionExtensions.GetStringValue(_position));
            writer.WriteElementString(("HEIGHT"), _height + string.Empty);
            writer.WriteElementString(("RIFFDATA"), _rtf);
        }
        writer.WriteEndElement();
    }
}
#pragma warning restore
