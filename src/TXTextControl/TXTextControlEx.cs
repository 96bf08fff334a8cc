/*
 * Extension methods on TextControl. AutoFitView picks between page view and normal view from the
 * page count and from whether any outermost table's column or any image reaches past the control's
 * width. LoadFromStream loads content and then asks the control to redraw.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using System.Drawing;

namespace TXTextControl
{
    /// <summary>
    /// Offers Extended functionallity for the TextControl
    /// </summary>
    internal static class TXTextControlEx
    {
        /// <summary>
        /// Sets the ViewMode depending on loaded document
        /// </summary>
        /// <param name="control">The TextControl Object</param>
        public static void AutoFitView(this TextControl control)
        {
            // A null control or null table collection leaves the view mode unchanged.
            if (control == null || control.Tables == null)
                return;

            // Any exception raised while checking tables or images is swallowed, so the view mode
            // stays as last set.
            try
            {
                // A document with more than one page always goes to page view, whatever the
                // earlier mode.
                if (control.Pages > 1)
                {
                    control.ViewMode = ViewMode.PageView;
                    return;
                }

                // SimpleControl is first moved to page view, so the width checks below can still
                // switch it to Normal.
                if (control.ViewMode == ViewMode.SimpleControl)
                    control.ViewMode = ViewMode.PageView;

                // Any view mode other than these two is left alone.
                if (control.ViewMode != ViewMode.PageView && control.ViewMode != ViewMode.Normal)
                    return;

                if (control.Pages > 1)
                {
                    control.ViewMode = ViewMode.PageView;
                    return;
                }

                // A document with no tables counts as fitting until the images are checked.
                bool fitsWidth = control.Tables.Count == 0;
                if (!fitsWidth)
                {
                    bool hasWideTable = false;
                    int tableCount = control.Tables.Count;
                    for (int i = 0; i < tableCount; i++)
                    {
                        var table = control.Tables.GetItem(i);
                        if (table != null)
                        {
                            // For a nested table the outermost table is measured, because it spans
                            // the full width.
                            if (table.OuterMostTable != null)
                                table = table.OuterMostTable;

                            var column = table.Columns.GetItem(table.Columns.Count);
                            // The control width is scaled by 15 before comparing. For a control
                            // 800 wide the limit is 12000, so a column at 9000 that is 3500 wide
                            // ends at 12500 and the table counts as wide.
                            if (column != null && column.Position + column.Width > control.Width * 15)
                            {
                                hasWideTable = true;
                                break;
                            }
                        }
                    }
                    if (!hasWideTable)
                        fitsWidth = true;
                }

                // Images are checked only when the tables already fit.
                if (fitsWidth && control.Images.Count > 0)
                {
                    bool hasWideImage = false;
                    foreach (Image image in control.Images)
                    {
                        var location = image.Location;
                        var size = image.Size;
                        if (location.X + size.Width <= control.Width * 15)
                            continue;

                        hasWideImage = true;
                        break;
                    }
                    if (hasWideImage)
                        fitsWidth = false;
                }

                // Content that fits drops page view for Normal.
                if (fitsWidth && control.ViewMode == ViewMode.PageView)
                {
                    control.ViewMode = ViewMode.Normal;
                    return;
                }

                // Content that is too wide moves Normal back to page view.
                if (!fitsWidth && control.ViewMode == ViewMode.Normal)
                    control.ViewMode = ViewMode.PageView;
            }
            catch
            {

            }
        }

        /// <summary>
        /// Loads the document into a TextControl.
        /// </summary>
        /// <param name="control">The TextControl</param>
        /// <param name="content">The document to load into the TextControl</param>
        /// <param name="streamType">The Format of the document</param>
        public static void LoadFromStream(this TextControl control, string content, StreamType streamType)
        {
            // Load document
            control.Load(content, streamType);
            // Requests a repaint so the newly loaded content is shown.
            control.Invalidate(null);
        }
    }
}
