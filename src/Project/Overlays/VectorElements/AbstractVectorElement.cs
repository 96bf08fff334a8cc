using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.Xml;
using EVRALIX.Draw;
using EVRALIX.Project.Layout;

namespace EVRALIX.Project.Overlays.VectorElements
{
	/// <summary>
	/// Base for overlay shapes. Holds the shared editing state (EditType, EditingState, editPoint)
	/// and the hit tests that map a mouse point to an edge, corner or vertex; each hit zone reaches
	/// 3 pixels either side of the scaled coordinate.
	/// </summary>
	public abstract class AbstractVectorElement
	{
		/// <summary>
		/// The red cross mouse cursor.
		/// </summary>
		public static Cursor RedCross;

		#region Event Handlers

		/// <summary>
		/// This event is raised when the user stops editing this element.
		/// </summary>
		public event EventHandler EditingCompleted;

		/// <summary>
		/// This event is raised when the element is invalidated.
		/// </summary>
		public event EventHandler ElementInvalidated;

		/// <summary>
		/// This event is raised when the element's update state changes.
		/// </summary>
		public event EventHandler StateChanged;
		#endregion

		#region Static Variables

		#endregion

		#region Variables

		/// <summary>
		/// Whether the element awaiting the first point when in the process of being created.
		/// </summary>
		protected bool awaitingFirstPoint;

		/// <summary>
		/// Whether there are temporary points in place being worked on in the element. These will need to be removed later.
		/// </summary>
		protected bool addingTempPoints;

		/// <summary>
		/// The flag set if an update to this element is required.
		/// </summary>
		private bool updateRequired;

		/// <summary>
		/// The index in the list of temporary points of the point currently being edited.
		/// </summary>
		protected int pointIndex;

		/// <summary>
		/// The point in real space where the mouse moved away from when editing the element.
		/// </summary>
		protected PointF editPoint;

		#endregion

		#region Event Handlers

		/// <summary>
		/// Handles the raising of the StateChanged event.
		/// </summary>
		/// <param name="e">The event arguments.</param>
		private void OnUpdateStateChanged(EventArgs e)
		{
			if (StateChanged != null)
			{
				StateChanged(this, e);
			}
		}

		#endregion

		#region Properties

		/// <summary>
		/// Property holding whether an update is required on the element's geometry.
		/// Setting this property will cause the StateChanged event to be raised.  
		/// </summary>
		public bool UpdateRequired
		{
			get { return updateRequired; }
			set
			{
				// The event is raised only on a real change, so setting the same value twice
				// notifies listeners once.
				if (updateRequired != value)
				{
					updateRequired = value;
					OnUpdateStateChanged(EventArgs.Empty);
				}
			}
		}

		/// <summary>
		/// The kind of editing currently taking place on the element.
		/// </summary>
		public EditType EditType { get; set; }

        private EditingState editingState = EditingState.None;
		/// <summary>
		/// The editing state of the element.
		/// </summary>
		public EditingState EditingState
        {
            get { return editingState; }
			set
			{
				this.editingState = value;
			}
        }
        #endregion

        #region Constructors

        /// <summary>
        /// Loads the red cross cursor.
        /// </summary>
        static AbstractVectorElement()
		{
			try
			{
				// If the resource cannot be loaded, the error is handled here and RedCross stays
				// null, so the PointRemove cursor in SetCursorForControl would then be null.
				RedCross = new Cursor(Properties.Resources.RedCross.GetHicon());
			}
			catch (Exception ex)
			{
				System.Diagnostics.Trace.WriteLine(ex);
			}
		}

        /// <summary>
        /// Object constructor.
        /// </summary>
        public AbstractVectorElement()
		{
			EditType = EditType.Unspecified;
			EditingState = EditingState.None;
		}

		#endregion

		#region Private Functions
		/// <summary>
		/// Raises the EditingCompleted event.
		/// </summary>
		/// <param name="e">The event arguments.</param>
		protected void OnEditingComplete(EventArgs e)
		{
			if (EditingCompleted != null)
			{
				EditingCompleted(this, e);
			}
		}

		/// <summary>
		/// Raises the ElementInvalidated event.
		/// </summary>
		/// <param name="e">The event arguments.</param>
		protected void OnInvalidated(EventArgs e)
		{
			if (ElementInvalidated != null)
			{
				ElementInvalidated(this, e);
			}

		}
		#endregion

		#region Public Functions

        public void RequireUpdate()
        {
            // This writes the field directly, so StateChanged is not raised, unlike the
            // UpdateRequired setter.
            updateRequired = false;
        }

        /// <summary>
        /// Invalidates the element.
        /// </summary>
        public void RaiseInvalidated()
        {         
            OnInvalidated(EventArgs.Empty);
        }

		/// <summary>
		/// Property that returns whether this element is currently being edited.
		/// </summary>
		public bool IsEditing
		{
			get
			{
				return (EditingState == EditingState.Editing);
			}
		}

		/// <summary>
		/// Property that returns whether this element is currently being created.
		/// </summary>
		public bool IsCreating
		{
			get
			{
				return (EditingState == EditingState.Creating);
			}
		}

		/// <summary>
		/// Prepares this element for editing.
		/// </summary>
		public virtual void SetEditDefaults()
		{
			EditType = EditType.Unspecified;
			// Both entry points re-arm awaitingFirstPoint and drop any temporary-point state, so
			// the next press starts a fresh gesture.
			awaitingFirstPoint = true;
			addingTempPoints = false;
			RaiseInvalidated();
			// Editing sets EditType back to Unspecified first; ResetEditState keeps the current
			// EditType.
			EditingState = EditingState.Editing;
		}

		/// <summary>
		/// Prepares this element for creating. 
		/// </summary>
		public virtual void ResetEditState()
		{
			awaitingFirstPoint = true;
			addingTempPoints = false;
			RaiseInvalidated();
			EditingState = EditingState.Creating;
		}

		/// <summary>
		/// Finishes editing this element.
		/// </summary>
		public virtual void CompleteEdit()
		{
			EditType = EditType.Unspecified;
			EditingState = EditingState.None;
			// Listeners of EditingCompleted already see EditingState as None and EditType as
			// Unspecified, because both are set before the event is raised.
			OnEditingComplete(EventArgs.Empty);
			RaiseInvalidated();
		}

		/// <summary>
		/// Draws a small red target for selection near the specified point.
		/// </summary>
		/// <param name="g">The graphics object to draw to.</param>
		/// <param name="p">The point.</param>
		protected void PaintSelectionPoint(Graphics g, PointF p)
		{
			// Size and offset scale with ImageViewLayout.LastDrawX/LastDrawY. With LastDrawX = 0.5
			// the square is 48 wide and starts 0.5 left of p.X.
			g.FillRectangle(Brushes.Red, p.X - ImageViewLayout.LastDrawX, p.Y - ImageViewLayout.LastDrawY, 
				96 * ImageViewLayout.LastDrawX, 96 * ImageViewLayout.LastDrawY);
		}

		/// <summary>
		/// Draws a small red dot around the specified point.
		/// </summary>
		/// <param name="g">The graphics object to draw to.</param>
		/// <param name="p">The point.</param>
		protected void PaintPinPoint(Graphics g, PointF p)
		{
			// The square is 92 times ImageViewLayout.LastDrawX by LastDrawY in size and is
			// centred on p.
			g.FillRectangle(Brushes.Red, p.X - 46 * ImageViewLayout.LastDrawX, p.Y - 46 * ImageViewLayout.LastDrawY, 
				92 * ImageViewLayout.LastDrawX, 92 * ImageViewLayout.LastDrawY);
			g.DrawRectangle(Pens.Black, p.X - 46 * ImageViewLayout.LastDrawX, p.Y - 46 * ImageViewLayout.LastDrawY, 
				92 * ImageViewLayout.LastDrawX, 92 * ImageViewLayout.LastDrawY);
		}

		#endregion

		#region Virtual Functions
		public abstract void AppendOutline(GraphicsPath path);

		public abstract void AppendRegion(GraphicsPath path, PointF scalePoint, float xscale, float yscale, float dragx, float dragy);

		public abstract void WriteXml(XmlWriter writer);

		public abstract void HandleInput(Point p, bool pressed, Scale scale);

		public abstract void MoveBy(float dx, float dy);

		public abstract void Paint(Graphics graphics, Scale scale, Point renderOffset, bool selected);

		public abstract bool HitTest(Point p, Scale scale);

		internal abstract void SetEditTypeByPoint(Point p, Scale scale);

		internal abstract void Scale(float xscale, float yscale);

		internal abstract void GroupDragScale(PointF scalePoint, float xscale, float yscale, float dragx, float dragy);

		public abstract AbstractVectorElement Clone();

		public abstract RectangleF GetBounds();

		/// <summary>
		/// Draws this element to the specified graphics object.
		/// </summary>
		/// <param name="graphics">The graphics object.</param>
		/// <param name="scale">The scale if the element is to be draw for printing at a different scale.</param>
		/// <param name="renderOffset">Point in window where image is rendered.</param>
		public void Draw(Graphics graphics, Scale scale, Point renderOffset)
		{
			Matrix m = null;

			GraphicsPath path = new GraphicsPath();
			try
			{
				// The outline is built in element space; scale is applied first and the render
				// offset second, so the offset stays in window pixels and is not scaled.
				AppendOutline(path);
				if (scale != null)
				{
					m = new Matrix();
					m.Scale(scale.XScale, scale.YScale);

					path.Transform(m);
				}

				// A new matrix is created because the scale matrix has already been applied;
				// reusing it would scale the translation as well.
				m = new Matrix();
				// take offset into account so it stays with drawing...does not scroll
				m.Translate(renderOffset.X, renderOffset.Y);
				path.Transform(m);

				graphics.FillPath(Brushes.Red, path);
			}

			finally
			{
				// Only the path is disposed here; the Matrix objects are not.
				if (path != null)
				{
					path.Dispose();
				}
			}
			
		}

        public void SetCursorForControl(Control control)
        {
            // The cursor is compared before it is assigned so that an unchanged value is not
            // written again on every mouse move.
            switch (EditType)
            {
                default:
                    return;
                case EditType.TopLeft:
                case EditType.BottomRight:
                    // use top-left bottom-right
                    if (!Equals(control.Cursor, Cursors.SizeNWSE))
                    {
                        control.Cursor = Cursors.SizeNWSE;
                    }
                    return;
                case EditType.BottomLeft:
                case EditType.TopRight:
                    // use bottom-left top-right
                    if (!Equals(control.Cursor, Cursors.SizeNESW))
                    {
                        control.Cursor = Cursors.SizeNESW;
                    }
                    return;
                case EditType.Top:
                case EditType.Bottom:
                    // use top-bottom
                    if (!Equals(control.Cursor, Cursors.SizeNS))
                    {
                        control.Cursor = Cursors.SizeNS;
                    }
                    return;
                case EditType.Left:
                case EditType.Right:
                    // use left-right
                    if (!Equals(control.Cursor, Cursors.SizeWE))
                    {
                        control.Cursor = Cursors.SizeWE;
                    }
                    return;
                // Unspecified shows the hand cursor here, while any value not listed leaves the
                // cursor as it is.
                case EditType.Unspecified:
                case EditType.PointDrag:
                case EditType.PointAdd:
                    // use hand
                    if (!Equals(control.Cursor, Cursors.Hand))
                    {
                        control.Cursor = Cursors.Hand;
                    }
                    return;
                case EditType.ElementDrag:
                    // use sizeall
                    if (!Equals(control.Cursor, Cursors.SizeAll))
                    {
                        control.Cursor = Cursors.SizeAll;
                    }
                    return;
                case EditType.PointRemove:
                    if (!Equals(control.Cursor, RedCross))
                    {
                        control.Cursor = RedCross;
                    }
                    return;
            }
        }

        protected void SetCursorForRectangleByPoint(Control control, RectangleF rectangle, Point p, Scale scale)
		{
			int left, right, top, bottom;

			// The first switch gives a cursor for the current EditType; the edge tests after it
			// can still replace that cursor based on where p lies.
			switch (EditType)
			{
				default:
					if (!Equals(control.Cursor, Cursors.Hand))
					{
						control.Cursor = Cursors.Hand;
					}
					break;
				case EditType.TopLeft:
				case EditType.BottomRight:
					// use top-left bottom-right
					if (!Equals(control.Cursor, Cursors.SizeNWSE))
					{
						control.Cursor = Cursors.SizeNWSE;
					}
					break;
				case EditType.BottomLeft:
				case EditType.TopRight:
					// use bottom-left top-right
					if (!Equals(control.Cursor, Cursors.SizeNESW))
					{
						control.Cursor = Cursors.SizeNESW;
					}
					break;
				case EditType.Top:
				case EditType.Bottom:
					// use top-bottom
					if (!Equals(control.Cursor, Cursors.SizeNS))
					{
						control.Cursor = Cursors.SizeNS;
					}
					break;
				case EditType.Left:
				case EditType.Right:
					// use left-right
					if (!Equals(control.Cursor, Cursors.SizeWE))
					{
						control.Cursor = Cursors.SizeWE;
					}
					break;
				case EditType.PointDrag:
				case EditType.PointAdd:
					// use hand
					if (!Equals(control.Cursor, Cursors.Hand))
					{
						control.Cursor = Cursors.Hand;
					}
					break;

				case EditType.ElementDrag:
					// use sizeall
					if (!Equals(control.Cursor, Cursors.SizeAll))
					{
						control.Cursor = Cursors.SizeAll;
					}
					break;
				case EditType.PointRemove:
					// use hand
					if (!Equals(control.Cursor, Cursors.Hand))
					{
						control.Cursor = Cursors.Hand;
					}
					break;
			}

			// During an element drag the SizeAll cursor stays; hovering over an edge does not
			// change it.
			if (EditType == EditType.ElementDrag)
			{
				return;
			}
			
			// Rectangle coordinates are multiplied by the scale so they can be compared with p,
			// which is in screen pixels. With X = 10 and XScale = 2, left = 20, and p.X from 17 to
			// 23 counts as the left edge.
			left = (int)(rectangle.X * scale.XScale);
			right = (int)((rectangle.X + rectangle.Width) * scale.XScale);
			top = (int)(rectangle.Y * scale.YScale);
			bottom = (int)((rectangle.Y + rectangle.Height) * scale.YScale);
			// The left edge is tested before the right one, so when the rectangle is 6 pixels wide
			// or less after scaling, the left side wins.
			if (p.X >= left - 3 && p.X <= left + 3) // p.X is to left edge
			{
				if (p.Y >= top - 3 && p.Y <= top + 3) // p.Y is on top
				{
					control.Cursor = Cursors.SizeNWSE;
				}
				else if (p.Y >= bottom - 3 && p.Y <= bottom + 3) // p.Y is on bottom
				{
					control.Cursor = Cursors.SizeNESW;
				}
				else
				{
					control.Cursor = Cursors.SizeWE;
				}
			}
			else if (p.X >= right - 3 && p.X <= right + 3) // p.X is to right edge
			{
				if (p.Y >= top - 3 && p.Y <= top + 3) // p.Y is on top
				{
					control.Cursor = Cursors.SizeNESW;
				}
				else if (p.Y >= bottom - 3 && p.Y <= bottom + 3) // p.Y is on bottom
				{
					control.Cursor = Cursors.SizeNWSE;
				}
				else
				{
					control.Cursor = Cursors.SizeWE;
				}
			}
			else // p.X is not near either horizontal edge
			{
				// Away from the side edges the cursor is set only near the top or bottom;
				// elsewhere it keeps the cursor chosen by the switch.
				if ((p.Y >= top - 3 && p.Y <= top + 3) ||
					 (p.Y >= bottom - 3 && p.Y <= bottom + 3))
				{
					control.Cursor = Cursors.SizeNS;
				}
			}
		}

		protected void SetCursorForPointGroupByPoint(Control control, PointF[] points, Point p, Scale scale)
		{
			bool standard = true;

			// The points are scanned from last to first, so when vertices overlap the highest
			// index is chosen; SetEditTypeForPointGroupByPoint scans in the same order and picks
			// the same vertex.
			for (int index = points.Length - 1; index >= 0; index--)
			{
				PointF a = points[index];
				int x = (int)(a.X * scale.XScale);
				int y = (int)(a.Y * scale.YScale);

				if (p.X >= x - 3 && p.X <= x + 3)
				{	// x is in range
					if (p.Y >= y - 3 && p.Y <= y + 3)
					{	// y is in range
						standard = false;
						break;
					}
				}
			}

			if (!standard)
			{
				if (!Equals(control.Cursor, Cursors.Hand))
				{
					control.Cursor = Cursors.Hand;
				}
			}
			else
			{
				if (!Equals(control.Cursor, Cursors.SizeAll))
				{
					control.Cursor = Cursors.SizeAll;
				}
			}
		}

		protected bool CheckDragStateForRectangleByPoint(RectangleF rectangle, Point p, Scale scale)
		{
			int left, right, top, bottom;

			left = (int)(rectangle.X * scale.XScale);
			top = (int)(rectangle.Y * scale.YScale);
			right = (int)((rectangle.X + rectangle.Width) * scale.XScale);
			bottom = (int)((rectangle.Y + rectangle.Height) * scale.YScale);
			// Returns true only when p is more than 3 pixels inside every edge, so the strip where
			// the edges can be grabbed never starts a drag. A rectangle 6 pixels or less wide
			// after scaling can never be dragged.
			if (p.X <= left + 3 || // p is on or beyond the left edge
				p.X >= right - 3 || // p is on or beyond the right edge
				p.Y <= top + 3 || // p is on or above the top edge
				p.Y >= bottom - 3)	// p is on or below the bottom edge
			{
				return false;
			}
			return true;
		}

		protected void SetEditTypeForRectangleByPoint(RectangleF rectangle, Point p, Scale scale)
		{
			if (EditType == EditType.ElementDrag)
			{
				// p was selected in the middle of the rectangle
				editPoint = new PointF(p.X / scale.XScale, p.Y / scale.YScale);
				return;
			}

			int left, right, top, bottom;

			left = (int)(rectangle.X * scale.XScale);
			top = (int)(rectangle.Y * scale.YScale);
			right = (int)((rectangle.X + rectangle.Width) * scale.XScale);
			bottom = (int)((rectangle.Y + rectangle.Height) * scale.YScale);
			// Edit point is the point that is not being dragged when the user presses down
			if (p.X >= left - 3 && p.X <= left + 3) // p.X is to left edge
			{
				if (p.Y >= top - 3 && p.Y <= top + 3) // p.Y is on top
				{
					this.EditType = EditType.TopLeft;
					editPoint = new PointF(rectangle.X + rectangle.Width, rectangle.Y + rectangle.Height);
					awaitingFirstPoint = false;
				}
				else if (p.Y >= bottom - 3 && p.Y <= bottom + 3) // p.Y is on bottom
				{
					this.EditType = EditType.BottomLeft;
					editPoint = new PointF(rectangle.X + rectangle.Width, rectangle.Y);
					awaitingFirstPoint = false;
				}
				else
				{
					this.EditType = EditType.Left;
					// For a single-edge resize, editPoint is a corner on the opposite edge. Only
					// the axis that moves is meant to be taken from the mouse.
					editPoint = new PointF(rectangle.X + rectangle.Width, rectangle.Y);
					awaitingFirstPoint = false;
				}
			}
			else if (p.X >= right - 3 && p.X <= right + 3) // p.X is to right edge
			{
				if (p.Y >= top - 3 && p.Y <= top + 3) // p.Y is on top
				{
					this.EditType = EditType.TopRight;
					editPoint = new PointF(rectangle.X, rectangle.Y + rectangle.Height);
					awaitingFirstPoint = false;
				}
				else if (p.Y >= bottom - 3 && p.Y <= bottom + 3) // p.Y is on bottom
				{
					this.EditType = EditType.BottomRight;
					editPoint = new PointF(rectangle.X, rectangle.Y);
					awaitingFirstPoint = false;
				}
				else
				{
					this.EditType = EditType.Right;
					editPoint = new PointF(rectangle.X, rectangle.Y);
					awaitingFirstPoint = false;
				}
			}
			else // p.X is not near either horizontal edge
			{
				if (p.Y >= top - 3 && p.Y <= top + 3)
				{
					this.EditType = EditType.Top;
					editPoint = new PointF(rectangle.X, rectangle.Y + rectangle.Height);
					awaitingFirstPoint = false;
				}
				else
				{
					if (p.Y >= bottom - 3 && p.Y <= bottom + 3)
					{
						this.EditType = EditType.Bottom;
						editPoint = new PointF(rectangle.X, rectangle.Y);
						awaitingFirstPoint = false;
					}
					else
					{
						// A press that hits no edge clears EditType and re-arms
						// awaitingFirstPoint.
						this.EditType = EditType.Unspecified;
						awaitingFirstPoint = true;
					}
				}
			}

		}

		protected void SetEditTypeForPointGroupByPoint(PointF[] points, Point p, Scale scale)
		{
			bool standard = true;

			// While these modes are active, a hover or press over a vertex must not switch the
			// element to PointDrag.
			if (EditType == EditType.ElementDrag || EditType == EditType.PointAdd || EditType == EditType.PointRemove)
				return; // keep the edit type while dragging, adding or removing

			for (int index = points.Length - 1; index >= 0; index--)
			{
				PointF a = points[index];
				int x = (int)(a.X * scale.XScale);
				int y = (int)(a.Y * scale.YScale);

				if (p.X >= x - 3 && p.X <= x + 3)
				{	// x is in range
					if (p.Y >= y - 3 && p.Y <= y + 3)
					{	// y is in range
						EditType = EditType.PointDrag;
						standard = false;

						// editPoint takes the vertex in unscaled coordinates and pointIndex
						// records which vertex it was, so later removal can use the index.
						editPoint = a;
						pointIndex = index; // used for removing points
						awaitingFirstPoint = false;

						break;
					}
				}
			}

			if (!standard)
			{
				return;
			}

            // A miss resets EditType to Unspecified, but editPoint and pointIndex keep their old
            // values.
            this.EditType = EditType.Unspecified;
        }

		#endregion
    }
}
