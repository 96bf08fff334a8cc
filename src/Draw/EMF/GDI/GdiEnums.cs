namespace EVRALIX.Draw.EMF.GDI
{
    /// <summary>
    /// Values match the GDI arc direction codes, so the enum can be cast straight from a record
    /// field.
    /// </summary>
    internal enum ArcDirection : int
    {
        CounterClockwise = 1,
        Clockwise = 2,
    }

    internal enum BackgroundMode : int
    {
        Transparent = 1,
        Opaque = 2,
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
        Off = 1,
        On = 2,
        Query = 3,
        Done_OutsideDC = 4,
    }

    internal enum MapMode : int
    {
        Text = 1,
        LoMetric = 2,
        HiMetric = 3,
        LoEnglish = 4,
        HiEnglish = 5,
        TWIPS = 6,
        Isotropic = 7,
        AniIsotropic = 8,
    }

    internal enum ModifyWorldTransformMode : int
    {
        Identity = 1,
        LeftMultiply = 2,
        RightMultiply = 3,
        Set = 4,
    }

    /// <summary>
    /// Values are record type codes and signatures read from the stream; HighBitSignature equals
    /// Stock1 in StockObject, so the two enums must not be mixed when comparing raw values.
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
        COPY = 5,
    }

    /// <summary>
    /// Stock object indices have the high bit set, which keeps them apart from object table
    /// indices; there is no Stock9, so that raw value falls outside every named member.
    /// </summary>
    internal enum StockObject : uint
    {
        Stock0 = 2147483648u,
        Stock1 = 2147483649u,
        Stock2 = 2147483650u,
        Stock3 = 2147483651u,
        Stock4 = 2147483652u,
        Stock5 = 2147483653u,
        Stock6 = 2147483654u,
        Stock7 = 2147483655u,
        Stock8 = 2147483656u,
        Stock10 = 2147483658u,
        Stock11 = 2147483659u,
        Stock12 = 2147483660u,
        Stock13 = 2147483661u,
        Stock14 = 2147483662u,
        Stock15 = 2147483663u,
        Stock16 = 2147483664u,
        Stock17 = 2147483665u,
        Stock18 = 2147483666u,
        Stock19 = 2147483667u,
    }

    internal enum StretchMode : int
    {
        AndScans = 1,
        OrScans = 2,
        DeleteScans = 3,
        HalfTone = 4,
    }
}
