/*
 * Reads an ANSI text-output record. The base constructor reads the shared fields, then the string
 * block starting at byte 36 is decoded as ASCII.
 */
namespace EVRALIX.Draw.EMF.GDI
{
    class EMR_ExtTextOutA : EMR_AbstractTextOut
    {
        public override RecordType RecordType
        {
            get
            {
                return RecordType.EMR_EXTTEXTOUTA;
            }
        }
        public EMR_ExtTextOutA(EMFReader es, int size) : base(es,size)
        {
            int position = 36;
            EmrText = new EMRText(es, size, ref position, EncodingType.ASCII);
        }
    }
}
