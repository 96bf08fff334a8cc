using EVRALIX.Collections;
using EVRALIX.Project;
using EVRALIX.Project.Design;
using EVRALIX.Project.Diagnostics;
using EVRALIX.Project.Views;
using EVRALIX.Serialization;
using EVRALIX.Xml;
using System.Collections;
using System.Collections.Generic;

namespace EVRALIX.Project.Subsets
{
  /// <summary>
  /// A subset class whose membership is defined explicitly
  /// </summary>
  public class SelectionSet : AbstractSubset, IXmlReader, IXmlReaderPreProcess, IDSISerializer, IEnumerable<int>
  {
    /// <summary>
    /// File version for reading and writing binary data
    /// </summary>
    private static readonly short FILEVER = (short)ResourceArrays.GetInt32Element(5);
    /// <summary>
    /// List of unique item IDs
    /// </summary>
    private List<int> _list;
    /// <summary>
    /// Type of items in the set
    /// </summary>
    private SelectionSetItemType _itemType;
    /// <summary>
    /// Criteria for updating this set with each compile
    /// </summary>
    private SelectionSetCompileType _compileType;
    /// <summary>
    /// The attribute name to use when <see cref="CompileType"/> is not set to <see cref="SelectionSetCompileType.SelectChecked"/>
    /// </summary>
    private string _attributeName;
    /// <summary>
    /// The attribute value to use when <see cref="CompileType"/> is not set to <see cref="SelectionSetCompileType.SelectChecked"/>
    /// </summary>
    private string _attributeValue;
    #region PROPERTIES

    public SelectionSetItemType ItemType
    {
      get { return _itemType; }
      set
      {
        if (_itemType == value)
          return;
        _itemType = value;
        UpdateRequired = true;
      }
    }

    /// <summary>
    /// Get or set the criteria that satisfies the inclusion of a set entry based on whether or not each entry has a particular attribute
    /// </summary>
    public SelectionSetCompileType CompileType
    {
      get { return _compileType; }
      set
      {
        if (_compileType == value)
          return;
        _compileType = value;
        UpdateRequired = true;
      }
    }

    /// <summary>
    /// Get or set the attribute name
    /// This property has no meaning when <see cref="CompileType"/> is set to <see cref="SelectionSetCompileType.SelectChecked"/>
    /// </summary>
    public string AttributeName
    {
      get { return _attributeName; }
      set
      {
        if (_attributeName == value)
          return;
        _attributeName = value;
        UpdateRequired = true;
      }
    }

    /// <summary>
    /// Get or set the attribute value
    /// This property has no meaning when <see cref="CompileType"/> is set to <see cref="SelectionSetCompileType.SelectChecked"/>
    /// </summary>
    public string AttributeValue
    {
      get { return _attributeValue; }
      set
      {
        if (_attributeValue == value)
          return;
        _attributeValue = value;
        UpdateRequired = true;
      }
    }
    #endregion PROPERTIES

    public SelectionSet()
        : base()
    {
        _list = new List<int>();
    }

    internal SelectionSet(int id, string name, string description, SelectionSetItemType itemType, SelectionSetCompileType compileType)
        : base(id, name, description)
    {
        _list = new List<int>();
        _itemType = itemType;
        _compileType = compileType;
    }

    private void ItemIDs_ItemRemoved(object sender, IntegerItemHandlerArgs e)
    {
    }

    #region PUBLIC METHODS
    /// <summary>
    /// Add a unique item ID to the selection set
    /// </summary>
    /// <param name="id">The item ID to add</param>
    /// <param name="raiseCollectionChanged">The caller's desire to defer raising the <see cref="AbstractSubset.CollectionChanged"/> event</param>
    /// <returns>True if the specified item ID was successfully added; otherwise, false</returns>
    public bool AddId(int id, bool raiseCollectionChanged)
    {
      // Binary search for the first index whose value is not less than id. This relies on _list
      // being kept in ascending order with no duplicates, which Contains and RemoveId also assume.
      int lo = 0;
      int count = _list.Count;
      int hi = count;

      while (lo < hi)
      {
        // Written as lo + (hi - lo) / 2 rather than (lo + hi) / 2 so the sum cannot overflow int.
        int middle = lo + (hi - lo) / 2;
        if (_list[middle] < id)
          lo = middle + 1;
        else
          hi = middle;
      }
      // lo now points at id if it is present. For example, with [2, 5, 9] and id 6 the search ends
      // at lo = 2, and inserting there gives [2, 5, 6, 9].
      if ((lo < count) && (_list[lo] == id))
        return false;
      // When lo equals count, id is larger than every member, so it is appended instead of
      // inserted.
      if (lo >= count)
        _list.Add(id);
      else
        _list.Insert(lo, id);
      // Callers that add many IDs pass false and raise one event themselves, as SelectByAttribute
      // does.
      if (raiseCollectionChanged)
      {
        this.UpdateRequired = true;
        this.OnCollectionChanged(System.EventArgs.Empty);
      }
      return true;
    }

    /// <summary>
    /// Add unique item IDs to the selection set (does not check for duplicates)
    /// </summary>
    /// <param name="ids">An independent list of unique item IDs to [re]place into this set</param>
    public void AddRange(SortedIntList ids)
    {
      // The current members are always discarded, even when ids is null. In that case no event is
      // raised and UpdateRequired is not set.
      _list.Clear();
      if (ids != null)
      {
        // IDs are copied in enumeration order without sorting or duplicate checks, so the source
        // must already be ascending and unique to keep the binary searches valid.
        foreach (int id in ids)
          _list.Add(id);
        this.UpdateRequired = true;
        OnCollectionChanged(System.EventArgs.Empty);
      }
    }

    /// <summary>
    /// Search the set for a given item ID
    /// </summary>
    /// <param name="id">The item ID of the item to search for</param>
    /// <returns>True if the given item ID was found; otherwise, false</returns>
    public bool Contains(int id)
    {
      // List.BinarySearch is only meaningful because _list is kept sorted.
      if (_list.BinarySearch(id) >= 0)
        return true;
      return false;
    }

    /// <summary>
    /// Remove a unique item ID from the set
    /// </summary>
    /// <param name="id">The item ID to remove</param>
    /// <param name="raiseCollectionChanged">The caller's desire to defer raising the <see cref="AbstractSubset.CollectionChanged"/> event</param>
    /// <returns>True if the specified item ID was found and successfully removed; otherwise, false</returns>
    public bool RemoveId(int id, bool raiseCollectionChanged)
    {
      // This uses the same lower-bound search as AddId. The ID is removed only when the slot found
      // holds exactly that value.
      int lo = 0;
      int count = _list.Count;
      int hi = count;

      while (lo < hi)
      {
        int middle = lo + (hi - lo) / 2;
        if (_list[middle] < id)
          lo = middle + 1;
        else
          hi = middle;
      }
      if ((lo < count) && (_list[lo] == id))
      {
        _list.RemoveAt(lo);
        if (raiseCollectionChanged)
        {
          UpdateRequired = true;
          OnCollectionChanged(System.EventArgs.Empty);
        }
        return true;
      }
      return false;
    }

    /// <summary>
    /// Remove all item IDs from the selection set
    /// </summary>
    public void ClearItems()
    {
      _list.Clear();
      UpdateRequired = true;
      OnCollectionChanged(System.EventArgs.Empty);
    }

    /// <summary>
    /// Update this selection set by applying the selection set criteria
    /// </summary>
    /// <param name="design">The populated design from which to apply selection set criteria</param>
    public void SelectByAttribute(ProjectData design)
    {
      // Sets picked by hand are never rebuilt from attributes.
      if (_compileType == SelectionSetCompileType.SelectChecked)
        return;
      // If the set had members before it was cleared, it has changed even when nothing matches
      // now, so the event must still be raised.
      bool dirty = _list.Count > 0;
      _list.Clear();
      switch (ItemType)
      {
        case SelectionSetItemType.Item:
          foreach (EVRALIX.Project.Design.Item item in design.Items)
          {
            foreach (Types.Attr attribute in item.Attributes)
            {
              // Attribute names are compared with case-sensitive string equality.
              if (attribute.Template.Name != this._attributeName)
                continue;
              string value = attribute.ToString();
              // An empty or null attribute value never matches, so an empty _attributeValue
              // selects nothing.
              if (!string.IsNullOrEmpty(value) && value == this._attributeValue)
              {
                dirty |= true;
                this.AddId(item.ID, false);
                // This stops at the first matching attribute, so each element is added at most
                // once.
                break;
              }
            }
          }
          break;
        case SelectionSetItemType.Function:
          foreach (Function function in design.Functions)
          {
            foreach (Types.Attr attribute in function.Attributes)
            {
              if (attribute.Template.Name != this._attributeName)
                continue;
              string value = attribute.ToString();
              if (!string.IsNullOrEmpty(value) && value == this._attributeValue)
              {
                dirty |= true;
                this.AddId(function.ID, false);
                break;
              }
            }
          }
          break;
        case SelectionSetItemType.FailureMode:
          foreach (FailureMode failureMode in design.FailureModes)
          {
            foreach (Types.Attr attribute in failureMode.Attributes)
            {
              if (attribute.Template.Name != this._attributeName)
                continue;
              string value = attribute.ToString();
              if (!string.IsNullOrEmpty(value) && value == this._attributeValue)
              {
                dirty |= true;
                this.AddId(failureMode.ID, false);
                break;
              }
            }
          }
          break;
      }
      // One event is raised for the whole rebuild, because AddId was called with
      // raiseCollectionChanged false.
      if (dirty)
      {
        this.OnCollectionChanged(System.EventArgs.Empty);
        this.UpdateRequired = true;
      }
    }
    #endregion PUBLIC METHODS

    #region MASCOT ANALYSIS SPECIFIC METHODS

    /// <summary>
    /// Add the set items into the given believer sets
    /// </summary>
    /// <param name="design">Information used for resolving object IDs and cross-references</param>
    /// <param name="rootFailures">The destination set to receive root failures</param>
    /// <param name="rootFailureType">Whether we want failures or initiators</param>
    internal void AddSelectionSet(ProjectData design, SortedIntList rootFailures, SubsetRootFailureType rootFailureType)
    {
      // Adds the members to rootFailures in the requested root-failure kind. FailureModes mode
      // collects function IDs and Initiators mode collects failure mode IDs, mapping across
      // through the design's cross-references where needed. IDs that do not resolve are skipped.
      switch (this.ItemType)
      {
        case SelectionSetItemType.Function:
          foreach (int id in _list)
          {
            switch (rootFailureType)
            {
              case SubsetRootFailureType.FailureModes:
                // For a function set in FailureModes mode, the member IDs themselves are the
                // wanted function IDs.
                rootFailures.AddUniqueItem(id);
                break;
              case SubsetRootFailureType.Initiators:
                // In Initiators mode each function is expanded to the failure modes it references.
                Function function = design.Functions[id];
                if (function != null)
                {
                  foreach (int failureModeID in function.FailureMode_IDs)
                    rootFailures.AddUniqueItem(failureModeID);
                }
                break;
            }
          }
          break;
        case SelectionSetItemType.FailureMode:
          foreach (int id in _list)
          {
            switch (rootFailureType)
            {
              case SubsetRootFailureType.FailureModes:
                // In FailureModes mode each failure mode is expanded to the function IDs it
                // references.
                FailureMode failureMode = design.FailureModes[id];
                if (failureMode != null)
                {
                  foreach (int functionID in failureMode.Function_IDs)
                    rootFailures.AddUniqueItem(functionID);
                }
                break;
              case SubsetRootFailureType.Initiators:
                rootFailures.AddUniqueItem(id);
                break;
            }
          }
          break;
        case SelectionSetItemType.Item:
          foreach (int id in _list)
          {
            // A member ID may name either an Item or an ItemObject. Items are tried first, and any
            // ID matching neither is ignored.
            Design.Item item = design.Items[id];
            if (item != null)
            {
              switch (rootFailureType)
              {
                case SubsetRootFailureType.FailureModes:
                  foreach (Function function in item.Functions)
                    rootFailures.AddUniqueItem(function.ID);
                  foreach (FailureMode failureMode in item.FailureModes)
                  {
                    foreach (int functionID in failureMode.Function_IDs)
                      rootFailures.AddUniqueItem(functionID);
                  }
                  // Per-object functions and failure modes are walked only when the item has more
                  // than one object.
                  if (item.Objects.Count > 1)
                  {
                    foreach (ItemObject itemObject in item.Objects)
                    {
                      foreach (int functionID in itemObject.FunctionIDs)
                        rootFailures.AddUniqueItem(functionID);
                      foreach (int failureModeID in itemObject.FailureModeIDs)
                      {
                        FailureMode failureMode = design.FailureModes[failureModeID];
                        if (failureMode != null)
                        {
                          foreach (int functionID in failureMode.Function_IDs)
                            rootFailures.AddUniqueItem(functionID);
                        }
                      }
                    }
                  }
                  // Inside the switch this goes on to the next member ID, with the same effect as
                  // break here.
                  continue;
                case SubsetRootFailureType.Initiators:
                  foreach (FailureMode failureMode in item.FailureModes)
                    rootFailures.AddUniqueItem(failureMode.ID);
                  foreach (Function function in item.Functions)
                  {
                    foreach (int failureModeID in function.FailureMode_IDs)
                      rootFailures.AddUniqueItem(failureModeID);
                  }
                  if (item.Objects.Count > 1)
                  {
                    foreach (ItemObject itemObject in item.Objects)
                    {
                      foreach (int functionID in itemObject.FunctionIDs)
                      {
                        Function function = design.Functions[functionID];
                        if (function != null)
                        {
                          foreach (int failureModeID in function.FailureMode_IDs)
                            rootFailures.AddUniqueItem(failureModeID);
                        }
                      }
                      foreach (int failureModeID in itemObject.FailureModeIDs)
                        rootFailures.AddUniqueItem(failureModeID);
                    }
                  }
                break;
              }
            }
            else
            {
              // The ID is not an Item, so it is resolved as an object. Only ItemObject results
              // contribute.
              IItemObject itemOrObject = design.FindItemOrObject(id);
              if (itemOrObject is ItemObject)
              {
                ItemObject itemObject = itemOrObject as ItemObject;
                switch (rootFailureType)
                {
                  case SubsetRootFailureType.FailureModes:
                    foreach (int functionID in itemObject.FunctionIDs)
                      rootFailures.AddUniqueItem(functionID);
                    foreach (int failureModeID in itemObject.FailureModeIDs)
                    {
                      FailureMode failureMode = design.FailureModes[failureModeID];
                      if (failureMode != null)
                      {
                        foreach (int functionID in failureMode.Function_IDs)
                          rootFailures.AddUniqueItem(functionID);
                      }
                    }
                    break;
                  case SubsetRootFailureType.Initiators:
                    foreach (int functionID in itemObject.FunctionIDs)
                    {
                      Function function = design.Functions[functionID];
                      if (function != null)
                      {
                        foreach (int failureModeID in function.FailureMode_IDs)
                          rootFailures.AddUniqueItem(failureModeID);
                      }
                    }
                    foreach (int failureModeID in itemObject.FailureModeIDs)
                      rootFailures.AddUniqueItem(failureModeID);
                    break;
                }
              }
            }
          }
          break;
      }
    }

    /// <summary>
    /// Remove the set items into the given believer sets
    /// </summary>
    /// <param name="design">Information used for resolving object IDs and cross-references</param>
    /// <param name="rootFailures">The destination set to receive root failures</param>
    /// <param name="rootFailureType">Whether we want failures or initiators</param>
    internal void SubtractSelectionSet(ProjectData design, SortedIntList rootFailures, SubsetRootFailureType rootFailureType)
    {
      // This mirrors AddSelectionSet step for step but removes IDs instead of adding them. The two
      // methods must stay in step so that an add followed by a subtract cancels.
      switch (this.ItemType)
      {
        case SelectionSetItemType.Function:
          foreach (int id in _list)
          {
            switch (rootFailureType)
            {
              case SubsetRootFailureType.FailureModes:
                rootFailures.Remove(id);
                break;
              case SubsetRootFailureType.Initiators:
                Function function = design.Functions[id];
                if (function != null)
                {
                  foreach (int failureModeID in function.FailureMode_IDs)
                    rootFailures.Remove(failureModeID);
                }
                break;
            }
          }
          break;
        case SelectionSetItemType.FailureMode:
          foreach (int id in _list)
          {
            switch (rootFailureType)
            {
              case SubsetRootFailureType.FailureModes:
                FailureMode failureMode = design.FailureModes[id];
                if (failureMode != null)
                {
                  foreach (int functionID in failureMode.Function_IDs)
                    rootFailures.Remove(functionID);
                }
                break;
              case SubsetRootFailureType.Initiators:
                rootFailures.Remove(id);
                break;
            }
          }
          break;
        case SelectionSetItemType.Item:
          foreach (int id in _list)
          {
            Design.Item item = design.Items[id];
            if (item != null)
            {
              switch (rootFailureType)
              {
                case SubsetRootFailureType.FailureModes:
                  foreach (Function function in item.Functions)
                    rootFailures.Remove(function.ID);
                  foreach (FailureMode failureMode in item.FailureModes)
                  {
                    foreach (int functionID in failureMode.Function_IDs)
                      rootFailures.Remove(functionID);
                  }
                  if (item.Objects.Count > 1)
                  {
                    foreach (ItemObject itemObject in item.Objects)
                    {
                      foreach (int functionID in itemObject.FunctionIDs)
                        rootFailures.Remove(functionID);
                      foreach (int failureModeID in itemObject.FailureModeIDs)
                      {
                        FailureMode failureMode = design.FailureModes[failureModeID];
                        if (failureMode != null)
                        {
                          foreach (int functionID in failureMode.Function_IDs)
                            rootFailures.Remove(functionID);
                        }
                      }
                    }
                  }
                  // Inside the switch this goes on to the next member ID, with the same effect as
                  // break here.
                  continue;
                case SubsetRootFailureType.Initiators:
                  foreach (FailureMode failureMode in item.FailureModes)
                    rootFailures.Remove(failureMode.ID);
                  foreach (Function function in item.Functions)
                  {
                    foreach (int failureModeID in function.FailureMode_IDs)
                      rootFailures.Remove(failureModeID);
                  }
                  if (item.Objects.Count > 1)
                  {
                    foreach (ItemObject itemObject in item.Objects)
                    {
                      foreach (int functionID in itemObject.FunctionIDs)
                      {
                        Function function = design.Functions[functionID];
                        if (function != null)
                        {
                          foreach (int failureModeID in function.FailureMode_IDs)
                            rootFailures.Remove(failureModeID);
                        }
                      }
                      foreach (int failureModeID in itemObject.FailureModeIDs)
                        rootFailures.Remove(failureModeID);
                    }
                  }
                  break;
              }
            }
            else
            {
              // The ID is not an Item, so it is resolved as an object. IDs that are neither are
              // ignored.
              IItemObject itemOrObject = design.FindItemOrObject(id);
              if (itemOrObject is ItemObject)
              {
                ItemObject itemObject = itemOrObject as ItemObject;
                switch (rootFailureType)
                {
                  case SubsetRootFailureType.FailureModes:
                    foreach (int functionID in itemObject.FunctionIDs)
                      rootFailures.Remove(functionID);
                    foreach (int failureModeID in itemObject.FailureModeIDs)
                    {
                      FailureMode failureMode = design.FailureModes[failureModeID];
                      if (failureMode != null)
                      {
                        foreach (int functionID in failureMode.Function_IDs)
                          rootFailures.Remove(functionID);
                      }
                    }
                    break;
                  case SubsetRootFailureType.Initiators:
                    foreach (int functionID in itemObject.FunctionIDs)
                    {
                      Function function = design.Functions[functionID];
                      if (function != null)
                      {
                        foreach (int failureModeID in function.FailureMode_IDs)
                          rootFailures.Remove(failureModeID);
                      }
                    }
                    foreach (int failureModeID in itemObject.FailureModeIDs)
                      rootFailures.Remove(failureModeID);
                    break;
                }
              }
            }
          }
          break;
      }
    }

    /// <summary>
    /// Replace the believer sets with the intersection of this selection set with the believer sets
    /// </summary>
    /// <param name="design">Information used for resolving object IDs and cross-references</param>
    /// <param name="rootFailures">The destination set to receive root failures</param>
    /// <param name="rootFailureType">Whether we want failures or initiators</param>
    internal void IntersectSelectionSet(ProjectData design, SortedIntList rootFailures, SubsetRootFailureType rootFailureType)
    {
      // The members are expanded into a scratch list with the same mapping as AddSelectionSet.
      // Only IDs already in rootFailures are kept.
      SortedIntList result = new SortedIntList();
      SortedIntList bs = new SortedIntList();
      this.AddSelectionSet(design, bs, rootFailureType);
      foreach (int id in bs)
      {
        if (rootFailures.Contains(id))
          result.AddUniqueItem(id);
      }
      // rootFailures is replaced in place, so callers holding the same list see the intersection.
      // An empty selection leaves it empty.
      rootFailures.Clear();
      rootFailures.AddRange(result);
    }

    #endregion MASCOT ANALYSIS SPECIFIC METHODS

    #region FILE SERIALIZATION METHODS
    /// <summary>
    /// Read the target from a text file
    /// </summary>
    /// <param name="reader">The source of the file data</param>
    public override void InitializeReader(EVRALIX.Xml.MlReader reader)
    {
        this.ID = reader.GetInt(Definitions.XML_FILE.ID);
        this.Name = reader.GetAttribute(Definitions.XML_FILE.NAME);
    }

    /// <summary>
    /// Import item data from a text file and convert to the native format
    /// </summary>
    /// <param name="reader">The source of the file data</param>
    /// <param name="name">A component of an element name</param>
    /// <returns>True if the name was recognized; otherwise, false</returns>
    public override bool Import(EVRALIX.Xml.MlReader reader, string name)
    {
        int val;
        if (name == Definitions.XML_FILE.DESCRIPTION)
        {
            // Elements are assigned straight to fields, so no UpdateRequired or collection events
            // are raised while loading.
            this._description = reader.GetContent(name);
            return true;
        }
        else if (name == Definitions.XML_FILE.ITEMTYPE)
        {
            SelectionSetItemType e;
            // An unrecognised item type string leaves the current value unchanged. The element
            // still counts as handled so the reader does not report it.
            if (!SelectionSetItemTypeClass.TryGetByStringValue(reader.GetContent(name), out e))
                return true;
            this._itemType = e;
            return true;
        }
        else if (name == Definitions.XML_FILE.COMPILETYPE)
        {
            SelectionSetCompileType e;
            // An unrecognised compile type string leaves the current value unchanged. The element
            // still counts as handled.
            if (!SelectionSetCompileTypeClass.TryGetByStringValue(reader.GetContent(name), out e))
                return true;
            this._compileType = e;
            return true;
        }
        else if (name == Definitions.XML_FILE.ATTRIBUTENAME)
        {
            this._attributeName = reader.GetContent(name);
            return true;
        }
        else if (name == Definitions.XML_FILE.ATTRIBUTEVALUE)
        {
            this._attributeValue = reader.GetContent(name);
            return true;
        }
        else if (name == Definitions.XML_FILE.ENTRIES)
        {
            // IDs are comma-separated. Empty pieces are dropped, and pieces that fail to parse are
            // skipped.
            string content = reader.GetContent(name);
            char[] separator = { ',' };
            var values = content.Split(separator, System.StringSplitOptions.RemoveEmptyEntries);
            
            for (int index = 0; index < values.Length; ++index)
            {
                if (!int.TryParse(values[index], out val))
                    continue;
                // IDs are appended in file order, so the file must list them ascending for the
                // later binary searches to hold.
                this._list.Add(val);
            }
            return true;
        }
        // Returning false tells the reader the element name was not recognised.
        return false;
    }

    /// <summary>
    /// Write out the set data to an XmlWriter
    /// </summary>
    /// <param name="writer">The XmlWriter to which to write set data</param>
    public override void WriteXml(System.Xml.XmlWriter writer)
    {
        writer.WriteStartElement(Definitions.XML_FILE.SELECTIONSET);
        writer.WriteAttributeString(Definitions.XML_FILE.ID, this._id.ToString());
        writer.WriteAttributeString(Definitions.XML_FILE.NAME, this._name);
        // Optional elements are omitted when empty. On reading, the field then stays at its
        // default.
        if (!string.IsNullOrEmpty(this._description))
            writer.WriteElementString(Definitions.XML_FILE.DESCRIPTION, this._description);
        writer.WriteElementString(Definitions.XML_FILE.ITEMTYPE, this._itemType.GetStringValue());
        writer.WriteElementString(Definitions.XML_FILE.COMPILETYPE, this._compileType.GetStringValue());
        if (!string.IsNullOrEmpty(_attributeName))
            writer.WriteElementString(Definitions.XML_FILE.ATTRIBUTENAME, this._attributeName);
        if (!string.IsNullOrEmpty(this._attributeValue))
            writer.WriteElementString(Definitions.XML_FILE.ATTRIBUTEVALUE, this._attributeValue);
        // Entries are saved only for sets picked by hand. Attribute-driven sets are rebuilt by
        // SelectByAttribute instead.
        if (this._compileType == SelectionSetCompileType.SelectChecked)
        {
            // The initial capacity assumes about six characters per ID and comma; it is only a
            // sizing hint.
            System.Text.StringBuilder sb = new System.Text.StringBuilder(6 * this._list.Count);
            for (int index = 0; index < this._list.Count; ++index)
            {
                if (sb.Length > 0)
                    sb.Append(',');
                sb.Append(this._list[index].ToString());
            }
            writer.WriteElementString(Definitions.XML_FILE.ENTRIES, sb.ToString());
        }
        writer.WriteEndElement();
    }
    #endregion FILE SERIALIZATION METHODS

    #region BINARY SERIALIZATION METHODS
    /// <summary>
    /// Read the subset data from a project file
    /// </summary>
    /// <param name="reader">The file or buffer from which to read data</param>
    public override void Read(ProjectReader reader)
    {
      // The leading short is the file version written by Write; it is read here only to keep the
      // stream aligned, and no field layout depends on its value.
      var @base = reader.ReadShort();
      this._id = reader.ReadInt();
      this._name = reader.ReadString();
      this._description = reader.ReadString();
      // Enum values are stored as single bytes, so their underlying values must stay within 0 to
      // 255 and keep their meaning between files.
      this._itemType = (SelectionSetItemType)reader.ReadByte();
      this._compileType = (SelectionSetCompileType)reader.ReadByte();
      this._attributeName = reader.ReadString();
      this._attributeValue = reader.ReadString();
      // The count prefix comes from Write. IDs are appended after any existing members in file
      // order.
      int count = reader.ReadInt();
      for (int index = 0; index < count; ++index)
        this._list.Add(reader.ReadInt());
    }

    /// <summary>
    /// Write the subset data to project file
    /// </summary>
    /// <param name="writer">The file or buffer to which to write data</param>
    /// <returns>The number of bytes written</returns>
    public override int Write(ProjectWriter writer)
    {
      var result = 0;
      // The field order here must match Read exactly.
      writer.WriteShort(FILEVER);
      writer.WriteInt(this._id);
      result += writer.WriteString(this._name);
      result += writer.WriteString(this._description);
      writer.WriteByte((byte)this._itemType);
      writer.WriteByte((byte)this._compileType);
      result += writer.WriteString(this._attributeName);
      result += writer.WriteString(this._attributeValue);
      int length = this._list.Count;
      writer.WriteInt(length); // Count of items to follow
      for (int index = 0; index < length; ++index)
        writer.WriteInt(this._list[index]); // Item IDs
      // Strings report their own byte counts, and the fixed fields are added here: short version,
      // int ID, two enum bytes, int count, plus four bytes per ID. For example, 3 IDs and 20 bytes
      // of strings give 2 + 4 + 2 + 4 + 20 + 12 = 44.
      return sizeof(short) + sizeof(int) + 2 * sizeof(byte) + sizeof(int) + result + sizeof(int) * length;
    }
    #endregion BINARY SERIALIZATION METHODS

    #region IEnumerable interface methods
    public IEnumerator<int> GetEnumerator()
    {
      return _list.GetEnumerator();
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
      return _list.GetEnumerator();
    }
    #endregion IEnumerable interface methods

    public override string ToString()
    {
      return Name;
    }
  }
}
