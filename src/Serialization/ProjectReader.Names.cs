using System;
using System.Drawing;
using System.IO;
using System.Text;
using EVRALIX.Collections;

namespace EVRALIX.Serialization
{
    // The other names the tree calls the reader's methods by; each forwards to one body.
    public partial class ProjectReader
    {
        public const string ELE_NAME_DESCRIPTION = "Description";
        public const string FLD_NAME_DISPLAY_REPAIR_ITEM = "DisplayRepairItem";
        public const string FLD_NAME_REPAIR_ITEM_LOCATION = "RepairItemLocation";
        public const string FLD_NAME_DISPLAY_CONTEXT = "DisplayContext";
        public const string FLD_NAME_CONTEXT_LOCATION = "ContextLocation";

        public Encoding currentTextEncoding { get => TextEncoding; set => TextEncoding = value; }

        /// <summary>Reads a primitive of type T as ProjectWriter writes it; with consume false the stream is put back.</summary>
        public T Seek<T>(bool consume)
        {
            long start = consume ? 0 : BaseStream.Position;
            T value = ReadAs<T>();
            if (!consume)
                BaseStream.Position = start;
            return value;
        }

        private T ReadAs<T>()
        {
            Type t = typeof(T);
            object v = t == typeof(byte) ? ReadByte() : t == typeof(sbyte) ? ReadSByte() : t == typeof(bool) ? ReadBoolean()
                : t == typeof(short) ? ReadInt16() : t == typeof(ushort) ? ReadUInt16() : t == typeof(int) ? ReadInt32()
                : t == typeof(uint) ? ReadUInt32() : t == typeof(long) ? ReadInt64() : t == typeof(ulong) ? ReadUInt64()
                : t == typeof(float) ? ReadSingle() : t == typeof(double) ? ReadDouble() : t == typeof(string) ? ReadString()
                : (object)null;
            if (v == null && t != typeof(string))
                throw new NotSupportedException("ProjectReader cannot read " + t.Name);
            return (T)v;
        }

        public T ReadEnumeratedType<T>() => ReadAs<T>();
        public T ReadEmbeddedClassData<T>() where T : IDSIEmbeddedSerializer, new() => ReadEmbeddedObject<T>();
        /// <summary>The object reads its context from Parent; the (empty) parameter list its callers pass is not stored.</summary>
        public T ReadObject<T>(object[] parameters) where T : IDSISerializer, new() => ReadObject<T>();
        public T ReadEmbeddedObject<T>(object[] parameters) where T : IDSIEmbeddedSerializer, new() => ReadEmbeddedObject<T>();

        public static short BeginRead(ProjectReader reader) => reader.ReadInt16();
        public short Assert(ProjectReader reader) => reader.ReadInt16();

        public int Int32 => ReadInt32();
        public int ReadInt() => ReadInt32();
        public int Integer() => ReadInt32();
        public int LoadInt() => ReadInt32();
        public int GetInt32() => ReadInt32();
        public int ReadInteger() => ReadInt32();
        public int ReadI() => ReadInt32();
        public int ReadNextInt() => ReadInt32();
        public int readInt32() => ReadInt32();
        public int UnpackNum() => ReadInt32();
        public long ReadLong() => ReadInt64();

        public short Int16() => ReadInt16();
        public short ReadShort() => ReadInt16();
        public short GetShort() => ReadInt16();
        public short IOReadShort() => ReadInt16();
        public short ReadS16() => ReadInt16();
        public short Read_int16() => ReadInt16();
        public short readInt16() => ReadInt16();
        public short ReadSignedWord() => ReadInt16();
        public short ReadNextShort() => ReadInt16();
        public int Read2ByteVER() => ReadInt16();
        public void Read(out short value) => value = ReadInt16();
        public ushort UInt16() => ReadUInt16();
        public uint UInt32() => ReadUInt32();
        public float Single() => ReadSingle();

        public short ReadFileVersion() => ReadVersion();
        /// <summary>Reads the version short; throws when it is newer than the version this code writes.</summary>
        public short ReadFileVersion(short current)
        {
            short version = ReadVersion();
            if (version > current)
                throw new InvalidDataException("File version " + version + " is newer than " + current);
            return version;
        }
        public short VerifyFileVersion(short current) => ReadFileVersion(current);
        public short GetVersion() => ReadVersion();
        public short GetFileVersion() => ReadVersion();
        public short ReadHeader() => ReadVersion();
        public SerializedDataOrganiser OpenSerializedDataOrganiser() => new SerializedDataOrganiser(ReadVersion());
        public short ReadHeaderFormat() => ReadVersion();
        public short ReadFileVer() => ReadVersion();
        public short ReadFileVersionNumber() => ReadVersion();
        public short ReadFileVersionSequence() => ReadVersion();
        public short ReadFileVariant() => ReadVersion();
        public short ReadFileHeader() => ReadVersion();
        public short ReadVersionNumber() => ReadVersion();
        public short ReadSubVersionNumber() => ReadVersion();
        public short ReadMaker() => ReadVersion();
        public short BeginVersion() => ReadVersion();
        public short BeginReading() => ReadVersion();
        public short BeginReadEVRALIXObject() => ReadVersion();
        public short BeginReadPDUserType() => ReadVersion();
        public short BeginElement() => ReadVersion();
        public short ReadNextBlockHeader() => ReadVersion();
        public short ReadTag() => ReadVersion();
        public short VerifyFILEVER() => ReadVersion();
        public short VerifyHeader() => ReadVersion();
        public short ReadClassMagicNumber() => ReadVersion();
        public short StartFile() => ReadVersion();
        public short ReadStartElement() => ReadVersion();
        public short MoveToElement() => ReadVersion();
        public short GetMemberVersion() => ReadVersion();
        public int ReadIdFromMl() => ReadInt32();
        /// <summary>The format has no end marker; kept for the callers that close a record with it.</summary>
        public void ReadTerminator() { }

        public byte readByte() => ReadByte();
        public byte IOReadByte() => ReadByte();
        public byte GetByte() => ReadByte();
        public byte ReadInt8() => ReadByte();
        public byte ReadUnsignedChar() => ReadByte();
        public byte Read_byte() => ReadByte();
        public byte ReadB() => ReadByte();
        public byte ReadEnum() => ReadByte();
        /// <summary>A version stored in one byte by ProjectWriter.WriteByteSized.</summary>
        public byte CheckByte() => ReadByte();

        public bool ReadBool() => ReadBoolean();
        public bool GetBool() => ReadBoolean();
        public bool GetBoolean() => ReadBoolean();
        public bool readBoolean() => ReadBoolean();
        public bool ReadNullFlag() => ReadBoolean();
        public bool ReadBootR() => ReadBoolean();

        public double ReadDoubleNullable() => ReadDouble();

        public string GetString() => ReadString();
        public string LoadString() => ReadString();
        public string StringReader() => ReadString();
        public string String() => ReadString();
        public string IOReadString() => ReadString();
        public string ReadExpression() => ReadString();
        public string ReadS() => ReadString();
        public string ReadText() => ReadString();
        public string ReadStringR() => ReadString();
        public string ReadSerString() => ReadString();
        public string ReadNullableString() => ReadString();
        public string ReadOptimizedString() => ReadString();
        public string ReadNextStringItem() => ReadString();
        public string ReadLengthPrefixedUTF16String() => ReadString();
        public string readUnicodeString() => ReadString();

        public Point IOReadPoint() => ReadPoint();
        public Point ReadEffectivityConstraint() => ReadPoint();
        public Size readSize() => ReadSize();
        public RectangleF ReadStruct() => ReadRectangleF();
        public byte[] ReadBArray() => ReadBytes();

        public SortedIntList ReadListInt() => ReadSortedIntList();
        public SortedIntList ReadSortIntList() => ReadSortedIntList();
        public void ReadSortedIntList(SortedIntList list) => list.ReadFrom(this);
        public void ReadArray(SortedIntList list) => list.ReadFrom(this);

        /// <summary>Reads into the list and, when given, hands each value read to onItem.</summary>
        public void ReadIDListNew(SortedIntList list, Action<int> onItem)
        {
            list.ReadFrom(this);
            if (onItem != null)
                foreach (int id in list)
                    onItem(id);
        }
    }
}
