/*
 * Numbers the spool record types consecutively from 1 to 21 with no gaps, so a range test of 1 to
 * 21 matches exactly the named values, while zero, the default, is unnamed.
 */
namespace EVRALIX.Draw.EMF.GDI.SpoolRecords
{
    internal enum EMRI_RecordType : int
    {
        Metafile = 1,
        EMRI_ENGINE_FONT = 2,
        DevMode = 3,
        Type1Font = 4,
        PreStartPage = 5,
        DesignVector = 6,
        SubsetFont = 7,
        DeltaFont = 8,
        FormMetafile = 9,
        BwMetafile = 10,
        BwFormMetafile = 11,
        MetafileData = 12,
        MetafileExt = 13,
        BwMetafileExt = 14,
        EngineFontExt = 15,
        Type1FontExt = 16,
        DesignVectorExt = 17,
        SubsetFontExt = 18,
        DeltaFontExt = 19,
        PsJobData = 20,
        EmbedFontExt = 21,
    }
}
