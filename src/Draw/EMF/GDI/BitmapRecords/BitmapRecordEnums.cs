/*
 * Names the numeric codes that bitmap, brush, pen, font and raster-operation fields carry, one
 * enum per field, each fixed to the integer width after its name so a value of that width casts
 * straight to a member. No member holds logic. Casting any number of the base type succeeds even
 * when no member has that value, and in a non-Flags enum such a value prints as its number.
 * Several types give one value two names. PenStyle and FontPitchAndFamily are marked Flags so
 * their members combine with bitwise OR.
 */
namespace EVRALIX.Draw.EMF.GDI.BitmapRecords
{
    /// <summary>
    /// A byte scale with Any = 0 and NoFit = 1 at the bottom, the same start used by Contrast,
    /// FamilyType, FontProportion, Letterform, Midline, SerifType, StrokeVariation and XHeight; a
    /// zero-filled byte therefore reads as Any in each of them.
    /// </summary>
    internal enum ArmStyle : byte
    {
        Any = 0,
        NoFit = 1,
        StraightHorizontal = 2,
        StraightWedge = 3,
        StraightVertical = 4,
        StraightSingleSerif = 5,
        StraightDoubleSerif = 6,
        BentHorizontal = 7,
        BentWedge = 8,
        BentVertical = 9,
        BentSingleSerif = 10,
        BentDoubleSerif = 11,
    }

    /// <summary>
    /// Values 76 to 81 run consecutively, then 114 and 116 stand alone. A range test of 76 to 81
    /// therefore misses AlphaBlend and TransparentBlt, and a value such as 82 or 115 cast here is
    /// unnamed, so Enum.IsDefined rejects it.
    /// </summary>
    internal enum BMRType : int
    {
        BitBlt = 76,
        StretchBlt = 77,
        MaskBlt = 78,
        PlgBlt = 79,
        SetDIBitsToDevice = 80,
        StretchDIBits = 81,
        AlphaBlend = 114,
        TransparentBlt = 116,
    }

    /// <summary>
    /// Each readable alias shares the value of its BS_ constant, so Solid and BS_SOLID are both 0
    /// and compare equal. ToString on a shared value may return either name, which matters wherever
    /// the text is compared.
    /// </summary>
    internal enum BrushStyle : int
    {
        BS_SOLID = 0,
        Solid = BS_SOLID,
        BS_NULL = 1,
        Hollow = BS_NULL,
        BS_HATCHED = 2,
        BS_PATTERN = 3,
        Pattern = BS_PATTERN,
        BS_INDEXED = 4,
        BS_DIBPATTERN = 5,
        DibPattern = BS_DIBPATTERN,
        BS_DIBPATTERNPT = 6,
        DibPatternPt = BS_DIBPATTERNPT,
        BS_PATTERN8X8 = 7,
        BS_DIBPATTERN8X8 = 8,
        BS_MONOPATTERN = 9,
    }

    /// <summary>
    /// Holds the same three values as DIBColors below but is a distinct type, so turning one into
    /// the other needs a cast through int; the numbers line up one to one, for example PalColors is
    /// 1 in both.
    /// </summary>
    internal enum ColorUsage : int
    {
        RgbColors = 0,
        PalColors = 1,
        PalIndices = 2,
    }

    /// <summary>
    /// The codes run from 0 to 5 without gaps, and Rgb = 0 is also what an uninitialized field of
    /// this type holds.
    /// </summary>
    internal enum CompressionMethod : int
    {
        Rgb = 0,
        Rle8 = 1,
        Rle4 = 2,
        BitFields = 3,
        Jpeg = 4,
        Png = 5,
    }

    internal enum Contrast : byte
    {
        Any = 0,
        NoFit = 1,
        None = 2,
        VeryLow = 3,
        Low = 4,
        MediumLow = 5,
        Medium = 6,
        MediumHigh = 7,
        High = 8,
        VeryHigh = 9,
    }

    internal enum DIBColors : int
    {
        RgbColors = 0,
        PalColors = 1,
        PalIndices = 2,
    }

    /// <summary>
    /// Values 0 to 5 each have a descriptive name and an HS_ alias, while 6 to 11 pair an HS_ name
    /// with a PercentNN alias; for example, Percent25 and HS_DITHEREDTEXTCLR are both 9. Because
    /// aliases compare equal, a switch may list only one name per value, otherwise the compiler
    /// reports a duplicate case label.
    /// </summary>
    internal enum EMRHatchStyle : int
    {
        Horizontal = 0,
        Vertical = 1,
        ForwardDiagonal = 2,
        BackwardDiagonal = 3,
        Cross = 4,
        DiagonalCross = 5,
        HS_HORIZONTAL = Horizontal,
        HS_VERTICAL = Vertical,
        HS_FDIAGONAL = ForwardDiagonal,
        HS_BDIAGONAL = BackwardDiagonal,
        HS_CROSS = Cross,
        HS_DIAGCROSS = DiagonalCross,
        HS_SOLIDCLR = 6,
        Percent05 = HS_SOLIDCLR,
        HS_DITHEREDCLR = 7,
        Percent10 = HS_DITHEREDCLR,
        HS_SOLIDTEXTCLR = 8,
        Percent20 = HS_SOLIDTEXTCLR,
        HS_DITHEREDTEXTCLR = 9,
        Percent25 = HS_DITHEREDTEXTCLR,
        HS_SOLIDBKCLR = 10,
        Percent30 = HS_SOLIDBKCLR,
        HS_DITHEREDBKCLR = 11,
        Percent40 = HS_DITHEREDBKCLR,
    }

    /// <summary>
    /// Values 0 to 5 match the family bits of FontPitchAndFamily after a four-bit left shift: Swiss
    /// (2) &lt;&lt; 4 is 32, which is FamilySwiss, and Decorative (5) &lt;&lt; 4 is 80,
    /// FamilyDecorative.
    /// </summary>
    internal enum FamilyFont : byte
    {
        DontCare = 0,
        Roman = 1,
        Swiss = 2,
        Modern = 3,
        Script = 4,
        Decorative = 5,
    }

    internal enum FamilyType : byte
    {
        Any = 0,
        NoFit = 1,
        TextDisplay = 2,
        Script = 3,
        Decorative = 4,
        Pictorial = 5,
    }

    /// <summary>
    /// Members are not in numeric order, and Hangeul and Hangul both equal 129, so 129 may print as
    /// either name. Oem takes 255, the top of the byte range. A byte with no member, such as 3,
    /// still casts here as an unnamed value.
    /// </summary>
    internal enum FontCharSet : byte
    {
        Ansi = 0,
        Default = 1,
        Symbol = 2,
        ShiftJis = 128,
        Hangeul = 129,
        Hangul = 129,
        GB2312 = 134,
        ChineseBig5 = 136,
        Oem = 255,
        Johab = 130,
        Hebrew = 177,
        Arabic = 178,
        Greek = 161,
        Turkish = 162,
        Vietnamese = 163,
        Thai = 222,
        EastEurope = 238,
        Russian = 204,
        Mac = 77,
        Baltic = 186,
    }

    /// <summary>
    /// This enum is not marked Flags, yet apart from Default and Mask each value is a single bit,
    /// and Mask = 15 spans the low four bits. A combination such as Stroke | LhAngles = 18 has no
    /// member, so it prints as 18, and 18 &amp; Mask gives 2, which is Stroke.
    /// </summary>
    internal enum FontClipPrecision : byte
    {
        Default = 0,
        Character = 1,
        Stroke = 2,
        Mask = 15,
        LhAngles = 16,
        TtAlways = 32,
        DfaDisable = 64,
        Embedded = 128,
    }

    /// <summary>
    /// Packs two fields into one byte: the pitch sits in the low bits with values 0 to 2, and the
    /// family is a multiple of 16. For example, FixedPitch | FamilyModern is 1 + 48 = 49.
    /// DefaultPitch and FamilyDontCare are both 0, so HasFlag on either of them always returns
    /// true.
    /// </summary>
    [System.Flags]
    internal enum FontPitchAndFamily : byte
    {
        DefaultPitch = 0,
        FixedPitch = 1,
        VariablePitch = 2,
        FamilyDontCare = 0,
        FamilyRoman = 16,
        FamilySwiss = 32,
        /// <summary>
        /// In bits, 48 equals FamilyRoman | FamilySwiss, so HasFlag(FamilyRoman) returns true for a
        /// value holding FamilyModern; only an equality test on the family part tells these apart.
        /// </summary>
        FamilyModern = 48,
        FamilyScript = 64,
        FamilyDecorative = 80,
    }

    internal enum FontPrecision : byte
    {
        Default = 0,
        String = 1,
        Character = 2,
        Stroke = 3,
        TrueType = 4,
        Device = 5,
        Raster = 6,
        TrueTypeOnly = 7,
        Outline = 8,
        ScreenOutline = 9,
        PostScriptOnly = 10,
    }

    internal enum FontProportion : byte
    {
        Any = 0,
        NoFit = 1,
        OldStyle = 2,
        Modern = 3,
        EvenWidth = 4,
        Expanded = 5,
        Condensed = 6,
        VeryExpanded = 7,
        VeryCondensed = 8,
        Monospaced = 9,
    }

    internal enum FontQuality : byte
    {
        DefaultQuality = 0,
        DraftQuality = 1,
        ProofQuality = 2,
        NonAntialiasedQuality = 3,
        AntiAliasedQuality = 4,
        ClearTypeQuality = 5,
        NaturalQuality = 6,
    }

    /// <summary>
    /// Weights step by 100 from Thin to Heavy, with DontCare = 0. A weight between steps, such as
    /// 450, is a valid int but has no member and prints as a number.
    /// </summary>
    internal enum FontWeight : int
    {
        DontCare = 0,
        Thin = 100,
        ExtraLight = 200,
        Light = 300,
        Normal = 400,
        Medium = 500,
        SemiBold = 600,
        Bold = 700,
        ExtraBold = 800,
        Heavy = 900,
    }

    internal enum Letterform : byte
    {
        Any = 0,
        NoFit = 1,
        NormalContact = 2,
        NormalWeighted = 3,
        NormalBoxed = 4,
        NormalFlattened = 5,
        NormalRounded = 6,
        NormalOffCenter = 7,
        NormalSquare = 8,
        ObliqueContact = 9,
        ObliqueWeighted = 10,
        ObliqueBoxed = 11,
        ObliqueFlattened = 12,
        ObliqueRounded = 13,
        ObliqueOffCenter = 14,
        ObliqueSquare = 15,
    }

    internal enum Midline : byte
    {
        Any = 0,
        NoFit = 1,
        StandardTrimmed = 2,
        StandardPointed = 3,
        StandardSerifed = 4,
        HighTrimmed = 5,
        HighPointed = 6,
        HighSerifed = 7,
        ConstantTrimmed = 8,
        ConstantPointed = 9,
        ConstantSerifed = 10,
        LowTrimmed = 11,
        LowPointed = 12,
        LowSerifed = 13,
    }

    /// <summary>
    /// Mixes a style number in the low values 0 to 8 with single-bit options for end cap, join and
    /// pen type. Five names share 0, so the round cap, round join, solid style and Cosmetic are all
    /// selected by leaving their bits clear. A dashed, flat-capped, mitered geometric pen is 1 +
    /// 512 + 8192 + 65536 = 74241.
    /// </summary>
    [System.Flags]
    internal enum PenStyle : int
    {
        Cosmetic = 0,
        PenStyleEndCapRound = 0,
        PenStyleJoinRound = 0,
        PenStyleSolid = 0,
        PS_SOLID = PenStyleSolid,
        PenStyleDash = 1,
        PenStyleDot = 2,
        /// <summary>
        /// The style numbers are not bits, so HasFlag(PenStyleDot) returns true for PenStyleDashDot
        /// because 3 &amp; 2 == 2; the style part has to be compared as a whole number.
        /// </summary>
        PenStyleDashDot = 3,
        PenStyleDashDotDot = 4,
        PenStyleNull = 5,
        PenStyleInsideFrame = 6,
        PenStyleUserStyle = 7,
        PenStyleAlternate = 8,
        PenStyleEndCapSquare = 256,
        PenStyleEndCapFlat = 512,
        PenStyleJoinBevel = 4096,
        PenStyleJoinMiter = 8192,
        Geometric = 65536,
    }

    /// <summary>
    /// Matches the low pitch bits of FontPitchAndFamily value for value, so Variable (2) combined
    /// with FamilyFont.Roman shifted left by four (16) gives 18.
    /// </summary>
    internal enum PitchFont : byte
    {
        Default = 0,
        Fixed = 1,
        Variable = 2,
    }

    internal enum SerifType : byte
    {
        Any = 0,
        NoFit = 1,
        Cove = 2,
        ObtuseCove = 3,
        SquareCove = 4,
        ObtuseSquareCove = 5,
        Square = 6,
        Thin = 7,
        Bone = 8,
        Exaggerated = 9,
        Triangle = 10,
        NormalSans = 11,
        ObtuseSans = 12,
        PerpendicularSans = 13,
        Flared = 14,
        Rounded = 15,
    }

    internal enum StrokeVariation : byte
    {
        Any = 0,
        NoFit = 1,
        GradualDiagonal = 2,
        GradualTransitional = 3,
        GradualVertical = 4,
        GradualHorizontal = 5,
        RapidVertical = 6,
        RapidHorizontal = 7,
        InstantVertical = 8,
    }

    /// <summary>
    /// Every byte value from 0 to 255 has a member whose name ends in that value's two hex digits,
    /// for example RopCC is 204. Any byte cast here is therefore named, while int values above 255
    /// are not.
    /// </summary>
    internal enum TernaryRasterOperation : int
    {
        Rop00 = 0,
        Rop01 = 1,
        Rop02 = 2,
        Rop03 = 3,
        Rop04 = 4,
        Rop05 = 5,
        Rop06 = 6,
        Rop07 = 7,
        Rop08 = 8,
        Rop09 = 9,
        Rop0A = 10,
        Rop0B = 11,
        Rop0C = 12,
        Rop0D = 13,
        Rop0E = 14,
        Rop0F = 15,
        Rop10 = 16,
        Rop11 = 17,
        Rop12 = 18,
        Rop13 = 19,
        Rop14 = 20,
        Rop15 = 21,
        Rop16 = 22,
        Rop17 = 23,
        Rop18 = 24,
        Rop19 = 25,
        Rop1A = 26,
        Rop1B = 27,
        Rop1C = 28,
        Rop1D = 29,
        Rop1E = 30,
        Rop1F = 31,
        Rop20 = 32,
        Rop21 = 33,
        Rop22 = 34,
        Rop23 = 35,
        Rop24 = 36,
        Rop25 = 37,
        Rop26 = 38,
        Rop27 = 39,
        Rop28 = 40,
        Rop29 = 41,
        Rop2A = 42,
        Rop2B = 43,
        Rop2C = 44,
        Rop2D = 45,
        Rop2E = 46,
        Rop2F = 47,
        Rop30 = 48,
        Rop31 = 49,
        Rop32 = 50,
        Rop33 = 51,
        Rop34 = 52,
        Rop35 = 53,
        Rop36 = 54,
        Rop37 = 55,
        Rop38 = 56,
        Rop39 = 57,
        Rop3A = 58,
        Rop3B = 59,
        Rop3C = 60,
        Rop3D = 61,
        Rop3E = 62,
        Rop3F = 63,
        Rop40 = 64,
        Rop41 = 65,
        Rop42 = 66,
        Rop43 = 67,
        Rop44 = 68,
        Rop45 = 69,
        Rop46 = 70,
        Rop47 = 71,
        Rop48 = 72,
        Rop49 = 73,
        Rop4A = 74,
        Rop4B = 75,
        Rop4C = 76,
        Rop4D = 77,
        Rop4E = 78,
        Rop4F = 79,
        Rop50 = 80,
        Rop51 = 81,
        Rop52 = 82,
        Rop53 = 83,
        Rop54 = 84,
        Rop55 = 85,
        Rop56 = 86,
        Rop57 = 87,
        Rop58 = 88,
        Rop59 = 89,
        Rop5A = 90,
        Rop5B = 91,
        Rop5C = 92,
        Rop5D = 93,
        Rop5E = 94,
        Rop5F = 95,
        Rop60 = 96,
        Rop61 = 97,
        Rop62 = 98,
        Rop63 = 99,
        Rop64 = 100,
        Rop65 = 101,
        Rop66 = 102,
        Rop67 = 103,
        Rop68 = 104,
        Rop69 = 105,
        Rop6A = 106,
        Rop6B = 107,
        Rop6C = 108,
        Rop6D = 109,
        Rop6E = 110,
        Rop6F = 111,
        Rop70 = 112,
        Rop71 = 113,
        Rop72 = 114,
        Rop73 = 115,
        Rop74 = 116,
        Rop75 = 117,
        Rop76 = 118,
        Rop77 = 119,
        Rop78 = 120,
        Rop79 = 121,
        Rop7A = 122,
        Rop7B = 123,
        Rop7C = 124,
        Rop7D = 125,
        Rop7E = 126,
        Rop7F = 127,
        Rop80 = 128,
        Rop81 = 129,
        Rop82 = 130,
        Rop83 = 131,
        Rop84 = 132,
        Rop85 = 133,
        Rop86 = 134,
        Rop87 = 135,
        Rop88 = 136,
        Rop89 = 137,
        Rop8A = 138,
        Rop8B = 139,
        Rop8C = 140,
        Rop8D = 141,
        Rop8E = 142,
        Rop8F = 143,
        Rop90 = 144,
        Rop91 = 145,
        Rop92 = 146,
        Rop93 = 147,
        Rop94 = 148,
        Rop95 = 149,
        Rop96 = 150,
        Rop97 = 151,
        Rop98 = 152,
        Rop99 = 153,
        Rop9A = 154,
        Rop9B = 155,
        Rop9C = 156,
        Rop9D = 157,
        Rop9E = 158,
        Rop9F = 159,
        RopA0 = 160,
        RopA1 = 161,
        RopA2 = 162,
        RopA3 = 163,
        RopA4 = 164,
        RopA5 = 165,
        RopA6 = 166,
        RopA7 = 167,
        RopA8 = 168,
        RopA9 = 169,
        RopAA = 170,
        RopAB = 171,
        RopAC = 172,
        RopAD = 173,
        RopAE = 174,
        RopAF = 175,
        RopB0 = 176,
        RopB1 = 177,
        RopB2 = 178,
        RopB3 = 179,
        RopB4 = 180,
        RopB5 = 181,
        RopB6 = 182,
        RopB7 = 183,
        RopB8 = 184,
        RopB9 = 185,
        RopBA = 186,
        RopBB = 187,
        RopBC = 188,
        RopBD = 189,
        RopBE = 190,
        RopBF = 191,
        RopC0 = 192,
        RopC1 = 193,
        RopC2 = 194,
        RopC3 = 195,
        RopC4 = 196,
        RopC5 = 197,
        RopC6 = 198,
        RopC7 = 199,
        RopC8 = 200,
        RopC9 = 201,
        RopCA = 202,
        RopCB = 203,
        RopCC = 204,
        RopCD = 205,
        RopCE = 206,
        RopCF = 207,
        RopD0 = 208,
        RopD1 = 209,
        RopD2 = 210,
        RopD3 = 211,
        RopD4 = 212,
        RopD5 = 213,
        RopD6 = 214,
        RopD7 = 215,
        RopD8 = 216,
        RopD9 = 217,
        RopDA = 218,
        RopDB = 219,
        RopDC = 220,
        RopDD = 221,
        RopDE = 222,
        RopDF = 223,
        RopE0 = 224,
        RopE1 = 225,
        RopE2 = 226,
        RopE3 = 227,
        RopE4 = 228,
        RopE5 = 229,
        RopE6 = 230,
        RopE7 = 231,
        RopE8 = 232,
        RopE9 = 233,
        RopEA = 234,
        RopEB = 235,
        RopEC = 236,
        RopED = 237,
        RopEE = 238,
        RopEF = 239,
        RopF0 = 240,
        RopF1 = 241,
        RopF2 = 242,
        RopF3 = 243,
        RopF4 = 244,
        RopF5 = 245,
        RopF6 = 246,
        RopF7 = 247,
        RopF8 = 248,
        RopF9 = 249,
        RopFA = 250,
        RopFB = 251,
        RopFC = 252,
        RopFD = 253,
        RopFE = 254,
        RopFF = 255,
    }

    internal enum XHeight : byte
    {
        Any = 0,
        NoFit = 1,
        ConstantSmall = 2,
        ConstantStandard = 3,
        ConstantLarge = 4,
        DuckingSmall = 5,
        DuckingStandard = 6,
        DuckingLarge = 7,
    }
}
