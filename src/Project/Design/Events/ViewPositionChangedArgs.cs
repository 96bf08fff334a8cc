/*
 * Event data holding a view position as a Point, set once in the constructor and readable only
 * through a getter.
 */
using System;
using System.Drawing;

namespace EVRALIX.Project.Design.Events
{
    internal class ViewPositionChangedArgs : EventArgs
    {
        private Point viewPosition;

        public ViewPositionChangedArgs(Point viewPosition)
        {
            this.viewPosition = viewPosition;
        }

        public Point ViewPosition
        {
            get { return viewPosition; }
        }
    }
}
