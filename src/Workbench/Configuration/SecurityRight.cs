/*
 * Holds one permission as a numeric right ID plus an allowed flag; the hundreds band of the ID
 * picks the category and the enum it is cast to for display text and defaults. SetValue changes
 * the flag and sets UpdateRequired, whose setter fires StateChanged, and it can also raise
 * RightValueChanged; ClearUpdateRequired resets the mark silently. Read and Write move a version
 * marker, the ID and the flag in the same order. FromRightId builds a right holding its category's
 * default, and Clone copies ID and flag without subscribers.
 */
#nullable disable
using EVRALIX.Project.Events;
using EVRALIX.Serialization;
using System;
using System.Threading;

namespace EVRALIX.Workbench.Configuration
{
  public class SecurityRight : IDSISerializer
  {
    private ushort _rightID;
    private bool _allowed;
    /// <summary>
    /// Marks a flag change made without suspension; after construction only the setter or
    /// ClearUpdateRequired changes it.
    /// </summary>
    private bool _updateRequired;
    private EventHandler UpdateStateChanged;
    private SecurityRightValueChangedHandler SecurityRightValueChanged;
    /// <summary>
    /// Version written ahead of each record by Write; Read consumes a version but does not keep it.
    /// </summary>
    private static readonly short FILEVER = (short) ResourceArrays.GetInt32Element(5);

    public event EventHandler StateChanged
    {
      add
      {
        // Lock-free subscribe: delegates are immutable, so the combined delegate is swapped in
        // only if the field still holds the value read, and the loop retries when another thread
        // changed it first, so no concurrent subscriber is lost.
        EventHandler currentHandler = this.UpdateStateChanged;
        EventHandler foundHandler;
        do
        {
          EventHandler oldHandler = currentHandler;
          foundHandler = Interlocked.CompareExchange<EventHandler>(ref this.UpdateStateChanged, oldHandler + value, oldHandler);
          currentHandler = foundHandler;
        }
        while (currentHandler != foundHandler);
      }
      remove
      {
        // Same retry loop as add, swapping in the delegate with value removed.
        EventHandler currentHandler = this.UpdateStateChanged;
        EventHandler foundHandler;
        do
        {
          EventHandler oldHandler = currentHandler;
          foundHandler = Interlocked.CompareExchange<EventHandler>(ref this.UpdateStateChanged, oldHandler - value, oldHandler);
          currentHandler = foundHandler;
        }
        while (currentHandler != foundHandler);
      }
    }

    private void OnUpdateStateChanged(EventArgs e)
    {
      // Nothing is raised when there are no subscribers.
      if (this.UpdateStateChanged == null)
        return;
      this.UpdateStateChanged(this, e);
    }

    public event SecurityRightValueChangedHandler RightValueChanged
    {
      add
      {
        // Uses the same compare-and-swap retry as StateChanged.
        SecurityRightValueChangedHandler currentHandler = this.SecurityRightValueChanged;
        SecurityRightValueChangedHandler foundHandler;
        do
        {
          SecurityRightValueChangedHandler oldHandler = currentHandler;
          foundHandler = Interlocked.CompareExchange<SecurityRightValueChangedHandler>(ref this.SecurityRightValueChanged, oldHandler + value, oldHandler);
          currentHandler = foundHandler;
        }
        while (currentHandler != foundHandler);
      }
      remove
      {
        SecurityRightValueChangedHandler currentHandler = this.SecurityRightValueChanged;
        SecurityRightValueChangedHandler foundHandler;
        do
        {
          SecurityRightValueChangedHandler oldHandler = currentHandler;
          foundHandler = Interlocked.CompareExchange<SecurityRightValueChangedHandler>(ref this.SecurityRightValueChanged, oldHandler - value, oldHandler);
          currentHandler = foundHandler;
        }
        while (currentHandler != foundHandler);
      }
    }

    private void OnSecurityRightValueChanged(SecurityRightValueChangedArgs e)
    {
      if (this.SecurityRightValueChanged == null)
        return;
      this.SecurityRightValueChanged(this, e);
    }

    public ushort RightID => this._rightID;

    public bool Allowed => this._allowed;

    /// <summary>
    /// Boxes the flag for the untyped path; Update casts the same object back to bool.
    /// </summary>
    public object Value => this._allowed;

    public string DisplayValue
    {
      get
      {
        // The ID's range, not its enum type, decides the cast; an ID outside 0 to 599 falls to
        // Unknown and gives an empty string.
        switch (this.SecurityType)
        {
          case RightsType.Project:
            return EnumDisplayProvider.GetDisplayText((ProjectRights)this._rightID);
          case RightsType.Menu:
            return EnumDisplayProvider.GetDisplayText((MenuRights)this._rightID);
          case RightsType.Toolbar:
            return EnumDisplayProvider.GetDisplayText((ToolbarRights)this._rightID);
          case RightsType.View:
            return EnumDisplayProvider.GetDisplayText((ViewRights)this._rightID);
          case RightsType.Panel:
            return EnumDisplayProvider.GetDisplayText((PanelRights)this._rightID);
          case RightsType.Database:
            return EnumDisplayProvider.GetDisplayText((DatabaseRights)this._rightID);
          default:
            return "";
        }
      }
    }

    public RightsType SecurityType => SecurityRight.GetSecurityType(this._rightID);

    /// <summary>
    /// Each category owns a band of 100 IDs, lower bound inclusive. Example: 250 fails the first
    /// two tests, lands in 200 to 299 and gives Toolbar; 600 or any negative value gives Unknown.
    /// </summary>
    public static RightsType GetSecurityType(int rightID)
    {
      if (rightID >= 0 && rightID < 100)
        return RightsType.Project;
      if (rightID >= 100 && rightID < 200)
        return RightsType.Menu;
      if (rightID >= 200 && rightID < 300)
        return RightsType.Toolbar;
      if (rightID >= 300 && rightID < 400)
        return RightsType.View;
      if (rightID >= 400 && rightID < 500)
        return RightsType.Panel;
      return rightID >= 500 && rightID < 600 ? RightsType.Database : RightsType.Unknown;
    }

    public bool UpdateRequired
    {
      get => this._updateRequired;
      set
      {
        // StateChanged fires on every set, even when the value is unchanged or set to false.
        this._updateRequired = value;
        this.OnUpdateStateChanged(EventArgs.Empty);
      }
    }

    /// <summary>
    /// Unlike the setter, this raises no StateChanged.
    /// </summary>
    public void ClearUpdateRequired() => this._updateRequired = false;

    public SecurityRight()
    {
      this._rightID = 0;
      this._allowed = false;
    }

    public SecurityRight(ushort rightID, bool allowed)
    {
      this._rightID = rightID;
      this._allowed = allowed;
    }

    /// <summary>
    /// Sets the allowed flag; a change marks the right for update unless suspended, and listeners
    /// hear of it when notify is set.
    /// </summary>
    public void SetValue(bool allowed, bool suspendUpdate, bool valueChanged, bool notify)
    {
      // Compared before assigning so the old value decides. Example: old false, new true,
      // suspendUpdate false marks UpdateRequired and fires StateChanged; with suspendUpdate true
      // the flag still changes but stays unmarked.
      bool changed = this._allowed != allowed;
      this._allowed = allowed;
      if (changed && !suspendUpdate)
        this.UpdateRequired = true;
      // The args report a change when the flag changed or when the caller forces it through
      // valueChanged.
      if (notify)
        this.OnSecurityRightValueChanged(new SecurityRightValueChangedArgs(changed || valueChanged));
    }

    /// <summary>
    /// value must be a boxed bool; null or any other type makes the unboxing cast throw.
    /// </summary>
    public void Update(object value, bool suspendUpdate, bool valueChanged, bool notify) => this.SetValue((bool) value, suspendUpdate, valueChanged, notify);

    public void Reset()
    {
      this.DetachHandlers(true);
      GC.SuppressFinalize(this);
    }

    public void DetachHandlers(bool b)
    {
      if (!b)
        return;
      EventHandler eventHandler = this.UpdateStateChanged;
      if (eventHandler != null)
      {
        // Removes each delegate through the event accessor, so removal goes through the same retry
        // loop.
        foreach (EventHandler del in eventHandler.GetInvocationList())
          this.StateChanged -= del;
      }
      SecurityRightValueChangedHandler valueChangedHandler = this.SecurityRightValueChanged;
      if (valueChangedHandler != null)
      {
        foreach (SecurityRightValueChangedHandler del in valueChangedHandler.GetInvocationList())
          this.RightValueChanged -= del;
      }
    }

    public void Read(ProjectReader readXml)
    {
      // Fields are read in the order Write emits them: version, ID, then flag.
      readXml.ReadVersion();
      this._rightID = readXml.ReadUInt16();
      this._allowed = BoolReader.ReadBoolean(readXml);
    }

    public int Write(ProjectWriter writeXml)
    {
      VersionWriter.WriteVersion(writeXml, SecurityRight.FILEVER);
      EntityTypeWriter.WriteUInt16(writeXml, this._rightID);
      BoolWriter.WriteBoolean(writeXml, this._allowed);
      return ResourceArrays.GetInt32Element(22);
    }

    /// <summary>
    /// Copies only ID and flag; subscribers and the UpdateRequired mark are not carried over.
    /// </summary>
    public SecurityRight Clone() => new SecurityRight(this._rightID, this._allowed);

    public static SecurityRight FromRightId(ushort rightID)
    {
      // Stays false for an Unknown ID, so IDs of 600 and above come out disallowed.
      bool allowed = false;
      switch (SecurityRight.GetSecurityType(rightID))
      {
        case RightsType.Project:
          allowed = EnumNameProvider.IsDefaultAllowed((ProjectRights)rightID);
          break;
        case RightsType.Menu:
          allowed = EnumNameProvider.IsDefaultAllowed((MenuRights)rightID);
          break;
        case RightsType.Toolbar:
          allowed = EnumNameProvider.IsDefaultAllowed((ToolbarRights)rightID);
          break;
        case RightsType.View:
          allowed = EnumNameProvider.IsDefaultAllowed((ViewRights)rightID);
          break;
        case RightsType.Panel:
          allowed = EnumNameProvider.IsDefaultAllowed((PanelRights)rightID);
          break;
        case RightsType.Database:
          allowed = EnumNameProvider.IsDefaultAllowed((DatabaseRights)rightID);
          break;
      }
      return new SecurityRight(rightID, allowed);
    }
  }
}
