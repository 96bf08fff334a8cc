/*
 * Keeps UserRights entries in a list ordered by UserID, found and inserted by binary search, and
 * reads and writes them through the project serializer. InsertRight and Read attach two handlers
 * to each entry they store. An entry's update-state change sets UpdateRequired, which in turn
 * raises StateChanged. An entry's security-right change is re-raised from the collection with the
 * entry as sender. FindRight expects the ascending order that InsertRight keeps.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using EVRALIX.Project.Events;
using EVRALIX.Serialization;

namespace EVRALIX.Workbench.Configuration
{
	public class UserRightsCollection : IEnumerable<UserRights>, IDSISerializer
	{
		/// <summary>
		/// Version that Write puts ahead of the entry count.
		/// </summary>
		private const short FILEVER = 0;

		/// <summary>
		/// Ascending by UserID when filled through InsertRight, because FindRight's binary search
		/// depends on that order.
		/// </summary>
		private List<UserRights> _list = new List<UserRights>();

		public event EventHandler StateChanged;
		private void OnUpdateStateChanged(EventArgs e)
		{
			if (StateChanged != null)
				StateChanged(this, e);
		}

		public event SecurityRightValueChangedHandler SecurityRightValueChanged;

		private bool _updateRequired = false;
		/// <summary>
		/// The setter raises StateChanged on every assignment, even when the value is unchanged.
		/// </summary>
		public bool UpdateRequired
		{
			get
			{
				return _updateRequired;
			}
			set
			{
				_updateRequired = value;
				OnUpdateStateChanged(EventArgs.Empty);
			}
		}
		/// <summary>
		/// Resets the flag without raising StateChanged, unlike the setter.
		/// </summary>
		public void ClearUpdateRequired()
		{
			_updateRequired = false;
		}

		private void right_UpdateStateChanged(object sender, EventArgs e)
		{
			UpdateRequired = true;
		}

		public UserRightsCollection()
		{
		}

		public void ReloadRights()
		{
			DetachStateChangedHandlers(true);
			GC.SuppressFinalize(this);
		}
		/// <summary>
		/// When state is true, this removes every subscriber from StateChanged; false does nothing.
		/// </summary>
		public void DetachStateChangedHandlers(bool state)
		{
			if (state && StateChanged != null)
			{
				Delegate[] dlist = StateChanged.GetInvocationList();
				for (int i = 0; i < dlist.Length; i++)
					StateChanged -= (EventHandler)dlist[i];
			}
		}
		public UserRights this[int index]
		{
			get
			{
				return _list[index];
			}
		}

		/// <summary>
		/// Each entry gets InitializeRights before the list is emptied.
		/// </summary>
		public void ReleaseAllRights()
		{
			foreach (UserRights r in _list)
			{
				r.InitializeRights();
			}

			_list.Clear();
		}

		public void InsertRight(UserRights add)
		{
			//sorts the list and drops duplicate entries
			int count = _list.Count;
			// Lower-bound search, so first ends at the first entry whose UserID is at least id.
			// For IDs 3, 7, 9 and id 8, index 1 gives first=2, then index 2 gives last=2, and 8
			// goes before 9.
			int first = 0, last = count, index;
			int id = add.UserID;
			while (first < last)
			{
				index = first + (last - first) / 2;

				if (_list[index].UserID < id) first = index + 1;
				else last = index;
			}

			if (first < count)
			{
				// For a duplicate ID the existing entry stays and the new one gets no handlers.
				if (_list[first].UserID == id)
					return;
			}

			add.UpdateStateChanged += right_UpdateStateChanged;
			add.SecurityRightValueChanged += userRights_SecurityRightValueChanged;
			if (first == count)
				_list.Add(add);
			else
				_list.Insert(first, add);
		}

		private void userRights_SecurityRightValueChanged(object sender, SecurityRightValueChangedArgs e)
		{
			if (SecurityRightValueChanged != null)
				SecurityRightValueChanged(sender, e);
		}
		/// <summary>
		/// Uses the same search as InsertRight and returns null for an empty list or a missing id.
		/// </summary>
		public UserRights FindRight(int id)
		{
			int count = _list.Count;
			int first = 0, last = count, index;

			while (first < last)
			{
				index = first + (last - first) / 2;

				if (_list[index].UserID < id)
					first = index + 1;
				else
					last = index;
			}

			if (first < count)
			{
				if (_list[first].UserID == id)
					return _list[first];
			}
			return null;
		}

		public IEnumerator<UserRights> GetRightsEnumerator()
		{
			return _list.GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return _list.GetEnumerator();
		}

		IEnumerator<UserRights> IEnumerable<UserRights>.GetEnumerator()
		{
			return _list.GetEnumerator();
		}


		public void Read(EVRALIX.Serialization.ProjectReader reader)
		{
			reader.ReadVersion();

			int count = reader.ReadInt32();
			// A negative count, or one below the entries already held, makes this throw
			// ArgumentOutOfRangeException.
			_list.Capacity = count;

			UserRights item;
			for (int i = 0; i < count; i++)
			{
				// Null results are skipped, so fewer than count entries may be added.
				item = reader.ReadObject<UserRights>();

				if (item != null)
				{
					// Entries loaded from the file get both handlers, and are added in file order
					// without the sort or duplicate check.
					item.UpdateStateChanged += right_UpdateStateChanged;
					item.SecurityRightValueChanged += userRights_SecurityRightValueChanged;

					_list.Add(item);
				}
			}
		}

		public int Write(EVRALIX.Serialization.ProjectWriter writer)
		{
			writer.WriteVersion(FILEVER);

			int count = _list.Count;
			int sz = sizeof(int); //count
			writer.WriteNumber(count); 

			for (int i = 0; i < count; i++)
			{
				sz += writer.WriteObject(this[i]);
			}

			// The 2-byte version, the 4-byte count and each object's size are summed, so two
			// 10-byte entries give 26.
			return sizeof(short) + sz;
		}

	}
}
