using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Text;
using EVRALIX.Collections;

namespace EVRALIX.Serialization
{
    /// <summary>
    /// Writes the binary project format: little-endian primitives, strings as a byte count (-1 for
    /// null) and the bytes in <see cref="TextEncoding"/>, objects as a presence flag and their own
    /// Write, lists as a count and the items. Every method returns the bytes it wrote, and
    /// <see cref="ProjectReader"/> has the twin that reads it back.
    /// </summary>
    public partial class ProjectWriter
    {
        public delegate int WriteData(ProjectWriter writer);

        public const int SIZE_INT16 = sizeof(short);
        public const int SIZE_INT32 = sizeof(int);

        private readonly BinaryWriter bw;

        public ProjectWriter(Stream stream, Encoding encoding)
        {
            bw = new BinaryWriter(stream, Encoding.UTF8);
            TextEncoding = encoding ?? Encoding.UTF8;
        }

        public Encoding TextEncoding { get; set; }
        public Stream BaseStream => bw.BaseStream;
        public BinaryWriter Destination => bw;
        /// <summary>The objects being saved (the owning diagnostic), for sections that need more than the writer.</summary>
        public object Parent { get; set; }
        public object SourceObject { get; set; }
        public short CodeVersion { get; set; }

        #region File header

        /// <summary>The numeric tag of an encoding in the file header: its code page.</summary>
        public static int GetEncodingValue(Encoding encoding) => (encoding ?? Encoding.UTF8).CodePage;

        /// <summary>The encoding with the given web name, or null when the name is blank or unknown.</summary>
        public static Encoding ParseEncoding(string name)
        {
            if (string.IsNullOrWhiteSpace(name))
                return null;
            try { return Encoding.GetEncoding(name.Trim()); }
            catch (ArgumentException) { return null; }
        }

        /// <summary>
        /// Reads the start of the file header that SaveProject writes: the database version, then the
        /// encoding's code page, which the name that follows repeats. Returns the version and leaves
        /// the reader at the encoding name.
        /// </summary>
        public static short GetDBVersion(ProjectReader reader)
        {
            short version = reader.ReadInt16();
            reader.ReadInt32();
            return version;
        }

        #endregion

        #region Primitives

        public int Write(byte value) { bw.Write(value); return 1; }
        public int Write(sbyte value) { bw.Write(value); return 1; }
        public int Write(bool value) { bw.Write(value); return 1; }
        public int Write(short value) { bw.Write(value); return 2; }
        public int Write(ushort value) { bw.Write(value); return 2; }
        public int Write(int value) { bw.Write(value); return 4; }
        public int Write(uint value) { bw.Write(value); return 4; }
        public int Write(long value) { bw.Write(value); return 8; }
        public int Write(ulong value) { bw.Write(value); return 8; }
        public int Write(float value) { bw.Write(value); return 4; }
        public int Write(double value) { bw.Write(value); return 8; }

        public int Write(string value)
        {
            if (value == null)
                return Write(-1);
            byte[] bytes = TextEncoding.GetBytes(value);
            bw.Write(bytes.Length);
            bw.Write(bytes);
            return 4 + bytes.Length;
        }

        public int Write(byte[] value)
        {
            if (value == null)
                return Write(-1);
            bw.Write(value.Length);
            bw.Write(value);
            return 4 + value.Length;
        }

        public int Write(Point value) => Write(value.X) + Write(value.Y);
        public int Write(PointF value) => Write(value.X) + Write(value.Y);
        public int Write(Size value) => Write(value.Width) + Write(value.Height);
        public int Write(SizeF value) => Write(value.Width) + Write(value.Height);
        public int Write(Rectangle value) => Write(value.Location) + Write(value.Size);
        public int Write(RectangleF value) => Write(value.Location) + Write(value.Size);
        public int Write(Color value) => Write(value.ToArgb());
        public int Write(DateTime value) => Write(value.ToBinary());

        /// <summary>
        /// Writes the encoding's name in the current encoding, then switches to it: text after this
        /// is in the new encoding, as the reader expects once it has parsed the name.
        /// </summary>
        public int Write(Encoding value)
        {
            int size = Write((value ?? Encoding.UTF8).WebName);
            TextEncoding = value ?? Encoding.UTF8;
            return size;
        }

        #endregion

        #region Objects and lists

        /// <summary>A presence flag, then the object's own Write.</summary>
        public int WriteObject(IDSISerializer value)
        {
            int size = Write(value != null);
            return value == null ? size : size + value.Write(this);
        }

        /// <summary>A presence flag, then the object's embedded layout.</summary>
        public int WriteEmbeddedObject(IDSIEmbeddedSerializer value)
        {
            int size = Write(value != null);
            return value == null ? size : size + value.WriteEmbeddedFormat(this);
        }

        /// <summary>An object of both kinds is written as WriteObject; one that is only embedded, as WriteEmbeddedObject.</summary>
        public int Write<T>(T value) where T : IDSISerializer => WriteObject(value);
        public int Write(IDSIEmbeddedSerializer value) => WriteEmbeddedObject(value);
        public int Write(SortedIntList value) => SortedIntList.Write(this, value);

        /// <summary>The item count (-1 for null), then each item as by WriteObject.</summary>
        public int WriteList<T>(ICollection<T> list) where T : IDSISerializer
        {
            if (list == null)
                return Write(-1);
            int size = Write(list.Count);
            foreach (T item in list)
                size += WriteObject(item);
            return size;
        }

        public int WriteList(List<int> list)
        {
            if (list == null)
                return Write(-1);
            int size = Write(list.Count);
            foreach (int item in list)
                size += Write(item);
            return size;
        }

        public int WriteEmbeddedList<T>(ICollection<T> list) where T : IDSIEmbeddedSerializer
        {
            if (list == null)
                return Write(-1);
            int size = Write(list.Count);
            foreach (T item in list)
                size += WriteEmbeddedObject(item);
            return size;
        }

        /// <summary>
        /// Writes what the delegate writes as one block: its byte count, then the bytes, so a reader
        /// can take or skip the block whole. Returns the bytes written, count included.
        /// </summary>
        public int EmbedDataFormat(WriteData data)
        {
            using (MemoryStream block = new MemoryStream())
            {
                ProjectWriter inner = new ProjectWriter(block, TextEncoding) { Parent = Parent, SourceObject = SourceObject, CodeVersion = CodeVersion };
                data(inner);
                inner.bw.Flush();
                return Write(block.ToArray());
            }
        }

        #endregion
    }
}
