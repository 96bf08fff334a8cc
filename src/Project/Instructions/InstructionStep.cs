using EVRALIX.Project.Media;
using EVRALIX.Reports;
using EVRALIX.Serialization;
using EVRALIX.Xml;
using System;
using System.Xml;

namespace EVRALIX.Project.Instructions
{
    /// <summary>
    /// Class that represents an instruction step
    /// </summary>
    public sealed class InstructionStep : IDSISerializer, IXmlReader
    {
        private static readonly short FILEVER = 01;

        /// <summary>
        /// Defines the internal event handler
        /// </summary>
        private EventHandler UpdateStateChanged;

        /// <summary>
        /// Defines the update state changed event that other objects may use to register and
        /// listen to when a change occurs.
        /// </summary>
        public event EventHandler StateChanged
        {
            // Retries the combine until no other thread has swapped the delegate in between, so
            // concurrent subscriptions are not lost.
            add
            {
                EventHandler OldEventHandler, NewEventhandler;
                do
                {
                    OldEventHandler = UpdateStateChanged;
                    NewEventhandler = OldEventHandler + value;
                }
                while (System.Threading.Interlocked.CompareExchange(ref UpdateStateChanged, NewEventhandler, OldEventHandler) != OldEventHandler);
            }
            remove
            {
                EventHandler OldEventHandler, NewEventhandler;
                do
                {
                    OldEventHandler = UpdateStateChanged;
                    NewEventhandler = OldEventHandler - value;
                }
                while (System.Threading.Interlocked.CompareExchange(ref UpdateStateChanged, NewEventhandler, OldEventHandler) != OldEventHandler);
            }
        }

        /// <summary>
        /// Handles the OnUpdateState changes event
        /// </summary>
        /// <param name="e"></param>
        private void OnUpdateStateChanged(EventArgs e)
        {
            // Runs only when at least one handler is subscribed.
            if (UpdateStateChanged != null)
            {
                UpdateStateChanged(this, e);
            }
        }

        private int stepID;
        /// <summary>
        /// Gets or sets ID
        /// </summary>
        public int Step_ID
        {
            get { return stepID; }
            set
            {
                if (stepID != value)
                {
                    stepID = value;
                    UpdateRequired = true;
                }
            }
        }

        private string stepNumber;
        /// <summary>
        /// Gets or sets the step number
        /// </summary>
        public string Step_Number
        {
            get { return stepNumber; }
            set
            {
                if (stepNumber != value)
                {
                    stepNumber = value;
                    UpdateRequired = true;
                }
            }
        }

        private string stepDetail;
        /// <summary>
        /// Gets or sets the detail for this step.  May contain hyperlinks
        /// </summary>
        public string Step_Detail
        {
            get { return stepDetail; }
            set
            {
                if (stepDetail != value)
                {
                    stepDetail = value;
                    UpdateRequired = true;
                }
            }
        }

        /// <summary>
        /// Gets the instruction step medium collection.
        /// </summary>
        public MediumCollection MediaFiles { get; private set; }

        /// <summary>
        /// Gets the redline content.
        /// </summary>
        public RedlineCollection Redlines { get; private set; }

        private bool updateRequired;
        /// <summary>
        /// Whether or not this step has been updated.
        /// </summary>
        public bool UpdateRequired
        {
            get
            {
                return updateRequired;
            }
            set
            {
                // The event fires only on an actual change of value, so assigning the same value
                // repeatedly does not notify subscribers.
                if (updateRequired != value)
                {
                    updateRequired = value;
                    OnUpdateStateChanged(EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Clears the update required flag without raising the event.
        /// </summary>
        public void ClearUpdateRequired()
        {
            // Bypasses the property so listeners are not told when the flag is reset.
            updateRequired = false;
        }

        /// <summary>
        /// Creates a new instruction step.
        /// </summary>
        public InstructionStep()
        {
            InitializeDefaults();
        }

        /// <summary>
        /// Initializes the instruction step.
        /// </summary>
        public void InitializeDefaults()
        {
            // intialize class fields
            Step_ID = 0;
            // The collections must exist before their events are hooked up, and Step_Number and
            // Step_Detail are set through their properties, which can raise UpdateRequired before
            // the flag is cleared.
            MediaFiles = new MediumCollection();
            Step_Number = string.Empty;
            // Clears any change flag raised by the property setters above, without raising the
            // event, so a new step starts out unchanged.
            updateRequired = false;
            Redlines = new RedlineCollection();
            // Any state change in the redlines or media marks this step as needing an update.
            Redlines.StateChanged += List_UpdateStateChanged;
            MediaFiles.MediaChanged += MediaFiles_CollectionChanged;
            MediaFiles.StateChanged += List_UpdateStateChanged;
            Step_Detail = string.Empty;
        }

        /// <summary>
        /// Resets the instruction step. 
        /// </summary>
        public void ResetState()
        {
            // Removes every subscriber and resets the media and redline state.
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Removes all state changed subscribers and refreshes the media and redline content.
        /// </summary>
        /// <param name="disposing"></param>
        public void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Takes a copy of the invocation list so each handler can be removed while the
                // loop walks the array.
                if (UpdateStateChanged != null
                    && UpdateStateChanged.GetInvocationList() is Delegate[] subscribers)
                {
                    for (int subscriberIndex = 0; subscriberIndex < subscribers.Length; subscriberIndex++)
                    {
                        EventHandler UpdateStateChangedEventHandler = (EventHandler)subscribers[subscriberIndex];
                        StateChanged -= UpdateStateChangedEventHandler;
                    }
                }
                MediaFiles.Refresh();
                Redlines.ResetContentState();
            }
        }

        #region IDSISerializer Implementation

        /// <summary>
        /// Reads the instruction data.
        /// </summary>
        /// <param name="a"></param>
        public void Read(ProjectReader a)
        {
            // The leading Int16 is the format version written by Write; it is read and discarded,
            // so every stored version is parsed with the current field layout.
            a.ReadInt16();
            stepID = a.ReadInt32();
            stepNumber = a.ReadString();
            stepDetail = a.ReadString();
            // ReadObject replaces both collections with new instances, so handlers are attached
            // again here; the handlers on the collections built by the constructor stay on those
            // old instances.
            MediaFiles = a.ReadObject<MediumCollection>();
            MediaFiles.StateChanged += List_UpdateStateChanged;
            MediaFiles.MediaChanged += MediaFiles_CollectionChanged;
            Redlines = a.ReadObject<RedlineCollection>();
            Redlines.StateChanged += List_UpdateStateChanged;
            // Set through the field so that loading never raises StateChanged and a freshly read
            // step starts out unchanged.
            updateRequired = false;
        }

        /// <summary>
        /// Collection state state changed event
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void List_UpdateStateChanged(object sender, EventArgs e)
        {
            UpdateRequired = true;
        }

        /// <summary>
        /// The medium state change event
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void MediaFiles_CollectionChanged(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Writes the current collection to file
        /// </summary>
        /// <param name="a">the project writer to save the collection to</param>
        public int Write(ProjectWriter a)
        {
            int result = 0;
            // The field order here must match Read exactly: version, id, number, detail, media,
            // redlines.
            a.WriteValue(FILEVER);
            a.WriteValue(stepID);
            result += a.WriteValue(stepNumber);
            result += a.WriteValue(stepDetail);
            result += a.WriteCollection(MediaFiles);
            result += a.WriteCollection(Redlines);
            // The version and id writes are not added to result, so their fixed sizes are added
            // here; for example, string and collection writes totalling 40 bytes give 2 + 4 + 40 =
            // 46.
            return sizeof(short) + sizeof(int) + result;
        }

        #endregion

        #region IXmlReader Implementation

        /// <summary>
        /// Import collection from <paramref name="reader"/>
        /// </summary>
        /// <param name="reader">the current reader</param>
        /// <param name="NodeName"></param>
        /// <returns>true</returns>
        bool IXmlReader.Import(MlReader reader, string NodeName)
        {
            // Returns false for element names it does not recognise so the caller can deal with
            // them; a repeated MEDIAFILE or REDLINE element adds one more entry each time.
            if (NodeName == "STEPID")
                Step_ID = reader.ReadInt(NodeName);
            else if (NodeName == "STEPNUMBER")
                Step_Number = reader.ReadString(NodeName);
            else if (NodeName == "STEPDETAIL")
                Step_Detail = reader.ReadString(NodeName);
            else if (NodeName == "MEDIAFILE")
                MediaFiles.ReadMedium(reader, NodeName);
            else if (NodeName == "REDLINE")
                Redlines.Add(reader.ReadClassData<Redline>(NodeName));
            else
                return false;
            return true;
        }

        /// <summary>
        /// Writes the current content, the media files and the redlines
        /// </summary>
        /// <param name="a"></param>
        public void WriteXml(XmlWriter a)
        {
            a.WriteStartElement("STEPCLASSDATA");
            // The element names written here match the names that Import accepts.
            a.WriteElementString("STEPID", stepID.ToString());
            a.WriteElementString("STEPNUMBER", stepNumber);
            a.WriteElementString("STEPDETAIL", stepDetail);
            MediaFiles.WriteXml(a);
            Redlines.Export(a);
            a.WriteEndElement();//END STEPCLASSDATA
        }

        #endregion

        #region ToString()
        public override string ToString()
        {
            return "Step - " + Step_Number;
        }
        #endregion
    }
}
