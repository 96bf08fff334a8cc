using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices.ComTypes;
using Telerik.WinControls.UI;
using Telerik.WinControls.UI.Docking;


namespace EVRALIX.Collections.SelectedObjects
{
    /// <summary>
    /// A collection of SelectedFileObjects grouped by FilenameHash
    /// </summary>
    public class FileObjectCollection : IEnumerable<FileObjectHashList>, IDisposable
    {
        #region Events

        /// <summary>
        /// A group of files is being added to the collection
        /// </summary>
        public event FileObjectAddedHandler FileAdded;

        /// <summary>
        /// Invokes the FileAdded event
        /// </summary>
        /// <param name="e">The event args</param>
        private void OnFileObjectAdded(FileObjectArgs e)
        {
            FileObjectAddedHandler eh = FileAdded;
            if (eh == null) return;
            eh(this, e);
        }

        /// <summary>
        /// A group of files are being removed from the collection
        /// </summary>
        public event FileObjectRemovedHandler FileRemoved;

        /// <summary>
        /// Invokes the FileRemoved event
        /// </summary>
        /// <param name="e">The event args</param>
        private void OnFileObjectRemoved(FileObjectArgs e)
        {
            FileObjectRemovedHandler eh = FileRemoved;
            if (eh == null) return;
            eh(this, e);
        }

        /// <summary>
        /// A group of files is being replaced.
        /// </summary>
        public event FileObjectChangedHandler FileChanged;

        /// <summary>
        /// Invokes the FileChanged event
        /// </summary>
        /// <param name="e">The event args</param>
        private void OnFileObjectChanged(FileObjectArgs e)
        {
            FileObjectChangedHandler eh = FileChanged;
            if (eh == null) return;
            eh(this, e);
        }

        #endregion Events

        #region Internals

        /// <summary>
        /// The internal list of file object hashlists
        /// </summary>
        private List<FileObjectHashList> _list;

        #endregion Internals

        #region Properties
        
        /// <summary>
        /// Returns a FileObjectList by index.  It does not perform range-checking.
        /// </summary>
        /// <param name="index"></param>
        /// <returns></returns>
        public FileObjectHashList this[int index]
        {
            get
            {
                return _list[index];
            }
            set
            {
                _list[index] = value;
            }
        }
        /// <summary>
        /// Gets the number of file 'groups' stored in this collcetion
        /// </summary>
        public int Count
        {
            get
            {
                return _list.Count;
            }
        }
        /// <summary>
        /// The capacity of the internal storage.
        /// </summary>
        public int Capacity
        {
            get
            {
                return _list.Capacity;
            }
            set
            {
                _list.Capacity = value;
            }
        }

        #endregion Properties

        #region Constructor
        /// <summary>
        /// Creates a new FileObjectCollection
        /// </summary>
        public FileObjectCollection()
        {
            _list = new List<FileObjectHashList>();
        }

        #endregion Constructor

        #region Methods
        /// <summary>
        /// This method inserts a file into the collection. The file will fail if it is missing 
        /// a FileSystemInfo or the FilenameHash value.
        /// </summary>
        /// <param name="item"></param>
        public void Add(FileObject item)
        {
            // Groups are kept sorted ascending by HashCode, with at most one group per hash. The
            // search below relies on that order and every insert must keep it.
            int hash = item.FilenameHash;
            int low = 0;
            int high = Count;
            int middle;

            while (low < high)
            {
                // Written this way so that low + high cannot overflow int. For example, low 4 and
                // high 9 give middle 6.
                middle = low + ((high - low) >> 1);   // equivalent to (low + high) / 2

				// Lower-bound search: when the loop ends, low is the first group whose HashCode is
				// not below hash, or Count if there is none. With group hashes 3, 7, 7 and hash 7,
				// low ends at 1. With hash 8, low ends at 3.
				if (this[middle].HashCode < hash)
                    low = middle + 1;
                else
                    high = middle;
            }
            // Distinct file names can share a hash, so a matching group may already hold other
            // files. AddIfAbsent decides by the file itself, not by the hash.
            if (low < Count && this[low].HashCode == hash)
            {
                bool added = this[low].AddIfAbsent(item);
                // A duplicate returns without raising FileAdded, so listeners are told only about
                // entries actually added.
                if (!added)
                {
                    // if not added, then the file was already in there.
                    return;
                }
            }
            else
            {
                FileObjectHashList folist = new FileObjectHashList(item);
                // Inserting at low keeps the list sorted. When low equals Count the new hash is
                // the largest, so the group goes on the end.
                if (low < Count)
                {
                    _list.Insert(low, folist);
                }
                else
                {
                    _list.Add(folist);
                }
            }
            // The event is raised after the entry is stored, so handlers can already find it.
            OnFileObjectAdded(new FileObjectArgs(item));
        }
        public FileObject Find(string filepath)
        {
            // filepath.StringHash() must yield the same value as FileObject.FilenameHash for the
            // same file. Otherwise Find and Remove search the wrong group and miss entries that
            // Add stored.
            int hash = filepath.StringHash();
            int low = 0;
            int high = Count;
            int middle;

            while (low < high)
            {
                middle = low + ((high - low) >> 1);   // equivalent to (low + high) / 2

                if (this[middle].HashCode < hash)
                    low = middle + 1;
                else
                    high = middle;
            }
            if (low < Count && this[low].HashCode == hash)
            {
                // A hash match alone is not enough: the group resolves the exact name and may
                // still return null.
                return this[low].FindByFilename(filepath);
            }
            // Also reached on an empty collection, because the loop never runs and low equals
            // Count.
            return null;
        }
        /// <summary>
        /// This method creates a file object and inserts it into the collection.
        /// </summary>
        /// <param name="folder"></param>
        /// <param name="file"></param>
        /// <param name="subType"></param>
        public FileObject Create(FolderObject folder, FileInfo file, FileObjectType subType)
        {
            FileObject item = new FileObject(folder, file, subType);
            Add(item);
            return item;
        }
        /// <summary>
        /// Clears the information stored in children and resets to defaults. For caching purposes.
        /// </summary>
        public void Clear() 
        {
            // Each group is cleared before the list is dropped, so groups that are still
            // referenced elsewhere end up empty too. FileRemoved is never raised here.
            foreach (FileObjectHashList item in _list)
            {
                item.Clear();
            }
            _list.Clear();
        }
        /// <summary>
        /// Returns true only when an entry was actually removed. A group left empty stays in the
        /// list, which keeps the sort order intact.
        /// </summary>
        public bool Remove(string a)
        {
            int hash = a.StringHash();
            int low = 0;
            int high = Count;
            int middle;

            while (low < high)
            {
                middle = low + ((high - low) >> 1);   // equivalent to (low + high) / 2

				if (this[middle].HashCode < hash)
                    low = middle + 1;
                else
                    high = middle;
            }
            if (low < Count && this[low].HashCode == hash)
            {
                FileObject removed = this[low].RemoveByFilename(a);
                if (removed != null)
                {
                    // The removed object is passed to FileRemoved so handlers can still inspect it
                    // after it has left the collection.
                    OnFileObjectRemoved(new FileObjectArgs(removed));
                    return true;
                }
            }
            return false;
        }
        #endregion Methods

        #region Interface
        public IEnumerator<FileObjectHashList> GetEnumerator()
        {
            return _list.GetEnumerator();
        }
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return _list.GetEnumerator();
        }

        #region IDisposable Support
        /// <summary>
        /// This guard makes a second Dispose call do nothing.
        /// </summary>
        private bool disposedValue = false; // To detect redundant calls

        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (disposing)
                {
                    // dispose managed state (managed objects).
                    if (FileAdded != null)
                    {
                        // A copy of the invocation list is taken first, because unsubscribing
                        // while iterating the live event would change what is being iterated.
                        // FileChanged listeners are not detached here.
                        Delegate[] list = FileAdded.GetInvocationList();
                        for (int i = 0; i < list.Length; ++i)
                        {
                            FileObjectAddedHandler item = (FileObjectAddedHandler)list[i];
                            FileAdded -= item;
                        }
                    }
                    if (FileRemoved != null)
                    {
                        Delegate[] list = FileRemoved.GetInvocationList();
                        for (int i = 0; i < list.Length; ++i)
                        {
                            FileObjectRemovedHandler item = (FileObjectRemovedHandler)list[i];
                            FileRemoved -= item;
                        }
                    }
                    // Runs after the listeners are detached, so disposing raises no further
                    // events.
                    Clear();
                }

                disposedValue = true;
            }
        }

        public void Dispose()
        {
            Dispose(true);
            // There is no finalizer in this class, but suppressing it keeps derived classes that
            // add one from running cleanup twice.
            GC.SuppressFinalize(this);
        }
        #endregion IDisposable Support
        #endregion Interface
    }
}
