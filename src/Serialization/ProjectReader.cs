using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Text;
using EVRALIX.Collections;

namespace EVRALIX.Serialization
{
    /// <summary>Reads what <see cref="ProjectWriter"/> writes; each Read here is the twin of a Write there.</summary>
    public partial class ProjectReader
    {
        private readonly BinaryReader br;

        public ProjectReader(Stream stream, Encoding encoding)
        {
            br = new BinaryReader(stream, Encoding.UTF8);
            TextEncoding = encoding ?? Encoding.UTF8;
        }

        public Encoding TextEncoding { get; set; }
        public Stream BaseStream => br.BaseStream;
        public ProjectReader Source => this;
        /// <summary>The object being loaded into (the owning diagnostic), for sections that need more than the reader.</summary>
        public object Parent { get; set; }
        /// <summary>Reads the version short a Write put first (callers take it as a property).</summary>
        public short Version => ReadVersion();
        public short FileVersion => ReadVersion();

        #region Primitives

        public byte ReadByte() => br.ReadByte();
        public sbyte ReadSByte() => br.ReadSByte();
        public bool ReadBoolean() => br.ReadBoolean();
        public short ReadInt16() => br.ReadInt16();
        public ushort ReadUInt16() => br.ReadUInt16();
        public int ReadInt32() => br.ReadInt32();
        public uint ReadUInt32() => br.ReadUInt32();
        public long ReadInt64() => br.ReadInt64();
        public ulong ReadUInt64() => br.ReadUInt64();
        public float ReadSingle() => br.ReadSingle();
        public double ReadDouble() => br.ReadDouble();

        public string ReadString()
        {
            int length = ReadInt32();
            return length < 0 ? null : TextEncoding.GetString(ReadExactly(length));
        }

        public byte[] ReadBytes()
        {
            int length = ReadInt32();
            return length < 0 ? null : ReadExactly(length);
        }

        private byte[] ReadExactly(int length)
        {
            byte[] bytes = br.ReadBytes(length);
            if (bytes.Length != length)
                throw new EndOfStreamException();
            return bytes;
        }

        public Point ReadPoint() => new Point(ReadInt32(), ReadInt32());
        public PointF ReadPointF() => new PointF(ReadSingle(), ReadSingle());
        public Size ReadSize() => new Size(ReadInt32(), ReadInt32());
        public SizeF ReadSizeF() => new SizeF(ReadSingle(), ReadSingle());
        public Rectangle ReadRectangle() => new Rectangle(ReadPoint(), ReadSize());
        public RectangleF ReadRectangleF() => new RectangleF(ReadPointF(), ReadSizeF());
        public Color ReadColor() => Color.FromArgb(ReadInt32());
        public DateTime ReadDateTime() => DateTime.FromBinary(ReadInt64());

        public short ReadVersion() => ReadInt16();

        #endregion

        #region Objects and lists

        /// <summary>The presence flag, then a new T reading itself; default when the flag is false.</summary>
        public T ReadObject<T>() where T : IDSISerializer, new()
        {
            if (!ReadBoolean())
                return default(T);
            T value = new T();
            value.Read(this);
            return value;
        }

        public T ReadEmbeddedObject<T>() where T : IDSIEmbeddedSerializer, new()
        {
            if (!ReadBoolean())
                return default(T);
            T value = new T();
            value.ReadEmbeddedFormat(this);
            return value;
        }

        /// <summary>Reads what WriteObject wrote into an existing object; returns it, or default when none was written.</summary>
        public T ReadClassData<T>(T value) where T : IDSISerializer
        {
            if (!ReadBoolean())
                return default(T);
            value.Read(this);
            return value;
        }

        public T ReadEmbeddedClassData<T>(T value) where T : IDSIEmbeddedSerializer
        {
            if (!ReadBoolean())
                return default(T);
            value.ReadEmbeddedFormat(this);
            return value;
        }

        public List<T> ReadList<T>() where T : IDSISerializer, new()
        {
            List<T> list = new List<T>();
            return ReadList(list) ? list : null;
        }

        /// <summary>Fills the list (after clearing it) with what WriteList wrote; false when a null list was written.</summary>
        public bool ReadList<T>(ICollection<T> list) where T : IDSISerializer, new()
        {
            int count = ReadInt32();
            list.Clear();
            for (int i = 0; i < count; i++)
                list.Add(ReadObject<T>());
            return count >= 0;
        }

        public bool ReadList(List<int> list)
        {
            int count = ReadInt32();
            list.Clear();
            for (int i = 0; i < count; i++)
                list.Add(ReadInt32());
            return count >= 0;
        }

        public List<T> ReadEmbeddedList<T>() where T : IDSIEmbeddedSerializer, new()
        {
            List<T> list = new List<T>();
            return ReadEmbeddedList(list) ? list : null;
        }

        public bool ReadEmbeddedList<T>(ICollection<T> list) where T : IDSIEmbeddedSerializer, new()
        {
            int count = ReadInt32();
            list.Clear();
            for (int i = 0; i < count; i++)
                list.Add(ReadEmbeddedObject<T>());
            return count >= 0;
        }

        public SortedIntList ReadSortedIntList() => SortedIntList.Read(this);

        /// <summary>
        /// Reads a block written by ProjectWriter.EmbedDataFormat and returns a reader over just
        /// that block, so a section is read whole or skipped whole.
        /// </summary>
        public ProjectReader ReadEmbeddedData()
        {
            byte[] block = ReadBytes() ?? new byte[0];
            return new ProjectReader(new MemoryStream(block, false), TextEncoding) { Parent = Parent };
        }

        #endregion
    }
}
