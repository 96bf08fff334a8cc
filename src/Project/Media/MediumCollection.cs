/*
 * Keeps an ordered list of Medium objects for a project and tracks one dirty flag, UpdateRequired,
 * for the whole set. Every path that puts a medium into the list (both Add overloads, Insert,
 * ReadMedium and Read) subscribes Medium_UpdateStateChanged to that medium's StateChanged event,
 * so a medium that reports UpdateRequired marks the collection dirty. Remove and RemoveAt
 * unsubscribe that handler again. Add, Insert, Remove and RemoveAt raise MediaChanged, while the
 * flag's setter raises StateChanged only when the value actually changes. Persistence goes through
 * Read and Write with a short version header in front of the list, or through WriteXml, which
 * hands each medium the writer in list order.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using EVRALIX.Serialization;
using EVRALIX.Xml;
namespace EVRALIX.Project.Media
{
  public sealed class MediumCollection : IDSISerializer
  {
    private List<Medium> media;
    /// <summary>
    /// Set to true by mutations and by any medium whose state change leaves it UpdateRequired; it
    /// is cleared only through the setter or Reset.
    /// </summary>
    private bool updateRequired;
    public event EventHandler StateChanged;
    private void OnUpdateStateChanged(EventArgs e)
    {
      StateChanged?.Invoke(this, e);
    }
    public event EventHandler MediaChanged;
    private void OnCollectionChanged(EventArgs e)
    {
      MediaChanged?.Invoke(this, e);
    }
    public bool UpdateRequired
    {
      get
      {
        return updateRequired;
      }
      set
      {
        // Because of this equality check, repeated assignments of the same value raise
        // StateChanged once rather than on every set.
        if (updateRequired != value)
        {
          updateRequired = value;
          OnUpdateStateChanged(EventArgs.Empty);
        }
      }
    }
    public void Reset()
    {
      // This writes the field directly, so clearing the flag here raises no StateChanged; every
      // medium is then flagged. In the constructor the list is still empty, so only the flag is
      // cleared.
      updateRequired = false;
      for (int i = media.Count - 1; i >= 0; i--)
      {
        media[i].MarkUpdateRequired();
      }
    }
    public void Refresh()
    {
      DetachAll(true);
      GC.SuppressFinalize(this);
    }
    public void DetachAll(bool removeUpdateEventHandlers)
    {
      // With false nothing happens. With true, handlers are removed one at a time from a snapshot
      // of each invocation list, and then every medium is refreshed.
      if (removeUpdateEventHandlers)
      {
        EventHandler theEventHandler;
        if (StateChanged != null)
        {
          Delegate[] allEventHandlers = StateChanged.GetInvocationList();
          for (int d = 0; d < allEventHandlers.Length; d++)
          {
            theEventHandler = (EventHandler)allEventHandlers[d];
            StateChanged -= theEventHandler;
          }
        }
        if (MediaChanged != null)
        {
          Delegate[] handlers = MediaChanged.GetInvocationList();
          for (int i = 0; i < handlers.Length; i++)
          {
            theEventHandler = (EventHandler)handlers[i];
            MediaChanged -= theEventHandler;
          }
        }
        foreach (Medium medium in media)
        {
          medium.Refresh();
        }
      }
    }
    public MediumCollection()
    {
      media = new List<Medium>();
      Reset();
    }
    public Medium this[int index] => media[index];
    public void ReadMedium(MlReader reader, string fileNameWithoutExtension)
    {
      // Unlike Add, this load path raises no MediaChanged and leaves UpdateRequired as it is.
      Medium val = reader.ReadClassData<Medium>(fileNameWithoutExtension);
      media.Add(val);
      val.StateChanged += Medium_UpdateStateChanged;
    }
    private void Medium_UpdateStateChanged(object sender, EventArgs e)
    {
      // Only a true state is passed up; a medium that becomes clean never clears the collection
      // flag.
      if (((Medium)sender).UpdateRequired)
      {
        UpdateRequired = true;
      }
    }
    public void WriteXml(XmlWriter xmlWriter)
    {
      List<Medium> media = this.media;
      int k = media.Count;
      for (int n = 0; n < k; n++)
      {
        media[n].WriteXml(xmlWriter);
      }
    }
    private static readonly short FILEVER = (short)ResourceArrays.GetInt32Element(5);
    public void Read(ProjectReader pr)
    {
      // The stored version number is read and ignored. Media read here get the StateChanged
      // handler, so their later changes mark the collection dirty.
      pr.ReadShort();
      media = pr.ReadList<Medium>();
      foreach (Medium medium in media)
      {
        medium.StateChanged += Medium_UpdateStateChanged;
      }
    }
    public int Write(ProjectWriter pw)
    {
      pw.WriteShort(FILEVER);
      // The returned size adds 2 for the short version number to whatever WriteList reports.
      int result = 2 + pw.WriteList(media);
      return result;
    }
    public int Capacity
    {
      get
      {
        return media.Capacity;
      }
      set
      {
        media.Capacity = value;
      }
    }
    public int Count => media.Count;
    public void Add(Medium medium)
    {
      Add(medium, updateMediumCountsInProjectPackage: true);
    }
    public void Add(Medium medium, bool updateMediumCountsInProjectPackage)
    {
      media.Add(medium);
      medium.StateChanged += Medium_UpdateStateChanged;
      OnCollectionChanged(EventArgs.Empty);
      // Passing false still raises MediaChanged but leaves the dirty flag untouched.
      if (updateMediumCountsInProjectPackage)
      {
        UpdateRequired = true;
      }
    }
    public bool Remove(Medium medium)
    {
      // The handler is detached and both notifications fire even when the medium was not in the
      // list; only the bool result tells the two cases apart.
      bool retVal = media.Remove(medium);
      medium.StateChanged -= Medium_UpdateStateChanged;
      OnCollectionChanged(EventArgs.Empty);
      UpdateRequired = true;
      return retVal;
    }
    public void RemoveAt(int index)
    {
      Medium medium = media[index];
      media.RemoveAt(index);
      medium.StateChanged -= Medium_UpdateStateChanged;
      OnCollectionChanged(EventArgs.Empty);
      UpdateRequired = true;
    }
    public Medium FindByCaption(string mediumCaption)
    {
      // The scan runs from the end, so with duplicate captions the match at the highest index is
      // returned; null comes back when nothing matches.
      for (int i = media.Count - 1; i >= 0; i--)
      {
        bool foundMedium = media[i].Caption == mediumCaption;
        if (foundMedium)
        {
          return media[i];
        }
      }
      return null;
    }
    public int IndexOf(Medium item)
    {
      return media.IndexOf(item);
    }
    public void Insert(int index, Medium item)
    {
      media.Insert(index, item);
      item.StateChanged += Medium_UpdateStateChanged;
      OnCollectionChanged(EventArgs.Empty);
      UpdateRequired = true;
    }
  }
}
