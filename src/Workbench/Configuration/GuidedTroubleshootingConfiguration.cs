namespace EVRALIX.Workbench.Configuration
{
    using System;

    using EVRALIX.Serialization;

    /// <summary>
    /// Configuration settings for the guided troubleshooting display.
    /// </summary>
    public class GuidedTroubleshootingConfiguration  : IDSISerializer, EVRALIX.Xml.IXmlReader
    {
        /// <summary>
        /// Version stamped into the binary header by Write; Read does not check it, so changing the
        /// field layout needs a matching change on both sides.
        /// </summary>
        private const short FILEVER = 5;

        /// <summary>
        /// Backing delegate for StateChanged; the add and remove accessors swap it atomically so
        /// concurrent subscribers are not lost.
        /// </summary>
        private EventHandler UpdateStateChanged;

        #region Properties

        private bool _showUUT;

        private bool _showSerialNumber;

        private bool _showDetectedFailure;

        private string _uutLabel;

        private string _serialNumberLabel;

        private string _detectedFailureLabel;

        private string _currentTestLabel;

        private bool _updateRequired;

        public bool ShowUUT
        {
            get
            {
                return _showUUT;
            }

            set
            {
                // Setting a property to its current value returns early, so listeners hear only
                // about real changes.
                if (_showUUT == value)
                {
                    return;
                }
                _showUUT = value;
                UpdateRequired = true;
            }
        }

        public bool ShowSerialNumber 
        { 
            get
            {
                return _showSerialNumber;
            }
            
            set
            { 
                if (_showSerialNumber == value)
                {
                    return;
                }
                _showSerialNumber = value;
                UpdateRequired = true;
            }
        }

        public bool ShowDetectedFailure
        { 
            get
            {
                return _showDetectedFailure;
            }

            set
            { 
                if (_showDetectedFailure == value)
                {
                    return;
                }
                _showDetectedFailure = value;
                UpdateRequired = true;
            }
        }

        public string UutLabel
        {
            get
            {
                return _uutLabel;
            }

            set
            { 
                // String comparison is by value, so assigning an equal label raises no event; null
                // and a non-null label count as different.
                if (_uutLabel == value)
                {
                    return;
                }
                _uutLabel = value;
                UpdateRequired = true;
            }
        }

        public string SerialNumberLabel
        {
            get
            {
                return _serialNumberLabel;
            }

            set
            { 
                if (_serialNumberLabel == value)
                {
                    return;
                }
                _serialNumberLabel = value;
                UpdateRequired = true;
            }
        }

        public string DetectedFailureLabel
        {
            get
            {
                return _detectedFailureLabel;
            }

            set
            { 
                if (_detectedFailureLabel == value)
                {
                    return;
                }
                _detectedFailureLabel = value;
                UpdateRequired = true;
            }
        }

        public string CurrentTestLabel
        {
            get
            {
                return _currentTestLabel;
            }

            set
            { 
                if (_currentTestLabel == value)
                {
                    return;
                }
                _currentTestLabel = value;
                UpdateRequired = true;
            }
        }

        #endregion

        /// <summary>
        /// This can be used to tell the Render when it needs to update its state
        /// either because of a control configuration change or if the data model has
        /// been updated.
        /// </summary>
        public bool UpdateRequired
        {
            get
            {
                return _updateRequired;
            }

            // Every assignment raises StateChanged, even false or an unchanged value; use
            // ClearUpdateRequired to reset the flag quietly.
            set
            {
                _updateRequired = value;
                OnUpdateStateChanged(EventArgs.Empty);
            }
        }

        /// <summary>
        /// Raised whenever UpdateRequired is set.
        /// </summary>
        public event System.EventHandler StateChanged
        {
            add
            {
                EventHandler handler;
                // Compare-and-swap loop: if another thread changed the list between the read and
                // the swap, the swap fails and the combine is retried on the newer list.
                EventHandler oldHandler = UpdateStateChanged;
                do
                {
                    handler = oldHandler;
                    EventHandler newHandler = (EventHandler)System.Delegate.Combine(handler, value);
                    oldHandler = System.Threading.Interlocked.CompareExchange<System.EventHandler>(ref UpdateStateChanged, newHandler, handler);
                }
                while (oldHandler != handler);
            }
            remove
            {
                EventHandler handler;
                EventHandler oldHandler = UpdateStateChanged;
                do
                {
                    handler = oldHandler;
                    // Delegate.Remove returns null when the last handler goes, which leaves the
                    // event empty again.
                    EventHandler newHandler = (EventHandler)System.Delegate.Remove(handler, value);
                    oldHandler = System.Threading.Interlocked.CompareExchange<System.EventHandler>(ref UpdateStateChanged, newHandler, handler);
                }
                while (oldHandler != handler);
            }
        }
        private void OnUpdateStateChanged(EventArgs e)
        {
            // The field is read twice, so a handler removed on another thread in between could
            // leave it null at the call.
            if (UpdateStateChanged != null)
            {
                UpdateStateChanged(this, e);
            }
        }

        /// <summary>
        /// Clears the update flag without notifying listeners.
        /// </summary>
        public void ClearUpdateRequired()
        {
            // Writes the field rather than the property, so no event is raised while the flag is
            // cleared.
            _updateRequired = false;
        }

        #region Member events
        /// <summary>
        /// Flags that the style substitution needs to be updates.
        /// </summary>        
        private void Member_UpdateStateChanged(object sender, EventArgs e)
        {            
            // if a member of the this configuraiton has changed then add Flags that the style substitution needs to be updates.
            UpdateRequired = true;    
        }
        #endregion       

        public GuidedTroubleshootingConfiguration()
        {
            // Defaults: only the detected failure is shown, and each label has a fixed English
            // text until loaded data replaces it.
            _showUUT = false;
            _showSerialNumber = false;
            _showDetectedFailure = true;

            _uutLabel = @"UUT";
            _serialNumberLabel = @"S/N";
            _detectedFailureLabel = @"Detected Failure";
            _currentTestLabel = @"Current Test";
            _updateRequired = false;
        }

        #region public methods
        /// <summary>
        /// Removes all listeners and releases this configuration.
        /// </summary>
        public void Reset()
        {
            // Clearing is forced here; the flag passed on ClearStateChangedHandlers is what lets
            // callers skip it.
            ClearStateChangedHandlers(true);
            GC.SuppressFinalize(this);
        }
        /// <summary>
        /// Removes all listeners of the StateChanged event when requested.
        /// </summary>
        public void ClearStateChangedHandlers(bool noevents)
        {
            if (noevents)
            {
                if (UpdateStateChanged != null)
                {
                    // GetInvocationList returns a copy, so removing handlers inside the loop does
                    // not disturb the enumeration.
                    foreach (EventHandler handler in UpdateStateChanged.GetInvocationList())
                    {
                        StateChanged -= handler;
                    }
                }
            }
        }        
        #endregion       


        #region IDSISerializer members

        /// <summary>
        /// Reads this object from the stream.
        /// </summary>
        /// <param name="stream">The stream that has the state.</param>
        public void Read(EVRALIX.Serialization.ProjectReader stream)
        {
            // Read must take the values in exactly the order Write puts them: three flags, then
            // four labels.
            stream.StartFile();

            // Fields are set directly, so loading raises no StateChanged and leaves UpdateRequired
            // as it was.
            _showUUT = stream.GetBoolean();
            _showSerialNumber = stream.GetBoolean();
            _showDetectedFailure = stream.GetBoolean();
            _uutLabel = stream.GetString();
            _serialNumberLabel = stream.GetString();
            _detectedFailureLabel = stream.GetString();
            _currentTestLabel = stream.GetString();
           
        }

        /// <summary>
        /// Writes this object to the stream.
        /// </summary>
        /// <param name="stream"> The stream to save the state to.</param>
        public int Write(EVRALIX.Serialization.ProjectWriter stream)
        {
            int sizeOf = 0;
            stream.StartFile(FILEVER);

           // The three flags add nothing to sizeOf; only the string sizes are added to it.
           stream.Put(_showUUT);
           stream.Put(_showSerialNumber);
           stream.Put(_showDetectedFailure);
           sizeOf += stream.Put(_uutLabel);
           sizeOf += stream.Put(_serialNumberLabel);
           sizeOf += stream.Put(_detectedFailureLabel);
           sizeOf += stream.Put(_currentTestLabel);

            // The reported size is the string sizes returned by Put plus a fixed 8; with labels of
            // 10, 5, 20 and 15 this returns 58.
            return (8 + sizeOf);
        }

       /// <summary>
        /// This provides legacy import support which was .xml based,
        /// obsolete has been made legacy, Read() is new serialization. 
        /// </summary>
        /// <param name="mlReader">the xml parser to use for import. </param>
        /// <param name="currentNode">The current node selected for import. </param>
        /// <returns>true if the node was handled, false for an unknown node. </returns>
        public bool Import(EVRALIX.Xml.MlReader mlReader, string currentNode)
    {
            // Node names match the element names WriteXml uses, so an exported element can be
            // read back; matching is case-sensitive.
            if (currentNode == "ShowUUT")
            {
                _showUUT = mlReader.ImportBool(currentNode);
            }
            else if (currentNode == "ShowSerialNumber")
            {
                _showSerialNumber = mlReader.ImportBool(currentNode);
            }
            else if (currentNode == "ShowDetectedFailure")
            {
                _showDetectedFailure = mlReader.ImportBool(currentNode);
            }
            else if (currentNode == "UUTLabel")
            {
                _uutLabel = mlReader.ImportString(currentNode);
            }
            else if (currentNode == "SerialNumberLabel")
            {
                _serialNumberLabel = mlReader.ImportString(currentNode);
            }
            else if (currentNode == "DetectedFailureLabel")
            {
                _detectedFailureLabel = mlReader.ImportString(currentNode);
            }
            else if (currentNode == "CurrentTestLabel")
            {
                // Import sets fields directly, so importing does not raise StateChanged.
                _currentTestLabel = mlReader.ImportString(currentNode);
            }
            else
            {
                //unknown node
                return false;
            }

            //node handled
            return true;
        }
        
        #endregion

        #region IXmlWriter methods

            /// <summary>
            /// Writes this configuration to Xml.
            /// </summary>
            /// <param name="xmlTextWriter"></param>
            public void WriteXml(System.Xml.XmlWriter xmlTextWriter)
            {
                // Booleans are written with bool.ToString, giving "True" or "False".
                xmlTextWriter.WriteStartElement("GuidedTroubleshootingConfiguration");
                xmlTextWriter.WriteElementString("ShowUUT", ShowUUT.ToString());
                xmlTextWriter.WriteElementString("ShowSerialNumber", ShowSerialNumber.ToString());
                xmlTextWriter.WriteElementString("ShowDetectedFailure", ShowDetectedFailure.ToString());
                // Labels are written as they are; a null label goes to WriteElementString as
                // null and is written empty.
                xmlTextWriter.WriteElementString("UUTLabel", _uutLabel);
                xmlTextWriter.WriteElementString("SerialNumberLabel", _serialNumberLabel);
                xmlTextWriter.WriteElementString("DetectedFailureLabel", _detectedFailureLabel);
                xmlTextWriter.WriteElementString("CurrentTestLabel", _currentTestLabel);
                xmlTextWriter.WriteEndElement();
            }
        #endregion
    }
}
