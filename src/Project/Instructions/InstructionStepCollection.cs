namespace EVRALIX.Project.Instructions
{
  using System;
  using System.Collections.Generic;
  using System.Linq;
  using System.Xml;

  /// <summary>
  /// Container for <see cref="InstructionStep"/>s.
  /// </summary>
  public sealed class InstructionStepCollection : EVRALIX.Serialization.IDSISerializer
  {
    /// <summary>
    /// Fires when an <see cref="InstructionStep"/> has been added or removed.
    /// </summary>
    public event EventHandler ListChanged;

    /// <summary>
    /// Fires when the update state of an <see cref="InstructionStep"/> has been changed.
    /// </summary>
    public event EventHandler StateChanged;

    /// <summary>
    /// Kept in display order; the index given to the indexer, RemoveAt and Insert follows List
    /// rules, so an index out of range throws ArgumentOutOfRangeException.
    /// </summary>
    private List<InstructionStep> steps;

    /// <summary>
    /// Only raised by this class's own Add, Insert and remove methods or by a child step reporting
    /// UpdateRequired; only ResetSteps or the setter clear it.
    /// </summary>
    private bool updateRequired;

    /// <summary>
    /// Written ahead of the list by Write; Read takes the version but does not branch on it.
    /// </summary>
    private static readonly short FILEVER = 1;

    /// <summary>
    /// Constructor.
    /// </summary>
    public InstructionStepCollection()
    {
      this.steps = new List<InstructionStep>();
      // Nothing has been added yet, so this only clears the flag, without raising StateChanged.
      this.ResetSteps();
    }

    /// <summary>
    /// Clears the update flag for this and all child objects.
    /// </summary>
    public void ResetSteps()
    {
      // Set on the field rather than the property, so clearing never raises StateChanged.
      this.updateRequired = false;
      var count = this.steps.Count;
      // Walks backwards; each step is cleared once, and an empty list skips the loop.
      while (--count >= 0)
      {
        this.steps[count].ClearUpdateRequired();
      }
    }

    /// <summary>
    /// Detaches all event handlers and resets the state of all child objects.
    /// </summary>
    public void RefreshAll()
    {
      DetachHandlers(true);
      // There is no finalizer in this class, so this call has no effect on cleanup here.
      GC.SuppressFinalize(this);
    }

    /// <summary>
    /// Detaches all event handlers and resets the state of all child objects.
    /// </summary>
    /// <param name="detach">Indicates whether the handlers should be detached.</param>
    public void DetachHandlers(bool detach)
    {
      if (detach)
      {
        #region Events Unsubscription
        if (this.StateChanged != null)
        {
          // The invocation list is copied first because removing handlers while enumerating the
          // live delegate would change what is being walked.
          var hes = this.StateChanged.GetInvocationList();

          for (int i = 0; i < hes.Length; i++)
          {
            this.StateChanged -= (EventHandler) hes[i];
          }
        }
        if (this.ListChanged != null)
        {
          var hes = this.ListChanged.GetInvocationList();

          for (int i = 0; i < hes.Length; i++)
          {
            this.ListChanged -= (EventHandler) hes[i];
          }
        }
        #endregion Events Unsubscription
        // Handlers on the steps themselves remain attached; only their state is reset.
        foreach (var step in this.steps)
        {
          step.ResetState();
        }
      }
    }

    /// <summary>
    /// Gets or sets a flag that indicates whether a successful project update is required for this object.
    /// </summary>
    public bool UpdateRequired
    {
      get { return this.updateRequired; }
      set
      {
        // Setting the same value again raises no event, so listeners see only real transitions.
        if (this.updateRequired != value)
        {
          this.updateRequired = value;
          this.OnUpdateStateChanged(EventArgs.Empty);
        }
      }
    }

    private void OnUpdateStateChanged(EventArgs e)
    {
      if (this.StateChanged != null)
      {
        this.StateChanged(this, e);
      }
    }

    /// <summary>
    /// Gets the <see cref="InstructionStep"/> at the specified index.
    /// </summary>
    /// <param name="index">A <see cref="InstructionStep"/> reference in the specified index.</param>
    /// <returns>The <see cref="InstructionStep"/> at the specified index.</returns>
    public InstructionStep this[int index]
    {
      get { return this.steps[index]; }
    }

    /// <summary>
    /// Reads an <see cref="InstructionStep"/> from the specified reader and adds it to the collection.
    /// </summary>
    /// <param name="reader">The reader that holds the data.</param>
    /// <param name="xpath">The path of the step data.</param>
    public void ReadStepData(EVRALIX.Xml.MlReader reader, string xpath)
    {
      var step = reader.ReadClassData<InstructionStep>(xpath);
      // Steps read this way are subscribed but raise no ListChanged and leave UpdateRequired
      // alone, since loading should not mark the project as changed.
      step.StateChanged += new EventHandler(InstructionStep_UpdateStateChanged);
      this.steps.Add(step);
    }

    /// <summary>
    /// The event handler for <see cref="InstructionStep.StateChanged"/>.
    /// </summary>
    /// <param name="sender">The <see cref="InstructionStep"/> that issues the event.</param>
    /// <param name="e">Auxiliary information for the event.</param>
    private void InstructionStep_UpdateStateChanged(object sender, EventArgs e)
    {
      // Only a step becoming dirty spreads upward; a step clearing its flag never clears the
      // container.
      if (((InstructionStep)sender).UpdateRequired)
      {
        this.UpdateRequired = true;
      }
    }

    /// <summary>
    /// Writes the <see cref="InstructionStep"/> collection data to the specified <see cref="XmlWriter"/> object.
    /// </summary>
    /// <param name="writer">The <see cref="XmlWriter"/> object used to write the settings data to.</param>
    public void WriteXml(XmlWriter writer)
    {
      var count = this.steps.Count;
      for (int i = 0; i < count; i++)
      {
        this.steps[i].WriteXml(writer);
      }
    }

    /// <summary>
    /// Reads a <see cref="InstructionStepCollection"/> from the specified <see cref="EVRALIX.Serialization.ProjectReader"/>.
    /// </summary>
    /// <param name="reader">The <see cref="EVRALIX.Serialization.ProjectReader"/> from which the object is populated.</param>
    public void Read(EVRALIX.Serialization.ProjectReader reader)
    {
      var fVersion = reader.ReadVersion();
      // Replaces the list outright; each new step is subscribed to StateChanged, so its later
      // changes reach UpdateRequired.
      this.steps = reader.ReadList<InstructionStep>();
      foreach (var step in this.steps)
      {
        step.StateChanged += new EventHandler(InstructionStep_UpdateStateChanged);
      }
    }

    /// <summary>
    /// Writes the <see cref="InstructionStepCollection"/> to the specified <see cref="EVRALIX.Serialization.ProjectWriter"/>.
    /// </summary>
    /// <param name="writer">The <see cref="EVRALIX.Serialization.ProjectWriter"/> to write the data to.</param>
    /// <returns>The number of bytes written.</returns>
    public int Write(EVRALIX.Serialization.ProjectWriter writer)
    {
      var size = 0;
      writer.WriteVersion(FILEVER);
      size += writer.WriteList<InstructionStep>(this.steps);
      // The extra 2 bytes count the version written by WriteVersion, whose return value is not
      // added; FILEVER is a short.
      return size + 2;
    }

    /// <summary>
    /// Gets or sets the number of elements that the underlying array can store.
    /// </summary>
    public int Capacity
    {
      get { return this.steps.Capacity; }
      set { this.steps.Capacity = value; }
    }

    /// <summary>
    /// Gets a count of <see cref="InstructionStep"/>s in this container.
    /// </summary>
    public int Count
    {
      get { return this.steps.Count; }
    }

    /// <summary>
    /// Adds a new <see cref="InstructionStep"/> to the list.
    /// </summary>
    /// <param name="step">An <see cref="InstructionStep"/> object to be added.</param>
    public void Add(InstructionStep step)
    {
      // Goes through AddStep with announcement on, so callers get ListChanged and a dirty flag.
      AddStep(step, true);
    }

    /// <summary>
    /// Adds a new <see cref="InstructionStep"/> to the list.
    /// </summary>
    /// <param name="step">An <see cref="InstructionStep"/> object to be added.</param>
    /// <param name="updateStepStatuses">Indicates whether this method should also announce the change and flag this container as requiring an update.</param>
    public void AddStep(InstructionStep step, bool updateStepStatuses)
    {
      this.steps.Add(step);
      // Subscribing again for a step already present makes its changes call the handler twice; the
      // handler is idempotent.
      step.StateChanged += new EventHandler(InstructionStep_UpdateStateChanged);
      if (updateStepStatuses)
      {
        this.OnCollectionChanged(EventArgs.Empty);
        this.UpdateRequired = true;
      }
    }

    /// <summary>
    /// Removes the specified <see cref="InstructionStep"/>.
    /// </summary>
    /// <param name="step">The <see cref="InstructionStep"/> to be removed.</param>
    /// <returns>Returns true if successful, otherwise returns false.</returns>
    public bool Remove(InstructionStep step)
    {
      var ret = this.steps.Remove(step);
      // Delegate removal matches by target and method, so a freshly built delegate detaches the
      // earlier one; it runs even when the step was not found, and ListChanged and the flag still
      // fire then.
      step.StateChanged -= new EventHandler(InstructionStep_UpdateStateChanged);
      this.OnCollectionChanged(EventArgs.Empty);
      this.UpdateRequired = true;
      return ret;
    }

    /// <summary>
    /// Removes the <see cref="InstructionStep"/> at the specified index.
    /// </summary>
    /// <param name="index">The index of the <see cref="InstructionStep"/> to be removed.</param>
    public void RemoveAt(int index)
    {
      // Fetched before removal so its handler can be detached afterwards.
      var step = this.steps[index];
      this.steps.RemoveAt(index);
      step.StateChanged -= new EventHandler(InstructionStep_UpdateStateChanged);

      // Here the flag is raised before ListChanged, the reverse of Add and Insert, so StateChanged
      // listeners run first.
      this.UpdateRequired = true;
      this.OnCollectionChanged(EventArgs.Empty);
    }

    /// <summary>
    /// Gets an <see cref="InstructionStep"/> with the specified ID.
    /// </summary>
    /// <param name="stepID">The ID of the <see cref="InstructionStep"/> to get.</param>
    /// <returns>The <see cref="InstructionStep"/> that has the specified ID or null if one is not found.</returns>
    public InstructionStep FindByStepId(int stepID)
    {
      int count = this.steps.Count;
      // Searches from the end, so when IDs repeat the last matching step wins; returns null when
      // nothing matches or the list is empty.
      while (count-- > 0)
      {
        if (this.steps[count].Step_ID == stepID)
        {
          return this.steps[count];
        }
      }
      return null;
    }

    /// <summary>
    /// Returns the index of the specified <see cref="InstructionStep"/>.
    /// </summary>
    /// <param name="step">The <see cref="InstructionStep"/> item in the <see cref="InstructionStep"/> collection.</param>
    /// <returns>The index of the specified <see cref="InstructionStep"/>, or -1 if the <see cref="InstructionStep"/> is not found in the collection.</returns>
    public int IndexOf(InstructionStep step)
    {
      return this.steps.IndexOf(step);
    }

    /// <summary>
    /// Inserts an <see cref="InstructionStep"/> object into the collection at the specified index location.
    /// </summary>
    /// <param name="index">The location in the <see cref="InstructionStepCollection"/> to insert the <see cref="InstructionStep"/> object.</param>
    /// <param name="step">The <see cref="InstructionStep"/> object to insert.</param>
    public void Insert(int index, InstructionStep step)
    {
      this.steps.Insert(index, step);
      // Subscribes only after the insert succeeds, so a bad index throws before any handler is
      // attached.
      step.StateChanged += new EventHandler(InstructionStep_UpdateStateChanged);
      this.OnCollectionChanged(EventArgs.Empty);
      this.UpdateRequired = true;
    }

    private void OnCollectionChanged(EventArgs e)
    {
      if (this.ListChanged != null)
      {
        this.ListChanged(this, e);
      }
    }
  }
}
