using System;
using System.Drawing;
using System.Linq;

namespace EVRALIX.Draw.EMF.GDI.BitmapRecords
{
    /// <summary>A Font asscociatd to a EMFReader</summary>
    class LogFontEx : LogFont
    {

        /// <summary>
        /// Unique aspects of the font identifying a typeface family
        /// </summary>
        /// <remarks>ASCII characters in the range 0x20 to 0x7F but not including 0x2C, which is a comma(,).</remarks>
        public string FullName
        {
            get;
            set;
        }

        /// <summary>
        /// Style of the font face. In many cases, this is the same as the OriginalStyle moeity of the FullName
        /// </summary>
        public string Style
        {
            get;
            set;
        }

        /// <summary>
        /// the OpenType?designated script
        /// </summary>
        public string Script
        {
            get;
            set;
        }

        /// <summary>
        /// Font from an EMFReader
        /// </summary>
        /// <param name="reader"></param>
        public LogFontEx(EMFReader reader)
            : base(reader)
        {
            //ANSI String
            this.FullName = reader.ReadTrimmedString(64);
            // The loop only ever takes i = 0, 15 and 30. This reads Style and then Script, in that
            // order, and then adds the 256 bytes of the three names (64 + 32 + 32 two-byte
            // characters) to size. The order must follow the record layout.
            for (int i = 0; i < 31; i += 15)
            {
                switch (i)
                {
                    case 0://AsciiZ String
                        this.Style = reader.ReadTrimmedString(32);
                        break;
                    case 15://AsciiZ String
                        this.Script = reader.ReadTrimmedString(32);
                        break;
                    case 30://record size
                        this.size = this.size + 256;
                        break;
                    default:
                        break;
                }
            }
        }


    }
}
