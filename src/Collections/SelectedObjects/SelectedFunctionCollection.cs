/*
 * Holds Function references ordered by ascending ID, so that lookups, membership tests and
 * removals can use a binary search for the lowest index whose ID is not below the target.
 * AddSorted inserts at that index unless the same item already sits there. AddRangeSorted and
 * SortByID re-sort the list after bulk appends, while Add appends without reordering, so the
 * searches depend on callers keeping the list in ID order. AddItemFunctions gathers an item's own
 * functions and, through AddObjectFunctions, the functions its objects reference by ID in the
 * project.
 */
using System;
using System.Collections.Generic;
using EVRALIX.Project;
using EVRALIX.Project.Design;

namespace EVRALIX.Collections.SelectedObjects
{
	public class SelectedFunctionCollection : IEnumerable<Function>
	{
		List<Function> _list;
		public SelectedFunctionCollection()
		{
			_list = new List<Function>();
		}

		public Function this[int index] => _list[index];

		public bool ContainsID(int ID)
		{
			// This is a lower-bound binary search. For IDs [3, 7, 9] and ID 7, mid 1 sets max to 1
			// and mid 0 sets min to 1, so min lands on index 1, whose ID matches. For ID 10, min
			// ends at 3, past the end, so the result is false.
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

		public bool Contains(Function function)
			=> ContainsID(function.ID);

		public Function FindByID(int ID)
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
			// Returns the entry at the lower bound only when its ID matches; a miss returns null.
			return (min < localMaxMin && _list[min].ID == ID ? _list[min] : null);
		}

		/// <summary>
		/// This is a linear scan using ordinal string comparison, because the list is ordered by ID
		/// rather than by name; it returns the first entry whose Name equals name.
		/// </summary>
		public Function FindByName(string name)
		{
			var last = _list.Count;
			for (var i = 0; i < last; i++)
			{
				var func = _list[i];
				if (string.Equals(func.Name, name))
					return func;
			}
			return null;
		}

		public int Count => _list.Count;
		public int Capacity { get => _list.Capacity; set => _list.Capacity = value; }

		public virtual bool AddSorted(Function item)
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
			// Only the first entry with the item's ID is compared, so a different Function with
			// the same ID still gets inserted ahead of it.
			if ((min < _list.Count) && (_list[min] == item))
				// NOOP already in the list!
				return false;
			if (min >= _list.Count)
				_list.Add(item);
			else
				_list.Insert(min, item);
			return true;
		}

		public bool InsertSorted(Function item) => AddSorted(item);

		public virtual void AddRangeSorted(IEnumerable<Function> collection)
		{
			// Everything is appended and then the whole list is re-sorted by ID; List.Sort is not
			// stable, so entries that share an ID may change their relative order.
			_list.AddRange(collection);
			SortByID();
		}

		public virtual void Add(Function item)
		{
			_list.Add(item);
		}

		public void SortByID()
		{
			_list.Sort((o1, o2) => o1.ID.CompareTo(o2.ID));
		}

		public virtual bool Remove(Function item)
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

		internal static int CompareIIDByID(Function obj1, Function obj2)
		{
			var ID = obj1.ID;
			return ID.CompareTo(obj2.ID);
		}

		public IEnumerator<Function> GetEnumerator() => _list.GetEnumerator();
		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => _list.GetEnumerator();

		public void AddItemFunctions(ProjectData project, Item item)
		{
			if (item == null)
				return;
			foreach (var function in item.Functions)
				AddSorted(function);
			// Objects are visited only when the item holds at least one.
			if (item.Objects.Count > 0)
				foreach (var _object in item.Objects)
					AddObjectFunctions(project, _object);
		}

		public void AddObjectFunctions(ProjectData project, ItemObject _object)
		{
			if (_object == null)
				return;
			foreach (var functionID in _object.FunctionIDs)
			{
				// Each ID is resolved against the project's function collection, and IDs that
				// resolve to null are skipped.
				var function = project.Functions.GetFunctionByID(functionID);
				if (function != null)
					AddSorted(function);
			}
		}
	}
}
