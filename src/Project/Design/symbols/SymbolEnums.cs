using EVRALIX.Enums;

namespace EVRALIX.Project.Design.symbols
{
    /// <summary>
    /// "FG" and "BG" are the stored tokens for foreground and background; the same pair is used by
    /// OutlineType.
    /// </summary>
    internal enum FillType : byte
    {
        [StringValue("None")]
        None = 0,
        [StringValue("FG")]
        Foreground = 1,
        [StringValue("BG")]
        Background = 2,
    }

    /// <summary>
    /// StringValues are lowercase file extensions without the dot.
    /// </summary>
    internal enum ImageType : byte
    {
        [StringValue("emf")]
        EMF = 0,
        [StringValue("wmf")]
        WMF = 1,
        [StringValue("jpg")]
        JPG = 2,
        [StringValue("gif")]
        GIF = 3,
        [StringValue("png")]
        PNG = 4,
        [StringValue("bmp")]
        BMP = 5,
    }

    internal enum OutlineType : byte
    {
        [StringValue("None")]
        None = 0,
        [StringValue("FG")]
        Foreground = 1,
        [StringValue("BG")]
        Background = 2,
    }

    internal enum ShapeType : byte
    {
        [StringValue("Line")]
        Line = 0,
        [StringValue("Frame")]
        Frame = 1,
        [StringValue("Oval")]
        Oval = 2,
        [StringValue("Arc")]
        Arc = 3,
        [StringValue("Polygon")]
        Polygon = 4,
    }

    public enum VectorType : byte
    {
        [StringValue("Shape")]
        Shape = 0,
        [StringValue("Image")]
        Image = 1,
        [StringValue("EMFImage")]
        EMFImage = 2,
    }
}
