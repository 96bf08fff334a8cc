/*
 * A clickable preview of a panel layout. It splits its client area into one to four rectangles
 * according to LayoutType, paints them, and tracks which one the pointer is over and which one is
 * selected, both as 1-based numbers. Changing LayoutType or resizing rebuilds the rectangles
 * through CreateRegions, which also resets the selection to panel 1. Mouse handlers only update
 * state and invalidate, and OnPaint draws from regions, SelectedPanel, HoverPanel and isWithin.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace EVRALIX.Workbench.Layout
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Drawing.Drawing2D;
    using System.Windows.Forms;
    using EVRALIX.Draw;
    using EVRALIX.Project.Scripting;

    /// <summary>
    /// Summary description for LayoutSelectorControl.
    /// </summary>
    internal class LayoutSelectorControl : UserControl
    {
        private System.ComponentModel.IContainer components;
        /// <summary>
        /// 1-based panel number, so panel n is regions[n - 1].
        /// </summary>
        private int selectedPanel;
        /// <summary>
        /// Panel rectangles in numbering order: entry i is panel i + 1. Left empty when the layout
        /// type matches no case in CreateRegions.
        /// </summary>
        private List<Rectangle> regions;
        /// <summary>
        /// Set by OnMouseEnter and cleared by OnMouseLeave; the hover highlight is drawn only while
        /// it is true.
        /// </summary>
        private bool isWithin;
        private PanelLayoutType layoutType;

        public event EventHandler PanelChosen;

        public PanelLayoutType LayoutType
        {
            get { return this.layoutType; }
            set
            {
                // Assigning the value already held returns here, so regions are not rebuilt and
                // PanelChosen is not raised.
                if (this.layoutType == value)
                {
                    return;
                }

                this.layoutType = value;
                this.CreateRegions();
            }
        }

        public int SelectedPanel
        {
            get { return this.selectedPanel; }
            set 
            { 
                // Not range-checked, and the event below fires even when the value is unchanged.
                this.selectedPanel = value;
                this.OnPanelSelected(EventArgs.Empty);
            }
        }

        protected virtual void OnPanelSelected(EventArgs e)
        {
            if (this.PanelChosen != null)
            {
                this.PanelChosen(this, e);
            }
        }

        /// <summary>
        /// Rebuilds the panel rectangles from the current size and layout type, then selects panel
        /// 1 and requests a repaint.
        /// </summary>
        private void CreateRegions()
        {
            this.regions.Clear();

            // Example: Width 100, Height 60 gives w 99, h 59, halfWidth 50, halfHeight 30.
            int w = base.Width - 1;
            int h = base.Height - 1;
            int halfWidth = base.Width / 2;
            int halfHeight = base.Height / 2;

            switch (this.layoutType)
            {
                case PanelLayoutType.SinglePanel:
                    this.regions.Add(new Rectangle(0, 0, w, h));

                    break;
                case PanelLayoutType.Layout_2PH:
                    this.regions.Add(new Rectangle(0, 0, halfWidth, h));
                    // With the example size, the first pane spans x 0 to 50 and this one x 50 to
                    // 99, so the two outlines share column 50 and the right edge lands on w.
                    this.regions.Add(new Rectangle(halfWidth, 0, halfWidth - 1, h));

                    break;
                case PanelLayoutType.Layout_2PV:
                    this.regions.Add(new Rectangle(0, 0, w, halfHeight));
                    this.regions.Add(new Rectangle(0, halfHeight, w, halfHeight - 1));

                    break;
                case PanelLayoutType.Layout_3PH:
                    // 2 * halfHeight - 1 rather than h lines this tall pane up with the bottom
                    // edge of the stacked right panes; for Height 61 both end at y 59 while h is
                    // 60.
                    this.regions.Add(new Rectangle(0, 0, halfWidth, 2 * halfHeight - 1));
                    this.regions.Add(new Rectangle(halfWidth, 0, halfWidth - 1, halfHeight));
                    this.regions.Add(new Rectangle(halfWidth, halfHeight, halfWidth - 1, halfHeight - 1));

                    break;
                case PanelLayoutType.Layout_3PV:
                    this.regions.Add(new Rectangle(0, 0, 2 * halfWidth - 1, halfHeight));
                    this.regions.Add(new Rectangle(0, halfHeight, halfWidth, halfHeight - 1));
                    this.regions.Add(new Rectangle(halfWidth, halfHeight, halfWidth - 1, halfHeight - 1));

                    break;
                case PanelLayoutType.Layout_4PL:
                    // Numbered column by column: top-left 1, bottom-left 2, top-right 3,
                    // bottom-right 4.
                    this.regions.Add(new Rectangle(0, 0, halfWidth, halfHeight));
                    this.regions.Add(new Rectangle(0, halfHeight, halfWidth, halfHeight - 1));
                    this.regions.Add(new Rectangle(halfWidth, 0, halfWidth - 1, halfHeight));
                    this.regions.Add(new Rectangle(halfWidth, halfHeight, halfWidth - 1, halfHeight - 1));

                    break;
            }

            // Raises PanelChosen on every rebuild, including every resize.
            this.SelectedPanel = 1;

            this.Invalidate();
        }

        public LayoutSelectorControl()
        {
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();

            // The event has no handlers yet at this point, so this only sets the starting value.
            this.SelectedPanel = 1;
            // Makes a size change repaint the whole control instead of only the newly exposed
            // area.
            this.SetStyle(ControlStyles.ResizeRedraw, true);

            this.HoverPanel = 1;
            this.regions = new List<Rectangle>();
        }

        public int HoverPanel { get; private set; }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);

            // With no rectangles, only the background and an outline around the clip rectangle are
            // drawn.
            if (this.regions.Count <= 0)
            {
                e.Graphics.Clear(Colors.ControlBackground.ToColor());
                e.Graphics.DrawRectangle(SelectionBorder.Default, 0, 0, e.ClipRectangle.Width - 1, e.ClipRectangle.Height - 1);
                return;
            }

            e.Graphics.Clear(DefaultColors.ControlBackground);

            // Only the upper bound is checked here; the 1-based number is shifted to a list index.
            if (this.SelectedPanel <= this.regions.Count)
            {
                Rectangle r = this.regions[this.SelectedPanel - 1];

                using (var figure = new LinearGradientBrush(new Point(r.X, r.Y), new Point(r.X, r.Bottom), Color.White, Color.Silver))
                {
                    e.Graphics.FillRectangle(figure, r);
                }
            }

            // The hover fill is skipped when the pointer is over the selected panel, so the
            // selected panel keeps its white-to-silver fill.
            if (this.isWithin && this.SelectedPanel != this.HoverPanel && this.HoverPanel <= this.regions.Count)
            {
                Rectangle r = this.regions[this.HoverPanel - 1];

                using (var shaddowBrush = new LinearGradientBrush(new Point(r.X, r.Y), new Point(r.X, r.Bottom), Color.LightGreen, Color.Green))
                {
                    e.Graphics.FillRectangle(shaddowBrush, r);
                }
            }

            // Outlines are drawn after both fills so they stay visible on top of them.
            foreach (Rectangle rc in this.regions)
            {
                e.Graphics.DrawRectangle(SelectionBorder.Default, rc);
            }
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);

            // The first matching rectangle wins, so pixels on a shared border belong to the
            // lower-numbered panel. Outside every rectangle, HoverPanel keeps its last value.
            for (var i = 0; i < this.regions.Count; i += 1)
            {
                var region = this.regions[i];

                if (!region.Contains(e.Location))
                {
                    continue;
                }

                this.Invalidate();
                this.HoverPanel = i + 1;
                return;
            }
        }

        protected override void OnMouseEnter(EventArgs e)
        {
            base.OnMouseEnter(e);

            this.Invalidate();
            this.isWithin = true;
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            base.OnMouseLeave(e);

            this.Invalidate();
            this.isWithin = false;
        }

        protected override void OnMouseClick(MouseEventArgs e)
        {
            base.OnMouseClick(e);

            for (var i = 0; i < this.regions.Count; i += 1)
            {
                var region = this.regions[i];

                if (!region.Contains(e.Location))
                {
                    continue;
                }

                // Clicking the panel that is already selected changes nothing and raises no event.
                if (this.SelectedPanel == i + 1)
                {
                    break;
                }

                this.Invalidate();
                this.SelectedPanel = i + 1;
                return;
            }
        }

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            // Rectangles depend on the size, so each resize rebuilds them and resets the selection
            // to panel 1.
            this.CreateRegions();
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }

            base.Dispose(disposing);
        }

        #region Component Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.AutoScaleMode = AutoScaleMode.Font;
        }
        #endregion
    }
}
