using EVRALIX.Common;
using EVRALIX.Draw;
using EVRALIX.Project.Design;
using EVRALIX.Project.Events;
using EVRALIX.Project.Overlays;
using EVRALIX.Project.Viewers;
using EVRALIX.Project.Views;
using EVRALIX.Workbench;
using EVRALIX.Workbench.Session;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Windows.Forms;

namespace EVRALIX.Project.Layout
{
  /// <summary>
  /// Base class for displaying a EVRALIX Viewer.
  /// </summary>
  public abstract class ViewLayout : IDisposable
  {
    /// <summary>
    /// Occurs whenever the Zoom property changes.
    /// </summary>
    public event EventHandler ZoomLevelChanged;

    /// <summary>
    /// Raises the ZoomLevelChanged event.
    /// </summary>
    /// <param name="e"></param>
    protected void OnZoomChanged(EventArgs e)
    {
      // invoke the event
      if (this.ZoomLevelChanged != null)
        this.ZoomLevelChanged(this, e);
    }

    /// <summary>
    /// Occurs whenever the View property changes.
    /// </summary>
    public event EventHandler ViewContentChanged;

    /// <summary>
    /// Raises the ViewContentChanged event.
    /// </summary>
    /// <param name="e"></param>
    protected void OnViewChanged(EventArgs e)
    {
      // invoke the event
      if (this.ViewContentChanged != null)
        this.ViewContentChanged(this, e);
    }

    /// <summary>
    /// Occurs whenever <seealso cref="ViewLayout.Selected"/> object changes.
    /// </summary>
    public event SelectedObjectChangedHandler ObjectSelected;

    /// <summary>
    /// Raises the ObjectSelected event.
    /// </summary>
    /// <param name="e">Arguments for the ObjectSelected event.</param>
    protected void OnSelectedObjectChanged(ObjectSelectionArgs e)
    {
      if (this.ObjectSelected != null)
        this.ObjectSelected(this, e);
    }

    /// <summary>
    /// Occurs whenever <see cref="ViewLayout.Selectable"/> object changes.
    /// </summary>
    public event SelectableObjectChangedHandler SelectableItemChanged;

    /// <summary>
    /// Raises the SelectableItemChanged event.
    /// </summary>
    /// <param name="e">Arguments for the SelectableItemChanged event.</param>
    protected void OnSelectableObjectChanged(ObjectSelectionArgs e)
    {
      if (this.SelectableItemChanged != null)
        this.SelectableItemChanged(this, e);
    }

    /// <summary>
    /// Occurs whenever the View Mode <see cref="ViewLayout.ViewMode"/> changes.
    /// </summary>
    public event ViewModeChangedHandler ModeChanged;

    /// <summary>
    /// Raises the ModeChanged event.
    /// </summary>
    /// <param name="e">Arguments for the ModeChanged event.</param>
    private void OnViewModeChanged(ViewModeChangedArgs e)
    {
      if (this.ModeChanged != null)
        this.ModeChanged(this, e);
    }

    /// <summary>
    /// Gets the size of the view.
    /// </summary>
    public abstract Size ViewSize { get; }

    /// <summary>
    /// Gets the type of the view.
    /// </summary>
    public abstract ProjectViewType ViewType { get; }

    /// <summary>
    /// Gets the <see cref="ProjectData"/> that contains the view.
    /// </summary>
    public ProjectData Design { get; private set; }

    /// <summary>
    /// Gets or sets the <see cref="WorkbenchSession"/> that contains the current settings.
    /// </summary>
    public WorkbenchSession Session
    {
      get { return this._session; }
      set
      {
        if (this._session == value) return;

        // Unhook from the old session before replacing it so a released session does not keep
        // calling into this layout.
        if (this.Session != null)
          this.Session.DesignViewModeChanged -= new ViewModeChangedHandler(Session_ViewModeChanged);

        this._session = value;

        if (this.Session != null)
          this.Session.DesignViewModeChanged += new ViewModeChangedHandler(Session_ViewModeChanged);
      }
    }
    private WorkbenchSession _session;

    /// <summary>
    /// Gets or sets the <see cref="EVRALIX.Workbench.WorkbenchDiagnostic"/> object containing error reporting information.
    /// </summary>
    public WorkbenchDiagnostic Diagnostic { get; set; }

    /// <summary>
    /// Gets or sets the zoom factor of the design view (1.0 = 100%).
    /// </summary>
    public double Zoom
    {
      get { return this.zoom; }
      set
      {
        bool recenter = false;

        if (this.zoom != value)
        {
          this.zoom = value;
          recenter = true;
        }

        // Offsets are recalculated even when the value is unchanged, so setting Zoom to its
        // current value re-applies the margins after a client size change; only a real change
        // raises ZoomLevelChanged.
        this.CalculateOffsets();

        if (recenter)
          this.OnZoomChanged(EventArgs.Empty);
      }
    }

    /// <summary>
    /// Stored separately from the property so subclasses and Initialize can set it without
    /// recalculating offsets or raising ZoomLevelChanged.
    /// </summary>
    protected double zoom;

    /// <summary>
    /// Gets the viewer that owns the layout.
    /// </summary>
    public IViewCanvas ViewControl
    {
      get { return this.viewControl; }
    }
    protected IViewCanvas viewControl;

    /// <summary>
    /// Gets or sets the object that the mouse if moving over.
    /// </summary>
    public object Selectable
    {
      get
      {
        return this.selectable;
      }
      set
      {
        // Reference or boxed-value equality; assigning the same object raises no event.
        if (this.selectable == value) return;

        this.selectable = value;

        this.OnSelectableObjectChanged(new ObjectSelectionArgs(this.selectable));
      }
    }

    private object selectable;

    /// <summary>
    /// Gets or sets the selected object in the view.
    /// </summary>
    public object Selected
    {
      get
      {
        return this.selected;
      }
      set
      {
        if (this.selected == value) return;

        // Clears the hover object on the field directly, so SelectableItemChanged is not raised
        // when a selection replaces it.
        this.selectable = null;

        this.selected = value;

        this.OnSelectedObjectChanged(new ObjectSelectionArgs(this.selected));
      }
    }

    private object selected;

    /// <summary>
    /// Gets the origin of the view.
    /// </summary>
    public Point Offset { get; private set; }

    /// <summary>
    /// Gets the offset of the view within the viewer.
    /// </summary>
    public virtual Point ViewOffset
    {
      get
      {
        return Point.Empty;
      }
    }

    /// <summary>
    /// Gets the size of the view.
    /// </summary>
    public Size AdjustedViewSize
    {
      get
      {
        Size size = this.ViewSize;

        // Truncates toward zero, so fractional zoom can shrink the size by up to one pixel per
        // axis.
        return new Size((int)(size.Width * this.zoom), (int)(size.Height * this.zoom));
      }
    }

    /// <summary>
    /// Gets the location of the view.
    /// </summary>
    public Point ViewPosition
    {
      get
      {
        // Screen position of the view origin. Scroll is in unzoomed units and is scaled here; with
        // a left margin of 100, a scroll X of 50 and zoom 2, X = 100 - 100 = 0.
        return new Point((int)(this.ActualMargin.Left - this.ScrollPosition.X * this.zoom),
          (int)(this.ActualMargin.Top - this.ScrollPosition.Y * this.zoom));
      }
    }

    /// <summary>
    /// Gets or sets the position of the client area.
    /// </summary>
    public Point ScrollPosition
    {
      get { return this.viewControl != null ? this.viewControl.ScrollPosition : Point.Empty; }
      set
      {
        if (this.viewControl != null)
          this.viewControl.ScrollPosition = value;
      }
    }

    /// <summary>
    /// Gets the view being displayed.
    /// </summary>
    public EVRALIX.Project.Views.ViewDetails View
    {
      get { return this.view; }
    }
    protected EVRALIX.Project.Views.ViewDetails view;

    /// <summary>
    /// Occurs whenever the viewer changes.
    /// </summary>
    private void viewControl_Resize(object sender, EventArgs e)
    {
      // Refresh the cached size before recalculating, since CalculateOffsets reads only the cache.
      this.clientSize = this.viewControl.ClientSize;
      this.CalculateOffsets();
    }

    /// <summary>
    /// Gets or sets the <see cref="Graphics"/> object that is being used to redraw the view.
    /// </summary>
    public Graphics Graphics
    {
      get { return this.graphics; }
      set { this.graphics = value; }
    }
    private Graphics graphics;

    /// <summary>
    /// Gets or sets the position from where a selection box starts.
    /// </summary>
    public Point SelectionBoxStart { get; set; }

    /// <summary>
    /// Gets or sets the position where the selection ends.
    /// </summary>
    public Point SelectionBoxEnd { get; set; }

    /// <summary>
    /// Gets or sets the minimum size of the margin.
    /// </summary>
    public Padding MinimumMargin { get; set; }

    /// <summary>
    /// Gets the size of the actual margin.
    /// </summary>
    public Padding ActualMargin { get; set; }

    /// <summary>
    /// Gets the top-left corner of the view.
    /// </summary>
    public Point TopLeft
    {
      get { return new Point(this.ActualMargin.Left, this.ActualMargin.Top); }
    }

    public virtual Rotation Rotation
    {
      get { return default; }
      set { }
    }

    /// <summary>
    /// Gets or sets the list of <see cref="UsageStruct"/> that colour the view.
    /// </summary>
    public List<UsageStruct> Usages
    {
      get { return this.usages; }
      set { this.usages = value; }
    }
    private List<UsageStruct> usages;

    /// <summary>
    /// Gets or sets the background colour of the layout.
    /// </summary>
    public virtual Color BackgroundColor
    {
      get { return this.backgroundColor; }
      set { this.backgroundColor = value; }
    }
    private Color backgroundColor;

    /// <summary>
    /// Gets the <see cref="Scale"/> of the displayed view.
    /// </summary>
    public virtual Scale Scale
    {
      get { return Scale.Empty; }
    }

    /// <summary>
    /// Gets a cached copy of the size of the viewer.
    /// </summary>
    public Size ClientSize
    {
      get { return this.clientSize; }
    }
    private Size clientSize;

    /// <summary>
    /// Gets or sets the view mode of the layout.
    /// </summary>
    public DesignViewMode ViewMode
    {
      get { return this._viewMode; }
      set
      {
        if (this._viewMode == value) return;

        this._viewMode = value;

        if (this.NotifyViewModeChanges)
          this.OnViewModeChanged(new ViewModeChangedArgs(this._viewMode));
      }
    }
    private DesignViewMode _viewMode;

    /// <summary>
    /// Gets or sets whether changes to the view mode raise the ModeChanged event.
    /// </summary>
    public bool NotifyViewModeChanges { get; set; }

    /// <summary>
    /// Gets the position where the view is aligned.
    /// </summary>
    public bool AlignTop { get; set; }

    /// <summary>
    /// Gets the horizontal position where the view is aligned.
    /// </summary>
    public bool AlignLeft { get; set; }

    /// <summary>
    /// Creates a new <see cref="ViewLayout"/> object.
    /// </summary>
    /// <param name="design"></param>
    /// <param name="control"></param>
    /// <param name="clientSize"></param>
    /// <param name="viewMode"></param>
    public ViewLayout(ProjectData design, WorkbenchDiagnostic diagnostic, WorkbenchSession session, IViewCanvas control, DesignViewMode viewMode)
    {
      this.Design = design;

      this.Session = session;
      // Set on the field so that no ModeChanged is raised during construction.
      this._viewMode = viewMode;
      this.Diagnostic = diagnostic;

      // initialize
      this.Initialize();

      // Assigned after Initialize because Initialize resets viewControl to null; swapping these
      // lines would drop the control.
      this.viewControl = control;

      // add callbacks
      if (this.viewControl != null)
      {
        // Cache the size now, because CalculateOffsets reads only this cached value until the next
        // ViewChanged.
        this.clientSize = this.viewControl.ClientSize;
        this.viewControl.ViewChanged += new EventHandler(this.viewControl_Resize);
      }
    }

    private void Session_ViewModeChanged(object sender, ViewModeChangedArgs e)
    {
      // Reads the mode from the session rather than from the event arguments; the ViewMode setter
      // ignores equal values.
      this.ViewMode = this.Session.ViewMode;
    }

    /// <summary>
    /// Creates a new <see cref="ViewLayout"/> object.
    /// </summary>
    /// <param name="design"></param>
    /// <param name="control"></param>
    /// <param name="clientSize"></param>
    /// <param name="viewMode"></param>
    public ViewLayout(ProjectData design, WorkbenchDiagnostic diagnostic, WorkbenchSession session, Size clientSize, DesignViewMode viewMode)
    {
      this.Design = design;

      this.Session = session;
      // Goes through the setter, but NotifyViewModeChanges is still false here because Initialize
      // has not run yet, so no ModeChanged is raised during construction.
      this.ViewMode = viewMode;
      this.Diagnostic = diagnostic;

      this.clientSize = clientSize;
      
      // initialize
      this.Initialize();
    }

    private void Initialize()
    {
      this.zoom = 1;
      this.viewControl = null;

      // reset properties
      this.AlignTop = false;
      this.AlignLeft = false;
      this.MinimumMargin = new Padding(10);
      this.ActualMargin = new Padding(0);
      this.NotifyViewModeChanges = true;
      this.selectable = null;
      this.selected = null;
      this.graphics = null;
      this.view = null;
    }

    /// <summary>
    /// Immediately releases all resources used by this display.
    /// </summary>
    public void Dispose()
    {
      this.Dispose(true);
      GC.SuppressFinalize(this);
    }

    /// <summary>
    /// Immediately releases all resources used by this display.
    /// </summary>
    /// <param name="disposing"></param>
    protected virtual void Dispose(bool disposing)
    {
      // Nothing is released from a finalizer; Dispose() suppresses finalization after the managed
      // cleanup.
      if (!disposing)
        return;

      if (this.viewControl != null)
      {
        // Detaches from the canvas so it no longer calls into a disposed layout.
        this.viewControl.ViewChanged -= new EventHandler(this.viewControl_Resize);
      }

      if (this.ZoomLevelChanged != null)
      {
        // Removes every subscriber one by one so listeners are not kept alive by this layout.
        // GetInvocationList returns a copy, so removing inside the loop is allowed.
        foreach (EventHandler e in this.ZoomLevelChanged.GetInvocationList())
          this.ZoomLevelChanged -= e;
      }

      if (this.ObjectSelected != null)
      {
        foreach (SelectedObjectChangedHandler e in this.ObjectSelected.GetInvocationList())
          this.ObjectSelected -= e;
      }

      if (this.SelectableItemChanged != null)
      {
        foreach (SelectableObjectChangedHandler e in this.SelectableItemChanged.GetInvocationList())
          this.SelectableItemChanged -= e;
      }

      if (this.ModeChanged != null)
      {
        foreach (ViewModeChangedHandler e in this.ModeChanged.GetInvocationList())
          this.ModeChanged -= e;
      }

      if (this.ViewContentChanged != null)
      {
        foreach (EventHandler e in this.ViewContentChanged.GetInvocationList())
          this.ViewContentChanged -= e;
      }

      // Dropping these references releases the project, session and diagnostics. Setting Session
      // to null also unhooks the session's view-mode handler.
      if (this.Design != null)
        this.Design = null;

      if (this.Session != null)
        this.Session = null;

      if (this.Diagnostic != null)
        this.Diagnostic = null;
    }

    /// <summary>
    /// Display of the <see cref="EVRALIX.Project.Views.ViewDetails"/> onto the <paramref name="graphics"/> object.
    /// </summary>
    /// <param name="graphics"></param>
    /// <param name="centreX"></param>
    /// <param name="centreY"></param>
    public void DrawView(Graphics graphics, float centreX, float centreY)
    {
      this.Redraw(graphics, centreX, centreY, null);
    }

    /// <summary>
    /// Display of the <see cref="EVRALIX.Project.Views.ViewDetails"/> onto the <paramref name="graphics"/> object.
    /// </summary>
    /// <param name="graphics"></param>
    /// <param name="centreX"></param>
    /// <param name="centreY"></param>
    public abstract void Redraw(Graphics graphics, float centreX, float centreY, IEditingControl editor);

    /// <summary>
    /// Redraws the selection box on the screen.
    /// </summary>
    public void DrawSelectionBox(Graphics graphics)
    {
      Rectangle rect = RectangleExtensions.ToRectangle(this.SelectionBoxStart, this.SelectionBoxEnd);

      // Boxes no larger than 10 px on both sides are not drawn, so small mouse jitter during a
      // click shows no box.
      if (rect.Width > 10 || rect.Height > 10)
      {
        // The pen comes from the draw manager and is disposed here after use.
        using (Pen newPen = EVRALIX.Draw.Manager.GetPen())
        {
          newPen.DashStyle = DashStyle.Dash;
          graphics.DrawRectangle(newPen, rect);
        }
      }
    }

    /// <summary>
    /// Sets the background colour for this layout based on the user's settings.
    /// </summary>
    /// <param name="style"></param>
    public void ApplyVisualStyle(VisualStyle style)
    {
      switch (style)
      {
        case VisualStyle.Whitebold:
        case VisualStyle.Whitetube:
        case VisualStyle.Whitetubebold:
          this.BackgroundColor = EVRALIX.Common.GraphicsExtensions.LayoutWhiteBackgroundColour(style);
          break;
        case VisualStyle.Deepblackbold:
        case VisualStyle.Deepblacktube:
        case VisualStyle.Deepblacktubebold:
          this.BackgroundColor = EVRALIX.Common.GraphicsExtensions.LayoutDeepBlackBackgroundColour(style);
          break;
        // Defaultstyle and any unlisted style share the control background colour.
        case VisualStyle.Defaultstyle:
        default:
          this.BackgroundColor = EVRALIX.Draw.DefaultColors.ControlBackground;
          break;
      }
    }

    /// <summary>
    /// Calculates the size of the view based on the current size of the client area.
    /// </summary>
    public virtual void FitZoomToView()
    {
      Size viewSize = this.ViewSize;
      double newZoomY, newZoomX;

      Size size;

      if (this.viewControl is Control control)
      {
        // With a parent, use the parent's width and the height below this control's top edge, so
        // anything above the control in the parent is excluded.
        if (control.Parent != null)
          size = new Size(control.Parent.ClientSize.Width, control.Parent.ClientSize.Height - control.Top);
        else
          size = control.ClientSize;
      }
      else
        size = this.clientSize;

      // Stored before Zoom is set, because the Zoom setter centres the view against this cached
      // size.
      this.clientSize = size;

      if (this.ViewSize.Height > 0)
        newZoomY = (size.Height - this.MinimumMargin.Vertical) / (double)viewSize.Height;
      else
        newZoomY = 1;

      if (this.ViewSize.Width > 0)
        newZoomX = (size.Width - this.MinimumMargin.Horizontal) / (double)viewSize.Width;
      else
        newZoomX = 1;

      // The smaller factor wins so the whole view fits on both axes.
      this.Zoom = newZoomX < newZoomY ? newZoomX : newZoomY;
    }

    /// <summary>
    /// Calculates the size of the view such that the width of the view fills the window.
    /// </summary>
    public void FitZoomToClientSize()
    {
      double newZoom = 1;
      int scrollBarWidth = 0;
      Size clientSize;

      IViewCanvas viewer = this.viewControl;

      // Without a canvas there is no scroll bar width to read, so zoom and cached size are left as
      // they are.
      if (viewer == null)
        return;

      Size viewSize = this.ViewSize;

      if (this.viewControl != null)
      {
        scrollBarWidth = this.viewControl.ViewControl.ScrollBarWidth;

        if (this.viewControl is Control)
        {
          Control parent = this.viewControl as Control;

          if (parent.Parent != null)
            clientSize = new Size(parent.Parent.ClientSize.Width, parent.Parent.ClientSize.Height - parent.Top);
          else
            clientSize = parent.ClientSize;
        }
        else
          clientSize = this.clientSize;
      }
      else
        clientSize = this.ClientSize;

      // A view with zero width keeps zoom at 1.
      if (viewSize.Width > 0)
      {
        newZoom = (clientSize.Width - this.MinimumMargin.Horizontal) / (double)this.ViewSize.Width;

        Size fitSize = new Size((int)(viewSize.Width * newZoom), (int)(viewSize.Height * newZoom));
        // If the width-fitted view is too tall, a vertical scroll bar will appear. The zoom is
        // recomputed on the narrower width. For example, a width of 820 and a view of 400 by 1000
        // gives zoom 2 and a height of 2000 > 620; with a 17 px bar, (803 - 20) / 400 = 1.9575.
        if (fitSize.Height + this.MinimumMargin.Vertical > clientSize.Height)
        {
          // leave room for the vertical scroll bar
          clientSize = new Size(clientSize.Width - scrollBarWidth, clientSize.Height);
          newZoom = (clientSize.Width - this.MinimumMargin.Horizontal) / (double)this.ViewSize.Width;
        }
      }

      // As in FitZoomToView, cache first so the Zoom setter centres against the reduced width.
      this.clientSize = clientSize;
      this.Zoom = newZoom;
    }

    /// <summary>
    /// Calculates how the view is offset on the screen.
    /// </summary>
    private void CalculateOffsets()
    {
      double bottom, left, top, right;

      Size viewSize = this.AdjustedViewSize;

      double width = viewSize.Width;

      // Centre horizontally only when the zoomed width plus the minimum margins fits. For example,
      // client 800 wide, view 500 wide at zoom 1.2 gives 600; 600 + 20 < 800, so left = right =
      // (800 - 600) / 2 = 100. Otherwise the minimum margins are used and the view scrolls.
      if (!this.AlignLeft && width + this.MinimumMargin.Horizontal < this.clientSize.Width)
      {
        // justify
        right = left = (this.clientSize.Width - width) / 2;
      }
      else
      {
        left = this.MinimumMargin.Left;
        right = this.MinimumMargin.Right;
      }

      double height = viewSize.Height;

      // The same rule vertically. AlignTop forces the minimum top margin even when the view would
      // fit, keeping the view at the top instead of the middle.
      if (!this.AlignTop && height + this.MinimumMargin.Vertical < this.clientSize.Height)
      {
        // justify
        bottom = top = (this.clientSize.Height - height) / 2;
      }
      else
      {
        top = this.MinimumMargin.Top;
        bottom = this.MinimumMargin.Bottom;
      }

      // Halves are truncated to whole pixels, so an odd leftover pixel is dropped rather than
      // split.
      this.ActualMargin = new Padding((int)left, (int)top, (int)right, (int)bottom);

      // calculate offset
      Point v = this.ViewOffset;
      // Offset is the negated ViewOffset. With the base ViewOffset of Point.Empty it is always (0,
      // 0).
      int x = -v.X;
      int y = -v.Y;

      this.Offset = new Point(x, y);
    }

    /// <summary>
    /// Returns a location within the view.
    /// </summary>
    /// <param name="viewControl">The location within the viewer.</param>
    /// <returns>A location within the view.</returns>
    public Point ToLocalPoint(Point viewControl)
    {
      Point position = this.ViewPosition;

      // Inverse of ViewPosition. The result is still in zoomed pixels because it is not divided by
      // Zoom.
      return new Point(viewControl.X - position.X, viewControl.Y - position.Y);
    }

    /// <summary>
    /// Updates the association views in the Overlay for this layout.
    /// </summary>
    public void RegisterAssociations()
    {
      // Associations are only updated for image layouts, because UpdateRegion takes an
      // ImageViewLayout.
      if (!(this is ImageViewLayout))
        return;

      // Nothing to update when no view or overlay is loaded.
      if (this.View == null || this.View.Overlay == null)
        return;

      foreach (var assoc in this.View.Overlay.Associations)
        foreach (var associationView in assoc.Views)
          associationView.UpdateRegion(this as ImageViewLayout);
    }
  }
}
