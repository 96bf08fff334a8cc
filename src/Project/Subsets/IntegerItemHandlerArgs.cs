using System;

namespace EVRALIX.Project.Subsets
{
    public class IntegerItemHandlerArgs : EventArgs
    {
        public IntegerItemHandlerArgs(int item) { Item = item; }
        public int Item { get; }
    }
}
