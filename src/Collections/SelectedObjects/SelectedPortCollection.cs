/*
 * Holds Port references ordered by ascending ID, which are found, tested and removed by a binary
 * search for the lowest index whose ID is not below the target. AddSorted inserts at that index
 * unless the same item already sits there. AddRangeSorted and SortByID re-sort the list after bulk
 * appends, whereas Add appends as is, so the searches depend on callers keeping the order.
 * AddItemPorts collects an item's ports plus the ports held directly by each of its objects.
 */
using System;
using System.Collections.Generic;
using EVRALIX.Project;
using EVRALIX.Project.Design;

namespace EVRALIX.Collections.SelectedObjects
{
	public class SelectedPortCollection : IEnumerable<Port>
	{
		List<Port> _list;
		public SelectedPortCollection()
		{
			_list = new List<Port>();
		}

		public Port this[int index] => _list[index];

		public bool ContainsID(int ID)
		{
			var min = 0;
			var max = _list.Count;
			var localMaxMin = max;
			while (min < max)
			{
				var mid = min + (max - min) / 2;
				if (_list[mid].ID < ID)
					min = mid + 1;
				else
					max = mid;
			}
#pragma warning disable IDE0075 // Simplify conditional expression
			return (min < localMaxMin ? _list[min].ID == ID : false);
#pragma warning restore IDE0075 // Simplify conditional expression
		}

		public bool Contains(Port port)
			=> ContainsID(port.ID);

		public Port FindByID(int ID)
		{
			var min = 0;
			var max = _list.Count;
			var localMaxMin = max;
			while (min < max)
			{
				var mid = min + (max - min) / 2;
				if (_list[mid].ID < ID)
					min = mid + 1;
				else
					max = mid;
			}
			// A miss returns null.
			return (min < localMaxMin && _list[min].ID == ID ? _list[min] : null);
		}

		public Port FindByName(string name)
		{
			var last = _list.Count;
			for (var i = 0; i < last; i++)
			{
				var port = _list[i];
				if (string.Equals(port.Name, name))
					return port;
			}
			return null;
		}

		public int Count => _list.Count;
		public int Capacity { get => _list.Capacity; set => _list.Capacity = value; }

		/// <summary>
		/// This uses a lower-bound search. With IDs [2, 5] and a new ID of 4, min ends at 1, so the
		/// port is inserted between them. With ID 8, min equals Count and the port is appended.
		/// </summary>
		public virtual bool AddSorted(Port item)
		{
			var ID = item.ID;
			var min = 0;
			var max = _list.Count;
			while (min < max)
			{
				var mid = min + (max - min) / 2;
				if (_list[mid].ID < ID)
					min = mid + 1;
				else
					max = mid;
			}
			if ((min < _list.Count) && (_list[min] == item))
				// NOOP already in the list!
				return false;
			if (min >= _list.Count)
				_list.Add(item);
			else
				_list.Insert(min, item);
			return true;
		}

		public virtual void AddRangeSorted(IEnumerable<Port> collection)
		{
			_list.AddRange(collection);
			SortByID();
		}

		public virtual void Add(Port item)
		{
			_list.Add(item);
		}

		public void SortByID()
		{
			_list.Sort((o1, o2) => o1.ID.CompareTo(o2.ID));
		}

		public virtual bool Remove(Port item)
		{
			var ID = item.ID;
			var min = 0;
			var max = _list.Count;
			while (min < max)
			{
				var mid = min + (max - min) / 2;
				if (_list[mid].ID < ID)
					min = mid + 1;
				else
					max = mid;
			}
			// A port is removed only when the entry at the lower bound compares equal to item with
			// ==; any later port with the same ID is not examined.
			if (min < _list.Count)
			{
				if (_list[min] == item)
				{
					_list.RemoveAt(min);
					return true;
				}
			}
			return false;
		}

		public virtual void Clear()
		{
			_list.Clear();
		}

		/// <summary>
		/// Orders two ports by ascending ID, the same ordering that SortByID applies.
		/// </summary>
		internal static int CompareIIDByID(Port obj1, Port obj2)
		{
			var ID = obj1.ID;
			return ID.CompareTo(obj2.ID);
		}

		public IEnumerator<Port> GetEnumerator() => _list.GetEnumerator();
		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => _list.GetEnumerator();

		public void AddItemPorts(ProjectData project, Item item)
		{
			if (item == null)
				return;
			foreach (var port in item.Ports)
				AddSorted(port);
			// Object ports are added only when the item holds at least one object.
			if (item.Objects.Count > 0)
				foreach (var _object in item.Objects)
					AddObjectPorts(project, _object);
		}

		public void AddObjectPorts(ProjectData project, ItemObject _object)
		{
			if (_object == null)
				return;
			// Object ports are taken straight from the object rather than looked up in the project
			// by ID.
			foreach (var port in _object.Ports)
				AddSorted(port);
		}
	}
}
