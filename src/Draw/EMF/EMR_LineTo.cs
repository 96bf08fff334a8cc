using System.Drawing;
using System.Runtime.InteropServices;
using System.Security;
using System.Security.Permissions;
using EVRALIX.Draw.EMF.GDI;

namespace EVRALIX.Draw.EMF
{
	/// <summary>
	/// <para>Moves the current position to the coordinates specified in the new end point.</para>
    /// <para>
    ///     The LineTo function draws a line from the current position up to, but not including, the specified endpoint.
    ///     The color of the line is specified by the current pen. The current position is set to the specified endpoint.
    /// </para>
    /// </summary>
	internal class EMR_LineTo : EMFRecord
	{
        /// <summary>
        /// Draws a line from the current position up to, but not including, the specified endpoint.
        /// </summary>
        /// <param name="hdc">
        ///     Handle to a device context.
        /// </param>
        /// <param name="nXEnd">
        ///     Specifies the x-coordinate, in logical units, of the endpoint of the line.
        /// </param>
        /// <param name="nYEnd">
        ///     Specifies the y-coordinate, in logical units, of the endpoint of the line.
        /// </param>
        /// <returns>
        ///     <para>If the function succeeds, the return value is nonzero.</para>
        ///     <para>If the function fails, the return value is zero.</para>
        /// </returns>
        /// <remarks>
        ///     <para>The figure uses the line color and style and fill mode specified by the current pen.</para>
        ///     <para>
        ///         Lines are drawn by using the current drawing mode with the current pen. The drawing mode specifies
        ///         how the pen's color and the color already on the display surface are combined to yield a new color.
        ///         The current pen can be a geometric pen.
        ///     </para>
        /// </remarks>
		#region Win32
		[DllImport("gdi32.dll", EntryPoint = "LineTo")]
		private static extern bool LineTo(System.IntPtr hdc, int nXEnd, int nYEnd);
		#endregion

        /// <summary>
        /// <para>Gets the kind of record.</para>
        /// </summary>
        /// <value></value>
        public override RecordType RecordType
		{
			// The kind is taken from a lookup table rather than written here as a literal.
			get { return (RecordType)ResourceArrays.GetInt32Element(298); }
		}

        /// <summary>
        /// <para>Gets or sets the the end point for the line.</para>
        /// </summary>
        /// <value>The end point.</value>
        public Point EndPoint { get; set; }

        /// <summary>
        /// <para>Initializes a new instance of the <see cref="EMR_LineTo"/> class.</para>
        /// </summary>
        /// <param name="reader">The reader the new record is to be read from.</param>
        /// <param name="size">The original record size.</param>
        /// <param name="image">The Metafile being constructed</param>
        public EMR_LineTo(EMFReader reader, int size, EMFImage image)
		{
			// The image extents grow as each record is loaded, before anything is played.
			EndPoint = reader.ReadPoint();
            image.IncludePoint(EndPoint);
            // The record length that has been consumed is taken from a lookup. Any surplus in size
            // is skipped so the next record starts aligned.
            var read = ResourceArrays.GetInt32Element(63);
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
            // Inside a path bracket, the line goes into the path and is only drawn later when the
            // path is stroked. Outside one, it is drawn straight away.
            if (image.Path != null)
            {
                image.Path.AddLine(image.CurrentPosition, EndPoint);
            }
            else
            {
                // This uses CurrentPen directly, not the ROP2 pen.
                image.Graphics.DrawLine(image.CurrentPen, image.CurrentPosition, EndPoint);
            }
            // The position moves in both cases, so a following LineTo continues from this
            // endpoint.
            image.CurrentPosition = EndPoint;
        }

        /// <summary>
        /// <para>Returns a <see cref="System.String"/> that represents this instance.</para>
        /// </summary>
        /// <returns>A <see cref="System.String"/> that represents this instance.</returns>
        public override string ToString()
        {
            return string.Concat("(LINETO) ", EndPoint.ToString());
        }
    }
}
