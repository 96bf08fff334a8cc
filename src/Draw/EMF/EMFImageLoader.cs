/*
 * Rebuilds standalone BMP images from device-independent bitmap data read through an EMFReader and
 * returns each one after BitmapUtil.ConvertToMono. The first ReadImage moves through a record
 * while keeping the caller's readPos in step with the bytes it consumes. When the info header is
 * 40 bytes it builds an ImageRecord and hands off to the ImageRecord overload; for any other
 * header size it hands off to the raw-bytes overload. Both builders prepend a marshalled
 * BitmapFileHeader, load the bytes with GDI+ through a MemoryStream, and dispose the intermediate
 * bitmap.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Runtime.InteropServices;

namespace EVRALIX.Draw.EMF
{
	/// <summary>
    /// 图片解析类
	/// </summary>
	internal class EMFImageLoader
	{
        /// <summary>
        /// 解析图片
        /// </summary>
        /// <param name="reader"></param>
        /// <param name="offset"></param>
        /// <param name="totalLength"></param>
        /// <param name="paetteLength"></param>
        /// <param name="headerOffset"></param>
        /// <param name="imageSize"></param>
        /// <param name="readPos"></param>
        /// <returns></returns>
        public static Bitmap ReadImage(EMFReader reader, int offset, int totalLength, int paetteLength, int headerOffset, int imageSize, ref int readPos)
        {
            // readPos and imageSize are positions in the same record, so once readPos reaches
            // imageSize nothing is left to read and null is returned.
            if (imageSize <= readPos) return null;
            // Skips padding so the next read starts exactly at offset; readPos is set to offset,
            // so the loop body runs at most once.
            while (offset > readPos) //没有对齐
            {
                byte[] tempBuffer = reader.ReadBytes(offset - readPos);
                readPos = offset;
            }
            // The first int of a bitmap info header is its own size, and it decides which reader
            // handles the rest.
            int headerSize = reader.ReadInt();
            if (imageSize <= readPos) return null;

            // Any header size other than 40 goes to the raw overload, which reads the block as
            // opaque bytes and only parses the palette size.
            if (headerSize != ImageRecord.HeaderSize)
            {
                Bitmap bitmap = ReadImage(reader, headerSize, totalLength + headerOffset);
                readPos = readPos + (totalLength + headerOffset);
                return bitmap;
            }

            // DataOffset holds the already-read header size (40) so that the record marshals back
            // as a full info header.
            ImageRecord fileheader = new ImageRecord(reader, headerSize);
            readPos = readPos + ImageRecord.HeaderSize;
            if (fileheader.ColorsUsed != 0)
            {
                // Skips any gap so the palette ends exactly at paetteLength. For example, readPos
                // 80, two colours (8 bytes) and paetteLength 100 means 12 bytes are skipped.
                if (readPos + fileheader.ColorsUsed * 4 < paetteLength)
                {
                    int toreadLength = paetteLength - (readPos + fileheader.ColorsUsed * 4);
                    byte[] tempBuffer = reader.ReadBytes(toreadLength);
                    readPos = readPos + toreadLength;
                }
                Bitmap bitmap1 = ReadImage(reader, fileheader, 0);
                readPos = readPos + (fileheader.ColorsUsed * 4 + fileheader.ImageSize);
                return bitmap1;
            }
            // With no explicit palette, every byte still left before paetteLength is passed as
            // extra data and read along with the pixels.
            int restLength = paetteLength - (readPos + fileheader.ColorsUsed * 4);
            Bitmap bitmap0 = ReadImage(reader, fileheader, restLength);
            readPos = readPos + (fileheader.ImageSize + restLength);
            return bitmap0;
        }

        /// <summary>
        /// Reads the palette, the pixels and totalLength extra bytes in one call. It may change
        /// imageRecord.ColorsUsed, and that change is visible to the caller.
        /// </summary>
        public static Bitmap ReadImage(EMFReader reader, ImageRecord imageRecord, int totalLength)
        {
            byte[] datas = reader.ReadBytes(imageRecord.ColorsUsed * 4 + imageRecord.ImageSize + totalLength);
            EMFImageLoader.BitmapFileHeader bitmapFileHeader = new EMFImageLoader.BitmapFileHeader();
            // An implied palette is filled in so that the size and offset below count it. For
            // example, 1-bit gives 2 colours and 8 bytes.
            if (imageRecord.ColorsUsed == 0 && imageRecord.BitCount < 16)
            {
                // 获取颜色位数
                imageRecord.ColorsUsed = 1 << imageRecord.BitCount;
            }
            int id = Marshal.SizeOf(typeof(EMFImageLoader.BitmapFileHeader));
            // id is the marshalled file header size, 14 bytes with Pack 1 and ANSI chars. length
            // covers info header + palette + pixels.
            int length = imageRecord.DataOffset + imageRecord.ColorsUsed * 4 + imageRecord.ImageSize;
            bitmapFileHeader.type = new char[]
            {
               'B',
               'M'
            };
            bitmapFileHeader.size = id + length;
            // offBits points past both headers and the palette. For a 1-bit image that is 14 + 40
            // + 8 = 62.
            bitmapFileHeader.offBits = id + imageRecord.DataOffset + imageRecord.ColorsUsed * 4;
            //
            byte[] data = new byte[bitmapFileHeader.size];
            RawSerializeInto(bitmapFileHeader, data);
            // The palette and pixels are copied after the space kept for the info header, which is
            // filled in next.
            Buffer.BlockCopy(datas, 0, data, id + imageRecord.DataOffset, datas.Length);
            byte[] headerData = new byte[imageRecord.DataOffset];
            // Marshalling ImageRecord with Pack 2 gives a 40-byte info header; its first field,
            // DataOffset, lands where the header size belongs.
            RawSerializeInto(imageRecord, headerData);
            for (int i = 0; i < imageRecord.DataOffset; i++)
            {
                data[id + i] = headerData[i];
            }
            MemoryStream ms = new MemoryStream(data);
            Bitmap mbitmap = new Bitmap(ms);
            // The GDI+ bitmap is only an intermediate, so it is disposed once the mono copy
            // exists.
            Bitmap result = BitmapUtil.ConvertToMono(mbitmap);
            mbitmap.Dispose();
            ms.Flush();
            ms.Close();
            //
            return result;
        }

        /// <summary>
        /// type is the header-size int that the caller has already read. It is written back
        /// little-endian as the first four bytes, and the remaining totalLength − 4 bytes come from
        /// the reader.
        /// </summary>
        public static Bitmap ReadImage(EMFReader reader, int type, int totalLength)
        {
            byte[] bytes = new byte[totalLength];
            bytes[0] = (byte)(type & 0xFF);
            bytes[1] = (byte)((type >> 8) & 0xFF);
            bytes[2] = (byte)((type >> 16) & 0xFF);
            bytes[3] = (byte)((type >> 24) & 0xFF);
            for (int i = 4; i < totalLength; i++)
            {
                // 获取单位字节
                bytes[i] = reader.ReadByte();
            }

            // 创建文件图片头类数据 BITMAPFILEHEADER
            BitmapFileHeader bitmapFileHeader = new BitmapFileHeader();
            int headerLength = Marshal.SizeOf(typeof(BitmapFileHeader));
            bitmapFileHeader.type = new char[]
            {
               'B',
               'M'
            };
            bitmapFileHeader.size = headerLength + totalLength;
            // Pixel data is placed after the file header, the info header (type bytes long) and
            // the palette size that PaletteLength parses from the copied header.
            bitmapFileHeader.offBits = headerLength + type + PaletteLength(bytes, type);
            byte[] data = new byte[bitmapFileHeader.size];
            RawSerializeInto(bitmapFileHeader, data);
            //拷贝流
            Buffer.BlockCopy(bytes, 0, data, headerLength, bytes.Length);

            MemoryStream ms = new MemoryStream(data);
            Bitmap mbitmap = new Bitmap(ms);
            Bitmap result = BitmapUtil.ConvertToMono(mbitmap); //转成单黑白图片
            mbitmap.Dispose();
            ms.Flush();

            return result;
        }

        private static int PaletteLength(byte[] bytes, int type)
        {
            // A 12-byte core header keeps its bit count at offset 10, while larger info headers
            // keep it at offset 14.
            int bitCount = type == 12 ? BitConverter.ToInt16(bytes, 10) : BitConverter.ToInt16(bytes, 14);
            // Only headers of at least 36 bytes reach the colour-count field at offset 32.
            int colors = type >= 36 ? BitConverter.ToInt32(bytes, 32) : 0;
            if (colors == 0 && bitCount > 0 && bitCount <= 8)
            {
                colors = 1 << bitCount;
            }
            // Core-header palette entries are 3 bytes and info-header entries are 4. For example,
            // 8-bit with no count gives 256 × 4 = 1024.
            return colors * (type == 12 ? 3 : 4);
        }

        /// <summary>
        /// Writes the marshalled layout of anything at the start of datas. The array is pinned
        /// while StructureToPtr runs, and a buffer smaller than the marshalled size throws.
        /// </summary>
        private static void RawSerializeInto(object anything, Byte[] datas)
        {
            int size = Marshal.SizeOf(anything);
            if (size > datas.Length)
            {
                throw new Exception(@"buff not length");
            }

            GCHandle gch = GCHandle.Alloc(datas, GCHandleType.Pinned);
            IntPtr pDatas = gch.AddrOfPinnedObject();
            Marshal.StructureToPtr(anything, pDatas, false);
            gch.Free();
        }

        /// <summary>
        /// The field order and Pack 2 make the marshalled form match the 40-byte bitmap info
        /// header. This lets the ImageRecord overload write it directly into the output buffer.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 2)]
        public class ImageRecord
        {
            public int DataOffset;
            public int Width;
            public int Height;
            public short Planes;
            public short BitCount;
            public int Compression;
            public int ImageSize;
            public int XPixelsPerMeter;
            public int YPixelsPerMeter;
            public int ColorsUsed;
            public int ColorsImportant;

            /// <summary>
            /// Header size that the first ReadImage requires before it parses a header into an
            /// ImageRecord.
            /// </summary>
            public static int HeaderSize = 40;

            public ImageRecord(int dataOffset, int width, int height, short planes, short bitCount, int compression, int imageSize, int xPixelsPerMeter, int yPixelsPerMeter, int colorsUsed, int colorsImportant)
            {
                DataOffset = dataOffset;
                Width = width;
                Height = height;
                Planes = planes;
                BitCount = bitCount;
                Compression = compression;
                ImageSize = imageSize;
                XPixelsPerMeter = xPixelsPerMeter;
                YPixelsPerMeter = yPixelsPerMeter;
                ColorsUsed = colorsUsed;
                ColorsImportant = colorsImportant;
            }

            public ImageRecord(EMFReader reader, int dataOffset)
            {
                DataOffset = dataOffset;
                Width = reader.ReadInt();
                Height = reader.ReadInt();
                Planes = reader.ReadShort();
                BitCount = reader.ReadShort();
                Compression = reader.ReadInt();
                ImageSize = reader.ReadInt();
                // A stored image size of zero is allowed, so the size is worked out from the
                // dimensions instead.
                if (ImageSize == 0)
                {
                    // Each row is rounded up to a multiple of 4 bytes. For example, width 100 at 1
                    // bit gives (100 + 31) & ~31 = 128 bits = 16 bytes, times |Height| rows.
                    ImageSize = (((Width * BitCount + 31) & ~31) >> 3) * Math.Abs(Height);
                }
                XPixelsPerMeter = reader.ReadInt();
                YPixelsPerMeter = reader.ReadInt();
                ColorsUsed = reader.ReadInt();
                ColorsImportant = reader.ReadInt();
            }

            /// <summary>
            /// Reads the header-size int from the stream first, then the remaining fields.
            /// </summary>
            public ImageRecord(EMFReader reader)
                : this(reader, reader.ReadInt())
            {
            }

            public ImageRecord Clone()
            {
                return new ImageRecord(DataOffset, Width, Height, Planes, BitCount, Compression, ImageSize, XPixelsPerMeter, YPixelsPerMeter, ColorsUsed, ColorsImportant);
            }
        }

        /// <summary>
        /// Sequential Pack 2 layout of a type int followed by four short edges, filled either
        /// directly or from four ReadShort calls in left, top, right, bottom order.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 2)]
        public class BoundsRecord
        {
            public int Type;
            public short Left;
            public short Top;
            public short Right;
            public short Bottom;

            public static int RecordSize = 95;

            public BoundsRecord(int type, short left, short top, short right, short bottom)
            {
                Type = type;
                Left = left;
                Top = top;
                Right = right;
                Bottom = bottom;
            }

            public BoundsRecord(EMFReader reader, int type)
            {
                Type = type;
                Left = reader.ReadShort();
                Top = reader.ReadShort();
                Right = reader.ReadShort();
                Bottom = reader.ReadShort();
            }
        }

        /// <summary>
        /// Pack 1 keeps the 'B','M' marker and the following fields byte-adjacent, with no padding,
        /// as the BMP file header needs.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        private class BitmapFileHeader
        {
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
            public char[] type;
            public int size;
            public short reserved1;
            public short reserved2;
            public int offBits;
        }
    }
}
