using System;
using System.Collections.Generic;
using System.ComponentModel.Design;
using System.Windows.Forms;
using System.Xml;
using EVRALIX.Collections;
using EVRALIX.Project.Info;
using EVRALIX.Project.Maintenance;
using EVRALIX.Project.Scripting;
using EVRALIX.Project.Tests;
using EVRALIX.Project.Types;
using EVRALIX.Workbench;
using EVRALIX.Xml;

namespace EVRALIX.Project.Diagnostics {
    /// <summary>
    /// Holds steps of one execution type in ascending ID order, with no two steps sharing an ID.
    /// The first step decides the group's type, execution ID, name and description.
    /// </summary>
    public class EquivalentSteps : EVRALIX.Project.Scripting.IScriptedObject,
        System.Collections.Generic.IEnumerable<AbstractStep>, System.Collections.IEnumerable,
        EVRALIX.Project.Info.IInfoObject, EVRALIX.Xml.IXmlReader, EVRALIX.Xml.IXmlReaderPostProcessing {
        /// <summary>Initialize with default settings</summary>
        public EquivalentSteps() => Initialize();

        /// <summary>Initialize with an id, a step, and the workbench diagnostic.</summary>
        /// <param name="id">The id of this set of modes.</param>
        /// <param name="step">The step to fill this.</param>
        /// <param name="diagnostic">The diagnostic that has all the information to fill this. Set to <c>null</c> to fill normally.</param>
        public EquivalentSteps(int id, AbstractStep step, WorkbenchDiagnostic diagnostic) {
            Initialize();

            // The step is added before loading because LoadFromDiagnostic reads list[0] and leaves
            // Name and Description blank when the list is empty.
            this.list.Add(step);

            this.id = id;

            // Root id lists are not filled on this path; only InsertStep on an empty group fills
            // them.
            LoadFromDiagnostic(diagnostic);

            // This runs after LoadFromDiagnostic, so the step's own description replaces whatever
            // the design supplied.
            this.description = step.Description;
        }

        #region parameters
        private int id;
        /// <summary>Get or set the group id.</summary>
        public int      ID            { 
            get => id; 
            set { 
                // Assigning the same value leaves UpdateRequired untouched, so no StateChanged is
                // raised.
                if (this.id == value) 
                    return; 
                this.id = value; 
                UpdateRequired = true;
            }
        }

        private string name;
        /// <summary>
        /// Get or set name
        /// </summary>
        public string Name {
            get => name;
            set {
                if ((name == value))
                    return;
                this.name = value;
                UpdateRequired = true;
            }
        }

        private string description;
        /// <summary>
        /// Get or set description
        /// </summary>
        public string Description {
            get => description;
            set {
                if ((description == value))
                    return;
                this.description = value;
                UpdateRequired = true;
            }
        }

        /// <summary>
        /// Get or set scripts.
        /// </summary>
        public ScriptedObjectObjectScriptCollection Scripts { get; private set; }

        /// <summary>
        /// Gets the root function IDs for this.
        /// </summary>
        public SortedIntList RootFunction_IDs { get; private set; }

        /// <summary>
        /// Gets the failure Mode IDs for this.
        /// </summary>
        public SortedIntList RootFailureMode_IDs { get; private set; }

        /// <summary>Gets the type of diagnostic that this is</summary>
        public ExecutionType StepExecutionType {
             // An empty group reports Test.
             get => list.Count <= 0 ? ExecutionType.Test : list[0].Execution.type;
        }

        private bool updateRequired;
        /// <summary>Gets or sets whether an update is required.</summary>
        public bool UpdateRequired {
            get => updateRequired;
            set {
                if (updateRequired == value)
                    return;
                updateRequired = value;
                OnUpdateStateChanged(EventArgs.Empty);
            }
        }
        /// <summary>
        /// Clear all settings.
        /// </summary>
        public void Invalidate() {
            // This writes the field directly, so clearing the flag here raises no StateChanged.
            this.updateRequired = false;
            this.Scripts.InitializeItems();
        }
        #endregion
        #region members

        /// <summary>
        /// Get the first execution ID
        /// </summary>
        public int  ExecutionID     {
            // An empty group reports 0.
            get => list.Count <= 0 ? 0 : list[0].Execution.ID;
        }
 

        /// <summary>Initialize the object</summary>
        private void Initialize() {
            ID = 0;
            // Name and Description start as null, so these setter calls count as changes and a new
            // object ends up with UpdateRequired true.
            Name = string.Empty;
            Description = string.Empty;
            // These stay empty until a Scenario step fills them through FillRootFailures.
            RootFunction_IDs = new SortedIntList();
            RootFailureMode_IDs = new SortedIntList();
            this.Scripts = new ScriptedObjectObjectScriptCollection();
            this.list = new List<AbstractStep>();
        }
        /// <summary>Gets or sets the item at the specified index.</summary>
        public AbstractStep this[int index] {
            get => this.list[index];
            // The setter does not re-sort. The caller must keep IDs ascending and unique, because
            // InsertStep and FindStep search by halves.
            set => this.list[index] = value;
        }
        /// <summary>Fill the root function and failure Mode ids from the current.</summary>
        /// <param name="step">Selected failure.</param>
        private void FillRootFailures(AbstractStep step) {
            MaintenanceProcedureExecution trace;
            // Only scenario executions carry root function and failure-mode ids. For other types
            // the lists keep their current contents.
            if (step.Execution.type != ExecutionType.Scenario) 
                return;

            // The ids are copied into new lists, so later changes to the execution's lists do not
            // show up here.
            this.RootFunction_IDs = new SortedIntList();
            foreach (int id in (trace = step.Execution as MaintenanceProcedureExecution).RootFunction_IDs)
                this.RootFunction_IDs.Add(id);
            
            this.RootFailureMode_IDs = new SortedIntList();
            foreach (int id in trace.RootFailureMode_IDs)
                this.RootFailureMode_IDs.Add(id);
        }

        /// <summary>Add the specified step to the list, keeping the list sorted by ID.</summary>
        /// <param name="step">Diagnostic to be added.</param>
        public void VerifyAndAdd(AbstractStep step) => InsertStep(step);

        public void InsertStep(AbstractStep step) {
            // If this group is empty, just fill the failure Mode row.
            // And, return
            if (this.list.Count == 0) {
                // Only the first step of a group sets the root ids; steps inserted later never
                // change them.
                list.Add(step);
                FillRootFailures(step);
                return;
            }

            // Get a faster search algorithm
            int leftIndex = 0, rightIndex = this.list.Count;

            // Entries before leftIndex have a smaller ID, and entries from rightIndex on have an
            // ID at least as large. The loop ends at the first index whose ID is at least the
            // target. Computing the midpoint as left plus half the gap cannot overflow int.
            // Example: with IDs [2, 5, 9], inserting 6 ends at index 2 and gives [2, 5, 6, 9].
            while (leftIndex < rightIndex) {
                // since guaranteed that rightIndex > leftIndex
                int searchIndex = leftIndex + (rightIndex - leftIndex) / 2;

                // Not using BinarySearch(index, count,  ...) because searching to do an incremental insert looking for a
                // insert point and do not want this function call each probing step.
                if (this.list[searchIndex].ID < step.ID)
                    leftIndex = searchIndex + 1;
                else
                    rightIndex = searchIndex;
            }

            // Skip the step if it is already in the list
            if (leftIndex < this.list.Count) {
                // IDs are unique. Inserting 5 into [2, 5, 9] stops at index 1, finds an equal ID
                // and adds nothing.
                if (this.list[leftIndex].ID == step.ID)
                    return;
            }

            // Insert at the lower bound, which is the list count when every ID is smaller.
            this.list.Insert(leftIndex, step);
        }

        /// <summary>
        /// Search for the specified ID and return it if found.
        /// </summary>
        /// <param name="id">Identifier to search for.</param>
        /// <returns>A reference to the found step or NULL if not found.</returns>
        public AbstractStep FindStep(int id) {
            // Get a faster search algorithm
            int leftIndex = 0, rightIndex = this.list.Count;

            while (leftIndex < rightIndex) {
                // since guaranteed that rightIndex > leftIndex
                int searchIndex = leftIndex + (rightIndex - leftIndex) / 2;
                if (this.list[searchIndex].ID < id)
                    leftIndex = searchIndex + 1;
                else
                    rightIndex = searchIndex;
            }

            // Check for not found
            if (leftIndex < this.list.Count)
                if (this.list[leftIndex].ID == id)
                    return this.list[leftIndex];

            // Reached on an empty list, or when the lower bound holds a larger ID.
            return null;
        }

        /// <summary>Gets the number of step entries</summary>
        public int                      Count       { get => this.list.Count; }

        /// <summary>
        /// Fill the name and description of this item from the diagnostic.
        /// </summary>
        /// <param name="diagnostic">Diagnostic data.</param>
        public void LoadFromDiagnostic(WorkbenchDiagnostic diagnostic) {
            // If any of the pieces are missing, just display a blank line
            if (diagnostic == null || diagnostic.Design == null || this.Count <= 0) {
                // Name and Description go through their setters, so blanking a non-empty value
                // marks an update.
                Description = Name = string.Empty;
                return;
            }

            // Set the values
            if (this.list[0].Execution.type == ExecutionType.Test) {
                // The name comes only from the first step, since all steps in the group count as
                // equivalent.
                Test v = diagnostic.Design.Tests.Search(this.list[0].Execution.ID);
                if (v == null) {
                    Description = Name = string.Empty;
                    return;
                } else {
                    Description = v.Description;
                    Name = v.Name;
                    return;
                }
            } else if (this.list[0].Execution.type == ExecutionType.Scenario) {
                MaintenanceProcedure mp = diagnostic.Design.FindMaintenanceProcedureByID(this.list[0].Execution.ID);
                if (mp == null) {
                    Description = Name = string.Empty;
                    return;
                } else {
                    // A maintenance procedure provides only a summary for Name, so Description is
                    // cleared.
                    Name = mp.GetDiagnosticSummary(null, diagnostic);
                    Description = string.Empty;
                    return;
                }
            } else {
                Description = Name = string.Empty;
                return;
            }
        }

        /// <summary>
        /// Get the enumerator for this object
        /// </summary>
        /// <returns>The enumerator for the internal list</returns>
        public IEnumerator<AbstractStep> GetSteps() => this.list.GetEnumerator();

        /// <summary>
        ///   Returns an enumerator that iterates through a collection.
        /// </summary>
        /// <returns>
        ///   An <see cref="T:System.Collections.IEnumerator"/> object that can be used to iterate through the collection.
        /// </returns>
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => this.list.GetEnumerator();

        /// <summary>
        ///   Returns an enumerator that iterates through the collection.
        /// </summary>
        /// <returns>
        ///   A <see cref="T:System.Collections.Generic.IEnumerator`1"/> that can be used to iterate through the collection.
        /// </returns>
        IEnumerator<AbstractStep> System.Collections.Generic.IEnumerable<AbstractStep>.GetEnumerator() => this.list.GetEnumerator();

        /// <summary>List of steps</summary>
        private List<AbstractStep> list;

        /// <summary>
        /// Always null; this group carries no attribute collection.
        /// </summary>
        public EVRALIX.Project.Types.AttributeCollection Attributes => null;
        #endregion
        #region EVRALIX.Xml.IXmlReader interface

        /// <summary>
        /// Import the attribute
        /// </summary>
        /// <param name="reader">The reader to read from</param>
        /// <param name="NodeName">The name of the attribute</param>
        /// <returns>True if the attribute was read; false if the attribute is unknown.</returns>
        bool IXmlReader.Import(MlReader reader, string NodeName) {
            // Values are written to the fields, not the properties, so loading neither sets
            // UpdateRequired nor raises StateChanged. Root ids are appended to the existing lists,
            // one element per id.
            if (NodeName.Is("ID"))
                this.id = reader.GetData<int>(NodeName);
            else if (NodeName.Is("Name"))
                this.name = reader.GetData<string>(NodeName);
            else if (NodeName.Is("Description"))
                this.description = reader.GetData<string>(NodeName);
            else if (NodeName.Is("Scripts"))
                this.Scripts.ReadItem(reader, NodeName);
            else if (NodeName.Is("RootFunctionID"))
                this.RootFunction_IDs.Add(reader.GetData<int>(NodeName));
            else if (NodeName.Is("RootFailureModeID"))
                this.RootFailureMode_IDs.Add(reader.GetData<int>(NodeName));
            else return false;

            return true;
        }

        /// <summary>This function is called by the reader's post processing process after
        /// the import is complete.</summary>
        /// <param name="reader">The reader this is being imported from</param>
        public void ReaderPostProcessing(MlReader reader) {
            // Make sure that the values exist
            this.RootFunction_IDs.EnsureIdsExist();
            // This runs after every element has been imported, so it sees the complete id lists.
            this.RootFailureMode_IDs.EnsureIdsExist();
        }

        /// <summary>Export the objects.</summary>
        /// <param name="writer">The writer to write to</param>
        public void WriteXml(XmlWriter writer) {
            // These element names must match those accepted by IXmlReader.Import, or saved values
            // will not load back.
            writer.WriteStartElement("EquivalentSteps");
            {
                writer.WriteElement("ID", id);
                writer.WriteElement("Name", this.name);
                writer.WriteElement("Description", this.description);
                Scripts.WriteXml(writer);
                this.RootFunction_IDs.WriteIntList(writer, "RootFunctionID");
                this.RootFailureMode_IDs.WriteIntList(writer, "RootFailureModeID");
            }
            writer.WriteEndElement();
        }
        #endregion
        #region events
        /// <summary>
        /// Backing delegate for StateChanged; it is null while no handler is attached.
        /// </summary>
        private EventHandler UpdateStateChanged;
        /// <summary>Occurs when a update state has changed.</summary>
        public event EventHandler StateChanged {
            // The handler is swapped in without a lock. If another thread changed the delegate
            // between the read and the exchange, the loop retries with the newer value.
            add {
                EventHandler prevHandler;
                EventHandler currentHandler = this.UpdateStateChanged;
                do {
                    prevHandler = currentHandler;
                    EventHandler newHandler = (EventHandler)Delegate.Combine(prevHandler, value);
                    currentHandler = System.Threading.Interlocked.CompareExchange(ref this.UpdateStateChanged, newHandler, prevHandler);
                } while (currentHandler != prevHandler);
            }
            // Same retry loop as add. Removing a handler that is not attached leaves the delegate
            // unchanged.
            remove {
                EventHandler prevHandler;
                EventHandler currentHandler = this.UpdateStateChanged;
                do {
                    prevHandler = currentHandler;
                    EventHandler newHandler = (EventHandler)Delegate.Remove(prevHandler, value);
                    currentHandler = System.Threading.Interlocked.CompareExchange(ref this.UpdateStateChanged, newHandler, prevHandler);
                } while (currentHandler != prevHandler);
            }
        }
        /// <summary>Called when StateChanged needs to be fired.</summary>
        /// <param name="e">The event that occurred</param>
        private void OnUpdateStateChanged(EventArgs e) {
            if (ReferenceEquals(this.UpdateStateChanged, null) == false)
                this.UpdateStateChanged(this, e);
        }

        #endregion
    }
}
