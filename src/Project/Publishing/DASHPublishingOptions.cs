/*
 * Holds a project's publishing settings: name, publish location, a create-directory flag, revision
 * and revision history, plus a global statement collection and a global subfunction collection.
 * These settings move between a binary project stream, XML and another instance. Property setters
 * mark the object dirty through UpdateRequired, which raises StateChanged only when the flag
 * actually flips. The binary load, binary save, XML save and XML post-processing paths clear the
 * flag without raising the event. The binary format carries only the five scalar settings, while
 * XML also carries both collections, and Dispose detaches all StateChanged subscribers.
 */
using System;
using System.Collections.Generic;

using EVRALIX.DataConverters.DASH;
using EVRALIX.Serialization;
using EVRALIX.Xml;

namespace EVRALIX.Project.Publishing
{
    internal class DASHPublishingOptions : IDSISerializer, IXmlReader, IXmlReaderPostProcessing, IDisposable
    {
        /// <summary>
        /// Version value passed to WriteFileHeader at the start of each binary save.
        /// </summary>
        static readonly Int16 FILEVER = 0x05;

        string _projectName;
        string _projectRevision;
        string _projectRevisionHistory;
        string _publishLocation;
        bool _createDirectory;

        StatementCollection _globalStatements;
        DASHGlobalSubfunctionCollection _globalSubfunctions;


        public event EventHandler StateChanged;
        private void OnUpdateStateChanged(EventArgs e)
        {
            StateChanged?.Invoke(this, e);
        }

        /// <summary>
        /// Field order must stay identical to Write: name, location, flag, revision, history. The
        /// collections are not read here, and the closing ResetUpdateRequired clears the dirty flag
        /// without raising StateChanged.
        /// </summary>
        public void Read(ProjectReader Reader)
        {
            Reader.ReadFileHeader();

            _projectName = Reader.ReadString();
            _publishLocation = Reader.ReadString();
            _createDirectory = Reader.ReadBoolean();
            _projectRevision = Reader.ReadString();
            _projectRevisionHistory = Reader.ReadString();

            ResetUpdateRequired();
        }

        /// <summary>
        /// The result sums the string write counts and adds a fixed 2. The boolean write's result
        /// is not added to sz.
        /// </summary>
        public int Write(ProjectWriter Writer)
        {
            int sz = 0;

            Writer.WriteFileHeader(FILEVER);

            sz += Writer.Write(_projectName);

            sz += Writer.Write(_publishLocation);

            Writer.Write(_createDirectory);

            sz += Writer.Write(_projectRevision);

            sz += Writer.Write(_projectRevisionHistory);

            ResetUpdateRequired();

            return sz + 2;
        }

        /// <summary>
        /// The two collections are created once here and are never replaced. GlobalStatements,
        /// GlobalSubfunctions, Import and CopyFrom all work on these same instances.
        /// </summary>
        public DASHPublishingOptions()
        {
            _projectName = string.Empty;
            _projectRevision = string.Empty;
            _publishLocation = string.Empty;
            _projectRevisionHistory = string.Empty;
            _createDirectory = true;
            _globalSubfunctions = new DASHGlobalSubfunctionCollection();
            _updateRequired = false;
            _globalStatements = new StatementCollection();
        }

        public string ProjectName
        {
            get
            {
                return _projectName;
            }
            set
            {
                // A repeated equal value leaves the flag untouched, and string != compares
                // contents, not references. Through UpdateRequired, a run of edits raises
                // StateChanged once, on the first edit, until the flag is cleared again.
                if (_projectName != value)
                {
                    _projectName = value;
                    UpdateRequired = true;
                    return;
                }
            }
        }

        public string ProjectRevision
        {
            get
            {
                return _projectRevision;
            }
            set
            {
                if (_projectRevision != value)
                {
                    _projectRevision = value;
                    UpdateRequired = true;
                    return;
                }
            }
        }

        public string ProjectRevisionHistory
        {
            get
            {
                return _projectRevisionHistory;
            }
            set
            {
                if(_projectRevisionHistory != value)
                {
                    _projectRevisionHistory = value;
                    UpdateRequired = true;
                    return;
                }
            }
        }

        public string PublishLocation
        {
            get
            {
                return _publishLocation;
            }
            set
            {
                if (_publishLocation != value)
                {
                    _publishLocation = value;
                    UpdateRequired = true;
                    return;
                }
            }
        }

        public bool CreateDirectory
        {
            get
            {
                return _createDirectory;
            }
            set
            {
                if (_createDirectory != value)
                {
                    _createDirectory = value;
                    UpdateRequired = true;
                    return;
                }
            }
        }

        public StatementCollection GlobalStatements { get { return _globalStatements; } }

        public DASHGlobalSubfunctionCollection GlobalSubfunctions { get { return _globalSubfunctions; } }

        /// <summary>
        /// Raises StateChanged on a change in either direction, so setting false through this
        /// property notifies subscribers, unlike ResetUpdateRequired.
        /// </summary>
        public bool UpdateRequired
        {
            get
            {
                return _updateRequired;
            }
            set
            {
                if (_updateRequired != value)
                {
                    _updateRequired = value;
                    OnUpdateStateChanged(EventArgs.Empty);
                    return;
                }
            }
        }
        bool _updateRequired;

        /// <summary>
        /// Writes the field directly, so clearing the flag after a load or save never notifies
        /// subscribers.
        /// </summary>
        public void ResetUpdateRequired()
        {
            _updateRequired = false;
        }

        /// <summary>
        /// Assigns fields directly, so neither UpdateRequired nor StateChanged is touched, and the
        /// revision keeps its current value.
        /// </summary>
        public void Initialize(string projectName, string publishLocation, string projectRevisionHistory, bool createDirectory)
        {
            _projectName = projectName;
            _publishLocation = publishLocation;
            _projectRevisionHistory = projectRevisionHistory;
            _createDirectory = createDirectory;
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Each subscriber is removed one by one from a snapshot of the invocation list, leaving
        /// the event empty. With disposing false nothing happens.
        /// </summary>
        protected void Dispose(bool disposing)
        {
            if (disposing && StateChanged != null)
            {
                Delegate[] invokeList = StateChanged.GetInvocationList();
                foreach (var item in invokeList)
                    StateChanged -= (EventHandler)item;
            }
        }

        /// <summary>
        /// Returns true when the node name matches one of these exact, case-sensitive names and its
        /// data was consumed, and false otherwise so the caller can handle the node. Collection
        /// nodes are read into the existing instances.
        /// </summary>
        bool EVRALIX.Xml.IXmlReader.Import(MlReader reader, string NodeName)
        {
            if (NodeName == "Name")
                _projectName = reader.ReadString(NodeName);
            else if (NodeName == "Publish_Location")
                _publishLocation = reader.ReadString(NodeName);
            else if (NodeName == "Create_Directory")
                _createDirectory = reader.ReadBoolean(NodeName);
            else if (NodeName == "Revision")
                _projectRevision = reader.ReadString(NodeName);
            else if (NodeName == "Revision_History")
                _projectRevisionHistory = reader.ReadString(NodeName);
            else if (NodeName == "Global_Statements")
                reader.ReadObjectData(_globalStatements, NodeName);
            else if (NodeName == "Global_Subfunctions")
                reader.ReadObjectData(_globalSubfunctions, NodeName);
            else
                return false;
            return true;
        }

        /// <summary>
        /// Runs after the XML import finishes, so values loaded through Import do not count as
        /// pending changes.
        /// </summary>
        void IXmlReaderPostProcessing.ReaderPostProcessing(MlReader reader)
        {
            ResetUpdateRequired();
        }

        /// <summary>
        /// Element names match those Import recognises. bool.ToString writes Create_Directory as
        /// "True" or "False", and the flag is cleared silently before Revision and the collections
        /// are written.
        /// </summary>
        public void WriteXml(System.Xml.XmlWriter Writer)
        {
            Writer.WriteStartElement("DASH_Publish_Options");

            Writer.WriteElementString("Name", _projectName);

            Writer.WriteElementString("Publish_Location", _publishLocation);

            Writer.WriteElementString("Create_Directory", _createDirectory.ToString());

            Writer.WriteElementString("Revision_History", _projectRevisionHistory);

            ResetUpdateRequired();

            Writer.WriteElementString("Revision", _projectRevision);

            _globalStatements.WriteXml(Writer, "Global_Statements");

            _globalSubfunctions.WriteXml(Writer, "Global_Subfunctions");

            Writer.WriteEndElement();
        }

        /// <summary>
        /// Scalars and the dirty flag are copied into fields directly, so no StateChanged is
        /// raised. Statements go through CopyFrom, while subfunctions are appended with AddRange to
        /// whatever this instance already holds.
        /// </summary>
        public void CopyFrom(DASHPublishingOptions options)
        {
            _projectName = options.ProjectName;
            _publishLocation = options.PublishLocation;
            _projectRevisionHistory = options._projectRevisionHistory;
            _createDirectory = options.CreateDirectory;
            _updateRequired = options.UpdateRequired;
            _projectRevision = options._projectRevision;
            _globalStatements.CopyFrom(options._globalStatements);
            _globalSubfunctions.AddRange(options._globalSubfunctions);
        }
    }
}
