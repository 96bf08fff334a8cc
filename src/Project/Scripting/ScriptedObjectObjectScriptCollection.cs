using System;
using System.Collections.Generic;
using EVRALIX.Serialization;
using EVRALIX.Xml;
using System.Xml;

namespace EVRALIX.Project.Scripting
{
    /// <summary>
    /// Holds ObjectScripts kept in ascending ID order with no two sharing an ID, raising
    /// ItemsChanged on edits and StateChanged when UpdateRequired flips.
    /// </summary>
    public class ScriptedObjectObjectScriptCollection : IDSISerializer, IDisposable, IEnumerable<ObjectScript>
    {
        /// <summary>
        /// Fired whenever the UpdateRequired property of the collection changes.
        /// </summary>
        public event EventHandler StateChanged;

        protected void OnUpdateStateChanged(EventArgs e)
        {
            if (StateChanged != null)
                StateChanged(this, e);
        }

        public event EventHandler ItemsChanged;

        protected void OnCollectionChanged(EventArgs e)
        {
            if (ItemsChanged != null)
                ItemsChanged(this, e);
        }

        protected List<ObjectScript> objectScripts;       

        protected bool updateRequired;

        public bool UpdateRequired
        {
            get { return updateRequired; }
            set
            {
                // Only a real change raises StateChanged, so setting true twice notifies once.
                if (updateRequired != value)
                {
                    updateRequired = value;
                    OnUpdateStateChanged(EventArgs.Empty);
                }
            }
        }


        /// <summary>
        /// Clears the pending-update flag without raising StateChanged, then has each script
        /// refresh itself.
        /// </summary>
        public void InitializeItems()
        {
            updateRequired = false;

            for (int i = objectScripts.Count; i-- > 0; )
                objectScripts[i].RefreshScript();
        }

        #region Constructors and Destructors

        public ScriptedObjectObjectScriptCollection()
        {
            objectScripts = new List<ObjectScript>();

            InitializeItems();
        }

        public void Dispose()
        {
            Dispose6(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// With disposing true, every handler on both events is detached before the scripts are
        /// disposed, so no listener hears from a disposed collection.
        /// </summary>
        public void Dispose6(bool disposing)
        {
            if (disposing == true)
            {
                if (StateChanged != null)
                    foreach (Delegate d in StateChanged.GetInvocationList())
                        StateChanged -= (EventHandler)d;

                if (ItemsChanged != null)
                    foreach (Delegate d in ItemsChanged.GetInvocationList())
                        ItemsChanged -= (EventHandler)d;
                // Free other managed objects that implement
                // IDisposable only
                foreach (ObjectScript script in objectScripts)
                    script.Dispose();

            }
        }
        #endregion

        public ObjectScript this[int index] => objectScripts[index];

        #region Xml Functionality

        public void ReadItem(MlReader reader, string itemName)
        {
            // Loaded items go through InsertSorted without marking UpdateRequired, so loading a
            // project does not flag it as changed; a duplicate ID is dropped.
            ObjectScript os = reader.ReadClassData<ObjectScript>(itemName);
            this.InsertSorted(os, false);
        }

        /// <summary>
        /// Any subscribed item reporting a state change marks the whole collection as needing an
        /// update.
        /// </summary>
        private void Item_UpdateStateChanged(object sender, EventArgs e)
        {
            this.UpdateRequired = true;
        }

        public void WriteXml(XmlWriter writer)
        {
            for (int i = 0, count = objectScripts.Count; i < count; i++)
                objectScripts[i].WriteXml(writer, "ObjectScript");
        }

        #endregion

        #region Properties
        /// <summary>
        /// Gets or sets the number of elements the collection can contain.
        /// </summary>
        /// <returns>The number of elements the collection can contain.</returns>
        /// <exception cref="ArgumentOutOfRangeException">Capacity is set to a value that is less than Count.</exception><exception cref="OutOfMemoryException">There is not enough memory available on the system.</exception>
        public int Capacity
        {
            get
            {
                return objectScripts.Capacity;
            }
            set
            {
                objectScripts.Capacity = value;
            }
        }

        /// <summary>
        /// Gets the number of elements actually contained in the collection.
        /// </summary>
        public int Count => objectScripts.Count;

        #endregion


        /// <summary>
        /// Adds an object to the collection, keeping it sorted by ID.
        /// </summary>
        /// <param name="item">The object to be added to the collection</param>
        /// <returns>True if the object is actually added, else it is not (stops duplicates of the same object from being added)</returns>
        public bool AddLinkedScript(ObjectScript item) => Add(item);

        public bool Add(ObjectScript item)
        {
            return InsertSorted(item, true);
        }

        /// <summary>
        /// Adds an object to the collection, keeping it sorted by ID.
        /// </summary>
        /// <param name="item">The object to be added to the collection</param>
        /// <param name="markUpdateRequired">True to set UpdateRequired after the object is added</param>
        /// <returns>True if the object is actually added, else it is not (stops duplicates of the same object from being added)</returns>
        public bool InsertSorted(ObjectScript item, bool markUpdateRequired)
        {
            // Count doubles as the upper bound of the search range below.
            int index = this.objectScripts.Count;

            // Reading ID before the empty check means a null item throws here.
            int itemID = item.ID;
            {
                if (index == 0)
                    objectScripts.Add(item);
                else
                {

                    // Lower-bound binary search: iLB ends at the first position whose ID is not
                    // less than itemID. With IDs 2, 5, 9 and itemID 6, it ends at 2, before 9.
                    int iLB = 0;
                    
                    int iUB = index;
                    int iMid;
                    //binary search
                    while (iLB < iUB)
                    {
                        // Written this way rather than (iLB + iUB) / 2 so the sum cannot overflow.
                        iMid = iLB + (iUB - iLB) / 2;
                        if (objectScripts[iMid].ID < itemID)
                            iLB = iMid + 1;
                        else
                            iUB = iMid;
                    }

                    //if not final test, must be smaller

                    if (iLB >= index)
                    {
                        objectScripts.Insert(iLB, item);
                    }
                    else  // otherwise must match
                    {
                        // An equal ID at the found position means a script with this ID is already
                        // held; nothing changes and no event fires.
                        if (objectScripts[iLB].ID == itemID)
                            return false; //already exists
                        else
                        {
                            objectScripts.Insert(iLB, item);
                        }
                    }
                }
            }

            // Raised only after a real insert; duplicates return earlier.
            OnCollectionChanged(EventArgs.Empty);

            if (markUpdateRequired == true)
                UpdateRequired = true;
            return true;
        }

        /// <summary>
        /// ItemsChanged fires and UpdateRequired is set even when the script was not in the list.
        /// </summary>
        public bool Remove(ObjectScript scriptAction)
        {
            bool b = objectScripts.Remove(scriptAction);
            scriptAction.StateChanged -= new EventHandler(Item_UpdateStateChanged);
            OnCollectionChanged(EventArgs.Empty);

            UpdateRequired = true;
            return b;
        }

        public void RemoveAt(int index)
        {
            Remove(objectScripts[index]);
        }

        public bool Contains(ObjectScript action) => objectScripts.Contains(action);

        public int IndexOf(ObjectScript action)
        {
            return objectScripts.IndexOf(action);
        }

        /// <summary>
        /// Inserts at the index without checking ID order or duplicates, so the sorted, unique rule
        /// is kept only if the caller picks the right spot.
        /// </summary>
        public void SetItem(int index, ObjectScript action)
        {
            objectScripts.Insert(index, action);

            OnCollectionChanged(EventArgs.Empty);

            // Only items added here are subscribed to, so only their state changes set
            // UpdateRequired through Item_UpdateStateChanged.
            action.StateChanged += new EventHandler(Item_UpdateStateChanged);

            UpdateRequired = true;
        }


        #region Serialization


        public void Read(ProjectReader reader)
        {
            // Skips the file version written first by Write.
            reader.ReadInt16();

            // The count must match the number of objects that follow, as Write puts them in.
            int count = reader.ReadInt32();

            for (int i = 0; i < count; i++)
            {
                var os = reader.ReadObject<ObjectScript>();
                this.InsertSorted(os, false);
            }
        }

        // File version

        private static readonly short FILEVER = 5;

        // Write this instance to the supplied stream
        public int Write(ProjectWriter writer)
        {
            // Layout: a short version, an int count, then each script in list order, which is ID
            // order.
            writer.Write(FILEVER);
            int bytes = 0;

            // first write instance data
            int count = objectScripts.Count;
            writer.Write(count);

            for (int i = 0; i < count; i++)
                bytes += writer.WriteObject(objectScripts[i]);

            // Header is 2 + 4 bytes; with two scripts of 10 bytes each this returns 26.
            return sizeof(short) + sizeof(int) + bytes;
        }
        #endregion

        /// <summary>
        /// Adds each script whose action type equals desiredType to the list passed in; nothing is
        /// taken out of this collection.
        /// </summary>
        public void GetScripts(List<ObjectScript> actions, ScriptActionType desiredType) => RemoveByActionType(actions, desiredType);

        public void RemoveByActionType(List<ObjectScript> actions, ScriptActionType desiredType)
        {
            foreach (ObjectScript item in objectScripts)
            {
                // The loop body runs at most once because of the break, so it acts only as a
                // condition check.
                for (ScriptActionType type = item.ScriptAction.type; type == desiredType; )
                {
                    actions.Add(item);
                    break;
                }
            }
        }

        public IEnumerator<ObjectScript> GetScriptEnumerator()
        {
            return objectScripts.GetEnumerator();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return objectScripts.GetEnumerator();
        }

        IEnumerator<ObjectScript> IEnumerable<ObjectScript>.GetEnumerator()
        {
            return objectScripts.GetEnumerator();
        }

        

        /// <summary>
        /// Removes all elements from the collection.
        /// </summary>
        public void Clear()
        {
            // Raises neither event and leaves UpdateRequired unchanged.
            objectScripts.Clear();
        }
    }
}
