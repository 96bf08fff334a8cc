/*
 * Holds a design view's zoom, scroll offset, view position, margin and status-view flag. Zoom,
 * Offset and ViewPosition report changes through their own events, raised by the protected On
 * methods, which do nothing while no handler is attached. AdjustedX and AdjustedY add offset and
 * view position into one coordinate.
 */
using System.Drawing;
using System.Windows.Forms;
using EVRALIX.Project.Design.Events;

namespace EVRALIX.Project.Design
{
    internal class DesignSetting
    {
        private double zoom;
        private Point offset;
        private Point viewPosition;
        public event ZoomChangedHandler ZoomChangedEvent;
        public event OffsetChangedHandler OffsetChangedEvent;
        public event ViewPositionChangedHandler ViewPositionChangedEvent;

        /// <summary>
        /// Derived classes may override these raisers; each checks the event for null because
        /// invoking an event with no subscribers would throw.
        /// </summary>
        protected virtual void OnZoomChanged(ZoomChangedArgs e)
        {
            if (this.ZoomChangedEvent == null) return;
            this.ZoomChangedEvent(this, e);
        }

        protected virtual void OnOffsetChanged(OffsetChangedArgs e)
        {
            if (this.OffsetChangedEvent == null) return;
            this.OffsetChangedEvent(this, e);
        }

        protected virtual void OnViewPositionChanged(ViewPositionChangedArgs e)
        {
            if (this.ViewPositionChangedEvent == null) return;
            this.ViewPositionChangedEvent(this, e);
        }

        /// <summary>
        /// Writes the backing fields directly, so resetting to defaults raises no change events.
        /// </summary>
        public void InitializeDefaults()
        {
            this.zoom = 1.0;
            this.ActualMargin = new Padding(1);
            this.IsStatusView = true;
            this.viewPosition = new Point(0, 0);
            this.offset = new Point(0, 0);
        }

        public DesignSetting()
        {
            this.InitializeDefaults();
        }

        /// <summary>
        /// Goes through the property setters, but no outside handler can be attached yet during
        /// construction, so no listener sees these events.
        /// </summary>
        public DesignSetting(double zoom, Point offset, bool isLaborMarket)
        {
            this.Zoom = zoom;
            this.ActualMargin = new Padding(1);
            this.IsStatusView = true;
            this.Offset = offset;
            this.ViewPosition = new Point(0, 0);
        }

        public double Zoom
        {
            get => this.zoom;
            set
            {
                // Unlike Offset and ViewPosition, the zoom event fires on every assignment, even
                // when the value does not change.
                this.zoom = value;
                this.OnZoomChanged(new ZoomChangedArgs(value));
            }
        }

        public Point Offset
        {
            get => this.offset;
            set
            {
                // The old value is kept so the event fires only on a real change; the new value is
                // stored either way.
                Point offset = this.offset;
                this.offset = value;
                if (offset == value) return;
                this.OnOffsetChanged(new OffsetChangedArgs(value));
            }
        }

        public Point ViewPosition
        {
            get => this.viewPosition;
            set
            {
                Point viewPosition = this.viewPosition;
                this.viewPosition = value;
                if (viewPosition == value) return;
                this.OnViewPositionChanged(new ViewPositionChangedArgs(value));
            }
        }

        public Padding ActualMargin { get; set; }

        /// <summary>
        /// For example, Offset (10, 5) with ViewPosition (3, 2) gives AdjustedX 13 and AdjustedY 7.
        /// </summary>
        public int AdjustedX => this.Offset.X + this.ViewPosition.X;

        public int AdjustedY => this.Offset.Y + this.ViewPosition.Y;

        public bool IsStatusView { get; set; }
    }
}
