/*
 * Reads a wide text-output record. The base constructor reads the shared fields, then the string
 * block starting at byte 36 is decoded as UTF-16.
 */
namespace EVRALIX.Draw.EMF.GDI
{
    class EMR_ExtTextOutW : EMR_AbstractTextOut
    {
        public override RecordType RecordType
        {
            get
            {
                return RecordType.EMR_EXTTEXTOUTW;
            }
        }
        public EMR_ExtTextOutW(EMFReader es, int size) : base(es, size)
        {
            int position = 36;
            EmrText = new EMRText(es, size, ref position, EncodingType.UTF16);
        }
    }
}
