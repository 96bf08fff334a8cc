/*
 * Keeps Net objects in a list ordered by ascending ID so lookups, AddUnique and Remove can use
 * binary search. Those four methods all locate the first entry whose ID is not below the target.
 * AddRange restores the order by calling Sort, while Add appends without reordering. FindByName
 * scans the list linearly.
 */
using System.Collections;
using System.Collections.Generic;
using EVRALIX.Project.Design;

namespace EVRALIX.Collections.SelectedObjects
{
	public class SelectedNetCollection : IEnumerable<Net>, IEnumerable
	{
		private List<Net> _list;

		public Net this[int index] => _list[index];

		public SelectedNetCollection()
		{
			_list = new List<Net>();
		}

		public bool Contains(int id)
		{
			// This is a lower-bound search: low ends at the first index whose ID is at least id,
			// or at Count if there is none. For example, with IDs 3, 5, 8 and id 6, low becomes 2,
			// which holds ID 8, so the result is false.
			int low = 0;
			int count = _list.Count;
			int high = count;
			while (low < high)
			{
				int mid = low + (high - low) / 2;
				if (_list[mid].ID >= id)
				{
					high = mid;
				}
				else
				{
					low = mid + 1;
				}
			}
			return low < count && _list[low].ID == id;
		}

		public bool Contains(Net net)
		{
			return Contains(net.ID);
		}

		public Net FindByID(int id)
		{
			int low = 0;
			int count = _list.Count;
			int high = count;
			while (low < high)
			{
				int mid = low + (high - low) / 2;
				if (_list[mid].ID >= id)
				{
					high = mid;
				}
				else
				{
					low = mid + 1;
				}
			}
			if (low < count && _list[low].ID == id)
			{
				return _list[low];
			}
			return null;
		}

		public Net FindByName(string name)
		{
			int count = _list.Count;
			for (int i = 0; i < count; i++)
			{
				if (_list[i].Name == name)
				{
					return _list[i];
				}
			}
			return null;
		}

		public int Count => _list.Count;

		public int Capacity
		{
			get
			{
				return _list.Capacity;
			}
			set
			{
				_list.Capacity = value;
			}
		}

		public virtual bool AddUnique(Net net)
		{
			int id = net.ID;
			int low = 0;
			int count = _list.Count;
			int high = count;
			while (low < high)
			{
				int mid = low + (high - low) / 2;
				if (_list[mid].ID >= id)
				{
					high = mid;
				}
				else
				{
					low = mid + 1;
				}
			}
			// Only the entry at the lower-bound index is compared by reference, so a different Net
			// with the same ID is inserted in front of it.
			if (low < count && ReferenceEquals(_list[low], net))
			{
				return false;
			}
			// low equal to count means every stored ID is smaller.
			if (low >= count)
			{
				_list.Add(net);
			}
			else
			{
				_list.Insert(low, net);
			}
			return true;
		}

		public virtual void AddRange(IEnumerable<Net> nets)
		{
			_list.AddRange(nets);
			Sort();
		}

		public virtual void Add(Net net)
		{
			_list.Add(net);
		}

		public void Sort()
		{
			// List.Sort is not stable, so Nets with equal IDs may change their relative order.
			_list.Sort(delegate(Net o1, Net o2)
			{
				int iD = o1.ID;
				return iD.CompareTo(o2.ID);
			});
		}

		public virtual bool Remove(Net net)
		{
			int id = net.ID;
			int low = 0;
			int count = _list.Count;
			int high = count;
			while (low < high)
			{
				int mid = low + (high - low) / 2;
				if (_list[mid].ID >= id)
				{
					high = mid;
				}
				else
				{
					low = mid + 1;
				}
			}
			// The Net is removed only when this exact instance sits at the lower-bound index.
			if (low < count && ReferenceEquals(_list[low], net))
			{
				_list.RemoveAt(low);
				return true;
			}
			return false;
		}

		public virtual void Clear()
		{
			_list.Clear();
		}

		public IEnumerator<Net> GetEnumerator()
		{
			return _list.GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return _list.GetEnumerator();
		}

		/// <summary>
		/// Uses the same ascending-ID ordering as Sort.
		/// </summary>
		internal static int CompareIIDByID(Net obj1, Net obj2)
		{
			int iD = obj1.ID;
			return iD.CompareTo(obj2.ID);
		}
	}
}
