using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using EVRALIX.Xml;

namespace EVRALIX.Workbench.PopupMessages
{
    /// <summary>
    /// Represents a collection of <see cref="Message"/> classes that the application will run
    /// to notify the user of important information.
    /// </summary>
    public class MessagesCollection : IEnumerable<Message>, IXmlReader, IDisposable
    {
        private List<Message> _list;

        /// <summary>
        /// Indicates whether or not the content of the collection has changed, therefore requiring an update
        /// to messages configuration.
        /// </summary>
        public event EventHandler StateChanged;

        /// <summary>
        /// Raises the <see cref="StateChanged"/> event.
        /// </summary>
        /// <param name="e">The data for the event.</param>
        private void OnUpdateStateChanged(EventArgs e)
        {
            if (StateChanged != null)
                StateChanged(this, e);       
        }

        /// <summary>
        /// Indicates whether or not a collection update needs to occur.
        /// </summary>
        private bool updateRequired;

        /// <summary>
        /// A collection event used to indicate to the user that a change in the number
        /// of messages stored within the collection has changed.  
        /// </summary>
        public event EventHandler ContentChanged;

        /// <summary>
        /// Raises the <see cref="ContentChanged"/> event.
        /// </summary>
        /// <param name="e">The data for the event.</param>
        private void OnCollectionChanged(EventArgs e)
        {
            if (ContentChanged != null)
                ContentChanged(this, e);       
        }

        /// <summary>
        /// Indicates whether or not the configuration of the collection has changed, thus necessitating an
        /// update to the persistent data. Becomes true whenever something is added or 
        /// removed from the collection; also becomes true when a message within the collection changes state.
        /// </summary>
        public bool UpdateRequired
        {
            get { return updateRequired; }
            // Every assignment raises StateChanged, even when the value is unchanged, so setting
            // false here also notifies listeners.
            set { updateRequired = value; OnUpdateStateChanged(EventArgs.Empty); }
        }

        /// <summary>
        /// Clears the flag without raising StateChanged, for use after the settings have been
        /// saved.
        /// </summary>
        public void ResetUpdateFlag()
        {
            this.updateRequired = false;
        }

        /// <summary>
        /// Retrieves a specific <see cref="Message"/> by its index within the collection.
        /// </summary>
        /// <param name="index">The index of the message to retrieve.</param>
        /// <returns>The <see cref="Message"/> data corresponding to the specified index.</returns>
        public Message this[int index]
        {
            get
            {
                return _list[index];
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="MessagesCollection"/> class.
        /// </summary>
        public MessagesCollection()
        {
            _list = new List<Message>();
            updateRequired = false;
        }

        public void Dispose()
        {
            // Dispose passes false, so subscribers and message handlers are left attached and
            // nothing is released.
            ClearMessages(false);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Removes all <see cref="Message"/> classes from the collection.
        /// </summary>
        public void ClearMessages(bool removeAllMsgs)
        {
            // Only a full clear detaches this collection's listeners and releases each message;
            // with false, the list is emptied but messages keep their handler to this collection
            // and no events fire.
            if (removeAllMsgs == true)
            {
                //Clean up event handlers for each message
                StateChanged = null;
                ContentChanged = null;
                foreach (Message m in _list)
                {
                    m.StateChanged -= new EventHandler(message_UpdateStateChanged);
                    m.ReleaseAndNotify();
                }
            }

            _list.Clear();
        }

        /// <summary>
        /// Appends a <see cref="Message"/> class to the end of the collection and sets the general 
        /// and shown messages to a blank string. 
        /// </summary>
        /// <param name="type">The messages type defined in <see cref="MessageType"/>.</param>
        /// <returns>The <see cref="Message"/> object added to the collection.</returns>
        public Message AddNew(int type)
        {
            Message message = new Message(NextId(), type, String.Empty, String.Empty);
            Add(message);
            return message;
        }

        /// <summary>
        /// Appends a <see cref="Message"/> class to the end of the collection.
        /// </summary>
        /// <param name="type">The message type defined in <see cref="MessageType"/>.</param>
        /// <param name="generalMsg">The generic message to start out with.</param>
        /// <param name="shownMsg">The initial message to display.</param>
        /// <returns>The <see cref="Message"/> object added to the collection.</returns>
        public Message AddWithValues(int type, string generalMsg, string shownMsg)
        {
            Message message = new Message(NextId(), type, generalMsg, shownMsg);
            Add(message);
            return message;
        }

        /// <summary>
        /// Returns one past the ID of the last message, which is the largest because the list is
        /// sorted. IDs below the EMessageTypes.Squence value are never handed out here: with last
        /// ID 7 and a lower Squence value the result is 8, otherwise it is the Squence value. Gaps
        /// left by removed messages are not reused.
        /// </summary>
        public int GetNextID() => NextId();

        public Message GetMessage(int id) => FindById(id);

        public int NextId()
        {
            int id = (int)EMessageTypes.Squence;
            
            if (_list.Count > 0)
            {
                // Only the last element is checked, which is valid because Add keeps the list in
                // ascending ID order.
                if (this[Count - 1].ID >= id)
                    id = this[Count - 1].ID + 1;
            }
            return id;
        }

        /// <summary>
        /// Adds a <see cref="Message"/> class to the collection by its ID field.
        /// </summary>
        /// <param name="message">The <see cref="Message"/> to append to the end of the collection.</param>
        /// <returns>Whether or not a <see cref="Message"/> was added by the method.</returns>
        public bool Add(Message message)
        {
            //Sort by ID
            int x = message.ID;

            // Option #1: Do a binary search to find the right place to put this item in List
            int lo = 0;
            int hi = this._list.Count;

            while (lo < hi)
            {
                int m = lo + (hi - lo) / 2;

                if (this[m].ID >= x)
                {
                    hi = m;
                }
                else
                {
                    lo = m + 1;
                }

            }

            // An equal ID at the lower bound means a duplicate; the message is refused before it
            // is subscribed to or inserted, so a rejected message never raises UpdateRequired.
            if (lo < this._list.Count)
            {
                if (this[lo].ID == x)
                {
                    return false;
                }
            }

            // Subscribing lets any later change inside the message set UpdateRequired on this
            // collection.
            message.StateChanged += new EventHandler(message_UpdateStateChanged);

            if (lo < this._list.Count)
                this._list.Insert(lo, message);    // insert before lower_boundary
            else
                this._list.Add(message);     // insert at end

            // The change flag is set before ContentChanged fires, so ContentChanged handlers
            // already see UpdateRequired as true.
            UpdateRequired = true;
            OnCollectionChanged(EventArgs.Empty);

            return true;
            
        }

        /// <summary>
        /// Removes a specific <see cref="Message"/> from the collection.
        /// </summary>
        /// <param name="message">The <see cref="Message"/> to remove.</param>
        /// <returns>Whether or not the method removed the message.</returns>
        public bool Remove(Message message)
        {
            //Sort by ID
            int x = message.ID;

            // Do a binary search to find the right place to put this item in List
            int lo = 0;
            int hi = this._list.Count;

            while (lo < hi)
            {
                int m = lo + (hi - lo) / 2;

                if (this[m].ID >= x)
                {
                    hi = m;
                }
                else
                {
                    lo = m + 1;
                }
            }

            // The lookup is by ID, so the entry removed is the one in the list with that ID; the
            // handler is detached from the passed-in instance.
            if (lo < this._list.Count)
            {
                if (this[lo].ID == x)
                {
                    message.StateChanged -= new EventHandler(message_UpdateStateChanged);
                    // Both notifications run before RemoveAt, so handlers of StateChanged and
                    // ContentChanged still see the message in the collection and Count not yet
                    // reduced.
                    UpdateRequired = true;
                    OnCollectionChanged(EventArgs.Empty);
                    this._list.RemoveAt(lo);
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Removes a <see cref="Message"/> locates at a specified index.
        /// </summary>
        /// <param name="index">The indxe of the message to remove.</param>
        public void RemoveAt(int index)
        {
            // An out-of-range index is ignored without notifying anyone.
            if (index < 0 || index >= Count)
                return;
            
            // The handler is detached before the removal so a removed message can no longer set
            // UpdateRequired.
            this[index].StateChanged -= new EventHandler(message_UpdateStateChanged);
            try
            {
                this._list.RemoveAt(index);
                UpdateRequired = true;
                OnCollectionChanged(EventArgs.Empty);
            }
            catch (Exception)
            {

            }
        }


        /// <summary>
        /// Finds a <see cref="Message"/> by its collection ID number.
        /// </summary>
        /// <param name="id">The ID of the message to retrieve.</param>
        /// <returns>The corresponding <see cref="Message"/>, or a null value if the message
        /// is not found.</returns>
        public Message FindById(int id)
        {
            // Linear scan; it does not rely on the sorted order, and with duplicates excluded by
            // Add at most one message matches.
            int i=0;
            for (; i < this.Count; i++)
            {
                if (this[i].ID == id)
                {
                    return this[i];
                }
            }
            return null;
        }

        /// <summary>
        /// Retrieves the number of messages present in the collection.
        /// </summary>
        public int Count
        {
            get
            {
                return _list.Count;
            }
        }

        /// <summary>
        /// Indicates that a particular message within the collection was altered.
        /// </summary>
        private void message_UpdateStateChanged(object sender, EventArgs e)
        {
            // Any change to a contained message marks the whole collection as needing to be saved.
            UpdateRequired = true;
        }

        #region IEnumerable<Message> Members

        public IEnumerator<Message> GetMessages()
        {
            return _list.GetEnumerator();
        }

        #endregion

        #region IEnumerable Members

        IEnumerator IEnumerable.GetEnumerator()
        {
            return _list.GetEnumerator();
        }

        #endregion

        #region IEnumerable<Message> Members

        IEnumerator<Message> IEnumerable<Message>.GetEnumerator()
        {
            return _list.GetEnumerator();
        }

        #endregion

        #region IXmlReader Members

        public bool Import(MlReader reader, string element)
        {
            // Only PopupMessage elements are handled; returning false lets the reader pass other
            // element names elsewhere.
            if (!element.Equals("PopupMessage"))
            {
                return false;
            }
            else
            {
                // The return of Add is ignored, so an imported message whose ID is already present
                // is dropped silently. Importing sets UpdateRequired to true.
                Add(reader.ReadClassData<Message>(element));
            }

            return true;
        }

        public void WriteXml(System.Xml.XmlWriter writer, string element)
        {
            writer.WriteStartElement(element);
            foreach (Message message in _list)
            {
                // Messages are written in list order, ascending by ID, each under the same
                // PopupMessage name that Import accepts.
                message.WriteToXml(writer, "PopupMessage");
            }
            writer.WriteEndElement();
        }

        #endregion
    }
}
