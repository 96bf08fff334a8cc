using System;
using System.Xml;
using System.Xml.Serialization;
using System.Collections.Generic;
using EVRALIX.Xml;

namespace EVRALIX.Project.Views
{
    /// <summary>
    /// Class to define a View Category.
    /// </summary>
    public class ViewCategory : IDisposable, IXmlReader, System.Collections.Generic.IEnumerable<ViewDetails>
    {
        /// <summary>
        /// Unique ID generated internally of a view category .
        /// </summary>
        private int id;

        /// <summary>
        /// Unique Name of a view category.
        /// </summary>
        private string name;

        /// <summary>
        /// Description of a view category.
        /// </summary>
        private string description;

        /// <summary>
        /// A collection of views under this view category.
        /// </summary>
        private List<ViewDetails> list;

        /// <summary>
        /// Determine whether the view category is update required.
        /// </summary>
        private bool updateRequired;

        /// <summary>
        /// Update View Category object when there is change in any property of it.
        /// </summary>
        public event EventHandler StateChanged;

        /// <summary>
        /// Indicate when any information change in the View Category.
        /// </summary>
        /// <param name="e"></param>
        private void OnUpdateStateChanged(EventArgs e)
        {
            if (StateChanged != null)
            {
                StateChanged(this, e);
            }
        }

        /// <summary>
        /// Raised when the collection of views changes.
        /// </summary>
        public event EventHandler ItemsChanged;

        /// <summary>
        /// Indicate when the collection of views changes.
        /// </summary>
        /// <param name="e"></param>
        private void OnCollectionChanged(EventArgs e)
        {
            if (ItemsChanged != null)
            {
                ItemsChanged(this, e);
            }
        }

        /// <summary>
        /// Raised when the view list changes.
        /// </summary>
        public event EventHandler ViewsChanged;

        /// <summary>
        /// Indicate when any information change in the ViewList.
        /// </summary>
        /// <param name="e"></param>
        private void OnViewListChanged(EventArgs e)
        {
            if (ViewsChanged != null)
            {
                ViewsChanged(this, e);
            }
        }
        /// <summary>
        /// Raised when a view is removed.
        /// </summary>
        public event EventHandler DetailsRemoved;

        /// <summary>
        /// Indicate when a view is removed.
        /// </summary>
        /// <param name="e"></param>
        private void OnViewDetailsRemoved(EventArgs e)
        {
            if (DetailsRemoved != null)
            {
                DetailsRemoved(this, e);
            }
        }
        /// <summary>
        /// Raised when a view is added.
        /// </summary>
        public event EventHandler DetailsAdded;

        /// <summary>
        /// Indicate when a view is added.
        /// </summary>
        /// <param name="e"></param>
        private void OnViewDetailsAdded(EventArgs e)
        {
            if (DetailsAdded != null)
            {
                DetailsAdded(this, e);
            }
        }
        /// <summary>
        /// Get/Set View Category ID.
        /// </summary>
        public int ID
        {
            get { return id; }
            set 
            {
                // The flag is set only on a real change. Assigning the same id leaves
                // UpdateRequired untouched.
                if (id != value)
                {
                    id = value;

                    UpdateRequired = true;
                }
            }
        }

        /// <summary>
        /// Get/Set View Category Name.
        /// </summary>
        public string Name
        {
            get { return name; }
            set
            {
                if (name != value)
                {
                    name = value;

                    // A rename raises ViewsChanged before the dirty flag is set, so handlers of
                    // that event still see the old UpdateRequired value.
                    OnViewListChanged(EventArgs.Empty);

                    UpdateRequired = true;
                }
            }
        }

        /// <summary>
        /// Get/Set View Category Description.
        /// </summary>
        public string Description
        {
            get { return description; }
            set 
            {
                if (description != value)
                {
                    description = value;

                    UpdateRequired = true;
                }
            }
        }

        /// <summary>
        /// Update View Category information if any related views changed.
        /// </summary>
        public bool UpdateRequired
        {
            get { return updateRequired; }
            set
            {
                // StateChanged fires only when the flag flips. Setting true twice raises it once.
                if (updateRequired != value)
                {
                    updateRequired = value;

                    OnUpdateStateChanged(EventArgs.Empty);
                }
            }
        }

        #region Update state clear

        /// <summary>
        /// Explicitly clearing Update State.
        /// </summary>
        public void MarkUpdateRequired()
        {
            // Despite its name this only clears the flag, and it writes the field directly, so
            // StateChanged is not raised. Listeners that track the saved state will not learn that
            // it was cleared.
            updateRequired = false;
        }

        #endregion
        /// <summary>
        /// Constructor of ViewCategory.
        /// </summary>
        public ViewCategory()
        {
            Initialize();
        }
        
        /// <summary>
        /// Initialize view category properties.
        /// </summary>
        public void Initialize()
        {
            id = 0;

            name = string.Empty;

            description = string.Empty;

            list = new List<ViewDetails>();

            updateRequired = false;
        }

        /// <summary>
        /// Overloaded Constructor of ViewCategory.
        /// </summary>
        public ViewCategory(string name, int viewCategoryId)
        {
            Initialize();

            // The fields are assigned directly, so constructing a named category starts with
            // UpdateRequired false and raises no events.
            this.name = name;

            this.id = viewCategoryId;
        }

        #region IDisposable Members
        /// <summary>
        /// Dispose the object properties explictly.
        /// </summary>
        public virtual void Dispose()
        {
            Dispose(true);

            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Dispose the View Category object properties explictly.
        /// </summary>
        /// <param name="isDisposing"></param>
        public virtual void Dispose(bool isDisposing)
        {
            // Managed cleanup runs only on the explicit path. A call with false does nothing.
            if (!isDisposing)
            {
                return;
            }

            if (StateChanged != null)
            {
                // The invocation list is a copy, so removing each handler while walking it is
                // safe. Only StateChanged is emptied; the other events keep their subscribers.
                Delegate[] events = StateChanged.GetInvocationList();
                for (int count = 0; count < events.Length; ++count)
                {
                    EventHandler EventDelegate = (EventHandler)events[count];

                    StateChanged -= EventDelegate;
                }
            }

            // The loop walks from the end so that RemoveAt never shifts an entry that is still to
            // be visited. Each view is unhooked before it is disposed, so it cannot call back into
            // this category during disposal.
            int remaining = list.Count;

            while (remaining >= 1)
            {
                ViewDetails item = list[remaining - 1];

                list.RemoveAt(remaining - 1);

                // A new delegate over the same target and method compares equal to the one added,
                // so this removes the handler attached on insert.
                item.StateChanged -= new EventHandler(Object_UpdateStateChanged);

                item.ViewsChanged -= new EventHandler(viewDetails_ViewListChanged);

                item.Dispose();

                --remaining;
            }
        }
        #endregion

        #region IXmlReader Members

        /// <summary>
        /// Reading a XMl file using the Reader class.
        /// </summary>
        /// <param name="reader">Imports the reader xml file</param>
        /// <param name="elementName">Element which is read</param>
        /// <returns></returns>
        public bool Import(MlReader reader, string elementName)
        {
            if (elementName == "A4")
            {
                // Store view category id.

                id = reader.ReadInt(elementName);
            }
            else if (elementName == "A0")
            {
                // Store view category name.

                name = reader.ReadText(elementName);
            }
            else if (elementName == "A1")
            {
                // Store view category description.

                description = reader.ReadText(elementName);
            }
            else if (elementName == "A2")
            {
                // Store view category views.

                InsertDetail(reader.ReadClassData<ViewDetails>(elementName), false);
            }
            else
            {
                // Element is not found.

                return false;
            }

            // Returning true tells the reader this element was consumed. Any other element name
            // returns false and leaves the category unchanged.
            return true;
        }

        #endregion

        #region IXmlWriter Members

        /// <summary>
        /// Writing an XML file using the Writer class.
        /// </summary>
        /// <param name="writer">Writer the view category is written to</param>
        public void Export(XmlWriter writer)
        {
            // Start entered element.

            writer.WriteStartElement("B9");

            // Store view category id in the file.

            writer.WriteElementString("A4", XmlConvert.ToString(id));

            // Store view category name in the file.

            writer.WriteElementString("A0", name);

            // Check whether description is an empty string or not.

            if (!string.IsNullOrEmpty(description))
            {
                // Store view category description in the file.

                writer.WriteElementString("A1", description);
            }

            // For each ViewDetails in this view category.

            foreach (ViewDetails viewDetails in list)
            {
                // Export information of viewDetails.

                viewDetails.WriteXml(writer);
            } 

            // End entered element.

            writer.WriteEndElement();
        }

        #endregion

        #region List Property

        /// <summary>
        /// Indexer for ViewDetailsList property.
        /// </summary>
        public ViewDetails this[int index]
        {
            get
            {
                // Get object from list collection

                return list[index];
            }
            // The setter swaps the entry, moves event subscriptions to the new view and updates SortOrder.
            set
            {
                ViewDetails oldDetail = list[index];

                oldDetail.StateChanged -= new EventHandler(Object_UpdateStateChanged);

                oldDetail.ViewsChanged -= new EventHandler(viewDetails_ViewListChanged);

                list[index] = value;

                ReOrderDetails();

                value.StateChanged += new EventHandler(Object_UpdateStateChanged);

                value.ViewsChanged += new EventHandler(viewDetails_ViewListChanged);

                OnCollectionChanged(EventArgs.Empty);

                UpdateRequired = true;
            }
        }

        /// <summary>
        /// Event Handler for UpdateStageChanged event.
        /// </summary>
        private void Object_UpdateStateChanged(object sender, EventArgs e)
        {
            // Get the UpdateState of ViewCategory

            UpdateRequired = true;
        }

        /// <summary>
        /// Get/Set Capacity to list.
        /// </summary>
        public int Capacity
        {
            get { return list.Capacity; }
            set { list.Capacity = value; }
        }

        /// <summary>
        /// Get the count of elements in list.
        /// </summary>
        public int Count { get { return list.Count; } }
        /// <summary>
        /// Add View to the View Category.
        /// </summary>
        public ViewDetails Add(ViewDetails viewDetails)
        {
            return InsertDetail(viewDetails, true);
        }

        /// <summary>
        /// Add View to the View Category.
        /// </summary>
        public ViewDetails InsertDetail(ViewDetails viewDetails, bool notifyChange)
        {
            // For all Views in ViewDetails.

            foreach (ViewDetails item in list)
            {
                // Check whether entered view and any view under this view category are equal.

                if (item.Equals(viewDetails))
                {
                    // Return ViewDetails object.

                    return item;
                }
            }

            // Add ViewDetails to this ViewCategory.

            list.Add(viewDetails);

            // Reorder inserted ViewDetails.

            ReOrderDetails();

            // Subscribe the Object_UpdateStageChanged event.

            viewDetails.StateChanged += new EventHandler(Object_UpdateStateChanged);

            // Both handlers are attached even when notifyChange is false, so imported views still
            // mark the category dirty when they change later.
            viewDetails.ViewsChanged += new EventHandler(viewDetails_ViewListChanged);

            // Check whether the change is to be notified.

            if (notifyChange)
            {
                // Call OnCollectionChanged event

                OnCollectionChanged(EventArgs.Empty);

                // Get the UpdateState of ViewCategory

                UpdateRequired = true;
            }

            // Return ViewDetails object.

            return viewDetails;
        }

        /// <summary>
        /// Event Handler for ViewListChanged event.
        /// </summary>
        private void viewDetails_ViewListChanged(object sender, EventArgs e)
        {
            OnViewListChanged(e);
        }
        
        /// <summary>
        /// Remove a ViewDetails
        /// </summary>
        /// <param name="viewDetails"></param>
        /// <returns>Main List should contains the instance of view details </returns>
        public bool RemoveDetail(ViewDetails viewDetails)
        {
            // Removal follows ViewDetails.Equals, so an equal but different instance can be
            // removed. The handlers are then detached from the argument rather than from the
            // stored instance.
            bool result = list.Remove(viewDetails);

            if (result)
            {
                ReOrderDetails();

                viewDetails.StateChanged -= new EventHandler(Object_UpdateStateChanged);

                viewDetails.ViewsChanged -= new EventHandler(viewDetails_ViewListChanged);

                OnCollectionChanged(EventArgs.Empty);

                // Get the UpdateState of ViewCategory

                UpdateRequired = true;
            }

            return result;
        }

        /// <summary>
        /// Remove view detail based on its index value
        /// </summary>
        /// <param name="index">Index of the view detail which need to be removed</param>
        public void RemoveAt(int index)
        {
            // An out-of-range index is ignored silently rather than throwing, and then no events
            // are raised.
            if (index < 0 || index > (list.Count - 1))
                return;

            ViewDetails viewDetails = list[index];

            list.RemoveAt(index);

            ReOrderDetails();

            viewDetails.StateChanged -= new EventHandler(Object_UpdateStateChanged);

            viewDetails.ViewsChanged -= new EventHandler(viewDetails_ViewListChanged);

            OnCollectionChanged(EventArgs.Empty);

            // Get the UpdateState of ViewCategory

            UpdateRequired = true;
        }

        /// <summary>
        /// Remove all views
        /// </summary>
        public void Clear()
        {
            // Clear disposes every view it removes, unlike RemoveDetail and RemoveAt, which leave
            // the removed view alive. Clear raises ItemsChanged and sets the dirty flag even when
            // the list was already empty.
            foreach (ViewDetails item in list)
            {
                item.StateChanged -= new EventHandler(Object_UpdateStateChanged);

                item.ViewsChanged -= new EventHandler(viewDetails_ViewListChanged);

                item.Dispose();
            }

            list.Clear();

            // Get the UpdateState of ViewCategory

            OnCollectionChanged(EventArgs.Empty);

            UpdateRequired = true;
        }

        /// <summary>
        /// Return Views index position in the view category
        /// </summary>
        /// <param name="viewDetails"></param>
        /// <returns></returns>
        public int IndexOf(ViewDetails viewDetails)
        {
            return list.IndexOf(viewDetails);
        }
        /// <summary>
        /// Insert a View at given index
        /// </summary>
        public void Insert(int index, ViewDetails viewDetail)
        {
            // End Code if any errors in index.

            if (index < 0 || index > list.Count)
                return;

            // Insert skips the equality check that Add does, so a view equal to one already
            // present can appear twice. The upper bound allows list.Count, which appends at the
            // end.
            list.Insert(index, viewDetail);

            ReOrderDetails();

            // Subscribe the Object_UpdateStageChanged event.

            viewDetail.StateChanged += new EventHandler(Object_UpdateStateChanged);
            viewDetail.ViewsChanged += new EventHandler(viewDetails_ViewListChanged);

            OnCollectionChanged(EventArgs.Empty);

            // Get the UpdateState of ViewCategory

            UpdateRequired = true;
        }

        /// <summary>
        /// Return View Detail based on view id.
        /// </summary>
        /// <param name="viewId"></param>
        /// <returns></returns>
        public ViewDetails FindLastById(int viewId)
        {
            // Searching backwards returns the most recently positioned match when ids repeat. The
            // result is null when there is no match or the list is empty.
            for (int i = list.Count - 1; i >= 0; --i)
            {
                int id = list[i].ID;

                int targetId = viewId;

                if (id == targetId)
                {
                    return list[i];
                }
            }

            return null;
        }

        /// <summary>
        /// Return View Detail based on view name
        /// </summary>
        /// <param name="viewName"></param>
        /// <returns></returns>
        public ViewDetails FindLastByName(string viewName)
        {
            for (int i = list.Count - 1; i >= 0; --i)
            {
                // The match is an ordinal, case-sensitive string comparison. A null name matches
                // only a view whose Name is null.
                if (list[i].Name == viewName)
                {
                    return list[i];
                }
            }

            return null;
        }

        /// <summary>
        /// Return Save View Detail based on Hierarchy ID
        /// </summary>
        /// <param name="viewId"></param>
        /// <returns></returns>
        public ViewDetails FindLastByHierarchy(int viewId, int hierarchyId)
        {
            for (int i = list.Count - 1; i >= 0; --i)
            {
                int id = list[i].ID;

                int targetId = viewId;

                if (id == targetId)
                {
                    // A match needs both the view id and the hierarchy id to agree. Among several
                    // such views the one nearest the end of the list wins.
                    if (list[i].HierID == hierarchyId)
                    {
                        return list[i];
                    }
                }
            }

            return null;
        }

        public ViewDetails FindDetail(int viewId, int hierarchyId, int viewNavPageID)
        {
            for (int i = list.Count - 1; i >= 0; --i)
            {
                ViewDetails viewDetail = list[i];
                int id = viewDetail.ID;

                int targetId = viewId;


                // The page is compared first, but a match needs all three values to agree. Among
                // several matches the last one in the list is returned.
                if (viewDetail.Page == viewNavPageID)
                {
                    if (id == targetId)
                    {
                        if (viewDetail.HierID == hierarchyId)
                        {
                            return viewDetail;

                        }
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Re-order the View Details on adding or removing.
        /// </summary>
        private void ReOrderDetails()
        {
            // SortOrder always mirrors list position after any add, insert or remove. Removing the
            // middle of three views leaves the other two with SortOrder 0 and 1.
            int listCount = list.Count;

            for (int count = 0; count < listCount; ++count)
            {
                list[count].SortOrder = count;
            }
        }

        /// <summary>
        /// Sort the View Form position by their order.
        /// </summary>
        public void Sort()
        {
            // Sort only restores list order from SortOrder. After ReOrderDetails the two already
            // agree, so Sort matters only when a caller has changed SortOrder values directly.
            list.Sort(SortByPosition);
        }

        /// <summary>
        /// Arrange and Re-arrange the ViewDetails or change its Sort-Order.
        /// </summary>
        private int SortByPosition(ViewDetails detail1, ViewDetails detail2)
        {
            // Sorting based on Sort Order.

            return detail1.SortOrder.CompareTo(detail2.SortOrder);
        }
        #endregion

        #region Implementation od IEnum

        /// <summary>
        /// Return an enumerator over the views of this view category.
        /// </summary>
        public System.Collections.Generic.IEnumerator<ViewDetails> GetDetailsEnumerator() => list.GetEnumerator();

        /// <summary>
        /// Implement IEnumerable getEnumerator for list.
        /// </summary>
        System.Collections.Generic.IEnumerator<ViewDetails> System.Collections.Generic.IEnumerable<ViewDetails>.GetEnumerator() => list.GetEnumerator();

        /// <summary>
        /// All enumerators run over the live list. Adding or removing a view during a foreach over
        /// this category makes the enumerator throw.
        /// </summary>
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => list.GetEnumerator();

        /// <summary>
        /// An empty name gives an empty string. A name of null, set through Name or the
        /// constructor, gives null.
        /// </summary>
        public override string ToString() => name;
        #endregion
    }
}
