using System;
using System.Drawing;
using System.IO;

namespace EVRALIX.Controls.DiagnosticFlow
{
    internal static class Resources
    {
        public const float NodeSelectedPenWidth = 2f;
    }

    internal static class StepDrawingFormat
    {
        public const int DescriptionBandOffset = 4;
    }

    internal static class DPLanguage
    {
        public const string ERF_Maintenance = "Maintenance";
        public const string ERF_Separator = ", ";
        public const string ERF_Labor = " labor";
    }

    /// <summary>Tokens of the repair-item display format: a token opens with EndFormat and closes with a double quote.</summary>
    internal static class Label
    {
        public const string FaultGroupAttributeText = "Attribute";
        public const string NoFaultActionSpecified = "No fault action specified";
    }

    internal static class ReferenceFormat
    {
        public const char EndFormat = '%';
        public const string RefDesPrefix = "Ref";
        public const string NameVar = "Name";
        public const string DescVar = "Description";
        public const string FailFreqVar = "FailureRate";

        /// <summary>The attribute name a token or template names, compared without case.</summary>
        public static string GetName(string value) { return (value ?? string.Empty).Trim().ToUpperInvariant(); }
    }

    internal static class DrawingHelpers
    {
        public static Image ToBitmapImage(this Stream stream)
        {
            return stream == null || stream == Stream.Null ? null : Image.FromStream(stream);
        }

        /// <summary>A copy of the picture drawn at the given size; null for no picture.</summary>
        public static Image ResamplePictureFromBitmapImage(Image picture, Size size, bool highQuality)
        {
            if (picture == null || size.Width <= 0 || size.Height <= 0) { return null; }
            Bitmap bitmap = new Bitmap(size.Width, size.Height);
            using (Graphics g = Graphics.FromImage(bitmap))
            {
                if (highQuality) { g.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic; }
                g.DrawImage(picture, new Rectangle(Point.Empty, size));
            }
            picture.Dispose();
            return bitmap;
        }
    }

    internal static class ResourceUtility
    {
        public static Image GetCachedImage(Stream stream, Size size, bool highQuality)
        {
            return DrawingHelpers.ResamplePictureFromBitmapImage(stream.ToBitmapImage(), size, highQuality);
        }
    }
}
