/*
 * Lays out and paints a vertical stack of item rows for each NodeLayout on a diagnostic flow
 * canvas, and keeps two lists of these items: the selected ones ordered by Index and the
 * unselected ones sorted by name. Each NodeLayoutItem subclass supplies state colors, display text
 * and an optional icon, and Draw paints its rectangle and text at a given Y, then returns the
 * height it used. NodeLayoutItemCollection.Paint walks its items in list order and adds each
 * returned height to the Y of the next item. The collection keeps Items sorted by Index through
 * binary-search inserts and removals, index swaps and renumbering. MoveUp and MoveDown rely on
 * each Index equalling the item's position in the list.
 */
using EVRALIX.Project;
using EVRALIX.Project.Diagnostics;
using EVRALIX.Utility;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;

namespace EVRALIX.Controls.DiagnosticFlow
{
    /// <summary>
    /// Base layout object drawn on the canvas
    /// </summary>
    public abstract class NodeLayoutItem
    {
        /// <summary>
        /// Position of this item in the layout order. NodeLayoutItemCollection sorts and
        /// binary-searches on it, and MoveUp/MoveDown use it directly as a list position.
        /// </summary>
        public int Index { get; set; }
        /// <summary>
        /// The name of the type of node to display in the Layout dialog
        /// </summary>
        public abstract string Name { get; }

        /// <summary>
        /// Shared palette assigned once in the static constructor. Every color has alpha 225 of
        /// 255, so fills and borders are slightly translucent over whatever is beneath.
        /// </summary>
        public static Color DarkGrey { get; private set; }
        public static Color MidGrey { get; private set; }
        public static Color LightGrey { get; private set; }
        public static Color DarkRed { get; private set; }
        public static Color LightRed { get; private set; }
        public static Color DarkGreen { get; private set; }
        public static Color LightGreen { get; private set; }
        public static Color DarkBlue { get; private set; }
        public static Color LightBlue { get; private set; }

        /// <summary>
        /// The Height of the item in pixels
        /// <para>Override this to change the height from the default of 83</para>
        /// </summary>
        public virtual int Height { get { return 83; } }

        /// <summary>
        /// The font size of the text of this item
        /// <para>Override this to change the font size from the default of 18</para>
        /// </summary>
        public virtual float FontSize { get { return 18; } }

        /// <summary>
        /// Combined with FontSize to build the Font that Draw creates for each paint.
        /// </summary>
        public virtual string FontName { get { return "Segoe UI"; } }

        public virtual float BorderWidth { get { return 2; } }

        /// <summary>
        /// Allow the height of this element to stretch based on the text
        /// <para>Override this to enable the fixed height</para>
        /// </summary>
        public virtual bool IsVariableHeight { get { return true; } }
        /// <summary>
        /// Wrap text past the right of the item
        /// <para>Override this to turn on text wrapping over the default of false</para>
        /// </summary>
        public virtual bool WrapText { get { return false; } }
        /// <summary>
        /// Indicates where the text should be hard-justified in the item
        /// <para>Override this to turn on hard-justification over the default of left</para>
        /// </summary>
        public virtual TextJustification TextJustification { get { return TextJustification.Left; } }

        /// <summary>
        /// When this returns false, Draw does not call GetIcon and always takes the plain text
        /// path.
        /// </summary>
        public virtual bool ShowsIcon(NodeLayoutPaintSettings settings) { return true; }

        /// <summary>
        /// The base returns null, so items draw text only unless a subclass supplies an image. The
        /// scales are passed so a subclass can size the image to the zoom.
        /// </summary>
        public virtual Image GetIcon(NodeLayout layout, float horizontalScale, float verticalScale) { return null; }

        /// <summary>
        /// True draws the icon beside every paragraph in icon mode, and false draws it once at the
        /// top of the item.
        /// </summary>
        public virtual bool ParagraphIcons { get { return true; } }

        /// <summary>
        /// Draw calls this first on every paint to map the step's sequence state to the fill,
        /// border and text colors and the border pen width.
        /// </summary>
        public abstract void GetStateColors(DiagSeqState state, out Color fill, out Color border, out Color text, out float width);

        /// <summary>
        /// Null or empty text makes GetHeight return 0 and makes Draw skip text. In icon mode the
        /// text is split into paragraphs on the literal two-character sequence backslash n.
        /// </summary>
        public abstract string GetDisplayText(NodeLayout act, NodeLayoutPaintSettings settings);

        public NodeLayoutItem(int index) { Index = index; }
        static NodeLayoutItem()
        {
            #region Colors
            DarkGrey = Color.FromArgb(225, 50, 50, 50);
            MidGrey = Color.FromArgb(225, 100, 100, 100);
            LightGrey = Color.FromArgb(225, 160, 160, 160);
            DarkRed = Color.FromArgb(225, 180, 0, 0);
            LightRed = Color.FromArgb(225, 250, 200, 200);
            DarkGreen = Color.FromArgb(225, 0, 147, 0);
            LightGreen = Color.FromArgb(225, 200, 250, 200);
            DarkBlue = Color.FromArgb(225, 0, 0, 147);
            LightBlue = Color.FromArgb(225, 200, 200, 250);
            #endregion
        }

        /// <summary>
        /// Paints this item at currentY, which is already scaled, and returns the scaled pixel
        /// height it used so the caller can place the next item below. It returns 0 without drawing
        /// when act is null.
        /// </summary>
        public int Draw(Graphics graphics, NodeLayout act, int currentY, NodeLayoutPaintSettings settings, float horizontalScale, float verticalScale)
        {
            if (act == null) { return 0; }

            Color fill; Color border; Color text; float width;
            GetStateColors(act.SeqState, out fill, out border, out text, out width);

            Font f = new Font(FontName, FontSize, FontStyle.Regular);
            string drawtext = GetDisplayText(act, settings);

            // Node position and width are unscaled canvas units scaled here. Convert.ToInt32
            // rounds halves to even, so 41.5 becomes 42 and 42.5 becomes 42.
            int left = Convert.ToInt32(act.Left * horizontalScale);
            int itemWidth = Convert.ToInt32(settings.NodeWidth * horizontalScale);
            int height = 0;

            // These three types disappear entirely when they have no text by returning 0, which
            // leaves the caller's Y unchanged. Otherwise they get 4 extra scaled pixels. Example:
            // height 83 at verticalScale 0.5 gives Convert.ToInt32(41.5) = 42, plus
            // Convert.ToInt32(2.0) = 2, for 44.
            if ((this is FaultGroupAttributeNode) || (this is TestOutcomeNode) || (this is TestDescriptonNode))
            {
                height = Convert.ToInt32(GetHeight(graphics, act, settings) * verticalScale);
                if (height == 0)
                {
                    return 0;
                }
                height += Convert.ToInt32(4 * verticalScale);
            }
            else
            {
                // All other types keep the GetHeight result even when it is 0, and still go on to
                // fill and outline a rectangle of that height.
                height = Convert.ToInt32(GetHeight(graphics, act, settings) * verticalScale);
            }
            Rectangle area = new Rectangle(left, currentY, itemWidth, height);

            using (Brush fabrush = new SolidBrush(fill))
                graphics.FillRectangle(fabrush, area);

            using (Pen fapen = new Pen(border, width))
                graphics.DrawRectangle(fapen, area);

            // drawing the text is crappy, so we include padding
            RectangleF textarea = new RectangleF(left, currentY, itemWidth, height);
            // The separator is a backslash followed by n, not a newline character.
            string[] splitChars = new string[] { "\\n" };

            graphics.TextRenderingHint = System.Drawing.Text.TextRenderingHint.ClearTypeGridFit;
            if (!String.IsNullOrEmpty(drawtext))
            {
                using (Brush drawbrush = new SolidBrush(text))
                {
                    // In icon mode, text is drawn beside the icon when GetIcon returns an image.
                    // With no icon, the text is drawn by the plain text path below.
                    Image icon = ShowsIcon(settings) ? GetIcon(act, horizontalScale, verticalScale) : null;
                    if (icon != null)
                    {
                        // make a paragraph, also draw an icon
                        RectangleF iconTextArea = new RectangleF(textarea.Left + Convert.ToInt32(3 * horizontalScale), textarea.Top,
                            textarea.Width - Convert.ToInt32(4 * horizontalScale), textarea.Height);
                        if (icon != null)
                        {
                            // RemoveEmptyEntries means adjacent or trailing separators add no
                            // blank rows.
                            string[] paragraphs = drawtext.Split(splitChars, StringSplitOptions.RemoveEmptyEntries);

                            if (!ParagraphIcons)
                            {
                                // In single-icon mode one 89 by 89 scaled image is drawn once, 46
                                // scaled pixels below the top of the item, before any paragraph
                                // text.
                                graphics.DrawImage(icon, iconTextArea.Left, iconTextArea.Top + Convert.ToInt32(46 * verticalScale), Convert.ToInt32(89 * horizontalScale), Convert.ToInt32(89 * verticalScale));
                            }

                            using (StringFormat sf = new StringFormat()
                            {
                                LineAlignment = StringAlignment.Center,
                                Alignment = StringAlignment.Near
                            })
                            {
                                // Without wrapping, each line stays on one row, and text that
                                // overflows the area is cut off with an ellipsis.
                                if (!WrapText)
                                {
                                    sf.FormatFlags |= sf.FormatFlags | StringFormatFlags.NoWrap;
                                    sf.Trimming = StringTrimming.EllipsisCharacter;
                                }

                                float y = iconTextArea.Top;
                                // Paragraph text starts 21 scaled pixels right of the icon area.
                                // Each per-paragraph icon is drawn at that left edge minus the
                                // same 21 pixels.
                                float paragraphLeft = iconTextArea.Left + Convert.ToInt32(21 * horizontalScale);
                                float paragraphWidth = iconTextArea.Width - Convert.ToInt32(21 * horizontalScale);
                                foreach (string para in paragraphs)
                                {
                                    // Each paragraph is measured, drawn in a rectangle of its own
                                    // height, and then y advances by that height so the next
                                    // paragraph starts directly below it.
                                    float paragraphHeight = graphics.MeasureString(para, f, (int)(iconTextArea.Width), sf).Height;
                                    iconTextArea = new RectangleF(paragraphLeft, y, paragraphWidth, paragraphHeight);
                                    if (ParagraphIcons)
                                    {
                                        graphics.DrawImage(icon, iconTextArea.Left - Convert.ToInt32(21 * horizontalScale), iconTextArea.Top + Convert.ToInt32(46 * verticalScale),
                                            Convert.ToInt32(89 * horizontalScale), Convert.ToInt32(89 * verticalScale));
                                    }
                                    graphics.DrawString(para, f, drawbrush, iconTextArea, sf);
                                    y += paragraphHeight;
                                }
                            }
                        }
                    }
                    else
                    {
                        // Center and right justification center the text vertically in the padded
                        // area. The left-justified branch below anchors it at the top instead.
                        if (TextJustification != TextJustification.Left)
                        {
                            // The padding insets the text 3 scaled pixels on the left and top, and
                            // shrinks width and height by 4, leaving 1 pixel on the right and
                            // bottom.
                            RectangleF paddedArea = new RectangleF(textarea.Left + Convert.ToInt32(3 * horizontalScale), textarea.Top + Convert.ToInt32(3 * horizontalScale),
                                textarea.Width - Convert.ToInt32(4 * horizontalScale), textarea.Height - Convert.ToInt32(4 * horizontalScale));
                            using (StringFormat sf = new StringFormat()
                            {
                                LineAlignment = StringAlignment.Center
                            })
                            {
                                switch (TextJustification)
                                {
                                    case TextJustification.Center:
                                        sf.Alignment = StringAlignment.Center;
                                        break;
                                    case TextJustification.Right:
                                        sf.Alignment = StringAlignment.Far;
                                        break;
                                    case TextJustification.Left:
                                        sf.Alignment = StringAlignment.Near;
                                        break;
                                }

                                if (!WrapText)
                                {
                                    sf.FormatFlags |= sf.FormatFlags | StringFormatFlags.NoWrap;
                                    sf.Trimming = StringTrimming.EllipsisCharacter;
                                }
                                graphics.DrawString(drawtext, f, drawbrush, paddedArea, sf);
                            }
                        }
                        else
                        {
                            // Left justification uses the same padding with top-left anchoring.
                            RectangleF paddedArea = new RectangleF(textarea.Left + Convert.ToInt32(3 * horizontalScale), textarea.Top + Convert.ToInt32(3 * horizontalScale),
                                textarea.Width - Convert.ToInt32(4 * horizontalScale), textarea.Height - Convert.ToInt32(4 * horizontalScale));
                            using (StringFormat sf = new StringFormat()
                            {
                                LineAlignment = StringAlignment.Near,
                                Alignment = StringAlignment.Near
                            })
                            {
                                if (!WrapText)
                                {
                                    sf.FormatFlags |= sf.FormatFlags | StringFormatFlags.NoWrap;
                                    sf.Trimming = StringTrimming.EllipsisCharacter;
                                }
                                graphics.DrawString(drawtext, f, drawbrush, paddedArea, sf);
                            }
                        }
                    }
                }
            }
            f.Dispose();
            f = null;
            // The returned value is the rectangle height whether or not any text was drawn.
            return height;
        }

        /// <summary>
        /// The default height is the fixed Height when display text exists and 0 when it is null or
        /// empty. Draw scales this value, so overrides must return unscaled pixels.
        /// </summary>
        public virtual int GetHeight(Graphics g, NodeLayout act, NodeLayoutPaintSettings settings)
        {
            bool hasText;
            if (String.IsNullOrEmpty(GetDisplayText(act, settings)))
            {
                hasText = false;
            }
            else
            {
                hasText = true;
            }

            if (hasText == false)
            {
                return 0;
            }

            return Height;
        }

        /// <summary>
        /// Returns Name, so list controls that display items through ToString show the node type
        /// name.
        /// </summary>
        public override string ToString()
        {
            return Name;
        }
    }

    /// <summary>
    /// The ordered list of selected layout items that are painted for each node, one under another.
    /// </summary>
    public class NodeLayoutItemCollection : IEnumerable<NodeLayoutItem>
    {
        /// <summary>
        /// Kept sorted by Index because InsertItem and RemoveItem binary-search it. Code that edits
        /// the list directly must keep that order.
        /// </summary>
        public List<NodeLayoutItem> Items;
        /// <summary>
        /// Equals the next free index only while indices run 0 through Count-1 without gaps.
        /// </summary>
        public int NextIndex { get { return Items.Count; } }
        public NodeLayoutItemCollection()
        {
            Items = new List<NodeLayoutItem>();
        }

        /// <summary>
        /// Matches only the exact runtime type, not subclasses. For the two attribute node types
        /// the attribute name must also match, and other types match on type alone.
        /// </summary>
        public bool HasItemOfTypeWithName(Type type, string attributeName)
        {
            foreach(NodeLayoutItem item in Items)
            {
                if (item.GetType() == type) 
                {
                    if (item is FaultGroupAttributeNode)
                    {
                        // A same-typed attribute item with a different name does not end the
                        // search, so a later item with the wanted name can still match.
                        if (((FaultGroupAttributeNode)item).AttributeName != attributeName) { continue; }
                        return true;
                    }
                    else if (item is TestAttributeNode)
                    {
                        if (((TestAttributeNode)item).AttributeName != attributeName) { continue; }
                        return true;
                    }
                    // just return true for the type check since they all read the same way
                    return true;
                }
                else
                {
                    continue;
                }
            }
            return false;
        }

        /// <summary>
        /// Paints one node's items top to bottom starting at the node's scaled Top. Each Draw
        /// result advances currentY, so zero-height items take no space.
        /// </summary>
        public void Paint(Graphics graphics, NodeLayout act, NodeLayoutPaintSettings settings, float horizontalScale, float verticalScale)
        {
            int currentY = Convert.ToInt32(act.Top * verticalScale);
            NodeLayout priorAct = act.PriorStep;

            // same step as the previous one with an outcome: only draw the dials
            if ((priorAct != null) && (priorAct.CurrentStep == act.CurrentStep) && act.HasOutcome)
            {
                var dials = from d in Items
                            where (d is TestOutcomeNode) || (d is TestOutcomeDescription)
                            select d;
                foreach(NodeLayoutItem i in dials)
                {
                    currentY += i.Draw(graphics, act, currentY, settings, horizontalScale, verticalScale);
                }
            } else
            {
                // draw everything
                var dials = from d in Items
                            select d;
                foreach (NodeLayoutItem i in dials)
                {
                    currentY += i.Draw(graphics, act, currentY, settings, horizontalScale, verticalScale);
                }
            }
        }

        public void Add(NodeLayoutItem item) { InsertItem(item); }

        /// <summary>
        /// Binary-searches for the first position whose Index is at least the new item's Index.
        /// Example: indices [0,1,3] with Index 2 gives position 2 and an insert there. With Index
        /// 1, position 1 already holds that index, so the item goes in front and ReindexItems
        /// renumbers every item to 0..3.
        /// </summary>
        public void InsertItem(NodeLayoutItem item)
        {
            int index = item.Index;
            int left = 0;
            int right = Items.Count;
            while (left < right)
            {
                int middle = left + (right - left) / 2;
                if (Items[middle].Index >= index)
                {
                    right = middle;
                }
                else
                {
                    left = middle + 1;
                }
            }

            // are they already there?
            {
                if (left < Items.Count)
                {
                    if (Items[left].Index == index)
                    {
                        // an item already has this index, put this one in front and renumber
                        Items.Insert(left, item);
                        // Renumbering gives every item, including the new one, an Index equal to
                        // its list position. The former holder of the index and everything after
                        // it shift up by one.
                        ReindexItems();
                        return;
                    }
                }
            }
           
            // wasn't already there, just add it since its now sorted
            if (left >= Items.Count)
            {
                Items.Add(item);
            } else
            {
                Items.Insert(left, item);
            }
            
        }

        /// <summary>
        /// Uses the same lower-bound search and removes the first item with a matching Index,
        /// whether or not it is the same object. No renumbering happens, so a gap can remain in the
        /// indices.
        /// </summary>
        public void RemoveItem(NodeLayoutItem item)
        {
            int index = item.Index;
            int left = 0;
            int right = Items.Count;
            while (left < right)
            {
                int middle = left + (right - left) / 2;
                if (Items[middle].Index >= index)
                {
                    right = middle;
                }
                else
                {
                    left = middle + 1;
                }
            }
            if (left < Items.Count)
            {
                if (Items[left].Index == index)
                {
                    // found it, remove it
                    Items.RemoveAt(left);
                }
            }
        }

        /// <summary>
        /// Swaps Index with the item in the list slot just above, then re-sorts. This requires each
        /// Index to equal its list position, and the first item is left unchanged.
        /// </summary>
        public void MoveUp(NodeLayoutItem item)
        {
            if (item.Index == 0) { return; }

            NodeLayoutItem itemToSwap = Items[item.Index - 1];
            itemToSwap.Index++;
            item.Index--;

            // sort
            SortByIndex();
        }

        /// <summary>
        /// Mirror of MoveUp that swaps with the next slot down. The last item, whose Index is
        /// Count-1, is left unchanged.
        /// </summary>
        public void MoveDown(NodeLayoutItem item)
        {
            if (item.Index == Items.Count - 1) { return; }

            NodeLayoutItem itemToSwap = Items[item.Index + 1];
            itemToSwap.Index--;
            item.Index++;

            // sort
            SortByIndex();
        }

        public void SortByIndex()
        {
            // After a swap the indices are distinct, so the order of the sort result is fully
            // determined.
            Items.Sort((NodeLayoutItem i1, NodeLayoutItem i2) => i1.Index.CompareTo(i2.Index));
        }

        /// <summary>
        /// Rewrites every Index to its list position, which closes gaps and resolves duplicates in
        /// the current list order.
        /// </summary>
        public void ReindexItems()
        {
            int c = Items.Count;
            for(int i = 0; i < c; i++)
            {
                Items[i].Index = i;
            }
        }

        public IEnumerator<NodeLayoutItem> GetEnumerator()
        {
            return Items.GetEnumerator();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return Items.GetEnumerator();
        }
    }

    /// <summary>
    /// Available items not in the layout, kept alphabetical by Name for display. No Index ordering
    /// is maintained.
    /// </summary>
    public class NodeLayoutItemsNotSelected : IEnumerable<NodeLayoutItem>
    {
        public List<NodeLayoutItem> Items;
        public NodeLayoutItemsNotSelected()
        {
            Items = new List<NodeLayoutItem>();
        }

        public void AddItem(NodeLayoutItem item)
        {
            Items.Add(item);
            // Re-sorting after every add keeps the list alphabetical regardless of insertion
            // order.
            SortByName();
        }
        public void RemoveItem(NodeLayoutItem item)
        {
            // Removes only the first entry equal to item, and does nothing if none is found.
            Items.Remove(item);
        }
        public void SortByName()
        {
            // string.Compare is culture-sensitive, so the order follows the current culture's
            // rules rather than ordinal character codes.
            Items.Sort((NodeLayoutItem i1, NodeLayoutItem i2) => string.Compare(i1.Name, i2.Name));
        }

        public IEnumerator<NodeLayoutItem> GetEnumerator()
        {
            return Items.GetEnumerator();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return Items.GetEnumerator();
        }
    }
}
