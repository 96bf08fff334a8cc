using EVRALIX.Workbench.PopupMessages;
using System;
using System.Collections.Generic;
using System.Collections;
using EVRALIX.Xml;
using System.Xml;

namespace EVRALIX.Project.Overlays
{
    public class OverlayMessageReferenceCollection:IEnumerable<OverlayMessageReference>,IXmlReader,IXmlReaderPostProcessing
    {
        private EventHandler UpdateStateChanged;
        private EventHandler CollectionChanged;

        public event EventHandler StateChanged
        {
            add
            {
                // Lock-free subscribe: the combined delegate is published only if no other thread
                // replaced the field meanwhile; otherwise the loop retries with the newer value.
                EventHandler CurrentHandler = UpdateStateChanged;
                EventHandler TestHandler;
                do
                {
                    TestHandler = CurrentHandler;
                    CurrentHandler = System.Threading.Interlocked.CompareExchange<EventHandler>(ref UpdateStateChanged, TestHandler + value, TestHandler);
                }
                while (CurrentHandler != TestHandler);
            }
            remove
            {
                // Same compare-and-retry loop as add, removing the handler.
                EventHandler CurrentHandler = UpdateStateChanged;
                EventHandler TestHandler;
                do
                {
                    TestHandler = CurrentHandler;
                    CurrentHandler = System.Threading.Interlocked.CompareExchange<EventHandler>(ref UpdateStateChanged, TestHandler - value, TestHandler);
                }
                while (CurrentHandler != TestHandler);
            }
        }

        /// <summary>
        /// The field is read twice, so a handler removed on another thread between the check and
        /// the call can still leave a null to invoke.
        /// </summary>
        private void OnUpdateStateChanged(EventArgs e)
        {
            if (UpdateStateChanged != null)
                UpdateStateChanged(this, e);
        }
        public event EventHandler ItemsChanged
        {
            add
            {
                EventHandler CurrentHandler = CollectionChanged;
                EventHandler TestHandler;
                do
                {
                    TestHandler = CurrentHandler;
                    CurrentHandler = System.Threading.Interlocked.CompareExchange<EventHandler>(ref CollectionChanged, TestHandler + value, TestHandler);
                } while (CurrentHandler != TestHandler);
                return;
            }
            remove
            {
                EventHandler CurrentHandler = CollectionChanged;
                EventHandler TestHandler;
                do
                {
                    TestHandler = CurrentHandler;
                    CurrentHandler = System.Threading.Interlocked.CompareExchange<EventHandler>(ref CollectionChanged, TestHandler - value, TestHandler);
                } while (CurrentHandler != TestHandler);
                return;
            }
        }
        private void OnCollectionChanged(EventArgs e)
        {
            if (CollectionChanged != null)
                CollectionChanged(this, e);
        }

        /// <summary>
        /// used to signal to a data model that an update is required.  Typically this would indicate to the system
        /// that the state of the data model has been changed and the system needs to do a flush / persist or other
        /// required activity for consistency
        /// </summary>
        private bool updateRequired;
        /// <summary>
        /// Every assignment raises StateChanged, even when the value does not change.
        /// </summary>
        public bool UpdateRequired
        {
            get { return updateRequired; }
            // Setting false also raises StateChanged, so listeners should read the value rather
            // than assume it became true.
            set
            {
                updateRequired = value;
                OnUpdateStateChanged(EventArgs.Empty);
            }
        }
        public OverlayMessageReferenceCollection()
        {
            _list = new List<OverlayMessageReference>();
        }
        /// <summary>
        /// Clear raises StateChanged through UpdateRequired but no ItemsChanged, and keeps all
        /// subscribers.
        /// </summary>
        public void Clear()
        {
            ClearItems(false);
            UpdateRequired=true;
        }
        /// <summary>
        /// With scrubModifyControls true, every StateChanged and ItemsChanged subscriber is removed
        /// before the list is emptied. Handlers on the items themselves are never detached here,
        /// and no event is raised.
        /// </summary>
        public void ClearItems(bool scrubModifyControls)
        {
            if (scrubModifyControls)
            {
                if (UpdateStateChanged != null)
                {
                    // The invocation list is copied first, so removing handlers does not disturb
                    // the loop over it.
                    Delegate[] stateDelegates = this.UpdateStateChanged.GetInvocationList();
                    for (int i=0; i < stateDelegates.Length; i++)
                    {
                        EventHandler d = (EventHandler)stateDelegates[i];
                        StateChanged -= d;
                    }
                }

                if (CollectionChanged != null)
                {
                    Delegate[] collectionDelegates = CollectionChanged.GetInvocationList();
                    for (int i=0; i < collectionDelegates.Length; i++)
                    {
                        EventHandler d = (EventHandler)collectionDelegates[i];
                        ItemsChanged -= d;
                    }
                }
            }
            _list.Clear();
        }
        /// <summary>
        /// Indexer into the collection containing the report messages.
        /// </summary>
        /// <param name="index"></param>
        /// <returns></returns>
        public OverlayMessageReference this[int index]
        {
            // Index follows ascending MessageID order, not the order of insertion.
            get { return _list[index]; }
        }
        /// <summary>
        /// returns the number of ReportMessages contained in the collection.
        /// </summary>
        public IEnumerable<OverlayMessageReference> Values => this;

        public int Count
        {
            get { return _list.Count; }
        }
        /// <summary>
        /// suggests a preferred size of the Overlay MessageReference collection.  The collection may need to be 
        /// re-alloc'ed if the number of messages exceeds the size
        /// </summary>
        public int Capacity
        {
            get { return _list.Capacity; }
            // List.Capacity throws if set below Count.
            set { _list.Capacity = value; }
        }
        /// <summary>
        /// returns true if there is a message in the collection with the corresponding messageID
        /// </summary>
        /// <param name="messageID"></param>
        /// <returns></returns>
        public bool ContainsMessageID(int messageID)
        {
            int low, high;
            int size, pivot;

            low = 0;
            size = Count;
            high = Count - 1;

            // Lower-bound search: it stops at the first entry whose MessageID is not less than
            // messageID. With IDs 3, 7, 9 and messageID 7, low moves to 1 and ends there. It
            // relies on the list being sorted by MessageID.
            while (low < high)
            {
                pivot = low + (high - low) / 2;
                if (_list[pivot].MessageID < messageID)
                {
                    low = pivot + 1;
                }
                else
                {
                    high = pivot;
                }
            }
            // After the loop, low can point at a larger ID or, when the list is empty, at index 0
            // with size 0, so both the bounds and the ID are checked before a match is reported.
            if (low < size && _list[low].MessageID == messageID)
                return true;
            else
                return false;
        }
        /// <summary>
        /// returns true if the collection contains the corresponding OverlayMessageReference.  Two references
        /// are found to be equal if they both reference the same MessageID.
        /// </summary>
        /// <param name="message"></param>
        /// <returns></returns>
        public bool Contains(OverlayMessageReference message)
        {
            return ContainsMessageID(message.MessageID);
        }
        /// <summary>
        /// returns true if the collection contains a report message with the same messageID as the corresponding 
        /// EVRALIX.Workbench.PopupMessages.Message.
        /// </summary>
        /// <param name="message"></param>
        /// <returns></returns>
        public bool ContainsMessage(Message message)
        {
            return ContainsMessageID(message.ID);
        }
        /// <summary>
        /// returns the OverlayMessageReference for the corresponding messageID or null
        /// if there are no matching messages
        /// </summary>
        /// <param name="messageID"></param>
        /// <returns>
        /// OverlayMessageReference message
        /// OR
        /// NULL - message with that messageID not found.
        /// </returns>
        public OverlayMessageReference GetByID(int messageID)
        {
            int low, high;
            int size, pivot;

            low = 0;
            size = Count;
            high = Count - 1;

            // Same lower-bound search as ContainsMessageID; the first entry with a matching
            // MessageID is returned, otherwise null.
            while (low < high)
            {
                pivot = low + (high - low) / 2;
                if (_list[pivot].MessageID < messageID)
                {
                    low = pivot + 1;
                }
                else
                {
                    high = pivot;
                }
            }
            if (low < size && _list[low].MessageID == messageID)
                return _list[low];
            else
                return null;
        }
        private List<OverlayMessageReference> _list;
        /// <summary>
        /// adds the message to the collection if no message with the same messageID is present.  
        /// </summary>
        /// <param name="message"></param>
        public void Add(OverlayMessageReference message)
        {
            InsertMessage(message,false);
        }
        /// <summary>
        /// inserts the message at its sorted position unless a message with the same messageID is already present
        /// </summary>
        /// <param name="message"></param>
        /// <param name="notifyListeners"></param>
        /// <returns></returns>
        public bool InsertMessage(OverlayMessageReference message,bool notifyListeners)
        {
            int low, high;
            int size, pivot;

            // The messages are sorted, but if there are only a few messages, this addition will not cause
            // a vast overall in processing to fetch the insertion point.
            low = 0;
            size = Count;
            // High starts at Count rather than Count - 1 so the search can settle one past the
            // last entry; a new highest MessageID then ends with low equal to size and is
            // appended.
            high = Count;

            while(low<high)
            {
                pivot = low + (high-low)/2;
                if(_list[pivot].MessageID<message.MessageID)
                {
                    low = pivot+1;
                }
                else
                {
                    high = pivot;
                }
            }
            // if we found the message in the collection, just leave
            if (low < size && _list[low].MessageID == message.MessageID) return true;
            // if not, insert it at the insertion point
            message.StateChanged += new EventHandler(Message_UpdateStateChange);
            if (low >= size)
                _list.Add(message);
            else
                _list.Insert(low, message);
            // UpdateRequired is set only when the caller asks for it; ItemsChanged is raised for
            // every actual insert. Add passes false, so it marks nothing as needing an update.
            if (notifyListeners)
                UpdateRequired = true;

            OnCollectionChanged(EventArgs.Empty);            
            return true;
        }
        /// <summary>
        /// removes the Overlay Message Reference
        /// </summary>
        /// <param name="message"></param>
        public bool Remove(OverlayMessageReference message)
        {
            // List.Remove matches by the reference type's equality, not by a MessageID search.
            bool result =  _list.Remove(message);
            if (result)
            {
                // A new delegate over the same target and method compares equal, so this
                // unsubscribes the handler added on insert.
                message.StateChanged -= new EventHandler(Message_UpdateStateChange);
                OnCollectionChanged(EventArgs.Empty);
                UpdateRequired = true;
            }
            return result;
        }
        /// <summary>
        /// removes the overlayMessage at the corresponding index of the collection
        /// </summary>
        /// <param name="index"></param>
        public void RemoveAt(int index)
        {
            // The entry is read before removal so its handler can still be detached afterwards.
            OverlayMessageReference r = _list[index];
            _list.RemoveAt(index);
            r.StateChanged -= new EventHandler(Message_UpdateStateChange);
            OnCollectionChanged(EventArgs.Empty);
            UpdateRequired = true;
        }
        private void Message_UpdateStateChange(object sender, EventArgs e)
        {
            UpdateRequired = true;
        }
        /// <summary>
        /// get an enumerator for the overlay message collection references
        /// </summary>
        /// <returns></returns>
        public IEnumerator<OverlayMessageReference> GetItemEnumerator()
        {
            return _list.GetEnumerator();
        }
        System.Collections.IEnumerator IEnumerable.GetEnumerator()
        {
            return _list.GetEnumerator();
        }
        System.Collections.Generic.IEnumerator<OverlayMessageReference> System.Collections.Generic.IEnumerable<OverlayMessageReference>.GetEnumerator()
        {
            return _list.GetEnumerator();
        }

        /// <summary>
        /// Only ReportMessage nodes are claimed; returning false leaves other node names to the
        /// caller.
        /// </summary>
        bool IXmlReader.Import(MlReader reader, string NodeName)
        {
            if (NodeName == "ReportMessage")
            {
                // Entries are appended in file order with no sort here;
                // ReaderPostProcessing sorts them afterwards, and the binary searches depend on
                // that.
                OverlayMessageReference r = reader.ReadClassData<OverlayMessageReference>(NodeName);
                // A null result from the reader is skipped, so nothing null is added to the list.
                if (r != null)
                {
                    r.StateChanged += new EventHandler(Message_UpdateStateChange);
                    _list.Add(r);
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Orders references by ascending MessageID for List.Sort.
        /// </summary>
        private int SortByID(OverlayMessageReference m1, OverlayMessageReference m2)
        {
            return m1.MessageID.CompareTo(m2.MessageID);
        }
        /// <summary>
        /// Entries are written in list order, which is MessageID order once the list has been
        /// sorted.
        /// </summary>
        public void WriteXml(XmlWriter writeXml)
        {
            writeXml.WriteStartElement("ReportMessageCollection");
            int lim = _list.Count;
            // Each entry writes its own element inside the ReportMessageCollection element.
            for(int i = 0; i < lim; i++)
            {
                _list[i].WriteXml(writeXml);
            }
            writeXml.WriteEndElement();
        }

        public void ReaderPostProcessing(MlReader reader)
        {
            // Restores MessageID order after an import so lookups and sorted inserts work on the
            // loaded list.
            _list.Sort(SortByID);
        }
    }
}
