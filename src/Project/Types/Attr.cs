using System;
using System.Xml;
using EVRALIX.Serialization;
using EVRALIX.Xml;

namespace EVRALIX.Project.Types
{
    /// <summary>
    /// An attribute value is stored as a template reference plus an optional Value, which is either
    /// a PrimitiveValue or a CustomValue, and it can be written to the project file, the embedded
    /// report file, or XML.
    /// </summary>
    public class Attr : IDSISerializer, IXmlReader, IXmlReaderPreProcess, IXmlReaderPostProcessing, IDSIEmbeddedSerializer
    {
        private static readonly short FILEVER = 5;

        /// <summary>
        /// This is an initial entry into the embedded EVRALIX Reports save file.  It has a specific number to use to tie the old values
        /// of this report section to the existing values.  In this case, this is the first of them, so it is 5.  Don't change it unless
        /// you really know what you're doing.
        /// </summary>
        private static readonly short EmbeddedFILEVER = 5;

        public ValueTemplate Template { get; set; }
        public Value Value { get; set; }

        internal readonly String Error_ValueError = "Unable to create value from element.";

        public Attr()
        {
            Reset();
        }

        public Attr(ValueTemplate t, PrimType p)
        {
            Template = t;
            this.Value = new PrimitiveValue(p);
        }

        public void Reset()
        {
            Template = null;
            this.Value = null;
        }

        public void Read(ProjectReader p)
        {
            // This discards the version short that Write puts first. Whatever the version, the
            // rest is read the same way.
            p.ReadInt16();
            int AttributeID = p.ReadInt32();
            // The template is resolved by ID against the loaded project. With no project loaded,
            // or no match, Template is left null, and Write will then fail when it reads
            // Template.ID.
            this.Template = ProjectData.project == null ? null : ProjectData.project.Attributes.GetAttrTemplate(AttributeID);
            if (p.ReadBoolean())
            {
                // A type byte of 0 means a PrimitiveValue and any other byte means a CustomValue,
                // so the cast order used in Write must stay in step with this test.
                if (p.ReadByte() == 0)
                    this.Value = p.ReadObject<PrimitiveValue>();
                else
                    this.Value = p.ReadObject<CustomValue>();
            }
            else
                this.Value = null;
        }

        public int Write(ProjectWriter p)
        {
            Int32 size = 0;

            // The fields must be written in the order Read consumes them: version, template ID,
            // has-value flag, type byte, then the value.
            p.AddWriter(FILEVER);

            p.Write(Template.ID);
            if (Value == null)
            {
                p.Write(false); // no value
                // Only the type byte and the value's own size are counted. The 48 is added on
                // every return path, so a value-less attribute reports 48 and one with a value
                // reports 49 plus the value's size.
                return size + 48;
            }
            p.Write(true);      // yes value
            p.Write((byte)Value.ValueType);
            size += 1;

            if (Value.ValueType == ValueType.Primitive)
                size += p.Write((PrimitiveValue)Value);
            else
                size += p.Write((CustomValue)Value);
            return size + 48;
        }

        public void ReadEmbeddedFormat(ProjectReader p)
        {
            // This mirrors Read field for field. Only the value payload is read through the
            // embedded path.
            p.ReadInt16();
            int AttributeID = p.ReadInt32();
            this.Template = ProjectData.project == null ? null : ProjectData.project.Attributes.GetAttrTemplate(AttributeID);
            if (p.ReadBoolean())
            {
                if (p.ReadByte() == 0)
                    this.Value = p.ReadEmbeddedObject<PrimitiveValue>();
                else
                    this.Value = p.ReadEmbeddedObject<CustomValue>();
            }
            else
                this.Value = null;
        }

        public int WriteEmbeddedFormat(ProjectWriter p)
        {
            Int32 size = 0;

            // The embedded version stays separate from FILEVER so that the two formats can change
            // independently.
            p.AddWriter(EmbeddedFILEVER);

            p.Write(Template.ID);
            if (Value == null)
            {
                p.Write(false); // no value
                return size + 48;
            }
            p.Write(true);      // yes value
            p.Write((byte)Value.ValueType);
            size += 1;

            if (Value.ValueType == ValueType.Primitive)
                size += p.EmbeddedWrite((PrimitiveValue)Value);
            else
                size += p.EmbeddedWrite((CustomValue)Value);
            return size + 48;
        }

        public override string ToString()
        {
            // A missing value shows as an empty string rather than throwing.
            return (Value == null ? "" : Value.String);
        }

        public string AsString() => ToString();
        public string StringValue => ToString();
        public string ValueString => ToString();
        public string VALUE => ToString();
        public string GetValueString() => ToString();

        /// <summary>
        /// Returns the converted value of the attribute
        /// </summary>
        public double GetDoubleValue()
        {
            // NaN marks "no value", so callers should test with double.IsNaN and not with ==.
            if (Value == null) return Double.NaN;
            return Value.AsDouble();
        }

        /// <summary>
        /// Initializes the IXmlReader.Import
        /// logic
        /// </summary>
        /// <param name="reader"></param>
        void IXmlReaderPreProcess.InitializeReader(MlReader reader)
        {
            // Slot 0 holds the AttrTemplate text and slot 1 holds the AttrID text. Each flag
            // records whether its node has been seen, so the two nodes can arrive in either order.
            reader.Tests = new bool[2];
            reader.Parameters = new string[2] { "", "" };
        }

        /// <summary>
        /// Imports a node of the attribute.
        /// </summary>
        /// <param name="reader">MlReader Readerclass</param>
        /// <param name="NodeName">Node being read</param>
        /// <returns>Returns True, if the Node was read</returns>
        bool IXmlReader.Import(MlReader reader, String NodeName)
        {
            switch (NodeName)
            {
                case "AttrTemplate":
                    reader.Parameters[0] = reader.ReadString(NodeName);
                    reader.Tests[0] = true;
                    // Once both nodes have been read, the lookup uses both strings. Until then
                    // only the one value at hand is used, so Template may be set twice.
                    if (reader.Tests[1])
                        this.Template = ProjectData.project.Attributes.FindAttrTemplate((String)reader.Parameters[0], (String)reader.Parameters[1]);
                    else
                        this.Template = ProjectData.project.Attributes.GetAttrTemplate((String)reader.Parameters[0]);
                    return true;

                case "AttrID":
                    reader.Parameters[1] = reader.ReadString(NodeName);
                    reader.Tests[1] = true;
                    if (reader.Tests[0])
                        this.Template = ProjectData.project.Attributes.GetAttrTemplate((String)reader.Parameters[0], (String)reader.Parameters[1]);
                    else
                        this.Template = ProjectData.project.Attributes.FindAttrTemplate((String)reader.Parameters[1]);
                    return true;

                case "Value":
                    // The Value element wraps a single SBGVariant or SBGCustom child, which
                    // ImportValue dispatches on.
                    reader.ReadNode(new MlReader.Import(ImportValue), NodeName, Error_ValueError);
                    return true;

                default:
                    return false;
            }
        }

        /// <summary>
        /// Imports the value of the attribute
        /// </summary>
        /// <param name="reader">MlReader that contains the import classes</param>
        /// <param name="NodeName">Name of the element node that we are in</param>
        /// <returns>Returns true when we imported something</returns>
        private Boolean ImportValue(MlReader reader, String NodeName)
        {
            if (NodeName == "SBGVariant")
            {
                this.Value = reader.ReadClassData<PrimitiveValue>(NodeName);
                return true;
            }
            if (NodeName == "SBGCustom")
            {
                this.Value = reader.ReadClassData<CustomValue>(NodeName);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Reader class post processing to delete out the
        /// element created on initialization
        /// </summary>
        /// <param name="reader">Xml Reader class</param>
        void IXmlReaderPostProcessing.ReaderPostProcessing(MlReader reader)
        {
            // The per-reader state set up in InitializeReader is cleared here so it does not leak
            // into the next element read.
            reader.Tests = null;
            reader.Parameters = null;
        }

        /// <summary>
        /// Writes an Attribute to an XML format object
        /// </summary>
        /// <param name="Writer">XmlWriter instance</param>
        /// <param name="Prefix">Prefix to prepend in the XML output</param>
        public void WriteXml(System.Xml.XmlWriter Writer, String Prefix)
        {
            MlWriter.BeginElement(Writer, Prefix);
            // Template must be non-null here. The written ID is LiteralID, not the ID used by the
            // binary format.
            XmlWrite.WriteString(Writer, "Name", Template.Name);
            XmlWrite.WriteInt32(Writer, "ID", Template.LiteralID);
            if (Value != null)
                Value.WriteXml(Writer);
            MlWriter.WriteEndElement(Writer);
        }
    }
}
