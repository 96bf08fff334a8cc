/*
 * Holds one revision entry, a date plus several text values each paired with a label, and tracks
 * whether any of them changed. Each setter stores a differing value and then assigns
 * UpdateRequired, whose setter raises StateChanged to subscribers. Import is called once per node
 * name by an MlReader and writes the matching field directly, so reading raises no event. WriteXml
 * emits the entry as one element with every value as an attribute. RevisionDetailsCollection
 * gathers entries read through the same reader and writes them inside one enclosing element.
 */
using System;
using System.Xml;
using System.Collections.Generic;
using System.Windows.Forms;

using EVRALIX.Xml;

namespace EVRALIX.Project.TRD
{
    class RevisionDetails : EVRALIX.Xml.IXmlReader, EVRALIX.Xml.IXmlWrite
    {
        /// <summary>
        /// Private backing delegate for StateChanged; the event's accessors forward to it so the
        /// class can both invoke it and enumerate its invocation list.
        /// </summary>
        EventHandler UpdateStateChanged;
        public event EventHandler StateChanged
        {
            add { UpdateStateChanged += value; }
            remove { UpdateStateChanged -= value; }
        }

        /// <summary>
        /// The null check is needed because the delegate field is null when nobody subscribes, and
        /// invoking null would throw NullReferenceException; the sender passed is this instance.
        /// </summary>
        void OnUpdateStateChanged(EventArgs e)
        {
            if( UpdateStateChanged != null )
            UpdateStateChanged(this, e);
        }

        string _revision;
        /// <summary>
        /// A string representing the revision of the report.
        /// </summary>
        /// <remarks><para>
        /// When set, UpdateRequired is set true.
        /// </para></remarks>
        public string Revision
        {
            get { return _revision; }
            // An equal value changes nothing and raises no event; a differing value is stored
            // first and then UpdateRequired is assigned, whose setter raises StateChanged, so
            // handlers already see the new value. String != compares contents, not references.
            set { if (_revision != value) { _revision = value; UpdateRequired = ResourceArrays.GetInt32Element(0) != 0; } }
        }

        string _revisionLabel;
        /// <summary>
        /// The label for the Revision.
        /// </summary>
        /// <remarks><para>
        /// When set, UpdateRequired is set true.
        /// </para></remarks>
        public string RevisionLabel
        {
            get { return _revisionLabel; }
            set
            {
                // Same pattern as Revision: only a real change stores the value and assigns the
                // flag, which raises StateChanged.
                if (_revisionLabel != value)
                {
                    _revisionLabel = value;
                    UpdateRequired = ResourceArrays.GetInt32Element(0) != 0;
                }
            }
        }

        DateTime _date;
        /// <summary>
        /// The revision date/time.
        /// </summary>
        /// <remarks><para>
        /// When set, UpdateRequired is set true.
        /// </para></remarks>
        public DateTime Date
        {
            get { return _date; }
            // DateTime inequality compares ticks only, so two values with the same ticks but a
            // different Kind count as equal and do not touch the flag.
            set { if (_date != value) { _date = value; UpdateRequired = ResourceArrays.GetInt32Element(0) != 0; } }
        }

        string _dateLabel;
        /// <summary>
        /// The label for the Date.
        /// </summary>
        /// <remarks><para>
        /// When set, UpdateRequired is set true.
        /// </para></remarks>
        public string DateLabel
        {
            get { return _dateLabel; }
            set { if (_dateLabel != value) { _dateLabel = value; UpdateRequired = ResourceArrays.GetInt32Element(0) != 0; } }
        }
		
        string _pageOrParaNumber = string.Empty;
        /// <summary>
        /// The revision page or paragraph number
        /// </summary>
        /// <remarks><para>
        /// When set, UpdateRequired is set true.
        /// </para></remarks>
        public string PageOrParaNumber
        {
            get { return _pageOrParaNumber; }
            set { if (_pageOrParaNumber != value) { _pageOrParaNumber = value; UpdateRequired = ResourceArrays.GetInt32Element(0) != 0; } }
        }

        string _pageOrParaNumberLabel;
        /// <summary>
        /// The label for the PageOrParaNumber.
        /// </summary>
        /// <remarks><para>
        /// When set, UpdateRequired is set true.
        /// </para></remarks>
        public string PageOrParaNumberLabel
        {
            get { return _pageOrParaNumberLabel; }
            set { if (_pageOrParaNumberLabel != value) { _pageOrParaNumberLabel = value; UpdateRequired = ResourceArrays.GetInt32Element(0) != 0; } }
        }

        string _requestNumber;
        /// <summary>
        /// The revision request number.
        /// </summary>
        /// <remarks><para>
        /// When set, UpdateRequired is set true.
        /// </para></remarks>
        public string RequestNumber
        {
            get { return _requestNumber; }
            set { if (_requestNumber != value) { _requestNumber = value; UpdateRequired = ResourceArrays.GetInt32Element(0) != 0; } }
        }

        string _requestNumberLabel;
        /// <summary>
        /// The label for the RequestNumber.
        /// </summary>
        /// <remarks><para>
        /// When set, UpdateRequired is set true.
        /// </para></remarks>
        public string RequestNumberLabel
        {
            get { return _requestNumberLabel; }
            set { if (_requestNumberLabel != value) { _requestNumberLabel = value; UpdateRequired = ResourceArrays.GetInt32Element(0) != 0; } }
        }

        string _reasonForChange;
        /// <summary>
        /// The reason for the change.
        /// </summary>
        /// <remarks><para>
        /// When set, UpdateRequired is set true.
        /// </para></remarks>
        public string ReasonForChange
        {
            get { return _reasonForChange; }
            set { if (_reasonForChange != value) { _reasonForChange = value; UpdateRequired = ResourceArrays.GetInt32Element(0) != 0; } }
        }

        string _reasonForChangeLabel;
        /// <summary>
        /// The label for the ReasonForChange.
        /// </summary>
        /// <remarks><para>
        /// When set, UpdateRequired is set true.
        /// </para></remarks>
        public string ReasonForChangeLabel
        {
            get { return _reasonForChangeLabel; }
            set { if (_reasonForChangeLabel != value) { _reasonForChangeLabel = value; UpdateRequired = ResourceArrays.GetInt32Element(0) != 0; } }
        }

        string _changeNumber;
        /// <summary>
        /// The change number.
        /// </summary>
        /// <remarks><para>
        /// When set, UpdateRequired is set true.
        /// </para></remarks>
        public string ChangeNumber
        {
            get { return _changeNumber; }
            set { if (_changeNumber != value) { _changeNumber = value; UpdateRequired = ResourceArrays.GetInt32Element(0) != 0; } }
        }

        string _changeNumberLabel;
        /// <summary>
        /// The label for the ChangeNumber.
        /// </summary>
        /// <remarks><para>
        /// When set, UpdateRequired is set true.
        /// </para></remarks>
        public string ChangeNumberLabel
        {
            get { return _changeNumberLabel; }
            set { if (_changeNumberLabel != value) { _changeNumberLabel = value; UpdateRequired = ResourceArrays.GetInt32Element(0) != 0; } }
        }

        bool _updateRequired;
        /// <summary>
        /// True if one or more variables have changed.
        /// </summary>
        public bool UpdateRequired
        {
            get { return _updateRequired; }
            // Raises StateChanged on every assignment, even when the flag keeps the same value, so
            // each changed property setter produces exactly one event.
            set { _updateRequired = value; OnUpdateStateChanged(EventArgs.Empty); }
        }

	/// <summary>
	/// Writes the backing field directly, so resetting the flag raises no StateChanged, unlike
	/// assigning UpdateRequired.
	/// </summary>
	public void ResetUpdateRequired()
	{
		_updateRequired = ResourceArrays.GetInt32Element(1) != 0;
	}

	/// <summary>
	/// Every string starts as string.Empty rather than null, so WriteXml writes empty attributes
	/// for an entry that was never filled in. The date starts at the current local time, and the
	/// flag is set through its field, so construction raises no event.
	/// </summary>
	public RevisionDetails()
	{
		_pageOrParaNumber=string.Empty;
		_changeNumberLabel=string.Empty;
		_reasonForChangeLabel=string.Empty;
		_changeNumber=string.Empty;
		_date=DateTime.Now;
		_requestNumberLabel=string.Empty;
		_reasonForChange=string.Empty;
		_revisionLabel=string.Empty;
		_updateRequired=ResourceArrays.GetInt32Element(1) != 0;
		_requestNumber=string.Empty;
		_pageOrParaNumberLabel=string.Empty;
		_revision=string.Empty;
		_dateLabel=string.Empty;
	}

	/// <summary>
	/// Detaches StateChanged handlers according to the resource comparison, then
	/// GC.SuppressFinalize tells the runtime not to run a finalizer for this object.
	/// </summary>
	public void ResetState()
	{
		DetachStateChangedHandlers( ResourceArrays.GetInt32Element(0) != 0 );
		GC.SuppressFinalize(this);
	}

        /// <summary>
        /// Removes every handler attached to the StateChanged event.
        /// </summary>
        /// <param name="detach">
        /// If false, nothing is removed.
        /// </param>
        public void DetachStateChangedHandlers( bool detach )
        {
            if (!detach)
                return;
            if (UpdateStateChanged == null)
                return;

            // GetInvocationList returns a separate array, so removing handlers inside the loop
            // does not disturb the iteration. If the same handler was added twice it appears twice
            // in the array, and each occurrence is removed in turn.
            Delegate[] de = UpdateStateChanged.GetInvocationList();
            EventHandler del; 
            int i;
            for (i = 0; i < de.Length; ++i)
            {
                del = (EventHandler)de[i];
                // Removal goes through the event's remove accessor, which subtracts from the
                // backing delegate; after the last one it becomes null again.
                StateChanged -= del;
            }
        }


        #region IXmlRead

        /// <summary>
        /// Computed once, when the type is first initialized, from resource element 5 and narrowed
        /// to Int16.
        /// </summary>
        static readonly Int16 FILEVER = (Int16)ResourceArrays.GetInt32Element(5); 
        /// <summary>
        /// Matches the node name against each resolved field name in order and reads that one node
        /// into the matching field; the first match wins. Fields are assigned directly, so
        /// importing neither changes UpdateRequired nor raises StateChanged.
        /// </summary>
        public Boolean Import(MlReader r, String nodeName)
        {
		if(nodeName == StringResolver.GetString(87908))
		{
			_pageOrParaNumber=r.ReadString( nodeName );
		}
		else if(nodeName == StringResolver.GetString(87923))
		{
			_pageOrParaNumberLabel=r.ReadString( nodeName );
		}
		else if(nodeName == StringResolver.GetString(87882))
		{
			_revision=r.ReadString( nodeName );
		}
		else if(nodeName == StringResolver.GetString(86177))
		{
			_revisionLabel=r.ReadString( nodeName );
		}
		else if(nodeName == StringResolver.GetString(86164))
		{
			// The date is read with ReadDateTime, while every other field uses ReadString.
			_date=r.ReadDateTime( nodeName );
		}
		else if(nodeName == StringResolver.GetString(86175))
		{
			_dateLabel=r.ReadString( nodeName );
		}
		else if(nodeName == StringResolver.GetString(86261))
		{
			_requestNumber=r.ReadString( nodeName );
		}
		else if(nodeName == StringResolver.GetString(76969))
		{
			_requestNumberLabel=r.ReadString( nodeName );
		}
		else if(nodeName == StringResolver.GetString(76953))
		{
			_reasonForChange=r.ReadString( nodeName );
		}
		else if(nodeName == StringResolver.GetString(76823))
		{
			_reasonForChangeLabel=r.ReadString( nodeName );
		}
		else if(nodeName == StringResolver.GetString(76907))
		{
			_changeNumber=r.ReadString( nodeName );
		}
		else if(nodeName == StringResolver.GetString(76894))
		{
			_changeNumberLabel=r.ReadString( nodeName );
		}
		else
		{
			// An unrecognized name reads nothing, and its result comes from resource element 1,
			// the same source the constructor uses for a fresh flag.
			return ResourceArrays.GetInt32Element(1) != 0;
		}
	// Every recognized name ends here, with a result from resource element 0.
	return ResourceArrays.GetInt32Element(0) != 0;
        }

        #endregion IXmlRead

        #region IXmlWrite

        /// <summary>
        /// Writes a single element holding all twelve values as attributes, so the whole entry sits
        /// on one element rather than in child nodes.
        /// </summary>
        public void WriteXml(XmlWriter w)
        {
	w.WriteStartElement(StringResolver.GetString(77064));
	w.WriteAttributeString(StringResolver.GetString(77561), _pageOrParaNumber);
	w.WriteAttributeString(StringResolver.GetString(81697), _pageOrParaNumberLabel);
	w.WriteAttributeString(StringResolver.GetString(80024), _revision);
	w.WriteAttributeString(StringResolver.GetString(75052), _revisionLabel);
	// The date is written through ToString with a resolved format string, so its text form depends
	// on that format.
	w.WriteAttributeString(StringResolver.GetString(76124), _date.ToString(StringResolver.GetString(76461)));
	w.WriteAttributeString(StringResolver.GetString(81677), _dateLabel);
	w.WriteAttributeString(StringResolver.GetString(76439), _requestNumber);
	w.WriteAttributeString(StringResolver.GetString(75438), _requestNumberLabel);
	w.WriteAttributeString(StringResolver.GetString(75091), _reasonForChange);
	w.WriteAttributeString(StringResolver.GetString(75451), _reasonForChangeLabel);
	w.WriteAttributeString(StringResolver.GetString(81410), _changeNumber);
	w.WriteAttributeString(StringResolver.GetString(75414), _changeNumberLabel);
	w.WriteEndElement();
        }

        #endregion IXmlWrite
    }

    /// <summary>
    /// Wraps a list of RevisionDetails, giving read access by index and reading and writing the
    /// whole set as XML.
    /// </summary>
    class RevisionDetailsCollection : EVRALIX.Xml.IXmlReader, EVRALIX.Xml.IXmlWrite
    {
        List<RevisionDetails> _list;

        public int Count
        {
            get { return _list.Count; }
        }

        /// <summary>
        /// Out-of-range indexes return null instead of throwing: with Count 2, index 2 and index -1
        /// both give null, so callers must check the result.
        /// </summary>
        public RevisionDetails this[int index]
        {
            get
            {
                if (index >= 0 && index < _list.Count)
                    return _list[index];
                return null;
            }
        }

        public RevisionDetailsCollection()
        {
            _list = new List<RevisionDetails>();
        }

        /// <summary>
        /// Any other node name is left unread and returns the element 1 result; a matching name is
        /// read as one whole RevisionDetails.
        /// </summary>
        public Boolean Import(MlReader r, String nodeName)
        {
            if (nodeName != StringResolver.GetString(86409))
                return ResourceArrays.GetInt32Element(1) != 0;

            // ReadClassData may give null, and a null result is skipped, so Count only grows for
            // entries that were actually read.
            RevisionDetails details = r.ReadClassData<RevisionDetails>(nodeName);
            if (details != null)
                _list.Add(details);
            return ResourceArrays.GetInt32Element(0) != 0;
        }

        public void WriteXml(XmlWriter w)
        {
        w.WriteStartElement(StringResolver.GetString(86473));
        // Entries are written in list order, each as its own child element, between the
        // collection's start and end tags.
        _list.ForEach(xe => { xe.WriteXml(w); });
        w.WriteEndElement();
        }
    }
}
