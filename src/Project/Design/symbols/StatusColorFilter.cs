/*
 * Greys colours with luminance weights, either per ARGB value in AdjustChannel while IsApplied
 * holds, or as a GDI+ ColorMatrix.
 */
using EVRALIX.Draw.EMF.GDI.BitmapRecords;
using EVRALIX.Project.Types;
using System.Drawing;
using System.Drawing.Imaging;

namespace EVRALIX.Project.Design.symbols
{
    internal class StatusColorFilter : AppliedColorFilter
    {
        /// <summary>
        /// Turns whether Status equals element 49 into 1 or 0, then compares that with element 1.
        /// </summary>
        public override bool IsApplied => ((byte) Status == ResourceArrays.GetInt32Element(49) ? 1 : 0) == ResourceArrays.GetInt32Element(1);

        public ObjectStatus Status { get; set; }

        // The filtered status is drawn in grey (luminance weights); other statuses keep their colours.
        public override int AdjustChannel(int color)
        {
            if (!IsApplied)
                return color;
            Color c = Color.FromArgb(color);
            // The cast truncates: pure red gives 76.245, so 76.
            int g = (int)(c.R * 0.299f + c.G * 0.587f + c.B * 0.114f);
            return Color.FromArgb(c.A, g, g, g).ToArgb();
        }

        /// <summary>
        /// Each source-channel row feeds R, G and B equally with its weight; the alpha row stays
        /// identity.
        /// </summary>
        public override ColorMatrix GetColorMatrix() => new ColorMatrix(new[] {
            new[] { 0.299f, 0.299f, 0.299f, 0f, 0f }, new[] { 0.587f, 0.587f, 0.587f, 0f, 0f },
            new[] { 0.114f, 0.114f, 0.114f, 0f, 0f }, new[] { 0f, 0f, 0f, 1f, 0f }, new[] { 0f, 0f, 0f, 0f, 1f } });

        public StatusColorFilter()
        {
            // Status starts at the same element-49 value that IsApplied compares against.
            this.Status = (ObjectStatus) (byte) ResourceArrays.GetInt32Element(49);
        }
    }
}
