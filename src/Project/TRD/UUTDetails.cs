using System;
using System.Xml;

namespace EVRALIX.Project.TRD
{
    /// <summary>
    /// Details from a UUT (that it needs for processing)
    /// </summary>
    class UUTDetails : Xml.IXmlReader, Xml.IXmlWrite
    {
        /// <summary>
        /// Raised every time UpdateRequired is assigned, including an assignment of false. Neither
        /// ResetUpdateRequired nor Import raises it.
        /// </summary>
        public event EventHandler StateChanged;
        private void OnUpdateStateChanged(EventArgs e)
        {
            // Checking for null first avoids a NullReferenceException when nothing is subscribed.
            if (StateChanged != null)
                StateChanged(this, e);
        }
        /// <summary>
        /// Each setter below only marks UpdateRequired when the value actually differs, so
        /// assigning the same value again raises no StateChanged event. Every assignment that does
        /// change a value raises it once.
        /// </summary>
        private string _contractorUnitNumber;
        /// <summary>
        /// Gets or sets the contractor unit number for the UUT
        /// </summary>
        public string ContractorUnitNumber 
        {
            get { return _contractorUnitNumber; }
            set
            {
                // Uses string inequality. A change between null and an empty string still counts
                // as a change and sets the flag.
                if (_contractorUnitNumber != value)
                {
                    _contractorUnitNumber = value;
                    UpdateRequired = true;
                }
            }
        }
        private string _contractorUnitNumberLabel;
        /// <summary>
        /// Gets or sets the contractor unit number label for the UUT
        /// </summary>
        public string ContractorUnitNumberLabel 
        {
            get { return _contractorUnitNumberLabel; }
            set
            {
                if (_contractorUnitNumberLabel != value)
                {
                    _contractorUnitNumberLabel = value;
                    UpdateRequired = true;
                }
            }
        }
        private string _contractorPartNumber;
        /// <summary>
        /// Gets or sets the contractor part number for the UUT
        /// </summary>
        public string ContractorPartNumber 
        {
            get { return _contractorPartNumber; }
            set
            {
                if (_contractorPartNumber != value)
                {
                    _contractorPartNumber = value;
                    UpdateRequired = true;
                }
            }
        }
        private string _contractorPartNumberLabel;
        /// <summary>
        /// Gets or sets the contractor part number label for the UUT
        /// </summary>
        public string ContractorPartNumberLabel 
        {
            get { return _contractorPartNumberLabel; }
            set
            {
                if (_contractorPartNumberLabel != value)
                {
                    _contractorPartNumberLabel = value;
                    UpdateRequired = true;
                }
            }
        }
        private string _manufacturer;
        /// <summary>
        /// Gets or sets the manufacturer for the UUT
        /// </summary>
        public string Manufacturer 
        {
            get { return _manufacturer; }
            set 
            {
                if (_manufacturer != value)
                {
                    _manufacturer = value;
                    UpdateRequired = true;
                }
            }
        }
        private string _manufacturerLabel;
        /// <summary>
        /// Gets or sets the manufacturer label for the UUT
        /// </summary>
        public string ManufacturerLabel 
        {
            get { return _manufacturerLabel; }
            set
            {
                if (_manufacturerLabel != value)
                {
                    _manufacturerLabel = value;
                    UpdateRequired = true;
                }
            }
        }
        private string _manufacturerPartNumber;
        /// <summary>
        /// Gets or sets the manufacturer part number for the UUT
        /// </summary>
        public string ManufacturerPartNumber 
        {
            get { return _manufacturerPartNumber; }
            set
            {
                if (_manufacturerPartNumber != value)
                {
                    _manufacturerPartNumber = value;
                    UpdateRequired = true;
                }
            }
        }
        private string _manufacturerPartNumberLabel;
        /// <summary>
        /// Gets or sets the manufacturer part number label for the UUT
        /// </summary>
        public string ManufacturerPartNumberLabel 
        {
            get { return _manufacturerPartNumberLabel; }
            set
            {
                if (_manufacturerPartNumberLabel != value)
                {
                    _manufacturerPartNumberLabel = value;
                    UpdateRequired = true;
                }
            }
        }
        private string _contractNumber;
        /// <summary>
        /// Gets or sets the contract number for the UUT
        /// </summary>
        public string ContractNumber 
        {
            get { return _contractNumber; }
            set
            {
                if (_contractNumber != value)
                {
                    _contractNumber = value;
                    UpdateRequired = true;
                }
            }
        }
        private string _contractNumberLabel;
        /// <summary>
        /// Gets or sets the contract number label for the UUT
        /// </summary>
        public string ContractNumberLabel 
        {
            get { return _contractNumberLabel; }
            set
            {
                if (_contractNumberLabel != value)
                {
                    _contractNumberLabel = value;
                    UpdateRequired = true;
                }
            }
        }
        /// <summary>
        /// Starts false and becomes true after any property change. It is never cleared
        /// automatically, so the owner must reset it once the document has been refreshed.
        /// </summary>
        private bool _updateRequired;
        /// <summary>
        /// Gets or sets the value which determines if the document needs refreshing based
        /// on the values stored here
        /// </summary>
        public bool UpdateRequired 
        {
            get { return _updateRequired; }
            set
            {
                // The event fires even when the stored value is unchanged. Setting false while
                // already false still notifies handlers.
                _updateRequired = value;
                OnUpdateStateChanged(EventArgs.Empty);
            }
        }
        /// <summary>
        /// Clears the update required flag without raising the state changed event
        /// </summary>
        public void ResetUpdateRequired()
        {
            // Writes the field directly so handlers are not told the flag was cleared. Use the
            // property instead when listeners must see the change.
            _updateRequired = false;
        }
        /// <summary>
        /// Instantiates a new instance of the UUTDetails class
        /// </summary>
        public UUTDetails()
        {
            // All fields start as empty strings rather than null, so WriteXml and comparisons get
            // a string from a fresh instance.
            _contractorUnitNumber = string.Empty;
            _contractorUnitNumberLabel = string.Empty;
            _contractorPartNumber = string.Empty;
            _contractorPartNumberLabel = string.Empty;
            _manufacturer = string.Empty;
            _manufacturerLabel = string.Empty;
            _manufacturerPartNumber = string.Empty;
            _manufacturerPartNumberLabel = string.Empty;
            _contractNumber = string.Empty;
            _contractNumberLabel = string.Empty;
            _updateRequired = false;
        }
        /// <summary>
        /// Detaches all state changed handlers
        /// </summary>
        public void ResetState()
        {
            // Removes every subscriber so this object no longer calls back into them.
            DetachStateChangedHandlers(true);
            GC.SuppressFinalize(this);
        }
        /// <summary>
        /// Detaches all state changed handlers
        /// </summary>
        /// <param name="detach">Set to true to detach the handlers</param>
        public void DetachStateChangedHandlers(bool detach)
        {
            // When detach is false this does nothing. GetInvocationList returns a copy, so
            // removing handlers while looping over it is allowed.
            if (detach && StateChanged != null)
                foreach (EventHandler handler in StateChanged.GetInvocationList())
                    StateChanged -= handler;
        }

        #region Import / Export Sections

        /// <summary>
        /// Assigns to the fields, not the properties, so loading from XML neither sets
        /// UpdateRequired nor raises StateChanged. Returns false for an unrecognised node name so
        /// the caller can route that node elsewhere.
        /// </summary>
        public bool Import(Xml.MlReader reader, string nodename)
        {
            // Names here must match the element names written by WriteXml, or a saved value is
            // silently dropped on reload.
            if (nodename == "ContractorUnitNumber")
                _contractorUnitNumber = reader.ReadString(nodename);
            else if (nodename == "ContractorUnitNumberLabel")
                _contractorUnitNumberLabel = reader.ReadString(nodename);
            else if (nodename == "ContractorPartNumber")
                _contractorPartNumber = reader.ReadString(nodename);
            else if (nodename == "ContractorPartNumberLabel")
                _contractorPartNumberLabel = reader.ReadString(nodename);
            else if (nodename == "Manufacturer")
                _manufacturer = reader.ReadString(nodename);
            else if (nodename == "ManufacturerLabel")
                _manufacturerLabel = reader.ReadString(nodename);
            else if (nodename == "ManufacturerPartNumber")
                _manufacturerPartNumber = reader.ReadString(nodename);
            else if (nodename == "ManufacturerPartNumberLabel")
                _manufacturerPartNumberLabel = reader.ReadString(nodename);
            else if (nodename == "ContractNumber")
                _contractNumber = reader.ReadString(nodename);
            else if (nodename == "ContractNumberLabel")
                _contractNumberLabel = reader.ReadString(nodename);
            else
                return false;
            // A recognised node is reported as handled even if the read string is empty.
            return true;
        }


        /// <summary>
        /// Writes one UUTDetails element holding ten child elements, with every field in the same
        /// order as the properties. This does not clear UpdateRequired.
        /// </summary>
        public void WriteXml(System.Xml.XmlWriter xml)
        {
            xml.WriteStartElement("UUTDetails");

            // Writes the fields directly, so whatever Import read is written back out unchanged.
            Xml.MlsXmlSerialiser.WriteSubNode(xml, "ContractorUnitNumber", _contractorUnitNumber);
            Xml.MlsXmlSerialiser.WriteSubNode(xml, "ContractorUnitNumberLabel", _contractorUnitNumberLabel);
            Xml.MlsXmlSerialiser.WriteSubNode(xml, "ContractorPartNumber", _contractorPartNumber);
            Xml.MlsXmlSerialiser.WriteSubNode(xml, "ContractorPartNumberLabel", _contractorPartNumberLabel);
            Xml.MlsXmlSerialiser.WriteSubNode(xml, "Manufacturer", _manufacturer);
            Xml.MlsXmlSerialiser.WriteSubNode(xml, "ManufacturerLabel", _manufacturerLabel);
            Xml.MlsXmlSerialiser.WriteSubNode(xml, "ManufacturerPartNumber", _manufacturerPartNumber);
            Xml.MlsXmlSerialiser.WriteSubNode(xml, "ManufacturerPartNumberLabel", _manufacturerPartNumberLabel);
            Xml.MlsXmlSerialiser.WriteSubNode(xml, "ContractNumber", _contractNumber);
            Xml.MlsXmlSerialiser.WriteSubNode(xml, "ContractNumberLabel", _contractNumberLabel);

            xml.WriteEndElement();
        }

        #endregion
    }
}
