/*
 * Keeps MessageSet objects in a list sorted by ascending ID and uses a binary search to insert,
 * remove and find them by ID. Adding or removing a set, or any StateChanged from a held set, turns
 * on UpdateRequired. Setting that flag raises StateChanged, and adding or removing also raises
 * ItemsChanged. New IDs come from GetNextID and start at 100. Import reads sets from an XML
 * reader, and WriteXml writes every set inside one named element.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Collections;
using EVRALIX.Xml;
using System.Linq;

namespace EVRALIX.Workbench.PopupMessages
{
	public class MessageSetCollection : IEnumerable<MessageSet>, EVRALIX.Xml.IXmlReader
	{
		#region Get/Set

		public event EventHandler StateChanged;

		private void OnUpdateStateChanged(EventArgs e)
		{
			if (StateChanged != null)
				StateChanged(this, e);

		}

		public event EventHandler ItemsChanged;

		private void OnCollectionChanged(EventArgs e)
		{
			if (ItemsChanged != null)
				ItemsChanged(this, e);
		}
		#endregion

		#region Properties

		/// <summary>
		/// This is used to see if the structure has changes and should be saved
		/// </summary>
		public bool UpdateRequired
		{
			get { return updateRequired; }
			set
			{
				// Every assignment raises StateChanged, even when the value does not change.
				updateRequired = value;
				OnUpdateStateChanged(EventArgs.Empty);
			}
		}

		public void ClearUpdateRequired()
		{
			// Unlike the setter, this resets the flag without raising StateChanged.
			updateRequired = false;
		}

		public int Count
		{
			get { return this._list.Count; }
		}

		#endregion

		#region Constructors

		public MessageSetCollection()
		{
			this._list = new List<MessageSet>();
			updateRequired = false;
		}

		#endregion

		#region Method

		public void ResetState()
		{
            ClearItems(true);

            GC.SuppressFinalize(this);
        }

		public void ClearItems(bool disposeOfMessageSets)
		{
			// With false the method does nothing, so the list is not cleared either.
			if (!disposeOfMessageSets)
				return;

			if (StateChanged != null)
			{
				// Each handler is removed from a copied invocation list, which leaves both events
				// with no subscribers.
				Delegate[] handlers = StateChanged.GetInvocationList();
				for (int i = 0; i < handlers.Length; i++)
				{
					StateChanged -= (EventHandler)handlers[i];
				}
			}
			if (ItemsChanged != null)
			{
				Delegate[] handlers = ItemsChanged.GetInvocationList();
				for (int i = 0; i < handlers.Length; i++)
				{
					ItemsChanged -= (EventHandler)handlers[i];
				}
			}
			foreach (MessageSet ta in _list)
			{
				//Make sure we are no longer listening
				ta.StateChanged -= new EventHandler(messageSet_UpdateStateChanged);
                ta.Dispose();
			}
			// Clearing raises no events and leaves UpdateRequired unchanged.
			_list.Clear();
		}

		void messageSet_UpdateStateChanged(object sender, EventArgs e)
		{
			UpdateRequired = true;
		}

		public bool Import(EVRALIX.Xml.MlReader reader, string xmlName)
		{
			// Any other element name returns false and reads nothing.
			if (xmlName != "TA_Administration") return false;

			// If a set with the same ID is already held, Add rejects it, but Import still returns
			// true.
			Add(reader.ReadClassData<MessageSet>(xmlName));
			return true;
		}

		public void WriteXml(XmlWriter writer, string xmlName)
		{
			writer.WriteStartElement(xmlName);

			foreach (MessageSet ta in _list)
			{
				ta.WriteXml(writer);
			}
			writer.WriteEndElement();
		}

		public MessageSet GetFirstOrCreate()
		{
			if (_list.Count == 0)
				CreateMessageSet(-1, "Message Sets");

			return _list[0];
		}

		public MessageSet AddNew(int tableAdministrationID, string description) => CreateMessageSet(tableAdministrationID, description);

		public MessageSet CreateMessageSet(int tableAdministrationID, string description)
		{
			MessageSet ta = new MessageSet(this.GetNextID(), tableAdministrationID, description);
			Add(ta);
			return ta;
		}

		private bool Add(MessageSet messageSet)
		{
			// Lower-bound search for the first index whose ID is at least the new ID. For IDs 100,
			// 101, 103 and a new ID of 102, mid 1 (101) moves iFirst to 2, then mid 2 (103) moves
			// iAfterLast to 2, so the set is inserted before 103.
			int index = messageSet.ID;
			//Inline binary search
			int iFirst = 0;
			int iAfterLast = _list.Count;
			while (iFirst < iAfterLast)
			{
				int iMid = iFirst + (iAfterLast - iFirst) / 2;
				if (_list[iMid].ID < index)
				{
					iFirst = iMid + 1;
				}
				else
				{
					iAfterLast = iMid;
				}
			}

			// A duplicate ID returns false without subscribing or raising events.
			if (iFirst < _list.Count && _list[iFirst].ID == index)
				return false;

			messageSet.StateChanged += new EventHandler(messageSet_UpdateStateChanged);

			if (iFirst >= _list.Count)
			{
				_list.Add(messageSet);
			}
			else
			{
				_list.Insert(iFirst, messageSet);
			}

			// StateChanged is raised first through the setter, then ItemsChanged.
			UpdateRequired = true;

			OnCollectionChanged(EventArgs.Empty);

			return true;
		}

		public bool Remove(MessageSet messageSet)
		{
			int index = messageSet.ID;
			int iFirst = 0;
			int iAfterLast = _list.Count;
			while (iFirst < iAfterLast)
			{
				int iMid = iFirst + (iAfterLast - iFirst) / 2;
				if (_list[iMid].ID < index)
				{
					iFirst = iMid + 1;
				}
				else
				{
					iAfterLast = iMid;
				}
			}

			if (iFirst < _list.Count && _list[iFirst].ID == index)
			{
				messageSet.StateChanged -= new EventHandler(messageSet_UpdateStateChanged);

				UpdateRequired = true;

				// ItemsChanged is raised before RemoveAt, so handlers still find the set in the
				// list.
				OnCollectionChanged(EventArgs.Empty);

				_list.RemoveAt(iFirst);

				return true;
			}

			return false;
		}

		public MessageSet FindById(int id)
		{
			int iFirst = 0;
			int iAfterLast = _list.Count;
			while (iFirst < iAfterLast)
			{
				int iMid = iFirst + (iAfterLast - iFirst) / 2;
				if (_list[iMid].ID < id)
				{
					iFirst = iMid + 1;
				}
				else
				{
					iAfterLast = iMid;
				}
			}

			if (iFirst < _list.Count && _list[iFirst].ID == id)
				return _list[iFirst];

			// Returns null when no set has that ID.
			return null;
		}

		public IEnumerator<MessageSet> GetEnumerator()
		{
			return _list.GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return _list.GetEnumerator();
		}

		#endregion

		#region Fields

		private List<MessageSet> _list;
		private bool updateRequired;

		private int GetNextID()
		{
			// The list is sorted, so the last entry holds the largest ID. IDs 5 and 7 give 100,
			// and IDs 100 and 104 give 105.
			if (this._list.Count == 0)
				return 100;

			if (this._list[this.Count - 1].ID < 100)
				return 100;

			return this._list[this.Count - 1].ID + 1;
		}

		public bool ContainsId(int id)
		{
			int iFirst = 0;
			int iAfterLast = _list.Count;
			while (iFirst < iAfterLast)
			{
				int iMid = iFirst + (iAfterLast - iFirst) / 2;
				if (_list[iMid].ID < id)
				{
					iFirst = iMid + 1;
				}
				else
				{
					iAfterLast = iMid;
				}
			}

			if (iFirst < _list.Count && _list[iFirst].ID == id)
				return true;
			return false;
		}

		#endregion
	}
}
