/*
 * Models a layout of view panels whose list of panel configurations is kept sized to the count of
 * its layout type. Each property setter that changes a value sets UpdateRequired, which raises
 * StateChanged, and every configuration attached through AddConfiguration or Import forwards its
 * own StateChanged the same way. XML loading runs InitializeReader for the element's attributes,
 * then Import for each child token, then ReaderPostProcessing to number the configurations.
 * WriteXml emits the XML form, while Read and Write handle a binary header that holds only the ids
 * and the two type codes.
 */
using EVRALIX.Serialization;
using EVRALIX.Xml;
using EVRALIX.Project.Text;
using System;
using System.Collections.Generic;
using System.Xml;
using System.Linq;

namespace EVRALIX.Project.Scripting
{
  public class ViewPanelLayout : IDSISerializer, IXmlReader, INameChanged, IXmlReaderPostProcessing, IXmlReaderPreProcess, IDisposable
  {
    /// <summary>
    /// Written first by Write as the format version; Read reads it back but does not use it.
    /// </summary>
    private static readonly short FILEVER = 5;

    #region events

    public event EventHandler StateChanged;
    public event EventHandler NameChangedEvent;

    private void OnUpdateStateChanged(EventArgs e)
    {
      if (StateChanged != null)
      {
        StateChanged(this, e);
      }
    }

    private void OnNameChanged(EventArgs e)
    {
      if (NameChangedEvent != null)
      {
        NameChangedEvent(this, e);
      }
    }
    #endregion events

    #region properties

    private int _id;
    public int ID
    {
      get { return _id; }
      set
      {
        // Returns early so an unchanged value raises no StateChanged.
        if (_id == value) return;
        _id = value;
        UpdateRequired = true;
      }
    }

    private string name;
    public string Name
    {
      get { return name; }
      set
      {
        if (name != value)
        {
          name = value;
          OnNameChanged(EventArgs.Empty);
          UpdateRequired = true;
        }
      }
    }

    public PanelLayoutType layoutType;
    public PanelLayoutType LayoutType
    {
      get { return layoutType; }
      set
      {
        if (layoutType == value)
        {
          return;
        }
        layoutType = value;
        // Trims from the end and then appends until the count matches. For example, going from one
        // panel to a type whose GetCount is 4 appends configurations numbered 2, 3 and 4, because
        // each new number is the current Count plus one.
        while (ViewConfigurations.Count > layoutType.GetCount())
        {
          ViewConfigurations.RemoveAt(ViewConfigurations.Count - 1);
        }
        while (ViewConfigurations.Count < layoutType.GetCount())
        {
          AddConfiguration(new ViewPanelConfiguration(ViewConfigurations.Count + 1));
        }
        UpdateRequired = true;
      }
    }

    ScriptObjectType objectType;
    public ScriptObjectType ObjectType
    {
      get { return objectType; }
      set
      {
        if (objectType == value) return;
        objectType = value;
        UpdateRequired = true;
      }
    }

    int objectID;
    public int ObjectID
    {
      get { return objectID; }
      set
      {
        if (objectID == value) return;
        objectID = value;
        UpdateRequired = true;
      }
    }

    int parentID;
    public int ParentID
    {
      get { return parentID; }
      set
      {
        if (parentID == value) return;
        parentID = value;
        UpdateRequired = true;
      }
    }

    List<ViewPanelConfiguration> panelConfigurations;
    public List<ViewPanelConfiguration> ViewConfigurations
    {
      get { return panelConfigurations; }
    }

    private void InitializeConfigurations()
    {
      var maximum = layoutType.GetCount();
      // Removes surplus configurations from the end, detaching the handler before disposing each
      // one. It then fills up to the layout's count with default configurations.
      while (panelConfigurations.Count > 0 && panelConfigurations.Count > maximum)
      {
        var config = panelConfigurations[panelConfigurations.Count - 1];
        panelConfigurations.RemoveAt(panelConfigurations.Count - 1);
        config.StateChanged -= config_UpdateStateChanged;
        config.Dispose();
      }
      while (panelConfigurations.Count < maximum)
      {
        AddConfiguration(new ViewPanelConfiguration());
      }
    }

    private void AddConfiguration(ViewPanelConfiguration config)
    {
      // Subscribing here lets any change inside a configuration mark the whole layout as needing
      // an update.
      config.StateChanged += config_UpdateStateChanged;
      panelConfigurations.Add(config);
    }

    public ViewPanelConfiguration GetConfigurationForPanel(int panel)
    {
      // Returns only the first match, or null when no configuration has that panel number;
      // GetConfigurationsForPanel returns every match instead.
      return ViewConfigurations.FirstOrDefault(config => config.panel == panel);
    }

    public List<ViewPanelConfiguration> GetConfigurationsForPanel(int panel)
    {
      var panels = new List<ViewPanelConfiguration>();
      foreach (var config in panelConfigurations)
      {
        if (config.Panel == panel)
        {
          panels.Add(config);
        }
      }
      return panels;
    }

    protected bool updateRequired;
    public bool UpdateRequired
    {
      get { return updateRequired; }
      // Raises StateChanged on every assignment, even when the value does not change.
      set
      {
        updateRequired = value;
        OnUpdateStateChanged(EventArgs.Empty);
      }
    }

    public void ClearUpdateState()
    {
      // Assigns the field directly, so clearing the flag raises no StateChanged.
      this.updateRequired = false;
      foreach (var config in panelConfigurations)
      {
        config.MarkUpdateRequired();
      }
    }
    #endregion properties

    #region construction

    public ViewPanelLayout()
    {
      // Fields are assigned directly so construction raises no events. The layout starts as type
      // One with a single configuration numbered 1, which matches that type's count.
      this._id = 0;
      this.objectID = 0;
      this.parentID = 0;
      this.objectType = ScriptObjectType.File;
      this.name = "ProPlan.viewpanellayout";
      this.layoutType = PanelLayoutType.One;
      this.panelConfigurations = new List<ViewPanelConfiguration>();
      AddConfiguration(new ViewPanelConfiguration(1));
    }

    public ViewPanelLayout(int id)
    {
      this._id = id;
      this.objectID = 0;
      this.parentID = 0;
      this.objectType = ScriptObjectType.File;
      this.name = "ProPlan.viewpanellayout";
      this.layoutType = PanelLayoutType.One;
      this.panelConfigurations = new List<ViewPanelConfiguration>();
      AddConfiguration(new ViewPanelConfiguration(1));
    }

    public void Dispose()
    {
      Dispose7(true);
      GC.SuppressFinalize(this);
    }

    /// <summary>
    /// Only the disposing path does any work. It drops all outside subscribers, then detaches,
    /// disposes and removes each configuration.
    /// </summary>
    public void Dispose7(bool disposing)
    {
      if (!disposing)
      {
        return;
      }
      StateChanged = null;
      NameChangedEvent = null;
      foreach (var config in ViewConfigurations)
      {
        config.StateChanged -= config_UpdateStateChanged;
        config.Dispose();
      }
      ViewConfigurations.Clear();
    }

    #endregion construction

    #region xml reader

    public void InitializeReader(EVRALIX.Xml.MlReader reader)
    {
      // Walks the element's attributes by index. The loop returns as soon as it reaches the name
      // attribute, so an id attribute is applied only when it comes before name.
      for (int count = reader.GetXmlReader().AttributeCount, index = 0; index < count; ++index)
      {
        reader.GetXmlReader().MoveToAttribute(index);
        if (reader.GetXmlReader().Name == "id")
        {
          int result;
          // An id that does not parse as an integer is ignored. A valid id goes through the ID
          // setter, so it can raise StateChanged during loading.
          if (int.TryParse(reader.GetXmlReader().Value, out result))
            this.ID = result;
        }
        else if (reader.GetXmlReader().Name == "name")
        {
          // Assigns the field so loading neither raises NameChangedEvent nor marks the layout changed.
          this.name = reader.GetXmlReader().Value;
          return;
        }
      }
    }

    /// <summary>
    /// Returns false for any token it does not handle, so the caller can deal with that token
    /// itself. Fields are set directly, so importing raises no events.
    /// </summary>
    public virtual bool Import(MlReader reader, string token)
    {
      if (token == "viewpanellayout")
      {
        this.layoutType = PanelLayoutTypeClass.FindByName(reader.ReadPrimitiveData<string>(token));
        // The list is emptied here so that the viewpanelconfiguration tokens that follow rebuild
        // it from the file.
        panelConfigurations.Clear();
      }
      else if (token == "layouttype")
      {
        this.objectType = ScriptObjectTypeClass.FromStringValue(reader.ReadPrimitiveData<string>(token));
      }
      else if (token == "layoutid")
      {
        this.objectID = reader.ReadPrimitiveData<int>(token);
      }
      else if (token == "parentid")
      {
        this.parentID = reader.ReadPrimitiveData<int>(token);
      }
      else if (token == "viewpanelconfiguration")
      {
        var config = reader.ReadClassData<ViewPanelConfiguration>(token);
        panelConfigurations.Add(config);
        config.StateChanged += config_UpdateStateChanged;
      }
      else
      {
        return false;
      }
      return true;
    }

    private void config_UpdateStateChanged(object sender, EventArgs e)
    {
      UpdateRequired = true;
    }

    #endregion xml reader

    #region xml writer

    /// <summary>
    /// Writes the name, the layout's string value and the id as attributes, followed by one child
    /// element per configuration in list order.
    /// </summary>
    public void WriteXml(XmlWriter writer)
    {
      writer.WriteStartElement("viewpanellayout");
      writer.WriteXmlSerializableAttribute("name", this.name);
      writer.WriteXmlSerializableAttribute("layoutview", this.layoutType.GetStringValue());
      int integer = this.ID;
      writer.WriteXmlSerializableAttribute("id", integer.ToString());
      foreach (ViewPanelConfiguration configuration in this.panelConfigurations)
        configuration.WriteXml(writer);
      writer.WriteEndElement();
    }

    #endregion xml writer

    #region serialization

    public virtual void Read(EVRALIX.Serialization.ProjectReader reader)
    {
      // Reads and discards the version word. The fields that follow must be read in the same order
      // Write writes them: two integers, then two single-byte type codes.
      reader.ReadSignedWord();
      objectID = reader.ReadInteger();
      parentID = reader.ReadInteger();
      objectType = (ScriptObjectType)reader.ReadByte();
      layoutType = (PanelLayoutType)reader.ReadByte();
    }

    public virtual int Write(ProjectWriter writer)
    {
      // Only the header is written to the binary stream; the name and the configurations are not.
      // The return value is always 0.
      writer.WriteSignedWord(FILEVER);
      writer.WriteInteger(objectID);
      writer.WriteInteger(parentID);
      writer.WriteByte((byte)objectType);
      writer.WriteByte((byte)layoutType);
      return 0;
    }
    #endregion serialization

    public override string ToString()
    {
      return Name;
    }

    #region IXmlReaderPostProcessing members

    public void ReaderPostProcessing(MlReader reader)
    {
      // Counts down from the end, so each configuration's SortOrder becomes its list index. With
      // three configurations, indices 2, 1 and 0 get SortOrder 2, 1 and 0.
      for (int i = ViewConfigurations.Count; --i >= 0;)
      {
        ViewConfigurations[i].SortOrder = i;
      }
    }

    #endregion IXmlReaderPostProcessing members
  }
}
