/*
 * Event data holding one Point offset, fixed at construction and exposed read-only, for
 * offset-change handlers.
 */
using System;
using System.Drawing;

namespace EVRALIX.Project.Design.Events
{
    internal class OffsetChangedArgs : EventArgs
    {
        private Point offset;

        public OffsetChangedArgs(Point offset)
        {
            this.offset = offset;
        }

        public Point Offset
        {
            get { return offset; }
        }
    }
}
