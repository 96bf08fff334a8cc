/*
 * Event data carrying one FolderObject, fixed by the constructor and exposed read-only through
 * Item.
 */
using System;

namespace EVRALIX.Collections.SelectedObjects
{
    public class FolderObjectArgs:EventArgs
    {
        private FolderObject _item;
        public FolderObject Item { get { return _item; } }

        public FolderObjectArgs(FolderObject item) { _item = item; }
    }
}
