/*
 * Parses a font-creation record into an object index and a logical font; Play draws nothing and
 * changes no image state. Which font structure gets read depends on how many bytes follow the 12
 * already counted.
 */
using System;
using System.Drawing.Imaging;

using EVRALIX.Draw.EMF.GDI.BitmapRecords;

namespace EVRALIX.Draw.EMF.GDI
{
    internal class EMR_ExtCreateFontIndirectW : EMFRecord
    {
        public override RecordType RecordType
        {
            get
            {
                return RecordType.EMR_EXTCREATEFONTINDIRECTW;
            }
        }

        public int Index { get; set; }

        public LogFont LogFont { get; set; }

        public EMR_ExtCreateFontIndirectW(EMFReader es, int size)
        {
            this.Index = es.Read_UINT32();
            int position = 12;
            int variableLenght = size - position;
            // For example, a size of 332 leaves 320 bytes and selects LogFontPanose. Fewer bytes
            // select the plain LogFont, and more select LogFontExDv.
            if (variableLenght < 320)
                LogFont = new LogFont(es);
            else if (variableLenght == 320)
                LogFont = new LogFontPanose(es);
            else
                LogFont = new LogFontExDv(es);
            // The chosen structure reports its own byte length, so any leftover bytes are read by
            // ReadToEnd.
            position = position + LogFont.size;
            if (position >= size)
                return;
            ReadToEnd(es, size - position);
        }

        public override void Play(EMFImage img)
        { }

        public override string ToString()
        {
            return string.Format("CreateFontIndirect {0}", LogFont.ToString());
        }
    }
}
