/*
 * Keeps an ordered list of ScriptItem objects, writes them to XML and reads them back, and tracks
 * whether any item needs an update. Items read through Import have their StateChanged event
 * hooked, so a change in any of them sets UpdateRequired, which raises UpdateStateChanged2 for
 * listeners. RefreshItems clears the flag and marks each item up to date. Order rests on each
 * item's SortPosition: Insert and MoveItem renumber positions from list indices, and after
 * reading, the list is re-sorted by the stored positions.
 */
using EVRALIX.Xml;

using System;
using System.Collections.Generic;
using System.Threading;
using System.Xml;

namespace EVRALIX.DataConverters.MSWordReports.DataFields
{
    public class ScriptItemCollection : IXmlReader, System.Collections.Generic.IEnumerable<ScriptItem>, System.Collections.IEnumerable, IXmlReaderPostProcessing
    {
        /// <summary>
        /// Backing delegate for UpdateStateChanged2; Reset sets it to null.
        /// </summary>
        private EventHandler UpdateStateChanged;
		private List<ScriptItem> list;
		private bool updateRequired;

		public event EventHandler UpdateStateChanged2
		{
			add
			{
				// The handler is combined with a snapshot, and CompareExchange stores it only if
				// no other thread changed the delegate meanwhile; otherwise the loop retries with
				// the newer value.
				EventHandler eventHandler = UpdateStateChanged;
				EventHandler oldHandler;
				do
				{
					oldHandler = eventHandler;
					EventHandler newHandler = (EventHandler)Delegate.Combine(oldHandler, value);
					eventHandler = Interlocked.CompareExchange(ref UpdateStateChanged, newHandler, oldHandler);
				}
				while (eventHandler != oldHandler);
			}
			remove
			{
				EventHandler eventHandler = UpdateStateChanged;
				EventHandler oldHandler;
				do
				{
					oldHandler = eventHandler;
					EventHandler newHandler = (EventHandler)Delegate.Remove(oldHandler, value);
					eventHandler = Interlocked.CompareExchange(ref UpdateStateChanged, newHandler, oldHandler);
				}
				while (eventHandler != oldHandler);
			}
		}
		private void OnUpdateStateChanged(EventArgs e)
		{
			if (UpdateStateChanged != null)
			{
				UpdateStateChanged(this, e);
			}
		}
		public bool UpdateRequired
		{
			get => updateRequired; 
            set
			{
				// The event is raised on every assignment, even when the value does not change.
				updateRequired = value;
				OnUpdateStateChanged(EventArgs.Empty);
			}
		}

		public void RefreshItems()
		{
			// Writes the field directly, so clearing the flag here raises no event.
			updateRequired = false;
			for (int i = Count - 1; i >= 0; i--)
			{
				list[i].MarkUpToDate();
			}
		}

		public ScriptItem FirstTRDItem
		{
			get
			{
				if (Count == 0)
				{
					return null;
				}
				return list[0];
			}
		}

		public ScriptItemCollection()
		{
			list = new List<ScriptItem>();
		}

		public void Reset()
		{
			// Items are cleared first, then any handlers are dropped.
			ClearAll(true);
			UpdateStateChanged = null;
		}

		public void ClearAll(bool a)
        {
            // A false argument leaves both handlers and items untouched.
            if (!a)
            {
                return;
            }
            if (UpdateStateChanged != null)
            {
                // The invocation list is an array snapshot, so each handler is removed through the
                // thread-safe remove accessor while the loop runs.
                Delegate[] array = UpdateStateChanged.GetInvocationList();
                for (int i = 0; i < array.Length; i++)
                {
                    UpdateStateChanged2 -= (EventHandler)array[i];
                }
            }
            foreach (ScriptItem item in list)
            {
                // Each item is disposed before the list is emptied.
                item.Dispose();
            }
            list.Clear();
        }

		public ScriptItem this[int index]
		{
			get
			{
				return list[index];
			}
			set
			{
				list[index] = value;
			}
		}

		public void Insert(int a, ScriptItem d)
		{
			// An index at or past the end appends, e.g. Insert(7, x) with 3 items puts x at index
			// 3.
			if (a >= Count)
			{
				list.Add(d);
			}
			else
			{
				list.Insert(a, d);
			}
			UpdateSortPositions();
		}

		public ScriptItem AddItem(ScriptItem a)
		{
			// The clone is stored, not the argument, so callers must use the returned object;
			// SortPosition is not renumbered here.
			ScriptItem obj = a.Clone() as ScriptItem;
            
			list.Add(obj);
			return obj;
		}

		public ScriptItem CreateItem(string a, string d)
		{
			// Count equals the index the new item takes once appended.
			ScriptItem scriptItem = new ScriptItem(Count, a, d);
			list.Add(scriptItem);
			return scriptItem;
		}

		public void UpdateSortPositions()
		{
			int count = Count;
			for (int i = 0; i < count; i++)
			{
				this[i].SortPosition = i;
			}
		}

		public void MoveItem(ScriptItem a, int d)
		{
			// SortPosition is used as the list index, so positions must match indices. Only moves
			// toward the front happen: an item at 4 moved to 1 shifts items 1–3 to 2–4, then all
			// are renumbered. A target at or after the current position does nothing.
			int sortPosition = a.SortPosition;
			if (sortPosition > d)
			{
				list.RemoveAt(sortPosition);
				list.Insert(d, a);
				UpdateSortPositions();
				return;
			}
		}

        #region IXmlReader Members

        public bool Import(MlReader reader, string dataPath)
        {
            if (dataPath == "ScriptItemCollection")
            {
                ScriptItem scriptItem = reader.ReadClassData<ScriptItem>(dataPath);
                // Any later state change of this item sets UpdateRequired.
                scriptItem.StateChanged += faultGroup_UpdateStateChanged;
                list.Add(scriptItem);
                return true;
            }
            return false;
        }

		private void faultGroup_UpdateStateChanged(object sender, EventArgs e)
		{
			UpdateRequired = true;
		}

		public void WriteXml(XmlWriter writer)
        {
            writer.WriteStartElement("ScriptItemCollection");
            foreach (ScriptItem item in list)
            {
                item.WriteXml(writer);
            }

            writer.WriteEndElement();
        }

		#endregion
		
		#region IEnumerable implementation

		public IEnumerator<ScriptItem> GetItemEnumerator()
		{
			return list.GetEnumerator();
		}

		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
		{
			return list.GetEnumerator();
		}

		IEnumerator<ScriptItem> System.Collections.Generic.IEnumerable<ScriptItem>.GetEnumerator()
		{
			return list.GetEnumerator();
		}
		#endregion
		public int Count
		{
			get
			{
				return list.Count;
			}
		}

		/// <summary>
		/// Remaining items keep their old SortPosition until UpdateSortPositions runs.
		/// </summary>
		public void RemoveAt(int a)
		{
			list.RemoveAt(a);
		}

        public bool Contains(ScriptItem a)
        {
            return list.Contains(a);
        }
		
		public void Clear()
		{
			list.Clear();
		}
		
		public void ForEach(Action<ScriptItem> a)
		{
			list.ForEach(a);
		}
		
		public void SortByPosition()
		{
			// List.Sort is not stable, so items with equal SortPosition may change order.
			list.Sort(CompareBySortPosition);
		}

		private int CompareBySortPosition(ScriptItem definition1, ScriptItem definition2)
		{
			return definition1.SortPosition.CompareTo(definition2.SortPosition);
		}


        public void AddRange(IEnumerable<ScriptItem> a)
        {
            list.AddRange(a);
        }

        /// <summary>
        /// Import appends items in read order, so sorting restores the saved SortPosition order.
        /// </summary>
        public void ReaderPostProcessing(MlReader reader)
		{
			list.Sort(CompareBySortPosition);
		}
	}
}
