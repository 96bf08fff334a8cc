using System;
using System.Collections.Generic;
using System.Collections;
using System.Xml;

using EVRALIX.Xml;
using System.Linq;

namespace EVRALIX.DataConverters.DependencyMatrix
{
	/// <summary>
	/// Holds converters sorted by ascending ID with no duplicate IDs. Insert and remove rely on
	/// that order for their binary search, so code that adds to the list directly must keep it.
	/// </summary>
	public class DependencyMatrixConverterCollection : IEnumerable<DependencyMatrixConverter>, IDisposable, IXmlReader
    {
		public event EventHandler ItemsChanged;
		protected virtual void OnCollectionChanged(EventArgs e)
		{
			if (ItemsChanged != null)
			{
				ItemsChanged(this, e);
			}
		}

		public event EventHandler StateChanged;
		private void OnUpdateStateChanged(EventArgs e)
		{
			if (StateChanged != null)
			{
				StateChanged(this, e);
			}
		}

        
        /// <summary>
        /// In order to know which converter to update, if any.
        /// </summary>
		private bool updateRequired = false;
		/// <summary>
		/// Setting this always raises StateChanged, even when the value does not change, so a
		/// listener sees every request.
		/// </summary>
		public bool UpdateRequired
		{
			get { return updateRequired; }
            set
            {
                updateRequired = value;
                //Raise the state changed event every time.
                OnUpdateStateChanged(EventArgs.Empty);
            }
		}

        /// <summary>
        /// Clears the flag without raising StateChanged, then asks every converter to recalculate.
        /// </summary>
        public void UpdateAllConverters()
        {
            updateRequired = false;

            foreach (var obj in _list)
            {
                obj.MarkUpdateRequired();
            }
        }

        /// <summary>
        /// A change in any converter that is still subscribed marks the whole collection as needing
        /// an update.
        /// </summary>
        private void Object_UpdateStateChanged(object sender, EventArgs e)
        {
            UpdateRequired = true;
        }

        private List<DependencyMatrixConverter> _list;

		public DependencyMatrixConverterCollection()
		{
			_list = new List<DependencyMatrixConverter>();
		}

		#region IDisposable Support
		// To detect redundant calls
		private bool disposedValue;

		protected virtual void Dispose(bool disposing)
		{
			if (!this.disposedValue)
			{
				if (disposing)
				{
                    // dispose of all managed resources (list items) explicitly
                    // from the child items
                    if (ItemsChanged != null)
                    {
                        // Each handler is removed one at a time from a snapshot of the invocation
                        // list, so later raises reach no outside subscriber.
                        var dels = ItemsChanged.GetInvocationList();
                        for (int i = 0; i < dels.Length; i++)
                        {
                            var del = (EventHandler)dels[i];
                            ItemsChanged -= del;
                        }
                    }

                    if (StateChanged != null)
                    {
                        var dels = StateChanged.GetInvocationList();
                        for (int i = 0; i < dels.Length; i++)
                        {
                            var del = (EventHandler)dels[i];
                            StateChanged -= del;
                        }
                    }
                    // Clearing here still raises both events, but by now they have no handlers.
                    ClearConverters();
				}
			}
			// This is set even when disposing is false, so a later Dispose(true) would skip
			// releasing the converters.
			this.disposedValue = true;
		}


        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
		#endregion

		/// <summary>
		/// Returns one more than the highest ID, or 1 when the list is empty. For IDs 1, 2 and 7 it
		/// gives 8; gaps are not reused.
		/// </summary>
		public int GetNextId()
		{
			int newID = 1;
			foreach (DependencyMatrixConverter dmc in _list)
			{
				if (dmc.ID >= newID)
				{
					newID = dmc.ID + 1;
				}
			}
			return newID;
		}

		public DependencyMatrixConverter CreateConverter()
		{
			DependencyMatrixConverter dmc = new DependencyMatrixConverter(GetNextId());
			InsertConverter(dmc, true);
			return(dmc);
		}

		public bool InsertConverter(DependencyMatrixConverter Converter, bool fireEvent)
		{
			//This function is to keep the collection in order, since order is how id's are assigned.
			//Because this list will be in order.  We will be able to do a binary search.
			if (Converter == null)
			{
				return(false);
			}
			int ID = Converter.ID;
			int level;
			int lower = 0;
			int upper = _list.Count;
			// Lower-bound search that finds the first index whose ID is at least the new ID. For
			// IDs 1, 3 and 5, inserting 4 ends at index 2.
			while (lower < upper)
			{
				//This is a binary search, i'm assuming that the list is already in order.
				level = lower + ((upper - lower) / 2);
				if (_list[level].ID >= ID)
				{
					upper = level;
				}
				else
				{
					lower = level + 1;
				}
			}
			// Duplicate IDs are refused and the existing entry is kept, so the caller gets false
			// and the converter is not subscribed.
			if ((lower < _list.Count) && (_list[lower].ID == ID))
			{
				//This caught and item that already exists, we're not concerned with replacing it, just skipping it.
				return(false);
			}
			// When the new ID is larger than every ID, it goes on the end, which is the case for
			// IDs from GetNextId.
			if (lower == _list.Count)
			{
				_list.Add(Converter);
			}
			else
			{
				_list.Insert(lower, Converter);
			}

			//Code to detect when the dependency gets updated and care about it
			Converter.StateChanged += Object_UpdateStateChanged;

			//this is a way to notify we need to update...
			if (fireEvent)
			{
				UpdateRequired = true;
				OnCollectionChanged(EventArgs.Empty);
			}
			return(true);
		}

		public bool RemoveConverter(DependencyMatrixConverter Converter, bool fireEvent)
		{
            //This function is to keep the collection in order, since order is how id's are assigned.
            //Because this list will be in order.  We will be able to do a binary search.
            if (Converter == null)
			{
				return(false);
			}
			int ID = Converter.ID;
			int level;
			int lower = 0;
			int upper = _list.Count;
			while (lower < upper)
			{
				//This is a binary search, i'm assuming that the list is already in order.
				level = lower + ((upper - lower) / 2);
				if (_list[level].ID >= ID)
				{
					upper = level;
				}
				else
				{
					lower = level + 1;
				}
			}
			// The entry is matched by ID alone, so a different instance with the same ID removes
			// the stored one. The unsubscribe, however, is done on the passed instance.
			if ((lower < _list.Count) && (_list[lower].ID == ID))
			{
				//This found an item that exists, and removes it
				Converter.StateChanged -= Object_UpdateStateChanged;
				_list.RemoveAt(lower);
				//this is a way to notify we need to update...
				if (fireEvent)
				{
					UpdateRequired = true;
					OnCollectionChanged(EventArgs.Empty);
				}

				return(true);
			}

			// Returns true even when no converter with that ID was found.
			return(true);
		}

		public void ClearConverters()
		{
			// Each converter is unsubscribed before it is disposed, so disposal cannot raise a
			// state change back into this collection.
			int cnt = _list.Count;
			DependencyMatrixConverter i;
			for (int d = 0; d < cnt; d++)
			{
				i = _list[d];
				if (i != null)
				{
					i.StateChanged -= Object_UpdateStateChanged;
					i.Dispose();
				}
			}

			_list.Clear();
			UpdateRequired = true;
			OnCollectionChanged(EventArgs.Empty);
		}

		#region IEnumerator implementation
		public IEnumerator<DependencyMatrixConverter> GetEnumerator()
		{
			return(_list.GetEnumerator());
		}
		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
		{
			return(_list.GetEnumerator());
		}
		#endregion

		#region clone
		/// <summary>
		/// Replaces the contents with new copies, not shared references, and leaves the order the
		/// same as the source.
		/// </summary>
		public void CopyFrom(DependencyMatrixConverterCollection Collection2Copy)
		{
            //Removing our items.
			int cnt = _list.Count;
			DependencyMatrixConverter o;
			for (int d = 0; d < cnt; d++)
			{
				o = _list[d];
				if (o != null)
				{
					o.StateChanged -= Object_UpdateStateChanged;
					o.Dispose();
				}
			}

            //Now we clear our list reference and then add the new items.
			_list.Clear();
			DependencyMatrixConverter item;
			foreach (DependencyMatrixConverter i in Collection2Copy)
			{
				item = new DependencyMatrixConverter();
				item.StateChanged += Object_UpdateStateChanged;
                item.CopyFrom(i);
                _list.Add(item);
			}
			UpdateRequired = true;
			OnCollectionChanged(EventArgs.Empty);
		}

        #endregion

        #region Add from another list.

        /// <summary>
        /// Appends without subscribing and without raising events. Because the ID is the next
        /// highest, the sort order still holds.
        /// </summary>
        public DependencyMatrixConverter CreateNamedConverter(string parent, string child)
        {
            DependencyMatrixConverter Converter = new DependencyMatrixConverter(GetNextId(), parent, child);
            _list.Add(Converter);
            return Converter;
        }

        #endregion

        #region XML Import/Export

        /// <summary>
        /// Creates a Dependency Matrix Converter from the stored XML
        /// </summary>
        /// <param name="mlr">The reader that has the Xml data.</param>
        /// <param name="sClassName">The Class Name we are looking for.</param>
        /// <returns>Was the import successful.</returns>
        public bool Import(EVRALIX.Xml.MlReader mlr, string sClassName)
        {
            // Only an empty class name is refused; a null name is passed on to the reader.
            if (sClassName == String.Empty)
            {
                // fail
                return false;
            }

            DependencyMatrixConverter dmc = mlr.ReadClassData<DependencyMatrixConverter>(sClassName);
            if (dmc != null)
            {
                // Appended without an order check or subscription. A read that returns null still
                // counts as success.
                _list.Add(dmc);
            }

            return true;
        }

        /// <summary>
        /// This function will write out a collection of dependency matrix converters
        /// (and each child) to an xml stream
        /// </summary>
        /// <param name="writer"></param>
		public void WriteXml(XmlWriter writer)
		{
			// All converters are written in ID order inside one wrapping element.
			writer.WriteStartElement(ExportDataSettings.XmlDependencyMatrixTag);
			foreach (DependencyMatrixConverter dpc in _list)
			{
                dpc.WriteXml(writer);
			}
			writer.WriteEndElement();
		}
        #endregion
    }
}
