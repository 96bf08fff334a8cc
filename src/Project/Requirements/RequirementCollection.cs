/*
 * Keeps an ordered list of Requirement items and tracks through UpdateRequired whether the set
 * needs an update. The flag is set when items are added, removed or replaced, and when a hooked
 * item reports that it needs one. Each change of the flag raises StateChanged, and list edits
 * through Add, RemoveAt and SetItem raise CollectionChanged, so owners can follow both. Items come
 * in either through Add, which marks the collection, or through the XML and binary readers, which
 * add quietly and only hook the item's StateChanged. Write emits a version short, a count and each
 * item in order; ReleaseResources drops every subscriber, then disposes and clears the items.
 */
using System;
using System.Collections;
using System.Xml;
using EVRALIX.Serialization;
using EVRALIX.Project.Diagnostics;
using EVRALIX.Xml;

namespace EVRALIX.Project.Requirements
{
    public sealed class RequirementCollection : CollectionBase, IDSISerializer, IDisposable, IEnumerable
    {
        public event EventHandler StateChanged;

        #region OnUpdateStateChanged
        private void OnUpdateStateChanged(EventArgs e)
        {
            if (StateChanged != null)
                StateChanged(this, e);
        }
        #endregion

		#region UpdateRequired
        private bool updateRequired;
        /// <summary>
        /// The setter raises StateChanged only on a real transition, so setting true when the flag
        /// is already true raises nothing.
        /// </summary>
        public bool UpdateRequired
        {
            get { return updateRequired;}
            set 
            { 
                if ( updateRequired != value )
                {
                    updateRequired = value;
                    this.OnUpdateStateChanged( System.EventArgs.Empty );
                }
            }
        }
        #endregion

        #region InitializeItems
        /// <summary>
        /// Assigns the backing field rather than the property, so no StateChanged fires here even
        /// if the flag was false; it then walks the items from last to first, asking each to reset
        /// its own flag.
        /// </summary>
        public void InitializeItems()
        {
            updateRequired = true;

            int i = this.List.Count;
            while (--i >= 0)
            {
                ((Requirement)this.List[i]).ResetUpdateRequired();
            }
        }
        #endregion

        #region constructor
		public RequirementCollection()
		{
            InitializeItems();
		}
        #endregion

        #region Dispose
        public void Dispose()
        {
            ReleaseResources(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// With disposing false nothing happens. Otherwise each subscriber is removed using a copy
        /// of the invocation list, so the loop is not disturbed as handlers are taken off.
        /// </summary>
        public void ReleaseResources(bool disposing)
        {
            if (disposing == false)
                return;

            // Explicitly dispose
            if (StateChanged != null)
            {
                Delegate[] invkList = StateChanged.GetInvocationList();

                for (int i = 0; i < invkList.Length; ++i)
                {
                    EventHandler handler = (EventHandler)invkList[i];

                    this.StateChanged -= handler;
                }
            }

            if (CollectionChanged != null)
            {
                Delegate[] invkList = CollectionChanged.GetInvocationList();

                for (int i = 0; i < invkList.Length; ++i)
                {
                    EventHandler handler = (EventHandler)invkList[i];

                    this.CollectionChanged -= handler;
                }
            }

            // Remove and dispose children
            foreach (Requirement requirement in this.List)
            {
                requirement.Dispose();
            }

            this.List.Clear();
        }
        #endregion

        #region this[]
        public Requirement this[int index]
        {
            get
            {
                return (Requirement)List[index];
            }
        }
        #endregion

        #region events

        public event EventHandler CollectionChanged;

        private void OnCollectionChanged(EventArgs e)
        {
            if (CollectionChanged != null)
                CollectionChanged(this, e);
        }
        #endregion

        #region Write/Read routines
        #region Load
        public void ReadRequirementXml(MlReader reader, string párent)
        {
            // ReadClassData may yield null, in which case nothing is added and no handler is
            // hooked.
            Requirement requirement = reader.ReadClassData<Requirement>(párent);

            if (requirement != null)
            {
                // The item is added without raising CollectionChanged or setting UpdateRequired; the
                // handler is hooked separately below so its state changes still propagate.
                AddInternal(requirement, false);
                requirement.StateChanged += Requirement_UpdateStateChanged;
            }
        }
        /// <summary>
        /// This handler only ever sets the flag to true. A child clearing its own flag never clears
        /// the collection's flag, which stays set until something assigns false.
        /// </summary>
        private void Requirement_UpdateStateChanged(object sender, EventArgs e)
        {
            if (((Requirement)sender).UpdateRequired)
                UpdateRequired = true;
        }
        #endregion

        #region Write
        public void WriteXml(XmlWriter writer)
        {
            for (int i = 0; i < List.Count; ++i)
            {
                ((Requirement)List[i]).WriteXml(writer);
            }
        }
        #endregion

        #region FILEVER
        private static readonly short FILEVER = 5;
        #endregion

        #region Read
        /// <summary>
        /// Reads an item count, then that many Requirement objects, appending them in stored order.
        /// </summary>
        public void Read(ProjectReader reader)
        {
            reader.BeginReadEVRALIXObject();

            int Count = reader.ReadInt32();

            for (int i = 0; i < Count; ++i)
            {
                // Items read from a binary file are added without raising ContentChanged or setting
                // UpdateRequired; the handler is hooked separately so their state changes still propagate.
                Requirement requirement = reader.ReadObject<Requirement>();
                AddInternal(requirement, false);
                requirement.StateChanged += Requirement_UpdateStateChanged;
            }
        }
        #endregion

        #region Write
        /// <summary>
        /// Returns a byte count: 2 for the version short plus 4 for the int count plus whatever
        /// WriteObject reports per item. For example, three items of 10 bytes each give 2 + 4 + 30
        /// = 36.
        /// </summary>
        public int Write(ProjectWriter writer)
        {
            int totalWritten = 0;

            int Count = List.Count;

            writer.WriteShort(FILEVER);

            writer.Write(Count);

            for (int i = 0; i < Count; ++i)
            {
                totalWritten += writer.WriteObject((Requirement)this.List[i]);
            }

            return sizeof(short) + sizeof(int) + totalWritten;
        }
        #endregion
        #endregion

        #region List Work
        #region Add
        public void Add(Requirement aRequirement)
        {
            AddInternal(aRequirement, true);
        }

        /// <summary>
        /// With assignOwner true, CollectionChanged is raised before the item is hooked and before
        /// the flag is set.
        /// </summary>
        public void AddInternal(Requirement aRequirement, bool assignOwner)
        {
            List.Add(aRequirement);

            // When false, only the list grows: no CollectionChanged, no state hook, no
            // UpdateRequired. Loaders use this so reading a file does not mark the project dirty.
            if (assignOwner)
            {
                OnCollectionChanged(System.EventArgs.Empty);
                aRequirement.StateChanged += Requirement_UpdateStateChanged;
                UpdateRequired = true;

            }
        }
        #endregion

        #region Remove
        public bool Remove(Requirement aRequirement)
        {
            // The lookup relies on the list's own equality test, so a requirement not in the list
            // returns false and raises no events.
            int index = List.IndexOf(aRequirement);

            if (index >= 0)
            {
                RemoveAt(index);
                return true;
            }

            return false;
        }
        #endregion

        #region RemoveAt
        /// <summary>
        /// Declared with new, so it hides the CollectionBase method; the unhook, event and flag
        /// steps run only when it is called through this type. An index outside the list fails on
        /// the cast-and-read line before anything is removed.
        /// </summary>
        public new void RemoveAt(int index)
        {
            Requirement requirement = (Requirement)List[index];
            List.RemoveAt(index);

            // Unhooking after removal keeps later state changes of the removed item from marking
            // this collection.
            requirement.StateChanged -= Requirement_UpdateStateChanged;
            OnCollectionChanged(System.EventArgs.Empty);
            UpdateRequired = true;
        }
        #endregion

        #region Find
        /// <summary>
        /// Scans from the end, so with duplicate IDs the match at the highest index wins. It
        /// returns null when nothing matches or the list is empty.
        /// </summary>
        public Requirement FindById(int ID)
        {
            int i = List.Count;
            Requirement requirement;
            while (--i >= 0)
            {
                requirement = (Requirement)this.List[i];

                if (requirement.ID == ID)
                {
                    return requirement;
                }
            }

            return null;
        }
        #endregion

        #region IndexOf
        public int IndexOf(Requirement aRequirement)
        {
            return List.IndexOf(aRequirement);
        }
        #endregion

        #region SetItem
        /// <summary>
        /// Replaces the entry in place, then hooks the new item and marks the collection. The index
        /// must lie within the current count.
        /// </summary>
        public void SetItem(int index, Requirement aRequirement)
        {
            List[index] = aRequirement;
            aRequirement.StateChanged += Requirement_UpdateStateChanged;
            OnCollectionChanged(System.EventArgs.Empty);
            UpdateRequired = true;
        }
        #endregion

        #region ICollection members
        IEnumerator IEnumerable.GetEnumerator()
        {
            return List.GetEnumerator();
        }
        #endregion
        #endregion




	}
}
