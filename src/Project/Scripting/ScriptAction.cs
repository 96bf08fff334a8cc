namespace EVRALIX.Project.Scripting
{
  using DataConverters.DASH;
  using EVRALIX.Reports;
  using EVRALIX.Serialization;
  using EVRALIX.Xml;
  using Scripting;
  using System;
  using System.Collections.Generic;
  using System.Linq;
  using System.Xml;
  using System.Xml.Serialization;

  /// <summary>
  /// <see cref="ScriptAction"/> is the base class for all other
  /// Action types, e.g. <see cref="DescriptionTypeAction"/>.
  /// </summary>
  public abstract partial class ScriptAction : IXmlReader, IDSISerializer, IDisposable
  {
    /// <summary>
    /// Version of the current Serialized version of this class.
    /// </summary>
    private static readonly short FILEVER = 5;

    /// <summary>
    /// Specifies an event that is raised when the action state changes.
    /// </summary>
    private EventHandler UpdateStateChanged;

    /// <summary>
    /// Specifies whether or not this script requires an update to generate output.
    /// </summary>
    protected bool updateRequired;

    /// <summary>
    /// Raised when the update state of this action changes.
    /// </summary>
    public event EventHandler StateChanged
    {
      // Lock-free subscribe: a new combined delegate is built from the snapshot and swapped in
      // only if the field still holds that snapshot; otherwise the loop retries with the value
      // another thread stored.
      add
      {
        EventHandler current = UpdateStateChanged;
        EventHandler original;
        do
        {
          original = current;
          EventHandler combined = (EventHandler)Delegate.Combine(original, value);
          current = System.Threading.Interlocked.CompareExchange(ref UpdateStateChanged, combined, original);
        }
        while (!object.ReferenceEquals(current, original));
      }
      // Lock-free unsubscribe, using the same compare-and-swap retry as add, so a concurrent add
      // or remove is never lost.
      remove
      {
        EventHandler current = UpdateStateChanged;
        EventHandler original;
        do
        {
          original = current;
          EventHandler reduced = (EventHandler)Delegate.Remove(original, value);
          current = System.Threading.Interlocked.CompareExchange(ref UpdateStateChanged, reduced, original);
        }
        while (!object.ReferenceEquals(current, original));
      }
    }

    /// <summary>
    /// Reference type ID.
    /// </summary>
    [XmlIgnore]
    public abstract int ReferenceTypeID { get; }

    /// <summary>
    /// Action type.
    /// </summary>
    public abstract ScriptActionType type { get; internal set; }

    /// <summary>
    /// Indicates the action requires a script execution to update.
    /// </summary>
    [XmlIgnore]
    public bool UpdateRequired
    {
      get { return updateRequired; }
      // Raises StateChanged on every assignment, even when the value is unchanged; use
      // ClearUpdateRequired to reset without notifying.
      set
      {
        updateRequired = value;
        OnUpdateStateChanged(EventArgs.Empty);
      }
    }

    /// <summary>
    /// Clears the update required flag without raising the state changed event.
    /// </summary>
    public void ClearUpdateRequired()
    {
      updateRequired = false;
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="ScriptAction"/> class.
    /// </summary>
    public ScriptAction()
    {
    }

    /// <summary>
    /// Releases all resources used by this <see cref="ScriptAction"/>.
    /// </summary>
    public void Dispose()
    {
      DetachStateHandlers(true);
      GC.SuppressFinalize(this);
    }

    /// <summary>
    /// Removes all handlers attached to the state changed event of this <see cref="ScriptAction"/>.
    /// </summary>
    /// <param name="disposing">If true the handlers are removed; if false nothing is done.</param>
    public void DetachStateHandlers(bool disposing)
    {
      // Snapshot of the handler list; removals below change the field, not this array.
      EventHandler dispose = UpdateStateChanged;

      if (disposing && dispose != null)
      {
        Delegate[] dels = dispose.GetInvocationList();
        for (int i = 0; i < dels.Length; i++)
        {
          EventHandler del = (EventHandler)dels[i];
          // Each handler goes through the event accessor, so removal uses the same
          // compare-and-swap path as any other unsubscribe.
          StateChanged -= del; //explicitly remove so any possible other holders remove as well
        }
      }
    }

    /// <summary>
    /// Static method to create a new ScriptAction object from xml.
    /// </summary>
    /// <param name="reader">MlReader object containing contents of Application File.</param>
    /// <param name="key">Key corresponding to the current object.</param>
    /// <summary>The element ObjectScript.Import hands to ReadFromXml.</summary>
    private static string GetKeyString() => "ScriptAction";
    private static string GetActionTypeString() => "ActionType";

    public static ScriptAction ReadFromXml(MlReader reader, string key)
    {
      // The action type attribute picks the concrete class before any member data is read.
      ScriptActionType type = ScriptActionTypeClass.FromStringValue(reader.GetAttribute(GetActionTypeString()));
      ScriptAction action;
      switch (type)
      {
        case ScriptActionType.TestDescriptionType:
          action = reader.ReadClassData<DescriptionTypeAction>(key);
          // Both description types share one class, so the type must be set after reading to tell
          // them apart.
          action.type = ScriptActionType.TestDescriptionType;
          break;
        case ScriptActionType.FaultGroupDescriptionType:
          action = reader.ReadClassData<DescriptionTypeAction>(key);
          action.type = ScriptActionType.FaultGroupDescriptionType;
          break;
        case ScriptActionType.Panel:
          action = reader.ReadClassData<ScriptPanelReference>(key);
          break;
        // Unknown or unsupported types yield null; callers must handle a null action.
        default:
          action = null;
          break;
      }
      return action;
    }

    /// <summary>
    /// Imports this object from an Xml Reader
    /// </summary>
    /// <param name="reader">Xml Reader</param>
    /// <param name="key">Parameter Key</param>
    /// <returns></returns>
    public virtual bool Import(MlReader reader, string key)
    {
      // Base actions accept no keys; returning false reports the key as not consumed.
      return false;
    }

    /// <summary>
    /// Writes the ScriptAction to an Xml Writer
    /// </summary>
    /// <param name="writer">Xml Writer</param>
    public void WriteXml(XmlWriter writer)
    {
      // The type attribute written here is what ReadFromXml switches on when loading.
      writer.WriteStartElement(GetKeyString());
      writer.WriteAttributeString(GetActionTypeString(), type.GetStringValue());

      WriteMembers(writer);

      writer.WriteEndElement();
    }

    /// <summary>
    /// Writes the members of this script action.
    /// </summary>
    /// <param name="writer"></param>
    protected virtual void WriteMembers(XmlWriter writer)
    {
    }

    /// <summary>
    /// Read the object from a Project Reader
    /// </summary>
    /// <param name="reader">Project Reader object.</param>
    public virtual void Read(ProjectReader reader)
    {
      // Every override must call this first so the version header is consumed before member data.
      ProjectReaderExtensions.CheckVersion(reader);
    }

    /// <summary>
    /// Write the current object to the ProjectWriter.
    /// </summary>
    /// <param name="writer">Project Writer</param>
    /// <returns>Number of bytes written.</returns>
    public virtual Int32 Write(ProjectWriter writer)
    {
      // The version header is a short, so the reported size is two bytes; overrides add their own
      // byte counts to this.
      writer.Write(FILEVER);
      return sizeof(Int16);
    }

    /// <summary>
    /// Factory method to create a new ScriptAction object.
    /// </summary>
    /// <param name="type"></param>
    /// <returns></returns>
    public static ScriptAction CreateForType(ScriptActionType type)
    {
      switch (type)
      {
        case ScriptActionType.TestDescriptionType:
          return new DescriptionTypeAction(ScriptActionType.TestDescriptionType);
        case ScriptActionType.FaultGroupDescriptionType:
          return new DescriptionTypeAction(ScriptActionType.FaultGroupDescriptionType);
        // Only description actions have a factory here; ViewRule and any other type return null.
        default:
          return null;
      }
    }

    /// <summary>
    /// Private method to raise the OnUpdateStateChanged event
    /// </summary>
    /// <param name="e"></param>
    protected void OnUpdateStateChanged(EventArgs e)
    {
      // Reads the field directly, unlike the add and remove accessors.
      if (UpdateStateChanged != null)
      {
        UpdateStateChanged(this, e);
      }
    }
  }
}
