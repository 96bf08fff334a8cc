using System;
using System.Xml;
using EVRALIX.Xml;
using EVRALIX.Serialization;


namespace EVRALIX.Project.Requirements
{
    /// <summary>
    /// Holds one project requirement and tracks whether it has unsaved changes; the class must be
    /// disposed to detach StateChanged listeners.
    /// </summary>
    public sealed class Requirement : IDSISerializer, IXmlReader, IDisposable
    {
        #region event to use for firing when availability is changed
        /// <summary>
        /// Fires when value in updateRequired is changed
        /// request for update may come from check box or from other Ctrl Gui when you want close file or close application
        /// </summary>
        public event EventHandler StateChanged;

        /// <summary>
        /// Fires message when update is required
        /// </summary>
        /// <param name="e"></param>
        private void OnUpdateStateChanged(EventArgs e) {
            if (StateChanged != null) {
                StateChanged(this, e);
            }
        }
        #endregion

        private int id;

        /// <summary>
        /// unique identification number for requirement
        /// </summary>
        public int ID {
            get { return id; }
            // Assigning an unchanged value leaves UpdateRequired alone, so rebinding the same data
            // does not mark the requirement as dirty.
            set {  if (id != value) {
                    id = value;
                    UpdateRequired = true;
                } }
        }

        private RequirementType requirementType;

        /// <summary>
        /// Type requirement, as assurance goal, reliability requirement or something else.
        /// </summary>
        public RequirementType RequirementType {
            get { return requirementType; }
            set {  if (requirementType != value) {
                    requirementType = value;
                    UpdateRequired = true;
                } }
        }

        private string name;

        /// <summary>
        /// Name of requirement
        /// </summary>
        public string Name {
            get { return name; }
            set { if (name != value) {
                    name = value;
                    UpdateRequired = true;
                } }
        }

        private string description;

        /// <summary>
        /// short description of requrement
        /// </summary>
        public string Description {
            get { return description; }
            set { if (description != value) {
                    description = value;
                    UpdateRequired = true;
                } }
        }

        private string location;

        /// <summary>
        /// Location, i.e. nuclear reactor facility in Swizerland, block 1
        /// </summary>
        public string Location {
            get { return location; }
            set { if (location != value) {
                    location = value;
                    UpdateRequired = true;
                } }
        }


        private string availability;

        /// <summary>
        /// Availability for requirement, i.e. core damage frequency goal
        /// </summary>
        public string Availability {
            get { return availability; }
            set { if (availability != value) {
                    availability = value;
                    UpdateRequired = true;
                } }
        }

        /// <summary>
        /// Every public setter sets this flag. Import and Read write the fields directly, so
        /// loading data never marks the requirement as changed.
        /// </summary>
        private bool updateRequired;

        /// <summary>
        /// set true when write data in model is required
        /// </summary>
        public bool UpdateRequired {
            get { return updateRequired; }
            // StateChanged fires only on a real transition, so setting true twice raises a single
            // notification.
            set {  if (updateRequired != value) {
                    updateRequired = value;
                    OnUpdateStateChanged(EventArgs.Empty);
                } }
        }

        ///<summary>
        /// clears the update flag without firing StateChanged
        /// </summary>
        public void ResetUpdateRequired() {
            // Writes the field directly so that listeners are not told after a save. Use the
            // UpdateRequired setter when listeners must react.
            updateRequired = false;            
        }

        /// <summary>
        /// The version stamp written ahead of every binary record. Read skips it without checking
        /// it.
        /// </summary>
        private readonly static short FILEVER = (short)ResourceArrays.GetInt32Element(5);

        public Requirement() {
            InitializeDefaults();
        }

        public void InitializeDefaults() {
            // The property setters run here, but any change they mark is cleared at the end of
            // this method, so a fresh or reset instance always starts out clean.
            ID = 0;
            RequirementType = RequirementType.EngineeringRequirement;
            Name = String.Empty;
            Description = String.Empty;
            Location = String.Empty;
            Availability = String.Empty;
            // Clears the field directly, so no StateChanged event reports the reset as a change.
            updateRequired = false;
        }

        public void Dispose() {
            ReleaseHandlers(true);
            GC.SuppressFinalize(this);
        }

        // implementierung der Dispose Methode um die Ereignisroutinen zu eliminieren
        public void ReleaseHandlers(bool disposing) {
            if (disposing) {
                // managed resources freigeben

                // StateChanged Routinen lösen
                if (StateChanged != null) {
                    // Takes a snapshot of the invocation list first, because removing handlers
                    // while walking the live event is not possible.
                    Delegate[] delgs = StateChanged.GetInvocationList();
                    for (int i = 0; i < delgs.Length; i++) {
                        StateChanged -= (EventHandler) delgs[i];
                    }
                }

            }
        }


        /// <summary>
        /// convert model to a string that describes the instance
        /// </summary>
        /// <returns>string that represents the model</returns>
        public override string ToString()
        {
            // Display lists show the name. An empty name gives an empty entry.
            return Name;
        }



        #region import
        /// <summary>
        /// instance is set up by Xml-interface, only .NET 3.5 or higher
        /// </summary>
        /// <param name="reader">Xml reader</param>
        /// <param name="NodeName">startnode of reader to read from</param>
        /// <returns>true, when read is successful, otherwise false</returns>
        bool IXmlReader.Import(MlReader reader, string NodeName)
        {
            #region Fields
            // Called once for each XML node. An unknown node name returns false so the caller can
            // handle it elsewhere.
            if (NodeName == Strings.feldverzeichnis.RequirementID)
            {
                // The fields are assigned directly so that loading does not raise UpdateRequired.
                id = reader.ReadInt32(NodeName);
            }
            else if (NodeName == Strings.feldverzeichnis.RequirementType)
            {
                // An unknown type text falls back to EngineeringRequirement instead of failing.
                requirementType = RequirementTypeClass.ParseRequirementType(reader.GetItem(NodeName));
            }
            else if (NodeName == Strings.feldverzeichnis.RequirementName)
            {
                name = reader.GetItem(NodeName);
            }
            else if (NodeName == Strings.feldverzeichnis.RequirementDescription)
            {
                description = reader.GetItem(NodeName);
            }
            else if (NodeName == Strings.feldverzeichnis.RequirementLocation)
            {
                location = reader.GetItem(NodeName);
            }
            else if (NodeName == Strings.feldverzeichnis.RequirementAvailability)
            {
                availability = reader.GetItem(NodeName);
            }
            else
            {
                return false;
            }
            #endregion
            return true;
        }
        #endregion

        #region export
        public void WriteXml(System.Xml.XmlWriter w)
        {
            w.WriteStartElement(Strings.Requirement);
            #region Fields
            // The element names must match the ones Import compares against, or data written here
            // will not read back.
            w.WriteElementString(Strings.feldverzeichnis.RequirementID, id.ToString());
            // Writes the StringValue attribute text, which ParseRequirementType maps back to the
            // enum on import.
            w.WriteElementString(Strings.feldverzeichnis.RequirementType, RequirementType.GetStringValue());
            w.WriteElementString(Strings.feldverzeichnis.RequirementName, name);
            w.WriteElementString(Strings.feldverzeichnis.RequirementDescription, description);
            w.WriteElementString(Strings.feldverzeichnis.RequirementLocation, location);
            w.WriteElementString(Strings.feldverzeichnis.RequirementAvailability, availability);
            #endregion
            w.WriteEndElement(); // Requirement
        }
        #endregion

        #region BinaryPersistance
        public void Read(EVRALIX.Serialization.ProjectReader a)
        {
            // Skips the version written by Write. The field order below must match Write exactly.
            a.ReadInt16();
            #region read field of class
            id = a.ReadInt32();
            // Stored as one byte, so the enum must stay below 256. A byte with no defined member
            // is cast through unchanged.
            requirementType = (RequirementType)a.ReadByte();
            name = a.ReadString();
            description = a.ReadString();
            location = a.ReadString();
            availability = a.ReadString();
            #endregion

        }

        public int Write(EVRALIX.Serialization.ProjectWriter a)
        {
            int byteCount = 0;
            #region write field of  class
            // The order here is version, id, type, then the four strings, and it must match Read.
            a.Write(FILEVER);
            a.Write(id);
            a.Write((byte)requirementType);
            // Only the string writes report their lengths, and these are summed as the variable
            // part of the record size.
            byteCount += a.Write(name);
            byteCount += a.Write(description);
            byteCount += a.Write(location);
            byteCount += a.Write(availability);
            #endregion

            // Adds a fixed table value to the string lengths, which covers the version, id and
            // type that are not counted above.
            return byteCount + ResourceArrays.GetInt32Element(48);
        }
        #endregion


    } // of class
} // of namespace 
