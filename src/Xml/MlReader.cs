using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Text;
using System.Xml;

namespace EVRALIX.Xml
{
    /// <summary>Reads a class from the element it stands on: its children are handed one by one to Import.</summary>
    public interface IXmlReader { bool Import(MlReader reader, string nodeName); }
    public interface IXmlReaderPreProcess { void InitializeReader(MlReader reader); }
    public interface IXmlReaderPostProcessing { void ReaderPostProcessing(MlReader reader); }
    public interface IXmlReaderScanAttributes { void ScanAttributes(string name, string value); }
    public interface IXmlWrite { void WriteXml(XmlWriter writer); }

    /// <summary>
    /// Reader over an XmlReader. Value readers take the text of the element the reader stands on and leave it on
    /// that element's end tag; class readers go through the children of the current element and stop on its end tag.
    /// </summary>
    public class MlReader : IDisposable
    {
        public delegate bool Import(MlReader reader, string nodeName);
        public delegate bool Import2(MlReader reader, string nodeName, ref bool succeeded);

        static readonly Stack<KeyValuePair<string, string>> textEncodingInfo = new Stack<KeyValuePair<string, string>>();
        public static int itemcount;
        static MlReader instance;
        readonly XmlReader xr;

        public MlReader(XmlReader reader) { xr = reader; instance = this; }
        public static MlReader Generate(XmlReader reader) => new MlReader(reader);
        public static MlReader CreateMlReader(XmlReader reader) => Generate(reader);
        /// <summary>The reader created last.</summary>
        public static MlReader Instance => instance;

        public object[] Parameters { get; set; }
        /// <summary>Per-element flags a class sets in InitializeReader and clears in ReaderPostProcessing.</summary>
        public bool[] Tests { get; set; }
        public object Parent { get; set; }
        public XmlReader Reader => xr;
        public XmlReader XR => xr;
        public XmlReader reader => xr;
        public XmlReader Nav => xr;
        public XmlReader GetXmlReader() => xr;
        public XmlReader GetReader() => xr;
        public XmlReader subtreereader() => xr;
        public string Name => xr.Name;
        public string NodeName => xr.Name;
        public string LocalName => xr.LocalName;
        public string value => xr.Value;
        public bool EOF => xr.EOF;
        public XmlNodeType NodeType => xr.NodeType;
        public bool IsEmptyElement => xr.IsEmptyElement;

        public void Dispose() { if (instance == this) instance = null; xr.Close(); }
        public void Close() => Dispose();

        public static void SetTextEncodingInfo(string nodeName, string version) => textEncodingInfo.Push(new KeyValuePair<string, string>(nodeName, version));
        public static void ResetTextEncodingInfo() { if (textEncodingInfo.Count > 0) textEncodingInfo.Pop(); }

        /// <summary>Reads the class held by the XML text (starts with '&lt;') or the file at <paramref name="path"/>.</summary>
        public static T LoadDetailType<T>(string tag, string path, params object[] parameters) where T : new()
        {
            var settings = new XmlReaderSettings { IgnoreWhitespace = true, ConformanceLevel = ConformanceLevel.Fragment, XmlResolver = null };
            bool isText = path.TrimStart().StartsWith("<", StringComparison.Ordinal);
            using (var r = new MlReader(isText ? XmlReader.Create(new StringReader(path), settings) : XmlReader.Create(path, settings)))
            {
                r.Parameters = parameters;
                return r.ReadClassData<T>(tag);
            }
        }

        #region Classes
        public T ReadClassData<T>(string tag) where T : new() => ReadObjectData(new T(), tag);

        /// <summary>Fills <paramref name="obj"/> from the current element (or the first one, at the start).</summary>
        public T ReadObjectData<T>(T obj, string tag)
        {
            if (!StartElement()) return obj;
            bool empty = xr.IsEmptyElement;
            if (obj is IXmlReaderScanAttributes scan && xr.MoveToFirstAttribute())
            {
                do scan.ScanAttributes(xr.Name, xr.Value); while (xr.MoveToNextAttribute());
                xr.MoveToElement();
            }
            (obj as IXmlReaderPreProcess)?.InitializeReader(this);
            xr.MoveToElement();
            if (obj is IXmlReader imp) ReadElements(name => { imp.Import(this, name); return true; }, null);
            else if (obj is IConvertible) obj = (T)Convert.ChangeType(ReadString(tag), typeof(T), CultureInfo.InvariantCulture);
            else ReadElements(name => true, null);
            (obj as IXmlReaderPostProcessing)?.ReaderPostProcessing(this);
            if (empty) xr.Read(); // an empty element has no end tag to stop on
            return obj;
        }

        /// <summary>Fills <paramref name="obj"/> through <paramref name="import"/>, which takes each child of the current element.</summary>
        public T ReadObjectData<T>(T obj, string tag, Import import) { ReadClassDataWithCallBack(import, tag, null); return obj; }

        /// <summary>Hands each child of the current element to <paramref name="import"/>; false if one of them reports failure.</summary>
        public bool ReadClassDataWithCallBack(Import import, string endNode, string error) => ReadElements(name => import(this, name), error);
        public bool ReadClassDataWithCallBack(Import2 import, string endNode, string error) => ReadElements(name => { bool ok = true; import(this, name, ref ok); return ok; }, error);
        public bool WithTry(Import import, string endNode, string error) => ReadClassDataWithCallBack(import, endNode, error);
        public bool ReadClassData(Import import, string endNode, string error) => ReadClassDataWithCallBack(import, endNode, error);
        public bool ReadElement(Import import, string endNode, string error) => ReadClassDataWithCallBack(import, endNode, error);
        public bool ReadNode(Import import, string endNode, string error) => ReadClassDataWithCallBack(import, endNode, error);
        public bool pReadNode(Import import, string endNode, string error) => ReadClassDataWithCallBack(import, endNode, error);
        public bool ReadClass(string endNode, Import import, string error) => ReadClassDataWithCallBack(import, endNode, error);
        public bool ImportNode(Import2 import, string endNode, string error) => ReadClassDataWithCallBack(import, endNode, error);

        public bool ImportElement(Import import, string endNode, string error) => ReadClassDataWithCallBack(import, endNode, error);
        public bool ImportElements(Import import, string endNode, string error) => ReadClassDataWithCallBack(import, endNode, error);
        public bool ImportNodes(Import import, string endNode, string error) => ReadClassDataWithCallBack(import, endNode, error);
        public bool CheckChild(Import import, string endNode, string error) => ReadClassDataWithCallBack(import, endNode, error);
        public bool IterateEach(Import import, string endNode, string error) => ReadClassDataWithCallBack(import, endNode, error);
        public bool ReadArray(Import import, string endNode, string error) => ReadClassDataWithCallBack(import, endNode, error);
        public bool ReadDataCollection(Import import, string endNode, string error) => ReadClassDataWithCallBack(import, endNode, error);
        public bool ReadLists(Import import, string endNode, string error) => ReadClassDataWithCallBack(import, endNode, error);
        public bool ReadMany(Import import, string endNode, string error) => ReadClassDataWithCallBack(import, endNode, error);
        public bool ReadClassDataList<T>(Import import, string endNode, string error) => ReadClassDataWithCallBack(import, endNode, error);
        public bool ReadNodeItems(string endNode, Import import, string error) => ReadClassDataWithCallBack(import, endNode, error);
        public bool ReadNodeArray(string endNode, Import import) => ReadClassDataWithCallBack(import, endNode, null);

        /// <summary>Moves to the next start tag other than <paramref name="name"/> (or, with an empty name, to the next end tag) and gives its name.</summary>
        public bool ReadElement(string name, ref string tag)
        {
            while (xr.Read())
                if (xr.NodeType == XmlNodeType.Element && (name.Length == 0 || xr.Name != name) || xr.NodeType == XmlNodeType.EndElement && name.Length == 0)
                {
                    tag = xr.Name;
                    return true;
                }
            return false;
        }

        bool StartElement()
        {
            if (xr.NodeType == XmlNodeType.Attribute) xr.MoveToElement();
            if (xr.NodeType != XmlNodeType.Element) xr.MoveToContent();
            return xr.NodeType == XmlNodeType.Element;
        }

        bool ReadElements(Func<string, bool> import, string error)
        {
            bool ok = true;
            if (!StartElement() || xr.IsEmptyElement) return ok;
            int depth = xr.Depth;
            var li = xr as IXmlLineInfo;
            string name = null;
            try
            {
                xr.Read();
                while (!xr.EOF && !(xr.NodeType == XmlNodeType.EndElement && xr.Depth <= depth))
                {
                    if (xr.NodeType != XmlNodeType.Element || xr.Depth != depth + 1) { xr.Read(); continue; }
                    name = xr.Name;
                    int line = li?.LineNumber ?? 0, pos = li?.LinePosition ?? 0;
                    ok &= import(name);
                    if (xr.NodeType == XmlNodeType.Attribute) xr.MoveToElement();
                    if (xr.NodeType == XmlNodeType.Element && xr.Depth == depth + 1 && xr.Name == name
                        && (li == null || !li.HasLineInfo() || (li.LineNumber == line && li.LinePosition == pos)))
                        xr.Skip(); // not taken by import: skip it whole
                    else if (xr.NodeType == XmlNodeType.EndElement && xr.Depth == depth + 1)
                        xr.Read();
                }
            }
            catch (Exception ex) when (error != null && !(ex is System.Xml.XmlException))
            {
                throw new System.Xml.XmlException(error + " (" + name + "): " + ex.Message, ex);
            }
            return ok;
        }

        /// <summary>Skips the current element, leaving the reader on its end tag.</summary>
        public void SkipUnknownElement(string name) => xr.SkipUnknownElement(ref name);
        public void SkipElement(string name) => SkipUnknownElement(name);

        /// <summary>True when the document's root element is <paramref name="root"/>; the reader is left on it.</summary>
        public bool HasProjectRootNode(string root, string version) => StartElement() && xr.LocalName == root;
        public bool Create(string root, string version) => HasProjectRootNode(root, version);
        public bool HaveReadThisClassBefore(string root, string version) => HasProjectRootNode(root, version);
        public bool ReadStartClass(string root) => HasProjectRootNode(root, null);
        public bool Exists(string root, string version) => HasProjectRootNode(root, version);
        public bool HasClassType(string root, string context) => HasProjectRootNode(root, null);
        public bool IsStartElement() => xr.IsStartElement();
        /// <summary>Name may be a path: its last part is compared.</summary>
        public bool IsStartElement(string name) => xr.IsStartElement(name.Substring(name.LastIndexOf('/') + 1));
        public bool IsStartElement(string localName, string ns) => xr.IsStartElement(localName, ns);
        public bool MatchXmlNameAndNamespace(string localName, string ns) => IsStartElement(localName, ns);

        /// <summary>Moves on to the next element named <paramref name="tag"/> within the current one.</summary>
        public bool FindStartTag(string tag)
        {
            if (xr.NodeType == XmlNodeType.Element && xr.Name == tag) return true;
            int depth = xr.Depth;
            while (xr.Read())
            {
                if (xr.NodeType == XmlNodeType.Element && xr.Name == tag) return true;
                if (xr.NodeType == XmlNodeType.EndElement && xr.Depth < depth) return false;
            }
            return false;
        }

        /// <summary>From the end tag of the element just read, moves to the next node; true if it is another <paramref name="tag"/>.</summary>
        public bool IsAtStartOrEndElementOf(string tag)
        {
            if (xr.NodeType == XmlNodeType.EndElement && xr.Name == tag) xr.Read();
            xr.MoveToContent();
            return xr.NodeType == XmlNodeType.Element && xr.Name == tag;
        }

        /// <summary>Moves to the next element or end tag; true at the end tag of <paramref name="tag"/> or at the end.</summary>
        public bool EndOfBlock(string tag)
        {
            do xr.Read(); while (!xr.EOF && xr.NodeType != XmlNodeType.Element && xr.NodeType != XmlNodeType.EndElement);
            return xr.EOF || xr.NodeType == XmlNodeType.EndElement && xr.Name == tag;
        }

        /// <summary>From the end of the element just read, moves to the next node; true if it is one of the same name.</summary>
        public bool NextData()
        {
            string name = xr.Name;
            xr.Read();
            xr.MoveToContent();
            return xr.NodeType == XmlNodeType.Element && xr.Name == name;
        }

        public bool ReadToFollowing(string tag) => xr.ReadToFollowing(tag);

        /// <summary>Leaves the reader on the end tag of the current element.</summary>
        public void ReadEndElement(string name) { if (xr.NodeType == XmlNodeType.Element) ReadString(name); }
        public void ConcludeElement(string name) => ReadEndElement(name);
        #endregion

        #region Values
        /// <summary>Text of the current element; the reader is left on its end tag.</summary>
        public string ReadString(string name) => xr.ReadStringData(ref name);
        /// <summary>On an attribute (see Read()), its value; otherwise the element's text.</summary>
        public string ReadString() => xr.NodeType == XmlNodeType.Attribute ? xr.Value : ReadString(null);
        public string ReadString(string name, string defaultValue) => Read(name, defaultValue);
        public string ReadStringData(string name) => ReadString(name);
        public string ReadElementString(string name) => ReadString(name);
        public string ReadElementString() => ReadString(null);
        public string GetString(string name) => ReadString(name);
        public string ReadStringElement(string name) => ReadString(name);
        public string ReadElementContentAsString(string name) => ReadString(name);
        public string ReadElementContentAsString() => ReadString(null);
        public static string ReadElementContentAsString(MlReader r, string name) => r.ReadString(name);
        public string ReadStringValue(string name) => ReadString(name);
        public string Value() => ReadString(null);
        public string Value(string name) => ReadString(name);
        public string ImportString(string name) => ReadString(name);
        public string ReadElement(string name) => ReadString(name);
        public string GetNodeValue(string name) => ReadString(name);
        public string GetValue(string name) => ReadString(name);
        public string LoadString(string name) => ReadString(name);
        public string ReadTextAsString(string name) => ReadString(name);
        public string ReadNodeText(string name) => ReadString(name);
        public string ReadText(string name) => ReadString(name);
        public string ReadElementAllString(string name) => ReadString(name);
        public string ReadValue(string name) => ReadString(name);
        public static string ReadValue(MlReader r, string name) => r.ReadString(name);
        public string GetContent(string name) => ReadString(name);
        public string GetItem(string name) => ReadString(name);
        public string GetStringValue(string name) => ReadString(name);
        public string ReadCDataTag(string name) => ReadString(name);
        public string GetMultiLine(string name) => ReadString(name);
        public string GetNodeText(string name) => ReadString(name);
        public string getNodeText(string name) => ReadString(name);
        public string GetSingleNode(string name) => ReadString(name);
        public string GetUniqueElementString(string name) => ReadString(name);
        public string GetXmlProperty(string name) => ReadString(name);
        public string ReadMId(string name) => ReadString(name);
        public string Element(string name) => ReadString(name);
        public string GetXml(string name) => ReadString(name);
        public string ReadElementContent(string name) => ReadString(name);
        public string ReadIBIT(string name) => ReadString(name);
        public string ReadInnerString(string name) => ReadString(name);
        public string ReadInnerText_String(string name) => ReadString(name);
        public string ReadStringUnencoded(string name) => ReadString(name);
        public string ReadSubElement(string name) => ReadString(name);
        public string XmlElementText(string name) => ReadString(name);
        public string Content(string name) => ReadString(name);
        public string ReadAsString(string name) => ReadString(name);
        public string ReadContentAsString() => ReadString(null);
        public string ReadContents(string name) => ReadString(name);
        public string ReadData(string name) => ReadString(name);
        public string ReadLegacyReference(string name) => ReadString(name);
        public string ReadNext(string name) => ReadString(name);
        public string ReadNode(string name) => ReadString(name);
        public string ReadStringOrNull(string name) => ReadString(name);
        public string ReadXMLElement(string name) => ReadString(name);
        public string ElValStr(string name) => ReadString(name);
        public string ElementValue() => ReadString(null);
        public string ElementValue(string name) => ReadString(name);
        public string GetXmlValue(string name) => ReadString(name);
        public string ReadMultiLine(string name) => ReadString(name);
        public string ReadRichTextData(string name) => ReadString(name);
        public string ReadToEndChildElement(string name) => ReadString(name);
        public string ReadXmlEscaped(string name) => ReadString(name);
        public string StringMl(string name) => ReadString(name);
        public string pReadValue(string name) => ReadString(name);
        public string readText(string name) => ReadString(name);
        public string ElementString(string name) => ReadString(name);
        public string GetElementValue(string name) => ReadString(name);
        public string GetRawValue(string name) => ReadString(name);
        public string GetText(string name) => ReadString(name);
        public string GetXmlArray(string name) => ReadString(name);
        public string ReadDescriptionString(string name) => ReadString(name);
        public string ReadElementContentString(string name) => ReadString(name);
        public string ReadElementValue(string name) => ReadString(name);
        public string ReadMemo(string name) => ReadString(name);
        public string ImportFirstFieldContents(string name) => ReadString(name);
        public string ReadPrimitiveData(string name) => ReadString(name);
        public string ReadLine(string name, object unused) => ReadString(name);
        public string ReplaceParameter(string name) => ReadString(name);
        public string DecodeEventString(string name) => ReadString(name);
        public string LookAheadValue(string name) => ReadString(name);
        /// <summary>The element's text as written (the tree writes these values as plain text).</summary>
        public string DecryptSimple(string name) => ReadString(name);

        public int ReadInt32(string name) => ParseInt(ReadString(name));
        public int ReadInt32() => ReadInt32(null);
        public int ReadInt(string name) => ReadInt32(name);
        public int ReadInt() => ReadInt32(null);
        public int ReadInteger(string name) => ReadInt32(name);
        public int ReadIntValue(string name) => ReadInt32(name);
        public int GetInt(string name) => ReadInt32(name);
        public int ReadIntElement(string name) => ReadInt32(name);
        public int IntegerMl(string name) => ReadInt32(name);
        public int ReadAsInt(string name) => ReadInt32(name);
        public int ReadElementInt(string name) => ReadInt32(name);
        public int ReadShort(string name) => ReadInt32(name);
        public int GetInt32(string name) => ReadInt32(name);
        public int GetUniqueElementInt(string name) => ReadInt32(name);
        public int ReadIntData(string name) => ReadInt32(name);
        public int XmlElementTextInt(string name) => ReadInt32(name);
        public int mReadInt(string name) => ReadInt32(name);
        public int ElValInt(string name) => ReadInt32(name);
        public int ImportInt32(string name) => ReadInt32(name);
        public int ReadElementContentAsInt(string name, object unused = null) => ReadInt32(name);
        public int ReadElementsToInt(string name) => ReadInt32(name);
        public int GetNodeInt(string name) => ReadInt32(name);
        public int ReadElementInt32(string name) => ReadInt32(name);
        public int ReadElementInteger(string name) => ReadInt32(name);
        public int ReadNodeInt(string name) => ReadInt32(name);
        public int ReadStringAsInteger(string name) => ReadInt32(name);
        public int ReadTextInt(string name) => ReadInt32(name);
        public long ReadLongTag(string name) => long.Parse(ReadString(name).Trim(), CultureInfo.InvariantCulture);
        public int GetValue(string name, int defaultValue) { string s = ReadString(name); return s.Trim().Length == 0 ? defaultValue : ParseInt(s); }
        public int Read(string name, int defaultValue) => GetValue(name, defaultValue);
        public string Read(string name, string defaultValue) { string s = ReadString(name); return s.Length == 0 ? defaultValue : s; }
        public string Read(string name) => ReadString(name);
        /// <summary>Steps through the attributes of the current element; false (back on the element) after the last.</summary>
        public bool Read()
        {
            if (xr.NodeType != XmlNodeType.Attribute) return xr.MoveToFirstAttribute();
            if (xr.MoveToNextAttribute()) return true;
            xr.MoveToElement();
            return false;
        }

        public bool ReadBoolean(string name) => ParseBool(ReadString(name));
        public bool ReadBoolean() => ReadBoolean(null);
        public bool ReadBool(string name) => ReadBoolean(name);
        public bool readBool(string name) => ReadBoolean(name);
        public bool GetBool(string name) => ReadBoolean(name);
        public bool GetBoolean(string name) => ReadBoolean(name);
        public bool ConvertElementBool(string name) => ReadBoolean(name);
        public bool ConvertToBoolean(string name) => ReadBoolean(name);
        public bool ImportBool(string name) => ReadBoolean(name);
        public bool ReadDataAsBool(string name) => ReadBoolean(name);
        public bool ReadElementContentAsBoolean(string name) => ReadBoolean(name);
        public bool ReadElementContentAsBoolean() => ReadBoolean(null);
        public bool ReadEBool(string name) => ReadBoolean(name);
        public bool ReadElementBool() => ReadBoolean(null);
        public bool BooleanMl(string name) => ReadBoolean(name);
        public bool LoadBool(string name) => ReadBoolean(name);
        public bool ReadAsBool(string name) => ReadBoolean(name);
        public bool ReadAsBoolean(string name) => ReadBoolean(name);
        public bool ReadBoolData(string name) => ReadBoolean(name);
        public bool ReadBoolElement(string name) => ReadBoolean(name);
        public bool ReadBooleanData(string name) => ReadBoolean(name);
        public bool ReadTrueFalseElement(string name) => ReadBoolean(name);
        public bool ReadXmlBool(string name) => ReadBoolean(name);
        public bool ReadValue(string name, bool defaultValue) { string s = ReadString(name); return s.Trim().Length == 0 ? defaultValue : ParseBool(s); }
        public bool ReadElementString(string name, bool defaultValue) => ReadValue(name, defaultValue);

        public double ReadDouble(string name) => ParseDouble(ReadString(name));
        public double ReadDouble() => ReadDouble(null);
        public double DoubleValue() => ReadDouble(null);
        public double GetNodeValueDouble(string name) => ReadDouble(name);
        public double readDouble(string name) => ReadDouble(name);
        public double ReadElementsToDouble(string name) => ReadDouble(name);
        public float ReadSingle(string name) => (float)ReadDouble(name);
        public float ReadSingle() => ReadSingle(null);
        public float ReadFloat(string name) => ReadSingle(name);
        public float readFloat(string name) => ReadSingle(name);
        public float ReadElementSingle(string name) => ReadSingle(name);
        public float GetFloat32(string name) => ReadSingle(name);
        public float ReadFloatData(string name) => ReadSingle(name);

        public DateTime ReadDateTime(string name) => DateTime.Parse(ReadString(name), CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind);
        public DateTime GetDate(string name) => ReadDateTime(name);
        public DateTime ReadDate(string name) => ReadDateTime(name);
        public DateTime ReadDateSubElement(string name) => ReadDateTime(name);
        public DateTime ReadElementDateTime(string name) => ReadDateTime(name);
        public Guid GetGuid(string name) => new Guid(ReadString(name).Trim());
        public byte[] ReadBase64Tag(string name) => Convert.FromBase64String(ReadString(name));

        /// <summary>A list of values separated by commas or white space, as an array of <paramref name="type"/>.</summary>
        public Array ReadEnumerable(string name, Type type)
        {
            string[] parts = ReadString(name).Split(new[] { ',', ' ', '\t', '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries);
            Array values = Array.CreateInstance(type, parts.Length);
            for (int i = 0; i < parts.Length; i++) values.SetValue(Convert.ChangeType(parts[i], type, CultureInfo.InvariantCulture), i);
            return values;
        }
        public object ReadEnum(string name, Type type) => Enum.Parse(type, ReadString(name).Trim(), true);
        public object readEnum(string name, Type type) => ReadEnum(name, type);
        public object GetParameterAs(string name, Type type) => Convert.ChangeType(ReadString(name), type, CultureInfo.InvariantCulture);
        public object ReadValueByType(string name) => ReadString(name);
        public T Read<T>(string name) => (T)Convert.ChangeType(typeof(T) == typeof(bool) ? ReadBoolean(name) : ReadString(name).Trim(), typeof(T), CultureInfo.InvariantCulture);
        public T GetData<T>(string name) => Read<T>(name);
        public T GetValue<T>(string name) => Read<T>(name);
        public T ReadElementData<T>(string name) => Read<T>(name);
        public T ReadPrimitiveData<T>(string name) => Read<T>(name);
        /// <summary>Reads a rectangle (attributes X, Y, Width, Height) of the current element without leaving it.</summary>
        public object Read(Type type, string name) => type == typeof(RectangleF) ? ReadRectangleF(name) : GetParameterAs(name, type);

        public PointF ReadPoint(string name) => new PointF(AttrF("X"), AttrF("Y"));
        public PointF ReadPoint() => ReadPoint(null);
        public PointF ReadDrawPoint() => ReadPoint(null);
        public PointF ReadPointFF(string name) => ReadPoint(name);
        public PointF ImportPointF(string name) => ReadPoint(name);
        public Point GetPoint(string name) => Point.Round(ReadPoint(name));
        public Point LoadPoint(string name) => GetPoint(name);
        public SizeF GetSizeF(string name) => new SizeF(AttrF("Width"), AttrF("Height"));
        public Size GetSize(string name) => Size.Round(GetSizeF(name));
        public RectangleF ReadRectangleF(string name) => new RectangleF(AttrF("X"), AttrF("Y"), AttrF("Width"), AttrF("Height"));
        public Rectangle ReadRectangle(string name) => Rectangle.Round(ReadRectangleF(name));
        float AttrF(string attribute) { string s = xr.GetAttribute(attribute); return string.IsNullOrEmpty(s) ? 0f : (float)ParseDouble(s); }

        public string GetAttribute(string name) => xr.GetAttribute(name);
        public int GetAttribute(string name, int defaultValue) { string s = xr.GetAttribute(name); return string.IsNullOrEmpty(s) ? defaultValue : ParseInt(s); }
        public static string GetAttribute(MlReader r, string name) => r.GetAttribute(name);
        public string GetStringAttribute(string name) => GetAttribute(name);
        public string ReadAttributeString(string name) => GetAttribute(name);
        public string ReadAttribute(string name) => GetAttribute(name);
        public string AttributeValue(string name) => GetAttribute(name);
        public string ReadAttributeWithName(string name) => GetAttribute(name);
        public string ReadStartElementAndGetAttributeValue(string name) => GetAttribute(name);
        public int GetAttributeAsInt(string name) => GetAttribute(name, 0);
        public int GetAttribValueInt(string name) => GetAttribute(name, 0);
        public int GetIntAttribute(string name) => GetAttribute(name, 0);
        public int ReadIntAttribute(string name) => GetAttribute(name, 0);
        public int ReadAttributeInt(string name) => GetAttribute(name, 0);
        public int ReadAttributeInt32(string name) => GetAttribute(name, 0);
        public int ReadAttributeInteger(string name) => GetAttribute(name, 0);
        public int ReadElementAttributeAsInt(string name) => GetAttribute(name, 0);
        public int ReadIntAttr(string name) => GetAttribute(name, 0);
        public bool ReadBooleanAttribute(string name) => ParseBool(GetAttribute(name));
        /// <summary>Attribute written as an ARGB number; Color.Empty when absent.</summary>
        public Color ReadColorData(string name) { string s = xr.GetAttribute(name); return string.IsNullOrEmpty(s) ? Color.Empty : Color.FromArgb(ParseInt(s)); }
        /// <summary>Element text as the colour writers leave it: ARGB number, "R-G-B" or palette name (ColorsExtensions.ParseColor).</summary>
        public Color ReadColor(string name) => EVRALIX.Draw.ColorsExtensions.ParseColor(ReadString(name));
        public string ReadAttributeValue() => xr.ReadAttributeValue() ? xr.Value : null;

        public bool NodeMatch(string nodeName, string name) => string.Equals(nodeName, name, StringComparison.Ordinal);
        public bool IsThisElement(string nodeName, string name) => NodeMatch(nodeName, name);
        public bool CompareElement(string nodeName, string name) => NodeMatch(nodeName, name);
        public bool IsName(string nodeName, string name) => NodeMatch(nodeName, name);
        public bool ElementIs(string nodeName, string name) => NodeMatch(nodeName, name);

        static int ParseInt(string s) { s = s?.Trim(); return string.IsNullOrEmpty(s) ? 0 : int.Parse(s, NumberStyles.Integer, CultureInfo.InvariantCulture); }
        static double ParseDouble(string s) { s = s?.Trim(); return string.IsNullOrEmpty(s) ? 0 : double.Parse(s, NumberStyles.Float, CultureInfo.InvariantCulture); }
        static bool ParseBool(string s) { s = s?.Trim(); return s == "1" || bool.TryParse(s, out bool b) && b; }
        #endregion
    }

    /// <summary>A value in a project's data that cannot be used.</summary>
    public class XmlException : Exception
    {
        public XmlException(string message) : base(message) { }
    }

    public static class MlReaderFactory
    {
        public static MlReader CreateMLReader(XmlReader reader) => MlReader.Generate(reader);
    }

    public static class IOManager
    {
        public static MlReader CreateReader(XmlTextReader reader) => MlReader.Generate(reader);
    }

    /// <summary>XmlReader helpers for loops that call Read() before each node: each leaves the reader on the end tag of the element.</summary>
    public static class MlXmlReaderExtensions
    {
        public static string ReadStringData(this XmlReader xr, ref string name)
        {
            if (xr.NodeType == XmlNodeType.Attribute) xr.MoveToElement();
            if (xr.NodeType != XmlNodeType.Element) return xr.Value;
            if (xr.IsEmptyElement) return string.Empty;
            var sb = new StringBuilder();
            int depth = xr.Depth;
            while (xr.Read() && !(xr.NodeType == XmlNodeType.EndElement && xr.Depth == depth))
                if (xr.Depth == depth + 1 && (xr.NodeType == XmlNodeType.Text || xr.NodeType == XmlNodeType.CDATA
                    || xr.NodeType == XmlNodeType.Whitespace || xr.NodeType == XmlNodeType.SignificantWhitespace))
                    sb.Append(xr.Value);
            return sb.ToString();
        }

        public static void SkipUnknownElement(this XmlReader xr, ref string name)
        {
            if (xr.NodeType == XmlNodeType.Attribute) xr.MoveToElement();
            if (xr.NodeType != XmlNodeType.Element || xr.IsEmptyElement) return;
            int depth = xr.Depth;
            while (xr.Read() && !(xr.NodeType == XmlNodeType.EndElement && xr.Depth == depth)) { }
        }

        public static string ReadString(this XmlReader xr, string name) => xr.ReadStringData(ref name);
        public static bool ReadBool(this XmlReader xr, string name) { string s = xr.ReadStringData(ref name).Trim(); return s == "1" || bool.TryParse(s, out bool b) && b; }
    }
}
