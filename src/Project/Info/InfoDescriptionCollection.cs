/*
 * Keeps an ordered list of InfoDescription items, turns any item's StateChanged into a
 * collection-level dirty flag (UpdateRequired → StateChanged) and raises ItemsChanged on most
 * structural changes. Items arrive through AddItem/Insert (which notify), ReadItem from markup
 * (silent) or Read from the binary stream (replaces the whole list); every path hooks the same
 * handler on each item. Reordering relies on each item's SortOrder matching its list position:
 * MoveUp/MoveDown swap SortOrder with the neighbour at that index, then Sort rebuilds the list
 * order.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using EVRALIX.Serialization;
using EVRALIX.Xml;

namespace EVRALIX.Project.Info
  {
/// <summary>
/// Collection of InfoDescriptions.
/// </summary>
public sealed class InfoDescriptionCollection : IDSISerializer, IEnumerable<InfoDescription>
  {
  #region fields

  /// <summary>
  /// Written as a short ahead of the list by Write; Read consumes and discards a short in the same
  /// place.
  /// </summary>
  private static readonly short FILEVER = 5;

  /// <summary>
  /// This event is triggered when UpdateRequired field changes.
  /// </summary>
  private EventHandler UpdateStateChanged;

  /// <summary>
  /// This event is triggered when the collection is updated somehow.
  /// </summary>
  private EventHandler CollectionChanged;

  private List<InfoDescription> infoItems;
  private bool updateRequired;

  #endregion fields

  #region events

  /// <summary>
  /// This event is triggered when UpdateRequired field changes.
  /// </summary>
  public event EventHandler StateChanged
    {
    add
      {
      this.UpdateStateChanged += value;
      }
    remove
      {
      this.UpdateStateChanged -= value;
      }
    }

  /// <summary>
  /// Invokes UpdateStateChanged event.
  /// </summary>
  /// <param name="e"></param>
  private void Int_OnUpdateStateChanged(EventArgs e)
    {
    EventHandler handler = UpdateStateChanged;
    if (handler != null)
      handler(this, e);
    }

  /// <summary>
  /// This event is triggered when the collection is updated somehow.
  /// </summary>
  public event EventHandler ItemsChanged
    {
    add
      {
      this.CollectionChanged += value;
      }
    remove
      {
      this.CollectionChanged -= value;
      }
    }

  /// <summary>
  /// Invokes CollectionChanged event.
  /// </summary>
  /// <param name="e"></param>
  private void Int_OnCollectionChanged(EventArgs e)
    {
    EventHandler handler = CollectionChanged;
    if (handler != null)
      handler(this, e);
    }

  #endregion events

  #region properties
  /// <summary>
  /// Equal to Count, so an appended item gets a SortOrder matching its index, e.g. three items give
  /// 3.
  /// </summary>
  public int NextSortOrder
    { 
    get
      {
      return this.Count;
      } 
    }

  public bool UpdateRequired
    {
    get
      {
      return updateRequired;
      }

    set
      {
      // StateChanged fires only on an actual change, so repeated sets to true notify once.
      if (updateRequired != value)
        {
	      updateRequired = value;
	      Int_OnUpdateStateChanged(EventArgs.Empty);
      	}
    	}
    }

  #endregion properties

  #region constructors

  /// <summary>
  /// Default constructor.
  /// </summary>
  public InfoDescriptionCollection()
    {
    infoItems = new List<InfoDescription>();
    ResetItems();
    }

  #endregion constructors

  #region general methods

  public void ResetItems()
    {
    // The field is set directly, so clearing the flag here raises no StateChanged; each item is
    // then marked via MarkUpdateRequired (nothing to mark when called from the constructor).
    updateRequired = false;
    for (int i = infoItems.Count - 1; i >= 0; i--)
      infoItems[i].MarkUpdateRequired();
    }

  public void ResetCollection()
    {
    ClearSubscriptions(true);
    GC.SuppressFinalize(this);
    }

  /// <summary>
  /// With notify false nothing happens; otherwise every subscriber of both events is detached and
  /// every item disposed, while the items stay in the list.
  /// </summary>
  public void ClearSubscriptions(bool notify)
    {
    if (notify == false)
      return;

    if (UpdateStateChanged != null)
      {
      // The invocation list is a snapshot array, so removing handlers inside the loop does not
      // disturb the iteration.
      Delegate[] dels = UpdateStateChanged.GetInvocationList();
      for (int i = 0; i < dels.Length; i++)
	      {
	      EventHandler eh = (EventHandler)dels[i];
	      this.StateChanged -= eh;
        }
      }

    if (this.CollectionChanged != null)
      {
      Delegate[] dels = this.CollectionChanged.GetInvocationList();
      for (int i = 0; i < dels.Length; i++)
        {
        EventHandler eh = (EventHandler)dels[i];
        this.ItemsChanged -= eh;
        }
      }

    foreach (InfoDescription id in infoItems)
      {
      id.Dispose();
      }
    }

  public InfoDescription this[int index]
    {
    get
      {
      return infoItems[index];
      }
    }

  public void ReadItem(MlReader a, string ml)
    {
    InfoDescription ch = a.ReadClassData<InfoDescription>(ml);
    // notify is false, so loading raises no ItemsChanged and leaves UpdateRequired alone, yet the
    // item's StateChanged handler is still hooked.
    AddItemNotify(ch, false);
    }

  /// <summary>
  /// Event handle for updated propery in the InfoDescriptions in the collection.
  /// Marks this object as in need of rewriting to file.
  /// </summary>
  private void NodeView_UpdateStateChanged(object sender, EventArgs e)
    {
    UpdateRequired = true;
    }

  public void WriteItemsXml(XmlWriter a)
    {
    // Emits each item's XML in current list order; unlike Write, no version value precedes the
    // items.
    int infoCount = this.infoItems.Count;
    for(int i = 0;i < infoCount;i++)
      this.infoItems[i].WriteXml(a);
    }

  #endregion general methods

  #region IDSISerializer Interface methods

  public void Read(ProjectReader pr)
    {
    // Version value is read only to advance the stream.
    pr.ReadInt16();
    // The loaded list replaces the old one and StateChanged is hooked on each loaded item, so item
    // edits after a binary load set UpdateRequired.
    infoItems = pr.ReadList<InfoDescription>();
    foreach (InfoDescription id in infoItems)
      id.StateChanged += new EventHandler(NodeView_UpdateStateChanged);
    }

  public int Write(ProjectWriter pw)
    {
    // Starts at 2 bytes for the version short, then adds the byte count WriteList reports.
    int ret = sizeof(short); 

    pw.WritePart(FILEVER);
    ret += pw.WriteList<InfoDescription>(infoItems);

    return ret;
    }

  #endregion IDSISerializer Interface methods

  #region simple access

  /// <summary>
  /// Gets/Sets the capacity of the collection.
  /// </summary>
  public int Capacity
    {
    get
      {
      return infoItems.Capacity;
      }
    set
      {
      infoItems.Capacity = value;
      }
    }

  /// <summary>
  /// Gets the number of InfoDescriptions in this collection.
  /// </summary>
  public int Count
    {
    get
      {
      return infoItems.Count;
      }
    }

  public void AddItem(InfoDescription item)
    {
    this.AddItemNotify(item, true);
    }

  public void AddItemNotify(InfoDescription item, bool notify)
    {
    infoItems.Add(item);
    item.StateChanged += new EventHandler(NodeView_UpdateStateChanged);

    if (notify)
      {
      this.Int_OnCollectionChanged(EventArgs.Empty);
      UpdateRequired = true;
      }
    }

  public bool Remove(InfoDescription item)
    {
    bool ret = infoItems.Remove(item);
    // A new delegate to the same method on this instance compares equal, so this detaches the
    // handler added earlier; ItemsChanged and UpdateRequired follow even when Remove returned
    // false.
    item.StateChanged -= new EventHandler(NodeView_UpdateStateChanged);
    this.Int_OnCollectionChanged(EventArgs.Empty);
    UpdateRequired = true;
    return ret;
    }

  public void RemoveAt(int index)
    {
    // Fetched first so its handler can be detached after removal; a bad index throws here before
    // the list changes.
    InfoDescription temp = infoItems[index];
    infoItems.RemoveAt(index);
    temp.StateChanged -= new EventHandler(NodeView_UpdateStateChanged);
    this.Int_OnCollectionChanged(EventArgs.Empty);
    UpdateRequired = true;
    }

  public int IndexOf(InfoDescription item)
    {
    return infoItems.IndexOf(item);
    }

  public void Insert(int index, InfoDescription item)
    {
    infoItems.Insert(index, item);
    item.StateChanged += new EventHandler(NodeView_UpdateStateChanged);
    this.Int_OnCollectionChanged(EventArgs.Empty);
    UpdateRequired = true;
    }

  public IEnumerator<InfoDescription> GetItemEnumerator()
    {
    return infoItems.GetEnumerator();
    }

  System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
    {
    return infoItems.GetEnumerator();
    }

  System.Collections.Generic.IEnumerator<InfoDescription> System.Collections.Generic.IEnumerable<InfoDescription>.GetEnumerator()
    {
    return infoItems.GetEnumerator();
    }

  public void Sort()
    {
    // Raises ItemsChanged but does not itself set UpdateRequired.
    infoItems.Sort(this.CompareBySortOrder);
    this.Int_OnCollectionChanged(EventArgs.Empty);
    }

  private int CompareBySortOrder(InfoDescription d1, InfoDescription d2)
    {
    return d1.SortOrder.CompareTo(d2.SortOrder);
    }

  public void MoveUp(InfoDescription item)
    {
    if (this.CanMoveUp(item) == false)
      return;

    // With SortOrders 0,1,2, moving the item at 2 makes it 1 and the item at index 1 becomes 2;
    // Sort then swaps their positions.
    item.SortOrder--;
    infoItems[item.SortOrder].SortOrder++;

    this.Sort();
    }

  public void MoveDown(InfoDescription item)
    {
    if (this.CanMoveDown(item) == false)
      return;
    
    // Mirror of MoveUp: the item takes the next SortOrder and the item at that index steps back by
    // one before Sort.
    item.SortOrder++;
    infoItems[item.SortOrder].SortOrder--;

    this.Sort();
    }

  public bool CanMoveUp(InfoDescription item)
    {
    // Only the first position (SortOrder 0) cannot move up.
    return (item.SortOrder > 0);
    }

  public bool CanMoveDown(InfoDescription item)
    {
    // With Count 3, only SortOrder 0 or 1 can move down.
    return (item.SortOrder < this.Count - 1 );
    }
  #endregion simple access
  }
}
