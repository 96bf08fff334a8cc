/*
 * Holds a collection of ViewPanelLayout objects kept in ascending ID order, and writes it as a
 * "layoutList" XML element. Layouts read through Import are inserted without duplicate checks or
 * events. ReaderPostProcessing then gives each ID-0 layout a fresh ID and re-sorts, so FindById's
 * binary search works afterwards. Each inserted layout's StateChanged is routed to UpdateRequired,
 * which raises this list's StateChanged on every set, while adds and removes also raise
 * LayoutChanged. A small extension class reads string, display and count attributes off
 * PanelLayoutType members.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using EVRALIX.Xml;

namespace EVRALIX.Project.Scripting
{
    public class LayoutList : IXmlReader, IDisposable, IEnumerable<ViewPanelLayout>, IXmlReaderPostProcessing
    {
        /// <summary>
        /// Backing store that InsertLayout and Sort keep in ascending ID order; FindById, NextID
        /// and the indexer read it directly.
        /// </summary>
        private List<ViewPanelLayout> list;
        /// <summary>
        /// Written through UpdateRequired, and cleared by ActivateAll, which changes it without
        /// raising StateChanged.
        /// </summary>
        private bool updateRequired;
        private int defaultID;

        #region Events
        /// <summary>
        /// Backing delegates for StateChanged and LayoutChanged, exposed through custom accessors
        /// so the fields can be read and swapped with Interlocked.
        /// </summary>
        private EventHandler UpdateStateChanged;
        private EventHandler CollectionChanged;
        public event EventHandler StateChanged
        {
            add
            {
                // Lock-free subscribe: combine with the snapshot and publish only if the field
                // still holds that snapshot. If another thread changed it in between,
                // CompareExchange returns the newer value and the loop retries with it.
                EventHandler original, current = UpdateStateChanged;
                do {
                    original = current;
                    EventHandler combined = (EventHandler)Delegate.Combine(original, value);
                    current = System.Threading.Interlocked.CompareExchange(ref UpdateStateChanged, combined, original);
                } while (current != original);
            }
            remove
            {
                // Same retry loop as add, with Delegate.Remove; removing a handler that isn't
                // subscribed leaves the field unchanged.
                EventHandler original, current = UpdateStateChanged;
                do {
                    original = current;
                    EventHandler combined = (EventHandler)Delegate.Remove(original, value);
                    current = System.Threading.Interlocked.CompareExchange(ref UpdateStateChanged, combined, original);
                } while (current != original);
            }
        }
        private void OnUpdateStateChanged(EventArgs e)
        {
            if (UpdateStateChanged != null)
            {
                UpdateStateChanged.Invoke(this, e);
            }
        }
        public event EventHandler LayoutChanged
        {
            add
            {
                // Same compare-and-swap pattern as StateChanged, applied to CollectionChanged.
                EventHandler original, current = CollectionChanged;
                do {
                    original = current;
                    EventHandler combined = (EventHandler)Delegate.Combine(original, value);
                    current = System.Threading.Interlocked.CompareExchange(ref CollectionChanged, combined, original);
                } while (current != original);
            }
            remove
            {
                EventHandler original, current = CollectionChanged;
                do {
                    original = current;
                    EventHandler combined = (EventHandler)Delegate.Remove(original, value);
                    current = System.Threading.Interlocked.CompareExchange(ref CollectionChanged, combined, original);
                } while (current != original);
            }
        }
        private void OnCollectionChanged(EventArgs e)
        {
            if (CollectionChanged != null)
            {
                CollectionChanged.Invoke(this, e);
            }
        }
        #endregion
        /// <summary>
        /// Every set raises StateChanged, even when the value doesn't change, so setting true
        /// repeatedly notifies repeatedly.
        /// </summary>
        public bool UpdateRequired
        {
            get { return updateRequired; }
            set
            {
                updateRequired = value;
                OnUpdateStateChanged(EventArgs.Empty);
            }
        }
        /// <summary>
        /// Resets the flag and each layout's update state, walking from the end; unlike the
        /// UpdateRequired setter, this raises no StateChanged.
        /// </summary>
        public void ActivateAll()
        {
            updateRequired = false;
            for (int i = list.Count; --i >= 0; )
            {
                list[i].ClearUpdateState();
            }
        }
        public int NextID
        {
            // Returns one more than the largest ID, or 0 when the list is empty or every ID is
            // negative; IDs 0, 3, 5 give 6, and a lone ID 0 gives 1. It scans every entry instead
            // of reading the last one, so it doesn't depend on sort order.
            get
            {
                int id = 0;
                for (int i = list.Count; --i >= 0; )
                {
                    if (id <= list[i].ID) { id = list[i].ID + 1; }
                }
                return id;
            }
        }

        #region Constructor, Dispose
        public LayoutList()
        {
            list = new List<ViewPanelLayout>();
            // On the new empty list this only clears the flag.
            ActivateAll();
        }
        public void Dispose() { DetachHandlers(true); GC.SuppressFinalize(this); }
        /// <summary>
        /// Removes every subscriber from both events through their accessors, working from a
        /// snapshot of each invocation list, then disposes each layout while leaving them in the
        /// list.
        /// </summary>
        public void DetachHandlers(bool disposing)
        {
            if (disposing)
            {
                #region Detach the subscribers to all event handlers
                if (UpdateStateChanged != null)
                {
                    Delegate[] handlers = UpdateStateChanged.GetInvocationList();
                    for (int i = 0; i < handlers.Length; ++i)
                    {
                        EventHandler d = (EventHandler)handlers[i];
                        StateChanged -= d;
                    }
                }
                if (CollectionChanged != null)
                {
                    Delegate[] handlers = CollectionChanged.GetInvocationList();
                    for (int i = 0; i < handlers.Length; ++i)
                    {
                        EventHandler d = (EventHandler)handlers[i];
                        LayoutChanged -= d;
                    }
                }
                #endregion

                foreach (ViewPanelLayout info in list)
                {
                    info.Dispose();
                }
            }
        }
        #endregion

        #region IXmlReader
        /// <summary>
        /// Takes each "viewpanellayout" element that SaveXml writes inside the list; returning
        /// false lets the caller try other handlers.
        /// </summary>
        public bool Import(MlReader xr, string tag)
        {
            if (tag == "viewpanellayout")
            {
                InsertLayout(xr.ReadClassData<ViewPanelLayout>(tag), false);
            }
            else { return false; }
            return true;
        }
        public void WriteXml(XmlWriter xw) => SaveXml(xw);

        public void SaveXml(XmlWriter xw)
        {
            // Layouts are written in list order, which is ascending ID once inserted or
            // post-processed; Import reads them back from inside this element.
            xw.WriteStartElement("layoutList");
            int count = list.Count;
            for (int i = 0; i < count; ++i)
            {
                list[i].WriteXml(xw);
            }
            xw.WriteEndElement();
        }
        public void ReaderPostProcessing(MlReader xr)
        {
            foreach (ViewPanelLayout info in list)
            {
                // NextID is recomputed on each hit, so successive ID-0 layouts get increasing IDs:
                // IDs 0, 0, 4 become 5, 6, 4.
                if (info.ID == 0) { info.ID = NextID; }
            }
            // Renumbering leaves the new, larger IDs at the front, so sorting restores the order
            // that FindById and InsertLayout rely on.
            Sort();
        }
        #endregion

        public ViewPanelLayout this[int index]
        {
            get { return list[index]; }
        }
        /// <summary>
        /// Passed straight to the List, so setting it below Count throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        public int Capacity
        {
            get { return list.Capacity; }
            set { list.Capacity = value; }
        }
        public int Count
        {
            get { return list.Count; }
        }

        #region Add, Remove, etc.
        /// <summary>
        /// Bubbles a child layout's StateChanged up by setting UpdateRequired, which in turn raises
        /// this list's own StateChanged.
        /// </summary>
        private void layout_UpdateStateChanged(object sender, EventArgs e)
        {
            UpdateRequired = true;
        }
        public void Add(ViewPanelLayout info)
        {
            // Uses the duplicate check, so a layout whose ID is already present is not added and
            // the caller gets no indication.
            InsertLayout(info, true);
        }
        /// <summary>
        /// Keeps the list sorted by ascending ID so FindById can binary-search it. When
        /// doCheckForExisting is true, returns false and leaves the list unchanged if the ID is
        /// already present. When it is false, as during Import, layouts sharing an ID (such as the
        /// ID 0 that ReaderPostProcessing renumbers) are all kept, no LayoutsChanged is raised and
        /// UpdateRequired is not set.
        /// </summary>
        public bool InsertLayout(ViewPanelLayout info, bool doCheckForExisting)
        {
            int id = info.ID;
            // Lower-bound search for the first index whose ID is not less than id. For IDs 1, 3,
            // 3, 7 it ends at 1 for id 3, a duplicate when checking, and at 3 for id 4, just
            // before the 7.
            int min = 0, max = Count;
            while (min < max)
            {
                int cur = min + (max - min) / 2;
                     if (this[cur].ID <  id) { min = cur + 1; }
                else if (this[cur].ID >= id) { max = cur;     }
            }
            // The min < Count test stops the lookup past the end when id exceeds every ID.
            if (doCheckForExisting && min < Count && this[min].ID == id) { return false; }
            list.Insert(min, info);
             info.StateChanged += new EventHandler(layout_UpdateStateChanged);
            if (doCheckForExisting)
            {
                OnCollectionChanged(EventArgs.Empty);
                UpdateRequired = true;
            }
            return true;
        }
        public bool Remove(ViewPanelLayout info)
        {
            bool success = list.Remove(info);
            if (success)
            {
                // A new delegate over the same target and method compares equal to the one added
                // on insertion, so this removes that subscription.
                info.StateChanged -= new EventHandler(layout_UpdateStateChanged);
                OnCollectionChanged(EventArgs.Empty);
                UpdateRequired = true;
            }
            return success;
        }
        public void RemoveAt(int index)
        {
            // Out-of-range indexes return silently, where List.RemoveAt would throw.
            if (index < 0) { return; }
            if (index  > Count - 1) { return; }
            ViewPanelLayout info = list[index];
            list.RemoveAt(index);
            info.StateChanged -= new EventHandler(layout_UpdateStateChanged);
            OnCollectionChanged(EventArgs.Empty);
            UpdateRequired = true;
        }
        public int IndexOf(ViewPanelLayout info)
        {
            return list.IndexOf(info);
        }
        /// <summary>
        /// Inserts info at index, shifting the item there and later ones right; index equal to
        /// Count appends, and other out-of-range indexes return silently. The position is taken as
        /// given, so keeping ascending ID order for FindById is up to the caller. LayoutChanged is
        /// raised before the layout is subscribed.
        /// </summary>
        public void ReplaceAt(int index, ViewPanelLayout info)
        {
            if (index < 0) { return; }
            if (index > Count) { return; }
            list.Insert(index, info);
            OnCollectionChanged(EventArgs.Empty);
            info.StateChanged += new EventHandler(layout_UpdateStateChanged);
            UpdateRequired = true;
        }
        /// <summary>
        /// Linear scan in ID order using string ==, so matching is case-sensitive; returns the
        /// first match, or null.
        /// </summary>
        public ViewPanelLayout FindByName(string name)
        {
            foreach (ViewPanelLayout info in this)
            {
                if (info.Name == name) { return info; }
            }
            return null;
        }
        public ViewPanelLayout GetByID(int id) => FindById(id);
        public ViewPanelLayout GetLayout(int id) => FindById(id);

        /// <summary>
        /// Binary search that assumes ascending ID order. With duplicate IDs it returns whichever
        /// match it lands on, and it returns null when nothing matches or the list is empty, since
        /// high then starts at -1.
        /// </summary>
        public ViewPanelLayout FindById(int id)
        {
            int low = 0;
            int high = Count - 1;
            while (low <= high)
            {
                int cur = low + (high - low) / 2;
                if (this[cur].ID == id)         { return this[cur]; }
                else if (this[cur].ID < id)  { low  = cur + 1; }
                else                            { high = cur - 1; }
            }
            return null;
        }
        #endregion

        #region IEnumerable<ViewPanelLayout> and IEnumerable
        public IEnumerator<ViewPanelLayout> GetEnumerator()
        {
            return list.GetEnumerator();
        }
        System.Collections.Generic.IEnumerator<ViewPanelLayout> System.Collections.Generic.IEnumerable<ViewPanelLayout>.GetEnumerator()
        {
            return list.GetEnumerator();
        }
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return list.GetEnumerator();
        }
        #endregion

        /// <summary>
        /// Removes from the end so lower indexes stay valid, disposing each layout; it raises no
        /// LayoutChanged and leaves UpdateRequired as it is.
        /// </summary>
        public void Clear()
        {
            for (int i = list.Count; --i >= 0; )
            {
                ViewPanelLayout info = list[i];
                list.RemoveAt(i);
                info.Dispose();
            }
        }
        public void Sort()
        {
            // List.Sort is not stable, so layouts sharing an ID may change their relative order.
            list.Sort(SortByID);
        }
        private int SortByID(ViewPanelLayout v1, ViewPanelLayout v2)
        {
            return v1.ID.CompareTo(v2.ID);
        }
    }
    /// <summary>
    /// Each method finds the enum field named by the value's ToString and reads the first matching
    /// attribute, falling back to an empty string or 0 when the member has none. The value must be
    /// a single named member; otherwise GetField returns null and the attribute read throws.
    /// </summary>
    internal static class PanelLayoutTypeExtensions
    {
         public static string GetStringValue(this PanelLayoutType type)
         {
             var fi = type.GetType().GetField(type.ToString());
             var attributes = (EVRALIX.Enums.StringValueAttribute[])fi.GetCustomAttributes(typeof(EVRALIX.Enums.StringValueAttribute), false);
             return (attributes.Length > 0) ? attributes[0].StringValue : "";
         }
         public static string GetDisplayValue(this PanelLayoutType type)
         {
             var fi = type.GetType().GetField(type.ToString());
             var attributes = (EVRALIX.Enums.DisplayValueAttribute[])fi.GetCustomAttributes(typeof(EVRALIX.Enums.DisplayValueAttribute), false);
             return (attributes.Length > 0) ? attributes[0].DisplayValue : "";
         }
         public static int GetCount(this PanelLayoutType type)
         {
             var fi = type.GetType().GetField(type.ToString());
             var attributes = (EVRALIX.Enums.CountAttribute[])fi.GetCustomAttributes(typeof(EVRALIX.Enums.CountAttribute), false);
             return (attributes.Length > 0) ? attributes[0].Count : 0;
         }
    }
}
