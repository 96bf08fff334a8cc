/*
 * Loads an enhanced metafile from a stream into a list of records, shrinks that list, and later
 * replays it onto a System.Drawing Graphics while holding the playback state: pen, brush, font,
 * path, colours, mapping and bounds. The constructor reads every record through an EMFReader and
 * EMFRecord.Create, and both receive this object. Optimize then merges identical pen, brush and
 * font creations into the shared GDIObjects table and rewrites select records to point at it.
 * PlayRecords must run before anything that rebuilds the transform, because the mapping setters
 * use the Graphics and InitialTransform that PlayRecords stores. Records call back into the public
 * state and helpers here while they play.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using EVRALIX.Draw.EMF.GDI;
using System.Drawing.Imaging;
using EVRALIX.Draw.EMF.GDI.BitmapRecords;
using System.Drawing.Drawing2D;

namespace EVRALIX.Draw.EMF
{
    class EMFImage : IDisposable
    {
        /// <summary>Turns the header frame (hundredths of a millimetre) into millimetres for AdjustedSize.</summary>
        public static float ZoomPercent = 0.01f;
        /// <summary>
        /// The CurrentPen setter reads this only when the pen has no readable "shared" field; true
        /// makes the setter dispose the pen it replaces. The setter resets it to false, so assign
        /// the pen first and set the flag after.
        /// </summary>
        public bool OwnsCurrentPen;
        private Pen currentPen;
        private int disposeCount;
        public bool OwnsCurrentBrush;
        public bool OwnsPath;
        public bool OwnsFont;
        public Color FillOverrideColor { get; set; }
        public Color DrawOverrideColor { get; set; }
        public IntPtr DC { get; set; }
        public Pen CurrentPen
        {
            get
            {
                return this.currentPen;
            }
            set
            {
                if (this.currentPen != null)
                {
                    try
                    {
                        // Reads a non-public instance field named "shared" by reflection; if the
                        // pen type has no such field, fi is null and ownership falls back to
                        // OwnsCurrentPen.
                        System.Reflection.FieldInfo fi = this.currentPen.GetType().GetField("shared", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic);
                        object ok = null;
                        if (fi != null)
                            ok = fi.GetValue(this.currentPen);
                        this.disposeCount++;
                        if (ok != null)
                        {
                            // When the field exists, only a bool false disposes the pen; true or a
                            // non-bool value keeps it, and OwnsCurrentPen is ignored in that case.
                            if (ok is bool && !((bool)ok))
                            {
                                this.currentPen.Dispose();
                            }
                        }
                        else if (this.OwnsCurrentPen)
                            this.currentPen.Dispose();
                        this.OwnsCurrentPen = false;
                    }
                    catch (Exception ex)
                    {
                        // A failure while disposing is only logged; the old reference is still
                        // dropped and the new pen still stored.
                        DRTConsoleApp.DebugException(ex);
                    }

                    this.currentPen = null;
                }
                this.currentPen = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [is stock pen].
        /// </summary>
        public bool IsStockPen { get; set; }

        private Brush currentBrush;
        public Brush CurrentBrush
        {
            get
            {
                return this.currentBrush;
            }
            set
            {
                if (this.currentBrush != null)
                {
                    try
                    {
                        // Same pattern as the pen setter, but the reflected field is named
                        // "dispose" and there is no dispose counter.
                        System.Reflection.FieldInfo fi = this.currentBrush.GetType().GetField("dispose", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic);
                        object ok = null;
                        if (fi != null)
                            ok = fi.GetValue(this.currentBrush);
                        if (ok != null)
                        {
                            if (ok is bool && !((bool)ok))
                            {
                                this.currentBrush.Dispose();
                            }
                        }
                        else if (this.OwnsCurrentBrush)
                            this.currentBrush.Dispose();

                        this.OwnsCurrentBrush = false;
                    }
                    catch (Exception ex)
                    {
                        DRTConsoleApp.DebugException(ex);
                    }

                    this.currentBrush = null;
                }
                this.currentBrush = value;
            }
        }
        public bool IsStockBrush { get; set; }
        public PointF CurrentPosition { get; set; }
        public int TextAligment { get; set; }
        public FillMode PolyFillMode { get; set; }
        public Color ForegroundColor { get; set; }
        public Color BackgroundColor { get; set; }
        public Color TextColor { get; set; }

        private GraphicsPath path;
        public GraphicsPath Path
        {
            get
            {
                return this.path;
            }
            set
            {
                if (this.path != null)
                {
                    try
                    {
                        // The replaced path is disposed when OwnsPath is false, and OwnsPath is
                        // then cleared for the incoming path.
                        if (!this.OwnsPath)
                            this.path.Dispose();
                        this.OwnsPath = false;
                    }
                    catch (Exception ex)
                    {
                        DRTConsoleApp.DebugException(ex);
                    }
                    this.path = null;
                }
                this.path = value;
            }
        }
        public bool PathOpen { get; set; }
        public Matrix PathTransform { get; set; }
        public bool BlackBorder { get; set; }

        private Size windowSize;
        /// <summary>
        /// Each of the four window and viewport setters rebuilds the Graphics transform at once, so
        /// setting them before PlayRecords has stored a Graphics throws NullReferenceException.
        /// </summary>
        public Size WindowSize
        {
            get
            {
                return this.windowSize;
            }
            set
            {
                this.windowSize = value;
                this.UpdateGraphicsTransform();
            }
        }
        private Point windowOrigin;
        public Point WindowOrigin
        {
            get
            {
                return this.windowOrigin;
            }
            set
            {
                this.windowOrigin = value;
                this.UpdateGraphicsTransform();
            }
        }
        private Point brushOrigin;
        /// <summary>
        /// Unlike the window and viewport setters, this only stores the value and leaves the
        /// transform unchanged.
        /// </summary>
        public Point BrushOrigin
        {
            get
            {
                return this.brushOrigin;
            }
            set
            {
                this.brushOrigin = value;
            }
        }
        private Size viewportSize;
        public Size ViewportSize
        {
            get
            {
                return this.viewportSize;
            }
            set
            {
                this.viewportSize = value;
                this.UpdateGraphicsTransform();
            }
        }
        private Point viewportOrigin;

        public Point ViewportOrigin
        {
            get
            {
                return this.viewportOrigin;
            }
            set
            {
                this.viewportOrigin = value;
                this.UpdateGraphicsTransform();
            }
        }
        private MapMode mapMode;
        public MapMode MapMode
        {
            get
            {
                return this.mapMode;
            }
            set
            {
                this.mapMode = value;
                // Only MM_ISOTROPIC recomputes the viewport height and the transform; switching to
                // any other mode just stores the value, and the current transform stays as it is.
                if (this.mapMode == MapMode.MM_ISOTROPIC)
                {
                    this.ApplyIsotropicViewport();
                    this.UpdateGraphicsTransform();
                }
            }
        }
        private uint miterLimit;
        public uint MiterLimit
        {
            get
            {
                return this.miterLimit;
            }
            set
            {
                this.miterLimit = value;
                // Work is done only when a pen exists and its limit differs, so re-applying the
                // same limit never clones.
                if (this.currentPen != null && this.currentPen.MiterLimit != this.miterLimit)
                {
                    if (this.OwnsCurrentPen)
                    {
                        // Assigns the field directly, bypassing the CurrentPen setter, so the
                        // previous pen object is not disposed here.
                        this.currentPen = (Pen)this.currentPen.Clone();
                        this.OwnsCurrentPen = false;
                    }
                    System.Reflection.FieldInfo fi = this.currentPen.GetType().GetField("shared", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic);
                    if (fi != null)
                    {
                        object ok = fi.GetValue(this.currentPen);
                        // A pen whose "shared" field reads true is cloned before it is changed, so
                        // the shared instance itself is never modified.
                        if (ok is bool && ((bool)ok))
                        {
                            this.currentPen = (Pen)this.currentPen.Clone();
                            this.OwnsCurrentPen = false;
                        }
                    }
                    try
                    {
                        // Setting a property on an immutable pen, such as one from Pens, throws
                        // ArgumentException; it is logged, and the pen keeps its old limit.
                        this.currentPen.MiterLimit = this.miterLimit;
                    }
                    catch (ArgumentException ex)
                    {
                        DRTConsoleApp.DebugException(ex);
                    }
                }
            }
        }
        /// <summary>
        /// Object table built by Optimize; after optimization, select records for created objects
        /// hold indices into this list rather than the metafile's own handle numbers.
        /// </summary>
        public List<GDIObject> GDIObjects { get; set; }
        private Font font;
        public Font Font
        {
            get
            {
                return this.font;
            }
            set
            {
                if (this.font != null)
                {
                    try
                    {
                        // As with Path, the replaced font is disposed when OwnsFont is false, then
                        // OwnsFont is cleared; the field itself is simply overwritten.
                        if (!this.OwnsFont)
                            this.font.Dispose();
                        this.OwnsFont = false;
                    }
                    catch (Exception ex)
                    {
                        DRTConsoleApp.DebugException(ex);
                    }
                }
                this.font = value;
            }
        }
        public BackgroundMode BackgroundMode { get; set; }
        public RasterOp ROP2Mode { get; set; }
        public ICMMode ICMMode { get; set; }
        public ArcDirection ArcDirection { get; set; }
        public AppliedColorFilter ColorFilter { get; set; }
        /// <summary>
        /// Top, Left, Bottom and Right form the bounding box grown by IncludePoint and
        /// IncludePoints; LoadRecords starts them at inverted extremes, so the box is empty until
        /// the first point arrives.
        /// </summary>
        public int Top
        {
            get
            {
                return this._top;
            }
            set
            {
                this._top = value;
            }
        }
        public int Left
        {
            get
            {
                return this._left;
            }
            set
            {
                this._left = value;
            }
        }
        public int Bottom
        {
            get
            {
                return this._bottom;
            }
            set
            {
                this._bottom = value;
            }
        }
        public int Right
        {
            get
            {
                return this._right;
            }
            set
            {
                this._right = value;
            }
        }
        private int _top;
        private int _left;
        private int _bottom;
        private int _right;
        public EMFHeader Header { get; set; }
        public List<EMFRecord> Records { get; set; }
        /// <summary>
        /// Copy of the Graphics transform taken when PlayRecords starts; it is written back when
        /// playback ends.
        /// </summary>
        private Matrix it;
        public Graphics Graphics { get; set; }
        public Matrix InitialTransform { get; set; }
        public bool ROP2PenIsStock { get; set; }
        /// <summary>
        /// Saved states for PushDeviceContext and PopDeviceContext, used last-in, first-out.
        /// </summary>
        private Stack<DeviceContext> DCs = new Stack<DeviceContext>();
        /// <summary>
        /// Select records already given a new index by SubstituteObject; a record is remapped at
        /// most once even if a later object reuses the same original index.
        /// </summary>
        private HashSet<EMFRecord> substitutedSelects = new HashSet<EMFRecord>();
        /// <summary>
        /// Parsing happens in the constructor; no Graphics exists yet, so nothing is drawn until
        /// PlayRecords.
        /// </summary>
        public EMFImage(Stream E)
        {
            this.LoadRecords(E, null);
        }
        public EMFImage(Stream E, AppliedColorFilter ColorFilter)
        {
            this.LoadRecords(E, ColorFilter);
        }
        public void Dispose()
        {
            bool disposing = true;
            this.Dispose(disposing);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// The disposing flag is not consulted. Assigning null through the pen, brush, font and
        /// path setters disposes the old objects under each setter's own ownership rule. Graphics
        /// is only released, not disposed, because the caller supplied it.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (this.CurrentBrush != null)
                this.CurrentBrush = null;
            if (this.CurrentPen != null)
                this.CurrentPen = null;
            if (this.Font != null)
                this.Font = null;
            if (this.Path != null)
                this.Path = null;
            if (this.Graphics != null)
                this.Graphics = null;
            // GDIObjects is created by LoadRecords, which both constructors call, so it is
            // non-null here.
            foreach (GDIObject o in this.GDIObjects)
            {
                o.Dispose();
            }
        }

        /// <summary>
        /// Two passes over Records. The first drops repeated SETROP2 records and empty BITBLTs, and
        /// turns each object-creation record into a shared GDIObjects entry. The second removes
        /// select records that reselect the pen, brush, font or palette already selected.
        /// </summary>
        private void Optimize()
        {
            // Starts as -1, which matches no real mode, so the first SETROP2 is always kept; a
            // later one is removed only if it repeats the last kept mode.
            RasterOp LastRop2Mode = (RasterOp)(-1);
            for (int i = 0; i < this.Records.Count; i++)
            {
                switch (this.Records[i].RecordType)
                {
                    case RecordType.EMR_SETROP2: if (LastRop2Mode != ((EMR_SetROP2)this.Records[i]).ROP2Mode) LastRop2Mode = ((EMR_SetROP2)this.Records[i]).ROP2Mode; else { this.Records.RemoveAt(i); i--; } break;
                    // Each creation case follows one pattern: remove the record, reuse an equal
                    // object already in GDIObjects or append a new one, then rewrite later
                    // references to the record's index.
                    case RecordType.EMR_CREATEPEN:
                        {
                            LogPen Temp = ((EMR_CreatePen)this.Records[i]).Pen;
                            int Idx = ((EMR_CreatePen)this.Records[i]).Index;
                            this.Records.RemoveAt(i);
                            i--;
                            bool FoundEqual = false;
                            // Defaults to Count, which is exactly the slot a newly appended object
                            // will occupy. Example: with 3 entries and no match, Temp is added at
                            // index 3.
                            int ExistantIdx = this.GDIObjects.Count;
                            // Searches from the end, so the most recently added equal object wins
                            // when several exist.
                            for (int j = this.GDIObjects.Count - 1; j >= 0; j--)
                            {
                                if (this.GDIObjects[j] is LogPen && ((LogPen)this.GDIObjects[j]).Equals(Temp))
                                {
                                    FoundEqual = true;
                                    ExistantIdx = j;
                                    break;
                                }
                            }
                            if (!FoundEqual)
                                this.GDIObjects.Add(Temp);
                            // i has already been decremented, so the scan starts at the record
                            // just before the removed creation record.
                            this.SubstituteObject(i, Idx, ExistantIdx);
                            break;
                        }
                    case RecordType.EMR_EXTCREATEPEN:
                        {
                            LogPenEx Temp = ((EMR_ExtCreatePen)this.Records[i]).Pen;
                            int Idx = ((EMR_ExtCreatePen)this.Records[i]).Index;
                            this.Records.RemoveAt(i);
                            i--;
                            bool FoundEqual = false;
                            int ExistantIdx = this.GDIObjects.Count;
                            for (int j = this.GDIObjects.Count - 1; j >= 0; j--)
                            {
                                if (this.GDIObjects[j] is LogPenEx && ((LogPenEx)this.GDIObjects[j]).Equals(Temp))
                                {
                                    FoundEqual = true;
                                    ExistantIdx = j;
                                    break;
                                }
                            }
                            if (!FoundEqual)
                                this.GDIObjects.Add(Temp);
                            this.SubstituteObject(i, Idx, ExistantIdx);
                            break;
                        }
                    case RecordType.EMR_CREATEBRUSHINDIRECT:
                        {
                            LogBrush Temp = ((EMR_CreateBrushIndirect)this.Records[i]).Brush;
                            int Idx = ((EMR_CreateBrushIndirect)this.Records[i]).Index;
                            this.Records.RemoveAt(i);
                            i--;
                            bool FoundEqual = false;
                            int ExistantIdx = this.GDIObjects.Count;
                            for (int j = this.GDIObjects.Count - 1; j >= 0; j--)
                            {
                                if (this.GDIObjects[j] is LogBrush && ((LogBrush)this.GDIObjects[j]).Equals(Temp))
                                {
                                    FoundEqual = true;
                                    ExistantIdx = j;
                                    break;
                                }
                            }
                            if (!FoundEqual)
                                this.GDIObjects.Add(Temp);
                            this.SubstituteObject(i, Idx, ExistantIdx);
                            break;
                        }
                    case RecordType.EMR_CREATEDIBPATTERNBRUSHPT:
                        {
                            DibPatternBrush Temp = ((EMR_CreateDibPatternBrushPT)this.Records[i]).Brush;
                            int Idx = ((EMR_CreateDibPatternBrushPT)this.Records[i]).Index;
                            this.Records.RemoveAt(i);
                            i--;
                            bool FoundEqual = false;
                            int ExistantIdx = this.GDIObjects.Count;
                            for (int j = this.GDIObjects.Count - 1; j >= 0; j--)
                            {
                                if (this.GDIObjects[j] is DibPatternBrush && ((DibPatternBrush)this.GDIObjects[j]).Equals(Temp))
                                {
                                    FoundEqual = true;
                                    ExistantIdx = j;
                                    break;
                                }
                            }
                            if (!FoundEqual)
                                this.GDIObjects.Add(Temp);
                            this.SubstituteObject(i, Idx, ExistantIdx);
                            break;
                        }
                    case RecordType.EMR_EXTCREATEFONTINDIRECTW:
                        {
                            LogFont Temp = ((EMR_ExtCreateFontIndirectW)this.Records[i]).LogFont;
                            int Idx = ((EMR_ExtCreateFontIndirectW)this.Records[i]).Index;
                            this.Records.RemoveAt(i);
                            i--;
                            bool FoundEqual = false;
                            int ExistantIdx = this.GDIObjects.Count;
                            for (int j = this.GDIObjects.Count - 1; j >= 0; j--)
                            {
                                if (this.GDIObjects[j] is LogFont && ((LogFont)this.GDIObjects[j]).Equals(Temp))
                                {
                                    FoundEqual = true;
                                    ExistantIdx = j;
                                    break;
                                }
                            }
                            if (!FoundEqual)
                                this.GDIObjects.Add(Temp);
                            this.SubstituteObject(i, Idx, ExistantIdx);
                            break;
                        }
                    // A BITBLT without an image is dropped.
                    case RecordType.EMR_BITBLT:
                        {
                            if (((EMR_BITBLT)this.Records[i]).Image == null)
                            {
                                this.Records.RemoveAt(i);
                                i--;
                            }
                            break;
                        }
                    default: break;
                }
            }
            // Each variable holds the index of the last selected object of its kind; -1 means
            // nothing is selected yet.
            int LastPen = -1;
            int LastBrush = -1;
            int LastFont = -1;
            int LastStock = -1;
            for (int i = 0; i < this.Records.Count; i++)
            {
                if (this.Records[i].RecordType == RecordType.EMR_SELECTOBJECT)
                {
                    int cObjectIdx = ((EMR_SelectObject)this.Records[i]).ObjectIndex;
                    // Reselecting the current pen, brush, font or palette has no effect, so the
                    // record is removed.
                    if (cObjectIdx == LastPen || cObjectIdx == LastBrush || cObjectIdx == LastFont || cObjectIdx == LastStock)
                    {
                        this.Records.RemoveAt(i);
                        i--;
                    }
                    else if (cObjectIdx >= 0 && cObjectIdx < this.GDIObjects.Count)
                    {
                        // Indices inside the table are sorted by the type of the object they name;
                        // the four LogFont variants all count as fonts.
                        GDIObject O = this.GDIObjects[cObjectIdx];
                        if (O is LogPen || O is LogPenEx)
                            LastPen = cObjectIdx;
                        else if (O is LogBrush || O is DibPatternBrush)
                            LastBrush = cObjectIdx;
                        else if (O is LogFont || O is LogFontEx || O is LogFontExDv || O is LogFontPanose)
                            LastFont = cObjectIdx;
                    }
                    else
                    {
                        // Indices outside the table are read as StockObject values through a uint
                        // cast; unlisted values change no tracking.
                        switch ((StockObject)(uint)cObjectIdx)
                        {
                            case StockObject.WHITE_BRUSH:
                            case StockObject.LTGRAY_BRUSH:
                            case StockObject.GRAY_BRUSH:
                            case StockObject.DKGRAY_BRUSH:
                            case StockObject.BLACK_BRUSH:
                            case StockObject.NULL_BRUSH:
                            case StockObject.DC_BRUSH:
                                LastBrush = cObjectIdx; break;
                            case StockObject.WHITE_PEN:
                            case StockObject.BLACK_PEN:
                            case StockObject.NULL_PEN:
                            case StockObject.DC_PEN:
                                LastPen = cObjectIdx; break;
                            case StockObject.OEM_FIXED_FONT:
                            case StockObject.ANSI_FIXED_FONT:
                            case StockObject.ANSI_VAR_FONT:
                            case StockObject.SYSTEM_FONT:
                            case StockObject.DEVICE_DEFAULT_FONT:
                            case StockObject.SYSTEM_FIXED_FONT:
                            case StockObject.DEFAULT_GUI_FONT:
                                LastFont = cObjectIdx; break;
                            case StockObject.DEFAULT_PALETTE:
                                LastStock = cObjectIdx; break;
                            default: break;

                        }
                    }
                }

            }
        }
        /// <summary>
        /// Scans forward from StartIndex. Each select of OriginalIndex not yet remapped is
        /// rewritten to NewIndex. The scan stops at the first delete of OriginalIndex, which is
        /// removed, so later selects of a reused handle are left for that handle's next creation
        /// record.
        /// </summary>
        private void SubstituteObject(int StartIndex, int OriginalIndex, int NewIndex)
        {
            int i = this.Records.Count;
            bool Do = true;
            for (int j = StartIndex; j < i; j++)
            {
                switch (this.Records[j].RecordType)
                {
                    case RecordType.EMR_SELECTOBJECT:
                        {
                            try
                            {
                                // HashSet.Add returns false for a record already remapped.
                                // Example: a select remapped from 5 to slot 0 is not rewritten
                                // again when a later creation record has original index 0.
                                if (((EMR_SelectObject)this.Records[j]).ObjectIndex == OriginalIndex && this.substitutedSelects.Add(this.Records[j]))
                                    ((EMR_SelectObject)this.Records[j]).ObjectIndex = NewIndex;
                            }
                            catch { }
                            break;
                        }
                    case RecordType.EMR_DELETEOBJECT:
                        {
                            // Removing this record shifts the list, but the loop exits straight
                            // after, so the stale count i is never used past this point.
                            if (((EMR_DeleteObject)this.Records[j]).ObjectIndex == OriginalIndex)
                            {
                                this.Records.RemoveAt(j);
                                Do = false;
                            }
                            break;
                        }
                }
                if (!Do)
                    break;

            }
        }
        /// <summary>
        /// Resets all playback state, then reads records until EMR_EOF or until reading fails. Each
        /// record is a type DWORD followed by a length DWORD, and is then built by
        /// EMFRecord.Create. Only the records that pass the drop rules below are kept, and Optimize
        /// runs on the result.
        /// </summary>
        public void LoadRecords(Stream E, EVRALIX.Draw.EMF.GDI.BitmapRecords.AppliedColorFilter ColorFilter)
        {
            int cRecord = 0;
            EMFReader rd = new EMFReader(E, this);
            // Inverted extremes, so the first included point sets all four edges.
            this._top = int.MaxValue;
            this._bottom = int.MinValue;
            this._left = int.MaxValue;
            this._right = int.MinValue;
            this.Header = null;
            // Mapping fields are written directly instead of through their properties, because the
            // property setters would call UpdateGraphicsTransform before any Graphics exists.
            this.mapMode = MapMode.MM_TEXT;
            this.miterLimit = 16U;
            this.windowSize = Size.Empty;
            this.windowOrigin = Point.Empty;
            this.viewportSize = Size.Empty;
            this.viewportOrigin = Point.Empty;
            // The stock black pen and white brush are shared statics, so not owned (disposing them
            // would break them for the whole process); IsStockPen and IsStockBrush are set.
            this.currentPen = Pens.Black;
            this.OwnsCurrentPen = false;
            this.IsStockPen = true;
            this.currentBrush = Brushes.White;
            this.OwnsCurrentBrush = false;
            this.IsStockBrush = true;
            this.FillOverrideColor = Color.White;
            this.DrawOverrideColor = Color.Black;
            this.BlackBorder = false;
            // Goes through the Font setter, so a font left from an earlier load is handled by that
            // setter's disposal rule.
            this.Font = new Font("Arial", 32, FontStyle.Regular);
            this.OwnsFont = false;
            this.TextColor = Color.Black;
            this.TextAligment = 0;
            this.BackgroundColor = Color.White;
            this.ForegroundColor = Color.Black;
            this.PolyFillMode = FillMode.Alternate;
            this.BackgroundMode = BackgroundMode.OPAQUE;
            this.ROP2Mode = EVRALIX.Draw.EMF.GDI.RasterOp.R2_COPYPEN;
            this.ICMMode = ICMMode.ICM_OFF;
            this.ArcDirection = ArcDirection.Clockwise;
            this.ColorFilter = ColorFilter;
            this.CurrentPosition = PointF.Empty;
            this.GDIObjects = new List<GDIObject>();

            this.PathTransform = new Matrix();

            this.Records = new List<EMFRecord>();
            // The reader is published through the static EMFRecord.Reader for the whole load and
            // cleared afterwards, so this field is shared by every instance.
            EMFRecord.Reader = rd;
            this.Path = null;

            EMFRecord record = null;
            try
            {
                // Any exception from reading, such as running past the end of the stream, ends the
                // loop through the outer catch, and the records already read are kept.
                while (true)
                {
                    RecordType recType = (RecordType)rd.EMR_internal_ReadDWord();
                    int recLength = (int)rd.EMR_internal_ReadDWord();
                    try
                    {
                        // If a record cannot be created, the exception is ignored and the record
                        // is skipped.
                        record = EMFRecord.Create(recType, recLength, this);
                    }
                    catch { record = null; }
                    // A record that could not be built is skipped; reaching EMR_EOF still ends the
                    // load.
                    if (record == null)
                    {
                        cRecord += recLength;
                        if (recType == RecordType.EMR_EOF) break;
                        continue;
                    }
                    if (recType == RecordType.EMR_HEADER)
                        this.Header = (EMFHeader)record;
                    bool addRecordToList = true;
                    // A SETROP2 with mode 0 is not stored.
                    if (recType == RecordType.EMR_SETROP2 && (((EMR_SetROP2)record).ROP2Mode == 0))
                        addRecordToList = false;
                    // A select identical to the record just before it is dropped here already;
                    // Optimize removes the non-adjacent repeats.
                    if (recType == RecordType.EMR_SELECTOBJECT && this.Records.Count > 0 && this.Records[this.Records.Count - 1].RecordType == RecordType.EMR_SELECTOBJECT)
                    {
                        if (((EMR_SelectObject)record).ObjectIndex == ((EMR_SelectObject)this.Records[this.Records.Count - 1]).ObjectIndex)
                            addRecordToList = false;
                    }
                    // EOF and comment records are parsed but never stored, so playback never sees
                    // them.
                    if (recType == RecordType.EMR_EOF || recType == RecordType.EMR_GDICOMMENT)
                        addRecordToList = false;
                    if (addRecordToList)
                        this.Records.Add(record);

                    cRecord += recLength;
                    if (recType == RecordType.EMR_EOF) break;
                }
            }
            catch { }
            EMFRecord.Reader = null;
            try
            {
                // Optimization failures are swallowed, leaving Records as far as Optimize got.
                Optimize();
            }
            catch { }
        }
        /// <summary>
        /// Plays every record against DC and then restores the stock pen and brush and the caller's
        /// transform; PageUnit stays set to Pixel.
        /// </summary>
        public void PlayRecords(Graphics DC)
        {
            this.Graphics = DC;
            // Two separate copies: it restores the caller's transform at the end, while
            // InitialTransform is the base that UpdateGraphicsTransform rebuilds from.
            this.it = DC.Transform.Clone();
            this.Graphics.PageUnit = GraphicsUnit.Pixel;
            this.InitialTransform = this.it.Clone();
            int end = this.Records.Count;
            for (int i = 0; i < end; i++)
            {
                try
                {
                    // A record that throws is skipped and playback continues with the next.
                    this.Records[i].Play(this);
                }
                catch { }
            }

            // Goes through the setters, so the last pen and brush are disposed under the usual
            // ownership rules before the stock objects return.
            this.CurrentPen = Pens.Black;
            this.OwnsCurrentPen = false;
            this.IsStockPen = true;
            this.CurrentBrush = Brushes.White;
            this.OwnsCurrentBrush = false;
            this.IsStockBrush = true;
            // Graphics.Transform returns a copy, so this disposes only that copy; the original
            // transform is then reassigned.
            this.Graphics.Transform.Dispose();
            this.Graphics.Transform = this.it;

            return;
        }

        /// <summary>
        /// Integer arithmetic: height = viewport width × viewport height / window width. Example:
        /// viewport 800×600 and window width 400 give 800 × 600 / 400 = 1200. A window width of 0
        /// throws DivideByZeroException.
        /// </summary>
        public void ApplyIsotropicViewport()
        {
            if (this.mapMode == MapMode.MM_ISOTROPIC)
            {
                this.viewportSize = new Size(this.viewportSize.Width, this.viewportSize.Width * this.viewportSize.Height / this.windowSize.Width);
            }
        }

        /// <summary>
        /// Rebuilds the transform from InitialTransform each time, so any other transform change
        /// made since then is discarded.
        /// </summary>
        public void UpdateGraphicsTransform()
        {
            // Needs Graphics and InitialTransform, which exist only once PlayRecords has started.
            this.Graphics.Transform = this.InitialTransform.Clone();
            float w = 1f;
            float h = 1f;
            if (!this.viewportSize.IsEmpty && !this.windowSize.IsEmpty)
            {
                // Per-axis ratio of viewport to window. Example: viewport 1000×500 over window
                // 2000×1000 gives w = h = 0.5. When either size is empty, w and h stay 1.
                w = this.viewportSize.Width / (float)this.windowSize.Width;
                h = this.viewportSize.Height / (float)this.windowSize.Height;

                // Scaling is skipped when either ratio is infinite or zero, and also when both
                // ratios are exactly 1.
                if (!float.IsInfinity(w) && w != 0f && !float.IsInfinity(h) && h != 0f && (w != 1f || h != 1f))
                {
                    this.Graphics.ScaleTransform(w, h);
                }
            }

            // ScaleTransform and TranslateTransform prepend by default, so both translations act
            // on coordinates before the scale.
            if (!(this.windowOrigin == Point.Empty))
            {
                // The window origin is in logical units and is not divided by the scale. The
                // viewport origin is divided by it, so it is given in device units.
                this.Graphics.TranslateTransform(-this.windowOrigin.X, -this.windowOrigin.Y);
            }
            if (!(this.viewportOrigin == Point.Empty))
            {
                // Example: a viewport origin X of 200 with w = 0.5 translates by -400 logical
                // units.
                this.Graphics.TranslateTransform(-this.viewportOrigin.X / w, -this.viewportOrigin.Y / h);
            }
        }
        /// <summary>
        /// Widens the bounding box to include p; order does not matter, since each edge only moves
        /// outward.
        /// </summary>
        public void IncludePoint(Point p)
        {
            if (this.Left > p.X)
                this.Left = p.X;
            if (this.Right < p.X)
                this.Right = p.X;
            if (this.Top > p.Y)
                this.Top = p.Y;
            if (this.Bottom < p.Y)
                this.Bottom = p.Y;
        }
        /// <summary>
        /// Null adds nothing; otherwise the same per-edge widening as IncludePoint, applied to
        /// every element.
        /// </summary>
        public void IncludePoints(Point[] p)
        {
            if (p == null)
                return;
            int i = p.Length;
            for (int j = 0; j < i; j++)
            {
                Point P = p[j];
                if (this.Left > P.X)
                    this.Left = P.X;
                if (this.Right < P.X)
                    this.Right = P.X;
                if (this.Top > P.Y)
                    this.Top = P.Y;
                if (this.Bottom < P.Y)
                    this.Bottom = P.Y;
            }
        }
        /// <summary>
        /// Shifts points so that the box's left and top become 0. Example: Left 10 and Top 20 turn
        /// (15,25) into (5,5). Null gives an empty array.
        /// </summary>
        public Point[] OffsetPoints(Point[] p)
        {
            if (p == null)
                return new Point[0];
            Point[] trans = new Point[p.Length];
            int end = p.Length;
            for (int i = 0; i < end; i++)
            {
                Point P = p[i];
                trans[i] = new Point(P.X - this.Left, P.Y - this.Top);
            }
            return trans;
        }
        public Point OffsetPoint(Point p)
        {
            return new Point(p.X - this.Left, p.Y - this.Top);
        }

        /// <summary>
        /// Saves a snapshot built from the current state; what DeviceContext captures is decided by
        /// its constructor.
        /// </summary>
        public void PushDeviceContext()
        {
            DeviceContext dc = new DeviceContext(this);
            this.DCs.Push(dc);
            return;
        }

        /// <summary>
        /// Restores the most recent snapshot; with nothing saved the call does nothing.
        /// </summary>
        public void PopDeviceContext()
        {
            DeviceContext dc;
            if (this.DCs.Count > 0)
            {
                dc = this.DCs.Pop();
                dc.ApplyState(this);
            }
        }
        /// <summary>
        /// Builds the pen used under the current ROP2 mode by changing the current pen's colour and
        /// alpha; null when there is no current pen. ROP2PenIsStock is false only for the modes
        /// that build a new Pen. Each branch also rewrites OwnsCurrentPen, and only R2_NOP sets it
        /// to true.
        /// </summary>
        public Pen GetRop2Pen()
        {
            if (this.currentPen == null)
                return null;
            this.ROP2PenIsStock = false;
            switch (ROP2Mode)
            {
                case RasterOp.R2_BLACK: this.ROP2PenIsStock = true; this.OwnsCurrentPen = false; return (Pen)Pens.Black.Clone();
                case RasterOp.R2_MASKNOTPEN: this.OwnsCurrentPen = false; return new Pen(ColorsExtensions.InvertWithAlpha(this.CurrentPen.Color, 255), this.CurrentPen.Width);
                case RasterOp.R2_NOTCOPYPEN: this.OwnsCurrentPen = false; return new Pen(ColorsExtensions.InvertWithAlpha(this.CurrentPen.Color, 128), this.CurrentPen.Width);
                case RasterOp.R2_MASKPENNOT: this.OwnsCurrentPen = false; return new Pen(ColorsExtensions.WithAlpha(this.CurrentPen.Color, 255), this.CurrentPen.Width);
                case RasterOp.R2_XORPEN: this.OwnsCurrentPen = false; return new Pen(ColorsExtensions.WithAlpha(this.CurrentPen.Color, 255), this.CurrentPen.Width);
                case RasterOp.R2_NOTMASKPEN: this.OwnsCurrentPen = false; return new Pen(ColorsExtensions.InvertWithAlpha(this.CurrentPen.Color, 255), this.CurrentPen.Width);
                case RasterOp.R2_MASKPEN: this.OwnsCurrentPen = false; return new Pen(ColorsExtensions.WithAlpha(this.CurrentPen.Color, 255), this.CurrentPen.Width);
                case RasterOp.R2_NOTXORPEN: this.OwnsCurrentPen = false; return new Pen(ColorsExtensions.InvertWithAlpha(this.CurrentPen.Color, 255), this.CurrentPen.Width);
                // Returns the shared transparent pen itself, not a clone.
                case RasterOp.R2_NOP: this.ROP2PenIsStock = true; this.OwnsCurrentPen = true; return Pens.Transparent;
                case RasterOp.R2_MERGENOTPEN: this.OwnsCurrentPen = false; return new Pen(ColorsExtensions.InvertWithAlpha(this.CurrentPen.Color, 255), this.CurrentPen.Width);
                case RasterOp.R2_MERGEPENNOT: this.OwnsCurrentPen = false; return new Pen(ColorsExtensions.WithAlpha(this.CurrentPen.Color, 255), this.CurrentPen.Width);
                case RasterOp.R2_MERGEPEN: this.OwnsCurrentPen = false; return new Pen(ColorsExtensions.WithAlpha(this.CurrentPen.Color, 255), this.CurrentPen.Width);
                case RasterOp.R2_WHITE: this.ROP2PenIsStock = true; this.OwnsCurrentPen = false; return (Pen)Pens.White.Clone();
                default: break;
            }

            // Any other mode draws with a copy of the current pen.

            this.ROP2PenIsStock = true;
            this.OwnsCurrentPen = false;
            // Any mode not listed, including R2_COPYPEN, gets a clone of the current pen.
            return (Pen)this.currentPen.Clone();
        }
        /// <summary>
        /// Draws the source rectangle original into the destination rectangle viewport with
        /// transform prepended to the current one, then puts the saved transform back.
        /// </summary>
        public void DrawImageTransformed(Image source, Matrix transform, Rectangle viewport, Rectangle original)
        {
            Matrix it = this.Graphics.Transform.Clone();
            this.Graphics.MultiplyTransform(transform);
            this.Graphics.DrawImage(source, viewport, original, GraphicsUnit.Pixel);
            this.Graphics.Transform = it;
        }

        /// <summary>
        /// Null source draws nothing. Only a Bitmap with an applied filter is drawn through the
        /// filter's ColorMatrix, stretched into the given rectangle. Every other case, including
        /// metafile sources, goes to DrawImageUnscaled without colour changes.
        /// </summary>
        public void DrawImageFiltered(Image source, int x, int y, int width, int height)
        {
            if (source == null)
                return;
            if (ColorFilter != null)
            {
                if (ColorFilter.IsApplied)
                {
                    if (source is Bitmap)
                    {
                        ImageAttributes attribs = new ImageAttributes();
                        ColorMatrix colorMatrix = ColorFilter.GetColorMatrix();
                        attribs.SetColorMatrix(colorMatrix);
                        Rectangle viewport = new Rectangle(x, y, width, height);

                        this.Graphics.DrawImage(source, viewport, 0, 0, source.Width, source.Height, GraphicsUnit.Pixel, attribs);
                        attribs.Dispose();
                        return;
                    }
                }
            }

            this.Graphics.DrawImageUnscaled(source, x, y, width, height);
        }
    }
}
