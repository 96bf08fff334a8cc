/*
 * Keeps a project's scripts in four collections (step, test, object and equivalent-step), writes
 * and reads them in a fixed order, and links each script to the objects its stored IDs name once
 * the project model is loaded. Every collection's StateChanged goes to one handler that sets
 * UpdateRequired. That property raises this class's StateChanged only when the flag flips, so a
 * burst of collection changes gives one notification until RefreshState clears it. Read must run
 * before AttachScripts, because linking works on the collections Read loaded. Dispose unhooks the
 * handler from the four current collections.
 */
using EVRALIX.Project.Tests;
using EVRALIX.Serialization;
using EVRALIX.Xml;
using System;
using System.Collections.Generic;
using System.Xml;

namespace EVRALIX.Project.Scripting
    {
    public class Script: IDSISerializer, IXmlReader, IDisposable
        {
        #region Properties and Event Handling

        /// <summary>
        /// Raised only when UpdateRequired moves from false to true or from true to false, not on
        /// every collection change.
        /// </summary>
        public event EventHandler StateChanged;
        /// <summary>
        /// Backing flag for UpdateRequired; RefreshState writes it directly so that clearing it
        /// raises no event.
        /// </summary>
        protected bool updateRequired = false;
        public ObjectScriptCollection StepScripts { get; private set; }
        public ObjectScriptCollection TestScripts { get; private set; }
        public ObjectScriptCollection ObjectScripts { get; private set; }
        public ObjectScriptCollection EquivalentStepScripts { get; private set; }

        public bool UpdateRequired
            {
            get { return this.updateRequired; }
            set
                {
                // Comparing first means that while the flag is already true, further collection
                // changes raise nothing. For example, three edits in a row give one StateChanged.
                if (this.updateRequired != value)
                    {
                    this.updateRequired = value;
                    this.OnUpdateStateChanged(EventArgs.Empty);
                    }
                }
            }

        /// <summary>
        /// Clears the update flag and refreshes the step scripts.
        /// </summary>
        public void RefreshState()
            {
            // The field is set rather than the property, so listeners get no StateChanged for the
            // change back to false. Only StepScripts is refreshed; the other three collections are
            // left as they are.
            this.updateRequired = false;
            this.StepScripts.RefreshScripts();
            }

        #endregion

        #region Constructors and Destructors

        /// <summary>
        /// Initializes a new instance of the <see cref="Script"/> class.
        /// </summary>
        public Script()
            {
            this.StepScripts = new ObjectScriptCollection();
            // The same handler serves all four collections, so a change in any of them marks the
            // whole Script as needing an update.
            this.StepScripts.StateChanged += StepScripts_UpdateStateChanged;

            this.ObjectScripts = new ObjectScriptCollection();
            this.ObjectScripts.StateChanged += StepScripts_UpdateStateChanged;

            this.TestScripts = new ObjectScriptCollection();
            this.TestScripts.StateChanged += StepScripts_UpdateStateChanged;

            this.EquivalentStepScripts = new ObjectScriptCollection();
            this.EquivalentStepScripts.StateChanged += StepScripts_UpdateStateChanged;
            }


        /// <summary>
        ///     Dispose of Objects
        /// </summary>
        public void Dispose()
            {
            // The true argument makes Dispose(bool) unhook the collection handlers; called with
            // false it returns at once and does nothing.
            this.Dispose(true);
            GC.SuppressFinalize(this);
            }

        /// <summary>
        ///     Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">
        ///     True to release both managed and unmanaged resources; <see langword="false" /> to release only unmanaged
        ///     resources.
        /// </param>
        protected void Dispose(bool disposing)
            {
            if (!disposing)
                return;

            // Removing the handler stops each collection from calling back into this Script, or
            // setting its flag, after disposal.
            this.StepScripts.StateChanged -= this.StepScripts_UpdateStateChanged;
            this.TestScripts.StateChanged -= this.StepScripts_UpdateStateChanged;
            this.ObjectScripts.StateChanged -= this.StepScripts_UpdateStateChanged;
            this.EquivalentStepScripts.StateChanged -= this.StepScripts_UpdateStateChanged;
            }


        #endregion

        #region Event Handlers

        /// <summary>
        ///     Handles the StateChanged event of the script collections.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void StepScripts_UpdateStateChanged(object sender, EventArgs e)
            {
            // Goes through the property setter, so StateChanged fires only if the flag was false
            // before.
            this.UpdateRequired = true;
            }
        #endregion

        #region Protected and Private methods

        private void OnUpdateStateChanged(EventArgs e)
            {
            // With no subscribers the delegate is null, and invoking it would throw.
            if(this.StateChanged != null)
                this.StateChanged(this, e);
            }

        #endregion

        #region IDSISerializer Members
        /// <summary>
        /// Cast to short and passed to BeginVersion by Write; its value comes from the resource
        /// array and is not fixed here.
        /// </summary>
        private static readonly short FILEVER = (short)ResourceArrays.GetInt32Element(5);

        public void Read(ProjectReader reader)
            {
            // Consumes the version header that Write emits with BeginVersion, so that the
            // collection data that follows starts at the right place.
            short nfileVer = reader.BeginVersion();

            // The read order must match the order Write uses: Object, EquivalentStep, Step, Test.
            this.ObjectScripts = reader.ReadObject<ObjectScriptCollection>();
            this.EquivalentStepScripts = reader.ReadObject<ObjectScriptCollection>();
            this.StepScripts = reader.ReadObject<ObjectScriptCollection>();
            // Each assignment replaces the collection created in the constructor with a newly read
            // one.
            this.TestScripts = reader.ReadObject<ObjectScriptCollection>();
            // The loaded collections are subscribed to StateChanged, so their changes set UpdateRequired.
            this.ObjectScripts.StateChanged += StepScripts_UpdateStateChanged;
            // Without these subscriptions, edits to the loaded collections would never set
            // UpdateRequired.
            this.EquivalentStepScripts.StateChanged += StepScripts_UpdateStateChanged;
            this.StepScripts.StateChanged += StepScripts_UpdateStateChanged;
            this.TestScripts.StateChanged += StepScripts_UpdateStateChanged;
            }

        public int Write(ProjectWriter writer)
            {
            int wSize = 0;

            // The version short is written first, ahead of the collections in the same order Read
            // expects.
            writer.BeginVersion(FILEVER);
          
            wSize += this.ObjectScripts.Write(writer);
            wSize += this.EquivalentStepScripts.Write(writer);
            wSize += this.StepScripts.Write(writer);
            wSize += this.TestScripts.Write(writer);
            // Each collection's Write reports its own byte count; sizeof(short) adds 2 for the
            // version header. For example, collections of 10, 0, 24 and 6 bytes give 42.
            return sizeof(short) + wSize;
            }

        #endregion

        #region IDSIXmlSerializable Members

        public void WriteXml(XmlWriter writer)
            {
            writer.WriteStartElement("Script");

            writer.WriteEndElement();
            }

        public Boolean Import(MlReader reader, String strPath)
            {
            return true;
            }
        #endregion


        #region Static Methods and Reference fixup

        /// <summary>
        /// Called once the entire Domain Object model is read in, to fix up the
        /// maintenance procedures based on ID
        /// </summary>
        public void AttachScripts( ProjectData projectData)
            {
            ObjectScript script;
            Design.Item item;
            // Looked up once, because the object-script pass searches both lists for every ID.
            var objects = projectData.Objects;
            var items = projectData.Items;

            // Fix up the step Scripts
            int i = this.StepScripts.Count;
            // Walking from the last index down means RemoveAt(i) only shifts entries already
            // visited. With Count 3, i takes 2, 1, 0, and removing index 1 leaves index 0 still to
            // visit.
            while (--i >= 0)
                {
                script = this.StepScripts[i];
                // no scripts loaded so remove this script
                if (script.ScriptAction == null || script.ScriptObjectIDs.Count == 0)
                    {
                    this.StepScripts.RemoveAt(i);
                    continue;
                    }

                // For MPI scripts, ParentObjectID names the diagnostic strategy and
                // ScriptObjectIDs hold procedure IDs. For the other non-Object types,
                // ParentParentID names the strategy, ParentObjectID the procedure, and the IDs
                // name steps.
                if (script.ObjectType == ScriptObjectType.MPI)
                    {
                    Diagnostics.DiagnosticStrategy mpi = projectData.DiagnosticStrategies.Find(strat => strat.ID == script.ParentObjectID);
                    // remove the script as the MPG could not be found
                    if (mpi == null)
                        {
                        this.StepScripts.RemoveAt(i);
                        continue;
                        }

                    int j = script.ScriptObjectIDs.Count;
                    // Also runs backward, so IDs whose procedure is missing can be dropped from
                    // ScriptObjectIDs without skipping the next ID.
                    while (--j >= 0)
                        {
                        int id = script.ScriptObjectIDs[j];

                        Diagnostics.DiagnosticProcedure proc = mpi.DiagnosticProcedures.Find(p => p.ID == id);
                        if (proc == null)
                            {
                            script.ScriptObjectIDs.RemoveAt(j);
                            continue;
                            }
                        else
                            {
                            // The link is made in both directions, so the procedure lists the
                            // script and the script lists the procedure.
                            proc.Scripts.Add(script);
                            script.ScriptObjects.Add(proc);
                            }
                        }

                    // this script has no isolations left
                    if (script.ScriptObjectIDs.Count == 0)
                        this.StepScripts.RemoveAt(i);
                    }
                else if (script.ObjectType != ScriptObjectType.Object)
                    {
                    Diagnostics.DiagnosticStrategy mpi = projectData.DiagnosticStrategies.Find(strat => strat.ID == script.ParentParentID);
                    // remove the script as the MPG could not be found
                    if (mpi == null)
                        {
                        this.StepScripts.RemoveAt(i);
                        continue;
                        }

                    Diagnostics.DiagnosticProcedure proc = mpi.DiagnosticProcedures.Find(p => p.ID == script.ParentObjectID);
                    // remove the script as the MPI could not be found
                    if (proc == null)
                        {
                        this.StepScripts.RemoveAt(i);
                        continue;
                        }

                    // An ID with no matching step adds the script to the procedure's Scripts
                    // instead; that ID is kept and the script records no object for it.
                    foreach (int id in script.ScriptObjectIDs)
                        {
                        Diagnostics.AbstractStep step = proc.DiagnosticSteps.Find(id);
                        if (step == null)
                            {
                            proc.Scripts.Add(script);
                            }
                        else
                            {
                            script.ScriptObjects.Add(step);
                            step.Scripts.Add(script);
                            }
                        }
                    }
                }

            // Fix up the test Scripts
            i = this.TestScripts.Count;
            while (--i >= 0)
                {
                script = this.TestScripts[i];
                // no scripts loaded so remove this script
                if (script.ScriptAction == null || script.ScriptObjectIDs.Count == 0)
                    {
                    this.TestScripts.RemoveAt(i);
                    continue;
                    }

                // Test IDs that match no test are skipped but stay in ScriptObjectIDs, and the
                // script is kept even if nothing matched.
                foreach (Int32 id in script.ScriptObjectIDs)
                    {
                    Test test = projectData.Tests.Find(id);
                    if (test != null)
                        {
                        script.ScriptObjects.Add(test);
                        test.Scripts.Add(script);
                        }
                    }
                }
            // Fix up the object Scripts
            i = this.ObjectScripts.Count;
            while (--i >= 0)
                {
                script = this.ObjectScripts[i];
                // no scripts loaded so remove this script
                if (script.ScriptAction == null || script.ScriptObjectIDs.Count == 0)
                    {
                    this.ObjectScripts.RemoveAt(i);
                    continue;
                    }

                foreach (Int32 id in script.ScriptObjectIDs)
                    {
                    // Items are searched before item objects. The continue stops an ID that
                    // matches an item from also being linked to an item object with the same ID.
                    item = items.Find(id);
                    if(item != null)
                        {
                        script.ScriptObjects.Add(item);
                        item.Scripts.Add(script);
                        continue;
                        }

                    Design.ItemObject itemObject = objects.Find(id);
                    if(itemObject != null)
                        {
                        script.ScriptObjects.Add(itemObject);
                        itemObject.Scripts.Add(script);
                        }
                    }
                }

            // Fixup the equivalent step Scripts
            i = this.EquivalentStepScripts.Count;
            while (--i >= 0)
                {
                script = this.EquivalentStepScripts[i];
                // no scripts loaded so remove this script
                if (script.ScriptAction == null || script.ScriptObjectIDs.Count == 0)
                    {
                    this.EquivalentStepScripts.RemoveAt(i);
                    continue;
                    }

                Diagnostics.DiagnosticStrategy mpi = projectData.DiagnosticStrategies.Find(strat => strat.ID == script.ParentParentID);
                // If the strategy or procedure is missing, the script stays in the collection with
                // no linked fault groups; this pass never removes it for that reason.
                if (mpi != null)
                    {
                    Diagnostics.DiagnosticProcedure proc = mpi.DiagnosticProcedures.Find(p => p.ID == script.ParentObjectID);
                    if (proc != null)
                        {
                        foreach (Int32 id in script.ScriptObjectIDs)
                            {
                            Maintenance.FaultGroup fg = proc.FaultGroups.Find(id);
                            if (fg != null)
                                {
                                script.ScriptObjects.Add(fg);
                                fg.Scripts.Add(script);
                                }
                            }
                        }
                    }
                }

            // go through MPIs and MPI steps and link to Scripts
            List<ObjectScript> scripts = new List<ObjectScript>();
            foreach (Diagnostics.DiagnosticStrategy mpi in projectData.DiagnosticStrategies)
                {
                foreach (Diagnostics.DiagnosticProcedure proc in mpi.DiagnosticProcedures)
                    {
                    foreach (Diagnostics.DiagnosticStep step in proc.DiagnosticSteps)
                        {
                        scripts.Clear();
                        // Only steps whose execution type is Pass or Fail collect scripts; any
                        // other type leaves the list empty and the step unchanged.
                        if (step.Execution.type == Diagnostics.ExecutionType.Pass)
                            step.ExecuteScripts(proc, scripts, projectData, ScriptActionType.IsolationPass);
                        else if (step.Execution.type == Diagnostics.ExecutionType.Fail)
                            step.ExecuteScripts(proc, scripts, projectData, ScriptActionType.IsolationFail);

                        if (scripts.Count > 0)
                            step.SetDescriptionTypeReference(scripts[0].ScriptAction as DescriptionTypeAction);
                        }
                    }
                }
            }

        public void ExecuteStep(Diagnostics.DiagnosticProcedure proc, List<ObjectScript> scripts, Diagnostics.AbstractStep step, ProjectData projectData, ScriptActionType type)
            {
            // Forwards to the step's own ExecuteScripts, which fills the caller's list; this
            // method adds no logic of its own.
            step.ExecuteScripts(proc, scripts, projectData, type);
            }

        /// <summary>
        /// Detaches a script from all its objects or from the given parent only,
        /// and drops the script once no objects are left
        /// </summary>
        /// <param name="script"></param>
        /// <param name="parent"></param>
        /// <param name="detachAll"></param>
        public void LinkScriptToObject(ObjectScript script, IScriptedObject parent, bool detachAll)
            {
            if(detachAll)
                {
                // Each object's Scripts list is changed, not script.ScriptObjects, so iterating
                // ScriptObjects here is not disturbed before it is cleared below.
                foreach (IScriptedObject scriptedObject in script.ScriptObjects)
                    {
                    scriptedObject.Scripts.Remove(script);
                    }

                script.ScriptObjects.Clear();
                // Clearing the IDs as well keeps a later AttachScripts from linking the script
                // again.
                script.ScriptObjectIDs.Clear();
                }
            else
                {
                // Only the given parent loses the script; any other objects stay linked to it.
                parent.Scripts.Remove(script);
                script.RemoveScriptedObject(parent);
                }

            // check to see if this script is empty after removing
            if(script.ScriptObjects.Count == 0)
                {
                // step based scripts
                if(parent is Diagnostics.ITroubleshootingProcedure || parent is Diagnostics.AbstractStep)
                    this.StepScripts.RemoveScript(script);
                // test scripts
                else if(parent is Test)
                    this.TestScripts.RemoveScript(script);
                // object scripts
                else if(parent is Design.IItemObject)
                    this.ObjectScripts.RemoveScript(script);
                // equivalent step scripts
                else if(parent is Maintenance.FaultGroup)
                    this.EquivalentStepScripts.RemoveScript(script);
                }
            }
        #endregion
        }
    }
