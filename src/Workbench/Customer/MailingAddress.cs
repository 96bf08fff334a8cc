/*
 * Holds a mailing address of two name lines and six address lines, and tracks whether any of them
 * has changed through the UpdateRequired flag. Each property setter sets the flag only when the
 * new value differs, and setting the flag raises StateChanged to subscribers. Import loads values
 * from an MlReader one element at a time and WriteXml writes them back in a fixed order. Both
 * methods use the backing fields directly, so loading never marks the address as changed.
 * ToReportRecords turns only the name lines into report records, and Dispose detaches every
 * StateChanged subscriber.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using EVRALIX.Workbench.Reports;
using EVRALIX.Xml;

namespace EVRALIX.Workbench.Customer
{
    /// <summary>
    /// The class has no access modifier, so it is internal to its assembly. Its Dispose method
    /// releases event subscribers and nothing else.
    /// </summary>
    class MailingAddress : IXmlReader, IDisposable
    {
        #region Fields

        /// <summary>
        /// Event when our state changes
        /// </summary>
        private EventHandler UpdateStateChanged;

        /// <summary>
        /// Backing field for <see cref="Name1"/>
        /// </summary>
        private string _name1;

        /// <summary>
        /// Backing field for <see cref="Name2"/>
        /// </summary>
        private string _name2;

        /// <summary>
        /// Backing field for <see cref="Address1"/>
        /// </summary>
        private string _address1;

        /// <summary>
        /// Backing field for <see cref="Address2"/>
        /// </summary>
        private string _address2;

        /// <summary>
        /// Backing field for <see cref="Address3"/>
        /// </summary>
        private string _address3;

        /// <summary>
        /// Backing field for <see cref="Address4"/>
        /// </summary>
        private string _address4;

        /// <summary>
        /// Backing field for <see cref="Address5"/>
        /// </summary>
        private string _address5;

        /// <summary>
        /// Backing field for <see cref="Address6"/>
        /// </summary>
        private string _address6;

        /// <summary>
        /// Backing field for <see cref="UpdateRequired"/>
        /// </summary>
        private bool _updateRequired;

        #endregion

        #region Events

        /// <summary>
        /// Raised when the update state changes
        /// </summary>
        public event EventHandler StateChanged
        {
            add
            {
                // The add and remove accessors forward to a private delegate field, so the class
                // can both raise the event and enumerate its invocation list in ReleaseHandlers.
                this.UpdateStateChanged += value;
            }
            remove
            {
                this.UpdateStateChanged -= value;
            }
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets the name1
        /// </summary>
        public string Name1
        {
            get
            {
                return this._name1;
            }
            set
            {
                // String inequality compares values, so assigning the same text does not mark the
                // address as changed. Null and empty count as different, so assigning null over
                // the default empty string does set UpdateRequired.
                if (this._name1 != value)
                {
                    this._name1 = value;
                    // The value is assigned through the property rather than the field, so
                    // StateChanged is raised for each effective change.
                    this.UpdateRequired = true;
                }
            }
        }

        /// <summary>
        /// Gets or sets the name2
        /// </summary>
        public string Name2
        {
            get
            {
                return this._name2;
            }
            set
            {
                if (this._name2 != value)
                {
                    this._name2 = value;
                    this.UpdateRequired = true;
                }
            }
        }

        /// <summary>
        /// Gets or sets the address1
        /// </summary>
        public string Address1
        {
            get
            {
                return this._address1;
            }
            set
            {
                if (this._address1 != value)
                {
                    this._address1 = value;
                    this.UpdateRequired = true;
                }
            }
        }

        /// <summary>
        /// Gets or sets the address2
        /// </summary>
        public string Address2
        {
            get
            {
                return this._address2;
            }
            set
            {
                if (this._address2 != value)
                {
                    this._address2 = value;
                    this.UpdateRequired = true;
                }
            }
        }

        /// <summary>
        /// Gets or sets the address3
        /// </summary>
        public string Address3
        {
            get
            {
                return this._address3;
            }
            set
            {
                if (this._address3 != value)
                {
                    this._address3 = value;
                    this.UpdateRequired = true;
                }
            }
        }

        /// <summary>
        /// Gets or sets the address4
        /// </summary>
        public string Address4
        {
            get
            {
                return this._address4;
            }
            set
            {
                if (this._address4 != value)
                {
                    this._address4 = value;
                    this.UpdateRequired = true;
                }
            }
        }

        /// <summary>
        /// Gets or sets the address5
        /// </summary>
        public string Address5
        {
            get
            {
                return this._address5;
            }
            set
            {
                if (this._address5 != value)
                {
                    this._address5 = value;
                    this.UpdateRequired = true;
                }
            }
        }

        /// <summary>
        /// Gets or sets the address6
        /// </summary>
        public string Address6
        {
            get
            {
                return this._address6;
            }
            set
            {
                if (this._address6 != value)
                {
                    this._address6 = value;
                    this.UpdateRequired = true;
                }
            }
        }

        /// <summary>
        /// Whether this address has been updated and requires an update
        /// </summary>
        public bool UpdateRequired
        {
            get
            {
                return this._updateRequired;
            }
            set
            {
                // There is no equality check here, so setting true while already true raises
                // StateChanged again. Changing three properties in a row therefore notifies
                // listeners three times.
                this._updateRequired = value;
                this.OnUpdateStateChanged(EventArgs.Empty);
            }
        }

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of  <see cref="MailingAddress"/>
        /// </summary>
        public MailingAddress()
        {
            // All eight lines start as empty strings rather than null. A new instance writes empty
            // elements and yields no report records.
            _name1 = _name2 = String.Empty;

            _address1 = _address2 = String.Empty;

            _address3 = _address4 = String.Empty;

            _address5 = _address6 = String.Empty;

            // This assigns the field directly, so construction raises no event.
            _updateRequired = false;
        }

        #endregion

        #region Methods

        /// <summary>
        /// Clears the update required flag without raising the state change
        /// </summary>
        public void ClearUpdateRequired()
        {
            // The field is reset directly so that listeners are not notified. Assigning
            // UpdateRequired = false would raise StateChanged.
            this._updateRequired = false;
        }

        /// <summary>
        /// Disposes of this object
        /// </summary>
        public void Dispose()
        {
            this.ReleaseHandlers(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Detaches all state change handlers
        /// </summary>
        /// <param name="disposing">flag indicating if this call is from Dispose</param>
        public void ReleaseHandlers(bool disposing)
        {
            // When disposing is false, no handlers are detached.
            if (disposing && this.UpdateStateChanged != null)
            {
                // GetInvocationList returns an array snapshot, so removing each handler through
                // the remove accessor does not disturb the loop. After the loop the delegate field
                // is null.
                foreach (EventHandler evt in this.UpdateStateChanged.GetInvocationList())
                {
                    this.StateChanged -= evt;
                }
            }
        }

        /// <summary>
        /// Raises then event
        /// </summary>
        /// <param name="e">Event args</param>
        private void OnUpdateStateChanged(EventArgs e)
        {
            // With no subscribers the call does nothing.
            if (this.UpdateStateChanged != null)
            {
                this.UpdateStateChanged(this, e);
            }
        }

        /// <summary>
        /// The caller invokes Import once per element name. It returns true when the name matched
        /// one of the eight properties and its element was read into the backing field. Because
        /// fields are written directly, imported values leave UpdateRequired unchanged and raise no
        /// event.
        /// </summary>
        public bool Import(MlReader r, string name)
        {

            if (name.RoughCompare(Constants.PropertyName.MAILINGADDRESS_NAME1))
            {
                this._name1 = r.ReadStringElement(name);
            }
            else if (name.RoughCompare(Constants.PropertyName.MAILINGADDRESS_NAME2))
            {
                this._name2 = r.ReadStringElement(name);
            }
            else if (name.RoughCompare(Constants.PropertyName.MAILINGADDRESS_ADDRESS1))
            {
                this._address1 = r.ReadStringElement(name);
            }
            else if (name.RoughCompare(Constants.PropertyName.MAILINGADDRESS_ADDRESS2))
            {
                this._address2 = r.ReadStringElement(name);
            }
            else if (name.RoughCompare(Constants.PropertyName.MAILINGADDRESS_ADDRESS3))
            {
                this._address3 = r.ReadStringElement(name);
            }
            else if (name.RoughCompare(Constants.PropertyName.MAILINGADDRESS_ADDRESS4))
            {
                this._address4 = r.ReadStringElement(name);
            }
            else if (name.RoughCompare(Constants.PropertyName.MAILINGADDRESS_ADDRESS5))
            {
                this._address5 = r.ReadStringElement(name);
            }
            else if (name.RoughCompare(Constants.PropertyName.MAILINGADDRESS_ADDRESS6))
            {
                this._address6 = r.ReadStringElement(name);
            }
            else
            {
                // For an unrecognised name nothing is read from r, and the false result leaves
                // that element for the caller to handle.
                return false;
            }

            return true;
        }

        public void WriteXml(System.Xml.XmlWriter xmlWriter)
        {
            // The eight child elements are written in a fixed order: name1, name2, then address1
            // through address6. They are wrapped in one MailingAddress element, so each call must
            // be paired with the WriteEndElement below.
            xmlWriter.WriteStartElement("MailingAddress");

            EVRALIX.Xml.XmlWriterHelper.WriteElementString(xmlWriter, Constants.PropertyName.MAILINGADDRESS_NAME1, _name1);
            EVRALIX.Xml.XmlWriterHelper.WriteElementString(xmlWriter, Constants.PropertyName.MAILINGADDRESS_NAME2, _name2);

            EVRALIX.Xml.XmlWriterHelper.WriteElementString(xmlWriter, Constants.PropertyName.MAILINGADDRESS_ADDRESS1, _address1);
            EVRALIX.Xml.XmlWriterHelper.WriteElementString(xmlWriter, Constants.PropertyName.MAILINGADDRESS_ADDRESS2, _address2);
            EVRALIX.Xml.XmlWriterHelper.WriteElementString(xmlWriter, Constants.PropertyName.MAILINGADDRESS_ADDRESS3, _address3);
            EVRALIX.Xml.XmlWriterHelper.WriteElementString(xmlWriter, Constants.PropertyName.MAILINGADDRESS_ADDRESS4, _address4);
            EVRALIX.Xml.XmlWriterHelper.WriteElementString(xmlWriter, Constants.PropertyName.MAILINGADDRESS_ADDRESS5, _address5);
            EVRALIX.Xml.XmlWriterHelper.WriteElementString(xmlWriter, Constants.PropertyName.MAILINGADDRESS_ADDRESS6, _address6);

            xmlWriter.WriteEndElement();
        }

        /// <summary>
        /// Only the two name lines become records. The six address lines are never reported.
        /// </summary>
        public ReportRecord[] ToReportRecords()
        {
            // The initial capacity of 2 matches the largest number of records this method can
            // produce.
            List<ReportRecord> reports = new List<ReportRecord>(2);

            bool hasName1 = !String.IsNullOrEmpty(_name1);
            bool hasName2 =! String.IsNullOrEmpty(_name2);

            // When both names are present, each gets its own key. For example, with _name1 "A" and
            // _name2 "B" the result is two records keyed Name1Key and Name2Key.
            if (hasName1 && hasName2)
            {
                reports.Add(new ReportRecord(Constants.ReportProperty.Charity.Name1Key, this._name1, true, null));
                reports.Add(new ReportRecord(Constants.ReportProperty.Charity.Name2Key, this._name2, true, null));
            }
            else
            {
                // When only one name is set, it is reported under the shared NameKey. With "A" and
                // an empty _name2 the result is one NameKey record holding "A".
                if (hasName1)
                {
                    reports.Add(new ReportRecord(Constants.ReportProperty.Charity.NameKey, this._name1, true, null));
                }

                if (hasName2)
                {
                    // When _name1 is null or empty, _name2 alone is reported under the same
                    // NameKey that _name1 would use. A consumer therefore cannot tell which line
                    // it came from.
                    reports.Add(new ReportRecord(Constants.ReportProperty.Charity.NameKey, this._name2, true, null));
                }
            }

            // The result is never null. It is an empty array when both names are null or empty.
            return reports.ToArray();
        }
        #endregion
    }

}
