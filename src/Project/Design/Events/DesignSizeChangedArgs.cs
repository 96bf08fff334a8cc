/*
 * Carries a design size, as a settable Size, to handlers of a size-change event.
 */
using System;
using System.Drawing;

namespace EVRALIX.Project.Design.Events
{
    public class DesignSizeChangedArgs : EventArgs
    {
        public DesignSizeChangedArgs(Size designSize)
        {
            DesignSize = designSize;
        }

        public Size DesignSize { get; set; }
    }
}
