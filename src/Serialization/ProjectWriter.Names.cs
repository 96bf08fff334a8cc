using System;
using System.Collections.Generic;
using System.Drawing;
using System.Text;
using System.Xml;
using EVRALIX.Collections;

namespace EVRALIX.Serialization
{
    // The other names the tree calls the writer's methods by; each forwards to one body.
    public partial class ProjectWriter
    {
        /// <summary>Writes a value whose type is only known to the caller's generic call, as the matching Write does.</summary>
        private int WriteAny<T>(T value)
        {
            switch ((object)value)
            {
                case byte v: return Write(v);
                case sbyte v: return Write(v);
                case bool v: return Write(v);
                case short v: return Write(v);
                case ushort v: return Write(v);
                case int v: return Write(v);
                case uint v: return Write(v);
                case long v: return Write(v);
                case ulong v: return Write(v);
                case float v: return Write(v);
                case double v: return Write(v);
                case string v: return Write(v);
                case byte[] v: return Write(v);
                case Point v: return Write(v);
                case PointF v: return Write(v);
                case Size v: return Write(v);
                case SizeF v: return Write(v);
                case Rectangle v: return Write(v);
                case RectangleF v: return Write(v);
                case Color v: return Write(v);
                case DateTime v: return Write(v);
                case Encoding v: return Write(v);
                case SortedIntList v: return Write(v);
                case IDSISerializer v: return WriteObject(v);
                case IDSIEmbeddedSerializer v: return WriteEmbeddedObject(v);
                case Enum v: return WriteAny(Convert.ChangeType(v, Enum.GetUnderlyingType(v.GetType())));
            }
            if (typeof(T) == typeof(string)) return Write((string)null);
            if (typeof(T) == typeof(byte[])) return Write((byte[])null);
            if (typeof(T) == typeof(SortedIntList)) return Write((SortedIntList)null);
            if (typeof(IDSISerializer).IsAssignableFrom(typeof(T))) return WriteObject(null);
            if (typeof(IDSIEmbeddedSerializer).IsAssignableFrom(typeof(T))) return WriteEmbeddedObject(null);
            throw new NotSupportedException("ProjectWriter cannot write " + typeof(T).Name);
        }

        public int Write(object value) => WriteAny(value);
        /// <summary>A field tag byte, then the value; read back as ReadByte then the value's Read.</summary>
        public int Write<T>(int tag, T value) => Write((byte)tag) + WriteAny(value);
        /// <summary>A record's closing tag: the tag alone, which the readers take as the end.</summary>
        public int Write(int tag, ExclamationPoint end) => Write((byte)tag);
        /// <summary>A member written under its name: the name is not stored, the reader takes members in order.</summary>
        public int Write<T>(string member, T value) => WriteAny(value);
        public static int Write<T>(ProjectWriter writer, T value) => writer.WriteAny(value);
        public static int BinaryWrite(ProjectWriter writer, string value) => writer.Write(value);
        public static int WriteObject(ProjectWriter writer, IDSISerializer value) => writer.WriteObject(value);

        public int WriteValue<T>(T value) => WriteAny(value);
        public int WriteBlock<T>(T value) => WriteAny(value);
        public int WriteCheck<T>(T value) => WriteAny(value);
        public int Put<T>(T value) => WriteAny(value);
        public int write<T>(T value) => WriteAny(value);
        public int WriteAsBytes<T>(T value) => WriteAny(value);
        public int WritePlatformIndependentValue<T>(T value) => WriteAny(value);
        public int WriteSafe<T>(T value) => WriteAny(value);
        public int WriteItem<T>(T value) => WriteAny(value);

        public int WriteVersion(short value) => Write(value);
        public int WriteFileVersion(short value) => Write(value);
        public int WriteInt16(short value) => Write(value);
        public int WriteShort(short value) => Write(value);
        public int IOWriteShort(short value) => Write(value);
        public int WriteSignedWord(short value) => Write(value);
        public int WriteUShort(short value) => Write(value);
        public int WriteHeader(short value) => Write(value);
        public int WriteHeaderFormat(short value) => Write(value);
        public int AddWriter(short value) => Write(value);
        public int WriteVer(short value) => Write(value);
        public int BeginWrite(short value) => Write(value);
        public int WriteTag(short value) => Write(value);
        public int BeginVersion(short value) => Write(value);
        public int BeginWritePDUserType(short value) => Write(value);
        public int BeginWriting(short value) => Write(value);
        public int SetFileVersionNumber(short value) => Write(value);
        public int StartFile(short value) => Write(value);
        public int StartRecord(short value) => Write(value);
        public int WriteFileHeader(short value) => Write(value);
        public int WriteFileVariant(short value) => Write(value);
        public int WriteFileVer(short value) => Write(value);
        public int WriteFileVersionSequence(short value) => Write(value);
        public int WriteMaker(short value) => Write(value);
        public int WritePart(short value) => Write(value);
        public int WriteStandardHeader(short value) => Write(value);
        public int WriteStartElement(short value) => Write(value);
        public int WriteVersionNumber(short value) => Write(value);
        /// <summary>A version short stored in one byte (read back by ProjectReader.CheckByte).</summary>
        public int WriteByteSized(short value) => Write((byte)value);

        public int WriteInt32(int value) => Write(value);
        public int WriteInt(int value) => Write(value);
        public int WriteInteger(int value) => Write(value);
        public int WriteNumber(int value) => Write(value);
        public int WriteSwapInt32(int value) => Write(value);
        public int PackNum(int value) => Write(value);

        public int WriteByte(byte value) => Write(value);
        public int WriteInt8(byte value) => Write(value);
        public int IOWriteByte(byte value) => Write(value);
        public int WriteUnsignedChar(byte value) => Write(value);

        public int WriteBoolean(bool value) => Write(value);
        public int WriteBool(bool value) => Write(value);
        public int WriteNull(bool value) => Write(value);
        public int WriteBootR(bool value) => Write(value);

        public int WriteDouble(double value) => Write(value);

        public int WriteString(string value) => Write(value);
        public int SaveString(string value) => Write(value);
        public int IOWriteString(string value) => Write(value);
        public int WriteS(string value) => Write(value);
        public int WriteStringR(string value) => Write(value);
        public int WriteStringWithLength(string value) => Write(value);

        public int IOWritePoint(Point value) => Write(value);
        public int WritePoint(Point value) => Write(value);
        public int WriteEffectivityConstraint(Point value) => Write(value);
        public int WriteColor(Color value) => Write(value);
        public int WriteStruct(RectangleF value) => Write(value);
        public int WriteFArray(byte[] value) => Write(value);

        public int WriteObject<T>(T value) where T : IDSISerializer => WriteObject((IDSISerializer)value);
        public int WriteObject(SortedIntList value) => WriteObject((IDSISerializer)value);
        public int WriteClassData(IDSISerializer value) => WriteObject(value);
        public int WriteEVRALIXObject(IDSISerializer value) => WriteObject(value);
        public int WriteSerializable(IDSISerializer value) => WriteObject(value);
        public int WriteCollection(IDSISerializer value) => WriteObject(value);

        public int WriteEmbeddedObject<T>(T value) where T : IDSIEmbeddedSerializer => WriteEmbeddedObject((IDSIEmbeddedSerializer)value);
        public int WriteEmbeddedClassData(IDSIEmbeddedSerializer value) => WriteEmbeddedObject(value);
        public int WriteEmbeddedFormat(IDSIEmbeddedSerializer value) => WriteEmbeddedObject(value);
        public int WriteEmbedded(IDSIEmbeddedSerializer value) => WriteEmbeddedObject(value);
        public int EmbeddedWrite(IDSIEmbeddedSerializer value) => WriteEmbeddedObject(value);

        public int WriteIDList(SortedIntList value) => Write(value);
        public int WriteNestedData(WriteData data) => EmbedDataFormat(data);

        public static void WriteElementStart(XmlWriter writer, string name) => writer.WriteStartElement(name);
        public static void WriteElementEnd(XmlWriter writer) => writer.WriteEndElement();
        public static void WriteElementValue(XmlWriter writer, string name, string value) => writer.WriteElementString(name, value);
    }
}
