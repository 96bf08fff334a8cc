/*
 * Event data holding a zoom factor as a double, fixed at construction and read-only afterwards.
 */
using System;

namespace EVRALIX.Project.Design.Events
{
    internal class ZoomChangedArgs : EventArgs
    {
        private double zoom;

        public ZoomChangedArgs(double zoom)
        {
            this.zoom = zoom;
        }

        public double Zoom
        {
            get { return zoom; }
        }
    }
}
