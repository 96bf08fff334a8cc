using System;
using EVRALIX.Serialization;
using EVRALIX.Xml;
using System.Xml;

namespace EVRALIX.Project
{
    /// <summary>
    /// Container for the publisher metadata for a project, including the publisher's name, logo, 
    /// address, and support contact information.
    /// </summary>
    public sealed class Publisher : IDSISerializer, IXmlReader, IDisposable
    {
        #region Private Members

        //File version for serialization
        private static readonly short FILEVER = 0;

        #endregion
        #region Events

        #region StateChanged
        /// <summary>
        /// Event raised when the anything is changed in this publisher that should cause it 
        /// to write itself to its source file.
        /// </summary>
        public event EventHandler StateChanged;

        /// <summary>
        /// Raises the <see cref="StateChanged"/> event.
        /// </summary>
        /// <param name="e">Event data.</param>
        private void OnUpdateStateChanged(EventArgs e)
        {
            if (StateChanged != null)
            {
                StateChanged(this, e);
            }
        }

        #endregion //StateChanged

        #endregion //Events
        #region Properties

        private string name;
        /// <summary>
        /// Gets or sets the display name.
        /// </summary>
        public string Name
        {
            set
            {
                // Strings are compared by value, so setting the same text again neither marks the
                // publisher nor raises an event.
                if (name != value)
                {
                    name = value;
                    UpdateRequired = true;
                }
            }
            get { return name; }
        }

        private Logo logo;
        /// <summary>
        /// Gets or sets the logo associated with this publisher.
        /// </summary>
        public Logo Logo
        {
            set
            {
                // The handler moves with the logo: the outgoing logo is unhooked and the incoming
                // one is hooked, so only the current logo can mark this publisher. Assigning the
                // same instance again does nothing.
                if (logo != value)
                {
                    if (logo != null)
                    {
                        logo.StateChanged -= logo_UpdateStateChanged;
                    }

                    logo = value;
                    UpdateRequired = true;

                    if (logo != null)
                    {
                        logo.StateChanged += logo_UpdateStateChanged;
                    }
                }
            }
            get { return logo; }
        }

        private string address;
        /// <summary>
        /// Gets or sets the address.
        /// </summary>
        public string Address
        {
            set
            {
                if (address != value)
                {
                    address = value;
                    UpdateRequired = true;
                }
            }
            get { return address; }
        }

        private string supportContact;
        /// <summary>
        /// Gets or sets the support contact information.
        /// </summary>
        public string SupportContact
        {
            set
            {
                if (supportContact != value)
                {
                    supportContact = value;
                    UpdateRequired = true;
                }
            }
            get { return supportContact; }
        }

        private bool updateRequired;
        /// <summary>
        /// Gets or sets whether this publisher needs to be written to its source file.
        /// </summary>
        public bool UpdateRequired
        {
            set
            {
                if (updateRequired != value)
                {
                    // StateChanged is raised for both transitions, from false to true and from
                    // true to false.
                    updateRequired = value;
                    OnUpdateStateChanged(EventArgs.Empty);
                }
            }
            get { return updateRequired; }
        }

        #endregion //Properties
        #region Methods

        #region RequestUpdate

        /// <summary>
        /// Sets the update state flags for this publisher to false.
        /// </summary>
        public void RequestUpdate()
        {
            // The field is cleared directly, so clearing it raises no StateChanged. The logo's
            // flag is cleared as well, which keeps the two flags in step.
            updateRequired = false;

            if (logo != null)
            {
                logo.ClearUpdateRequired();
            }
        }
        #endregion //RequestUpdate

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="Publisher"/> class.
        /// </summary>
        public Publisher()
        {
            Initialize();
        }

        #endregion //Constructors
        #region Cleanup and Reset

        #region Initialize
        /// <summary>
        /// Resets everything in the publisher.
        /// </summary>
        public void Initialize()
        {
            // The fields are reset directly, without going through the setters, so Initialize does
            // not touch UpdateRequired or raise StateChanged.
            name = string.Empty;
            logo = new Logo();
            address = string.Empty;
            supportContact = string.Empty;

            //Listen to events
            logo.StateChanged += new EventHandler(logo_UpdateStateChanged);
        }
        #endregion //Initialize

        #region Dispose

        /// <summary>
        /// Disposes this instance.
        /// </summary>
        public void Dispose()
        {
            //Cleanup
            ReleaseResources(true);

            //Suppress finalizer
            GC.SuppressFinalize(this);
        }
        #endregion //Dispose

        #region EmptyEvents
        /// <summary>
        /// Empties the event delegates.
        /// </summary>
        private void EmptyEvents()
        {
            if (StateChanged != null)
            {
                // The invocation list is copied first, so removing handlers during the loop does
                // not change the array being walked.
                Delegate[] eventDelegates = StateChanged.GetInvocationList();
                for (int counter = 0; counter < eventDelegates.Length; counter++)
                {
                    EventHandler theDelegate = (EventHandler)eventDelegates[counter];
                    StateChanged -= theDelegate;
                }
            }
        }

        #endregion //EmptyEvents

        #region ReleaseResources
        /// <summary>
        /// Cleans up resources.
        /// </summary>
        /// <param name="removeLogoHandler">if set to <c>true</c> [remove logo handler].</param>
        public void ReleaseResources(bool removeLogoHandler)
        {
            // When this is false, nothing is released: the handlers stay attached and the logo is
            // not refreshed.
            if (removeLogoHandler)
            {
                //Remove event handlers
                EmptyEvents();

                //Free up contained resources
                if (logo != null)
                {
                    logo.Refresh();
                }
            }
        }
        #endregion //ReleaseResources

        #endregion //Cleanup and Reset
        #region Read

        /// <summary>
        /// Reads this object from the specified <see cref="EVRALIX.Serialization.ProjectReader"/>.
        /// </summary>
        /// <param name="reader">Reader to use.</param>
        public void Read(ProjectReader reader)
        {
            //Read the version
            reader.ReadFileVersion(FILEVER);

            //Read all we wrote
            name = reader.ReadString();
            // Fields are read back in exactly the order Write emits them: version, name, logo,
            // address, support contact. Changing the order on one side without the other misaligns
            // every field that follows.
            if (logo != null)
            {
                logo.StateChanged -= logo_UpdateStateChanged;
            }
            logo = reader.ReadObject<Logo>();
            if (logo != null)
            {
                logo.StateChanged += logo_UpdateStateChanged;
            }
            address = reader.ReadString();
            supportContact = reader.ReadString();
        }
        #endregion //Read

        #region Write
        /// <summary>
        /// Writes this object to the specified <see cref="EVRALIX.Serialization.ProjectWriter"/>.
        /// </summary>
        /// <param name="writer">Writer to use.</param>
        public int Write(ProjectWriter writer)
        {
            // The returned size is the sum of the byte counts reported by each individual write.
            int TotalSize = 0;

            //Write the version
            writer.Write(FILEVER);
            // The version is counted as two bytes, the size of a short, because the value returned
            // by this Write call is not used.
            TotalSize += sizeof(short);

            //Write the fields
            TotalSize += writer.Write(name);

            //Write the logo
            TotalSize += writer.Write(logo);

            TotalSize += writer.Write(address);
            TotalSize += writer.Write(supportContact);

            //Size of the file
            return TotalSize;
        }
        #endregion //Write

        #region ToString
        /// <summary>
        /// Returns the name.
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            return "Publisher:  " + name;
        }
        #endregion //ToString

        #region WriteXml

        /// <summary>
        /// Exports the publisher metadata to XML
        /// </summary>
        /// <param name="XmlOut">The output stream</param>
        public void WriteXml(XmlWriter XmlOut)
        {
            XmlOut.WriteStartElement("Publisher");

            //Export the Publisher name
            XMLUtility.WriteSafeElement(XmlOut, "name", name);

            //Export the logo
            if (logo != null)
            {
                logo.WriteXml(XmlOut, "logo");
            }

            //Export the Publisher address
            if (address.Trim().Length > 0)
            {
                // The address is exported only when it holds something other than whitespace. If
                // it is empty or blank, the element is left out entirely.
                XMLUtility.WriteSafeElement(XmlOut, "address", address);
            }

            //Export the supportContact
            if (supportContact.Trim().Length > 0)
            {
                // As with the address, a support contact that is blank is omitted from the export.
                XMLUtility.WriteSafeElement(XmlOut, "supportContact", supportContact);
            }

            XmlOut.WriteEndElement();
        }

        #endregion

        #region IXmlReader Members

        #region Import

        /// <summary>
        /// Imports the XML node
        /// </summary>
        /// <param name="reader">Reader object</param>
        /// <param name="NodeName">Name of the node</param>
        /// <returns>
        /// If it reads and imports the node, return true; otherwise, return false.
        /// </returns>
        bool IXmlReader.Import(MlReader reader, string NodeName)
        {
            switch (NodeName)
            {
                case "name":
                case "Name":
                    // Import assigns the backing fields directly rather than going through the
                    // setters, so importing a value never sets UpdateRequired and never raises
                    // StateChanged.
                    name = reader.ReadXMLElement(NodeName);
                    break;

                case "logo":
                case "Logo":
                    if (logo != null)
                    {
                        logo.StateChanged -= logo_UpdateStateChanged;
                    }
                    // The old logo is unhooked before it is replaced so that it can no longer mark
                    // this publisher as needing an update; the imported logo is then hooked to
                    // take its place.
                    logo = reader.ReadClassData<Logo>(NodeName);
                    logo.StateChanged += logo_UpdateStateChanged;
                    break;

                case "address":
                case "Address":
                    address = reader.ReadXMLElement(NodeName);
                    break;

                case "supportContact":
                case "SupportContact":
                    supportContact = reader.ReadXMLElement(NodeName);
                    break;

                default:
                    // False tells the caller that this node belongs to someone else. Node names
                    // are matched exactly, including case.
                    return false;
            }

            return true;
        }
        #endregion // Import

        #endregion
        #endregion //Methods

        #region Event Handlers

        /// <summary>
        /// Handles the StateChanged event of the logo.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        void logo_UpdateStateChanged(object sender, EventArgs e)
        {
            // The logo's change reaches the publisher only while the logo reports that it needs an
            // update. When the logo clears its own flag, the publisher's flag is left unchanged.
            if (logo.UpdateRequired)
            {
                // The setter raises StateChanged only when the flag actually changes, so repeated
                // logo changes raise the event once until the flag is cleared.
                UpdateRequired = true;
            }
        }

        #endregion //Event Handlers
    }
}
