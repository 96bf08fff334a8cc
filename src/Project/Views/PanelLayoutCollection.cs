namespace EVRALIX.Project.Views
{
    using EVRALIX.Project.Diagnostics;
    using EVRALIX.Serialization;
    using EVRALIX.Xml;
    using System;
    using System.Collections.Generic;
    using System.Xml;

    /// <summary>Encapsulates a collection of <see cref="T:PanelLayout"/> objects.</summary>
    public sealed class PanelLayoutCollection : IDSISerializer, IEnumerable<PanelLayout>
    {
        // Eventhandlers
        public event EventHandler StateChanged;
        /// <summary>Event fired after the collection content changed.</summary>
        public event EventHandler CollectionChanged;
        private void OnUpdateStateChanged(EventArgs e) { if (StateChanged != null) StateChanged(this, e); }
        private void OnCollectionChanged(EventArgs e) { if (CollectionChanged != null) CollectionChanged(this, e); }

        public bool UpdateRequired
        {
            get { return updateRequired; }
            set
            {
                if (updateRequired != value)
                {
                    updateRequired = value;
                    OnUpdateStateChanged(EventArgs.Empty);
                }
            }
        }

        /// <summary>View details.</summary>
        private List<PanelLayout> views;

        /// <summary>Flag to memorize whether an update is required.</summary>
        private bool updateRequired;

        /// <summary>
        /// Version stamp written ahead of the list by Write; its value comes from the resource
        /// table at type load.
        /// </summary>
        private static readonly Int16 FILEVER = (Int16)ResourceArrays.GetInt32Element(5);

        /// <summary>Initialises a new instance of the <see cref="T:PanelLayoutCollection"/> class.</summary>
        public PanelLayoutCollection()
        {
            views = new List<PanelLayout>();
            ResetViews();
        }

        #region Functions

        /// <summary>Clears the update flag and marks every view as requiring an update.</summary>
        public void ResetViews()
        {
            // Assigns the field directly, so clearing the flag raises no StateChanged. Views are
            // marked afterwards, which does not re-dirty the collection because only the
            // view-level flag changes.
            updateRequired = false;
            // In the constructor the list is empty, so only the flag reset has effect there.
            for (Int32 index = views.Count; --index >= 0;)
            {
                views[index].MarkUpdateRequired();
            }
        }

        public void Release() => Reset();

        /// <summary>Removes all event handlers and views.</summary>
        public void Reset()
        {
            ClearViews(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>Removes all event handlers and views when <paramref name="readOnly"/> is true.</summary>
        /// <param name="readOnly">Whether the handlers and views are removed.</param>
        public void ClearViews(bool readOnly)
        {
            // With false the call does nothing at all; handlers and views are kept.
            if (!readOnly) return;
            if (StateChanged != null)
            {
                // Works on a snapshot of the invocation list so removing handlers does not disturb
                // the loop.
                Delegate[] clientList = StateChanged.GetInvocationList();
                for (Int32 i = 0; i < clientList.Length; i++)
                {
                    EventHandler handler = (EventHandler)clientList[i];
                    this.StateChanged -= handler;
                }
            }
            if (CollectionChanged != null)
            {
                Delegate[] clientList = CollectionChanged.GetInvocationList();
                for (Int32 i = 0; i < clientList.Length; i++)
                {
                    EventHandler handler = (EventHandler)clientList[i];
                    this.CollectionChanged -= handler;
                }
            }
            // Views are reset but their StateChanged subscriptions to this collection are not
            // removed here, unlike DisposeViews.
            foreach (PanelLayout view in views)
            {
                view.ResetPanel();
            }
            views.Clear();
        }

        /// <summary>Gets the view at the specified index.</summary>
        public PanelLayout this[Int32 index]
        {
            get { return (views[index]); }
        }

        public void ReadView(MlReader sr, String formatVersion)
        {
            // Read one view
            PanelLayout view = sr.ReadClassData<PanelLayout>(formatVersion);
            // Subscribing here lets a read view raise UpdateRequired later, but reading does not
            // itself mark the collection dirty or raise CollectionChanged.
            view.StateChanged += new EventHandler(DefaultView_UpdateStateChanged);
            views.Add(view);
        }

        /// <summary>Handles the StateChanged event of a contained view.</summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="T:System.EventArgs"/> instance containing the event data.</param>
        void DefaultView_UpdateStateChanged(object sender, EventArgs e)
        {
            // Only propagates the dirty state upward; a view becoming clean never clears the
            // collection flag.
            if (((PanelLayout)sender).UpdateRequired)
                UpdateRequired = true;
        }

        public void WriteXml(XmlWriter w) => WriteViews(w);

        public void WriteViews(XmlWriter w)
        {
            Int32 count = views.Count;
            for (Int32 index = 0; index < count; index++)
            {
                views[index].WriteXml(w);
            }
        }

        /// <summary>Reads the specified reader and populate this instance with data.</summary>
        /// <param name="reader">The project reader.</param>
        public void Read(ProjectReader reader)
        {
            Contract.Requires(reader);

            // Replaces the list wholesale; the old views are unsubscribed and the views read here
            // are subscribed, so changes to them set UpdateRequired.
            foreach (PanelLayout view in views)
                view.StateChanged -= DefaultView_UpdateStateChanged;
            views = reader.ReadList<PanelLayout>();
            foreach (PanelLayout view in views)
                view.StateChanged += DefaultView_UpdateStateChanged;
        }

        /// <summary>Writes the contents of this instance to writer.</summary>
        /// <param name="writer">The project writer.</param>
        public Int32 Write(ProjectWriter writer)
        {
            // Counts only the bytes reported by WriteList; the two bytes of the Int16 version
            // header are added on return.
            Int32 retBytes = 0;

            // Write file version
            writer.Write(FILEVER);

            // Write data
            retBytes += writer.WriteList(views);

            // Return length
            return (retBytes + 2);
        }

        public Int32 Capacity
        {
            get { return views.Capacity; }
            set { views.Capacity = value; }
        }

        public Int32 Count
        {
            get { return views.Count; }
        }
        #endregion Functions

        #region Add methods

        public void AddDefault(PanelLayout view) => Add(view);

        /// <summary>Adds the specified view and notifies listeners.</summary>
        public void Add(PanelLayout view)
        {
            AddWithNotify(view, true);
        }

        /// <summary>Adds the specified view.</summary>
        public void AddWithNotify(PanelLayout view, Boolean notify)
        {
            List<PanelLayout> temp = views;
            PanelLayout tempView = view;
            temp.Add(tempView);
            // The subscription is made even when notify is false, so a silent add still reports
            // later view changes.
            view.StateChanged += new EventHandler(DefaultView_UpdateStateChanged);
            // With notify false, neither CollectionChanged nor UpdateRequired is raised, e.g. for bulk
            // loading.
            if (!notify) return;
            OnCollectionChanged(EventArgs.Empty);
            UpdateRequired = true;
        }
        #endregion Add methods

        #region Remove methods

        public Boolean RemoveDefault(PanelLayout view) => RemoveView(view);

        /// <summary>Removes the specified view.</summary>
        /// <param name="view">The view.</param>
        public Boolean RemoveView(PanelLayout view)
        {
            Boolean r = views.Remove(view);
            // Unsubscribes even when Remove returned false, and listeners are notified and the
            // flag set whether or not anything was removed.
            view.StateChanged -= DefaultView_UpdateStateChanged;
            OnCollectionChanged(EventArgs.Empty);
            UpdateRequired = true;
            return r;
        }

        /// <summary>Removes the view at the specified index.</summary>
        /// <param name="index">The index.</param>
        public void RemoveAt(Int32 index)
        {
            // The view is taken before removal so its handler can still be detached; an
            // out-of-range index throws before any state changes.
            PanelLayout h = views[index];
            views.RemoveAt(index);
            h.StateChanged -= DefaultView_UpdateStateChanged;
            UpdateRequired = true;
            OnCollectionChanged(EventArgs.Empty);
        }

        /// <summary>Finds the last view with the specified name.</summary>
        /// <param name="name">Name to be searched</param>
        /// <returns>Returns the view with the name, null otherwise</returns>
        public PanelLayout FindByName(String name)
        {
            // Searches from the end, so with duplicate names the last match wins; a null name
            // matches only views whose name is null.
            for (Int32 index = views.Count; --index >= 0;)
            {
                if (String.Equals(views[index].Name, name)) return (views[index]);
            }
            return (null);
        }
        #endregion Remove methods

        #region Find methods

        public PanelLayout GetLayoutForPanelType(PanelType type) => FindByPanelType(type);
        public PanelLayout DefaultToolViewsLayout(PanelType type) => FindByPanelType(type);
        public PanelLayout GetViewFromAllSucceeding(PanelType type) => FindByPanelType(type);
        public PanelLayout GetViewFromAllSucceeding(ViewDetails details) => FindByDetails(details);

        public PanelLayout FindByPanelType(PanelType type)
        {
            // The default enum value is treated as "no type" and never matches.
            if (type == default(PanelType)) return null;
            // Returns the first view of the type, unlike FindByName which returns the last.
            return views.Find(delegate (PanelLayout view) { return view.PanelType == type; });
        }

        public PanelLayout FindByDetails(ViewDetails details)
        {
            // Throws if details or details.View is null.
            return FindView(details.View.ViewType, details.ID, details.HierID);
        }

        public PanelLayout FindView(ProjectViewType viewType, Int32 id, Int32 hierID)
        {
            PanelLayout view = null;
            // Design views match on HierID only; Image and PDF both map to Document panels
            // matching ID and HierID. Any other view type returns null.
            switch (viewType)
            {
                case ProjectViewType.Design:
                    foreach (PanelLayout i in views)
                    {
                        if ((i.PanelType == PanelType.Design) && (i.HierID == hierID))
                        {
                            view = i;
                            break;
                        }
                    }
                    break;
                case ProjectViewType.Image:
                case ProjectViewType.PDF:
                    foreach (PanelLayout i in views)
                    {
                        if ((i.PanelType == PanelType.Document) && (i.ID == id) && (i.HierID == hierID))
                        {
                            view = i;
                            break;
                        }
                    }
                    break;
            }
            return (view);
        }

        #endregion Find methods

        #region View index + Change method

        /// <summary>Gets the index from the specified view.</summary>
        public Int32 IndexOfView(PanelLayout view)
        {
            return (views.IndexOf(view));
        }

        public void InsertView(Int32 index, PanelLayout view)
        {
            // Throws for an index outside 0..Count before anything is notified; the subscription
            // is made after listeners run.
            views.Insert(index, view);
            UpdateRequired = true;
            OnCollectionChanged(EventArgs.Empty);
            view.StateChanged += DefaultView_UpdateStateChanged;
        }
        #endregion Views index + change view

        #region GetEnumerator

        /// <summary>Returns an enumerator that iterates through the collection.</summary>
        /// <returns>An <see cref="T:System.Collections.IEnumerator"/> that can be used to iterate through the collection.</returns>
        public IEnumerator<PanelLayout> GetEnumerator()
        {
            return views.GetEnumerator();
        }

        /// <summary>Returns an enumerator that iterates through the collection.</summary>
        /// <returns>An <see cref="T:System.Collections.IEnumerator"/> that can be used to iterate through the collection.</returns>
        global::System.Collections.IEnumerator global::System.Collections.IEnumerable.GetEnumerator()
        {
            return views.GetEnumerator();
        }

        #endregion GetEnumerator

        #region Dispose methods

        /// <summary>
        /// Unlike ClearViews, external handlers on this collection stay attached and both events
        /// are raised once after clearing. UpdateRequired itself is left unchanged.
        /// </summary>
        public void DisposeViews()
        {
            foreach (var view in views)
            {
                view.StateChanged -= DefaultView_UpdateStateChanged;
                view.ResetPanel();
            }
            views.Clear();
            // Raised even though the flag did not change, so listeners should re-read
            // UpdateRequired rather than assume it toggled.
            OnUpdateStateChanged(EventArgs.Empty);
            OnCollectionChanged(EventArgs.Empty);
        }

        /// <summary>Returns to the defaults of a new collection, no layouts, and marks the change.</summary>
        public void SetDefaults()
        {
            DisposeViews();
            UpdateRequired = true;
        }
        #endregion Dispose methods
    }

    internal static class PanelTypeExtensions
    {
        public static String GetStringValue(this PanelType v)
        {
            // Reads the attribute from the enum field by name; a value with no declared field,
            // such as a combined or out-of-range value, makes GetField return null and throws.
            var attributes = (EVRALIX.Enums.StringValueAttribute[])v.GetType().GetField(v.ToString()).GetCustomAttributes(typeof(EVRALIX.Enums.StringValueAttribute), true);
            // Falls back to an empty string when the field carries no attribute.
            return attributes.Length > 0 ? attributes[0].Value : String.Empty;
        }

        public static String GetDisplayValue(this PanelType v)
        {
            var attributes = (EVRALIX.Enums.DisplayValueAttribute[])v.GetType().GetField(v.ToString()).GetCustomAttributes(typeof(EVRALIX.Enums.DisplayValueAttribute), true);
            return attributes.Length > 0 ? attributes[0].Value : String.Empty;
        }
    }
}
