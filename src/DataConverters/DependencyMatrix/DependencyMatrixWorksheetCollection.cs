using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;

using EVRALIX.Xml;
using EVRALIX.Reports;

namespace EVRALIX.DataConverters.DependencyMatrix {
    /// <summary>
    /// A collection of Dependency Matrix Worksheet objects
    /// </summary>
    public class DependencyMatrixWorksheetCollection : IEnumerable<DependencyMatrixWorksheet>, IDisposable, IXmlReader {
        #region Fields

        /// <summary>
        /// Kept sorted by SheetName (ordinal CompareTo order of string) so the binary searches in
        /// InsertWorksheet, RemoveWorksheet and FindWorksheet hold; only InsertWorksheet places
        /// items by that order.
        /// </summary>
        private List<DependencyMatrixWorksheet> _list;
        private bool updateRequired;

        #endregion Fields

        #region Events

        public event EventHandler CollectionChangedEvent;
        protected virtual void OnCollectionChanged(EventArgs e) {
            if (CollectionChangedEvent != null)
                CollectionChangedEvent(this, e);
        }

        public event EventHandler UpdateStateChangedEvent;
        private void OnUpdateStateChanged(EventArgs e) {
            if (UpdateStateChangedEvent != null)
                UpdateStateChangedEvent(this, e);
        }

        public event WorksheetChangeEventHandler WorksheetAddedEvent;
        protected virtual void OnWorksheetAdded(WorksheetChangeEventArgs e) {
            if (WorksheetAddedEvent != null)
                WorksheetAddedEvent(this, e);
        }

        public event WorksheetChangeEventHandler WorksheetRemovedEvent;
        protected virtual void OnWorksheetRemoved(WorksheetChangeEventArgs e) {
            if (WorksheetRemovedEvent != null)
                WorksheetRemovedEvent(this, e);
        }

        #endregion Events


        #region Properties

        /// <summary>
        /// Every set raises UpdateStateChangedEvent, even when the value does not change.
        /// </summary>
        public bool UpdateRequired {
            get { return updateRequired; }
            set {
                updateRequired = value;
                OnUpdateStateChanged(EventArgs.Empty);
            }
        }

        public void UpdateWorksheets() {
            // Sets the field, not the property, so UpdateStateChangedEvent is not raised when the
            // flag clears.
            updateRequired = false;
            foreach (DependencyMatrixWorksheet worksheet in _list)
                worksheet.MarkUpdateRequired();
        }

        /// <summary>
        /// Any worksheet reporting a change marks the whole collection as needing an update and
        /// raises UpdateStateChangedEvent.
        /// </summary>
        private void Object_UpdateStateChanged(object sender, EventArgs e) {
            UpdateRequired = true;
        }

        #endregion Properties

        #region Constructors

        public DependencyMatrixWorksheetCollection() {
            _list = new List<DependencyMatrixWorksheet>();
        }

        #endregion Constructors

        #region IDisposable Implementation

        private bool disposedValue = false;        // To detect redundant calls

        protected virtual void Dispose(bool disposing) {
            if (!this.disposedValue) {
                if (disposing) {
                    // detach event listeners
                    if (CollectionChangedEvent != null) {
                        Delegate[] items = CollectionChangedEvent.GetInvocationList();
                        for (int i = 0; i < items.Length; i++)
                            CollectionChangedEvent -= (EventHandler)items[i];
                    }

                    if (UpdateStateChangedEvent != null) {
                        Delegate[] items = UpdateStateChangedEvent.GetInvocationList();
                        for (int i = 0; i < items.Length; i++)
                            UpdateStateChangedEvent -= (EventHandler)items[i];
                    }

                    // Also raises UpdateStateChangedEvent and CollectionChangedEvent, after their
                    // listeners were detached above; listeners of the other two events stay
                    // attached.
                    ClearWorksheets();
                }
            }
            // Set outside the disposing check so that any later call does nothing.
            this.disposedValue = true;
        }

        public void Dispose() {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        #endregion IDisposable Support


        #region Collection Management

        /// <summary>
        /// Adds a worksheet to the collection
        /// </summary>
        /// <param name="worksheet">the worksheet to add</param>
        /// <returns>True if the worksheet was added, false if there already exist a worksheet with the name in the worksheet</returns>
        public bool InsertWorksheet(DependencyMatrixWorksheet worksheet, bool canAdd) {
            // If the worksheet is null, get out of here.
            if (worksheet == null)
                return false;

            string name = worksheet.SheetName;

            // Get the rough whereabouts of the worksheet
            int current = 0;
            // Searching [0, Count) on an empty list skips the loop and appends at index 0.
            int hi = _list.Count;

            while (current < hi) {
                // Lower-bound search: ends on the first index whose name compares greater than or
                // equal to the given name, or on Count if none does.
                int mid = current + (hi - current) / 2;

                // A null SheetName in the list throws here; a null name to look up compares as
                // smallest, so current stays 0.
                if (_list[mid].SheetName.CompareTo(name) >= 0)
                    hi = mid;
                else
                    current = mid + 1;
            }

            // Check to see if the worksheet already exists
            if (current < _list.Count)
                if (_list[current].SheetName.Equals(name))
                    return false;

            // Add the sheet (either at end, or at the place where it was found)
            if (current == _list.Count)
                _list.Add(worksheet);
            else
                _list.Insert(current, worksheet);

            // The handler is removed again on RemoveWorksheet and ClearWorksheets; a worksheet
            // refused as a duplicate is never subscribed.
            worksheet.UpdateStateNotified += new EventHandler(Object_UpdateStateChanged);

            // With canAdd false the worksheet is still added and subscribed, but no update flag or
            // events are raised.
            if (canAdd) {
                UpdateRequired = true;
                OnCollectionChanged(EventArgs.Empty);
                OnWorksheetAdded(new WorksheetChangeEventArgs(worksheet));
            }

            return true;
        }

        /// <summary>
        /// Removes a worksheet from the collection
        /// </summary>
        /// <param name="wksht">the worksheet to remove from the collection</param>
        public bool RemoveWorksheet(DependencyMatrixWorksheet wksht, bool canRemove) {
            // if no worksheet was passed, no sense in looking for it
            if (wksht == null)
                return false;

            // Get the rough whereabouts of the worksheet
            int current = 0;
            int hi = _list.Count;

            while (current < hi) {
                int mid = current + (hi - current) / 2;

                if (_list[mid].SheetName.CompareTo(wksht.SheetName) >= 0)
                    hi = mid;
                else
                    current = mid + 1;
            }

            // Check to see if the position exists and the worksheets match
            if (!(current >= _list.Count || !_list[current].SheetName.Equals(wksht.SheetName)) && !(current >= _list.Count || !_list[current].SheetName.Equals(wksht.SheetName))) {
                // Removes by handler equality, so this new delegate detaches the one added in
                // InsertWorksheet.
                wksht.UpdateStateNotified -= new EventHandler(Object_UpdateStateChanged);
                // Removes the stored worksheet with the matching name, which may be a different
                // instance from the one passed in.
                _list.RemoveAt(current);

                // With canRemove false the worksheet is still removed and unsubscribed, but no
                // flag or events are raised.
                if (canRemove) {
                    UpdateRequired = true;
                    OnCollectionChanged(EventArgs.Empty);
                    OnWorksheetRemoved(new WorksheetChangeEventArgs(wksht));
                }
            }

            // Returns true whenever a worksheet is passed, even if no name matched and nothing was
            // removed.
            return true;
        }

        /// <summary>
        /// Clears the collection of all worksheets
        /// </summary>
        public void ClearWorksheets() {
            foreach (DependencyMatrixWorksheet wksht in _list) {
                if (wksht != null) {
                    wksht.UpdateStateNotified -= new EventHandler(Object_UpdateStateChanged);
                    // Worksheets are disposed as they are cleared, so callers must not keep using
                    // them afterwards.
                    wksht.Dispose();
                }
            }
            _list.Clear();

            // Raised even when the list was already empty.
            UpdateRequired = true;
            OnCollectionChanged(EventArgs.Empty);
        }

        /// <summary>
        /// Finds a worksheet in the collection by its name
        /// </summary>
        /// <param name="name">the name of the worksheet</param>
        /// <returns>the worksheet</returns>
        public DependencyMatrixWorksheet FindWorksheet(string name) {
            // Same lower-bound search as InsertWorksheet; a name absent from the list returns
            // null.
            int min, viewerMax;

            min = 0;
            viewerMax = _list.Count;

            while (min < viewerMax) {
                int mid = min + (viewerMax - min) / 2;

                // Check to see if the mid worksheet's name is before or after the name for which we search
                if (_list[mid].SheetName.CompareTo(name) >= 0)
                    viewerMax = mid;
                else
                    min = mid + 1;
            }

            // Check to see if the element was found
            if (min < _list.Count)
                if (_list[min].SheetName.Equals(name))
                    return _list[min];

            // if it wasn't found, simply return null instead
            return null;
        }

        /// <summary>
        /// Determines if the worksheet is part of the collection
        /// </summary>
        /// <param name="worksheet">the worksheet to check</param>
        /// <returns>True if the worksheet is in the collection, false if it is not</returns>
        public bool ContainsWorksheet(DependencyMatrixWorksheet worksheet) {
            if (worksheet == null)
                return false;

            // Matches by name only, so another instance with the same SheetName counts as
            // contained.
            return FindWorksheet(worksheet.SheetName) != null;
        }
        #endregion

        #region ICloneable Members

        /// <summary>
        /// Copies the items in the passed worksheet collection into the current worksheet collection.
        /// </summary>
        /// <param name="wkshts">the worksheet collection to clone</param>
        public void AppendWorksheets(DependencyMatrixWorksheetCollection wkshts) {
            if (wkshts == null)
                return;

            // Replaces rather than appends: existing worksheets are disposed first, and
            // ClearWorksheets raises the only change events of this call.
            ClearWorksheets();

            foreach (DependencyMatrixWorksheet wksht in wkshts) {
                // Clones go straight into the list: no name check and no change events, so the
                // order and uniqueness come from the source collection being sorted.
                DependencyMatrixWorksheet copy = wksht.Clone();
                copy.UpdateStateNotified += new EventHandler(Object_UpdateStateChanged);
                _list.Add(copy);
            }
        }

        #endregion

        #region IEnumerable Members

        public IEnumerator<DependencyMatrixWorksheet> GetEnumerator() {
            return _list.GetEnumerator();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() {
            return _list.GetEnumerator();
        }

        #endregion

        #region IXmlReadWrite Members

        /// <summary>
        /// Reads a specified XML source and copies the data to the collection.
        /// </summary>
        /// <param name="reader">A supported MlReader object.</param>
        /// <param name="element">the element with which to begin processing.</param>
        /// <returns>True if the import was successful, false otherwise.</returns>
        public bool Import(MlReader reader, string element) {
            // Only elements named DependencyMatrixWorksheet.XmlName are read; anything else
            // returns false and adds nothing.
            if (element != DependencyMatrixWorksheet.XmlName)
                return false;

            // Appends at the end without sorting, so the searches rely on the XML listing
            // worksheets already in name order.
            DependencyMatrixWorksheet imported = reader.ReadClassData<DependencyMatrixWorksheet>(element);
            if (imported != null)
                imported.UpdateStateNotified += new EventHandler(Object_UpdateStateChanged);
            _list.Add(imported);
            return true;
        }

        /// <summary>
        /// Writes the worksheets to the writer as an XML document.
        /// </summary>
        /// <param name="writer">A valid xml writer to be written to.</param>
        /// <param name="element">the name of the created parent element.</param>
        public void ExportXml(XmlWriter writer, string element) {
            // start the tag
            writer.WriteStartElement(element);

            // write the worksheets
            foreach (DependencyMatrixWorksheet wksht in _list) {
                // Worksheets are written in list order, which is name order when the list was
                // built through InsertWorksheet.
                wksht.WriteXml(writer);
            }

            // close the tag
            writer.WriteEndElement();
        }

        #endregion

        #region Utility Functions

        /// <summary>
        /// Gets the next highest ID from current worksheets in the collection.
        /// </summary>
        public int NextWorksheetId() {
            // One more than the largest ID, or 0 when empty; IDs 0, 3 and 7 give 8, so gaps are
            // never reused.
            int next = 0;

            foreach (DependencyMatrixWorksheet wksht in _list) {
                if (wksht.ID >= next)
                    next = wksht.ID + 1;
            }
            return next;
        }

        /// <summary>
        /// Creates a new blank worksheet and adds it to the collection.
        /// </summary>
        /// <returns>The added worksheet.</returns>
        public DependencyMatrixWorksheet CreateWorksheet(string folderName, string worksheetName) {
            DependencyMatrixWorksheet dmWorksheet = new DependencyMatrixWorksheet(NextWorksheetId(), folderName, worksheetName);
            // The result is ignored: if the name already exists the new worksheet is returned but
            // is not in the collection.
            InsertWorksheet(dmWorksheet, true);

            return dmWorksheet;
        }


        #endregion
    }
}
