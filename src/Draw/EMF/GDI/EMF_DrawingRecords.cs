namespace EVRALIX.Draw.EMF.GDI
{
    using System;
    using System.Drawing;
    using System.Drawing.Drawing2D;
    using System.Runtime.InteropServices;
    /// <summary>
    /// Selects a stock object or a stored logical object into the playback state
    /// </summary>
    /// <seealso cref="EVRALIX.Draw.EMF.GDI.GDIObject" />
    internal class EMR_SelectObject : EMFRecord
    {
        #region Member Variables
        /// <summary>
        /// Holds the EMFImage object whose GDIObject list is used to describe the selected object
        /// </summary>
        private EMFImage EMFImage;
        #endregion
        #region Methods

        #region imports
        /// <summary>
        /// Selects an object into the specified device context (DC). The new object replaces the previous object of the same type.
        /// </summary>
        /// <param name="hdc">A handle to the DC.</param>
        /// <param name="hgdiobj">A handle to the object to be selected into the DC. The specified object must have been created by using one of the following functions.</param>
        /// <returns>If the selected object is not a region and the function succeeds, the return value is the handle of the object being replaced. If the selected object is a region and the function succeeds, the return value is either SIMPLEREGION or COMPLEXREGION. If an error occurs and the selected object is not a region, the return value is <see cref="System.IntPtr.Zero" />. If an error occurs and the selected object is a region, the return value is <see cref="System.Runtime.InteropServices.ErrorHandling.RegionNull" />.</returns>
        /// <remarks>This function returns the previously selected object of the specified type. An application should always replace a new object with the original, default object after it has finished drawing with the new object.
        /// <para>An application cannot select a single bitmap into more than one DC at a time.</para>
        /// <para>If DC RegionFlags are chaging modified, subsequent calls to the GetDC function will recompute the visible region based on the changed RegionFlags of the DC.</para></remarks>
        [DllImport("gdi32.dll", EntryPoint = "SelectObject", ExactSpelling = true, SetLastError = true)]
        private static extern IntPtr SelectObject(IntPtr hdc, IntPtr hgdiobj);

        /// <summary>
        /// Retrieves a handle to one of the stock pens, brushes, fonts, or palettes.
        /// </summary>
        /// <param name="fnObject">The type of stock object. </param>
        /// <returns>If the function succeeds, the return value is a logical handle to the stock object.
        /// <para>If the function fails, the return value is NULL.</para></returns>
        /// <remarks>The application should not call DeleteObject to delete a stock object.
        /// <para>Stock pen, brush, font, and palette handles are global. They are not associated with the application that requested the handle.</para>
        /// <para>When the device context is released, the selected objects are deselected.</para>
        /// <para>Stock objects are not valid as pattern brushes and should never be selected into a DC that is to be referred to in a metafile.</para></remarks>
        [DllImport("gdi32.dll", EntryPoint = "GetStockObject")]
        private static extern IntPtr GetStockObject(int fnObject);
        #endregion

        /// <summary>
        /// Initializes a new instance of the <see cref="EMR_SelectObject"/> class.
        /// </summary>
        /// <param name="reader">The EMFReader object</param>
        /// <param name="bytesToRead">The number of bytes to read in the current record</param>
        public EMR_SelectObject(EMFReader reader, int bytesToRead)
        {
            // The image is captured here only so ToString can resolve the index later without a
            // Play call. Play itself uses the image passed to it.
            EMFImage = reader.EMFImage;

            int bytesRead = 0;
            // The index is read signed on purpose, so that stock indexes come out negative. See
            // Play.
            ObjectIndex = reader.ReadInt32();
            bytesRead += 4;

            // The payload may be longer than the fields read. Skipping the rest keeps the reader
            // on the start of the next record. Skipping is only forward: when bytesToRead is 4 or
            // less, nothing is skipped.
            if (bytesRead < bytesToRead)
                reader.SkipBytes(bytesToRead - bytesRead);
        }

        /// <summary>
        /// Draws the record
        /// </summary>
        /// <param name="image">The EMFImage object to draw into</param>
        public override void Play(EMFImage image)
        {
            StockObject objectType;
            GDIObject gdiObject = null;
            
            // A negative index is a stock object. A zero or positive index is a slot in
            // image.GDIObjects that earlier records filled.
            if (ObjectIndex < 0)
            {
                // Stock object indexes have the high bit set, so when read as a signed Int32 they
                // are negative. The sign alone separates stock selections from indexes into the
                // image's GDIObject table.
                objectType = (StockObject)ObjectIndex;
                switch (objectType)
                {
                    case StockObject.WHITE_BRUSH:
                        image.CurrentBrush = new SolidBrush(Color.White);
                        // Each stock brush is a new GDI+ object, but OwnsCurrentBrush is cleared,
                        // so the image does not record this brush as its own.
                        image.OwnsCurrentBrush = false;
                        break;
                    case StockObject.LTGRAY_BRUSH:
                        image.CurrentBrush = new SolidBrush(Color.LightGray);
                        image.OwnsCurrentBrush = false;
                        break;
                    case StockObject.GRAY_BRUSH:
                        image.CurrentBrush = new SolidBrush(Color.Gray);
                        image.OwnsCurrentBrush = false;
                        break;
                    case StockObject.DKGRAY_BRUSH:
                        image.CurrentBrush = new SolidBrush(Color.DarkGray);
                        image.OwnsCurrentBrush = false;
                        break;
                    case StockObject.BLACK_BRUSH:
                        image.CurrentBrush = new SolidBrush(Color.Black);
                        image.OwnsCurrentBrush = false;
                        break;
                    // A null CurrentBrush stands for the stock hollow brush. Code that fills
                    // shapes has to take null to mean "no fill" rather than dereference it.
                    case StockObject.NULL_BRUSH:
                        image.CurrentBrush = null;
                        image.OwnsCurrentBrush = false;
                        break;
                    case StockObject.WHITE_PEN:
                        image.CurrentPen = new Pen(Color.White);
                        image.OwnsCurrentPen = false;
                        break;
                    case StockObject.BLACK_PEN:
                        image.CurrentPen = new Pen(Color.Black);
                        image.OwnsCurrentPen = false;
                        break;
                    // A null CurrentPen stands for the stock null pen. Code that draws outlines
                    // has to take null to mean "no outline".
                    case StockObject.NULL_PEN:
                        image.CurrentPen = null;
                        image.OwnsCurrentPen = false;
                        break;
                    case StockObject.OEM_FIXED_FONT:
                        // The last Font argument is the GDI character set. 0xFF (255) is the OEM
                        // set, and 0 is the ANSI set used by the other stock fonts. That byte is
                        // the only thing separating this font from ANSI_FIXED_FONT.
                        image.Font = new Font("Courier New", 10, FontStyle.Regular, GraphicsUnit.Point, 0xFF);
                        image.OwnsFont = false;
                        break;
                    case StockObject.ANSI_FIXED_FONT:
                        image.Font = new Font("Courier New", 10, FontStyle.Regular, GraphicsUnit.Point, 0);
                        image.OwnsFont = false;
                        break;
                    case StockObject.ANSI_VAR_FONT:
                        image.Font = new Font("Times New Roman", 10, FontStyle.Regular, GraphicsUnit.Point, 0);
                        image.OwnsFont = false;
                        break;
                    // SYSTEM_FONT, DEVICE_DEFAULT_FONT and SYSTEM_FIXED_FONT all map to the same
                    // 10 point face and charset, so replay cannot tell them apart.
                    case StockObject.SYSTEM_FONT:
                        image.Font = new Font("Microsoft Sans Serif", 10, FontStyle.Regular, GraphicsUnit.Point, 0);
                        image.OwnsFont = false;
                        break;
                    case StockObject.DEVICE_DEFAULT_FONT:
                        image.Font = new Font("Microsoft Sans Serif", 10, FontStyle.Regular, GraphicsUnit.Point, 0);
                        image.OwnsFont = false;
                        break;
                    case StockObject.SYSTEM_FIXED_FONT:
                        image.Font = new Font("Microsoft Sans Serif", 10, FontStyle.Regular, GraphicsUnit.Point, 0);
                        image.OwnsFont = false;
                        break;
                    case StockObject.DEFAULT_GUI_FONT:
                        image.Font = new Font("Times New Roman", 10, FontStyle.Regular, GraphicsUnit.Point, 0);
                        image.OwnsFont = false;
                        break;
                    // DC_BRUSH and DC_PEN are given fixed colours here. The colour a DC-colour
                    // record would set is not consulted.
                    case StockObject.DC_BRUSH:
                        image.CurrentBrush = new SolidBrush(SystemColors.InactiveCaption);
                        image.OwnsCurrentBrush = false;
                        break;
                    case StockObject.DC_PEN:
                        image.CurrentPen = new Pen(Color.Black);
                        image.OwnsCurrentPen = false;
                        break;
                    // A stock index not listed above leaves the pen, brush and font unchanged, and
                    // the record is silently ignored.
                    default:
                        break;
                }
            }
            else
            {
                // An index past the end of the table means the object was never created during
                // this replay. The record is dropped rather than throwing.
                if (ObjectIndex >= image.GDIObjects.Count)
                    return;
                if (ObjectIndex < image.GDIObjects.Count)
                    gdiObject = image.GDIObjects[ObjectIndex];
                // A slot can be null, for example when the object there has been deleted.
                // Selecting it then does nothing. Otherwise the stored object's own Play installs
                // itself into the image.
                if (gdiObject != null)
                    gdiObject.Play(image);
            }
        }

        /// <summary>
        /// Returns a <see cref="System.String" /> that represents this instance.
        /// </summary>
        /// <returns>A <see cref="System.String" /> that represents this instance.</returns>
        public override string ToString()
        {
            GDIObject gdiObject = null;

            // A negative index prints through the StockObject enum. A value with no matching
            // member prints as its number.
            if (ObjectIndex < 0)
                return "SelectStockObject " + (StockObject)ObjectIndex;
            // This resolves against the table as it stands when ToString is called, so the text
            // can differ between calls made before and after replay.
            if (ObjectIndex < EMFImage.GDIObjects.Count)
                gdiObject = EMFImage.GDIObjects[ObjectIndex];
            if (gdiObject != null)
                return "SelectObject " + gdiObject.ToString();
            // This covers both an index past the end of the table and an empty slot.
            return "SelectObject unknown index " + ObjectIndex;
        }
        #endregion

        #region Properties

        /// <summary>
        /// Gets the Enhanced Metafile Record Type
        /// </summary>
        /// <value>The record type.</value>
        public override RecordType RecordType => RecordType.EMR_SELECTOBJECT;
        /// <summary>
        /// Gets or sets the index in the <see cref="EMFImage.GDIObjects">GDIObject list</see> to the object.
        /// </summary>
        /// <value>The index of the object in the <see cref="EMFImage.GDIObjects">GDIObject list</see></value>
        public int ObjectIndex { get; set; }

        #endregion
    }

    /// <summary>
    /// Records the direction in which later arc, chord and pie records are drawn. The value only
    /// takes effect for records replayed after this one.
    /// </summary>
    internal class EMR_SetArcDirection : EMFRecord
    {
        #region Methods

        /// <summary>
        /// Initializes a new instance of the <see cref="EMR_SetArcDirection"/> class.
        /// </summary>
        /// <param name="reader">The EMFReader object</param>
        /// <param name="bytesToRead">The number of bytes to read in the current record</param>
        public EMR_SetArcDirection(EMFReader reader, int bytesToRead)
        {
            int bytesRead = 0;
            // The 32-bit value is cast straight to ArcDirection with no range check. An unknown
            // value is kept as its raw number.
            ArcDirection = (ArcDirection)reader.ReadUInt32();
            bytesRead += 4;

            // Any payload beyond the 4-byte direction is skipped, so the next record starts at the
            // right offset.
            if (bytesRead < bytesToRead)
                reader.SkipBytes(bytesToRead - bytesRead);
        }

        /// <summary>
        /// Draws the record
        /// </summary>
        /// <param name="image">The EMFImage object to draw into</param>
        public override void Play(EMFImage image)
        {
            // Only the image state changes. Later arc records are expected to read
            // image.ArcDirection.
            image.ArcDirection = ArcDirection;
        }

        /// <summary>
        /// Returns a <see cref="System.String" /> that represents this instance.
        /// </summary>
        /// <returns>A <see cref="System.String" /> that represents this instance.</returns>
        public override string ToString()
        {
            return "SetArcDirection " + ArcDirection.ToString();
        }
        #endregion

        #region Properties

        /// <summary>
        /// Gets the Enhanced Metafile Record Type
        /// </summary>
        /// <value>The record type.</value>
        public override RecordType RecordType => RecordType.EMR_SETARCDIRECTION;

        /// <summary>
        /// Gets or sets the <see cref="ArcDirection">Arc Direction</see> used when drawing arcs.
        /// </summary>
        /// <value>The arc direction.</value>
        public ArcDirection ArcDirection { get; set; }

        #endregion
    }

    /// <summary>
    /// Sets the background colour used by opaque text backgrounds, hatch gaps and styled pen gaps.
    /// While a hatch brush is current, it also rebuilds that brush.
    /// </summary>
    internal class EMR_SetBkColor : EMFRecord
    {
        #region Methods

        /// <summary>
        /// Initializes a new instance of the <see cref="EMR_SetBkColor"/> class.
        /// </summary>
        /// <param name="reader">The EMFReader object</param>
        /// <param name="bytesToRead">The number of bytes to read in the current record</param>
        public EMR_SetBkColor(EMFReader reader, int bytesToRead)
        {
            int bytesRead = 0;
            // The colour is stored as 4 bytes (red, green, blue and one unused byte), which is why
            // 4 bytes are counted here.
            BackgroundColor = reader.ReadRGB();
            bytesRead += 4;

            // The colour is swapped for a named Color with the same ARGB so that ToString can
            // print a name. White and Black are checked first because the KnownColor list also
            // holds system colours whose value can be equal, and those would otherwise be picked
            // first.
            if (BackgroundColor.ToArgb() == Color.White.ToArgb())
                BackgroundColor = Color.White;
            else if (BackgroundColor.ToArgb() == Color.Black.ToArgb())
                BackgroundColor = Color.Black;
            else
            {
                // The loop walks KnownColor in enum order and the first ARGB match wins. A colour
                // with no match keeps its unnamed value. Only the name changes, never the value.
                foreach (KnownColor color in Enum.GetValues(typeof(KnownColor)))
                {
                    Color testColor = Color.FromKnownColor(color);

                    if (BackgroundColor.ToArgb() == testColor.ToArgb())
                    {
                        BackgroundColor = testColor;
                        break;
                    }
                }
            }
            // Skips any payload beyond the 4-byte colour.
            if (bytesRead < bytesToRead)
                reader.SkipBytes(bytesToRead - bytesRead);
        }

        /// <summary>
        /// Draws the record
        /// </summary>
        /// <param name="image">The EMFImage object to draw into</param>
        public override void Play(EMFImage image)
        {
           // The new background colour is stored first, so records replayed later see it even when
           // no hatch brush is current.
           image.BackgroundColor = this.BackgroundColor;
           // A HatchBrush fixes its background colour when it is created. The only way to change
           // it is to build a new brush with the same style and foreground.
           if (image.CurrentBrush is HatchBrush)
           {
                HatchBrush brush = (HatchBrush)image.CurrentBrush;
                // The new brush is built from the old brush's properties before the old one is
                // disposed. Reversing these two steps would read from a disposed brush.
                image.CurrentBrush = new HatchBrush(brush.HatchStyle, brush.ForegroundColor, this.BackgroundColor);
                brush.Dispose();
            }
        }

        /// <summary>
        /// Returns a <see cref="System.String" /> that represents this instance.
        /// </summary>
        /// <returns>A <see cref="System.String" /> that represents this instance.</returns>
        public override string ToString()
        {
            // Named colours print as their name, for example "White". Others print through
            // Color.ToString with their ARGB components.
            return "SetBackgroundColor " + (BackgroundColor.IsNamedColor ? BackgroundColor.Name : BackgroundColor.ToString());
        }
        #endregion

        #region Properties

        /// <summary>
        /// Gets the Enhanced Metafile Record Type
        /// </summary>
        /// <value>The record type.</value>
        public override RecordType RecordType => RecordType.EMR_SETBKCOLOR;

        /// <summary>
        /// Gets or sets the <see cref="Color">Background Color</see> that is used when in Background mode.
        /// </summary>
        /// <value>The color of the background color to use when set to Opaque.</value>
        public Color BackgroundColor { get; set; }

        #endregion
    }

    /// <summary>
    /// Sets whether text backgrounds, hatch gaps and styled pen gaps are filled with the background
    /// colour (opaque) or left untouched (transparent).
    /// </summary>
    internal class EMR_SetBkMode : EMFRecord
    {
        #region Imports and Methods

        /// <summary>
        /// The <see cref="EMR_SetBkMode" /> function sets the <see cref="BackgroundMode" />, which the printer driver uses when 
        /// preparing to draw a text string. The <see cref="BackgroundMode" /> can be either GDI.BM_TRANSPARENT or GDI.BM_OPAQUE. 
        /// If given GDI.BM_OPAQUE, the printer driver fills the rectangle of the text-string's character cell with the current background color before it draws the text string.
        /// <para>If given GDI.BM_TRANSPARENT, the printer driver does not set the cell's rectangle before drawing the text string.</para>
        /// <para>GDI.BM_OPAQUE causes the printer driver fill in the gaps in dashed lines drawn with respect to extended pens. GDI.BM_TRANSPARENT causes the printer driver to leave the gaps unfilled.</para>
        /// <para>If GDI.BM_OPAQUE and <see cref="EMR_SetBkColor" /> specifies a color that matches one of the colors reserved for system use, the printer driver places the color at the colors location in the logical palette active for the specified <see cref="EMFImage.Graphics" />. For this to work, the color must be explicitly indexed as a palette RGB color. For example, in Windows NT running on x86 hardware, if the system reserves pure blue, and the application sets the background mode to GDI.BM_OPAQUE, and then calls <see cref="EMR_SetBkColor" /> specifying RGB(0,0,125) for the background color, the actual background color will remain pure blue instead of changing to RGB(0,0,125) as specified.</para>
        /// <para>On the other hand, if the background color is obtained from an 8-bit color model DIB section (therefore having the color scheme explicitly set on a per-color basis), and the system reserves colors that also exist in the default color scheme, the system overrides the explicit color scheme to enforce reservation.</para></summary>
        /// <param name="hdc">Handle to the device context.</param>
        /// <param name="iBkMode">The background mode to set.</param>
        /// <returns>The previous background mode, or zero if the function fails.</returns>
        [DllImport("gdi32.dll", EntryPoint = "SetBkMode")]
        private static extern int SetBkMode(IntPtr hdc, BackgroundMode iBkMode);


        /// <summary>
        /// Initializes a new instance of the <see cref="EMR_SetBkMode"/> class.
        /// </summary>
        /// <param name="reader">The EMFReader object</param>
        /// <param name="bytesToRead">The number of bytes to read in the current record</param>
        public EMR_SetBkMode(EMFReader reader, int bytesToRead)
        {
            int bytesRead = 0;
            // The value is cast without validation. An out-of-range mode is stored as its raw
            // number.
            BackgroundMode = (BackgroundMode)reader.ReadUInt32();
            bytesRead += 4;

            // Skips any payload beyond the 4-byte mode.
            if (bytesRead < bytesToRead)
                reader.SkipBytes(bytesToRead - bytesRead);
        }

        /// <summary>
        /// Draws the record
        /// </summary>
        /// <param name="image">The EMFImage object to draw into</param>
        public override void Play(EMFImage image)
        {
           image.BackgroundMode = BackgroundMode;
        }

        /// <summary>
        /// Returns a <see cref="System.String" /> that represents this instance.
        /// </summary>
        /// <returns>A <see cref="System.String" /> that represents this instance.</returns>
        public override string ToString()
        {
            return "SetBackgroundMode " + BackgroundMode.ToString();
        }
        #endregion

        #region Properties

        /// <summary>
        /// Gets the Enhanced Metafile Record Type
        /// </summary>
        /// <value>The record type.</value>
        public override RecordType RecordType => RecordType.EMR_SETBKMODE;

        /// <summary>
        /// Gets the <see cref="BackgroundMode">Background Mode</see> used for text, hatched brushes, and pen styles that are not solid lines.
        /// </summary>
        /// <value>The background mode.</value>
        public BackgroundMode BackgroundMode { get; set; }

        #endregion
    }

    /// <summary>
    /// Sets the point, in logical units, that pattern and hatch brushes are aligned to.
    /// </summary>
    internal class EMR_SetBrushOrgEx : EMFRecord
    {
        #region Methods

        /// <summary>
        /// Initializes a new instance of the <see cref="EMR_SetBrushOrgEx"/> class.
        /// </summary>
        /// <param name="reader">The EMFReader object</param>
        /// <param name="bytesToRead">The number of bytes to read in the current record</param>
        public EMR_SetBrushOrgEx(EMFReader reader, int bytesToRead)
        {
            int bytesRead = 0;
            // A point is two 32-bit integers, x then y, so 8 bytes are counted rather than 4.
            BrushOrigin = reader.ReadPoint32();
            bytesRead += 8;

            // Skips any payload beyond the 8-byte point.
            if (bytesRead < bytesToRead)
                reader.SkipBytes(bytesToRead - bytesRead);
        }

        /// <summary>
        /// Draws the record
        /// </summary>
        /// <param name="image">The EMFImage object to draw into</param>
        public override void Play(EMFImage image)
        {
            // Only the stored origin changes. Brushes that are already current are not rebuilt
            // here.
            image.BrushOrigin = this.BrushOrigin;
        }

        /// <summary>
        /// Returns a <see cref="System.String" /> that represents this instance.
        /// </summary>
        /// <returns>A <see cref="System.String" /> that represents this instance.</returns>
        public override string ToString()
        {
            // The two spaces before "y" are part of the output text.
            return "SetBrushOrigin x = " + BrushOrigin.X + "  y = " + BrushOrigin.Y;
        }
        #endregion

        #region Properties

        /// <summary>
        /// Gets the Enhanced Metafile Record Type
        /// </summary>
        /// <value>The record type.</value>
        public override RecordType RecordType => RecordType.EMR_SETBRUSHORGEX;

        /// <summary>
        /// Gets the x and y coordinates in logical units of the new brush origin. 
        /// </summary>
        /// <value>The brush origin.</value>
        public System.Drawing.Point BrushOrigin { get; set; }

        #endregion
    }

    /// <summary>
    /// Sets the mapping mode, which decides the logical unit size and the direction of the y axis
    /// for every coordinate that follows.
    /// </summary>
    internal class EMR_SetMapMode : EMFRecord
    {
        #region Imports and Methods

        /// <summary>
        /// Sets the mapping mode of the specified device context (DC). The mapping mode defines the unit of measure used to transform page-space units into device-space units, and also defines the orientation of the device's x and y axes.
        /// </summary>
        /// <param name="hdc">A handle to the DC.</param>
        /// <param name="fnMapMode">The <see cref="MapMode">mapping mode</see> to set. </param>
        /// <returns>If the function succeeds, the return value is the previous mapping mode.
        /// <para>If the function fails, the return value is zero.</para></returns>
        [DllImport("gdi32.dll", EntryPoint = "SetMapMode")]
        private static extern int SetMapMode(IntPtr hdc, MapMode fnMapMode);


        /// <summary>
        /// Initializes a new instance of the <see cref="EMR_SetMapMode"/> class.
        /// </summary>
        /// <param name="reader">The EMFReader object</param>
        /// <param name="bytesToRead">The number of bytes to read in the current record</param>
        public EMR_SetMapMode(EMFReader reader, int bytesToRead)
        {
           int bytesRead = 0;
           // The value is cast without validation. An unknown mode is kept as its raw number.
           MapMode = (MapMode)reader.ReadUInt32();
           bytesRead += 4;

           // Skips any payload beyond the 4-byte mode.
           if (bytesRead < bytesToRead)
               reader.SkipBytes(bytesToRead - bytesRead);
        }

        /// <summary>
        /// Draws the record
        /// </summary>
        /// <param name="image">The EMFImage object to draw into</param>
        public override void Play(EMFImage image)
        {
            // This stores the mode only. Any change to scaling is left to the code that reads
            // image.MapMode.
            image.MapMode = MapMode;
        }

        /// <summary>
        /// Returns a <see cref="System.String" /> that represents this instance.
        /// </summary>
        /// <returns>A <see cref="System.String" /> that represents this instance.</returns>
        public override string ToString()
        {
            return "SetMapMode " + MapMode.ToString();
        }
        #endregion

        #region Properties

        /// <summary>
        /// Gets the Enhanced Metafile Record Type
        /// </summary>
        /// <value>The record type.</value>
        public override RecordType RecordType => RecordType.EMR_SETMAPMODE;

        /// <summary>
        /// Gets the <see cref="MapMode">Mapping Mode</see> that defines the unit of measure used to transform page-space units into device-space units and orientation of the device's x and y axes.
        /// </summary>
        /// <value>The map mode.</value>
        public MapMode MapMode { get; set; }

        #endregion
    }

    /// <summary>
    /// Sets the rule that decides which areas of a self-intersecting polygon are filled.
    /// </summary>
    internal class EMR_SetPolyFillMode : EMFRecord
    {
        #region Imports and Methods

        /// <summary>
        /// The SetPolyFillMode function sets the polygon fill mode for the specified device context.
        /// </summary>
        /// <param name="hdc">Handle to the device context.</param>
        /// <param name="iPolyFillMode">Specifies the new polygon fill mode. This parameter must be one of the following values: ALTERNATE - Selects alternate mode (fills area between odd-numbered and even-numbered polygon sides on each scan line). WINDING - Selects winding mode (fills any region that has a nonzero winding value). This flag affects only paths that use spline commands.</param>
        /// <returns>The return value specifies the previous filling mode. If an error occurs, the return value is zero.</returns>
        [DllImport("gdi32.dll", EntryPoint = "SetPolyFillMode")]
        private static extern int SetPolyFillMode(IntPtr hdc, int iPolyFillMode);
        #endregion

        #region Methods

        /// <summary>
        /// Initializes a new instance of the <see cref="EMR_SetPolyFillMode"/> class.
        /// </summary>
        /// <param name="reader">The EMFReader object</param>
        /// <param name="bytesToRead">The number of bytes to read in the current record</param>
        public EMR_SetPolyFillMode(EMFReader reader, int bytesToRead)
        {
            int bytesRead = 0;
            //GDI uses 1 for ALTERNATE and 2 for WINDING
            PolyFillMode = reader.ReadUInt32() == 1 ? FillMode.Alternate : FillMode.Winding;
            bytesRead += 4;

            // Skips any payload beyond the 4-byte mode.
            if (bytesRead < bytesToRead)
                reader.SkipBytes(bytesToRead - bytesRead);
        }

        /// <summary>
        /// Draws the record
        /// </summary>
        /// <param name="image">The EMFImage object to draw into</param>
        public override void Play(EMFImage image)
        {
            // Later polygon records read image.PolyFillMode when they fill.
            image.PolyFillMode = PolyFillMode;
        }

        /// <summary>
        /// Returns a <see cref="System.String" /> that represents this instance.
        /// </summary>
        /// <returns>A <see cref="System.String" /> that represents this instance.</returns>
        public override string ToString()
        {
            return "SetPolyFillMode " + PolyFillMode.ToString();
        }
        #endregion

        #region Properties

        /// <summary>
        /// Gets the Enhanced Metafile Record Type
        /// </summary>
        /// <value>The record type.</value>
        public override RecordType RecordType => RecordType.EMR_SETPOLYFILLMODE;

        /// <summary>
        /// Gets or sets the <see cref="PolyFillMode">Poly Filling Mode</see> to use on polygons.
        /// </summary>
        /// <value>The poly fill mode.</value>
        public System.Drawing.Drawing2D.FillMode PolyFillMode { get; set; }

        #endregion
    }

    /// <summary>
    /// Sets the binary raster mix that governs how pen and fill colours combine with the pixels
    /// already drawn.
    /// </summary>
    internal class EMR_SetROP2 : EMFRecord
    {
        #region Imports and Methods

        /// <summary>
        /// Sets the current foreground mix mode.
        /// <para>GDI uses the foreground mix mode to combine pens and interiors of filled objects with the colors already on the screen.</para>
        /// <para>The foreground mix mode defines how colors from the brush or pen and the colors in the existing background are to be combined.</para></summary>
        /// <param name="hdc">Handle to the device context.</param>
        /// <param name="fnDrawMode">New mix mode to set</param>
        /// <returns>If the function succeeds, the return value specifies the previous mix mode.
        /// <para>If the function fails, the return value is zero.</para></returns>
        [DllImport("gdi32.dll", EntryPoint = "SetROP2")]
        private static extern int SetROP2(IntPtr hdc, RasterOp fnDrawMode);
        #endregion

        #region Methods

        /// <summary>
        /// Initializes a new instance of the <see cref="EMR_SetROP2"/> class.
        /// </summary>
        /// <param name="reader">The EMFReader object</param>
        /// <param name="bytesToRead">The number of bytes to read in the current record</param>
        public EMR_SetROP2(EMFReader reader, int bytesToRead)
        {
            int bytesRead = 0;
            // The value is cast without validation. An unknown mix is stored and printed as its
            // raw number.
            ROP2Mode = (RasterOp)(reader.ReadUInt32());
            bytesRead += 4;

            // Skips any payload beyond the 4-byte mix mode.
            if (bytesRead < bytesToRead)
                reader.SkipBytes(bytesToRead - bytesRead);
        }

        /// <summary>
        /// Draws the record
        /// </summary>
        /// <param name="image">The EMFImage object to draw into</param>
        public override void Play(EMFImage image)
        {
            // Only the state is stored here. Applying the mix is left to the code that reads
            // image.ROP2Mode.
            image.ROP2Mode = ROP2Mode;
        }

        /// <summary>
        /// Returns a <see cref="System.String" /> that represents this instance.
        /// </summary>
        /// <returns>A <see cref="System.String" /> that represents this instance.</returns>
        public override string ToString()
        {
            return "SetRop2 " + ROP2Mode.ToString();
        }
        #endregion

        #region Properties

        /// <summary>
        /// Gets the Enhanced Metafile Record Type
        /// </summary>
        /// <value>The record type.</value>
        public override RecordType RecordType => RecordType.EMR_SETROP2;

        /// <summary>
        /// Gets or sets <see cref="EMR_SetROP2">Foreground mix modes</see> that are used when combining pens and filled areas with the background.
        /// </summary>
        /// <value>The ROP2 mix mode.</value>
        public RasterOp ROP2Mode { get; set; }

        #endregion
    }

    /// <summary>
    /// Sets how bitmaps are resampled when stretched. The GDI stretch mode is mapped onto a GDI+
    /// interpolation mode on the image's Graphics.
    /// </summary>
    internal class EMR_SetStretchBLTMode : EMFRecord
    {
        #region Imports and Methods

        /// <summary>
        /// Sets the bitmap stretching mode in the specified device context.
        /// <para>Starting with Windows NT: You should use the <see cref="Graphics.InterpolationMode">InterpolationMode</see> for this functionality.</para></summary>
        /// <param name="hdc">Handle to the device context. </param>
        /// <param name="iStretchMode">Specifies the stretching mode. This parameter can be one of the following values. </param>
        /// <returns>If the function succeeds, the return value is the previous stretching mode.
        /// <para>If the function fails, the return value is zero.</para></returns>
        [DllImport("gdi32.dll", EntryPoint = "SetStretchBltMode")]
        private static extern bool SetStretchBltMode(IntPtr hdc, StretchMode iStretchMode);


        /// <summary>
        /// Initializes a new instance of the <see cref="EMR_SetStretchBLTMode"/> class.
        /// </summary>
        /// <param name="reader">The EMFReader object</param>
        /// <param name="bytesToRead">The number of bytes to read in the current record</param>
        public EMR_SetStretchBLTMode(EMFReader reader, int bytesToRead)
        {
            int bytesRead = 0;
            // The value is cast without validation. Play ignores any mode it does not list.
            StretchMode = (StretchMode)reader.ReadUInt32();
            bytesRead += 4;

            // Skips any payload beyond the 4-byte mode.
            if (bytesRead < bytesToRead)
                reader.SkipBytes(bytesToRead - bytesRead);
        }

        /// <summary>
        /// Draws the record
        /// </summary>
        /// <param name="image">The EMFImage object to draw into</param>
        public override void Play(EMFImage image)
        {
            // Unlike the other mode records, this one changes image.Graphics directly. A stretch
            // mode not listed below leaves the current interpolation mode as it is.
            switch (this.StretchMode)
            {
                // The AND and delete-scan modes both drop pixels rather than blend them, which is
                // why both map to nearest neighbour.
                case StretchMode.STRETCH_ANDSCANS:
                    image.Graphics.InterpolationMode= System.Drawing.Drawing2D.InterpolationMode.NearestNeighbor; ;
                    break;
                case StretchMode.STRETCH_DELETESCANS:
                    image.Graphics.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.NearestNeighbor; ;
                    break;
                // Halftone averages source pixels, so it maps to the smoothing bilinear filter.
                case StretchMode.STRETCH_HALFTONE:
                    image.Graphics.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBilinear;
                    break;
                // The OR-scan mode has no GDI+ counterpart, so the Graphics default is used.
                case StretchMode.STRETCH_ORSCANS:
                    image.Graphics.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.Default; ;
                    break;
            }
        }

        /// <summary>
        /// Returns a <see cref="System.String" /> that represents this instance.
        /// </summary>
        /// <returns>A <see cref="System.String" /> that represents this instance.</returns>
        public override string ToString()
        {
            return "SetStretchBLTMode " + StretchMode.ToString();
        }
        #endregion

        #region Properties      

        /// <summary>
        /// Gets the Enhanced Metafile Record Type
        /// </summary>
        /// <value>The record type.</value>
        public override RecordType RecordType => RecordType.EMR_SETSTRETCHBLTMODE;

        /// <summary>
        /// Gets or sets the bitmap <see cref="StretchMode">Streching modes</see> used when rescaling bitmaps.
        /// </summary>
        /// <value>The stretch mode.</value>
        public StretchMode StretchMode { get; set; }

        #endregion
    }
}
