namespace EVRALIX.Project.Scripting
{
  using DataConverters.DASH;
  using EVRALIX.Serialization;
  using EVRALIX.Xml;
  using System;
  using System.Collections.Generic;
  using System.Xml;
  using Scrope = ScriptScopeRule;

  /// <summary>
  /// <see cref="ScriptScopeRule"/> enum rule extensions.
  /// </summary>
  internal static class ScriptScopeRuleExtensions
  {
    /// <summary>
    /// Gets the string value of this rule.
    /// </summary>
    public static string StringValue(this ScriptScopeRule rule)
    {
      // Reads the StringValue attribute on the enum member; a member without one maps to an empty
      // string.
      EVRALIX.Enums.StringValueAttribute[] attributes = (EVRALIX.Enums.StringValueAttribute[])
        rule.GetType().GetField(rule.ToString()).GetCustomAttributes(typeof(EVRALIX.Enums.StringValueAttribute), true);

      if (attributes.Length > 0)
        return attributes[0].Value;

      return String.Empty;
    }

    /// <summary>
    /// Gets the display value of this rule.
    /// </summary>
    public static string DisplayValue(this ScriptScopeRule rule)
    {
      EVRALIX.Enums.DisplayValueAttribute[] attributes = (EVRALIX.Enums.DisplayValueAttribute[])
        rule.GetType().GetField(rule.ToString()).GetCustomAttributes(typeof(EVRALIX.Enums.DisplayValueAttribute), true);

      if (attributes.Length > 0)
        return attributes[0].Value;

      return String.Empty;
    }

    /// <summary>
    /// Checks if this is the default rule.
    /// </summary>
    public static bool IsUnset(this ScriptScopeRule rule)
    {
      // ALL is treated as the default, unset rule.
      return (rule == Scrope.ALL);
    }
  }

  /// <summary>
  /// Class used to perform extra operations on ScriptScopeRule enum
  /// </summary>
  internal class ScriptScopeRuleClass
  {
    /// <summary>
    /// Convert a string to an enum element
    /// </summary>
    /// <param name="value">Value</param>
    /// <returns>Enum element</returns>
    public static Scrope ParseStringValue(string value)
    {
      // Linear search over all members; the first match wins if two share a string, and no match
      // yields None, not ALL.
      foreach (ScriptScopeRule rule in Enum.GetValues(typeof(ScriptScopeRule)))
      {
        if (rule.StringValue() == value)
        {
          return rule;
        }
      }
      return Scrope.None;
    }

    /// <summary>
    /// Convert a string to an enum element
    /// </summary>
    /// <param name="value">Value</param>
    /// <returns>Enum element</returns>
    public static Scrope ParseDisplayValue(string value)
    {
      // Same search by display text; unmatched text also yields None.
      foreach (ScriptScopeRule rule in Enum.GetValues(typeof(ScriptScopeRule)))
      {
        if (rule.DisplayValue() == value)
        {
          return rule;
        }
      }
      return Scrope.None;
    }
  }

  /// <summary>
  /// <see cref="ScriptScope"/> holds the rule and the IDs
  /// that limit a script.
  /// </summary>
  internal class ScriptScope : IDSISerializer, IDisposable, IXmlReader
  {
    /// <summary>
    /// Version of the current Serialized version of this class.
    /// </summary>
    private static readonly short FILEVER = 5;

    /// <summary>
    /// Backing delegate of the state changed event.
    /// </summary>
    private EventHandler UpdateStateChanged;

    /// <summary>
    /// Event raised when the update state changes.
    /// Not Serialized.
    /// </summary>
    public event EventHandler StateChanged
    {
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
    /// Raises the state changed event.
    /// </summary>
    /// <param name="e"></param>
    private void OnUpdateStateChanged(EventArgs e)
    {
      if (UpdateStateChanged != null)
      {
        UpdateStateChanged(this, e);
      }
    }

    /// <summary>
    /// Rule
    /// </summary>
    private Scrope rule;

    /// <summary>
    /// Gets or sets the rule of this scope.
    /// </summary>
    public Scrope Rule
    {
      get
      {
        return rule;
      }

      set
      {
        // Changing the rule discards the IDs, since they belong to the old rule. Clearing may
        // raise CollectionChanged, which sets UpdateRequired before the rule is stored. Setting
        // the same rule keeps the IDs.
        if (rule != value)
        {
          IDs.Clear();
          rule = value;
          UpdateRequired = true;
        }
      }
    }

    /// <summary>
    /// The sorted list of IDs.
    /// </summary>
    public Collections.SortedIntList IDs
    {
      get;
      private set;
    }

    /// <summary>
    /// Specifies whether or not this scope requires an update.
    /// </summary>
    protected bool updateRequired;

    /// <summary>
    /// Indicates the scope change requires a script execution to update.
    /// </summary>
    [System.Xml.Serialization.XmlIgnore()]
    public bool UpdateRequired
    {
      get
      {
        return updateRequired;
      }
      set
      {
        bool oldval = updateRequired;
        bool newval = value;
        // Unlike ScriptAction, this raises StateChanged only when the flag actually changes.
        if (oldval != newval)
        {
          updateRequired = value;
          OnUpdateStateChanged(System.EventArgs.Empty);
        }
      }
    }

    /// <summary>
    /// Resets the update required flag without raising the state changed event.
    /// </summary>
    public void ResetUpdateRequired()
    {
      updateRequired = false;
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="ScriptScope"/> class.
    /// </summary>
    public ScriptScope()
    {
      IDs = new Collections.SortedIntList();
      // Any change to the ID list marks the scope as needing a script run.
      IDs.CollectionChanged += new EventHandler(IDs_CollectionChanged);

      // A new scope starts clean, so creating it does not request a run.
      updateRequired = false;
    }

    /// <summary>
    /// Releases all resources used by this <see cref="ScriptScope"/>.
    /// </summary>
    public void Dispose()
    {
      Dispose(true);
      GC.SuppressFinalize(this);
    }

    /// <summary>
    /// Releases all resources used by this <see cref="ScriptScope"/>.
    /// </summary>
    /// <param name="disposing">If true the method has been called directly or indirectly by
    /// a users code. Managed and unmanaged resources can be disposed. If false the method has been
    /// called by the runtime from inside the finalizer and should not reference other objects.</param>
    protected void Dispose(bool disposing)
    {
      if (disposing)
      {
        // A new delegate over the same instance method compares equal, so this removes the handler
        // added in the constructor.
        IDs.CollectionChanged -= new EventHandler(IDs_CollectionChanged);
      }
    }

    /// <summary>
    /// Called when the sorted list changes.
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void IDs_CollectionChanged(object sender, System.EventArgs e)
    {
      UpdateRequired = true;
    }

    /// <summary>
    /// Read the object from a Project Reader
    /// </summary>
    /// <param name="reader">Project Reader object.</param>
    public void Read(ProjectReader reader)
    {
      // The version header must be consumed before the rule byte.
      ProjectReaderExtensions.CheckVersion(reader);

      // Sets the field, not the property, so loading neither clears IDs nor flags an update.
      rule = (ScriptScopeRule)reader.ReadByte();
      // The list is replaced by a new instance that has no CollectionChanged handler, so later ID
      // edits on a loaded scope do not set UpdateRequired.
      IDs = EVRALIX.Collections.SortedIntList.Read(reader);
    }

    /// <summary>
    /// Write the current object to the ProjectWriter.
    /// </summary>
    /// <param name="writer">Project Writer</param>
    /// <returns>Number of bytes written.</returns>
    public Int32 Write(ProjectWriter writer)
    {
      writer.Write(FILEVER);
      // The rule is stored as one byte, so its underlying values must fit in 0 to 255.
      writer.Write((byte)rule);
      Int32 x = writer.Write(IDs);

      // Sum of the two-byte version, the one-byte rule and the bytes reported for the ID list.
      return sizeof(Int16) + sizeof(byte) + x;
    }

    /// <summary>
    /// Imports the supplied xml file into this script scope.
    /// </summary>
    /// <param name="reader">Xml reader object.</param>
    /// <param name="key">Key data to find in file.</param>
    public bool Import(MlReader reader, string key)
    {
      if (key == "aac4b72b9f004c108107faa732f48a36")
      {
        // Goes through the Rule setter, so importing a new rule clears any IDs imported earlier;
        // order of keys in the file matters.
        Rule = ScriptScopeRuleClass.ParseStringValue(reader.ReadString(key));
      }
      else if (key == "8e950493d3cd40c592c07ebb2200be51")
      {
        // Added IDs raise CollectionChanged and so flag an update.
        IDs.AddRange(reader.ReadEnumerable(key, typeof(int)) as IEnumerable<int>);
      }
      else
      {
        return false;
      }

      return true;
    }

    /// <summary>
    /// Writes the ScriptScope to an Xml Writer
    /// </summary>
    /// <param name="writer">Xml Writer</param>
    public void WriteXml(XmlWriter writer)
    {
      XmlWriter xmlwriter = writer;
      {
        xmlwriter.WriteStartElement("3d5f2bdac03e47778f1dc9aec375fad4");
      }
      // Written once, before the IDs, so on import the rule is applied first and the IDs that
      // follow are kept.
      writer.WriteElementString("b244db6becfa4ff3b5a46712faac375b", Rule.StringValue());
      {
        foreach (int i in IDs)
        {
          // One element per ID, in the list's sorted order; an empty list writes none.
          writer.WriteElementString("9af9c8ee8b0d459e8a4e8260ce818277", i.ToString());
        }
      }
      writer.WriteEndElement();
    }
  }
}
