/*
 * Holds the common base for parsed metafile records and the factory that turns a record type code
 * into a record object. Create reads through the shared static Reader, which must be assigned
 * before any call; while it is null, Create returns null and reads nothing. Each type with its own
 * class is mapped to that class, while the listed types without one, and any type not listed,
 * become an EMFUndefinedRecord that is given the type code. Records are drawn later by calling
 * Play with the target EMFImage, and the shape-drawing records built with an image also receive it
 * at construction.
 */
using System;
using EVRALIX.Draw.EMF.GDI;

namespace EVRALIX.Draw.EMF
{
    /// <summary>
    /// Base of the record hierarchy. It extends GDIObject, so a record can be used wherever a GDI
    /// object is expected, and it adds the record's type identity and the Create factory.
    /// Subclasses are built only through Create and read their fields from the shared Reader in
    /// their constructors, as EMFHeader does with reads at fixed offsets.
    /// </summary>
    internal abstract class EMFRecord : GDIObject, IDisposable
    {
        /// <summary>
        /// Shared by all records and by Create. Assign it before calling Create, because a null
        /// value makes Create return null without reading anything. Being static, it holds one
        /// reader for the whole process, so two metafiles parsed at once both go through whichever
        /// reader was assigned last.
        /// </summary>
        public static EMFReader Reader;

        /// <summary>
        /// Each concrete class fixes its own type; EMFHeader, for example, returns
        /// RecordType.EMR_HEADER. TypeID exposes this value as a number.
        /// </summary>
        public abstract RecordType RecordType { get; }

        /// <summary>
        /// Gets the numeric form of RecordType with a plain cast, so it equals the enum's
        /// underlying value. No lookup or validation takes place.
        /// </summary>
        public int TypeID { get { return (int)RecordType; } }

        /// <summary>
        /// Empty override, so disposing a record frees nothing at this level. A subclass that holds
        /// disposable drawing resources has to override this again to release them.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
        }

        /// <summary>
        /// Redeclared abstract, so each concrete record must supply its own playback against the
        /// target image. EMFHeader's Play, for instance, divides the smaller of the image and frame
        /// widths by the larger, does the same for the heights, and applies both as scale factors.
        /// It then sets the window origin to the frame's corner and registers itself on the image.
        /// </summary>
        public abstract override void Play(EMFImage g);

        /// <summary>Reads the count bytes left in the record.</summary>
        protected static byte[] ReadToEnd(EMFReader reader, int count)
        {
            // The count goes to the reader unchanged, so the caller must work out how many bytes
            // of the record remain; this helper adds no check of its own.
            return reader.ReadBytes(count);
        }

        #region Factory Method

        /// <summary>
        /// Builds the record object for type code p. The value s is passed unchanged to each
        /// constructor, and EMFHeader stores it as its Offset. The optional image g is forwarded
        /// only to the Bézier, polygon, polyline, poly-polyline and poly-polygon records in both
        /// plain and 16 forms, to Rectangle, and to MoveToEx and LineTo. All other records are
        /// built without it.
        /// </summary>
        public static EMFRecord Create(RecordType p, int s, EMFImage g = null)
        {
            // Stays null only when Reader is unset, because every branch of the switch assigns a
            // newly constructed object; callers must check for null.
            EMFRecord retval = null;
            // Without a reader, no constructor could read its fields, so the whole switch is
            // skipped.
            if (Reader != null)
            {
                // Each case calls exactly one constructor. Types that have their own case but
                // build an EMFUndefinedRecord end up the same as the default branch would leave
                // them.
                switch (p)
                {
                    // The Undefined type goes to EMFUndefinedRecord, the same as the unsupported
                    // types, and p is passed along with it.
                    case RecordType.Undefined:
                        retval = new EMFUndefinedRecord(p, Reader, s);
                        break;
                    // Example: Create(RecordType.EMR_HEADER, s) builds an EMFHeader. Through the
                    // reader, it reads the frame rectangle at offset 0x18 and the two counts at
                    // 0x34 and 0x40, and it keeps s as Offset. The image argument goes unused here
                    // even when it is supplied.
                    case RecordType.EMR_HEADER:
                        retval = new EMFHeader(Reader, s);
                        break;
                    // The shape-drawing cases from here on receive g, so they can use the target
                    // image while being built. When Create is called without an image, they get
                    // null.
                    case RecordType.EMR_POLYBEZIER:
                        retval = new EMR_PolyBezier(Reader, s, g);
                        break;
                    case RecordType.EMR_POLYGON:
                        retval = new EMR_Polygon(Reader, s, g);
                        break;
                    case RecordType.EMR_POLYLINE:
                        retval = new EMR_PolyLine(Reader, s, g);
                        break;
                    case RecordType.EMR_POLYBEZIERTO:
                        retval = new EMR_PolyBezierTo(Reader, s, g);
                        break;
                    case RecordType.EMR_POLYLINETO:
                        retval = new EMR_PolyLineTo(Reader, s, g);
                        break;
                    case RecordType.EMR_POLYPOLYLINE:
                        retval = new EMR_PolyPolyLine(Reader, s, g);
                        break;
                    case RecordType.EMR_POLYPOLYGON:
                        retval = new EMR_PolyPolygon(Reader, s, g);
                        break;
                    // The window, viewport and brush-origin records take only the reader and s, so
                    // they receive no image at construction whatever g holds.
                    case RecordType.EMR_SETWINDOWEXTEX:
                        retval = new EMR_SetWindowExtEx(Reader, s);
                        break;
                    case RecordType.EMR_SETWINDOWORGEX:
                        retval = new EMR_SetWindowOrgEx(Reader, s);
                        break;
                    case RecordType.EMR_SETVIEWPORTEXTEX:
                        retval = new EMR_SetViewportExtEx(Reader, s);
                        break;
                    case RecordType.EMR_SETVIEWPORTORGEX:
                        retval = new EMR_SetViewPortOrgEx(Reader, s);
                        break;
                    case RecordType.EMR_SETBRUSHORGEX:
                        retval = new EMR_SetBrushOrgEx(Reader, s);
                        break;
                    case RecordType.EMR_EOF:
                        retval = new EMR_EOF(Reader, s);
                        break;
                    // SetPixelV and SetMapperFlags have no class of their own and are built as
                    // EMFUndefinedRecord, with p passed along.
                    case RecordType.EMR_SETPIXELV:
                        retval = new EMFUndefinedRecord(p, Reader, s);
                        break;
                    case RecordType.EMR_SETMAPPERFLAGS:
                        retval = new EMFUndefinedRecord(p, Reader, s);
                        break;
                    case RecordType.EMR_SETMAPMODE:
                        retval = new EMR_SetMapMode(Reader, s);
                        break;
                    case RecordType.EMR_SETBKMODE:
                        retval = new EMR_SetBkMode(Reader, s);
                        break;
                    case RecordType.EMR_SETPOLYFILLMODE:
                        retval = new EMR_SetPolyFillMode(Reader, s);
                        break;
                    case RecordType.EMR_SETROP2:
                        retval = new EMR_SetROP2(Reader, s);
                        break;
                    case RecordType.EMR_SETSTRETCHBLTMODE:
                        retval = new EMR_SetStretchBLTMode(Reader, s);
                        break;
                    case RecordType.EMR_SETTEXTALIGN:
                        retval = new EMR_SetTextAlign(Reader, s);
                        break;
                    case RecordType.EMR_SETCOLORADJUSTMENT:
                        retval = new EMFUndefinedRecord(p, Reader, s);
                        break;
                    case RecordType.EMR_SETTEXTCOLOR:
                        retval = new EMR_SetTextColor(Reader, s);
                        break;
                    case RecordType.EMR_SETBKCOLOR:
                        retval = new EMR_SetBkColor(Reader, s);
                        break;
                    case RecordType.EMR_OFFSETCLIPRGN:
                        retval = new EMR_OffsetClipRrn(Reader, s);
                        break;
                    // MoveToEx is the only state-setting record in this switch that is given g.
                    case RecordType.EMR_MOVETOEX:
                        retval = new EMR_MoveToEx(Reader, s, g);
                        break;
                    case RecordType.EMR_SETMETARGN:
                        retval = new EMFUndefinedRecord(p, Reader, s);
                        break;
                    case RecordType.EMR_EXCLUDECLIPRECT:
                        retval = new EMR_ExcludeClipRect(Reader, s);
                        break;
                    case RecordType.EMR_INTERSECTCLIPRECT:
                        retval = new EMR_IntersectClipRect(Reader, s);
                        break;
                    case RecordType.EMR_SCALEVIEWPORTEXTEX:
                        retval = new EMR_ScaleViewPortExtEx(Reader, s);
                        break;
                    case RecordType.EMR_SCALEWINDOWEXTEX:
                        retval = new EMFUndefinedRecord(p, Reader, s);
                        break;
                    case RecordType.EMR_SAVEDC:
                        retval = new EMR_SaveDC(Reader, s);
                        break;
                    case RecordType.EMR_RESTOREDC:
                        retval = new EMR_RestoreDC(Reader, s);
                        break;
                    case RecordType.EMR_SETWORLDTRANSFORM:
                        retval = new EMR_SetWorldTransform(Reader, s);
                        break;
                    case RecordType.EMR_MODIFYWORLDTRANSFORM:
                        retval = new EMR_ModifyWorldTransform(Reader, s);
                        break;
                    case RecordType.EMR_SELECTOBJECT:
                        retval = new EMR_SelectObject(Reader, s);
                        break;
                    case RecordType.EMR_CREATEPEN:
                        retval = new EMR_CreatePen(Reader, s);
                        break;
                    case RecordType.EMR_CREATEBRUSHINDIRECT:
                        retval = new EMR_CreateBrushIndirect(Reader, s);
                        break;
                    case RecordType.EMR_DELETEOBJECT:
                        retval = new EMR_DeleteObject(Reader, s);
                        break;
                    case RecordType.EMR_ANGLEARC:
                        retval = new EMR_AngleArc(Reader, s);
                        break;
                    case RecordType.EMR_ELLIPSE:
                        retval = new EMR_Ellipse(Reader, s);
                        break;
                    // Rectangle receives g. The nearby Ellipse, AngleArc and Arc cases do not, so
                    // only Rectangle can use the image during construction.
                    case RecordType.EMR_RECTANGLE:
                        retval = new EMR_Rectangle(Reader, s, g);
                        break;
                    // Round rectangles, and the chord and pie records below, fall back to
                    // EMFUndefinedRecord, as do all palette records and ExtFloodFill.
                    case RecordType.EMR_ROUNDRECT:
                        retval = new EMFUndefinedRecord(p, Reader, s);
                        break;
                    case RecordType.EMR_ARC:
                        retval = new EMR_Arc(Reader, s);
                        break;
                    case RecordType.EMR_CHORD:
                        retval = new EMFUndefinedRecord(p, Reader, s);
                        break;
                    case RecordType.EMR_PIE:
                        retval = new EMFUndefinedRecord(p, Reader, s);
                        break;
                    case RecordType.EMR_SELECTPALETTE:
                        retval = new EMFUndefinedRecord(p, Reader, s);
                        break;
                    case RecordType.EMR_CREATEPALETTE:
                        retval = new EMFUndefinedRecord(p, Reader, s);
                        break;
                    case RecordType.EMR_SETPALETTEENTRIES:
                        retval = new EMFUndefinedRecord(p, Reader, s);
                        break;
                    case RecordType.EMR_RESIZEPALETTE:
                        retval = new EMFUndefinedRecord(p, Reader, s);
                        break;
                    case RecordType.EMR_REALIZEPALETTE:
                        retval = new EMFUndefinedRecord(p, Reader, s);
                        break;
                    case RecordType.EMR_EXTFLOODFILL:
                        retval = new EMFUndefinedRecord(p, Reader, s);
                        break;
                    // LineTo receives g, like MoveToEx, while ArcTo right after does not.
                    case RecordType.EMR_LINETO:
                        retval = new EMR_LineTo(Reader, s, g);
                        break;
                    case RecordType.EMR_ARCTO:
                        retval = new EMR_ArcTo(Reader, s);
                        break;
                    case RecordType.EMR_POLYDRAW:
                        retval = new EMFUndefinedRecord(p, Reader, s);
                        break;
                    case RecordType.EMR_SETARCDIRECTION:
                        retval = new EMR_SetArcDirection(Reader, s);
                        break;
                    case RecordType.EMR_SETMITERLIMIT:
                        retval = new EMR_SetMiterLimit(Reader, s);
                        break;
                    // The path bracket and path operation records are built without g. BeginPath,
                    // EndPath, CloseFigure, the fill and stroke records and SelectClipPath have
                    // classes of their own, while FlattenPath, WidenPath and AbortPath go to
                    // EMFUndefinedRecord.
                    case RecordType.EMR_BEGINPATH:
                        retval = new EMR_BeginPath(Reader, s);
                        break;
                    case RecordType.EMR_ENDPATH:
                        retval = new EMR_EndPath(Reader, s);
                        break;
                    case RecordType.EMR_CLOSEFIGURE:
                        retval = new EMR_CloseFigure(Reader, s);
                        break;
                    case RecordType.EMR_FILLPATH:
                        retval = new EMR_FillPath(Reader, s);
                        break;
                    case RecordType.EMR_STROKEANDFILLPATH:
                        retval = new EMR_StrokeAndFillPath(Reader, s);
                        break;
                    case RecordType.EMR_STROKEPATH:
                        retval = new EMR_StrokePath(Reader, s);
                        break;
                    case RecordType.EMR_FLATTENPATH:
                        retval = new EMFUndefinedRecord(p, Reader, s);
                        break;
                    case RecordType.EMR_WIDENPATH:
                        retval = new EMFUndefinedRecord(p, Reader, s);
                        break;
                    case RecordType.EMR_SELECTCLIPPATH:
                        retval = new EMR_SelectClipPath(Reader, s);
                        break;
                    case RecordType.EMR_ABORTPATH:
                        retval = new EMFUndefinedRecord(p, Reader, s);
                        break;
                    case RecordType.EMR_COMMENT:
                        retval = new EMR_Comment(Reader, s);
                        break;
                    // None of the four region drawing records has a class of its own, but
                    // ExtSelectClipRgn, below, does.
                    case RecordType.EMR_FILLRGN:
                        retval = new EMFUndefinedRecord(p, Reader, s);
                        break;
                    case RecordType.EMR_FRAMERGN:
                        retval = new EMFUndefinedRecord(p, Reader, s);
                        break;
                    case RecordType.EMR_INVERTRGN:
                        retval = new EMFUndefinedRecord(p, Reader, s);
                        break;
                    case RecordType.EMR_PAINTRGN:
                        retval = new EMFUndefinedRecord(p, Reader, s);
                        break;
                    case RecordType.EMR_EXTSELECTCLIPRGN:
                        retval = new EMR_ExtSelectClipRgn(Reader, s);
                        break;
                    // Of the bitmap transfer records, only BitBlt and StretchDIBits have classes
                    // of their own. StretchBlt, MaskBlt, PlgBlt and SetDIBitsToDevice fall back to
                    // EMFUndefinedRecord.
                    case RecordType.EMR_BITBLT:
                        retval = new EMR_BITBLT(Reader, s);
                        break;
                    case RecordType.EMR_STRETCHBLT:
                        retval = new EMFUndefinedRecord(p, Reader, s);
                        break;
                    case RecordType.EMR_MASKBLT:
                        retval = new EMFUndefinedRecord(p, Reader, s);
                        break;
                    case RecordType.EMR_PLGBLT:
                        retval = new EMFUndefinedRecord(p, Reader, s);
                        break;
                    case RecordType.EMR_SETDIBITSTODEVICE:
                        retval = new EMFUndefinedRecord(p, Reader, s);
                        break;
                    case RecordType.EMR_STRETCHDIBITS:
                        retval = new EMR_StretchDIBits(Reader, s);
                        break;
                    // Font creation and both the ANSI and wide text output records have classes of
                    // their own, while PolyTextOutA and PolyTextOutW further down do not.
                    case RecordType.EMR_EXTCREATEFONTINDIRECTW:
                        retval = new EMR_ExtCreateFontIndirectW(Reader, s);
                        break;
                    case RecordType.EMR_EXTTEXTOUTA:
                        retval = new EMR_ExtTextOutA(Reader, s);
                        break;
                    case RecordType.EMR_EXTTEXTOUTW:
                        retval = new EMR_ExtTextOutW(Reader, s);
                        break;
                    // Example: Create(RecordType.EMR_POLYLINE16, s, img) returns new
                    // EMR_PolyLine16(Reader, s, img). The 16 variants mirror the cases near the
                    // top of the switch and receive g the same way, while PolyDraw16, below, falls
                    // back.
                    case RecordType.EMR_POLYBEZIER16:
                        retval = new EMR_PolyBezier16(Reader, s, g);
                        break;
                    case RecordType.EMR_POLYGON16:
                        retval = new EMR_Polygon16(Reader, s, g);
                        break;
                    case RecordType.EMR_POLYLINE16:
                        retval = new EMR_PolyLine16(Reader, s, g);
                        break;
                    case RecordType.EMR_POLYBEZIERTO16:
                        retval = new EMR_PolyBezierTo16(Reader, s, g);
                        break;
                    case RecordType.EMR_POLYLINETO16:
                        retval = new EMR_PolyLineTo16(Reader, s, g);
                        break;
                    case RecordType.EMR_POLYPOLYLINE16:
                        retval = new EMR_PolyPolyLine16(Reader, s, g);
                        break;
                    case RecordType.EMR_POLYPOLYGON16:
                        retval = new EMR_PolyPolygon16(Reader, s, g);
                        break;
                    case RecordType.EMR_POLYDRAW16:
                        retval = new EMFUndefinedRecord(p, Reader, s);
                        break;
                    case RecordType.EMR_CREATEMONOBRUSH:
                        retval = new EMFUndefinedRecord(p, Reader, s);
                        break;
                    // Of the brush and pen creation records here, the DIB pattern brush and the
                    // extended pen have classes of their own, while the mono brush does not.
                    case RecordType.EMR_CREATEDIBPATTERNBRUSHPT:
                        retval = new EMR_CreateDibPatternBrushPT(Reader, s);
                        break;
                    case RecordType.EMR_EXTCREATEPEN:
                        retval = new EMR_ExtCreatePen(Reader, s);
                        break;
                    case RecordType.EMR_POLYTEXTOUTA:
                        retval = new EMFUndefinedRecord(p, Reader, s);
                        break;
                    case RecordType.EMR_POLYTEXTOUTW:
                        retval = new EMFUndefinedRecord(p, Reader, s);
                        break;
                    // From here to the default branch, only SetICMMode has a class of its own. The
                    // colour space, GL, escape, palette correction, blend, gradient and layout
                    // records all become EMFUndefinedRecord.
                    case RecordType.EMR_SETICMMODE:
                        retval = new EMR_SetICMMode(Reader, s);
                        break;
                    case RecordType.EMR_CREATECOLORSPACE:
                        retval = new EMFUndefinedRecord(p, Reader, s);
                        break;
                    case RecordType.EMR_SETCOLORSPACE:
                        retval = new EMFUndefinedRecord(p, Reader, s);
                        break;
                    case RecordType.EMR_DELETECOLORSPACE:
                        retval = new EMFUndefinedRecord(p, Reader, s);
                        break;
                    case RecordType.EMR_GLSRECORD:
                        retval = new EMFUndefinedRecord(p, Reader, s);
                        break;
                    case RecordType.EMR_GLSBOUNDEDRECORD:
                        retval = new EMFUndefinedRecord(p, Reader, s);
                        break;
                    case RecordType.EMR_PIXELFORMAT:
                        retval = new EMFUndefinedRecord(p, Reader, s);
                        break;
                    case RecordType.EMR_DRAWESCAPE:
                        retval = new EMFUndefinedRecord(p, Reader, s);
                        break;
                    case RecordType.EMR_EXTESCAPE:
                        retval = new EMFUndefinedRecord(p, Reader, s);
                        break;
                    case RecordType.EMR_SMALLTEXTOUT:
                        retval = new EMFUndefinedRecord(p, Reader, s);
                        break;
                    case RecordType.EMR_FORCEUFIMAPPING:
                        retval = new EMFUndefinedRecord(p, Reader, s);
                        break;
                    case RecordType.EMR_NAMEDESCAPE:
                        retval = new EMFUndefinedRecord(p, Reader, s);
                        break;
                    case RecordType.EMR_COLORCORRECTPALETTE:
                        retval = new EMFUndefinedRecord(p, Reader, s);
                        break;
                    case RecordType.EMR_SETICMPROFILEA:
                        retval = new EMFUndefinedRecord(p, Reader, s);
                        break;
                    case RecordType.EMR_SETICMPROFILEW:
                        retval = new EMFUndefinedRecord(p, Reader, s);
                        break;
                    case RecordType.EMR_ALPHABLEND:
                        retval = new EMFUndefinedRecord(p, Reader, s);
                        break;
                    case RecordType.EMR_SETLAYOUT:
                        retval = new EMFUndefinedRecord(p, Reader, s);
                        break;
                    case RecordType.EMR_TRANSPARENTBLT:
                        retval = new EMFUndefinedRecord(p, Reader, s);
                        break;
                    case RecordType.EMR_GRADIENTFILL:
                        retval = new EMFUndefinedRecord(p, Reader, s);
                        break;
                    case RecordType.EMR_SETLINKEDUFIS:
                        retval = new EMFUndefinedRecord(p, Reader, s);
                        break;
                    case RecordType.EMR_SETTEXTJUSTIFICATION:
                        retval = new EMFUndefinedRecord(p, Reader, s);
                        break;
                    case RecordType.EMR_COLORMATCHTOTARGETW:
                        retval = new EMFUndefinedRecord(p, Reader, s);
                        break;
                    case RecordType.EMR_CREATECOLORSPACEW:
                        retval = new EMFUndefinedRecord(p, Reader, s);
                        break;
                    // Catches any code not matched above, including values outside the named
                    // constants. As a result, Create never returns null once Reader is set,
                    // whatever type code it is given.
                    default:
                        retval = new EMFUndefinedRecord(p, Reader, s);
                        break;
                }
            }
            // Null only when Reader was unset; otherwise it is the record just built, which Create
            // does not keep, so the caller holds the only reference and calls Play on it to draw.
            return retval;
        }

        #endregion




    }
}
