using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.Linq;
using EVRALIX.Xml;
using System.Xml;
using EVRALIX.Workbench;
using Telerik.WinControls.UI;
using EVRALIX.Project.Overlays;
using EVRALIX.Project.Diagnostics;
using System.Collections;

namespace EVRALIX.Project.Views
{
  public class ViewCategoryList : IXmlReader, IDisposable, IEnumerable<ViewCategory>, IXmlReaderPostProcessing
  {
    #region Fields
    List<ViewCategory> list;
    private ViewCategory defaultCategory;
    private bool updateRequired;
    private int defaultID;
    #endregion

    #region EventHandling
    public event EventHandler StateChanged;
    private void OnUpdateStateChanged(EventArgs e)
    {
      if (StateChanged != null)
      {
        StateChanged(this, e);
      }
    }
    public event EventHandler CategoryListChanged;
    private void OnCollectionChanged(EventArgs e)
    {
      if (CategoryListChanged != null)
      {
        CategoryListChanged(this, e);
      }
    }
    public event EventHandler ViewListChanged;
    private void OnViewListChanged(EventArgs e)
    {
      if (ViewListChanged != null)
      {
        ViewListChanged(this, e);
      }
    }
    #endregion
    #region Properties
    public ViewCategory Default
    {
      get { return defaultCategory; }
      set
      {
        if (defaultCategory == value)
        {
          return;
        }
        defaultCategory = value;
        // The setter raises StateChanged on every assignment, even when the flag does not change.
        UpdateRequired = true;
      }
    }
    public bool UpdateRequired
    {
      get { return updateRequired; }
      set
      {
        updateRequired = value;
        OnUpdateStateChanged(EventArgs.Empty);
      }
    }
    #endregion
    /// <summary>
    /// Resets the updateRequired flag of the list without notification
    /// and marks every category
    /// </summary>
    public void DisposeCategories()
    {
      // The field is set directly so no StateChanged notification is raised. Every category is
      // still marked as needing an update.
      updateRequired = false;
      for (int i = list.Count - 1; i >= 0; i -= 1)
      {
        list[i].MarkUpdateRequired();
      }
    }
    /// <summary>
    /// Constructor
    /// </summary>
    public ViewCategoryList()
      : base()
    {
      list = new List<ViewCategory>();
      defaultCategory = null;
      // Called here so a new list starts with updateRequired false and no StateChanged event is
      // raised during construction; the list is still empty, so no category is marked.
      DisposeCategories();
    }
    /// <summary>
    /// Dispose
    /// </summary>
    public void Dispose()
    {
      DetachHandlers(true);
      GC.SuppressFinalize(this);
    }
    /// <summary>
    /// Dispose of the view category list
    /// </summary>
    /// <param name="disposing">
    /// Indicates if this method has been invoked explicitly or by the finalizer
    /// </param>
    public void DetachHandlers(bool disposing)
    {
      // The finalizer case does nothing, because the delegates and categories may already have
      // been collected.
      if (!disposing)
      {
        return;
      }
      // Delete all the event handlers, just in case the external program did not.
      if (StateChanged != null)
      {
        foreach (EventHandler handler in StateChanged.GetInvocationList())
        {
          StateChanged -= handler;
        }
      }
      if (CategoryListChanged != null)
      {
        foreach (EventHandler handler in CategoryListChanged.GetInvocationList())
        {
          CategoryListChanged -= handler;
        }
      }
      if (ViewListChanged != null)
      {
        foreach (EventHandler handler in ViewListChanged.GetInvocationList())
        {
          ViewListChanged -= handler;
        }
      }
      // And the categories
      foreach (ViewCategory viewCategory in list)
      {
        viewCategory.Dispose();
      }
    }
    /// <summary>
    /// Import a view category list
    /// </summary>
    /// <param name="reader">MlReader</param>
    /// <param name="name">element name</param>
    /// <returns>true if the element was handled</returns>
    public bool Import(MlReader reader,
        string name)
    {
      if (name.Equals("ViewCategoryList"))
      {
        // Only the default category's ID is stored here. It is resolved in ReaderPostProcessing,
        // once every ViewCategory element has been read.
        defaultID = reader.ReadIntAttr("Default");
      }
      else if (name.Equals("ViewCategory"))
      {
        AddCategory(reader.ReadClassData<ViewCategory>(name), false);
      }
      else
      {
        return false;
      }
      return true;
    }
    /// <summary>
    /// Post process reader
    /// </summary>
    /// <param name="reader"> reader used as parser</param>
    public void ReaderPostProcessing(MlReader reader)
    {
      // An ID of 0 means no Default attribute was applied. The default then stays as AddCategory
      // set it, which is the first category read.
      if (defaultID != 0)
      {
        // GetByID returns null for an ID not in the list, so a stale ID leaves no default even
        // when categories exist.
        defaultCategory = GetByID(defaultID);
      }
    }
    /// <summary>
    /// Save view categories to xml
    /// </summary>
    /// <param name="xmlWriter">
    /// xmlWriter to use in saving categories
    /// </param>
    public void WriteXml(XmlWriter xmlWriter)
    {
      xmlWriter.WriteStartElement("ViewCategoryList");
      if (defaultCategory != null)
      {
        // This attribute carries the default category's ID, which Import reads back and
        // ReaderPostProcessing resolves.
        xmlWriter.WriteAttributeString("Default", defaultCategory.ID.ToString());
      }
      for (int i = 0; i < Count; i += 1)
      {
        this[i].Export(xmlWriter);
      }
      xmlWriter.WriteEndElement();
    }
    #region List Implementation
    /// <summary>
    /// Indexer for the inner storage
    /// </summary>
    public ViewCategory this[int index]
    {
      get { return list[index]; }
    }
    /// <summary>
    /// Capacity of the inner storage
    /// </summary>
    public int Capacity
    {
      get { return list.Capacity; }
      set { list.Capacity = value; }
    }
    /// <summary>
    /// Number of items
    /// </summary>
    public int Count { get { return list.Count; } }
    /// <summary>
    /// event handler for StateChanged event of the category.
    /// triggers StateChanged event for the category list.
    /// </summary>
    void Category_UpdateStateChanged(object sender, EventArgs e)
    {
      // Any state change in a member category marks the whole list as changed and raises
      // StateChanged.
      UpdateRequired = true;
    }
    /// <summary>
    /// Add a category to the view category list
    /// </summary>
    /// <param name="category">category to add</param>
    public void Add(ViewCategory category)
    {
      AddCategory(category, true);
    }
    /// <summary>
    /// Add a category to the view category list
    /// </summary>
    /// <param name="category">category to add</param>
    /// <param name="notify">flag to raise the change notifications</param>
    public void AddCategory(ViewCategory category, bool notify)
    {
      // Duplicates are matched by ID only. A second category with an existing ID is silently
      // dropped, gets no handlers and raises no events.
      foreach (ViewCategory existing in list)
      {
        if (existing.ID == category.ID)
        {
          return;
        }
      }
      list.Add(category);
      // The first category added becomes the default if none is set. Later additions never replace
      // it.
      if (defaultCategory == null)
      {
        defaultCategory = category;
      }
      category.StateChanged += Category_UpdateStateChanged;
      category.ViewsChanged
        += category_ViewListChanged;
      category.ItemsChanged
        += category_CollectionChanged;
      // Import passes false so that reading XML raises no events and does not set UpdateRequired.
      if (notify)
      {
        OnCollectionChanged(EventArgs.Empty);
        OnViewListChanged(EventArgs.Empty);
        UpdateRequired = true;
      }
    }

    /// <summary>
    /// Item changes in a category are reported as ViewListChanged, not CategoryListChanged.
    /// CategoryListChanged is raised only when categories are added, inserted or removed.
    /// </summary>
    private void category_CollectionChanged(object sender, EventArgs e)
    {
      OnViewListChanged(e);
    }

    private void category_ViewListChanged(object sender, EventArgs e)
    {
      OnViewListChanged(e);
    }

    /// <summary>
    /// Remove a category from the list
    /// </summary>
    /// <param name="category">
    /// the category to remove
    /// </param>
    /// <returns>
    /// true if the category was in the list, false otherwise
    /// </returns>
    public bool Remove(ViewCategory category)
    {
      bool removed = list.Remove(category);
      if (removed)
      {
        // When the default category is removed, the new first entry becomes the default. An
        // emptied list has no default.
        if (defaultCategory == category)
        {
          if (Count > 0)
          {
            defaultCategory = list[0];
          }
          else
          {
            defaultCategory = null;
          }
        }
        category.StateChanged -= Category_UpdateStateChanged;
        category.ViewsChanged
          -= category_ViewListChanged;
        category.ItemsChanged
          -= category_CollectionChanged;
        OnCollectionChanged(EventArgs.Empty);
        UpdateRequired = true;
      }
      return removed;
    }
    /// <summary>
    /// Remove category from list
    /// </summary>
    /// <param name="index">index of category to remove</param>
    public void RemoveAt(int index)
    {
      // An index out of range is ignored without raising an event. For example, with Count 3 only
      // indices 0 to 2 are removed.
      if (index < 0 || index > Count - 1)
      {
        return;
      }
      ViewCategory category = list[index];
      list.RemoveAt(index);
      if (defaultCategory == category)
      {
        if (Count > 0)
        {
          defaultCategory = list[0];
        }
        else
        {
          defaultCategory = null;
        }
      }
      category.StateChanged -= Category_UpdateStateChanged;
      category.ViewsChanged
        -= category_ViewListChanged;
      category.ItemsChanged
        -= category_CollectionChanged;
      OnCollectionChanged(EventArgs.Empty);
      UpdateRequired = true;
    }
    /// <summary>
    /// Find the index of the specified object in the list
    /// </summary>
    /// <param name="category">object to search</param>
    /// <returns></returns>
    public int IndexOf(ViewCategory category)
    {
      return list.IndexOf(category);
    }
    /// <summary>
    /// Insert object at specified index
    /// </summary>
    /// <param name="index">index to insert item at</param>
    /// <param name="category">
    /// object to add to list
    /// </param>
    public void Insert(int index, ViewCategory category)
    {
      // Index may equal Count, which appends. Unlike AddCategory, Insert does not reject a
      // duplicate ID, and it always notifies.
      if (index < 0 || index > Count)
      {
        return;
      }
      list.Insert(index, category);
      if (defaultCategory == null)
      {
        defaultCategory = category;
      }

      category.StateChanged += Category_UpdateStateChanged;
      category.ViewsChanged
        += category_ViewListChanged;
      category.ItemsChanged
        += category_CollectionChanged;
      OnCollectionChanged(EventArgs.Empty);
      UpdateRequired = true;
    }

    /// <summary>
    /// Local category finder
    /// </summary>
    /// <param name="viewCategoryId"> unique category id</param>
    /// <returns>the category with the specified unique id</returns>
    /// <remarks>
    /// Return null if the category does not exist.
    /// </remarks>
    public ViewCategory GetByID(int viewCategoryId)
    {
      // The list is searched from the end, so with duplicate IDs (possible through Insert) the
      // last match is returned.
      for (int i = Count - 1; i >= 0; i -= 1)
      {
        if (list[i].ID == viewCategoryId)
        {
          return list[i];
        }
      }
      return null;
    }
    public ViewCategory Get(string name) => FindByName(name);

    public List<ViewCategory> List => list;

    /// <summary>
    /// View category finder
    /// </summary>
    /// <param name="name">view category name</param>
    /// <returns>the category with the specified name</returns>
    /// <remarks>
    /// Return null if the category does not exist.
    /// </remarks>
    public ViewCategory FindByName(string name)
    {
      // Name.Equals throws if a category has a null name.
      for (int i = Count - 1; i >= 0; i -= 1)
      {
        if (list[i].Name.Equals(name))
        {
          return list[i];
        }
      }
      return null;
    }
    /// <summary>
    /// Create a default entry
    /// </summary>
    /// <remarks> 
    /// create a default category with the session
    /// and outputs views as selectable options
    /// </remarks>
    public void LoadDefaults()
    {
      // The existing categories are copied before the list is cleared so their details can be
      // redistributed. Their handlers stay attached and they are not disposed.
      List<ViewCategory> oldCategories = new List<ViewCategory>();
      oldCategories.InsertRange(0, list);
      list.Clear();
      // Session views
      ViewCategory category = new ViewCategory("All Views", 1);
      list.Add(category);
      // Output views
      ViewCategory output = new ViewCategory("Output Views", 2);
      list.Add(output);
      foreach (ViewCategory oldCategory in oldCategories)
      {
        using (IEnumerator<ViewDetails> detailsEnumerator = oldCategory.GetDetailsEnumerator())
        {
          while (detailsEnumerator.MoveNext())
          {
            ViewDetails details = detailsEnumerator.Current;
            // Session details go to "All Views" and every other view type goes to "Output Views".
            // Both categories get IDs 1 and 2 whatever IDs the old categories had.
            switch (details.ViewType)
            {
              case ViewDetailsType.Session:
                category.Add(details);
                break;
              default:
                output.Add(details);
                break;
            }
          }
        }
      }
    }
    /// <summary>
    /// Create a default entry
    /// </summary>
    /// <remarks> 
    /// create a default category and a session category with the views
    /// in the specified workbench as selectable options
    /// </remarks>
    /// <param name="workbench">workbench to use in constructing view details</param>
    public void Rebuild(WorkbenchDiagnostic workbench)
    {
      // The old categories are dropped without detaching handlers or disposing them, and no change
      // events are raised.
      list.Clear();
      // All views 
      ViewCategory category = new ViewCategory("All Views", 1);
      list.Add(category);
      // Session views
      ViewCategory session = new ViewCategory("Session Views", 2);
      list.Add(session);
      // Without a workbench the list still holds the two empty categories with IDs 1 and 2.
      if (workbench == null)
      {
        return;
      }
      // "All Views" is registered with the design's hierarchical data, but in this method it
      // receives no details and is only sorted.
      workbench.Design.HierDataCollection.ApplyViewDetails(category);
      IEnumerator sessionViews = workbench.Views.GetViewEnumerator();
      while (sessionViews.MoveNext())
      {
        ProjectView view = (ProjectView)sessionViews.Current;
        // A view with an empty resolved filename is treated as a session view. Views loaded from
        // files are skipped.
        if (string.IsNullOrEmpty(view.ResolvedFilename))
        {
          // It is a session view, so add it to the categories.
          if (view.OverlayReferenceList.Count == 0)
          {
            session.Add(new ViewDetails(view, null, null));
          }
          else
          {
            // One detail is made per overlay, or per related hierarchy of an overlay that has
            // them. A view with no overlays gets a single detail with null overlay and hierarchy.
            foreach (OverlayReference overlayRef in view.OverlayReferenceList)
            {
              if (overlayRef.HasRelatedHierarchy)
              {
                IEnumerator relatedHierarchies = overlayRef.RelatedHierarchies.GetViewEnumerator();
                while (relatedHierarchies.MoveNext())
                {
                  RelatedHierarchy hier = (RelatedHierarchy)relatedHierarchies.Current;
                  ViewDetails viewDetail = new ViewDetails(view, overlayRef, hier); ;
                  session.Add(viewDetail);
                  // Each hierarchical detail is also recorded on its overlay so the overlay can
                  // reach the views derived from it.
                  overlayRef.RelatedViews.Add(new RelatedHierarchicalViewDetails(viewDetail));
                }
              }
              else
              {
                session.Add(new ViewDetails(view,
                  overlayRef, null));
              }
            }
          }
        }
      }
      category.Sort();
      session.Sort();
    }
    public IEnumerator<ViewCategory> GetCategoryEnumerator()
    {
      return list.GetEnumerator();
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
      return list.GetEnumerator();
    }

    IEnumerator<ViewCategory> IEnumerable<ViewCategory>.GetEnumerator()
    {
      return list.GetEnumerator();
    }

    /// <summary>
    /// Internal duplicates finder
    /// </summary>
    /// <param name="category">
    /// the category for which we want to check for duplicate names
    /// </param>
    /// <returns>
    /// true if a category with the same name is already in the list, false otherwise
    /// </returns>
    public bool Contains(ViewCategory category)
    {
      // Names are compared with ordinal, case-sensitive Equals. A null category gives false rather
      // than throwing.
      if (category == null)
      {
        return false;
      }
      // Loop through the internal list comparing the incoming
      // name to the existing names
      foreach (ViewCategory cat in list)
      {
        if (cat.Name.Equals(category.Name))
        {
          return true;
        }
      }
      return false;
    }
    /// <summary>
    /// Clear all data
    /// </summary>
    public void Clear()
    {
      // Categories are removed from the end and disposed one by one, but their handlers are not
      // detached. No events are raised, and the default category and UpdateRequired are left
      // unchanged.
      int i = Count;
      while (--i >= 0)
      {
        ViewCategory category = list[i];
        list.RemoveAt(i);
        category.Dispose();
      }
    }

    public void Sort()
    {
      list.Sort(new Comparison<ViewCategory>(SortByName));
    }

    /// <summary>
    /// Sorts categories by name
    /// </summary>
    private int SortByName(ViewCategory cat1, ViewCategory cat2)
    {
      // Uses culture-sensitive string comparison, and null names sort before any other name.
      return string.Compare(cat1.Name, cat2.Name);
    }

    #endregion

    /// <summary>
    /// Property to get the next available id for a category
    /// by comparing all the currently available id's and
    /// returning a number greater than the last id number
    /// </summary>
    public int NextID
    {
      get
      {
        // The result is one more than the largest ID, or 0 when the list is empty. For IDs 1, 5
        // and 3 it returns 6.
        int largestID = 0;
        for (int i = list.Count - 1; i >= 0; i -= 1)
        {
          // The loop body runs at most once per item, so this acts as an if.
          while (largestID <= list[i].ID)
          {
            largestID = list[i].ID + 1;
          }
        }
        return largestID;
      }
    }

    #region Grouping
    /// <summary>
    /// Details are matched by reference to the view, across all categories, so one view can yield
    /// several details.
    /// </summary>
    public List<ViewDetails> GetDetailsForView(IProjectView viewLocal)
    {
      List<ViewDetails> viewDetailList = new List<ViewDetails>();
      foreach (var category in list)
      {
        using (IEnumerator<ViewDetails> detailsEnumerator = category.GetDetailsEnumerator())
        {
          while (detailsEnumerator.MoveNext())
          {
            ViewDetails viewDetails = detailsEnumerator.Current;
            if (viewDetails.View == viewLocal)
            {
              viewDetailList.Add(viewDetails);
            }
          }
        }
      }
      return viewDetailList;
    }

    public List<ViewDetails> GetDetailsForOverlay(OverlayReference refLocal)
    {
      List<ViewDetails> viewDetailList = new List<ViewDetails>();
      foreach (var category in list)
      {
        using (IEnumerator<ViewDetails> detailsEnumerator = category.GetDetailsEnumerator())
        {
          while (detailsEnumerator.MoveNext())
          {
            ViewDetails viewDetails = detailsEnumerator.Current;
            // Details are matched by reference to the overlay, and details with no overlay match a
            // null argument.
            if (viewDetails.OverlayReference == refLocal)
            {
              viewDetailList.Add(viewDetails);
            }
          }
        }
      }
      return viewDetailList;
    }

    public ViewCategory FindObject(ViewDetails viewDetails) => FindCategoryOf(viewDetails);

    public ViewCategory GetParent(ViewDetails viewDetails) => FindCategoryOf(viewDetails);

    public ViewCategory FindCategoryOf(ViewDetails viewDetails)
    {
      foreach (var cate in list)
      {
        if (cate.Contains(viewDetails))
        {
          return cate;
        }
      }
      return null;
    }

    /// <summary>
    /// Removes the view details from the category that holds them
    /// </summary>
    /// <param name="viewDetails">
    /// the view details to look for
    /// </param>
    /// <returns>
    /// the result of removing the details from their category, false if no category holds them
    /// </returns>
    public bool ContainsDetails(ViewDetails viewDetails)
    {
      ViewCategory cate = FindCategoryOf(viewDetails);
      if (cate != null)
      {
        return cate.RemoveDetail(viewDetails);
      }
      return false;
    }
    #endregion
  }
}
