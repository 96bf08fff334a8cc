/*
 * Keeps security rights in a list sorted ascending by RightID and answers lookups, inserts,
 * updates and removals with the same lower-bound binary search. Each right stored through Set, Add
 * or Read is subscribed to. Its state changes set the collection's UpdateRequired, which raises
 * StateChanged, and its value changes are passed on through RightValueChanged. Many public methods
 * are aliases that route to Set, Remove, RemoveAt, Get or OnRightValueChanged. Write streams a
 * version short, an Int32 count and then each right in list order, and Read reads that layout
 * back, so a written collection comes back already sorted.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using EVRALIX.Project.Diagnostics;
using EVRALIX.Project.Events;
using EVRALIX.Reports;
using EVRALIX.Serialization;

namespace EVRALIX.Workbench.Configuration
{
    public class SecurityRightsCollection : IEnumerable<SecurityRight>, IDSISerializer
    {
        /// <summary>
        /// Backing delegate for StateChanged, kept in a field so OnUpdateStateChanged and Clear can
        /// reach its invocation list directly.
        /// </summary>
        private EventHandler UpdateStateChanged;
        public event EventHandler StateChanged
        {
            add { UpdateStateChanged += value; }
            remove { UpdateStateChanged -= value; }
        }
        private void OnUpdateStateChanged(EventArgs e)
        {
            if (UpdateStateChanged != null)
                UpdateStateChanged(this, e);
        }
        private SecurityRightValueChangedHandler SecurityRightValueChanged;
        public event SecurityRightValueChangedHandler RightValueChanged
        {
            add { SecurityRightValueChanged += value; }
            remove { SecurityRightValueChanged -= value; }
        }
        /// <summary>
        /// Raises RightValueChanged with this collection as sender, whereas
        /// right_SecurityRightValueChanged passes on the right that raised the event.
        /// </summary>
        public void OnRightValueChanged(bool valueChanged)
        {
            SecurityRightValueChangedHandler handler = SecurityRightValueChanged;
            if (handler != null)
                handler(this, new SecurityRightValueChangedArgs(valueChanged));
        }
        /// <summary>
        /// Read once when the type is initialised and written at the head of every Write.
        /// </summary>
        private static readonly short FILEVER = (short)ResourceArrays.GetInt32Element(5);
        private bool _updateRequired;
        public bool UpdateRequired
        {
            get { return _updateRequired;}
            // StateChanged fires on every assignment, even when the value does not change, for
            // example setting true while it is already true.
            set {
                _updateRequired = value;
                OnUpdateStateChanged(EventArgs.Empty);
            }
        }
        /// <summary>
        /// Clears the flag through the field, so no StateChanged is raised, then asks each stored
        /// right to clear its own flag.
        /// </summary>
        public void Reset()
        {
            _updateRequired = false;

            foreach (var r in _list)
                r.ClearUpdateRequired();
        }
        /// <summary>
        /// Subscribed to every stored right, so a change in any right's update state marks the
        /// whole collection, which in turn raises StateChanged.
        /// </summary>
        private void right_UpdateStateChanged(object sender, EventArgs e)
        {
            UpdateRequired = true;
        }
        private void right_SecurityRightValueChanged(object sender, SecurityRightValueChangedArgs e)
        {
            if (SecurityRightValueChanged != null)
                SecurityRightValueChanged(sender, e);
        }
        private List<SecurityRight> _list;
		/// <summary>
		/// Initializes a new instance of the <see cref="SecurityRightsCollection"/> class.
		/// </summary>
		public SecurityRightsCollection()
		{
            _list = new List<SecurityRight>();
		}

        /// <summary>
        /// Unsubscribes every listener of both events by walking each invocation list. The stored
        /// rights and the collection's subscriptions to them stay in place. With false nothing is
        /// done.
        /// </summary>
        public void Clear(bool removeHandlers)
        {
            if (!removeHandlers)
                return;

            if (UpdateStateChanged != null)
            {
                foreach (Delegate d in UpdateStateChanged.GetInvocationList())
                    StateChanged -= (EventHandler)d;
            }
            if (SecurityRightValueChanged != null)
            {
                foreach (Delegate d in SecurityRightValueChanged.GetInvocationList())
                    RightValueChanged -= (SecurityRightValueChangedHandler)d;
            }
        }
        public void Clear()
        {
            Clear(true);
            GC.SuppressFinalize(this);
        }
        /// <summary>
        /// Direct positional access. An index outside 0..Count-1 throws from the list, unlike
        /// RemoveAt, which ignores it.
        /// </summary>
        public SecurityRight this[int index]
        {
            get
            {
                return _list[index];
            }
        }
        /// <summary>
        /// Resets each right before dropping it, then marks the collection, which raises
        /// StateChanged once.
        /// </summary>
        public void RemoveAll()
        {
            foreach (var r in _list)
            {
                r.Reset();
            }
            _list.Clear();
            UpdateRequired = true;
        }
        public int Count
        {
            get { return _list.Count; }
        }
		/// <summary>
		/// Removes the specified index.
		/// </summary>
		/// <param name="index">The index.</param>
		public void RemoveAt(int index)
		{
			// Out-of-range indexes, including any index on an empty collection, are ignored
			// silently.
			if(index < 0 || index >= _list.Count)
				return;

            _list[index].Reset();
			_list.RemoveAt(index);
		}
		/// <summary>
		/// Updates the right with the same ID, or inserts the specified right.
		/// </summary>
		/// <param name="right">The right.</param>
		public void Set(SecurityRight right, bool suspendUpdate, bool valueChanged, bool notify)
		{
            // Updates the stored right when one already has this RightID, and inserts the argument
            // otherwise. On the update path suspendUpdate, valueChanged and notify are handed to
            // the stored right's Update. On insert, notify and valueChanged only control the event
            // raised at the end.
            int low = 0, high = Count;
			ushort right_id = right.RightID;

			while ( low < high )
			{
				// Lower-bound binary search. It ends with low at the first entry whose RightID is
				// not less than the key. With IDs [3,7,9] and key 8: mid=1 (7<8) gives low=2, then
				// mid=2 (9>=8) gives high=2, so 8 goes at index 2, before 9. Every lookup here relies
				// on _list being sorted ascending by RightID with no duplicates.
				int mid = low + (high - low) / 2;
                if (_list[mid].RightID < right_id)
                    low = mid + 1;
                else
                    high = mid;
			}
            if (low < Count && _list[low].RightID == right_id)
            {
                // The stored entry keeps its identity and only receives right.Value; the argument
                // object is neither stored nor subscribed.
                _list[low].Update(right.Value, suspendUpdate, valueChanged, notify);
                return;
            }
			else
			{
                // Subscribing before the right enters the list means any later change of the
                // stored instance reaches this collection.
                right.StateChanged += new EventHandler(right_UpdateStateChanged);
                right.RightValueChanged += new SecurityRightValueChangedHandler(right_SecurityRightValueChanged);
                // When low equals Count the right is appended. Otherwise Insert shifts the later
                // entries up by one, which keeps the ascending order.
                if (low == Count)
                    _list.Add(right);
                else
                    _list.Insert(low, right);
                UpdateRequired = true;
			}
            // Only reached on insert. The event argument carries valueChanged.
            if (notify)
            {
                if (SecurityRightValueChanged != null)
                    SecurityRightValueChanged(right, new SecurityRightValueChangedArgs(valueChanged));
            }
		}
        /// <summary>
        /// These three overloads are plain aliases of Set with the same arguments.
        /// </summary>
        public void SetSecurityRight(SecurityRight right, bool suspendUpdate, bool valueChanged, bool notify) => Set(right, suspendUpdate, valueChanged, notify);
        public void Add(SecurityRight right, bool suspendUpdate, bool valueChanged, bool notify) => Set(right, suspendUpdate, valueChanged, notify);
        public void AddSecurityRight(SecurityRight right, bool suspendUpdate, bool valueChanged, bool notify) => Set(right, suspendUpdate, valueChanged, notify);
        /// <summary>
        /// Takes the value of right into this collection; true when that changed anything.
        /// </summary>
        public bool SetSecurityRight(SecurityRight right)
        {
            // Returns false without touching anything when an entry exists with the same Allowed
            // state.
            SecurityRight existing = Get(right.RightID);
            if (existing != null && existing.Allowed == right.Allowed)
                return false;
            // For a new RightID, right.Clone() is stored in place of the caller's object. For an
            // existing one, the stored right is updated from right.Value with valueChanged true
            // and notify false, so Set itself raises no RightValueChanged here.
            Set(existing == null ? right.Clone() : right, false, true, false);
            return true;
        }
        public bool RemoveSecurityRight(SecurityRight right, bool valueChanged) => Remove(right, valueChanged);
        public void RemoveSecurityRight(int index) => RemoveAt(index);
        /// <summary>
        /// Only raises RightValueChanged, with notify passed as the valueChanged flag; nothing is
        /// recomputed.
        /// </summary>
        public void DetermineAppliedRights(bool notify) => OnRightValueChanged(notify);
        public SecurityRight GetSecurityRightfromRightsID(ushort right) => Get(right);
        public SecurityRight GetRight(ushort right) => Get(right);
        /// <summary>
        /// Marks the collection and every right as needing an update.
        /// </summary>
        public void SetUpdateRquired()
        {
            // Marks each right first and the collection flag last, which raises StateChanged.
            foreach (var r in _list)
                r.UpdateRequired = true;
            UpdateRequired = true;
        }
        /// <summary>
        /// Inserts like Set but refuses duplicates. With IDs [3,7,9], adding 7 ends at low=1 on a
        /// matching ID and returns false. The stored right is left untouched and no
        /// RightValueChanged is raised.
        /// </summary>
        public bool Add(SecurityRight right)
        {
            int low = 0, high = Count;
            ushort right_id = right.RightID;

            while (low < high)
            {
                int mid = low + (high - low) / 2;
                if (_list[mid].RightID < right_id)
                    low = mid + 1;
                else
                    high = mid;
            }
            if (low < Count && _list[low].RightID == right_id)
                return false;
            right.StateChanged += new EventHandler(right_UpdateStateChanged);
            right.RightValueChanged += new SecurityRightValueChangedHandler(right_SecurityRightValueChanged);
            if (low == Count)
                _list.Add(right);
            else
                _list.Insert(low, right);
            UpdateRequired = true;
            return true;
        }
        /// <summary>
        /// Matches by RightID, not by reference, so any right carrying the same ID removes the
        /// stored one.
        /// </summary>
        public bool Remove(SecurityRight right, bool valueChanged)
        {
            int low = 0, high = Count;
            ushort right_id = right.RightID;

            while (low < high)
            {
                int mid = low + (high - low) / 2;
                if (_list[mid].RightID < right_id)
                    low = mid + 1;
                else
                    high = mid;
            }
            if (low < Count && _list[low].RightID == right_id)
            {
                // Newly built delegates over the same target and method compare equal to the ones
                // added in Set, Add or Read, so these lines detach the stored right's
                // subscriptions.
                _list[low].StateChanged -= new EventHandler(right_UpdateStateChanged);
                _list[low].RightValueChanged -= new SecurityRightValueChangedHandler(right_SecurityRightValueChanged);
                _list.RemoveAt(low);
                UpdateRequired = true;
                // Fires on every successful removal, with the collection rather than the removed
                // right as sender.
                if (SecurityRightValueChanged != null)
                    SecurityRightValueChanged(this, new SecurityRightValueChangedArgs(valueChanged));

            }
            else
                return false;
            return true;
        }

        /// <summary>
        /// Each enum overload casts its value to ushort and looks it up as a RightID.
        /// </summary>
        public SecurityRight Get(ProjectRights right)
        {
            return Get((ushort)right);
        }
        public SecurityRight Get(MenuRights right)
        {
            return Get((ushort)right);
        }
        public SecurityRight Get(ToolbarRights right)
        {
            return Get((ushort)right);
        }
        public SecurityRight Get(ViewRights right)
        {
            return Get((ushort)right);
        }
        /// <summary>
        /// Returns null when the ID is absent. With IDs [3,7,9] and key 4, the search ends at
        /// low=1, where 7 is not 4, so null comes back. A key above 9 ends at low=Count.
        /// </summary>
        public SecurityRight Get(ushort right)
        {
            int low = 0, mid = 0, high = Count;
            ushort right_id = right;

            while (low < high)
            {
                mid = low + (high - low) / 2;
                if (_list[mid].RightID < right_id)
                    low = mid + 1;
                else
                    high = mid;
            }
            if (low < Count)
            {
                if (_list[low].RightID == right_id)
                    return _list[low];
            }
            return null;
        }
        public bool IsAllowed(SecurityRight right)
        {
            return IsAllowed(right.RightID);
        }
        public bool IsAllowed(ushort rightId)
        {
            // Uses the same lower-bound search as Get and differs only in turning a hit into its
            // Allowed state.
            int low = 0, mid = 0, high = Count;
            ushort right_id = rightId;

            while (low < high)
            {
                mid = low + (high - low) / 2;
                if (_list[mid].RightID < right_id)
                    low = mid + 1;
                else
                    high = mid;
            }
            // A stored right answers with its Allowed state; an absent right counts as denied.
            if (low < Count)
            {
                if (_list[low].RightID == right_id)
                    return _list[low].Allowed;
            }
            return false;
        }
		/// <summary>
		/// Returns an enumerator that iterates through the collection.
		/// </summary>
		/// <returns>
		/// A <see cref="T:System.Collections.Generic.IEnumerator`1"/> that can be used to iterate through the collection.
		/// </returns>
		public IEnumerator<SecurityRight> GetEnumerator()
		{
			// Enumerates in ascending RightID order. Changing the collection during a foreach
			// makes the list enumerator throw.
			return _list.GetEnumerator();
		}

		/// <summary>
		/// Returns an enumerator that iterates through a collection.
		/// </summary>
		/// <returns>
		/// An <see cref="T:System.Collections.IEnumerator"/> object that can be used to iterate through the collection.
		/// </returns>
		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
		{
			return _list.GetEnumerator();
		}
		/// <summary>
		/// Read the serialized data from the Serialization.ProjectReader to the current instance.
		/// </summary>
		/// <param name="reader">The data stream reader.</param>
		public void Read(ProjectReader reader)
		{
            // The leading version short is consumed first, then current entries are dropped from
            // the list.
            short version = reader.ReadShort();

            _list.Clear();
            SecurityRight target;
            int count = reader.ReadInt();
            // Entries are appended in stream order without sorting, so lookups depend on the
            // stream holding ascending, distinct RightIDs, as Write produces. Null objects are
            // skipped, so Count can end below the stored count.
            _list.Capacity = count;
			for(int i = 0; i < count; i++)
			{
                target = reader.ReadObject<SecurityRight>();
                if (target != null)
                {
                    target.StateChanged += new EventHandler(right_UpdateStateChanged);
                    target.RightValueChanged += new SecurityRightValueChangedHandler(right_SecurityRightValueChanged);
                    _list.Add(target);
                }
			}
		}
		/// <summary>
		///  Saves the current instance by the specified ProjectWriter.
		/// </summary>
		/// <param name="writer">An object of ProjectWriter will be used to serialize the current instance.</param>
		/// <returns>The size of the serialized data in byte.</returns>
		public int Write(ProjectWriter writer)
		{
			// Writes the version short, then the Int32 count, then each right in its own format.
			EVRALIXSerializableWriter.Write(writer,FILEVER);
            int i;
            int count = _list.Count;
            int size = 0;
 			writer.Write(count);
            for (i = 0; i < count; i++)
            {
                size += _list[i].Write(writer);
            }
			// The returned size is the four bytes of the count plus the size each right reports.
			return sizeof(Int32) + size;
		}
        /// <summary>
        /// Copies only RightID and Allowed into new rights, in the same sorted order. The copies
        /// get no subscriptions, so their changes do not reach the clone's UpdateRequired or its
        /// events.
        /// </summary>
        public SecurityRightsCollection Clone()
        {
            SecurityRightsCollection collect = new SecurityRightsCollection();
            foreach (var r in _list)
            {
                collect._list.Add(new SecurityRight(r.RightID, r.Allowed));
            }
            return collect;
        }
    }
}
