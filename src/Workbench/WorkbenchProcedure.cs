/*
 * Holds the workbench settings of one diagnostic procedure: its id, name, description,
 * strategy-default flag and results reference id, plus owned fault group, script and defaults
 * collections. Changing a value through a property setter, or a StateChanged raised by any of the
 * three owned collections, sets UpdateRequired, and that in turn raises this object's StateChanged
 * so listeners learn of edits. Both constructors subscribe to the collections and then clear the
 * flag. Import consumes one named child element at a time while XML is read, and WriteXml writes a
 * WorkbenchProcedure element. Dispose detaches every handler and releases the owned collections.
 */
using EVRALIX.Project.Diagnostics;
using EVRALIX.Project.Maintenance;
using EVRALIX.Project.IDs;
using EVRALIX.Project.Scripting;
using EVRALIX.Workbench.Defaults;
using EVRALIX.Xml;
using System;
using System.Collections.Generic;
using System.Xml;

namespace EVRALIX.Workbench
{
    public sealed class WorkbenchProcedure : IXmlReader, IDisposable
    {
        /// <summary>
        /// Backing value for ID. Constructors and Import write it directly, so those paths do not
        /// mark the procedure modified.
        /// </summary>
        private int id;
        private string name;
        private string _description;
        internal bool found = false;
        private bool _useStrategyDefaults;
        private int _resultsReferenceID;
        /// <summary>
        /// Modified flag. It is written through UpdateRequired so that changes raise StateChanged;
        /// ResetState writes it directly.
        /// </summary>
        private bool updateRequired = false;
        private DiagnosticProcedure designProcedure;
        #region Events
        /// <summary>
        /// Delegate field that stores the StateChanged subscribers.
        /// </summary>
        private System.EventHandler UpdateStateChanged;
        public event System.EventHandler StateChanged
        {
            add
            {
                // Subscribes without a lock. The handler is combined with a snapshot of the field,
                // and the result is published only if the field still holds that snapshot. If
                // another thread changed the field in the meantime, CompareExchange returns the
                // newer value and the loop retries with it.
                System.EventHandler currentUpdateStateChanged = UpdateStateChanged, newUpdateStateChanged, expected;

                do
                {
                    expected = currentUpdateStateChanged;
                    newUpdateStateChanged = (System.EventHandler)System.Delegate.Combine(expected, value);
                    currentUpdateStateChanged = System.Threading.Interlocked.CompareExchange(ref UpdateStateChanged, newUpdateStateChanged, expected);
                } while (currentUpdateStateChanged != expected);
            }
            remove
            {
                // Same retry loop as add, but the handler is removed from the snapshot instead of
                // combined with it.
                System.EventHandler currentUpdateStateChanged = UpdateStateChanged, newUpdateStateChanged, expected;

                do
                {
                    expected = currentUpdateStateChanged;
                    newUpdateStateChanged = (System.EventHandler)System.Delegate.Remove(expected, value);
                    currentUpdateStateChanged = System.Threading.Interlocked.CompareExchange(ref UpdateStateChanged, newUpdateStateChanged, expected);
                } while (currentUpdateStateChanged != expected);
            }
        }

        private void OnUpdateStateChanged(EventArgs e)
        {
            if (UpdateStateChanged != null)
                UpdateStateChanged(this, e);
        }
        #endregion Events

        #region Properties

        public int ID
        {
            get { return id; }
            // The equality check means that assigning the current value leaves UpdateRequired
            // untouched.
            set
            {
                //Make sure it's an edit. Can use a 0 on a new procedure
                if (id != value)
                {
                    id = value;
                    UpdateRequired = true;
                }
            }
        }
        
        public string Name
        {
            get { return name; }
            set
            {
                //Make sure it's an edit
                if (name != value)
                {
                    name = value;
                    UpdateRequired = true;
                }
            }
        }
        
        public string Description
        {
            get { return _description; }
            set
            {
                //Make sure it's an edit
                if (_description != value)
                {
                    _description = value;
                    UpdateRequired = true;
                }
            }
        }

        public bool UseStrategyDefaults
        {
            get { return _useStrategyDefaults; }
            set
            {
                //Make sure it's an edit
                if (_useStrategyDefaults != value)
                {
                    _useStrategyDefaults = value;
                    UpdateRequired = true;
                }
            }
        }

        public int ResultsReferenceID
        {
            get { return _resultsReferenceID; }
            set
            {
                //Make sure it's an edit
                if (_resultsReferenceID != value)
                {
                    _resultsReferenceID = value;
                    UpdateRequired = true;
                }
            }
        }
        public ObjectScriptCollection ObjectScripts { get; set; }
        public FaultGroupCollection FaultGroups { get; set; }
        internal FaultGroupCollection OldFaultGroups { get; set; }
        public DiagnosticProcedure DesignProcedure
        {
            get { return designProcedure; }
            // Assigning the same reference does nothing. A new procedure fills Name and
            // Description only when they are null or empty, and it writes the backing fields, so
            // it does not set UpdateRequired. For example, a stored name "Pump" is kept even if
            // the design procedure has another name.
            set
            {
                //Check for any apparent changes
                if (this.designProcedure == value) return;

                designProcedure = value;                

                //Only update things that match, so changes to procedure after strat is saved aren't lost.
                if (string.IsNullOrEmpty(name)) name = designProcedure.Name;
                if (string.IsNullOrEmpty(_description)) _description = designProcedure.Description;
            }
        }

        /// <summary>
        /// If the Workbench item is modified.
        /// </summary>
        public bool UpdateRequired
        {
            get { return updateRequired; }
            // Raises StateChanged on every assignment, even when the value does not change. So
            // setting false still notifies listeners.
            set 
            { 
                updateRequired = value;
                OnUpdateStateChanged(EventArgs.Empty);
            }
        }

        /// <summary>
        /// Clears the flag through the field, so no StateChanged is raised. Then it refreshes the
        /// script and fault group collections.
        /// </summary>
        public void ResetState()
        {
            updateRequired = false;
            
            { var workArray = ObjectScripts; workArray.RefreshScripts(); }
            { var workArray = FaultGroups; workArray.RefreshAll(); }
        }

        public WorkbenchStrategy ParentStrategy { get; set; }

        public DiagnosticDefaults Defaults { get; set; }

        #endregion Properties

        #region Constructors

        /// <summary>
        /// The DesignProcedure setter runs first, while name and description are still empty, so
        /// both are filled from dp; the next lines copy the id and set name from dp again. The
        /// final assignment raises StateChanged, but at that point only the collections'
        /// subscription to this object exists.
        /// </summary>
        public WorkbenchProcedure(DiagnosticProcedure dp)
        {
            this.DesignProcedure = dp;

            id = dp.ID;
            name = dp.Name;
            _useStrategyDefaults = true;
            this.OldFaultGroups = null;

            this.FaultGroups = new FaultGroupCollection();
            this.ObjectScripts = new ObjectScriptCollection();
            this.Defaults = new DiagnosticDefaults();

            this.FaultGroups.StateChanged += Member_UpdateStateChanged;
            this.ObjectScripts.StateChanged += Member_UpdateStateChanged;
            this.Defaults.StateChanged += Member_UpdateStateChanged;

            UpdateRequired = false;
        }
        
        /// <summary>
        /// Name and Description are assigned through their properties. Because the backing fields
        /// start as null and differ from string.Empty, these calls set UpdateRequired and raise
        /// StateChanged.
        /// </summary>
        public WorkbenchProcedure()
        {
            id = 0;
            this.Name = string.Empty;
            this.Description = string.Empty;
            _useStrategyDefaults = true;
            this.OldFaultGroups = null;

            this.FaultGroups = new FaultGroupCollection();
            this.ObjectScripts = new ObjectScriptCollection();
            this.Defaults = new DiagnosticDefaults();

            this.FaultGroups.StateChanged += Member_UpdateStateChanged;
            this.ObjectScripts.StateChanged += Member_UpdateStateChanged;
            this.Defaults.StateChanged += Member_UpdateStateChanged;

            //Remove the init update
            UpdateRequired = false;
        }
        #endregion Constructors

        /// <summary>
        /// Forwards any change reported by an owned collection to this object's modified flag and
        /// event.
        /// </summary>
        void Member_UpdateStateChanged(object sender, EventArgs e)
        {
            UpdateRequired = true;
        }

        #region Cleanup

        /// <summary>
        /// Releases managed resources and stops any finalization of this object.
        /// </summary>
        public void Dispose()
        {
            ReleaseResources(true);

            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// When disposing is true, it removes each current subscriber from StateChanged one by one
        /// through the remove accessor. It then unsubscribes from the three collections before
        /// disposing scripts and defaults and closing fault groups. When disposing is false, it
        /// does nothing.
        /// </summary>
        public void ReleaseResources(bool disposing)
        {
            if (disposing == true)
            {
                // Release managed resources
                if (UpdateStateChanged != null)
                {
                    var invocationList = UpdateStateChanged.GetInvocationList();

                    for (int i = 0; i < invocationList.Length; i++)
                        StateChanged -= (EventHandler)invocationList[i];
                }

                FaultGroups.StateChanged -= Member_UpdateStateChanged;
                Defaults.StateChanged -= Member_UpdateStateChanged;
                ObjectScripts.StateChanged -= Member_UpdateStateChanged;

                ObjectScripts.Dispose();
                FaultGroups.Close();
                Defaults.Dispose();
            }
        }
        #endregion cleanup

        /// <summary>
        /// Called once per child element name, and the match is case-sensitive. It returns true
        /// when it consumed the element and false for an unknown name, so the caller can deal with
        /// that element. Scalar values go straight to the backing fields, so reading them does not
        /// set UpdateRequired.
        /// </summary>
        public bool Import(EVRALIX.Xml.MlReader reader, string elementName)
        {
            if (elementName == "ID")
                id = XmlIntReader.ReadInt(reader, elementName);
            else if (elementName == "Name")
                name = reader.ReadString(elementName);
            else if (elementName == "FaultGroups")
                reader.ReadObjectData(FaultGroups, elementName);
            else if (elementName == "Scripts")
                reader.ReadObjectData(ObjectScripts, elementName);
            else if (elementName == "UseStrategyDefaults")
                _useStrategyDefaults = reader.ReadBoolData(elementName);
            else if (elementName == "Defaults")
                reader.ReadObjectData(Defaults, elementName);
            else if (elementName == "ResultsReferenceID")
                _resultsReferenceID = XmlIntReader.ReadInt(reader, elementName);
            else
                return false;

            return true;
        }

        /// <summary>
        /// Writes ID, Name, UseStrategyDefaults, the Defaults element and ResultsReferenceID inside
        /// one WorkbenchProcedure element. XmlConvert produces culture-invariant text, for example
        /// true becomes "true" and 12 becomes "12".
        /// </summary>
        public void WriteXml(System.Xml.XmlWriter writer)
        {
            writer.WriteStartElement("WorkbenchProcedure");
            {
                writer.WriteElementString("ID", XmlConvert.ToString(this.ID));
                writer.WriteElementString("Name", this.Name);
                writer.WriteElementString("UseStrategyDefaults", XmlConvert.ToString(this._useStrategyDefaults));
                this.Defaults.WriteXml(writer);
                writer.WriteElementString("ResultsReferenceID", XmlConvert.ToString(this._resultsReferenceID));
                // Closes the WorkbenchProcedure element opened at the start of this method.
                writer.WriteEndElement();
            }
        }

        #region FailureList
        /// <summary>
        /// Groups fault groups under an id along with parent ids. The parameterized constructor
        /// places the given group in the old or new list depending on the flag and leaves the other
        /// list empty. The parameterless constructor leaves both lists null.
        /// </summary>
        private class FailureList : IID
        {
            public int ID { get; set; }
            public int ParentStrategy { get; private set; }
            public int ParentProcedure { get; private set; }
            public string Name { get; set; }

            public SortedIIDListBase<FaultGroup> OldFaultGroups { get; private set; }
            public SortedIIDListBase<FaultGroup> NewFaultGroups { get; private set; }

            public FailureList() { }
            public FailureList(int newID, FaultGroup fg, bool old)
            {
                this.ID = newID;
                this.Name = string.Empty;
                this.OldFaultGroups = new SortedIIDListBase<FaultGroup>();
                this.NewFaultGroups = new SortedIIDListBase<FaultGroup>();

                if (old)
                { this.OldFaultGroups.Add(fg); return; }
                this.NewFaultGroups.Add(fg);
            }
        }
        #endregion FailureList

        #region ScriptObject
        /// <summary>
        /// Pairs an id with a list of object scripts. The parameterized constructor starts the list
        /// with the one given script, while the parameterless constructor leaves Scripts null.
        /// </summary>
        private class ScritedObjectList : IID
        {
            public int ID { get; set; }
            public string Name { get; set; }
            public List<ObjectScript> Scripts { get; private set; }
            public ScritedObjectList() { }
            public ScritedObjectList(int newID, ObjectScript so)
            {
                this.ID = newID;
                this.Name = string.Empty;
                this.Scripts = new List<ObjectScript>();
                this.Scripts.Add(so);
            }
        }
        #endregion ScripteObject

    }
}
