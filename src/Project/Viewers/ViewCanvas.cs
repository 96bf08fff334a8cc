/*
 * A Windows Forms control that draws the current view layout into an off-screen bitmap and copies
 * that bitmap to the screen on each paint. Mouse input is routed by priority: the group scaling
 * rectangle first, then a vector element being edited, then a vector being built, then dragging,
 * then rubber-band selection, and finally hover and click hit testing on image or design layouts.
 * Input handlers first set refreshesSuspended through SuspendRefresh and then end with
 * RequestRefresh, which clears the flag and chooses how much to repaint. Tooltips, zoom modes,
 * page navigation, rotation and touch gestures also act on the one ViewLayout the control holds.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Security.Permissions;
using System.Windows.Forms;
using EVRALIX.APIs;
using EVRALIX.Controls;
using EVRALIX.Draw;
using EVRALIX.Project.Design;
using EVRALIX.Project.Design.nets;
using EVRALIX.Project.Layout;
using EVRALIX.Project.Overlays;
using EVRALIX.Project.Overlays.VectorElements;
using EVRALIX.Project.Types;
using EVRALIX.Project.Views;
using EVRALIX.Utility;
using Telerik.WinControls.UI;

namespace EVRALIX.Project.Viewers
{
	/// <summary>
	/// Holds at most one ViewLayout at a time, and all drawing, hit testing, scrolling and zooming
	/// go through it. Most public operations end with ApplyZoom followed by RefreshLayout, so the
	/// bitmap matches the new page, rotation or zoom before the control is invalidated.
	/// </summary>
	internal class ViewCanvas : System.Windows.Forms.UserControl, IViewCanvas
	{
		/// <summary>
		/// The accessors forward to the private ZoomModeChanged delegate field, which lets Dispose
		/// read the invocation list and detach each handler one at a time.
		/// </summary>
		public event System.EventHandler ZoomModeChangedEvent
		{
			add
			{
				ZoomModeChanged += value;
			}
			remove
			{
				ZoomModeChanged -= value;
			}
		}

		/// <summary>
		/// Called by the ZoomMode setter on every assignment, even when the new mode equals the old
		/// one, so subscribers can be notified of unchanged modes.
		/// </summary>
		protected void OnZoomModeChanged( System.EventArgs e )
		{
			if(
				ZoomModeChanged != null
			)	{
				ZoomModeChanged(
							this,
							e
								);
			}
		}

		public event AssemblyOpenSelectionHandler AssemblyOpenSelectionEvent
		{
			add
			{
				AssemblyOpenSelection += value;
			}
			remove
			{
				AssemblyOpenSelection -= value;
			}
		}
		
		/// <summary>
		/// Raised only from OnMouseDoubleClick, when a double-click lands on an assembly's symbol
		/// in a design layout and the view control is not an IEditingControl.
		/// </summary>
		protected virtual void OnAssemblyOpenSelection( AssemblyOpenSelectionArgs e )
		{
			if( AssemblyOpenSelection != null )
			{
				AssemblyOpenSelection(
					this,
					e);
			}
		}

		#region fields
		private System.EventHandler
		ZoomModeChanged;
		private AssemblyOpenSelectionHandler
		AssemblyOpenSelection;
		private List<int>
		rotation;
		private bool
		initializationComplete;
		private IViewControl
		viewControl;
		private bool
		_displayToolTips;
		private ViewLayout
		viewLayout;
		private ZoomMode
		zoomMode;
		/// <summary>
		/// Counts timer ticks since the mouse left the control during which the cursor was over
		/// neither the canvas nor the tooltip window. Once it exceeds 3, the tooltip is hidden.
		/// </summary>
		private int
		timerCount;
		private System.Windows.Forms.Timer
		timer;
		/// <summary>
		/// While true, OnPaint and RefreshLayout return at once. SuspendRefresh sets it and
		/// RequestRefresh clears it, so each input handler batches its changes into one repaint.
		/// </summary>
		private bool
		refreshesSuspended;
		/// <summary>
		/// Off-screen bitmap that RefreshLayout draws the layout into and OnPaint copies to the
		/// screen. It is reallocated whenever its size differs from ClientSize.
		/// </summary>
		private System.Drawing.Image
		baseImage;
		/// <summary>
		/// When false, OnResize only calls MarkBufferValid and does not re-apply the zoom. SetZoom
		/// clears it briefly so that a resize caused by a zoom change keeps the custom zoom.
		/// </summary>
		private bool
		resizeAdjustment;
		private bool
		bufferInvalid;
		/// <summary>
		/// Set in OnMouseDown and cleared in OnMouseUp. OnMouseMove uses it to choose between
		/// moving an edit handle and only updating the cursor.
		/// </summary>
		private bool
		mouseIsDown;
		/// <summary>
		/// True from a left press on empty space until the left button is released. While it is
		/// set, OnPaint also draws the layout's selection box.
		/// </summary>
		private bool
		selectionBoxStarted;
		/// <summary>
		/// True from a left press on a draggable association or message until mouse up. OnMouseMove
		/// then moves the item instead of hit testing.
		/// </summary>
		private bool
		dragStarted;
		private bool
		isDragable;
		/// <summary>
		/// Window handle found under the tooltip's top-left corner when it was last shown.
		/// CanPaintToolTip uses it to treat a cursor resting over the tooltip as still over the
		/// canvas.
		/// </summary>
		private System.IntPtr
		toolTipHandle;
		private AbstractVectorElement
		editableElement;
		/// <summary>
		/// Message instance that the last hover hit test selected. It is the drag target, it
		/// receives new leader lines while a leader point is awaited, and its Location is updated
		/// on mouse up.
		/// </summary>
		private OverlayMessageReferenceInstance
		messageInstance;
		/// <summary>
		/// Image-space point where dragging began, clamped by GetImagePoint. It stays fixed for
		/// message drags and is reset on each move for association drags.
		/// </summary>
		private System.Drawing.Point
		dragPointStart;
		private bool
		tempTipVisible;
		private bool
		toolTipVisible;
		/// <summary>
		/// Local copies of the selection box corners. The zoom menu handler falls back to them when
		/// the layout's own corners have already been cleared by the menu closing.
		/// </summary>
		private Point
		SelectionBoxStart;
		private Point
		SelectionBoxEnd;
		private System.Windows.Forms.ToolTip
		toolTip;
		private EVRALIX.Controls.BalloonToolTip
		tempTip;
		private int
		count;
		private string
		lasttip;
		private string
		lasttitle;
		/// <summary>
		/// Client coordinates of the last tooltip shown by DrawText. CanPaintToolTip probes the
		/// point one pixel above and to the left of it.
		/// </summary>
		private int
		lastx;
		private int
		lasty;
		private bool
		lastIsTemp;
		/// <summary>
		/// WndProc compares incoming message numbers against these two values. A message equal to
		/// PrimaryButtonCode triggers gesture configuration, and one equal to SecondaryButtonCode
		/// is passed to DecodeGesture.
		/// </summary>
		public const int
		PrimaryButtonCode = 282;
		public const int
		SecondaryButtonCode = 281;
		private int
		_gestureConfigSize;
		private int
		_gestureInfoSize;
		private GestureEventHandler
		GestureHappened;
		private System.ComponentModel.IContainer
		components;
		private Telerik.WinControls.UI.RadContextMenu
		ContextMenu_Zoom;
		private Telerik.WinControls.UI.RadMenuItem
		zoomToolStripMenuItem;
		
		#endregion fields

		/// <summary>
		/// Returns the handle of the window under a screen point. CanPaintToolTip and DrawText use
		/// it to tell the canvas apart from the tooltip window.
		/// </summary>
		[DllImport( "user32.dll", EntryPoint = "WindowFromPoint" )]
		static extern IntPtr WindowFromPoint( int xPoint, int yPoint );
		[System.ComponentModel.Browsable( false )]
		public IViewControl ViewControl
		{
			get
			{
				return viewControl;
			}
			set
			{
				viewControl = value;
			}
		}
		public string ThemeName
		{
			get
			{
				return ContextMenu_Zoom.ThemeName;
			}
			set
			{
				ContextMenu_Zoom.ThemeName = value;
			}
		}

		public bool IsEditingEnabled()
		{
			return false;
		}

		/// <summary>
		/// Delegates to the view control. With no view control it reads as Point.Empty and ignores
		/// writes.
		/// </summary>
		public System.Drawing.Point ScrollPosition
		{
			get
			{
				if( ViewControl != null )
				{
					return ViewControl.ScrollPosition;
				}
				return System.Drawing.Point.Empty;
			}
			set
			{
				if( ViewControl != null )
				{
					ViewControl.ScrollPosition = value;
				}
			}
		}
		public bool DisplayToolTips
		{
			get
			{
				return _displayToolTips;
			}
			set
			{
				_displayToolTips = value;
			}
		}
		[System.ComponentModel.Browsable( false )]
		public ViewLayout ViewLayout
		{
			get
			{
				return viewLayout;
			}
			// Swapping layouts unhooks the content-changed and page-changed handlers from the old
			// layout before hooking them to the new one. Without this, the old layout would keep
			// the canvas alive and still trigger its redraws.
			set
			{
				if( viewLayout == value )
				{
					return;
				}

				// Remove old handler
				if( viewLayout != null )
				{
					IMultipage oldMultipage = viewLayout as IMultipage;
					// Removing a freshly created delegate works because delegate equality compares
					// the target and the method, not the instance.
					viewLayout.ViewContentChanged -= new System.EventHandler( viewLayout_ViewChanged );
					if( oldMultipage != null )
					{
						oldMultipage.CurrentPageChanged2 -= new System.EventHandler( ViewCanvas_CurrentPageChanged );
					}
				}
				// Sets bufferInvalid to true, marking the bitmap as needing a redraw for the new
				// layout.
				MarkBufferValid();

				viewLayout = value;

				// Add new handler
				if( viewLayout != null )
				{
					if( viewLayout as IMultipage != null )
					{
						(viewLayout as IMultipage).CurrentPageChanged2 +=
							new System.EventHandler( ViewCanvas_CurrentPageChanged );
					}
					viewLayout.ViewContentChanged += new System.EventHandler( viewLayout_ViewChanged );
					// A new layout always starts in FitWidth. The setter already runs ApplyZoom
					// and raises ZoomModeChanged, and the explicit ApplyZoom that follows repeats
					// the fit.
					this.ZoomMode = ZoomMode.FitWidth;
					ApplyZoom();
				}
				RefreshLayout();
			}
		}

		public bool IsAutoScrollEnabled()
		{
			return false;
		}

		//	Handles ViewChanged events, applying zoom settings to viewLayout, refreshing the viewCanvas
		private void viewLayout_ViewChanged(object sender, System.EventArgs e)
		{
			ApplyZoom();
			RefreshLayout();
		}

		//	Clears the selection when the current page changes
		private void ViewCanvas_CurrentPageChanged(object sender, System.EventArgs e)
		{
			// Clears both the hover target and the clicked selection, since they belong to the
			// page being left.
			ViewLayout.Selectable = null;
			ViewLayout.Selected = null;
			RefreshLayout();
		}


		public ZoomMode ZoomMode 
		{
			get
			{
				return zoomMode;
			}
			set
			{
				// Assigning any mode runs ApplyZoom at once. With no layout, ApplyZoom returns
				// early, so the mode is stored and applied when a layout is assigned.
				zoomMode = value;
				ApplyZoom();
				OnZoomModeChanged(System.EventArgs.Empty);
			}
		}

		/// <summary>
		/// Maps the stored mode onto the layout. FitWidth and FitHeight call the layout's fit
		/// methods, and Percent sets a zoom of 4. Custom and any other mode leave the current zoom
		/// unchanged. Exceptions from the layout are swallowed, so a failed fit leaves the previous
		/// zoom in place.
		/// </summary>
		private void ApplyZoom()
		{
			if ( viewLayout == null )
				return;

			try
			{
				switch( zoomMode )
				{
					case ZoomMode.FitWidth:
						viewLayout.FitZoomToView();
						break;
					case ZoomMode.FitHeight:
						viewLayout.FitZoomToClientSize();
						break;
					case ZoomMode.Percent:
						viewLayout.Zoom = 4f;
						break;
				}
			}
			catch
			{}
		}

		public bool IsInteractive()
		{
			return false;
		}

		#region constructors

		/// <summary>
		/// Order matters here. The tooltip and InitializeComponent come first because the ThemeName
		/// and menu handlers rely on them, and SetupStructSizes fills the struct sizes used by
		/// gesture handling. Setting ZoomMode runs before any layout exists, so it only stores
		/// FitWidth. RedrawView at the end finds no layout and just invalidates.
		/// </summary>
		public ViewCanvas()
		{
			this.resizeAdjustment = true;
			this.bufferInvalid = true;
			this.isDragable = true;
			this.SelectionBoxStart = Point.Empty;
			this.SelectionBoxEnd = Point.Empty;
			this.toolTip = new System.Windows.Forms.ToolTip();
			// This call is required by the Windows.Forms Form Designer.
			InitializeComponent();
			SetupStructSizes();
			this.DisplayToolTips = true;
			this.tempTip = new EVRALIX.Controls.BalloonToolTip( this );
			this.BackColor = EVRALIX.Draw.DefaultColors.ControlBackground;
			// Double buffering with user paint and AllPaintingInWmPaint, combined with the empty
			// OnPaintBackground, makes each frame a single copy of baseImage with no separate
			// background erase.
			this.SetStyle( ControlStyles.DoubleBuffer | ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint, true );
			this.initializationComplete = true;
			this.ZoomMode = ZoomMode.FitWidth;
			this.timer = new System.Windows.Forms.Timer();
			this.timer.Tick += new System.EventHandler( timer_Tick );
			RedrawView();
		}

		#endregion constructors

		/// <summary>
		/// Started by OnMouseLeave. Each tick on which the cursor is over neither the canvas nor
		/// its tooltip increments timerCount, and the fifth such tick, when the count is above 3,
		/// hides the tooltip and stops the timer.
		/// </summary>
		private void timer_Tick( object sender, System.EventArgs e )
		{
			if( timerCount > 3 )
			{
				toolTip.Hide( this );
				timer.Stop();
			}
			Point position = Cursor.Position;
			if( !CanPaintToolTip( position.X, position.Y ) )
			{
				timerCount += 1;
			}
		}

		#region Create/Dispose

		public void SuspendRefresh()
		{
			refreshesSuspended = true;
		}

		/// <summary>
		/// Always clears refreshesSuspended first, so even RefreshType.None ends the suspension
		/// begun by SuspendRefresh without repainting. UIOnly repaints from the existing bitmap,
		/// while Full and BackgroundOnly both end up redrawing the bitmap through RefreshLayout.
		/// </summary>
		public void RequestRefresh( RefreshType refreshType = RefreshType.None )
		{
			refreshesSuspended = false;
			switch ( refreshType )
			{
				case RefreshType.UIOnly:
					InvalidateCanvas();
					break;
				case RefreshType.Full:
					RefreshLayout();
					break;
				case RefreshType.BackgroundOnly:
					RedrawView();
					break;
				case RefreshType.None:
					break;
				default:
					Invalidate();
					break;
			}
		}

		#endregion Create/Dispose

		#region base overriding

		/// <summary>
		/// Left empty on purpose. OnPaint covers the whole surface, either by drawing baseImage or
		/// by clearing to BackColor.
		/// </summary>
		protected override void OnPaintBackground(System.Windows.Forms.PaintEventArgs e)
		{
		}

		protected override void OnPaint(	System.Windows.Forms.PaintEventArgs e )
		{
			if( refreshesSuspended )
			{
				return;
			}

			// If baseImage is null, DrawImage throws and the catch clears to BackColor. The result
			// is a blank canvas rather than an error.
			if ( !DesignMode && viewLayout != null )
			{
				try
				{
					e.Graphics.DrawImage( baseImage, new Point( 0, 0 ) );
					if ( selectionBoxStarted )
					{
						viewLayout.DrawSelectionBox( e.Graphics );
					}
				}
				catch
				{
					e.Graphics.Clear( BackColor );
				}
			}
			else
			{
				e.Graphics.Clear( BackColor );
			}

			// When the layout has a hover target that is an ObjectAppearance, the appearance gets
			// to apply its view, and the method returns before ResetView. Otherwise every paint
			// hides both tooltips.
			if (viewLayout != null)
			{
				if (viewLayout.Selectable != null)
				{
					var appearance = viewLayout.Selectable as ObjectAppearance;
					if ( appearance != null )
					{
						appearance.ApplyView( (DesignViewLayout)viewLayout, false );
					}
					return;
				}
				ResetView();
			}
		}

		private void DisposeGraphics()
		{
			if (baseImage != null) {
				baseImage.Dispose();
				baseImage = null;
			}
		}

		public void RedrawView()
		{
			RefreshLayout();
		}

		/// <summary>
		/// Brings baseImage up to date and then invalidates. When called from another thread, it
		/// queues itself on the UI thread through BeginInvoke and returns, so the redraw happens
		/// later. With no layout or view it only invalidates. Any exception also ends in a plain
		/// Invalidate, so the last good bitmap is shown again.
		/// </summary>
		public void RefreshLayout() 
		{
			float scaleX = 0;
			float scaleY = 0;
			try
			{
				if( InvokeRequired )
				{
					BeginInvoke( new Single( RefreshLayout ) );
					return;
				}

				if( refreshesSuspended )
				{
					return;
				}

				if( viewLayout == null || viewLayout.View == null )
				{
					Invalidate();
					return;
				}
				
				bool canDraw = true;
				
				try
				{
					// The bitmap is recreated whenever its size no longer matches ClientSize. For
					// example, growing from 300×200 to 400×200 disposes the old bitmap and
					// allocates a new one at Width×Height.
					if ( baseImage == null || baseImage.Size != this.ClientSize )
					{
						canDraw = false;
						if (baseImage != null)
						{
							baseImage.Dispose();
						}
						// A zero width or height, for example while minimized, leaves canDraw
						// false, so nothing is drawn this pass.
						if (
							Width > 0 && 
							Height > 0
							)
						{
							baseImage = new Bitmap( 
								Width, 
								Height );
							canDraw = true;
						}
					}
				}
				catch
				{
					canDraw = false;
					try
					{
						if (baseImage != null)
						{
							baseImage.Dispose();
						}
					}
					catch
					{
					}
					if (Width > 0 && Height > 0)
					{
						baseImage = new Bitmap(Width, Height);
						canDraw = true;
					}
				}
				if( canDraw )
				{
					// Only design, image and PDF views are rendered. HTML and unspecified views
					// leave the bitmap as it is, but the control is still invalidated.
					switch( viewLayout.View.View.ViewType )
					{
						case EVRALIX.Project.Views.ProjectViewType.Design:
						case EVRALIX.Project.Views.ProjectViewType.Image:
						case EVRALIX.Project.Views.ProjectViewType.PDF:
							// This is a static value shared by every SymbolShape, so it is set to
							// this control's background just before the layout draws its symbols.
							EVRALIX.Project.Design.symbols.SymbolShape.DefaultFillColor = BackColor;
							this.SetupDevices( DpiType.Device, ref scaleX, ref scaleY );
							Graphics graphics = Graphics.FromImage( this.baseImage );
							try
							{
								this.viewLayout.Redraw( graphics, scaleX, scaleY, this.viewControl as IEditingControl );
								// The group scaling rectangle is painted into the same bitmap
								// after the layout, so it appears on top.
								if( ScalingRectangle != null )
								{
									ScalingRectangle.Paint( graphics, viewLayout.Scale, viewLayout.ViewPosition, false );
								}
							}
							finally
							{
								// Disposing in finally releases the GDI+ graphics even when Redraw
								// throws. The outer catch then turns the failure into a plain
								// Invalidate.
								if( graphics != null )
								{
									graphics.Dispose();
								}
							}
							break;
						case EVRALIX.Project.Views.ProjectViewType.Unspecified:
						case EVRALIX.Project.Views.ProjectViewType.html:
						default:
							break;
					}
				}
				InvalidateCanvas();
			}
			catch
			{
				Invalidate();
			}
		}

		public void InvalidateCanvas()
		{
			Invalidate();
		}
		#region Event Handling

		/// <summary>
		/// Despite their names, these two methods set resizeAdjustment to false and true
		/// respectively. SetZoom calls them around its zoom change.
		/// </summary>
		public void EnableResizeAdjustment()
		{
			resizeAdjustment = false;
		}
		public void DisableResizeAdjustment()
		{
			resizeAdjustment = true;
		}

		/// <summary>
		/// Sets bufferInvalid to true. SetZoom reads this flag to choose between RedrawView and
		/// RefreshLayout.
		/// </summary>
		public void MarkBufferValid()
		{
			bufferInvalid = true;
		}

		protected override void OnResize(System.EventArgs e)
		{
			base.OnResize(e);
			// With resize adjustment off, only the buffer flag is set and the current zoom is
			// kept. Otherwise the zoom mode is re-applied, so FitWidth follows the new width, and
			// the bitmap is redrawn.
			if( !resizeAdjustment )
			{
				MarkBufferValid();
				return;
			}
			ApplyZoom();
			RedrawView();
		}

		#endregion Event Handling

		#endregion base overriding

		#region DESIGN MULTIPAGE

		//	Handles the multipage navigation menu selections 
		public void NavigateNextPage()
		{
			// Does nothing for layouts that have a single page. After switching pages, the zoom is
			// re-fit, because the new page may differ in size.
			var layout = ViewLayout as IMultipage;
			if( layout == null )
			{
				return;
			}
			layout.NextPage();
			ApplyZoom();
			RefreshLayout();
		}

		//	Handles the multipage navigation menu selections 
		public void NavigatePreviousPage()
		{
			var layout = ViewLayout as IMultipage;
			if( layout == null )
			{
				return;
			}
			layout.PreviousPage();
			ApplyZoom();
			RefreshLayout();
		}
		#endregion DESIGN MULTIPAGE

		#region Visual rotating support
		// rotate the canvas
		public void RotateClockwise()
		{
			// Does nothing for layouts that cannot rotate. After a rotation the zoom is
			// re-applied, because the fit depends on the rotated width and height.
			var layout = viewLayout as IRotatable;
			if( layout == null )
			{
				return;
			}
			layout.RotateClockwise();
			ApplyZoom();
			RefreshLayout();
		}

		public void RotateCounterClockwise()
		{
			var layout = viewLayout as IRotatable;
			if( layout == null )
			{
				return;
			}
			layout.RotateCounterclockwise();
			ApplyZoom();
			RefreshLayout();
		}

		#endregion

		#region Grip Drag Code

		public bool IsDragAble
		{
			set
			{
				isDragable = value;
			}
			get
			{
				return isDragable;
			}
		}
		
		/// <summary>
		/// Returns true when the screen point is over this control. If the point is over the
		/// recorded tooltip window, it returns true only when the point just above and to the left
		/// of the last tooltip position is also over this control. Any other window gives false.
		/// </summary>
		private bool CanPaintToolTip( int x, int y )
		{
			IntPtr pointHandle = WindowFromPoint( x, y );
			IntPtr handle = Handle;
			Point lastPoint = PointToScreen( new Point( lastx - 1, lasty - 1 ) );
			IntPtr lastHandle = WindowFromPoint( lastPoint.X, lastPoint.Y );

			if( handle.Equals( pointHandle ) )
			{
				return true;
			}
			if( toolTipHandle.Equals( pointHandle ) )
			{
				return handle.Equals( lastHandle );
			}
			return false;
		}
		/// <summary>
		/// Handlers are tried in priority order, and only the first matching branch runs. Changes
		/// made during the move are batched under SuspendRefresh. At the end, a Full redraw is
		/// requested if anything changed, a UIOnly repaint if only the selection box moved, and
		/// otherwise None, which simply lifts the suspension.
		/// </summary>
		protected override void OnMouseMove(System.Windows.Forms.MouseEventArgs e)
		{
			base.OnMouseMove( e );
			// Moving over the canvas cancels the leave timer, so hiding the tooltip is left to the
			// check below.
			if( timer.Enabled )
			{
				timer.Stop();
			}
			Point screenPoint = PointToScreen( e.Location );
			if( !CanPaintToolTip( screenPoint.X, screenPoint.Y ) )
			{
				toolTip.Hide(this);
			}
			if( viewLayout == null )
			{
				return;
			}
			bool tryToInvalidate = false;
			var control = viewControl as IEditingControl;
			SuspendRefresh();
			bool selectionBoxMoved = false;

			if( ScalingRectangle != null )
			{
				// While the button is held, the scaling rectangle is resized or moved to the
				// layout-local point. Otherwise it only updates which handle is under the cursor
				// and sets the cursor to match.
				if( mouseIsDown )
				{
					Point p = viewLayout.ToLocalPoint( e.Location );
					ScalingRectangle.HandleInput( p, true, viewLayout.Scale );
				}
				else
				{
					ScalingRectangle.SetEditTypeByPoint( viewLayout.ToLocalPoint( e.Location ), viewLayout.Scale );
					ScalingRectangle.SetCursorForControl( this );
				}
				tryToInvalidate = true;
			}
			else if( control != null && control.SelectedElement != null &&
				control.SelectedElement.IsEditing )
			{
				AbstractVectorElement vectorElement = control.SelectedElement;

				// The handle under the cursor is picked only while the button is up, so an active
				// drag keeps the same handle even if the pointer leaves it.
				if( !mouseIsDown )
				{
					vectorElement.SetEditTypeByPoint(
						viewLayout.ToLocalPoint( e.Location ),
						viewLayout.Scale );
				}

				// Outside and Locked mean no handle is under the cursor. In that case only the
				// cursor is updated and nothing is marked for redraw.
				if( vectorElement.EditType != EditType.Outside &&
					vectorElement.EditType != EditType.Locked )
				{
					if( mouseIsDown )
					{
						Point p = viewLayout.ToLocalPoint( e.Location );
						vectorElement.HandleInput( p, false, viewLayout.Scale );
					}
					else
					{
						vectorElement.SetCursorForControl( this );
					}
					tryToInvalidate = true;
				}
				else
				{
					vectorElement.SetCursorForControl( this );
				}
			}
			else if( control != null && control.EditingVector != null )
			{
				// While a vector is being built, its current element follows the pointer on every
				// move, whether or not a button is held.
				AbstractVectorElement vectorElement = control.EditingVector.EditingElement;
				if( vectorElement != null )
				{
					vectorElement.HandleInput(
						viewLayout.ToLocalPoint( e.Location ),
						true,
						viewLayout.Scale );
				}
				tryToInvalidate = true;
			}
			else if( dragStarted )
			{
				tryToInvalidate = true;
				// dx and dy are measured from the press point. For example, a press at (100,100)
				// and a move to (130,90) give (30,-10).
				var imagePoint = GetImagePoint( e.Location );
				float dx = imagePoint.X - dragPointStart.X;
				float dy = imagePoint.Y - dragPointStart.Y;
				// A message instance accumulates the total offset from the press point in Drag,
				// and OnMouseUp turns that into a new Location.
				if( messageInstance != null &&
					( messageInstance.Drag.X != dx || 
					messageInstance.Drag.Y != dy ) )
				{
					messageInstance.Drag = new PointF( dx, dy );
				}
				else
				{
					var association = viewLayout.Selected as Association;
					if( association != null )
					{
						association.OffsetViews(
							dx, dy, viewLayout as EVRALIX.Project.Layout.ImageViewLayout );
						// For associations, dragPointStart is reset after each move, so
						// OffsetViews receives only the change since the previous move rather than
						// the total.
						dragPointStart = imagePoint;
					}
				}
			}
			else if( selectionBoxStarted )
			{
				this.viewLayout.SelectionBoxEnd = GetImagePoint( e.Location );
				selectionBoxMoved = true;
			}
			else if( viewLayout as ImageViewLayout != null )
			{
				bool foundDragAble;
				tryToInvalidate |= FindImageViewSelectable(
					e.Location,
					(ImageViewLayout)viewLayout,
					out foundDragAble );
				// The cursor reflects the hover result. It is an arrow over a draggable item, a
				// hand when an editable element is known, and the move cursor otherwise.
				// OnMouseDown reads the arrow cursor as permission to start dragging.
				if( foundDragAble )
				{
					this.Cursor = Cursors.Arrow;
				}
				else if( this.EditableElement != null )
				{
					this.Cursor = Cursors.Hand;
				}
				else
				{
					this.Cursor = Cursors.SizeAll;
				}
			}
			else if( viewLayout as DesignViewLayout != null )
			{
				tryToInvalidate |= FindDesignViewSelectable(
					e.Location,
					(DesignViewLayout)viewLayout);
			}

			RefreshType invalid = RefreshType.None;
			if( tryToInvalidate )
			{
				invalid = RefreshType.Full;
			}else if( selectionBoxMoved ) {
				invalid = RefreshType.UIOnly;
			}
			RequestRefresh( invalid );
		}

		/// <summary>
		/// Hover hit testing for image and PDF layouts. Returns true when the hover target changed,
		/// and reports whether the point is over something draggable. Popup message instances are
		/// tested first, and associations are tested only if no message was hit, so messages take
		/// precedence. Any item that stops being hit but is still the hover target is cleared and
		/// its balloon tip hidden. While a leader point is awaited, hover is skipped altogether.
		/// </summary>
		private bool FindImageViewSelectable(
			Point mouseLocation,
			ImageViewLayout imageViewLayout,
			out bool foundDragable)
		{
			var control = viewControl as IEditingControl;
			foundDragable = false;
			if( control != null && control.AcceptingLeaderPoint )
			{
				return false;
			}
			bool invalid = false;

			if( imageViewLayout == null )
			{
				return false;
			}

			Overlay focusOverlay = imageViewLayout.View.Overlay;
			if( focusOverlay == null )
			{
				return false;
			}

			// On a PDF layout, an overlay that belongs to another page is ignored, so overlays
			// from other pages cannot be hovered.
			if( ViewLayout as PDFViewLayout != null && 
				focusOverlay.Page != 
				((PDFViewLayout)viewLayout).CurrentPage )
			{
				return false;
			}

			AssociationCollection AssociationList = focusOverlay.Associations;
			if( AssociationList == null )
			{
				return false;
			}
			Point imagePoint = viewLayout.ToLocalPoint( mouseLocation );
			bool found = false;
			List<UsageStruct> usages = viewLayout.Usages;
			bool tipHidden = false;
			try
			{
				foreach( OverlayMessageReference messageReference in 
					focusOverlay.PopupMessages.Values )
				{
					if( messageReference.Message != null )
					{
						if( messageReference.Message.IsVisible )
						{
							foreach( OverlayMessageReferenceInstance messageInstance 
								in messageReference.Instances )
							{
								if( !found )
								{
									if(
										messageInstance.HitTest(
											messageReference, imagePoint, imageViewLayout )
									)
									{
										// A newly hovered message becomes both the layout's hover
										// target and this control's messageInstance, which makes
										// it the target of the next drag.
										if( imageViewLayout.Selectable != messageInstance )
										{
											foundDragable = true;
											this.messageInstance = messageInstance;
											invalid = true;
											imageViewLayout.Selectable = messageInstance;
											tempTip.Hide();
											tipHidden = true;
											continue;
										}
										foundDragable = true;
										continue;
									}
								}
								// Only reached for instances that were not hit. If the instance
								// was the hover target, the hover is released and the balloon is
								// hidden unless it was already hidden in this pass.
								if( imageViewLayout.Selectable == messageInstance )
								{
									this.messageInstance = null;
									if( !tipHidden )
									{
										tempTip.Hide();
									}
									imageViewLayout.Selectable = null;
									invalid = true;
								}
							}
						}
					}
				}

				foreach( Association association in AssociationList )
				{
					if( !foundDragable )
					{
						if( !found )
						{
							if( association.HitTestUsages( 
								imagePoint, 
								usages, 
								imageViewLayout ) )
							{
								if( imageViewLayout.Selectable != association )
								{
									found = true;
									foundDragable = true;
									invalid = true;
									if( control != null )
									{
										// The editable element is looked up only when the view
										// control supports editing. Otherwise editableElement
										// keeps its previous value.
										editableElement =
											association.HitTestElement(
											imagePoint, imageViewLayout );
									}
									tempTip.Hide();
									imageViewLayout.Selectable = association;
									tipHidden = true;
									continue;
								}
								found = true;
								foundDragable = true;
								continue;
							}
						}
					}
					if( imageViewLayout.Selectable == association )
					{
						editableElement = null;
						if( !tipHidden )
						{
							tempTip.Hide();
						}
						imageViewLayout.Selectable = null;
						invalid = true;
					}
				}
			}
			catch( System.Exception ex )
			{
				// Any failure during hit testing is reported to the user in a message box, and the
				// method still returns the changes it recorded before the failure.
				MessageBox.Show(
					ex.Message + "\r\n" + ex.StackTrace,
					"Selection process has failed",
					MessageBoxButtons.OK,
					MessageBoxIcon.Hand );
			}
			return invalid;
		}

		public AbstractVectorElement EditableElement
		{
			get
			{
				return editableElement;
			}
			set
			{
				editableElement = value;
			}
		}

		public OverlayMessageReferenceInstance MessageInstance
		{
			get
			{
				return messageInstance;
			}
			set
			{
				messageInstance = value;
			}
		}

		/// <summary>
		/// Hover hit testing for design layouts. The first appearance whose on-screen symbol box
		/// contains the point becomes the hover target, but only if it is an item, an item object
		/// or an IO object. Every later appearance that is still the hover target is cleared. For
		/// functional objects, the ports under the point are accented. No hover testing happens
		/// while a button is held.
		/// </summary>
		private bool FindDesignViewSelectable(
			Point mouseLocation,
			DesignViewLayout designViewLayout)
		{
			bool invalid = false;

			if( designViewLayout == null )
			{
				return false;
			}
			ViewDetails view = designViewLayout.View;
			if( view == null )
			{
				return false;
			}

			if( mouseIsDown )
			{
				return false;
			}
			var position = designViewLayout.ScrollPosition;
			var offset = viewLayout.ViewOffset;
			var xOff = offset.X + position.X;
			var yOff = offset.Y + position.Y;
			var hierMargin = designViewLayout.ActualMargin;
			var labelXOff = hierMargin.Left;
			var labelYOff = hierMargin.Top;

			var zoom = viewLayout.Zoom;
			List<ObjectAppearance> appearences = designViewLayout.HierData.Appearances;
			bool foundDragable = false;
			foreach( ObjectAppearance appearence in appearences )
			{
				if( foundDragable )
				{
					if( designViewLayout.Selectable == appearence )
					{
						foreach( Port port in ( (FunctionalObject)appearence.ParentObject ).Ports )
						{
							port.IsAccented = false;
						}
						designViewLayout.Selectable = null;
						invalid = true;
					}
					continue;
				}

				// Converts a layout placement to control pixels. For example, a Placement.X of 150
				// with view offset plus scroll of 50, zoom 2 and a left margin of 10 gives
				// (150-50)*2+10 = 210. A symbol width of 40 becomes 80.
				var rect = new Rectangle(
					(int)( ( appearence.Placement.X - xOff ) * zoom ) + labelXOff,
					(int)( ( appearence.Placement.Y - yOff ) * zoom ) + labelYOff,
					(int)( appearence.Symbol.Width * zoom ),
					(int)( appearence.Symbol.Height * zoom )
					);

				if( rect.Contains( mouseLocation ) )
				{
					if( designViewLayout.Selectable != appearence &&
						(
							( appearence.ParentObject is ItemObject ) ||
							( appearence.ParentObject is Item ) ||
							( appearence.ParentObject is IoObject )
						) )
					{
						designViewLayout.Selectable = appearence;
						invalid = true;
					}
					foundDragable = true;

					if( !( appearence.ParentObject is FunctionalObject ) )
					{
						continue;
					}

					var ports = ( (FunctionalObject)appearence.ParentObject ).Ports;

					bool foundPort = false;
					// Ports are scanned from last to first. Only the first port whose rectangle
					// contains the point is accented, and any other port that was accented is
					// cleared.
					for( var j = ports.Count; j-- > 0; )
					{
						Port port = ports.List[j];

						if( !foundPort )
						{
							Rectangle portRect = port.Appearance.GetRectangle( rect );
							if( portRect.Contains( mouseLocation ) )
							{
								port.IsAccented = true;
								foundPort = true;
								invalid = true;
								continue;
							}
						}
						if( port.IsAccented )
						{
							port.IsAccented = false;
							invalid = true;
						}
					}
					continue;
				}
				if( designViewLayout.Selectable == appearence )
				{
					// Clearing the hover casts the parent to FunctionalObject in order to reset
					// its ports' accents.
					foreach( Port port in ( (FunctionalObject)appearence.ParentObject ).Ports )
					{
						port.IsAccented = false;
					}
					designViewLayout.Selectable = null;
					invalid = true;
				}
			}
			return invalid;
		}

		/// <summary>
		/// Click selection on image and PDF layouts. The first association hit at the
		/// scroll-adjusted point becomes Selected, and its references are pushed to the design's
		/// SelectedObject. A single reference is set as the object itself, and several references
		/// are set as a list. Returns true when something was hit or a selection was cleared.
		/// </summary>
		private bool FindImageViewSelected(Point mouseLocation,
			ImageViewLayout imageViewLayout)
		{
			bool result = false;

			if( imageViewLayout == null )
			{
				return false;
			}

			Overlay focusOverlay = imageViewLayout.View.Overlay;
			if( focusOverlay == null )
			{
				return false;
			}

			if( ViewLayout as PDFViewLayout != null && 
				focusOverlay.Page != 
				((PDFViewLayout)viewLayout).CurrentPage )
			{
				return false;
			}

			AssociationCollection AssociationList = focusOverlay.Associations;
			if( AssociationList == null )
			{
				return false;
			}
			bool foundDragable = false;
			bool invalid = false;
			Padding hierMargin = imageViewLayout.ActualMargin;
			int xOff = hierMargin.Left;
			int yOff = hierMargin.Top;
			Point scrollPosition = imageViewLayout.ScrollPosition;
			double zoom = imageViewLayout.Zoom;

			// This point is computed directly, not through ToLocalPoint. For example, mouse
			// (100,50), scroll (10,20), zoom 2 and margin (5,5) give (100+20-5, 50+40-5) =
			// (115,85).
			Point imagePoint = new Point(
				Convert.ToInt32( mouseLocation.X + scrollPosition.X * zoom - xOff ),
				Convert.ToInt32( mouseLocation.Y + scrollPosition.Y * zoom - yOff ) );
			List<UsageStruct> usages = imageViewLayout.Usages;
			List<IReferenceObject> referencePossibilities = new List<IReferenceObject>();
			bool toolTipHidden = false;

			foreach( Association association in AssociationList )
			{
				if( !foundDragable )
				{
					if( association.HitTestUsages( 
						imagePoint, 
						usages, 
						imageViewLayout ) )
					{
						if( imageViewLayout.Selected 
							!= association )
						{
							toolTip.Hide( this );
							imageViewLayout.Selected 
								= association;
							toolTipHidden = true;
						}
						foundDragable = true;

						if( 
							association.References.Count == 1
						)
						{
							IReferenceObject forMessView = 
								association.References[ 0 ].ReferenceObject;
							if( imageViewLayout.Design.SelectedObject != forMessView )
							{
								imageViewLayout.Design.SelectedObject = forMessView;
							}
							continue;
						}
						if( association.References.Count > 1)
						{
							foreach( ItemReference itRef in association.References )
							{
								referencePossibilities.Add(
									itRef.ReferenceObject);
							}
							// An existing reference list is replaced only when it differs in count
							// or in membership. This avoids re-assigning the same set, and the
							// order of the references is ignored.
							if( imageViewLayout.Design.SelectedObject is List<IReferenceObject> )
							{
								var selectList = (List<IReferenceObject>)imageViewLayout.Design.SelectedObject;
								bool same = true;
								if( selectList.Count == referencePossibilities.Count )
								{
									foreach( var currentProposal in selectList )
									{
										if( !referencePossibilities.Contains(
											currentProposal
										)){
											same = false;
											break;
										}
									}
								}
								else
								{
									same = false;
								}
								if( !same )
								{
									imageViewLayout.Design.SelectedObject =
										referencePossibilities;
								}
							}else{
								imageViewLayout.Design.SelectedObject =
									referencePossibilities;
							}
						}
					}
					else if( imageViewLayout.Selected == association )
					{
						if( !toolTipHidden )
						{
							toolTip.Hide( this );
						}
						imageViewLayout.Selected = null;
						invalid = true;
					}
				}
				else if( imageViewLayout.Selected == association )
				{
					imageViewLayout.Selected = null;
					invalid = true;
				}
			}
			if( foundDragable | invalid )
			{
				result = true;
			}
			return result;
		}

		/// <summary>
		/// Click selection on design layouts. Appearances are searched from last to first, then net
		/// segments, and the first hit is selected and made the design's SelectedObject. When
		/// nothing is hit, the hierarchy itself becomes the SelectedObject. The method also
		/// suspends refreshes, and the caller's RequestRefresh resumes them.
		/// </summary>
		private bool FindDesignViewSelected(
			Point mouseLocation,
			DesignViewLayout designViewLayout)
		{
			bool result = false;
			SuspendRefresh();
			bool foundDragable = false;
			bool invalid = false;

			List<ObjectAppearance> appearences =
				designViewLayout.HierData.Appearances;
			Point position = designViewLayout.ScrollPosition;
			Point offset = viewLayout.ViewOffset;
			var xOff = offset.X + position.X;
			var yOff = offset.Y + position.Y;
			Padding hierMargin = designViewLayout.ActualMargin;
			var labelXOff = hierMargin.Left;
			var labelYOff = hierMargin.Top;

			var zoom = designViewLayout.Zoom;

			for( var i = appearences.Count; i-- > 0; )
			{
				ObjectAppearance appearence = appearences[i];
				if( !foundDragable )
				{
					var rect = new Rectangle(
						(int)( ( appearence.Placement.X - xOff ) * zoom ) + labelXOff,
						(int)( ( appearence.Placement.Y - yOff ) * zoom ) + labelYOff,
							(int)( appearence.Symbol.Width * zoom ),
							(int)( appearence.Symbol.Height * zoom )
					);

					if( rect.Contains( mouseLocation ) )
					{
						// Only these three parent types can be clicked into selection. A hit on
						// any other appearance is skipped, and the scan continues to the
						// appearances below it.
						if(
							( appearence.ParentObject is Item ) ||
							( appearence.ParentObject is ItemObject ) ||
							( appearence.ParentObject is IoObject )
						)
						{
							designViewLayout.Selected = appearence;
							foundDragable = true;

							if( designViewLayout.Design.SelectedObject != appearence.ParentObject )
							{
								designViewLayout.Design.SelectedObject = appearence.ParentObject;
							}
						}
					}
					else if( designViewLayout.Selected == appearence )
					{
						designViewLayout.Selected = null;
						invalid = true;
					}
				}
				else if( designViewLayout.Selected == appearence )
				{
					designViewLayout.Selected = null;
					invalid = true;
				}
			}

			List<NetAppearance> netAppearances = designViewLayout.HierData.NetAppearances;
			bool changed = false;
			for( int i = netAppearances.Count; i-- > 0; )
			{
				NetAppearance netAppearance = netAppearances[i];

				// changed is reset for each net. A selection cleared on one of the net's segments
				// marks the result as invalid, unless a later segment of the same net is hit in
				// the same pass.
				changed = false;

				var segmentIndex = netAppearance.Segments.Count;
				while( segmentIndex-- > 0 )
				{
					var segment = netAppearance.Segments[segmentIndex];
					// Segments are hit tested as thin rectangles, zoom-scaled width plus 2 pixels,
					// centred on the line. For example, a SegmentWidth of 1 at zoom 2 gives a
					// 4-pixel band running 2 pixels either side.
					var width = (int)( netAppearance.SegmentWidth * zoom ) + 2;

					if( !foundDragable )
					{
						Rectangle rect;

						// Segments are treated as axis-aligned. Equal X values mean vertical, and
						// anything else is treated as horizontal along Point1's Y.
						if( segment.Point1.X == segment.Point2.X )
						{
							// Vertical
							var y1 = (int)( ( segment.Point1.Y - yOff ) * zoom );
							var y2 = (int)( ( segment.Point2.Y - yOff ) * zoom );

							var minY = y1 < y2 ? y1 : y2;

							minY += labelYOff;

							var px = (int)( ( segment.Point1.X - xOff ) * zoom ) - width / 2;
							px += labelXOff;

							rect = new Rectangle( px, minY, width, Math.Abs( y2 - y1 ) );
						}
						else
						{
							//Horizontal
							var x1 = (int)( ( segment.Point1.X - xOff ) * zoom );
							var x2 = (int)( ( segment.Point2.X - xOff ) * zoom );

							var minX = x1 < x2 ? x1 : x2;

							minX += labelXOff;

							var py = ( (int)( ( segment.Point1.Y - yOff ) * zoom ) - width / 2 );
							py += labelYOff;

							rect = new Rectangle( minX, py, Math.Abs( x2 - x1 ), width );
						}

						if( rect.Contains( mouseLocation ) )
						{
							designViewLayout.Selected = netAppearance;
							foundDragable = true;
							changed = false;

							if( designViewLayout.Design.SelectedObject != 
								netAppearance.ParentNet )
							{
								designViewLayout.Design.SelectedObject =
									netAppearance.ParentNet;
							}
						}
						else if( designViewLayout.Selected == netAppearance )
						{
							designViewLayout.Selected = null;
							changed = true;
						}
					}
				}
				if( changed )
				{
					invalid = true;
				}
			}
			if( !foundDragable )
			{
				if( designViewLayout.Design.SelectedObject != designViewLayout.HierData )
				{
					designViewLayout.Design.SelectedObject = designViewLayout.HierData;
				}
			}
			if( foundDragable | invalid )
			{
				result = true;
			}
			return result;
		}
		/// <summary>
		/// Double-click applies only to read-only design views, where the view control is not an
		/// IEditingControl. The topmost assembly under the point, found by scanning the list from
		/// last to first, raises AssemblyOpenSelection and ends the scan. Assemblies that were
		/// selected and were scanned before the hit are deselected. RequestRefresh(None) lifts the
		/// suspension, and a full redraw follows only when something was deselected.
		/// </summary>
		protected override void OnMouseDoubleClick ( MouseEventArgs e )
		{
			if ( viewLayout == null )
				return;

			var control =  viewControl as IEditingControl;
			if ( control == null && (viewLayout as DesignViewLayout) != null )
			{
				DesignViewLayout dvl = this.viewLayout as DesignViewLayout;

				SuspendRefresh();
				Rectangle rect;

				bool deselected = false;
				ObjectAppearance appear;
				List<ObjectAppearance> appearances = 
					((DesignViewLayout)viewLayout).HierData.Appearances;

				var position = dvl.ScrollPosition;
				var offsetPosition = viewLayout.ViewOffset;
				var xOff = offsetPosition.X + position.X;
				var yOff = offsetPosition.Y + position.Y;
					
				var hierMargin = dvl.ActualMargin;
				var labelXOff = hierMargin.Left;
				var labelYOff = hierMargin.Top;
				var zoom = viewLayout.Zoom;
				
				for( var i = appearances.Count; i-- > 0; )
				{
					appear = appearances[i];
					if( appear.ParentObject.IsAssembly )
					{
						rect = new Rectangle(
						(int)( ( appear.Placement.X - xOff ) * zoom ) + labelXOff,
						(int)( ( appear.Placement.Y - yOff ) * zoom ) + labelYOff,
						(int)( appear.Symbol.Width * zoom ),
						(int)( appear.Symbol.Height * zoom )
						);

						if( rect.Contains( e.Location ) )
						{
							if( viewLayout.Selected != null )
							{
								viewLayout.Selected = null;
								deselected = true;
							}
							OnAssemblyOpenSelection(
								new AssemblyOpenSelectionArgs(
									appear.ParentObject as IItemObject ));
							break;
						}
						if( viewLayout.Selected == appear )
						{
							viewLayout.Selected = null;
							deselected = true;
						}
					}
				}

				RequestRefresh( RefreshType.None );
				if ( deselected )
				{
					RefreshLayout();
				}
			}
			base.OnMouseDoubleClick( e );
		}

		/// <summary>
		/// A left press is handled in priority order: placing a leader point, the scaling
		/// rectangle, the selected editing element, the vector being built, and otherwise click
		/// selection followed by a choice between dragging and a selection box. A non-left single
		/// click only runs click selection. In every case a Full redraw follows if the selection
		/// changed.
		/// </summary>
		protected override void OnMouseDown(System.Windows.Forms.MouseEventArgs e)
		{
			base.OnMouseDown( e );
			if( viewLayout == null )
			{
				return;
			}
			mouseIsDown = true;
			bool invalid = false;
			if( e.Button == MouseButtons.Left )
			{
				var control = viewControl as IEditingControl;
				if( control != null && control.AcceptingLeaderPoint )
				{
					var location = viewLayout.ToLocalPoint( e.Location );
					if( this.messageInstance != null )
					{
						// The leader line vertex is stored unscaled. For example, a local point
						// (200,100) at an X and Y scale of 2 is stored as (100,50). The pending
						// tree node then receives a child tagged with that line.
						var pointF = new PointF(
							location.X / viewLayout.Scale.XScale, location.Y / viewLayout.Scale.YScale );
						var line = new LeaderLine(
							pointF);
						this.messageInstance.LeaderLines.Add( line );

						var item = control.AddLeaderMessageInstanceNode;
						if( 
							item != null
						)
						{
							var model = new RadTreeNode(
								"Vertex location " + pointF.ToString() );
							model.Tag = line;
							item.Nodes.Add( model );
							control.AddLeaderMessageInstanceNode = null;
						}
					}
					// One press places one vertex. Afterwards leader-point mode ends and the
					// target message is released.
					control.AcceptingLeaderPoint = false;

					this.messageInstance = null;
				}
				else if( ScalingRectangle != null )
				{
					Point point = viewLayout.ToLocalPoint( e.Location );
					// The first press on the scaling rectangle records the unscaled edit point and
					// marks the edit as Iniatial. OnMouseUp treats Iniatial as a click that only
					// ends the edit.
					if( ScalingRectangle.EditType == EditType.None )
					{
						if( ScalingRectangle.HitTest( point, viewLayout.Scale ) )
						{
							PointF currentPoint = viewLayout.ToLocalPoint( e.Location );

							currentPoint = new PointF(currentPoint.X / viewLayout.Scale.XScale, currentPoint.Y / viewLayout.Scale.YScale);
							ScalingRectangle.SetEditPoint( currentPoint );
							ScalingRectangle.EditType = EditType.Iniatial;
						}
						ScalingRectangle.SetCursorForControl( this );
					}
					else
					{
						ScalingRectangle.HandleInput( 
							viewLayout.ToLocalPoint( e.Location ), 
							true, 
							viewLayout.Scale );
					}
				}
				else if( control != null && control.SelectedElement != null && control.SelectedElement.IsEditing )
				{
					AbstractVectorElement element = control.SelectedElement;
					Point point = this.viewLayout.ToLocalPoint( e.Location );
					if( control.SelectedElement.EditType == EditType.None )
					{
						if( element.HitTest( point, this.viewLayout.Scale ) )
						{
							element.HandleInput( this.viewLayout.ToLocalPoint( e.Location ), false, this.viewLayout.Scale );
							element.EditType = EditType.Iniatial;
						}
						element.SetCursorForControl( this );
					}
					else
					{
						element.HandleInput( this.viewLayout.ToLocalPoint( e.Location ), false, this.viewLayout.Scale );
					}
				}
				else if( control != null && control.EditingVector != null )
				{
					AbstractVectorElement elementAt = control.EditingVector.EditingElement;

					if( elementAt != null )
					{
						elementAt.HandleInput(
							this.viewLayout.ToLocalPoint( e.Location ),
							false,
							this.viewLayout.Scale );
					}
					else
					{
						control.EditingVector = null;
					}
					invalid = true;
				}
				else
				{
					SuspendRefresh();
					if( e.Clicks == 1 )
					{
						if ( viewLayout as ImageViewLayout != null )
						{
							invalid = FindImageViewSelected( 
								e.Location, 
								(ImageViewLayout)viewLayout );
						}
						else if ( viewLayout as DesignViewLayout != null )
						{
							invalid = FindDesignViewSelected(
								e.Location,
								(DesignViewLayout)viewLayout);
						}
					}
					// Dragging starts when the hover step set the arrow cursor and an item is
					// selected, or when a message instance is targeted. Any other press starts a
					// selection box, with both corners set to the clamped press point.
					if( ( control != null &&
						this.Cursor == Cursors.Arrow &&
						((ImageViewLayout)viewLayout).Selected != null ) ||
						messageInstance != null )
					{
						dragStarted = true;
						dragPointStart = GetImagePoint( 
							e.Location
						);
					}else{
						selectionBoxStarted = true;
						viewLayout.SelectionBoxEnd = viewLayout.SelectionBoxStart = 
						GetImagePoint( e.Location );
					}
				}
			}
			else if( e.Clicks == 1 )
			{
				if ( viewLayout as ImageViewLayout != null )
				{
					invalid = FindImageViewSelected( 
						e.Location, 
						(ImageViewLayout)viewLayout );
				}
				else if ( viewLayout as DesignViewLayout != null )
				{
					invalid = FindDesignViewSelected(
						e.Location,
						(DesignViewLayout)viewLayout);
				}
			}
			RequestRefresh( 
				invalid ? RefreshType.Full : RefreshType.None
			);
		}

		/// <summary>
		/// Clamps a mouse point into the margin-offset view area.
		/// </summary>
		private Point GetImagePoint( Point mousePoint )
		{
			// For example, with a left margin of 20 and an adjusted view width of 500, x = 5
			// becomes 20 and x = 600 becomes 520. The same clamping applies to y with the top
			// margin and the height.
			if( viewLayout == null )
			{
				return Point.Empty;
			}

			var x = mousePoint.X;
			var y = mousePoint.Y;
			var actualMargin = viewLayout.ActualMargin;
			var viewSize = viewLayout.AdjustedViewSize;

			if ( x < actualMargin.Left ) 
				x = actualMargin.Left;
			else if ( x > viewSize.Width + actualMargin.Left )
				x = viewSize.Width + actualMargin.Left;

			if ( y < actualMargin.Top )
				y = actualMargin.Top;
			else if ( y > viewSize.Height + actualMargin.Top )
				y = viewSize.Height + actualMargin.Top;

			return new Point( x, y );
		}

		/// <summary>
		/// Ends whatever the press began. A message drag is committed to its Location according to
		/// the rotation, edits in progress are finished, and a selection box is either discarded
		/// when small or offered to the zoom menu. Only the drag handling runs for buttons other
		/// than the left one.
		/// </summary>
		protected override void OnMouseUp(System.Windows.Forms.MouseEventArgs e)
		{
			base.OnMouseUp( e );
			if( viewLayout == null )
			{
				return;
			}
			mouseIsDown = false;
			if( dragStarted )
			{
				dragStarted = false;
				if( messageInstance != null )
				{
					// Drag is in pixels, so it is divided by the scale and rotated back into
					// unrotated overlay coordinates. For example, at CCW90 a drag of (10,0) with
					// an XScale of 2 leaves X unchanged and subtracts 5 from Y.
					switch ( viewLayout.Rotation )
					{
						case EVRALIX.Project.Layout.Rotation.CCW0 :
							messageInstance.Location = new System.Drawing.PointF ( messageInstance.Location.X + messageInstance.Drag.X / this.viewControl.ViewLayout.Scale.XScale, messageInstance.Location.Y + messageInstance.Drag.Y / this.viewControl.ViewLayout.Scale.YScale );
							break;
						case EVRALIX.Project.Layout.Rotation.CCW90 :
							messageInstance.Location = new System.Drawing.PointF ( messageInstance.Location.X + messageInstance.Drag.Y  / this.viewControl.ViewLayout.Scale.YScale, messageInstance.Location.Y - messageInstance.Drag.X / this.viewControl.ViewLayout.Scale.XScale );
							break;
						case EVRALIX.Project.Layout.Rotation.CCW180 :
							messageInstance.Location = new System.Drawing.PointF ( messageInstance.Location.X - messageInstance.Drag.X / this.viewControl.ViewLayout.Scale.XScale, messageInstance.Location.Y - messageInstance.Drag.Y / this.viewControl.ViewLayout.Scale.YScale );
							break;
						case EVRALIX.Project.Layout.Rotation.CCW270 :
							messageInstance.Location = new System.Drawing.PointF ( messageInstance.Location.X - messageInstance.Drag.Y  / this.viewControl.ViewLayout.Scale.YScale, messageInstance.Location.Y + messageInstance.Drag.X / this.viewControl.ViewLayout.Scale.XScale );
							break;
					}
					// Drag is reset so that the next drag starts from zero.
					messageInstance.Drag = PointF.Empty;
				}

				if( this.Cursor == Cursors.Arrow )
				{
					if( editableElement != null )
					{
						this.Cursor = Cursors.Hand;
					}
					else
					{
						this.Cursor = Cursors.SizeAll;
					}
				}
			}

			if( e.Button != MouseButtons.Left )
			{
				return;
			}

			var control = viewControl as IEditingControl;
			if( ScalingRectangle != null )
			{
				// A press and release with no movement, still in the Iniatial state, only ends the
				// edit. Otherwise the release point is applied as the last input.
				if( ScalingRectangle.EditType == EditType.Iniatial )
				{
					ScalingRectangle.EditType = EditType.None;
					ScalingRectangle.SetCursorForControl( this );
					return;
				}
				
				ScalingRectangle.HandleInput( viewLayout.ToLocalPoint( e.Location ), false, viewControl.ViewLayout.Scale );
				return;
			}

			if( control != null && control.SelectedElement != null && control.SelectedElement.IsEditing )
			{
				var element = control.SelectedElement;
				if( element == null )
				{
					return;
				}
				if( element.EditType == EditType.Iniatial )
				{
					element.EditType = EditType.None;
					element.SetCursorForControl( this );
					return;
				}
				control.SelectedElement.HandleInput(
					viewLayout.ToLocalPoint( e.Location ),
					false,
					viewControl.ViewLayout.Scale );
				control.SelectedElement.SetEditDefaults();
				return;
			}

			if( !selectionBoxStarted )
			{
				return;
			}
			viewLayout.SelectionBoxEnd = GetImagePoint( e.Location );

			int startX = viewLayout.SelectionBoxStart.X;
			int endX = viewLayout.SelectionBoxEnd.X;
			int startY = viewLayout.SelectionBoxStart.Y;
			int endY = viewLayout.SelectionBoxEnd.Y;
			selectionBoxStarted = false;

			bool smallBox;
			// The box counts as small when its width or its height is within 10 pixels. For
			// example, start (100,100) and end (150,105) is small because the height differs by
			// only 5, so it is cleared instead of showing the zoom menu.
			if( endX - 10 <= startX && endX + 10 >= startX )
			{
				smallBox = true;
			}
			else
			{
				smallBox = !( endY - 10 > startY ) && endY + 10 >= startY;
			}

			if( !smallBox )
			{
				this.ContextMenu_Zoom.Show( this, e.Location );
				return;
			}
			viewLayout.SelectionBoxStart = Point.Empty;
			viewLayout.SelectionBoxEnd = Point.Empty;
		}

		//	This was created because the viewer behaves differently when the mouse leaves the layout area
		protected override void OnMouseLeave ( EventArgs e )
		{
			base.OnMouseLeave ( e );

			timerCount = 0;
			timer.Start();
			Point position = Cursor.Position;
			if( !CanPaintToolTip( position.X, position.Y ) )
			{
				toolTip.Hide(this);
			}
		}

		//	This was created because the viewer behaves differently when the mouse enters the layout area
		protected override void OnMouseEnter ( EventArgs e )
		{
			base.OnMouseEnter ( e );
			if( timer.Enabled ) 
			{
				timer.Stop();
			}
		}

		/// <summary>
		/// Zooms so that the selection box fills the client area. The smaller of the width and
		/// height ratios is used, the box is centred along the other axis, and the mode switches to
		/// Custom. For example, an 800×600 client, a 200×100 box and zoom 1 give ratios 4 and 6, so
		/// the zoom becomes 4. The box scales to 800×400, and a vertical centring of (600-400)/2/4
		/// = 25 is subtracted from the scroll.
		/// </summary>
		private void ZoomToolStripMenuItem_Click(
			System.Object sender,
			System.EventArgs e)
		{
			SuspendRefresh();

			if( viewLayout.SelectionBoxStart != Point.Empty )
			{
				SelectionBoxStart = viewLayout.SelectionBoxStart;
			}

			if( viewLayout.SelectionBoxEnd != Point.Empty )
			{
				SelectionBoxEnd = viewLayout.SelectionBoxEnd;
			}

			var rect = EVRALIX.Draw.RectangleExtensions.ToRectangle( SelectionBoxStart, SelectionBoxEnd );

			double actWidth = ClientSize.Width;
			double zoomWidth = rect.Width;
			double actHeight = ClientSize.Height;
			double zoomHeight = rect.Height;

			Point position = viewLayout.ScrollPosition;
			Padding margin = viewLayout.ActualMargin;
			PointF offsetPosition = new PointF( margin.Left, margin.Top );
			double initialZoom = viewLayout.Zoom;

			double zoomX = initialZoom * ( actWidth / zoomWidth );
			double zoomY = initialZoom * ( actHeight / zoomHeight );
			double actZoom = zoomX < zoomY ? zoomX : zoomY;

			ZoomMode = ZoomMode.Custom;
			viewLayout.Zoom = actZoom;

			// Assigning Zoom can change the client size. If it did, the ratios are recomputed
			// against the new size and the zoom is set again.
			if( actWidth != ClientSize.Width || actHeight != ClientSize.Height )
			{
				actWidth = ClientSize.Width;
				actHeight = ClientSize.Height;
				zoomX = initialZoom * ( actWidth / zoomWidth );
				zoomY = initialZoom * ( actHeight / zoomHeight );
				if( zoomX < zoomY )
				{
					actZoom = zoomX;
				}
				else
				{
					actZoom = zoomY;
				}
			}
			viewLayout.Zoom = actZoom;

			double centerX = 0;
			double centerY = 0;
			double scaledWidth = rect.Width * actZoom / initialZoom;
			double scaledHeight = rect.Height * actZoom / initialZoom;
			if( ClientSize.Width != (int)scaledWidth )
			{
				centerX = ( ClientSize.Width - scaledWidth ) / 2;
			}
			else
			{
				centerY = ( ClientSize.Height - scaledHeight ) / 2;
			}
			centerX /= actZoom;
			centerY /= actZoom;

			// The new scroll position is the box corner converted from pixels to layout units,
			// added to the old scroll and reduced by the centring offset.
			Point newPosition = new Point(
				(int)( ( rect.X - offsetPosition.X ) / initialZoom ) + position.X - (int)centerX,
				(int)( ( rect.Y - offsetPosition.Y ) / initialZoom ) + position.Y - (int)centerY );
			viewLayout.ScrollPosition = newPosition;

			SelectionBoxStart = viewLayout.SelectionBoxStart = Point.Empty;
			SelectionBoxEnd = viewLayout.SelectionBoxEnd = Point.Empty;
			RequestRefresh( RefreshType.Full );
		}

		private void ContextMenu_Zoom_ItemClicked(object sender, System.Windows.Forms.ToolStripItemClickedEventArgs e)
		{
		}

		/// <summary>
		/// The layout's corners are moved into the local copies and cleared, so the box stops being
		/// drawn. The click handler uses the layout's corners when they are non-empty and these
		/// copies otherwise, so it works whichever of the two runs first.
		/// </summary>
		private void ContextMenu_Zoom_DropDownClosed(object sender, EventArgs e)
		{
			SelectionBoxStart = viewLayout.SelectionBoxStart;
			SelectionBoxEnd = viewLayout.SelectionBoxEnd;
			viewLayout.SelectionBoxStart = Point.Empty;
			viewLayout.SelectionBoxEnd = Point.Empty;
		}

		private void ContextMenu_Zoom_Closed(object sender, System.Windows.Forms.ToolStripDropDownClosedEventArgs e)
		{
		}

		/// <summary>
		/// Resize adjustment is turned off while the zoom is applied, so a resize caused by the
		/// zoom does not re-run the fit. Both branches end in RefreshLayout, because RedrawView
		/// only forwards to it.
		/// </summary>
		public void SetZoom( double zoom )
		{
			EnableResizeAdjustment();
			viewLayout.Zoom = zoom;
			ZoomMode = ZoomMode.Custom;
			DisableResizeAdjustment();
			if (bufferInvalid)
			{
				RedrawView();
			}
			else
			{
				RefreshLayout();
			}
		}

		/// <summary>
		/// With tooltips disabled, any visible tip is hidden instead. Otherwise the position is
		/// remembered for CanPaintToolTip, showing the same text again is skipped, and the
		/// tooltip's window handle is captured by probing 3 pixels inside its corner. Failures
		/// while showing are ignored.
		/// </summary>
		public void DrawText( string text, string title, int x, int y, bool isTemp )
		{
			if( !DisplayToolTips )
			{
				ResetView();
				return;
			}
			var screenPoint = PointToScreen(
				new Point( x, y )
			);
			if( !CanPaintToolTip( screenPoint.X, screenPoint.Y ) )
			{
				return;
			}
			lasttip = text;
			lasttitle = title;
			lastx = x;
			lasty = y;
			lastIsTemp = isTemp;
			// The tooltip title is cleared, so the title argument is only stored in lasttitle.
			toolTip.ToolTipTitle = string.Empty;
			var tip = toolTip.GetToolTip( this );
			if( toolTip.Active && string.Equals( tip, text ) )
			{
				return;
			}
			try
			{
				toolTip.Show( text, this, x, y );
				Point tipScreenPoint = PointToScreen( new Point( x + 3, y + 3 ) );
				toolTipHandle = WindowFromPoint( tipScreenPoint.X, tipScreenPoint.Y );
			}
			catch
			{
			}
		}

		public void PaintTooltip( string text, string title, int x, int y, bool isTemp ) => DrawText( text, title, x, y, isTemp );

		public void DrawPivotLabel( string text, string title, int x, int y, bool isTemp ) => DrawText( text, title, x, y, isTemp );

		/// <summary>
		/// Hides the standard tooltip only when it is active, and the balloon tip only once its
		/// window exists.
		/// </summary>
		public void ResetView()
		{
			if( toolTip.Active )
			{
				toolTip.Hide(this);
			}
			if( tempTip.IsHandleCreated )
			{
				tempTip.Hide();
			}
		}

		public EVRALIX.Project.Overlays.VectorElements.GroupScalingRectangle ScalingRectangle { get; set; }

		#endregion

		#region GestureChecker

		/// <summary>
		/// Computes the marshalled struct sizes once. The native gesture calls use them as size
		/// arguments.
		/// </summary>
		private void SetupStructSizes()
		{
			_gestureConfigSize = Marshal.SizeOf( new APIsStructs.GESTURECONFIG() );
			_gestureInfoSize = Marshal.SizeOf( new APIsStructs.GESTUREINFO() );
		}

		/// <summary>
		/// Messages are always passed to base.WndProc first. Result is then set to 1 only when
		/// isGestureMessage is true. DecodeGesture returns false on every path, so in practice only
		/// the PrimaryButtonCode message gets that result.
		/// </summary>
		[PermissionSet( SecurityAction.Demand, Name = "FullTrust" )]
		protected override void WndProc( ref System.Windows.Forms.Message m )
		{
			var msg = m.Msg;
			bool isGestureMessage;

			if( msg == SecondaryButtonCode )
			{
				isGestureMessage = DecodeGesture( ref m );
			}
			else if( msg == PrimaryButtonCode )
			{
				// Requests all gestures with nothing blocked. If the native call fails, an
				// exception is thrown from inside the message loop.
				APIsStructs.GESTURECONFIG gestureConfig = new APIsStructs.GESTURECONFIG();
				gestureConfig.dwID = 0;
				gestureConfig.dwWant = GC_ALLGESTURES;
				gestureConfig.dwBlock = 0;
				if( !NativeMethods.SetGestureConfig( Handle, 0, 1, ref gestureConfig, _gestureConfigSize ) )
				{
					throw new System.Exception( "Gesture configuration failed" );
				}
				isGestureMessage = true;
			}
			else
			{
				isGestureMessage = false;
			}
			base.WndProc( ref m );
			if( isGestureMessage )
			{
				try
				{
					m.Result = new IntPtr( 1 );
				}
				catch( System.Exception )
				{}
			}
		}

		public event GestureEventHandler GestureHappenedEvent
		{
			add
			{
				GestureHappened += value;
			}
			remove
			{
				GestureHappened -= value;
			}
		}

		/// <summary>
		/// Raised with a gesture kind and two client points. There is no effect when nothing is
		/// subscribed.
		/// </summary>
		protected virtual void OnGestureHapped( GestureEventArgs e )
		{
			if( GestureHappened == null )
			{
				return;
			}

			this.GestureHappened( this, e );
		}
		const long ULL_ARGUMENTS_BIT_MASK = 0x00000000FFFFFFFF;

		/// <summary>
		/// Shared between successive gesture messages. A begin message records first_point, and
		/// later messages pair it with a new second_point. A sequence without its begin message
		/// reuses whatever first_point was stored before.
		/// </summary>
		Point first_point, second_point;

		private const int GC_ALLGESTURES = 1;
		private const int GID_BEGIN = 1;
		private const int GID_END = 2;
		private const int GID_ZOOM = 3;
		private const int GID_PAN = 4;
		private const int GID_ROTATE = 5;
		private const int GID_TWOFINGERTAP = 6;
		private const int GID_PRESSANDTAP = 7;
		private const int GF_BEGIN = 1;
		private const int GF_INERTIA = 2;
		private const int GF_END = 4;

		/// <summary>
		/// Reads the native gesture info for the message. Zoom and pan gestures are turned into
		/// GestureHappened events in client coordinates, and all other gesture IDs are ignored.
		/// </summary>
		private bool DecodeGesture( ref System.Windows.Forms.Message m )
		{
			APIsStructs.GESTUREINFO gestureInfo;

			try
			{
				gestureInfo = new APIsStructs.GESTUREINFO();
			}
			catch( System.Exception )
			{
				return false;
			}

			gestureInfo.cbSize = _gestureInfoSize;

			if( !NativeMethods.GetGestureInfo( m.LParam, ref gestureInfo ))
			{
				return false;
			}

			switch (gestureInfo.dwID)
			{
				case GID_ZOOM:
					{
						// The first zoom message stores the anchor point. Every later message,
						// including the end message, raises a Zoom event from the anchor to the
						// current point.
						if (gestureInfo.dwFlags == GF_BEGIN)
						{
							first_point.X = gestureInfo.ptsLocation.x;
							first_point.Y = gestureInfo.ptsLocation.y;
							first_point = PointToClient(first_point);
						}
						else
						{
							second_point.X = gestureInfo.ptsLocation.x;
							second_point.Y = gestureInfo.ptsLocation.y;
							second_point =  PointToClient(second_point);
							OnGestureHapped( 
								new GestureEventArgs(
									Gestures.Zoom,
									first_point,
									second_point ) );
						}
						break;
					}
				case GID_PAN:
					{
						var gestureFlags = gestureInfo.dwFlags;
						if (gestureFlags == GF_BEGIN)
						{
							first_point.X = gestureInfo.ptsLocation.x;
							first_point.Y = gestureInfo.ptsLocation.y;
							first_point = PointToClient(first_point);
						}
						else if (gestureFlags != (GF_BEGIN | GF_END) &&
						         gestureFlags != (GF_BEGIN | GF_INERTIA | GF_END))
						{
							second_point.X = gestureInfo.ptsLocation.x;
							second_point.Y = gestureInfo.ptsLocation.y;
							second_point = PointToClient(second_point);
							OnGestureHapped( 
								new GestureEventArgs(
									Gestures.Pan,
									first_point,
									second_point ) );
						}
						break;
					}
				default:
					{
						break;
					}
			}

			return false;
		}

		#endregion
		#region Dispose
		/// <summary>
		/// Detaches every external subscriber and the layout's handlers, so neither side keeps the
		/// other alive. It then releases the bitmap, tooltip and designer components. The balloon
		/// tip is closed even when disposing is false.
		/// </summary>
		protected override void Dispose(
			bool disposing )
		{
			System.Delegate[] temp;
			int i;
			if( disposing )
			{
				DisposeGraphics();
				if( this.ZoomModeChanged != null )
				{
					temp
						=this.ZoomModeChanged.GetInvocationList();
					// Each handler is removed through the public event accessor, one delegate at a
					// time, until the field becomes null.
					for( i = 0; i < temp.Length; i++ )
					{
						System.EventHandler actualDelegate;
						actualDelegate
							=(System.EventHandler)temp[ i ];
						this.ZoomModeChangedEvent
							-=actualDelegate;
					}
				}
				if( AssemblyOpenSelection != null )
				{
					System.Delegate[] invocationList
						=AssemblyOpenSelection.GetInvocationList();
					for( i = 0; i < invocationList.Length; i++ )
					{
						AssemblyOpenSelectionHandler delegateInstance
							=(AssemblyOpenSelectionHandler)invocationList[ i ];

						AssemblyOpenSelectionEvent
							-=delegateInstance;
					}
				}
				if( viewLayout != null )
				{
					viewLayout.ViewContentChanged -= new System.EventHandler( viewLayout_ViewChanged );
					{
						IMultipage mult = viewLayout as IMultipage;
						if (mult != null)
						{
							mult.CurrentPageChanged2 -=new System.EventHandler(ViewCanvas_CurrentPageChanged);
						}
						viewLayout = null;
					}
				}
				if( baseImage != null )
				{
					baseImage.Dispose();
					baseImage = null;
				}
				if( toolTip != null )
				{
					toolTip.Dispose();
					toolTip = null;
				}
				if( viewControl != null )
				{
					viewControl = null;
				}
				if (editableElement != null)
				{
					editableElement = null;
				}
				if (timer != null)
				{
					timer.Tick -= new System.EventHandler(timer_Tick);
					timer = null;
				}
				if( components != null )
				{
					components.Dispose();
				}
			}
			if (tempTip != null)
			{
				tempTip.Close();
				tempTip = null;
			}
			base.Dispose( disposing );
		}
		#endregion
		
		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            this.components = new System.ComponentModel.Container();
            this.ContextMenu_Zoom = new Telerik.WinControls.UI.RadContextMenu(this.components);
            this.zoomToolStripMenuItem = new Telerik.WinControls.UI.RadMenuItem();
            this.SuspendLayout();
            // 
            // ContextMenu_Zoom
            // 
            this.ContextMenu_Zoom.Items.AddRange(new Telerik.WinControls.RadItem[] {
            this.zoomToolStripMenuItem});
            this.ContextMenu_Zoom.DropDownClosed += new System.EventHandler(this.ContextMenu_Zoom_DropDownClosed);
            // 
            // zoomToolStripMenuItem
            // 
            this.zoomToolStripMenuItem.Text = "AAA_Zoom to Window";
            this.zoomToolStripMenuItem.Size = new System.Drawing.Size(142, 22);
            this.zoomToolStripMenuItem.Name = "zoomToolStripMenuItem";
            this.zoomToolStripMenuItem.Click += new System.EventHandler(this.ZoomToolStripMenuItem_Click);
            // 
            // ViewCanvas
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(11F, 11F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "ViewCanvas";
            this.ResumeLayout(false);
		}
		#endregion Component Designer generated code

		System.Drawing.Size IViewCanvas.ClientSize
		{
			get
			{
				return ClientSize;
			}
		}

		/// <summary>
		/// Subscribers to the interface's ViewChanged event are attached to SizeChanged, so they
		/// fire when the control is resized.
		/// </summary>
		event System.EventHandler IViewCanvas.ViewChanged
		{
			add
			{
				SizeChanged += value;
			}
			remove
			{
				SizeChanged -= value;
			}
		}

		/// <summary>
		/// Parameterless delegate that RefreshLayout passes to BeginInvoke in order to re-run
		/// itself on the UI thread.
		/// </summary>
		private delegate void Single();
	}
}
