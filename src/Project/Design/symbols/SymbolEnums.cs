using EVRALIX.Enums;

namespace EVRALIX.Project.Design.symbols
{
    /// <summary>
    /// StringValues are lowercase file extensions without the dot.
    /// </summary>
    public enum ImageType : byte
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
        [StringValue("unknown")]
        Unknown = 6,
    }

    public enum ShapeType : byte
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

    /// <summary>The shape kind of a flag symbol's direction arrow.</summary>
    internal static class VectorShape
    {
        public const ShapeType DIRECTION = ShapeType.Polygon;
    }

    /// <summary>A direction arrow is a triangle: two base points sharing an X, and the tip.</summary>
    internal enum SymbolDirectionVectors : byte
    {
        DIRECTION_COORD_COUNT = 3,
    }
}
