using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using System.Text;

namespace EVRALIX.Draw.EMF
{
    /// <summary>
    /// Little-endian reader of EMF records. Each record starts with a type and a size DWORD; the
    /// reader keeps where the record ends and moves there before the next record header, so a
    /// record that reads too little or too much does not put the following records out of step.
    /// </summary>
    internal class EMFReader : BinaryReader
    {
        private long recordStart = -1, recordEnd = -1;
        private bool sizeNext;

        public EMFImage EMFImage { get; private set; }

        public EMFReader(Stream stream, EMFImage image) : base(stream.CanSeek ? stream : Copy(stream), Encoding.Unicode)
        {
            EMFImage = image;
        }

        private static Stream Copy(Stream s)
        {
            MemoryStream ms = new MemoryStream();
            s.CopyTo(ms);
            ms.Position = 0;
            return ms;
        }

        /// <summary>Reads the type, then the size of a record header.</summary>
        public uint EMR_internal_ReadDWord()
        {
            if (sizeNext)
            {
                sizeNext = false;
                uint size = ReadUInt32();
                recordEnd = recordStart + size;
                return size;
            }
            if (recordEnd >= 0)
                BaseStream.Position = recordEnd;
            recordStart = BaseStream.Position;
            sizeNext = true;
            return ReadUInt32();
        }

        public void Skip(int count)
        {
            if (count > 0)
                BaseStream.Seek(count, SeekOrigin.Current);
        }
        public void SkipBytes(int count) { Skip(count); }
        public byte[] read(int count) { return ReadBytes(count); }
        public byte[] ReadByteArray(int count) { return ReadBytes(count); }

        public int ReadInt() { return ReadInt32(); }
        public short ReadShort() { return ReadInt16(); }
        public uint readUInt32() { return ReadUInt32(); }
        public ushort readUint16() { return ReadUInt16(); }
        public int Read_UINT32() { return ReadInt32(); }

        /// <summary>Reads count UTF-16 characters.</summary>
        public string ReadString(int count) { return Encoding.Unicode.GetString(ReadBytes(count * 2)); }
        /// <summary>Reads count UTF-16 characters and cuts them at the first NUL.</summary>
        public string ReadTrimmedString(int count)
        {
            string s = ReadString(count);
            int nul = s.IndexOf('\0');
            return nul >= 0 ? s.Substring(0, nul) : s;
        }

        /// <summary>A RECTL: left, top, right, bottom.</summary>
        public Rectangle ReadRectangle()
        {
            int l = ReadInt32(), t = ReadInt32(), r = ReadInt32(), b = ReadInt32();
            return Rectangle.FromLTRB(l, t, r, b);
        }
        public Rectangle readRectangle() { return ReadRectangle(); }
        public Rectangle Read_Rectl() { return ReadRectangle(); }
        public Rectangle ReadBox() { return ReadRectangle(); }
        /// <summary>Reads the RECTL that lies at the given offset from the start of the record.</summary>
        public Rectangle ReadRectL(int offset)
        {
            BaseStream.Position = recordStart + offset;
            return ReadRectangle();
        }

        public Point ReadPoint() { return new Point(ReadInt32(), ReadInt32()); }
        public Point Read_PointL() { return ReadPoint(); }
        public Point ReadPoint32() { return ReadPoint(); }

        public Point[] ReadPointArray(int count)
        {
            Point[] p = new Point[count];
            for (int i = 0; i < count; i++)
                p[i] = ReadPoint();
            return p;
        }
        public Point[] Read_PointL(int count) { return ReadPointArray(count); }

        /// <summary>Points of two 16-bit coordinates.</summary>
        public Point[] Read16BitPoints(int count)
        {
            Point[] p = new Point[count];
            for (int i = 0; i < count; i++)
                p[i] = new Point(ReadInt16(), ReadInt16());
            return p;
        }

        public Size ReadSize() { return new Size(ReadInt32(), ReadInt32()); }
        public Size readSizeL() { return ReadSize(); }

        /// <summary>An XFORM: eM11, eM12, eM21, eM22, eDx, eDy.</summary>
        public Matrix ReadXform()
        {
            return new Matrix(ReadSingle(), ReadSingle(), ReadSingle(), ReadSingle(), ReadSingle(), ReadSingle());
        }
        public Matrix Read_Xform() { return ReadXform(); }

        /// <summary>A COLORREF: red, green, blue and a reserved byte.</summary>
        public Color ReadColorRef()
        {
            byte r = ReadByte(), g = ReadByte(), b = ReadByte();
            ReadByte();
            return Color.FromArgb(r, g, b);
        }
        public Color ReadEMFColorRef() { return ReadColorRef(); }
        public Color ReadColor() { return ReadColorRef(); }
        public Color ReadRGB() { return ReadColorRef(); }
    }
}
