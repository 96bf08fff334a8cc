using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using EVRALIX.Project;
using EVRALIX.Serialization;
using EVRALIX.DataConverters;
using EVRALIX.Tools;

namespace EVRALIX.Project.Design
{
  #region ItemReference ItemReferenceCollection

  /// <summary>
  /// Basic way of referencing an IReferenceObject in the project.
  /// This could be an Item, ItemObject, ItemAspect, or ItemAspectProperty.
  /// </summary>
  public class ItemReferenceCollection : IEnumerable<ItemReference>, IDSISerializer
  {
    public ItemReferenceCollection()
    {
      _list = new List<ItemReference>();
      StatusItemIDs = new EVRALIX.Collections.SortedIntList();
    }

    private List<ItemReference> _list;

    public ItemReference this[int index]
    {
      get { return _list[index]; }
    }

    public event EventHandler StateChanged;

    private void OnUpdateStateChanged(EventArgs e)
    {
      if (StateChanged != null)
      {
        StateChanged(this, e);
      }
    }

    private bool updateRequired = false;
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
    /// Sets the flag without raising StateChanged, unlike the UpdateRequired setter.
    /// </summary>
    public void MarkUpdateRequired()
    {
      updateRequired = true;
    }

    /// <summary>
    /// Keeps _list sorted ascending by ID with no duplicate IDs; every binary search in this class
    /// depends on that order.
    /// </summary>
    public bool InsertReference(ItemReference r)
    {
      long iv = r.ID;
      int lo = 0;
      int hi = _list.Count;
      // Lower-bound search: lo ends at the first entry whose ID is not less than the new ID, or at
      // Count if there is none.
      while (lo < hi)
      {
        int i = lo + (hi - lo) / 2;
        if (_list[i].ID < iv) lo = i + 1; else hi = i;
      }
      // A reference whose ID is already present is rejected and the list is left unchanged.
      if (lo < _list.Count && _list[lo].ID == r.ID)
        return false;
      if (lo >= _list.Count)
      {
        _list.Add(r);
      }
      else
      {
        _list.Insert(lo, r);
      }

      // Raises StateChanged only when something was actually inserted.
      UpdateRequired = true;
      return true;
    }

    public bool ContainsReferenceID(long id)
    {
      int lo = 0;
      int hi = _list.Count;
      while (lo < hi)
      {
        int i = lo + (hi - lo) / 2;
        if (_list[i].ID < id) lo = i + 1; else hi = i;
      }
      if (lo < _list.Count && _list[lo].ID == id)
        return true;
      return false;
    }

    public ItemReference FindReferenceFor(IItemObject iitem)
    {

      Item p = iitem as Item;
      if (p == null)
      {
        ItemObject itemObject = iitem as ItemObject;
        if (itemObject != null)
        {
          // ItemObject key packs the object's eXpressID into the high 32 bits and the parent
          // Item's eXpressID into the low 32, e.g. object 3 under item 7 gives (3 << 32) | 7. It
          // must match the key used in RemoveReference.
          ItemReference oref = FindReferenceByID(((long)iitem.eXpressID << 32) | itemObject.ParentItem.eXpressID);
          // Relative references are never returned here, even when the ID matches.
          if (oref != null && !oref.IsRelative)
            return oref;
        }
        return null;
      }
      ItemReference pref = FindReferenceByID(p.eXpressID);
      if (pref != null && !pref.IsRelative)
        return pref;
      return null;
    }

    /// <summary>
    /// Returns null for an ID that is not present, including when the list is empty.
    /// </summary>
    public ItemReference FindReferenceByID(long id)
    {
      int lo = 0;
      int hi = _list.Count;
      while (lo < hi)
      {
        int i = lo + (hi - lo) / 2;
        if (_list[i].ID < id) lo = i + 1; else hi = i;
      }
      if (lo < _list.Count && _list[lo].ID == id)
        return _list[lo];
      return null;
    }

    /// <summary>
    /// Calling this removes the matching reference from the list and raises StateChanged when one
    /// is found.
    /// </summary>
    public bool ContainsReference(ItemReference r)
    {
      return RemoveReference(r.ReferenceObject);
    }


    public bool RemoveReference(IReferenceObject io)
    {
      long id = io.ID;
      Item io_item = io as Item;
      if (io_item != null)
        id = io_item.eXpressID;
      else if (io is ItemObject)
      {
        ItemObject io_itemobject = io as ItemObject;
        // Uses + where FindReferenceFor uses |; the two agree only while the parent eXpressID is
        // non-negative.
        id = ((long)io_itemobject.eXpressID << 32) + io_itemobject.ParentItem.eXpressID;
      }
      else if (io is ItemAspect)
        id = io.ID;
      int lo = 0;
      int hi = _list.Count;
      while (lo < hi)
      {
        int i = lo + (hi - lo) / 2;
        if (_list[i].ID < id) lo = i + 1; else hi = i;
      }
      if (lo < _list.Count && _list[lo].ID == id)
      {
        _list.RemoveAt(lo);
        UpdateRequired = true;
        return true;
      }
      return false;
    }

    /// <summary>
    /// Out-of-range indexes are ignored without throwing.
    /// </summary>
    public void RemoveAt(int index)
    {
      if (index < 0 || index > _list.Count - 1)
        return;
      _list.RemoveAt(index);
      UpdateRequired = true;
    }

    IEnumerator<ItemReference> IEnumerable<ItemReference>.GetEnumerator()
    {
      return _list.GetEnumerator();
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
      return _list.GetEnumerator();
    }

    public IEnumerator<ItemReference> GetReferenceEnumerator()
    {
      return _list.GetEnumerator();
    }

    public int Count
    {
      get { return _list.Count; }
    }

    /// <summary>
    /// Clears without setting UpdateRequired or raising StateChanged.
    /// </summary>
    public void Clear()
    {
      _list.Clear();
    }

    static readonly short FILEVER = 2;

    #region IDSISerializer Members

    /// <summary>
    /// Items are appended in stored order without re-sorting, so lookups rely on the file having
    /// been written from a sorted list.
    /// </summary>
    public void Read(ProjectReader reader)
    {
      reader.ReadVersion();

      int count = reader.ReadInt32();
      int index = 0;
      // Pre-sizing avoids repeated growth while adding count items.
      _list.Capacity = count;
      while (index < count)
      {
        _list.Add(reader.ReadObject<ItemReference>());
        index++;
      }
    }

    public int Write(ProjectWriter writer)
    {
      int count, index = 0, size = 0;
      writer.Write(FILEVER);

      count = _list.Count;
      writer.Write(count);

      while (index < count)
      {
        size += _list[index].Write(writer);
        index++;
      }
      // The 5 presumably covers the header written here on top of the item sizes.
      return size + 5;
    }

    #endregion

    public void ApplyAspects(ProjectData project, ItemAspectCollection itemTypes, int phase)
    {
      // StatusItemIDs is rebuilt from scratch on every call, so IDs from a previous phase do not
      // carry over.
      StatusItemIDs.Clear();
      foreach (ItemReference item in _list)
        item.ResolveInto(StatusItemIDs, project, itemTypes, phase);
    }

    public EVRALIX.Collections.SortedIntList StatusItemIDs { get; private set; }

    public void Check(ProjectData project, ItemAspectCollection itemTypes, int phase) => ApplyAspects(project, itemTypes, phase);

    public List<ItemReference> List => _list;

    /// <summary>Refreshes each resolved reference's external IDs (the names it is saved under) from its object.</summary>
    public void UpdateReferenceNames()
    {
      foreach (ItemReference r in _list)
        if (r.ReferenceObject != null)
          r.SetReference(r.ReferenceObject);
    }

  }

  public class PortReference
  {
    public Port Port { get; set; }
    public IItemObject IItemObject { get; set; }

    public PortReference(Port p, IItemObject item)
    {
      this.Port = p;
      this.IItemObject = item;
    }
  }

  /// <summary>
  /// This class was meant for optimizing fitting.
  /// </summary>
  public class PortReferenceCollection
  {
    List<PortReference> _list;

    /// <summary>
    /// Gathers ports of every Item and of each of its ItemObjects, then sorts by Port.ID so
    /// FindByPortID can binary search.
    /// </summary>
    public void RebuildFromProject(ProjectData project)
    {
      _list.Clear();
      foreach (Item item in project.Items)
      {
        foreach (Port p in item.Ports)
        {
          _list.Add(new PortReference(p, item));
        }
        if (item.Objects.Count > 0)
        {
          foreach (ItemObject iobj in item.Objects)
          {
            foreach (Port p in iobj.Ports)
            {
              _list.Add(new PortReference(p, iobj));
            }
          }
        }
      }
      _list.Sort(SortByPortID);
    }

    /// <summary>
    /// Null entries sort after all non-null ones.
    /// </summary>
    private int SortByPortID(PortReference p1, PortReference p2)
    {
      if (p1 == null)
      {
        if (p2 == null)
          return 0;
        return 1;
      }
      if (p2 == null)
        return -1;
      int f = p1.Port.ID;
      return f.CompareTo(p2.Port.ID);
    }

    public PortReferenceCollection()
    {
      _list = new List<PortReference>();
    }

    //implements binary search
    public PortReference Find(int id) => FindByPortID(id);

    public PortReference FindByPortID(int id)
    {
      int lo = 0;
      int hi = _list.Count;
      while (lo < hi)
      {
        int i = lo + (hi - lo) / 2;
        if (_list[i].Port.ID < id) lo = i + 1; else hi = i;
      }
      if (lo < _list.Count && _list[lo].Port.ID == id)
        return _list[lo];
      return null;
    }
  }

  #endregion

  #region ItemReferenceType

  /// <summary>
  /// Helper class for the ItemReferenceType enum.
  /// </summary>
  internal static class ItemReferenceTypeClass
  {
    /// <summary>
    /// Converts a string to an ItemReferenceType.
    /// </summary>
    /// <param name="s">The string to convert to an ItemReferenceType.</param>
    /// <returns>Returns the ItemReferenceType that corresponds to the string passed in, or the default value if none matches.</returns>
    public static ItemReferenceType ParseByName(string s)
    {
      // Comparison is case-sensitive and ordinal; an unmatched or null string yields the enum's
      // default value.
      foreach (ItemReferenceType t in typeof(ItemReferenceType).GetEnumValues())
      {
        if (t.ToString().Equals(s))
          return t;
      }
      return default(ItemReferenceType);
    }
  }
  #endregion
}
