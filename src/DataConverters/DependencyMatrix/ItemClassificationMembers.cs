/*
 * Holds a named group of Classification members, kept sorted by ID without duplicate IDs, and
 * tracks whether the group needs an update. Setters, member state changes and clearing set the
 * UpdateRequired flag, and adding or clearing members raises MembersChanged. ReadFromXml handles
 * one attribute or child per call, and WriteXml emits a CMembers element. DisposeAll detaches all
 * subscribers and disposes the members.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using EVRALIX.Project.Design;
using EVRALIX.Xml;

namespace EVRALIX.DataConverters.DependencyMatrix
{
    class ItemClassificationMembers
    {
       public event EventHandler MembersChanged;
        protected virtual void OnCollectionChanged(EventArgs e)
        {
            MembersChanged?.Invoke(this, e);
        }
      public event EventHandler StateChanged;
        private void OnUpdateStateChanged(EventArgs e)
        {
            StateChanged?.Invoke(this, e);
        }

        private int _id;
        public int ID
        {
            get { return _id; }
            set
            {
                // Assigning the same value returns early, so it neither marks the group dirty nor
                // raises StateChanged.
                if (_id == value) return;
                _id = value;
                UpdateRequired = true;
            }
        }

        private string _name;
        public string Name
        {
            get { return _name; }
            set
            {
                if (_name == value) return;
                _name = value;
                UpdateRequired = true;
            }
        }

        private string _description;
        public string Description
        {
            get { return _description; }
            set
            {
                if (_description == value) return;
                _description = value;
                UpdateRequired = true;
            }
        }

        /// <summary>
        /// The setter raises StateChanged only when the value actually flips, so repeated
        /// assignments of true notify subscribers once.
        /// </summary>
        private bool updateRequired;
        public bool UpdateRequired
        {
            get { return updateRequired; }
            set
            {
                if (updateRequired == value) return;
                updateRequired = value;
                OnUpdateStateChanged(EventArgs.Empty);
            }
        }

        /// <summary>
        /// Writes the backing field directly, so the flag becomes false without StateChanged being
        /// raised.
        /// </summary>
        public void MarkUpdateRequired()
        {
            updateRequired = false;
        }

        private List<Classification> _members;
        /// <summary>
        /// A state change in any subscribed member marks the whole group as needing an update.
        /// </summary>
        private void Object_UpdateStateChanged(object sender, EventArgs e)
        {
            UpdateRequired = true;
        }

        public ItemClassificationMembers()
        {
            _id = 0;
            _name = null;
            _description = null;
            _members = new List<Classification>();
        }


        private bool disposedValue;

        /// <summary>
        /// Removes every handler from both events before clearing the members, so the notifications
        /// raised inside ClearMembers reach no subscriber. The flag turns later calls into no-ops.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!this.disposedValue)
            {
                if (disposing)
                {
                    if (this.MembersChanged != null)
                    foreach (var d in MembersChanged.GetInvocationList())
                        this.MembersChanged -= (EventHandler) d;
                    if (this.StateChanged != null)
                    foreach (var d in this.StateChanged.GetInvocationList())
                        this.StateChanged -= (EventHandler) d;
                    this.ClearMembers();
                }
            }

            this.disposedValue = true;
        }

        public void DisposeAll()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Null entries are skipped. Each other member is unsubscribed and disposed before the list
        /// is emptied, then MembersChanged fires and the group is marked dirty, even if the list
        /// was already empty.
        /// </summary>
        public void ClearMembers()
        {
            var itemCount = _members.Count;
            for (var i = 0; i < itemCount; i++)
            {
                var disposeMember = _members[i];
                if (disposeMember == null) continue;
                disposeMember.StateChanged -= Object_UpdateStateChanged;
                disposeMember.Dispose();
            }

            _members.Clear();
            OnCollectionChanged(EventArgs.Empty);
            UpdateRequired = true;
        }

        public void AddMember(Classification a, bool d)
        {
            if (a == null) return;
            var i = a.ID;
            // insertion sort
            int start = 0, mid, end = _members.Count;
            while (start < end)
            {
                mid = start + (end - start) / 2;
                if (_members[mid].ID < i) start = mid + 1;
                else end = mid;
            }

            // A member whose ID is already present is dropped without being subscribed or raising
            // a notification. For example, adding ID 5 to 2, 5, 9 stops at index 1 and returns.
            if (!(start < _members.Count && _members[start].ID == i))
            {
                if (start == _members.Count) _members.Add(a);
                else _members.Insert(start, a);
            }
            else return;

            a.StateChanged += Object_UpdateStateChanged;

            // Passing false, as XML loading does, adds and subscribes the member silently without
            // marking the group dirty.
            if (d)
            {
                UpdateRequired = true;

                OnCollectionChanged(EventArgs.Empty);
            }
        }

        /// <summary>
        /// Handles one XML attribute or child named by d and returns false for unknown names.
        /// Fields are set directly, so loading does not mark the group as changed. Loaded members
        /// are inserted in ID order, skipping duplicate IDs, and subscribed for state changes.
        /// </summary>
        public bool ReadFromXml(MlReader a, string d)
        {
            switch (d)
            {
                case "id":
                    _id = (int) a.ReadValueByType(d);
                    break;
                case "nm":
                    _name = (string) a.ReadValueByType(d);
                    break;
                case "des":
                    _description = (string) a.ReadValueByType(d);
                    break;
                case "mem":
                    var classData = a.ReadClassData<Classification>(d);
                    if (classData != null)
                        this.AddMember(classData, false);
                    break;
                default:
                    return false;
            }

            return true;
        }

        /// <summary>
        /// Writes nm even when it is null, omits des when null or empty, writes id last, and then
        /// nests each member's own XML in ID order.
        /// </summary>
        public void WriteXml(System.Xml.XmlWriter a)
        {
            a.WriteStartElement("CMembers");
            a.WriteAttributeString("nm", _name);
            if (!string.IsNullOrEmpty(_description))
                a.WriteAttributeString("des", _description);
            a.WriteAttributeString("id", _id.ToString());

            foreach (var aMember in _members)
                aMember.WriteXml(a);

            a.WriteEndElement();
        }
    }
}
