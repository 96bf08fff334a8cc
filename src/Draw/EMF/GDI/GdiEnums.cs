/*
 * Names mode, direction, comment, record-marker and stock-object codes as integer enums with no
 * behaviour of their own. ArcDirection, BackgroundMode, GraphicsMode, ICMMode, MapMode,
 * ModifyWorldTransformMode, RegionMode and StretchMode start at 1, so a zero-initialized field of
 * any of these types holds an unnamed value that Enum.IsDefined rejects.
 */
namespace EVRALIX.Draw.EMF.GDI
{
    internal enum ArcDirection : int
    {
        CounterClockwise = 1,
        Clockwise = 2,
    }

    internal enum BackgroundMode : int
    {
        Transparent = 1,
        Opaque = 2,
        OPAQUE = Opaque,
    }

    internal enum CommentType : uint
    {
        Default = 0u,
        Extended = 1u,
        Tagged = 2u,
        Marked = 3u,
    }

    internal enum GraphicsMode : int
    {
        Compatible = 1,
        Advanced = 2,
    }

    internal enum ICMMode : int
    {
        ICM_OFF = 1,
        On = 2,
        Query = 3,
        Done_OutsideDC = 4,
    }

    internal enum MapMode : int
    {
        MM_TEXT = 1,
        LoMetric = 2,
        HiMetric = 3,
        LoEnglish = 4,
        HiEnglish = 5,
        TWIPS = 6,
        MM_ISOTROPIC = 7,
        AniIsotropic = 8,
    }

    internal enum ModifyWorldTransformMode : int
    {
        MWT_IDENTITY = 1,
        MWT_LEFTMULTIPLY = 2,
        MWT_RIGHTMULTIPLY = 3,
        MWT_SETITENTITY = 4,
    }

    /// <summary>
    /// HighBitSignature is above int.MaxValue, which an int base type could not hold. The values
    /// are unordered and not contiguous, so only equality tests pick a member.
    /// </summary>
    internal enum RecordIdentifier : uint
    {
        HighBitSignature = 2147483649u,
        Header = 2u,
        Trailer = 3u,
        ShortSignature = 1073741828u,
        Flagged64 = 64u,
        Flagged128 = 128u,
        TagSignature = 1414483526u,
        RangeMarker = 1342177280u,
    }

    internal enum RegionMode : int
    {
        AND = 1,
        OR = 2,
        XOR = 3,
        DIFF = 4,
        RGN_COPY = 5,
    }

    /// <summary>
    /// Every member is at or above 2147483648, outside the int range. The values climb by one from
    /// WHITE_BRUSH, except that 2147483657 has no member between NULL_PEN and OEM_FIXED_FONT.
    /// </summary>
    internal enum StockObject : uint
    {
        WHITE_BRUSH = 2147483648u,
        LTGRAY_BRUSH = 2147483649u,
        GRAY_BRUSH = 2147483650u,
        DKGRAY_BRUSH = 2147483651u,
        BLACK_BRUSH = 2147483652u,
        NULL_BRUSH = 2147483653u,
        WHITE_PEN = 2147483654u,
        BLACK_PEN = 2147483655u,
        NULL_PEN = 2147483656u,
        OEM_FIXED_FONT = 2147483658u,
        ANSI_FIXED_FONT = 2147483659u,
        ANSI_VAR_FONT = 2147483660u,
        SYSTEM_FONT = 2147483661u,
        DEVICE_DEFAULT_FONT = 2147483662u,
        DEFAULT_PALETTE = 2147483663u,
        SYSTEM_FIXED_FONT = 2147483664u,
        DEFAULT_GUI_FONT = 2147483665u,
        DC_BRUSH = 2147483666u,
        DC_PEN = 2147483667u,
    }

    internal enum StretchMode : int
    {
        STRETCH_ANDSCANS = 1,
        STRETCH_ORSCANS = 2,
        STRETCH_DELETESCANS = 3,
        STRETCH_HALFTONE = 4,
    }
}
