/*
 * Keeps a private list of GridContextItem objects that callers can only append to, or remove from
 * by matching column name, data type and item type together.
 */
using System.Collections.Generic;

namespace EVRALIX.Controls.GridView
{
    class GridContextItemCollection
    {
		private List<GridContextItem> _list;

        public GridContextItemCollection()
        {
            _list = new List<GridContextItem>();
        }

        public GridContextItemCollection(int count)
        {
            _list = new List<GridContextItem>(count);
        }

        public GridContextItemCollection(GridContextItem[] contextItems)
        {
            // The list constructor copies the array's items, so later changes to the array do not
            // reach this collection.
            _list = new List<GridContextItem>(contextItems);
        }

        public void Add(GridContextItem item)
        {
            _list.Add(item);
        }

        public void RemoveItem(string name, GridDataType dataType, ContextItemType itemType)
        {
            for (int i = 0; i < _list.Count; i++)
            {
                GridContextItem item = _list[i];

                if (item.ColumnName == name && item.DataType == dataType && item.ItemType == itemType)
                {
                    _list.RemoveAt(i);
                    // Only the first item matching all three values is removed; leaving the loop
                    // here also avoids skipping the element that shifts into index i.
                    break;
                }
            }
        }
    }
}
