/*
 * Keeps folder objects in FolderObjectHashList buckets. The bucket list is sorted ascending by a
 * hash of a path string, so Add, FindByPath and RemoveByPath each find a bucket with a lower-bound
 * binary search. Add hashes the object's DirectoryName, while lookup and removal hash the string
 * passed in. Each then hands off to the bucket's own add, find or remove by name. A successful add
 * or removal raises an event, and the handler lists are updated with lock-free compare-and-swap
 * loops.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Threading;

namespace EVRALIX.Collections.SelectedObjects
{
  public class FolderObjectCollection : IEnumerable<FolderObjectHashList>, IDisposable
  {
    private FolderObjectAddedHandler FolderObjectAdded;
    private FolderObjectRemovedHandler FolderObjectRemoved;
    private FolderObjectChangedHandler FolderObjectChanged;
    /// <summary>
    /// Sorted ascending by each bucket's HashCode, with at most one bucket per hash value when
    /// built through Add; all three binary searches depend on that order.
    /// </summary>
    private List<FolderObjectHashList> _list;
    /// <summary>
    /// Set by the first Dispose call, so any later call does nothing.
    /// </summary>
    private bool disposedValue;

    public event FolderObjectAddedHandler FolderObjectAddedEvent
    {
      add
      {
        // The loop retries until no other thread has replaced the delegate between the read and
        // the compare-exchange. Delegate.Combine builds a new delegate, so a lost race simply
        // rebuilds from the newer value.
        FolderObjectAddedHandler currentHandler = this.FolderObjectAdded;
        FolderObjectAddedHandler oldHandler;
        do
        {
          oldHandler = currentHandler;
          FolderObjectAddedHandler newHandler = (FolderObjectAddedHandler) Delegate.Combine(oldHandler, value);
          currentHandler = Interlocked.CompareExchange<FolderObjectAddedHandler>(ref this.FolderObjectAdded, newHandler, oldHandler);
        }
        while (currentHandler != oldHandler);
      }
      remove
      {
        FolderObjectAddedHandler currentHandler = this.FolderObjectAdded;
        FolderObjectAddedHandler oldHandler;
        do
        {
          oldHandler = currentHandler;
          // Delegate.Remove drops the last occurrence of value and leaves the invocation list
          // unchanged if value is absent.
          FolderObjectAddedHandler newHandler = (FolderObjectAddedHandler) Delegate.Remove(oldHandler, value);
          currentHandler = Interlocked.CompareExchange<FolderObjectAddedHandler>(ref this.FolderObjectAdded, newHandler, oldHandler);
        }
        while (currentHandler != oldHandler);
      }
    }

    private void OnFolderObjectAdded(FolderObjectArgs e)
    {
      // Copying the field to a local first means a handler removed on another thread after the
      // null check cannot leave a null delegate to invoke.
      FolderObjectAddedHandler objectAdded = this.FolderObjectAdded;
      if (objectAdded == null)
        return;
      objectAdded(this, e);
    }

    public event FolderObjectRemovedHandler FolderObjectRemovedEvent
    {
      add
      {
        // Uses the same compare-exchange retry loop as FolderObjectAddedEvent.
        FolderObjectRemovedHandler currentHandler = this.FolderObjectRemoved;
        FolderObjectRemovedHandler oldHandler;
        do
        {
          oldHandler = currentHandler;
          FolderObjectRemovedHandler newHandler = (FolderObjectRemovedHandler) Delegate.Combine(oldHandler, value);
          currentHandler = Interlocked.CompareExchange<FolderObjectRemovedHandler>(ref this.FolderObjectRemoved, newHandler, oldHandler);
        }
        while (currentHandler != oldHandler);
      }
      remove
      {
        FolderObjectRemovedHandler currentHandler = this.FolderObjectRemoved;
        FolderObjectRemovedHandler oldHandler;
        do
        {
          oldHandler = currentHandler;
          FolderObjectRemovedHandler newHandler = (FolderObjectRemovedHandler) Delegate.Remove(oldHandler, value);
          currentHandler = Interlocked.CompareExchange<FolderObjectRemovedHandler>(ref this.FolderObjectRemoved, newHandler, oldHandler);
        }
        while (currentHandler != oldHandler);
      }
    }

    private void OnFolderObjectRemoved(FolderObjectArgs e)
    {
      FolderObjectRemovedHandler objectRemoved = this.FolderObjectRemoved;
      if (objectRemoved == null)
        return;
      objectRemoved(this, e);
    }

    public event FolderObjectChangedHandler FolderObjectChangedEvent
    {
      add
      {
        FolderObjectChangedHandler currentHandler = this.FolderObjectChanged;
        FolderObjectChangedHandler oldHandler;
        do
        {
          oldHandler = currentHandler;
          FolderObjectChangedHandler newHandler = (FolderObjectChangedHandler) Delegate.Combine(oldHandler, value);
          currentHandler = Interlocked.CompareExchange<FolderObjectChangedHandler>(ref this.FolderObjectChanged, newHandler, oldHandler);
        }
        while (currentHandler != oldHandler);
      }
      remove
      {
        FolderObjectChangedHandler currentHandler = this.FolderObjectChanged;
        FolderObjectChangedHandler oldHandler;
        do
        {
          oldHandler = currentHandler;
          FolderObjectChangedHandler newHandler = (FolderObjectChangedHandler) Delegate.Remove(oldHandler, value);
          currentHandler = Interlocked.CompareExchange<FolderObjectChangedHandler>(ref this.FolderObjectChanged, newHandler, oldHandler);
        }
        while (currentHandler != oldHandler);
      }
    }

    private void OnFolderObjectChanged(FolderObjectArgs e)
    {
      FolderObjectChangedHandler objectChanged = this.FolderObjectChanged;
      if (objectChanged == null)
        return;
      objectChanged(this, e);
    }

    public FolderObjectHashList this[int index]
    {
      get
      {
        return this._list[index];
      }
      set
      {
        // Assigning does not re-sort, so the new bucket must keep the ascending HashCode order
        // that the searches rely on.
        this._list[index] = value;
      }
    }

    public int Count
    {
      get
      {
        return this._list.Count;
      }
    }

    public int Capacity
    {
      get
      {
        return this._list.Capacity;
      }
      set
      {
        this._list.Capacity = value;
      }
    }

    public FolderObjectCollection()
    {
      this._list = new List<FolderObjectHashList>();
    }

    public void Add(FolderObject fo)
    {
      int fdHashCode = StringCasedCompare.GetHashCode(fo.DirectoryName);
      int count = this.Count;
      int low = 0;
      int high = count;
      // Example with bucket hashes [5, 9, 12] and target 10: mid=1 gives 9<10, so low=2; mid=2
      // gives 12, so high=2. The loop ends with low=2.
      while (low < high)
      {
        // Halving the gap instead of computing (low + high) / 2 keeps the sum from overflowing
        // int.
        int mid = low + (high - low) / 2;
        if (this[mid].HashCode < fdHashCode)
          low = mid + 1;
        else
          high = mid;
      }
      // low is the first bucket whose hash is not below the target, so equality means a bucket for
      // this hash already exists. In the example above, 12 is not 10, so a new bucket goes in at
      // index 2, giving [5, 9, 10, 12].
      if (low < count && this[low].HashCode == fdHashCode)
      {
        // No event is raised when AddIfAbsent returns false.
        if (!this[low].AddIfAbsent(fo))
          return;
        this.OnFolderObjectAdded(new FolderObjectArgs(fo));
      }
      else
      {
        FolderObjectHashList folderObjectHashList = new FolderObjectHashList(fo);
        // low equals count when every existing hash is smaller, such as target 20 in the example,
        // so the bucket is appended at the end.
        if (low >= count)
          this._list.Add(folderObjectHashList);
        else
          this._list.Insert(low, folderObjectHashList);
        this.OnFolderObjectAdded(new FolderObjectArgs(fo));
      }
    }

    public FolderObject FindByPath(string filePath)
    {
      int fdHashCode = StringCasedCompare.GetHashCode(filePath);
      int count = this.Count;
      int low = 0;
      int high = count;
      while (low < high)
      {
        int mid = low + (high - low) / 2;
        if (this[mid].HashCode < fdHashCode)
          low = mid + 1;
        else
          high = mid;
      }
      // Returns null when no bucket has the path's hash; otherwise the bucket's FindByName decides
      // the result.
      return low < count && this[low].HashCode == fdHashCode ? this[low].FindByName(filePath) : null;
    }

    public FolderObject AddFromDirectory(FolderObject folderObject, DirectoryInfo directory)
    {
      // Adds the new FolderObject and returns it even when Add returned early because its bucket
      // did not accept it.
      FolderObject fo = new FolderObject(folderObject, directory, null);
      this.Add(fo);
      return fo;
    }

    public void ClearAll()
    {
      // Each bucket is cleared before the list drops it.
      foreach (FolderObjectHashList objectHashList in this._list)
        objectHashList.Clear();
      this._list.Clear();
    }

    public bool RemoveByPath(string fileName)
    {
      int fdHashCode = StringCasedCompare.GetHashCode(fileName);
      int count = this.Count;
      int low = 0;
      int high = count;
      while (low < high)
      {
        int mid = low + (high - low) / 2;
        if (this[mid].HashCode < fdHashCode)
          low = mid + 1;
        else
          high = mid;
      }
      // Returns false both when no bucket matches the hash and when the bucket's RemoveByName
      // finds nothing. The bucket stays in the list even if it becomes empty.
      if (low >= count || this[low].HashCode != fdHashCode)
        return false;
      FolderObject fo = this[low].RemoveByName(fileName);
      if (fo == null)
        return false;
      // The event fires only after an actual removal and carries the object that the bucket
      // returned.
      this.OnFolderObjectRemoved(new FolderObjectArgs(fo));
      return true;
    }

    public IEnumerator<FolderObjectHashList> GetEnumerator()
    {
      return this._list.GetEnumerator();
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
      return this._list.GetEnumerator();
    }

    protected virtual void Dispose(bool disposing)
    {
      if (!this.disposedValue)
      {
        if (disposing)
        {
          // Takes a snapshot of the invocation list so that removing handlers through the event
          // accessor does not change the array being looped over.
          Delegate[] addedHandlers = this.FolderObjectAdded != null ? this.FolderObjectAdded.GetInvocationList() : null;
          if (addedHandlers != null)
          {
            for (int index = 0; index < addedHandlers.Length; ++index)
              this.FolderObjectAddedEvent -= (FolderObjectAddedHandler) addedHandlers[index];
          }
          Delegate[] removedHandlers = this.FolderObjectRemoved != null ? this.FolderObjectRemoved.GetInvocationList() : null;
          if (removedHandlers != null)
          {
            for (int index = 0; index < removedHandlers.Length; ++index)
              this.FolderObjectRemovedEvent -= (FolderObjectRemovedHandler) removedHandlers[index];
          }
          // Only the added and removed handlers are detached before the buckets are emptied.
          this.ClearAll();
        }
        // When disposing is false, only this flag is set and the buckets are left as they are.
        this.disposedValue = true;
      }
    }

    public void Dispose()
    {
      this.Dispose(true);
      // Tells the runtime that no finalizer needs to run for this instance.
      GC.SuppressFinalize(this);
    }
  }
}
