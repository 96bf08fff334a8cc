/*
 * Holds the fields of a TRD details tab, each a value paired with a label string, and tracks
 * whether any of them changed since the last save. A property setter that receives a different
 * value sets UpdateRequired, and that setter raises StateChanged. ClearUpdateRequired resets the
 * flag without raising the event. WriteXml writes all twelve fields inside one TRDDetails element.
 * Import is called once per child tag and assigns the backing field directly, so loading neither
 * marks the object changed nor notifies listeners.
 */
using EVRALIX.Xml;
using System;
using System.Xml;

namespace EVRALIX.Project.TRD
{
  /// <summary>
  /// This class contains all of the data elements on the 'TRD Details' tab of the <see cref="TRDDetailsView"/>.
  /// </summary>
  internal class TRDDetails : IXmlReader, IXmlWrite
  {
    #region File Versions
    #region FILEVER 0

    #endregion

    private static readonly short FILEVER = 0;

    #endregion File Versions

    /// <summary>
    /// Raised on every assignment to UpdateRequired, including assignments that do not change the
    /// flag, so listeners can be notified repeatedly while the object stays dirty.
    /// </summary>
    public event EventHandler StateChanged;

    private void OnUpdateStateChanged(EventArgs e)
    {
      // The null-conditional call does nothing when there are no subscribers, instead of throwing.
      StateChanged?.Invoke(this, e);
    }

    #region Details Tab

    private string _TRDNumber;

    public string TRDNumber
    {
      get
      {
        return this._TRDNumber;
      }
      set
      {
        // String inequality compares by value and ordinally, so assigning identical text does not
        // mark the object dirty. Null and the empty string still count as different, so replacing
        // "" with null sets UpdateRequired.
        if (this._TRDNumber != value)
        {
          this._TRDNumber = value;
          this.UpdateRequired = true;
        }
      }
    }

    private string _TRDNumberLabel;

    public string TRDNumberLabel
    {
      get
      {
        return this._TRDNumberLabel;
      }
      set
      {
        if (this._TRDNumberLabel != value)
        {
          this._TRDNumberLabel = value;
          this.UpdateRequired = true;
        }
      }
    }

    private string _revision;

    public string Revision
    {
      get
      {
        return this._revision;
      }
      set
      {
        if (this._revision != value)
        {
          this._revision = value;
          this.UpdateRequired = true;
        }
      }
    }

    private string _revisionLabel;

    public string RevisionLabel
    {
      get
      {
        return this._revisionLabel;
      }
      set
      {
        if (this._revisionLabel != value)
        {
          this._revisionLabel = value;
          this.UpdateRequired = true;
        }
      }
    }

    private DateTime _date;

    public DateTime Date
    {
      get
      {
        return this._date;
      }
      set
      {
        // DateTime comparison looks at ticks only, so a value that differs just in time of day
        // marks the object dirty, even though WriteXml keeps only the date part.
        if (this._date != value)
        {
          this._date = value;
          this.UpdateRequired = true;
        }
      }
    }

    private string _dateLabel;

    public string DateLabel
    {
      get
      {
        return this._dateLabel;
      }
      set
      {
        if (this._dateLabel != value)
        {
          this._dateLabel = value;
          this.UpdateRequired = true;
        }
      }
    }

    private string _contractor;

    public string Contractor
    {
      get
      {
        return this._contractor;
      }
      set
      {
        if (this._contractor != value)
        {
          this._contractor = value;
          this.UpdateRequired = true;
        }
      }
    }

    private string _contractorLabel;

    public string ContractorLabel
    {
      get
      {
        return this._contractorLabel;
      }
      set
      {
        if (this._contractorLabel != value)
        {
          this._contractorLabel = value;
          this.UpdateRequired = true;
        }
      }
    }

    private string _preparer;

    public string Preparer
    {
      get
      {
        return this._preparer;
      }
      set
      {
        if (this._preparer != value)
        {
          this._preparer = value;
          this.UpdateRequired = true;
        }
      }
    }

    private string _preparerLabel;

    public string PreparerLabel
    {
      get
      {
        return this._preparerLabel;
      }
      set
      {
        if (this._preparerLabel != value)
        {
          this._preparerLabel = value;
          this.UpdateRequired = true;
        }
      }
    }

    private string _contractNumber;

    public string ContractNumber
    {
      get
      {
        return this._contractNumber;
      }
      set
      {
        if (this._contractNumber != value)
        {
          this._contractNumber = value;
          this.UpdateRequired = true;
        }
      }
    }

    private string _contractNumberLabel;

    public string ContractNumberLabel
    {
      get
      {
        return this._contractNumberLabel;
      }
      set
      {
        if (this._contractNumberLabel != value)
        {
          this._contractNumberLabel = value;
          this.UpdateRequired = true;
        }
      }
    }

    /// <summary>
    /// This is true iff a change may have been made after the last save.
    /// </summary>
    private bool _updateRequired;

    /// <summary>
    /// This is true iff a change may have been made after the last save.
    /// </summary>
    public bool UpdateRequired
    {
      get
      {
        return this._updateRequired;
      }
      set
      {
        // The flag is stored before the event fires, so handlers that read UpdateRequired see the
        // new value. Assigning false also raises StateChanged.
        this._updateRequired = value;
        this.OnUpdateStateChanged(EventArgs.Empty);
      }
    }

    /// <summary>
    /// This method clears the update flag without raising <see cref="StateChanged"/>.
    /// </summary>
    public void ClearUpdateRequired()
    {
      // Writes the field directly, so StateChanged is not raised and listeners are not told that
      // the object became clean.
      this._updateRequired = false;
    }

    #region CTOR
    /// <summary>
    /// CTOR
    /// </summary>
    public TRDDetails()
    {
      // Fields start as empty strings rather than null, so WriteXml and the change checks work on
      // a fresh instance. The fields are assigned directly, so no event fires during construction.
      this._TRDNumber = string.Empty;
      this._TRDNumberLabel = string.Empty;
      this._revision = string.Empty;
      this._revisionLabel = string.Empty;
      // DateTime.Now includes the time of day. Only the yyyyMMdd part of it reaches the XML, so a
      // value such as 14:30 on some day is written as that day alone.
      this._date = DateTime.Now;
      this._dateLabel = string.Empty;
      this._contractor = string.Empty;
      this._contractorLabel = string.Empty;
      this._preparer = string.Empty;
      this._preparerLabel = string.Empty;
      this._contractNumber = string.Empty;
      this._contractNumberLabel = string.Empty;
      this._updateRequired = false;
    }
    #endregion
    #endregion

    /// <summary>
    /// This method detaches all handlers of <see cref="StateChanged"/>.
    /// </summary>
    public void ResetState()
    {
      // Passing true always performs the detach, so every current subscriber is dropped.
      this.DetachStateChangedHandlers(true);
      GC.SuppressFinalize(this);
    }

    /// <summary>
    /// This method removes every handler of <see cref="StateChanged"/> when <paramref name="detach"/> is true.
    /// </summary>
    /// <param name="detach"></param>
    public void DetachStateChangedHandlers(bool detach)
    {
      if (!detach)
        return;
      // The event field is null when nothing is subscribed, and GetInvocationList would throw on
      // it.
      if (StateChanged == null)
        return;
      // Takes a snapshot of the subscribers, so removing handlers inside the loop is safe. A
      // handler subscribed twice appears twice in the array, and both subscriptions are removed.
      Delegate[] handlers = StateChanged.GetInvocationList();
      for (int i = 0; i < handlers.Length; i++)
        StateChanged -= (EventHandler)handlers[i];
    }

    #region Export and Import

    /// <summary>
    /// This method exports this instance to the <paramref name="writer"/> .
    /// </summary>
    /// <param name="writer"></param>
    public void WriteXml(XmlWriter writer)
    {
      // The caller must have the writer positioned where an element is allowed. All children go
      // inside this one element, which is closed at the end of the method.
      writer.WriteStartElement("TRDDetails");

      // The labels are written before the values. Import matches elements by tag name, not by
      // position, so this order does not matter when reading.
      XmlWrite.ElementContent(writer, "TRDNumberLabel", _TRDNumberLabel);
      XmlWrite.ElementContent(writer, "RevisionLabel", _revisionLabel);
      XmlWrite.ElementContent(writer, "DateLabel", _dateLabel);
      XmlWrite.ElementContent(writer, "ContractorLabel", _contractorLabel);
      XmlWrite.ElementContent(writer, "PreparerLabel", _preparerLabel);
      XmlWrite.ElementContent(writer, "ContractNumberLabel", _contractNumberLabel);

      XmlWrite.ElementContent(writer, "TRDNumber", _TRDNumber);
      XmlWrite.ElementContent(writer, "Revision", _revision);
      // The custom format writes only year, month and day as eight digits, so the time of day held
      // in _date is not saved.
      XmlWrite.ElementContent(writer, "Date", _date.ToString("yyyyMMdd"));
      XmlWrite.ElementContent(writer, "Contractor", _contractor);
      XmlWrite.ElementContent(writer, "Preparer", _preparer);
      XmlWrite.ElementContent(writer, "ContractNumber", _contractNumber);

      writer.WriteEndElement(); // </TRDDetails>
    }
    /// <summary>
    /// This method uses methods of <paramref name="reader"/> to import from <paramref name="elementTag"/> into this instance.
    /// </summary>
    /// <param name="reader"></param>
    /// <param name="elementTag"></param>
    /// <returns></returns>
    public bool Import(MlReader reader, string elementTag)
    {
      // Tag names are matched exactly and case-sensitively. Values go straight into the backing
      // fields and bypass the setters, so an import leaves UpdateRequired unchanged and raises no
      // StateChanged.
      if (elementTag == "TRDNumber")
        this._TRDNumber = XmlRead.ElementContentAsString(reader, elementTag);
      else if (elementTag == "TRDNumberLabel")
        this._TRDNumberLabel = XmlRead.ElementContentAsString(reader, elementTag);
      else if (elementTag == "Revision")
        this._revision = XmlRead.ElementContentAsString(reader, elementTag);
      else if (elementTag == "RevisionLabel")
        this._revisionLabel = XmlRead.ElementContentAsString(reader, elementTag);
      else if (elementTag == "Date")
        this._date = XmlRead.ElementContentAsDateTime(reader, elementTag);
      else if (elementTag == "DateLabel")
        this._dateLabel = XmlRead.ElementContentAsString(reader, elementTag);
      else if (elementTag == "Contractor")
        this._contractor = XmlRead.ElementContentAsString(reader, elementTag);
      else if (elementTag == "ContractorLabel")
        this._contractorLabel = XmlRead.ElementContentAsString(reader, elementTag);
      else if (elementTag == "Preparer")
        this._preparer = XmlRead.ElementContentAsString(reader, elementTag);
      else if (elementTag == "PreparerLabel")
        this._preparerLabel = XmlRead.ElementContentAsString(reader, elementTag);
      else if (elementTag == "ContractNumber")
        this._contractNumber = XmlRead.ElementContentAsString(reader, elementTag);
      else if (elementTag == "ContractNumberLabel")
        this._contractNumberLabel = XmlRead.ElementContentAsString(reader, elementTag);
      else
        return false;
      // True tells the caller that the tag belonged to this class and its content was read. False
      // is returned for any other tag without touching the reader, so the caller can handle it
      // elsewhere.
      return true;
    }

    #endregion
  }
}
