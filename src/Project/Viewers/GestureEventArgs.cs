#region Using Directives

using System;
using System.Drawing;
using EVRALIX.Project.Design;
using EVRALIX.Project.Viewers;

#endregion

namespace EVRALIX.Project.Viewers
{
    /// <summary>
    /// GestureEventArgs
    /// </summary>
    class GestureEventArgs : EventArgs
    {
        /// <summary>
        /// Property <see cref="Gestures"/> Operation
        /// </summary>
        public Gestures Operation { get; private set; }

        /// <summary>
        /// Property <see cref="System.Drawing.Point"/> FirstPoint
        /// </summary>
        public Point FirstPoint { get; private set; }
  
        /// <summary>
        /// Property <see cref="System.Drawing.Point"/> SecondPoint
        /// </summary>
        public Point SecondPoint { get; private set; }

        /// <summary>
        /// method <see cref="GestureEventArgs"/> constructor
        /// </summary>
        /// <param name="gestureOperation">Operation: <see cref="Gestures"/> </param>
        /// <param name="pt1">FirstPoint: <see cref="Point"/> </param>
        /// <param name="pt2">SecondPoint: <see cref="Point"/> </param>
        public GestureEventArgs(Gestures gestureOperation, Point pt1, Point pt2)
        {
            // Stores the gesture kind with both points so a handler gets all three at once; the
            // setters are private, so the values stay fixed after construction.
            Operation = gestureOperation;
            FirstPoint = pt1;
            SecondPoint = pt2;
        }
    }
}
