using System;
using System.Collections.Generic;
using System.Xml;

using EVRALIX.Serialization;
using EVRALIX.Xml;

namespace EVRALIX.Project.Instructions
{
    /// <summary>
    /// A collection of Redline objects.
    /// </summary>
    public sealed class RedlineCollection : IDSISerializer
    {
        /// <summary>
        /// The list is only read and written through this class so that every item in it carries
        /// the Redline_UpdateStateChanged handler; adding to it directly would miss that
        /// subscription.
        /// </summary>
        private List<Redline> redlines;

        public event EventHandler StateChanged;
        private bool updateRequired;
        /// <summary>
        /// StateChanged is raised only when the value actually flips, so setting true twice
        /// notifies once.
        /// </summary>
        public bool UpdateRequired { get { return updateRequired; } set { if (updateRequired != value) { updateRequired = value; OnUpdateStateChanged(EventArgs.Empty); } } }
        private void OnUpdateStateChanged(EventArgs e)
        {
            if (StateChanged != null)
            {
                StateChanged(this, e);
            }
        }

        public RedlineCollection()
        {
            redlines = new List<Redline>();
            // The list is still empty here, so this call only clears the flag without raising
            // StateChanged.
            Reset();
        }

        /// <summary>
        /// Clears the update state of the collection and marks each Redline as requiring an update.
        /// </summary>
        public void ResetContentState() => Reset();

        public void Reset()
        {
            // The backing field is cleared directly, so no StateChanged event is raised when the
            // flag goes from true to false.
            updateRequired = false;
            for (int i = redlines.Count - 1; i >= 0; i--)
            {
                redlines[i].RequireUpdate();
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Detaches all handlers of the StateChanged event.
        /// </summary>
        /// <param name="disposing">When set to true, the handlers are detached.</param>
        public void Dispose(bool disposing)
        {
            // Unsubscribing each delegate from the invocation list leaves StateChanged null, so
            // this collection no longer holds a reference to its listeners.
            if (disposing && StateChanged != null)
            {
                Delegate[] handlers = StateChanged.GetInvocationList();
                for (int i = 0; i < handlers.Length; i++)
                {
                    StateChanged -= (EventHandler)handlers[i];
                }
            }
        }

        /// <summary>
        /// Gets the Redline at the specified index in the collection.
        /// </summary>
        public Redline this[int index]
        {
            get { return redlines[index]; }
        }

        /// <summary>
        /// Populates this instance from an MlReader instance.
        /// </summary>
        /// <param name="reader">The MlReader instance.</param>
        /// <param name="nodeName">The name of the Xml node to read from. The node must represent
        /// an instance of this type.</param>
        public void ReadXml(MlReader reader, string nodeName)
        {
            // Items read from XML are attached here without setting UpdateRequired, so loading a
            // document does not mark it as changed.
            Redline r = reader.ReadClassData<Redline>(nodeName);
            r.StateChanged += new EventHandler(Redline_UpdateStateChanged);
            redlines.Add(r);
        }

        private void Redline_UpdateStateChanged(object sender, EventArgs e)
        {
            // Only a Redline that now requires an update propagates to the collection; a Redline
            // clearing its own flag never clears the collection flag.
            if (((Redline)sender).UpdateRequired)
            {
                UpdateRequired = true;
            }
        }

        /// <summary>
        /// Outputs the contents of this instance as Xml.
        /// </summary>
        /// <param name="writer">The XmlWriter to write to.</param>
        public void Export(XmlWriter writer) => WriteXml(writer);

        public void WriteXml(XmlWriter writer)
        {
            int count = redlines.Count;
            for (int i = 0; i < count; i++)
                redlines[i].WriteXml(writer);
        }

        #region IDSISerializer Members

        public void Read(ProjectReader reader)
        {
            // The version is consumed only to keep the stream aligned; all versions are read the
            // same way.
            reader.ReadShort(); // Read and ignore the file version.
            // The list is replaced wholesale and each loaded item gets the StateChanged handler, so
            // later changes to them set UpdateRequired.
            redlines = reader.ReadList<Redline>();
            for (int i = 0; i < redlines.Count; i++)
            {
                redlines[i].StateChanged += new EventHandler(Redline_UpdateStateChanged);
            }
        }

        private static readonly short FILEVER = 2;

        public int Write(ProjectWriter writer)
        {
            int fileSize = 0;

            writer.WriteShort(FILEVER);
            fileSize += writer.WriteList<Redline>(redlines);

            // The returned size counts the list bytes plus the two-byte version written first.
            return fileSize + sizeof(short);
        }

        #endregion

        #region List Wrapper

        public int Capacity
        {
            get
            {
                return redlines.Capacity;
            }
            set
            {
                redlines.Capacity = value;
            }
        }

        public int Count
        {
            get
            {
                return redlines.Count;
            }
        }

        /// <summary>
        /// Adds an item to the collection.
        /// </summary>
        /// <param name="item">The item to be added.</param>
        public void Add(Redline item)
        {
            Add(item, true);
        }

        /// <summary>
        /// Adds an item to the collection.
        /// </summary>
        /// <param name="item">The item to be added.</param>
        /// <param name="setUpdateRequired">When set to true, UpdateRequired property is set.</param>
        public void Add(Redline item, bool setUpdateRequired)
        {
            redlines.Add(item);
            item.StateChanged += new EventHandler(Redline_UpdateStateChanged);
            if (setUpdateRequired)
            {
                UpdateRequired = true;
            }
        }

        /// <summary>
        /// Removes the first occurrence of a specific item of the collection.
        /// </summary>
        /// <param name="item">The Redline object to be removed.</param>
        /// <returns>Returns true if an object was removed. Otherwise returns false.</returns>
        public bool Remove(Redline item)
        {
            bool result = redlines.Remove(item);
            // The handler is detached and UpdateRequired is set even when the item was not in the
            // list and result is false.
            item.StateChanged -= new EventHandler(Redline_UpdateStateChanged);
            UpdateRequired = true;
            return result;
        }

        /// <summary>
        /// Removes the item of the collection at the specified index.
        /// </summary>
        /// <param name="index">The index of the item to be removed.</param>
        public void RemoveAt(int index)
        {
            // The item is fetched before removal so its handler can still be detached afterwards.
            Redline r = this[index];
            redlines.RemoveAt(index);
            r.StateChanged -= new EventHandler(Redline_UpdateStateChanged);
            UpdateRequired = true;
        }

        /// <summary>
        /// Searches for the specific object and returns the index of its first occurrence 
        /// within the collection.
        /// </summary>
        /// <param name="item">The object to locate.</param>
        /// <returns>Returns the index if the object is found in the list; otherwise returns -1.</returns>
        public int IndexOf(Redline item)
        {
            return redlines.IndexOf(item);
        }

        /// <summary>
        /// Inserts an object to the collection at the specified index.
        /// </summary>
        /// <param name="index">The zero-based index at which item should be inserted.</param>
        /// <param name="item">The object to be inserted.</param>
        public void Insert(int index, Redline item)
        {
            redlines.Insert(index, item);
            item.StateChanged += new EventHandler(Redline_UpdateStateChanged);
            UpdateRequired = true;
        }

        #endregion
    }
}
