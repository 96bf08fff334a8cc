using System;
using System.Linq;
using System.Xml;
using EVRALIX.Xml;
using EVRALIX.Collections;
using EVRALIX.Serialization;

namespace EVRALIX.Project
{
    /// <summary>
    /// Contains the steps which should be shown and whether the update flag is set.
    /// </summary>
    public class NodeView : IDSISerializer, IXmlReader
    {
        private static readonly short FILEVER = (short)ResourceArrays.GetInt32Element(5);          // Version of the serialization format

        private EventHandler UpdateStateChanged;

        private int strategyID;
        private int procedureID;
        private bool updateRequired;

        /// <summary>
        /// Triggered when UpdateRequired changes
        /// </summary>
        public event EventHandler StateChanged
        {
            add { UpdateStateChanged += value; }
            remove { UpdateStateChanged -= value; }
        }

        private void OnUpdateStateChanged(EventArgs e)
        {
            // The delegate is null while nobody is subscribed.
            if (UpdateStateChanged != null)
                UpdateStateChanged(this, e);
        }

        /// <summary>
        /// Strategy ID
        /// </summary>
        public int Strategy_ID
        {
            get { return strategyID; }
            set
            {
                if (strategyID != value)
                {
                    strategyID = value;
                    // Any change of either ID means the selected steps and views may no longer
                    // match and must be refreshed.
                    UpdateRequired = true;
                }
            }
        }

        /// <summary>
        /// Procedure ID
        /// </summary>
        public int Procedure_ID
        {
            get { return procedureID; }
            set
            {
                if (procedureID != value)
                {
                    procedureID = value;
                    UpdateRequired = true;
                }
            }
        }

        /// <summary>
        /// A collection of the IDs of the steps that are to be part of this view
        /// </summary>
        public SortedIntList StepIDs { get; set; }

        /// <summary>
        /// A collection of the IDs of the views that are to be part of this view
        /// </summary>
        public SortedIntList ViewIDs { get; set; }

        /// <summary>
        /// Returns or sets whether a SelectSteps or SelectViews operation must be performed
        /// </summary>
        public bool UpdateRequired
        {
            get { return updateRequired; }
            set
            {
                // The event is raised only on a real transition, so setting the same value twice
                // notifies once.
                if (updateRequired != value)
                {
                    updateRequired = value;
                    OnUpdateStateChanged(EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Clears UpdateRequired without generating an event for StateChanged
        /// </summary>
        public void MarkUpdateRequired()
        {
            // This writes the field directly, so listeners are not told that the flag was cleared.
            updateRequired = false;
        }

        /// <summary>
        /// Constructs a NodeView. It initializes a node view object. The StepIDs and ViewIDs are SortedIntList objects. 
        /// This constructor requires no parameters.
        /// </summary>
        public NodeView()
        {
            InitializeState();
        }

        /// <summary>
        /// reinitialize
        /// </summary>
        public void InitializeState()
        {
            // The setters only flag an update when the value differs, so on a fresh object (both
            // fields already 0) no event is raised. Reinitializing a node with nonzero IDs does
            // set UpdateRequired.
            Strategy_ID = 0;
            Procedure_ID = 0;
            StepIDs = new SortedIntList();
            ViewIDs = new SortedIntList();

            // The handlers are attached after the new lists are created; the previous lists, if
            // any, are simply dropped.
            this.StepIDs.CollectionChanged += new EventHandler(CollectionChanged);
            this.ViewIDs.CollectionChanged += new EventHandler(CollectionChanged);
        }

        private void CollectionChanged(object sender, EventArgs e)
        {
            UpdateRequired = true;
        }

        /// <summary>
        /// Removes all listeners from the StateChanged event.
        ///	This is used when serializing to avoid serializing event listeners.
        /// </summary>
        public void ResetState()
        {
            ClearStateChangedHandlers(true);

            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Clears the event listeners of the StateChanged event.
        /// </summary>
        /// <param name="value">
        /// A boolean to determine whether the listeners should be removed.
        /// </param>
        public void ClearStateChangedHandlers(bool value)
        {
            // Passing false leaves all listeners in place.
            if (value && UpdateStateChanged != null)
            {
                // Delete all listeners
                Delegate[] listeners = UpdateStateChanged.GetInvocationList();
                // GetInvocationList returns a copy, so removing handlers while looping over it is
                // allowed.
                for (int i = 0; i < listeners.Length; i++)
                {
                    StateChanged -= (EventHandler)listeners[i];
                }
            }
        }

        /// <summary>
        /// Imports the value of the given xml node into the node view.
        /// </summary>
        /// <param name="reader">
        /// A XmlReader object.
        /// </param>
        /// <param name="node">
        /// The xml node to be parsed.
        /// </param>
        /// <returns>
        /// True if the node was recognized, otherwise false.
        /// </returns>
        public bool Import(MlReader reader, string node)
        {
            // Fields are set directly, so loading from XML never raises StateChanged or sets
            // UpdateRequired. Unknown element names return false so the caller can handle them.
            if (node == "StrategyID")
                strategyID = reader.ReadInt32(node);
            else if (node == "ProcedureID")
                procedureID = reader.ReadInt32(node);
            else if (node == "StepID")
                StepIDs.Add(reader.ReadInt32(node));
            else if (node == "ViewID")
                ViewIDs.Add(reader.ReadInt32(node));
            else
                return false;

            return true;
        }

        /// <summary>
        /// Writes the Node View information to the Data Flow project file.
        /// </summary>
        /// <param name="writer">
        /// The writer that we use to write to the .prj file.
        /// </param>
        public void WriteXml(XmlWriter writer)
        {
            writer.WriteStartElement("NodeView");
            writer.WriteElementString("StrategyID", XmlConvert.ToString(strategyID));
            writer.WriteElementString("ProcedureID", XmlConvert.ToString(procedureID));
            int count = StepIDs.Count;
            int id;
            // Each ID becomes its own element, written in the list's order; an empty list writes
            // no elements.
            for (int i = 0; i < count; i++)
            {
                id = this.StepIDs[i];
                writer.WriteElementString("StepID", XmlConvert.ToString(id));
            }

            count = ViewIDs.Count;
            for (int i = 0; i < count; i++)
            {
                id = this.ViewIDs[i];
                writer.WriteElementString("ViewID", XmlConvert.ToString(id));
            }

            writer.WriteEndElement();
        }

        /// <summary>
        /// Reads the NodeView information from the project file.
        /// </summary>
        /// <param name="reader">
        /// The ProjectReader object we read the file from.
        /// </param>
        public void Read(ProjectReader reader)
        {
            // The version value must be consumed first, matching the order in which Write emits
            // it; the remaining reads follow Write's field order exactly.
            reader.ReadInt16();
            // Fields are assigned directly, bypassing the setters, so reading a file does not mark
            // the view as needing an update.
            this.strategyID = reader.ReadInt32();
            this.procedureID = reader.ReadInt32();
            // The lists are replaced by newly read objects, so the change handler has to be
            // attached to each new list again. Otherwise later edits would not set UpdateRequired.
            StepIDs = reader.ReadObject<SortedIntList>();
            StepIDs.CollectionChanged += new EventHandler(CollectionChanged);
            ViewIDs = reader.ReadObject<SortedIntList>();
            ViewIDs.CollectionChanged += new EventHandler(CollectionChanged);
        }

        /// <summary>
        ///  Writes the node view to the project file.
        /// </summary>
        /// <param name="writer">
        /// The ProjectWriter object we write the file to.
        /// </param>
        /// <returns>
        /// The amount of data in byte that this node view object takes.
        /// </returns>
        public int Write(ProjectWriter writer)
        {
            int size = 0;
            // The version comes first and the field order must stay identical to Read, or older
            // and newer files will be misread.
            writer.Write(FILEVER);
            writer.Write(this.strategyID);
            writer.Write(this.procedureID);
            size += writer.WriteObject(this.StepIDs);
            size += writer.WriteObject(this.ViewIDs);

            // The result is a fixed amount plus the sizes reported for the two lists; the two ID
            // writes are not added to size here.
            return ResourceArrays.GetInt32Element(33) + size;
        }
    }
}
