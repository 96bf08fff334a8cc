using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

using EVRALIX.Diagnostics;
using EVRALIX.Draw;
using EVRALIX.Project.Controls;
using EVRALIX.Project.Design;
using EVRALIX.Project.Design.Events;
using EVRALIX.Project.Design.nets;
using EVRALIX.Project.Diagnostics;
using EVRALIX.Project.Events;
using EVRALIX.Project.Layout;
using EVRALIX.Project.Overlays;
using EVRALIX.Project.Types;
using EVRALIX.Project.Types.Appearance;
using EVRALIX.Project.Views;

namespace EVRALIX.Project.Design
{
    public partial class HierData : IProjectView
    {
        public ProjectViewType ViewType => ProjectViewType.Design;

        #region Events

        /// <summary>
        /// Raised when the design's size changes
        /// </summary>
        public event DesignSizeChangedHandler SizeChanged;
        /// <summary>
        /// Raises the SizeChanged event
        /// </summary>
        /// <param name="e">Arguments</param>
        protected virtual void OnDesignSizeChanged(DesignSizeChangedArgs e)
        { SizeChanged?.Invoke(this, e); }

        /// <summary>
        /// Raised when the design's painting is finished
        /// </summary>
        public event EventHandler Painted;
        /// <summary>
        /// Raises the Painted event
        /// </summary>
        /// <param name="e">Arguments</param>
        protected virtual void OnDesignPainted(EventArgs e)
        { Painted?.Invoke(this, e); }

        /// <summary>
        /// Fired when the page is opened or closed
        /// </summary>
        public event EventHandler OpenedChanged;
        /// <summary>
        /// Raises the OpenedChanged event
        /// </summary>
        /// <param name="e">Arguments</param>
        protected virtual void OnIsOpenedChanged(EventArgs e)
        { OpenedChanged?.Invoke(this, e); }

        /// <summary>
        /// Raised when the current view needs to be refreshed
        /// </summary>
        public event EventHandler RefreshRequested;
        /// <summary>
        /// Raises the RefreshRequested event
        /// </summary>
        /// <param name="e">Arguments</param>
        protected virtual void OnRefreshRequired(EventArgs e)
        { RefreshRequested?.Invoke(this, e); }

        /// <summary>
        /// Raised when an item should be brought to the Layout Studio viewing area
        /// </summary>
        public event BringToFrontRequestedHandler FrontRequested;
        /// <summary>
        /// Raises the FrontRequested event
        /// </summary>
        /// <param name="e">Arguments</param>
        private void OnBringToFrontRequested(BringToFrontRequestedArgs e)
        {
            FrontRequested?.Invoke(this, e);
        }

        #endregion

        #region Properties
        /// <summary>
        /// The hier extern ID, e.g. the connection to core logic
        /// </summary>
        public string Hier_Ext_ID { get; set; }
        /// <summary>
        /// Parent ID of this hierarchy, if it has one
        /// </summary>
        public int ParentID { get; set; }
        /// <summary>
        /// The name of this design
        /// </summary>
        public string Name { get; set; }
        /// <summary>
        /// The bounds - either drawn or independently calculated for library symbols.
        /// </summary>
        public Rectangle Bounds { get; set; }
        /// <summary>
        /// Gets the minimum margin around this object (dwgviewer)
        /// </summary>
        public Padding MinimumMargin { get; set; }

        /// <summary>
        /// Object appearances on the page. The copy constructor clones each entry, so a copy gets
        /// its own list.
        /// </summary>
        private List<ObjectAppearance> appearances;
        /// <summary>
        /// A collection (list) of ObjectAppearances
        /// </summary>
        public List<ObjectAppearance> Appearances => appearances;

        /// <summary>
        /// Back-annotation appearances. These are painted before the nets and the main appearances,
        /// so they sit underneath both.
        /// </summary>
        private List<ObjectAppearance> backAnnoAppearances;
        /// <summary>
        /// A collection (list) of ObjectAppearances
        /// </summary>
        public List<ObjectAppearance> BackAnnoAppearances => backAnnoAppearances;

        /// <summary>
        /// Net appearances. The copy constructor shares this list by reference instead of cloning
        /// it.
        /// </summary>
        private List<NetAppearance> netAppearances;
        /// <summary>
        /// A collection (list) of NetAppearances
        /// </summary>
        public List<NetAppearance> NetAppearances => netAppearances;

        /// <summary>
        /// The design zoom center (in dwg coordinates)
        /// </summary>
        public PointF ZoomCenter { get; set; }
        /// <summary>
        /// The project data parent
        /// </summary>
        public ProjectData Design { get; set; }

        /// <summary>
        /// Page opened
        /// </summary>
        public bool IsOpen
        {
            get => isOpen; set
            {
                if (isOpen != value)
                {
                    isOpen = value;
                    OnIsOpenedChanged(EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Comments specified for this design
        /// </summary>
        public DesignComments DesignComments { get; set; }

        /// <summary>
        /// If hierarchical data was found in the older representation of project hierarchy
        /// </summary>
        internal bool FoundInOldData { get; set; }

        #region Private Fields for Properties

        private bool isOpen;

        #endregion

        #endregion

        #region Constructors

        /// <summary>
        /// Instantiates a new <see cref="HierData"/>
        /// </summary>
        /// <param name="ParentID">The parent id of this design - good for connecting to core logic</param>
        /// <param name="design">The ProjectData design parent</param>
        public HierData(int ParentID, ProjectData design)
        {
            ResetDefaults();
            this.ParentID = ParentID;
            this.Design = design;
        }

        #endregion

        #region Copy Constructor

        /// <summary>
        /// Copying constructor
        /// </summary>
        /// <param name="currentData">Reference data</param>
        private HierData(HierData currentData)
        {
            // Each object appearance is cloned, so recolouring or moving one in the copy leaves
            // the source unchanged.
            appearances = new List<ObjectAppearance>(currentData.appearances.Count);
            foreach (ObjectAppearance ap in currentData.appearances)
                appearances.Add(ap.Clone());
            backAnnoAppearances = new List<ObjectAppearance>(currentData.backAnnoAppearances.Count);
            foreach (ObjectAppearance ap in currentData.backAnnoAppearances)
                backAnnoAppearances.Add(ap.Clone());

            Bounds = currentData.Bounds;
            ZoomCenter = currentData.ZoomCenter;
            CurrentPage = currentData.CurrentPage;
            DesignComments = currentData.DesignComments;
            // The same net list instance is shared with the source, so net view-type changes made
            // through either object show up in both.
            netAppearances = currentData.NetAppearances;
            Design = currentData.Design;
            Name = currentData.Name;
            ParentID = currentData.ParentID;
            Hier_Ext_ID = currentData.Hier_Ext_ID;
            MinimumMargin = currentData.MinimumMargin;
            // The backing field is set directly so the copy raises no OpenedChanged event.
            isOpen = currentData.isOpen;
        }

        #endregion Copy Constructor

        #region Initialization

        /// <summary>
        /// Font sizes are scaled by this factor when object names are measured for bounds, e.g. a
        /// size of 10 is measured at 10.5 pixels.
        /// </summary>
        private double fontAdjustment = 1.05;

        /// <summary>
        /// Empties every list and clears Design. A caller must assign Design again before using
        /// anything that reads it, such as ApplyColorLabels.
        /// </summary>
        public void ResetDefaults()
        {
            //Initialize values
            fontAdjustment = 1.05;
            appearances = new List<ObjectAppearance>();
            backAnnoAppearances = new List<ObjectAppearance>();
            netAppearances = new List<NetAppearance>();
            ZoomCenter = new PointF(0, 0);
            CurrentPage = 1;
            ParentID = -1;

            Hier_Ext_ID = string.Empty;
            Bounds = new Rectangle();
            isOpen = false;
            Name = "";
            Design = null;
            MinimumMargin = new Padding(10);
        }

        #region Load Lists

        /// <summary>
        /// Both appearance lists are sorted with the same comparer, and that order is the order
        /// PaintAppearances draws them in.
        /// </summary>
        public void SortAppearances()
        {
            ObjectAppearanceComparer comp = new ObjectAppearanceComparer();
            BackAnnoAppearances.Sort(comp);
            Appearances.Sort(comp);
        }

        #endregion

        #endregion

        #region Drawing Calculations

        /// <summary>
        /// Widens MinMax (left, right, top, bottom) to cover the appearance's symbol and its name
        /// text. The name is placed relative to the placement point.
        /// </summary>
        private void AdjustMinMax(Graphics g, ObjectAppearance appearance, int[] MinMax, string Name)
        {
            if (appearance != null)
            {
                Rectangle r = new Rectangle();
                if (appearance.TextFormat != null)
                {
                    int NameHeight = 0;
                    ObjectText txt = appearance.TextFormat;
                    // The text box only counts when there is a non-blank name and a symbol.
                    // Otherwise r stays empty and only the symbol extent is used.
                    if (!string.IsNullOrEmpty(Name) && Name.Trim().Length > 0)
                    {
                        if (appearance.Symbol != null)
                        {
                            ObjectSymbol s = appearance.Symbol;
                            Font f = new Font(txt.FontType, (float)(txt.FontSize * fontAdjustment), txt.TextStyle.ToFontStyle(), GraphicsUnit.Pixel);
                            NameHeight = f.Height;

                            // The anchors are in fifths of the symbol size, e.g. an XAnchor of 5
                            // on a symbol 40 wide puts the text 40 to the right.
                            r.X += txt.XAnchor * s.Width / 5;
                            // A '|' in the name starts a new line. Each line adds one font height,
                            // and the widest line sets the width.
                            String[] arr = Name.Split('|');
                            r.Y += txt.YAnchor * s.Height / 5;

                            for (int i = 0; i < arr.Length; i++)
                            {
                                SizeF size = g.MeasureString(arr[i], f);
                                int dx = (int)size.Width;
                                r.Width = (dx > r.Width) ? dx : r.Width;
                                r.Height += NameHeight;
                            }

                            if (txt.Justification == Justification.Center)
                            { r.X -= r.Width / 2; }
                            else if (txt.Justification == Justification.Right)
                            { r.X -= r.Width; }
                        }
                    }
                }

                int left = appearance.Placement.X;
                int right = appearance.Placement.X;
                // A text box that starts left of or above the placement point extends the left or
                // top edge. A positive offset leaves that edge at the placement point.
                if (r.X < 0)
                    left += r.X;

                int top = appearance.Placement.Y;
                int bot = appearance.Placement.Y;
                if (r.Y < 0)
                    top += r.Y;

                ObjectSymbol symbol = appearance.Symbol;
                // The right and bottom edges take whichever reaches further, the symbol or the
                // text box. Without a symbol, both edges stay at the placement point.
                if (symbol != null)
                {
                    int wid = symbol.Width;
                    if (wid > r.X + r.Width)
                    {
                        right += wid;
                    }
                    else
                    {
                        right += (r.X + r.Width);
                    }

                    int vert = symbol.Height;
                    if (vert > r.Y + r.Height)
                    {
                        bot += vert;
                    }
                    else
                    {
                        bot += r.Y + r.Height;
                    }
                }

                SetMinMaxValues(left, right, top, bot, MinMax);
            }
        }

        /// <summary>
        /// Widens MinMax to cover each net label. tsize is the measured net name, and each label is
        /// placed according to its justification.
        /// </summary>
        private void AdjustMinMaxForNet(Graphics g, NetAppearance appearance, int[] MinMax, Size tsize)
        {
            if (appearance != null)
            {
                for (int k = appearance.Labels.Count; k-- > 0;)
                {
                    NetLabel v = appearance.Labels[k];
                    // A zero text width means nothing was measured, so no label of this net adds
                    // to the bounds.
                    if (tsize.Width == 0)
                        continue;
                    {
                        int Right, Left;
                        Point p = v.Point1;
                        switch (v.Justification)
                        {
                            case Justification.Right:
                                {
                                    Point p2 = v.Point2;
                                    // Right-justified text ends one segment width before Point2,
                                    // e.g. Point2.X=100, width 30, segment 2 gives a left edge of
                                    // 68.
                                    Left = Right = p2.X - tsize.Width - appearance.SegmentWidth;
                                    break;
                                }
                            case Justification.Center:
                                {
                                    Point p2 = v.Point2;
                                    // Centred text is centred on the midpoint between Point1 and
                                    // Point2.
                                    Left = Right = (p.X + p2.X - tsize.Width) / 2;
                                    break;
                                }
                            default:
                                Left = Right = p.X + appearance.SegmentWidth;
                                break;
                        }
                        Right += tsize.Width;

                        int Top, Bottom;
                        Top = Bottom = p.Y;
                        Bottom += tsize.Height;

                        SetMinMaxValues(Left, Right, Top, Bottom, MinMax);
                    }
                }
            }
        }

        /// <summary>
        /// MinMax holds left, right, top and bottom. Each edge only ever moves outward.
        /// </summary>
        private void SetMinMaxValues(int x1, int x2, int y1, int y2, int[] MinMax)
        {
            if (x1 < MinMax[0])
                MinMax[0] = x1;
            if (x2 > MinMax[1])
                MinMax[1] = x2;
            if (y1 < MinMax[2])
                MinMax[2] = y1;
            if (y2 > MinMax[3])
                MinMax[3] = y2;
        }

        #endregion

        #region Calculations

        /// <summary>
        /// Calculates the bounds of all objects and net labels on the page
        /// </summary>
        /// <remarks>
        /// The bounds are only set when every side could be determined.
        /// </remarks>
        internal void CalculateBounds()
        {
            int left, right, top, bot;
            int[] MinMax;
            // A 1x1 bitmap gives a Graphics object used only for measuring text.
            Graphics g = Graphics.FromImage(new Bitmap(1, 1));

            //Calculate bounds
            left = Int32.MaxValue;
            right = Int32.MinValue;
            top = Int32.MaxValue;
            bot = Int32.MinValue;

            // The start values are sentinels, so any side that no item touches keeps its sentinel.
            MinMax = new int[] { left, right, top, bot };//left, right, top, bottom

            int n = Appearances.Count();
            for (int i = 0; i < n; i++)
            {
                // ParentObject is dereferenced for every appearance, so each one must have a
                // parent object.
                AdjustMinMax(g, Appearances[i], MinMax, Appearances[i].ParentObject.MultiLine_Name);
            }

            n = BackAnnoAppearances.Count();
            for (int i = 0; i < n; i++)
            {
                AdjustMinMax(g, BackAnnoAppearances[i], MinMax, BackAnnoAppearances[i].ParentObject.MultiLine_Name);
            }

            // Net names are always measured in 8.5 pt bold Arial, whatever font the label actually
            // uses.
            Font f = new Font("Arial", 8.5f, FontStyle.Bold);

            n = NetAppearances.Count();
            int h = f.Height;
            for (int i = 0; i < n; i++)
            {
                string s = NetAppearances[i].ParentNet.Name;
                // Nets with a blank or null name do not count towards the bounds.
                if (s != null && s.Trim().Length > 0)
                {
                    SizeF size = g.MeasureString(s, f);
                    AdjustMinMaxForNet(g, NetAppearances[i], MinMax, new Size((int)size.Width, h));
                }
            }

            left = MinMax[0];
            // If any side is still a sentinel, for example on an empty page, the previous Bounds
            // are kept.
            if (left == Int32.MaxValue)
                return;
            right = MinMax[1];
            if (right == Int32.MinValue)
                return;
            top = MinMax[2];
            if (top == Int32.MaxValue)
                return;
            bot = MinMax[3];
            if (bot == Int32.MinValue)
                return;

            Bounds = new Rectangle(left, top, right - left, bot - top);
        }

        #region Zoom Functions

        /// <summary>
        /// Zooms so that the given bounds fit into the container and centers on them
        /// </summary>
        /// <param name="parent">The container panel</param>
        /// <param name="container">The size of the container</param>
        /// <param name="bounds">The bounds to zoom to</param>
        /// <param name="layout">The design view's layout</param>
        public void AdjustZoomToLayout(Panel parent, Size container, Rectangle bounds, DesignViewLayout layout)
        {
            if (parent == null) return;
            // A zero zoom is rejected because the centre calculation below divides by it.
            if (layout.Zoom == 0) return;

            //Calculate the new Zoom...
            double zoomWidth = bounds.Width / (double)container.Width;
            double zoomHeight = bounds.Height / (double)container.Height;

            double widthZoom = layout.Zoom / zoomWidth;
            double heightZoom = layout.Zoom / zoomHeight;

            // Use the one that will fit
            double minZoom = (widthZoom < heightZoom) ? widthZoom : heightZoom;

            // The centre is computed with the old zoom, before the new one is assigned below.
            double x = (bounds.X - layout.ActualMargin.Left + bounds.Width / 2) / layout.Zoom;
            double y = (bounds.Y - layout.ActualMargin.Top + bounds.Height / 2) / layout.Zoom;

            //Apply the zoom..
            layout.Zoom = minZoom;

            //Reset the zoom center
            this.ZoomCenter = new PointF((float)x, (float)y);

            ScrollToZoomCenter(parent, container, layout);
        }

        /// <summary>
        /// Zooms into the given area of the view, if it is large enough, and centers on it
        /// </summary>
        /// <param name="parent">The container panel</param>
        /// <param name="container">The size of the container</param>
        /// <param name="area">The area in view coordinates</param>
        /// <param name="layout">The design view's layout</param>
        public void ApplyZoomSettings(Panel parent, Size container, Rectangle area, DesignViewLayout layout)
        {
            if (parent == null) return;
            if (layout.Zoom == 0) return;

            double zoom = layout.Zoom;
            Rectangle bounds = Bounds;

            // Each ratio is clamped to at least 0.001. If either stays at 0.01 or below, the area
            // is too small relative to the design, so the zoom is kept and the view only
            // rescrolls.
            double widthRatio = Math.Max((area.Width - layout.ActualMargin.Horizontal) / (bounds.Width * zoom), 0.001);
            double heightRatio = Math.Max((area.Height - layout.ActualMargin.Vertical) / (bounds.Height * zoom), 0.001);

            if (!(widthRatio > 0.01) || !(heightRatio > 0.01))
            {
                // Reassigning the same zoom value is harmless and leaves the zoom unchanged.
                layout.Zoom = layout.Zoom;
                ScrollToZoomCenter(parent, container, layout);
                return;
            }

            // The fitted size is never smaller than the selected area minus the margins.
            double designWidth = Math.Max(bounds.Width * zoom, area.Width - layout.ActualMargin.Horizontal);
            double designHeight = Math.Max(bounds.Height * zoom, area.Height - layout.ActualMargin.Vertical);
            double aspect = designWidth / designHeight;

            double containerWidth = container.Width - layout.ActualMargin.Horizontal;
            double containerHeight = container.Height - layout.ActualMargin.Vertical;

            double widthZoom = zoom / (designWidth / containerWidth);
            double heightZoom = zoom / (designHeight / containerHeight);

            // Use the one that will fit
            double newZoom = (aspect > containerWidth / containerHeight) ? widthZoom : heightZoom;

            double halfWidth = area.Width / zoom / 2.0;
            double halfHeight = area.Height / zoom / 2.0;

            // The centre of the area is converted from view pixels into design units using the old
            // zoom.
            double x = (area.X - (bounds.X - layout.Offset.X) * zoom) / zoom + halfWidth;
            double y = (area.Y - (bounds.Y - layout.Offset.Y) * zoom) / zoom + halfHeight;

            layout.Zoom = newZoom;
            ZoomCenter = new PointF((float)x, (float)y);

            ScrollToZoomCenter(parent, container, layout);
        }

        /// <summary>
        /// Scrolls the panel so that the zoom center is in the middle of the container
        /// </summary>
        /// <param name="parent">The container panel</param>
        /// <param name="container">The size of the container</param>
        /// <param name="layout">The design view's layout</param>
        public void ScrollToZoomCenter(Panel parent, Size container, DesignViewLayout layout)
        {
            if (parent == null) return;

            PointF ZoomCenter = this.ZoomCenter;

            //The innermost center location is given by the zoom center * zoom
            int x = (int)((ZoomCenter.X + (Bounds.X - (layout.Offset.X - layout.ActualMargin.Left))) * layout.Zoom);
            x -= container.Width / 2;

            int y = (int)((ZoomCenter.Y + (Bounds.Y - (layout.Offset.Y - layout.ActualMargin.Top))) * layout.Zoom);
            y -= container.Height / 2;

            // WinForms expects a positive AutoScrollPosition when setting it and reports negative
            // values when reading it.
            parent.AutoScrollPosition = new Point(x, y);
        }

        /// <summary>
        /// Sets the zoom center to the middle of the container at the given scroll position
        /// </summary>
        /// <param name="p">The scroll position</param>
        /// <param name="container">The size of the parent designview panel</param>
        /// <param name="layout">The design canvas</param>
        public void ZoomCenterFromPoint(Point p, Size container, DesignViewLayout layout)
        {
            // Math.Abs is used because AutoScrollPosition reads back negative. That read value is
            // the form p is expected in here.
            double x = Math.Abs(p.X) + container.Width / 2 - layout.ActualMargin.Left;
            double y = Math.Abs(p.Y) + container.Height / 2 - layout.ActualMargin.Top;

            ZoomCenter = new PointF((float)(x / layout.Zoom), (float)(y / layout.Zoom));
        }

        /// <summary>
        /// Calculates the point in design coordinates
        /// </summary>
        /// <param name="screenLocation">The screen location as mouse x,y</param>
        /// <param name="panel">The container panel</param>
        /// <param name="layout">The design view's layout</param>
        /// <returns>Returns a point representing the screen location relative to the design, in design coordinates.</returns>
        public PointF ConvertToDesignPoint(Panel panel, Point screenLocation, DesignViewLayout layout)
        {
            double zoom = layout.Zoom;
            // AutoScrollPosition is negative, so subtracting it adds the scrolled distance.
            float x = (float)((screenLocation.X - panel.AutoScrollPosition.X) / zoom);
            float y = (float)((screenLocation.Y - panel.AutoScrollPosition.Y) / zoom);

            x -= layout.ActualMargin.Left;
            y -= layout.ActualMargin.Top;

            return new PointF(x, y);
        }

        /// <summary>
        /// Scrolls the panel so that the design point is shown at the screen location
        /// </summary>
        /// <param name="panel">The container panel</param>
        /// <param name="point">The point in design coordinates</param>
        /// <param name="screenLocation">The screen location</param>
        /// <param name="layout">The design view's layout</param>
        public void SetScrollOffset(Panel panel, PointF point, Point screenLocation, DesignViewLayout layout)
        {
            double zoom = layout.Zoom;

            int e = (int)(screenLocation.X - (point.X + layout.ActualMargin.Left) * zoom);
            int d = (int)(screenLocation.Y - (point.Y + layout.ActualMargin.Top) * zoom);

            // The values are negated because setting AutoScrollPosition expects positive scroll
            // amounts.
            panel.AutoScrollPosition = new Point(-e, -d);
        }

        #endregion

        #region Paint Calculations

        ///<summary>
        /// Paints the design on the layout's default drawing background
        /// </summary>
        ///<param name="layout">The layouts containing the transforms</param>
        public void PaintBackground(DesignViewLayout layout, float x, float y)
        {
            this.PaintAll(layout, DefaultColors.DrawingBackground, x, y);
        }

        public void PaintAll(DesignViewLayout layout, Color bgColor, float x, float y)
        {
            if (layout == null) return;
            //Clear the screen
            try
            {
                // A transparent background leaves the existing pixels in place instead of clearing
                // them.
                if (!bgColor.Equals(Color.Transparent))
                {
                    layout.Graphics.Clear(bgColor);
                }
                //Fit the zoom to the view (if neccessary)
                if (layout.Zoom == 0 || double.IsNaN(layout.Zoom))
                {
                    layout.FitZoomToView();
                }
                //Draw the appearances
                PaintAppearances(backAnnoAppearances, layout);

                //Draw the nets
                PaintNets(layout);

                PaintAppearances(Appearances, layout);
            }
            catch { }

            OnDesignPainted(EventArgs.Empty);
        }

        /// <summary>
        /// Paints the appearances in the layout
        /// </summary>
        /// <param name="appearances">Appearances to draw</param>
        /// <param name="layout">Layout and the clipping region</param>
        /// <returns>Timings for the appearances update cycle</returns>
        private List<TimeSpan> PaintAppearances(List<ObjectAppearance> appearances, DesignViewLayout layout)
        {
            try
            {
                int n = appearances.Count();
                for (int i = 0; i < n; i++)
                {
                    appearances[i].Draw(layout);
                }

                // The connector and handles are drawn after all appearances so they stay on top.
                if (layout.Selectable != null)
                {
                    if ((layout.Selectable is ObjectAppearance))
                    {
                        ((ObjectAppearance)(layout.Selectable)).DrawConnector(layout);
                    }
                }
                if (layout.Selected != null)
                {
                    if ((layout.Selected is ObjectAppearance))
                    {
                        ((ObjectAppearance)(layout.Selected)).DrawHandles(layout);
                    }
                }
            }
            catch (Exception ex)
            {
                ExceptionHandling.HandleException(ex);
            }

            // The returned list is always empty.
            return new List<TimeSpan>();
        }

        /// <summary>
        /// Paint nets in view
        /// </summary>
        private void PaintNets(DesignViewLayout layout)
        {
            int nn;
            // These static fields are shared by all NetAppearance instances and are set to the
            // current client area before each paint.
            NetAppearance.Left = 0;
            Size szLeft;
            szLeft = layout.ClientSize;
            nn = NetAppearances.Count();
            NetAppearance.Right = szLeft.Width;
            NetAppearance.Bottom = szLeft.Height;
            NetAppearance.Top = 0;
            for (int i = 0; i < nn; i++)
            {
                NetAppearances[i].PaintView(layout);
            }
        }

        #endregion

        #endregion

        #region Methods

        /// <summary>
        /// ToString method for <see cref="HierData"/>
        /// </summary>
        /// <returns>The name, or else the comments' name or description</returns>
        public override string ToString()
        {
            string s = Name;
            // The fallback order is Name, then the comments' Name, then the Description. The
            // result may still be null.
            if (s == null || s.Trim() == "")
            {
                if (DesignComments != null)
                {
                    s = DesignComments.Name;
                    if (s == null || s.Trim() == "")
                    {
                        s = DesignComments.Description;
                    }
                }
            }
            return s;
        }

        public void RaiseRefreshRequired()
        {
            OnRefreshRequired(EventArgs.Empty);
        }

        ///<summary>
        ///Requests that the item with the ID is brought to front
        ///</summary>
        public void RaiseBringToFront(int ID)
        {
            OnBringToFrontRequested(new BringToFrontRequestedArgs(ID));
        }

        public bool ContainsItemObject(ItemObject io)
        {
            return ContainsFunctionalObject(io);
        }

        public bool ContainsItemInterface(IItemObject io)
        {
            // This is a direct cast, so an IItemObject that is not a FunctionalObject throws.
            return ContainsFunctionalObject((FunctionalObject)io);
        }

        public bool ContainsFunctionalObject(FunctionalObject functionalObject)
        {
            for (int i = Appearances.Count; i-- > 0;)
            {
                DesignObject d = Appearances[i].ParentObject;
                FunctionalObject fo = functionalObject;
                // The comparison uses reference identity, so any overloaded equality is ignored.
                if (d == fo)
                    return true;
            }
            return false;
        }

        public List<IItemObject> GetItemObjects()
        {
            List<IItemObject> items = new List<IItemObject>();
            foreach (ObjectAppearance a in Appearances)
            {
                ObjectStatus status = a.ObjectStatus;
                // Only item objects whose status is Modified, Added or Deleted are returned.
                if (a.ParentObject is IItemObject)
                    if (status == ObjectStatus.Modified || status == ObjectStatus.Added || status == ObjectStatus.Deleted)
                        items.Add(a.ParentObject as IItemObject);
            }

            return items;
        }

        public int CurrentPage { get; set; }

        public void NoOpHook1()
        {
        }

        public void NoOpHook2()
        {
        }

        public void NoOpHook3()
        {
        }

        public void NoOpHook4()
        {
        }

        public void NoOpHook5()
        {
        }

        public void CollectViewsForAppearances(List<ViewDetails> currentViewData, List<ViewDetails> hierViewData)
        {
            foreach (var viewSrc in currentViewData)
            {
                var overlay = viewSrc.Overlay;
                if (overlay != null)
                {
                    foreach (var appearance in appearances)
                    {
                        if (appearance.ParentObject is IItemObject iioApp)
                        {
                            if (overlay.ContainsReference(iioApp))
                            {
                                hierViewData.Add(viewSrc);
                                // Each view is added at most once, on the first appearance its
                                // overlay references.
                                break;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Gets a collection of reference objects for this hier
        /// </summary>
        public List<IReferenceObject> ReferenceObjects
        {
            get
            {
                List<IReferenceObject> r = new List<IReferenceObject>();
                foreach (var app in Appearances)
                {
                    if (app.ParentObject is IItemObject iio)
                        r.Add(iio);
                }

                return r;
            }
        }

        #endregion

        #region IView Members

        public IProjectView Copy() { return new HierData(this); }

        public IProjectView Clone() => Copy();

        #endregion
    }
}
