/*
 * Holds the settings that tell the embedded diagnostics viewer which attribute names, key value
 * delimiter, date format and publish folder to use, along with a collection of versions and free
 * comments. Each string setter compares the new value with the current one and, only on a real
 * change, sets UpdateRequired, whose setter raises StateChanged. Import and Export move the
 * settings to and from XML using the same element names. WriteEmbeddedFormat writes them as a
 * binary record that starts with a version number and puts a flag byte before most names. The
 * publish location starts relative, is prefixed with a project folder by UpdateDirectory at most
 * once, and is treated as already prefixed when Import loads it.
 */
using System;
using System.IO;
using EVRALIX.Common;
using EVRALIX.Xml;
using EVRALIX.Serialization;
using EVRALIX.EmbeddedFormat;



namespace EVRALIX.EmbeddedFormat
{
    /// <summary>
    /// Class Defining the context of the Embedded Diagnostics Viewer.
    /// This class contains details regarding how all of the Viewer
    /// and associated components should behave.
    /// </summary>
    public class EmbeddedDiagnosticConfiguration : IXmlReader, IDisposable, IDSIEmbeddedSerializer
    {
        /// <summary>
        /// Written as the first value of every record produced by WriteEmbeddedFormat, before any
        /// flag byte or string, and not counted in the size that method adds up.
        /// </summary>
        private const short EmbeddedFILEVER = 9;

        /// <summary>
        /// Raised by the UpdateRequired setter on every assignment, whether the flag turns on or
        /// off; ClearUpdateRequired changes the flag without raising it.
        /// </summary>
        public event EventHandler StateChanged;
        /// <summary>
        /// Raises StateChanged with this object as sender and empty arguments, and does nothing
        /// when no handler is attached.
        /// </summary>
        private void OnUpdateStateChanged(EventArgs e)
        {
            if (StateChanged != null)
                StateChanged(this, e);
        }

        #region Member Variables
        //Embedded Related Attributes
        string _dateFormat;
        /// <summary>
        /// Both constructors start these name fields as empty strings, and WriteEmbeddedFormat
        /// treats an empty name as absent, writing flag 0 for it.
        /// </summary>
        string _contextAttribute;
        string _contextDelimiter;
        string _testContextAttribute;
        string _testCodeAttribute;
        string _faultCodeAttribute;
        string _testProcedureAttribute;
        string _repairInstructionsAttribute;
        /// <summary>
        /// Holds a relative folder by default; it becomes prefixed with a project folder through
        /// UpdateDirectory or the string constructor, or is replaced outright by Import.
        /// </summary>
        string _publishLocation;
        EmbeddedVersionCollection _versions;
        string _comments;
        /// <summary>
        /// Set by the property setters when a value really changes; it is not serialized and is
        /// left alone by Import, Export and WriteEmbeddedFormat.
        /// </summary>
        private bool _updateRequired = false;

        /// <summary>
        /// Guards UpdateDirectory so the publish location is prefixed at most once; Import sets it
        /// when it loads a location.
        /// </summary>
        private bool _subdirectorySet = false;

        #endregion Member Variables

        #region Properties

        /// <summary>
        /// Sets the Date Format
        /// </summary>
        public string DateFormat
        {
            get { return _dateFormat; }
            set
            {
                // string.Equals here is ordinal and case-sensitive, so changing "MM/dd/yyyy" to
                // "mm/dd/yyyy" counts as a change and sets UpdateRequired, while assigning the
                // same text leaves both the flag and the event untouched. Every other string
                // setter below follows the same rule.
                if (!_dateFormat.Equals(value))
                {
                    _dateFormat = value;
                    UpdateRequired = true;
                }
            }
        }

        /// <summary>
        /// Sets the Context Attribute Name
        /// </summary>
        public string ContextAttribute
        {
            get { return _contextAttribute; }
            set
            {
                if (!_contextAttribute.Equals(value))
                {
                    _contextAttribute = value;
                    UpdateRequired = true;
                }
            }
        }

        /// <summary>
        /// Sets the Context Key Value Pair Delimiter 
        /// character.
        /// </summary>
        public string ContextDelimiter
        {
            get { return _contextDelimiter; }
            set
            {
                if (!_contextDelimiter.Equals(value))
                {
                    _contextDelimiter = value;
                    UpdateRequired = true;
                }
            }
        }

        /// <summary>
        /// Sets the Test Context Attribute Name
        /// </summary>
        public string TestContextAttribute
        {
            get { return _testContextAttribute; }
            set
            {
                if (!_testContextAttribute.Equals(value))
                {
                    _testContextAttribute = value;
                    UpdateRequired = true;
                }
            }
        }

        /// <summary>
        /// Sets the Test Code Attribute Name
        /// </summary>
        public string TestCodeAttribute
        {
            get { return _testCodeAttribute; }
            set
            {
                if (!_testCodeAttribute.Equals(value))
                {
                    _testCodeAttribute = value;
                    UpdateRequired = true;
                }
            }
        }

        /// <summary>
        /// Sets the Fault Code Attribute Name
        /// </summary>
        public string FaultCodeAttribute
        {
            get { return _faultCodeAttribute; }
            set
            {
                if (!_faultCodeAttribute.Equals(value))
                {
                    _faultCodeAttribute = value;
                    UpdateRequired = true;
                }
            }
        }

        /// <summary>
        /// Sets the Test Procedure Attribute Name
        /// </summary>
        public string TestProcedureAttribute
        {
            get { return _testProcedureAttribute; }
            set
            {
                if (!_testProcedureAttribute.Equals(value))
                {
                    _testProcedureAttribute = value;
                    UpdateRequired = true;
                }
            }
        }

        /// <summary>
        /// Sets the Repair Instructions Attribute Name
        /// </summary>
        public string RepairInstructionsAttribute
        {
            get { return _repairInstructionsAttribute; }
            set
            {
                if (!_repairInstructionsAttribute.Equals(value))
                {
                    _repairInstructionsAttribute = value;
                    UpdateRequired = true;
                }
            }
        }

        /// <summary>
        /// Assigning here does not touch _subdirectorySet, so a later UpdateDirectory call still
        /// prefixes the assigned value if no prefix has been applied yet.
        /// </summary>
        public string PublishLocation
        {
            get { return _publishLocation; }
            set
            {
                if (!_publishLocation.Equals(value))
                {
                    _publishLocation = value;
                    UpdateRequired = true;
                }
            }
        }

        /// <summary>
        /// Read-only reference to the collection that Import fills in place; nothing in this class
        /// sets UpdateRequired when the collection's contents change.
        /// </summary>
        public EmbeddedVersionCollection Versions
        {
            get { return _versions; }
        }

        public string Comments
        {
            get { return _comments; }
            set
            {
                if (!_comments.Equals(value))
                {
                    _comments = value;
                    UpdateRequired = true;
                }
            }
        }

        /// <summary>
        /// Marked so the serializer skips it; the setter raises StateChanged even when the value
        /// assigned equals the current one.
        /// </summary>
        [NotSerialized]
        public bool UpdateRequired
        {
            get { return _updateRequired; }
            set
            {
                _updateRequired = value;
                OnUpdateStateChanged(EventArgs.Empty);
            }
        }
        #endregion Properties

        /// <summary>
        /// Clears the update flag without raising the state changed event.
        /// </summary>
        public void ClearUpdateRequired()
        {
            // Bypasses the property setter, so StateChanged handlers are not told that the pending
            // changes were cleared.
            _updateRequired = false;
        }

        /// <summary>
        /// Behaves exactly like ClearUpdateRequired, including not raising StateChanged.
        /// </summary>
        public void ResetUpdateRequired() => ClearUpdateRequired();

        /// <summary>
        /// Constructor for the Embedded Diagnostic Configuration
        /// class.  This significantly simplifies creation of  new
        /// Embedded Diagnostic Configurations by initializing all
        /// the data to a known and null state.
        /// </summary>
        public EmbeddedDiagnosticConfiguration()
        {
            // Defaults are a month-first date format, "-" as the key value delimiter, a relative
            // publish folder still waiting for a project prefix, and empty names and comments.
            _dateFormat = "MM/dd/yyyy";
            _contextAttribute = String.Empty;
            _contextDelimiter = "-";
            _testContextAttribute = String.Empty;
            _testCodeAttribute = String.Empty;
            _faultCodeAttribute = String.Empty;
            _testProcedureAttribute = String.Empty;
            _repairInstructionsAttribute = String.Empty;
            _subdirectorySet = false;
            _publishLocation = @"Published\";
            _versions = new EmbeddedVersionCollection();
            _comments = String.Empty;
        }

        /// <summary>
        /// Uses the same defaults as the parameterless constructor, except that the publish folder
        /// is joined to projFile at once; for projFile "Proj" the location becomes
        /// "Proj\Published\" on Windows.
        /// </summary>
        public EmbeddedDiagnosticConfiguration(string projFile)
        {
            _dateFormat = "MM/dd/yyyy";
            _contextAttribute = String.Empty;
            _contextDelimiter = "-";
            _testContextAttribute = String.Empty;
            _testCodeAttribute = String.Empty;
            _faultCodeAttribute = String.Empty;
            _testProcedureAttribute = String.Empty;
            _repairInstructionsAttribute = String.Empty;
            _subdirectorySet = false;
            // The combined path is stored here, but _subdirectorySet stays false, so a later
            // UpdateDirectory call still prefixes it once.
            _publishLocation = Path.Combine(projFile, @"Published\");
            _versions = new EmbeddedVersionCollection();
            _comments = String.Empty;
        }

        #region Public Methods
        
        /// <summary>
        /// Joins pFile in front of the current publish location the first time it runs, then sets
        /// the guard so later calls change nothing. With the default "Published\" and pFile "Proj",
        /// the location becomes "Proj\Published\", and a second call with "Other" leaves it as is.
        /// If the stored location is already rooted, Path.Combine returns it unchanged, though the
        /// guard is still set.
        /// </summary>
        public void UpdateDirectory(string pFile)
        {
            if (!_subdirectorySet)
            {
                // set subdirectory for publish location.
                _publishLocation = Path.Combine(pFile, _publishLocation);

            }
            _subdirectorySet = true;

        }    
        #endregion Public Methods

        #region IDisposable Members


        /// <summary>
        /// Detaches every StateChanged handler before handing the object to the shared dispose
        /// helper, so listeners get no further notifications from this configuration.
        /// </summary>
        public void Dispose()
        {
            ClearStateChangedHandlers(true);

            EVRALIXUtilities.ObjectDisposeHelper(this);
        }

        /// <summary>
        /// Detaches every handler of the state changed event.
        /// </summary>
        /// <param name="clear">Whether the handlers are to be detached.</param>
        public void ClearStateChangedHandlers(bool clear)
        {
            // Passing false leaves the handlers attached. The invocation list is copied into an
            // array first, so removing each handler inside the loop does not disturb the
            // iteration.
            if (clear && StateChanged != null)
            {
                Delegate[] handlers = StateChanged.GetInvocationList();
                for (int i = 0; i < handlers.Length; i++)
                {
                    StateChanged -= (EventHandler)handlers[i];
                }
            }
        }

        #endregion


        #region IXmlReader Members

        /// <summary>
        /// Called once per child element. Returns true when currentNode names a known setting and
        /// its value has been read, and false otherwise so the caller can handle or skip the
        /// element. The names match those written by Export and are compared case-sensitively, and
        /// loading never sets UpdateRequired or raises StateChanged.
        /// </summary>
        public bool Import(MlReader reader, string currentNode)
        {
            if (currentNode.Equals("DateFormat"))
                _dateFormat = reader.ReadString(currentNode);
            else if (currentNode.Equals("ContextName"))
                _contextAttribute = reader.ReadString(currentNode);
            else if (currentNode.Equals("KeyValueDelimiterCharacter"))
                _contextDelimiter = reader.ReadString(currentNode);
            else if (currentNode.Equals("TestContextName"))
                _testContextAttribute = reader.ReadString(currentNode);
            else if (currentNode.Equals("TestCodeName"))
                _testCodeAttribute = reader.ReadString(currentNode);
            else if (currentNode.Equals("FaultCodeName"))
                _faultCodeAttribute = reader.ReadString(currentNode);
            else if (currentNode.Equals("TestProcedureName"))
                _testProcedureAttribute = reader.ReadString(currentNode);
            else if (currentNode.Equals("RepairInstructionsName"))
                _repairInstructionsAttribute = reader.ReadString(currentNode);
            else if (currentNode.Equals("PublishLocation"))
            {
                _publishLocation = reader.ReadString(currentNode);
                // A location read from XML counts as final, so a later UpdateDirectory call
                // will not prefix it again.
                _subdirectorySet = true;
            }
            else if (currentNode.Equals("EmbeddedVersions"))
                reader.ReadObjectData(_versions, currentNode);
            else if (currentNode.Equals("Comments"))
                _comments = reader.ReadString(currentNode);
            else
                return false;

            return true;
        }

        #endregion

        #region IXmlWriter Members

        /// <summary>
        /// Produces the same output as Export, since both entry points share one implementation.
        /// </summary>
        public void WriteXml(System.Xml.XmlWriter writer) => Export(writer);

        /// <summary>
        /// Writes one EmbeddedDiagnosticConfiguration element whose children use the names Import
        /// expects, so a saved configuration loads back into the same fields. The publish location
        /// is written as currently stored, prefix included, and Versions writes itself between
        /// PublishLocation and Comments.
        /// </summary>
        public void Export(System.Xml.XmlWriter writer)
        {
            writer.WriteStartElement("EmbeddedDiagnosticConfiguration");
            {
                writer.WriteUserEncoded("DateFormat", _dateFormat);
                writer.WriteUserEncoded("ContextName", _contextAttribute);
                writer.WriteUserEncoded("KeyValueDelimiterCharacter", _contextDelimiter);
                writer.WriteUserEncoded("TestContextName", _testContextAttribute);
                writer.WriteUserEncoded("TestCodeName", _testCodeAttribute);
                writer.WriteUserEncoded("FaultCodeName", _faultCodeAttribute);
                writer.WriteUserEncoded("TestProcedureName", _testProcedureAttribute);
                writer.WriteUserEncoded("RepairInstructionsName", _repairInstructionsAttribute);
                writer.WriteUserEncoded("PublishLocation", _publishLocation);
                Versions.SaveXml(writer, "EmbeddedVersions");
                writer.WriteUserEncoded("Comments", _comments);
            }
            writer.WriteEndElement();
        }

        #endregion

        #region IDSIEmbeddedSerializer Members

        public void ReadEmbeddedFormat(ProjectReader reader)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        /// <summary>
        /// Writes the version number, then the names in a fixed order: context name, delimiter,
        /// test context name, test code, fault code, test procedure and repair instructions. Each
        /// name except the delimiter and the test context name is preceded by a flag byte. The
        /// result adds up what each string write returns and adds 7; the version number and flag
        /// bytes themselves are not counted in size.
        /// </summary>
        public int WriteEmbeddedFormat(ProjectWriter writer)
        {
            writer.Write(EmbeddedFILEVER);
            int size = 0;

            // An empty name is written as flag 0 followed by a string of two double quotes, not as
            // an empty string; the test code, fault code, test procedure and repair instructions
            // use the same form.
            if (_contextAttribute.Equals(""))
            {
                writer.Write((byte)0);
                size += writer.Write("\"\"");
            }
            else
            {
                writer.Write((byte)1);
                if (_contextAttribute.Contains(" "))
                {
                    // A name containing a space is written only from index 11 onward. A shorter
                    // value is written as an empty string.
                    string tempC = _contextAttribute.Substring(Math.Min(11, _contextAttribute.Length));
                    size += writer.Write(tempC);
                }
                else
                    size += writer.Write(_contextAttribute);

            }

            // The delimiter and the test context name are written with no flag byte and no empty
            // check, so an empty value goes out as an empty string.
            size += writer.Write(_contextDelimiter);
            size += writer.Write(_testContextAttribute);
            if (_testCodeAttribute.Equals(""))
            {
                writer.Write((byte)0);
                size += writer.Write("\"\"");
            }
            else
            {
                writer.Write((byte)1);
                // Uses the same space rule as the context name: "Main Test Code A" has 16
                // characters, so only "ode A", taken from index 11, is written after flag 1.
                if (_testCodeAttribute.Contains(" "))
                {
                    string tempC = _testCodeAttribute.Substring(Math.Min(11, _testCodeAttribute.Length));
                    size += writer.Write(tempC);
                }
                else
                    size += writer.Write(_testCodeAttribute);

            }


            if (_faultCodeAttribute.Equals(""))
            {
                writer.Write((byte)0);
                size += writer.Write("\"\"");
            }
            else
            {
                writer.Write((byte)1);
                // The fault code follows the same rule, so a name of 11 characters or fewer that
                // contains a space is written as an empty string after flag 1.
                if (_faultCodeAttribute.Contains(" "))
                {
                    string tempC = _faultCodeAttribute.Substring(Math.Min(11, _faultCodeAttribute.Length));
                    size += writer.Write(tempC);
                }
                else
                    size += writer.Write(_faultCodeAttribute);

            }


            // The test procedure name has no space rule, so any non-empty value is written in full
            // after flag 1.
            if (_testProcedureAttribute.Equals(""))
            {
                writer.Write((byte)0);
                size += writer.Write("\"\"");
            }
            else
            {
                writer.Write((byte)1);
                size += writer.Write(_testProcedureAttribute);
            }

            // The checks run in order, so text containing both a space and a line break takes the
            // space branch with flag 2.
            if (_repairInstructionsAttribute.Equals(""))
            {
                writer.Write((byte)0);
                size += writer.Write("\"\"");
            }
            else if (_repairInstructionsAttribute.Equals(""))
            {
                writer.Write((byte)1);
                size += writer.Write("\"\"");
            }
            else if (_repairInstructionsAttribute.Contains(" "))
            {
                // Flag 2 marks a value containing a space. Only the text from index 160 (32 * 5)
                // onward is written; a shorter value is written as an empty string.
                writer.Write((byte)2);
                String line;
                line = _repairInstructionsAttribute.Substring(Math.Min(32 * 5, _repairInstructionsAttribute.Length));
                size += writer.Write(line);
            }
            else if (_repairInstructionsAttribute.Contains("\n"))
            {
                // Reached only for text that has a line break and no space; it is flagged 0x12 and
                // cut at the same index 160 as the space branch.
                writer.Write((byte)0x12);
                String temp;
                temp = _repairInstructionsAttribute.Substring(Math.Min(32 * 5, _repairInstructionsAttribute.Length));
                size += writer.Write(temp);
            }
            else
            {
                // Any other non-empty repair text is written in full with flag 1, as the other
                // names are.
                writer.Write((byte)1);
                size += writer.Write(_repairInstructionsAttribute);
            }


            // The constant 7 is added to the summed string sizes whichever branches ran.
            return 7 + size;
        }

        #endregion
    }


}
