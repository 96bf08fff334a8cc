using System.Drawing;
using System.Diagnostics.Contracts;
using System.Drawing.Drawing2D;

namespace EVRALIX.Draw.EMF.GDI
{
    /// <summary>
    /// <para>The EMR_BITBLT record specifies the transfer of a bitmap from the source to the destination.</para>
    /// </summary>
    internal class EMR_BITBLT : EMFRecord
    {
        /// <summary>
        /// <para>Gets the kind of record.</para>
        /// </summary>
        public override RecordType RecordType
        {
            get { return (RecordType)ResourceArrays.GetInt32Element(56); }
        }

        /// <summary>
        /// <para>Gets or sets the bounds.</para>
        /// </summary>
        /// <value>The bounds.</value>
        public Rectangle Bounds { get; set; }
        /// <summary>
        /// <para>Gets or sets the destination.</para>
        /// </summary>
        /// <value>The destination.</value>
        public Rectangle Destination { get; set; }
        /// <summary>
        /// <para>Gets or sets the source.</para>
        /// </summary>
        /// <value>The source.</value>
        public Rectangle Source { get; set; }
        /// <summary>
        /// <para>Gets or sets the raster operation we are to use (copy usually).</para>
        /// </summary>
        /// <value>The raster operation.</value>
        public EMF.GDI.BitmapRecords.TernaryRasterOperation BitBltRasterOperation { get; set; }
        /// <summary>
        /// <para>Gets or sets the transform.</para>
        /// </summary>
        /// <value>The transform.</value>
        public System.Drawing.Drawing2D.Matrix xformSrc { get;  set; }
        /// <summary>
        /// <para>Gets or sets the bkg color.</para>
        /// </summary>
        /// <value>The color of the bkg.</value>
        public Color Background { get; set; }

        /// <summary>
        /// Image stays null when the loader produced no bitmap. Play then draws nothing.
        /// </summary>
        public Image Image { get; set; }
        public EMFImageLoader.ImageRecord header { get; set; }
        public byte[] bits { get; set; }
        /// <summary>
        /// <para>Gets or sets the usage.</para>
        /// </summary>
        /// <value>The usage.</value>
        public EMF.GDI.BitmapRecords.DIBColors Usage { get; set; }

        /// <summary>
        /// <para>Initializes a new instance of the <see cref="EMR_BITBLT"/> class.</para>
        /// </summary>
        /// <param name="reader">The reader the new record is to be read from.</param>
        /// <param name="size">The original record size.</param>
        public EMR_BITBLT(EMFReader reader, int size)
        {
            Bounds = reader.ReadRectangle();

            int x = reader.ReadInt32();
            int y = reader.ReadInt32();
            int width = reader.ReadInt32();
            int height = reader.ReadInt32();

            // x, y, width and height are the destination fields, read in record order.
            Destination = new Rectangle(x, y, width, height);

            BitBltRasterOperation = (EMF.GDI.BitmapRecords.TernaryRasterOperation)reader.ReadInt32();

            var xSrc = reader.ReadInt32();
            var ySrc = reader.ReadInt32();

            // The record carries only one size, so the source reuses the destination's width and
            // height.
            Source = new Rectangle(xSrc, ySrc, width, height);

            // The transform is read after the source origin, and this order follows the record
            // layout.
            xformSrc = reader.ReadXform();

            Background = reader.ReadColorRef();
            Usage = (EMF.GDI.BitmapRecords.DIBColors)reader.ReadInt32();

            var offBmiSrc = reader.ReadInt32();
            var cbBmiSrc = reader.ReadInt32();
            var offBitsSrc = reader.ReadInt32();
            var cbBitsSrc = reader.ReadInt32();

            // The loader starts from the lookup byte count. It advances the count by reference
            // through any header and bits it consumes, and uses the offsets and sizes read above.
            var read = ResourceArrays.GetInt32Element(5);
            Image = EMFImageLoader.ReadImage(reader, offBmiSrc, cbBmiSrc, offBitsSrc, cbBitsSrc, size, ref read);

            // The remainder of the record is skipped so the next record is read from its start.
            if (read < size)
            {
                reader.ReadBytes(size - read);
            }
        }

        /// <summary>
        /// <para>Creates a GDI drawn image.</para>
        /// </summary>
        /// <param name="image">The image.</param>
        public override void Play(EMFImage image)
        {
            // Records whose bitmap failed to load are passed over silently.
            if (Image != null) image.DrawImageTransformed(Image, xformSrc, Destination, Source);
        }
    }
}
