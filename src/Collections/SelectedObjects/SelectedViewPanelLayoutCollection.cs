/*
 * Holds ViewPanelLayout objects in a list meant to stay in ascending ID order, so that lookup,
 * insertion and removal by ID can use a lower-bound binary search. AddUnsorted skips this
 * ordering, so Sort must run before the ID-based methods can be relied on. AddRangeAndSort sorts
 * after it appends. FindByName does not depend on the order.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using EVRALIX.Project.Scripting;

namespace EVRALIX.Collections.SelectedObjects
{
	public class SelectedViewPanelLayoutCollection : IEnumerable<ViewPanelLayout>, IEnumerable
	{
		public SelectedViewPanelLayoutCollection()
		{
			this._list = new List<ViewPanelLayout>();
		}

		public ViewPanelLayout this[int index]
		{
			get
			{
				return this._list[index];
			}
		}

		/// <summary>
		/// Finds the first index whose ID is at least id. For IDs [2,5,9] and id 5, i ends at 1 and
		/// the result is true. For id 6, i ends at 2, and ID 9 is not 6, so the result is false.
		/// </summary>
		public bool ContainsId(int id)
		{
			int i = 0;
			int count = this._list.Count;
			int high = count;
			while (i < high)
			{
				// Taking the midpoint as i + (high - i) / 2 keeps the sum from overflowing int.
				int mid = i + (high - i) / 2;
				if (this._list[mid].ID >= id)
				{
					high = mid;
				}
				else
				{
					i = mid + 1;
				}
			}
			return i < count && this._list[i].ID == id;
		}

		public bool Contains(ViewPanelLayout obj)
		{
			return this.ContainsId(obj.ID);
		}

		public ViewPanelLayout FindById(int id)
		{
			int i = 0;
			int count = this._list.Count;
			int high = count;
			while (i < high)
			{
				int mid = i + (high - i) / 2;
				if (this._list[mid].ID >= id)
				{
					high = mid;
				}
				else
				{
					i = mid + 1;
				}
			}
			if (i < count && this._list[i].ID == id)
			{
				return this._list[i];
			}
			return null;
		}

		/// <summary>
		/// Linear scan using ordinal string comparison; returns the first match, or null if no
		/// entry matches.
		/// </summary>
		public ViewPanelLayout FindByName(string name)
		{
			int count = this._list.Count;
			for (int i = 0; i < count; i++)
			{
				if (string.Equals(this._list[i].Name, name))
				{
					return this._list[i];
				}
			}
			return null;
		}

		public int Count
		{
			get
			{
				return this._list.Count;
			}
		}

		public int Capacity
		{
			get
			{
				return this._list.Capacity;
			}
			set
			{
				this._list.Capacity = value;
			}
		}

		public virtual bool InsertSorted(ViewPanelLayout obj)
		{
			int id = obj.ID;
			int count = this._list.Count;
			int i = 0;
			int high = count;
			while (i < high)
			{
				int mid = i + (high - i) / 2;
				if (this._list[mid].ID >= id)
				{
					high = mid;
				}
				else
				{
					i = mid + 1;
				}
			}
			// Only an identical reference in the first slot with this ID counts as a duplicate. A
			// different object with an equal ID is inserted ahead of the existing ones.
			if (i < count && this._list[i] == obj)
			{
				return false;
			}
			if (i >= count)
			{
				this._list.Add(obj);
			}
			else
			{
				this._list.Insert(i, obj);
			}
			return true;
		}

		/// <summary>
		/// List.Sort is not stable, so objects with equal IDs may change their relative order.
		/// </summary>
		public virtual void AddRangeAndSort(IEnumerable<ViewPanelLayout> objs)
		{
			this._list.AddRange(objs);
			this.Sort();
		}

		public virtual void AddUnsorted(ViewPanelLayout obj)
		{
			this._list.Add(obj);
		}

		public void Sort()
		{
			this._list.Sort((ViewPanelLayout o1, ViewPanelLayout o2) => o1.ID.CompareTo(o2.ID));
		}

		public virtual bool Remove(ViewPanelLayout obj)
		{
			int id = obj.ID;
			int count = this._list.Count;
			int i = 0;
			int high = count;
			while (i < high)
			{
				int mid = i + (high - i) / 2;
				if (this._list[mid].ID >= id)
				{
					high = mid;
				}
				else
				{
					i = mid + 1;
				}
			}
			// Removal happens only if obj is the first entry with its ID. Another entry with the
			// same ID that comes later is not found.
			if (i < count && this._list[i] == obj)
			{
				this._list.RemoveAt(i);
				return true;
			}
			return false;
		}

		public virtual void Clear()
		{
			this._list.Clear();
		}

		public IEnumerator<ViewPanelLayout> GetEnumerator()
		{
			return ((IEnumerable<ViewPanelLayout>)this._list).GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return ((IEnumerable)this._list).GetEnumerator();
		}

		/// <summary>
		/// Orders by ascending ID, the same comparison that Sort uses.
		/// </summary>
		internal static int CompareIIDByID(ViewPanelLayout obj1, ViewPanelLayout obj2)
		{
			return obj1.ID.CompareTo(obj2.ID);
		}

		private List<ViewPanelLayout> _list;
	}
}
