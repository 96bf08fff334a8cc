using System;
using System.Collections.Generic;
using EVRALIX.Serialization;
using EVRALIX.Xml;

using EVRALIX.Project.Diagnostics;
using EVRALIX.Project.Maintenance;
using EVRALIX.Project.Design;
using EVRALIX.Project.Tests;

namespace EVRALIX.Project.Scripting
{
	/// <summary>
	/// Each Script contains an expression that is checked against the rest of the system. 
	/// This collection maintains a list of child scripts
    /// </summary>
    public class ObjectScriptCollection : IDSISerializer, IDisposable, IEnumerable<ObjectScript>, IXmlReader
    {
		/// <summary>
		/// This version number is written at the start of every binary save.
		/// </summary>
		private static readonly short FILEVER = 2;

        #region Low-level object stuff
		/// <summary>
		/// Fires when the update state of this collection changes
		/// </summary>
        public event EventHandler StateChanged;

		/// <summary>
		/// raise event
		/// </summary>
		/// <param name="e"></param>
		protected void OnUpdateStateChanged(EventArgs e)
        {
            if(StateChanged != null)
                StateChanged(this, e);
        }
		
		/// <summary>
		/// Fires when a child item is added or removed
		/// </summary>
        public event EventHandler ListChanged;

		/// <summary>
		/// raise event
		/// </summary>
		/// <param name="e"></param>
        protected void OnCollectionChanged(EventArgs e)
        {
            if(ListChanged != null)
                ListChanged(this, e);
        }

		/// <summary>
		/// Backing field for UpdateRequired
		/// </summary>
		protected bool updateRequired = false;
		/// <summary>
		/// Indicates that the collection needs an update. Raises StateChanged when the value changes.
		/// </summary>
		public bool UpdateRequired
		{
			get { return(updateRequired); }
			set 
			{
				// StateChanged fires only on a real change. Setting the same value twice raises it
				// once.
				if(updateRequired!= value)
				{
					updateRequired = value;
					OnUpdateStateChanged(EventArgs.Empty);			
				}
			}
		}

		/// <summary>
		/// Clears the update flag and refreshes every script
		/// </summary>
		public void RefreshScripts()
        {
            // The backing field is set directly, so clearing the flag here does not raise
            // StateChanged.
            updateRequired = false;
            // The refresh runs from the last script to the first.
            for(int i = objectScripts.Count - 1; i >= 0; i--)
                objectScripts[i].RefreshScript();
        }

		/// <summary>
		/// Returns the next available scriptID to assign to a new object script
		/// </summary>
		public int NextScriptID
		{
			get
			{
				// Because the list is kept sorted by ID, the last entry holds the largest ID. For
				// IDs 0, 3 and 7 this returns 8. An empty collection returns 0.
				if (objectScripts.Count > 0)
					return objectScripts[objectScripts.Count - 1].ID + 1;
                else
                    return 0;
            }
		}
		/// <summary>
		/// manage scripted object IDs
		/// </summary>
		protected IDScriptListCollection ScriptedObjects = new IDScriptListCollection();

		#endregion

		#region Low-level List/Collection/Enumerable<T> encapsulation stuff
		/// <summary>
		/// Stores the ObjectScript that are in this collection in a list
		/// </summary>
		protected List<ObjectScript> objectScripts = new List<ObjectScript>();

		/// <summary>
		/// Default constructor for BANDIT XmlIO
		/// </summary>
		public ObjectScriptCollection()
		{
			ScriptedObjects = new IDScriptListCollection();
			RefreshScripts();
		}

        #region IDisposable
        /// <summary>
        /// cleanup stuff
        /// </summary>
        public void Dispose()
        {
            Release(true);
            GC.SuppressFinalize(this);
        }
        /// <summary>
        /// cleanup stuff
        /// </summary>
        /// <param name="disposing"></param>
        public void Release(bool disposing)
        {
            // Managed cleanup runs only when disposing is true. With false, nothing is released.
            if (disposing)
            {
                // get rid of managed resources
                if (StateChanged != null)
                {
                    // The invocation list is copied before unsubscribing, so the loop does not
                    // change the delegate it is walking.
                    Delegate[] d = StateChanged.GetInvocationList();
                    for (int i = 0; i < d.Length; i++)
                        StateChanged -= (EventHandler)d[i];
                }

                if (ListChanged != null)
                {
                    Delegate[] d = ListChanged.GetInvocationList();
                    for (int i = 0; i < d.Length; i++)
                        ListChanged -= (EventHandler)d[i];
                }

                //clear out list
                foreach (ObjectScript script in objectScripts)
                    script.Dispose();
			}
		}
        #endregion

        /// <summary>
        /// Provides access to script at index location
        /// </summary>
        public ObjectScript this [int index]
        {
            get { return(objectScripts[index]);}
        }

		/// <summary>
		/// Any change in a child script's state marks the whole collection as needing an update.
		/// </summary>
		private void Item_UpdateStateChanged(object sender, EventArgs e)
        {
            UpdateRequired = true;
        }

		#region IXmlReader Members
		/// <summary>
		/// ProjectWriter uses this to import data form XML
		/// </summary>
		/// <param name="xmlReader"></param>
		/// <param name="currentEDVElement"></param>
		/// <returns></returns>
		public bool Import(MlReader xmlReader, string currentEDVElement)
        {
            // Elements with any other name are refused with false, so the caller can offer them to
            // another reader.
            if (currentEDVElement != XMLFields.SCRIPT_OBJECT_COLLECTION)
                return (false);
            // Each matching element adds one script at the end of the list, without the ID
            // ordering that InsertScript keeps.
            objectScripts.Add(xmlReader.ReadClassData<ObjectScript>(currentEDVElement));
            return (true);
        }

		/// <summary>
        /// Used for the xml writing when not using the Save ProjectAs functionality
		/// </summary>
		/// <param name="xmlOut"></param>
        public void WriteXml(System.Xml.XmlWriter xmlOut)
        {
			//Start the parent tag
            xmlOut.WriteStartElement(XMLFields.SCRIPT_OBJECT_COLLECTION);
           
			//loop through the object collection and call the children's write function
            foreach (ObjectScript script in this.objectScripts)
                script.WriteXml(xmlOut, XMLFields.SCRIPT_OBJECT);

			//Close the Parent tag
            xmlOut.WriteEndElement();
        }

        #endregion

        #region IList members

        /// <summary>
        /// Indicates the current capacity for this collection of objectScripts
        /// </summary>
        public int Capacity
        {
            get {return(objectScripts.Capacity);}
            set 
            {
                objectScripts.Capacity = value; 
            }
        }

        /// <summary>
        /// Indicates the number of objectScripts contained in this collection
        /// </summary>
        public int Count
        {
            get {return(objectScripts.Count);}
        }

        /// <summary>
        /// Adds the given script and fires both the ListChanged and StateChanged events.
        /// </summary>
        /// <param name="script">ObjectScript to add</param>
        public void Add(ObjectScript script)
        {
            InsertScript(script, true);
        }

        /// <summary>
        /// Inserts the given script into this collection, keeping the list sorted by ID. A script
        /// whose ID is already present is not added. Fires the ListChanged event, and 
        /// the StateChanged event if fireUpdateStateChange is true.
        /// </summary>
        /// <param name="script">ObjectScript to insert</param>
		/// <param name="fireUpdateStateChange">If true, will also fire StateChanged</param>
        public void InsertScript(ObjectScript script, bool fireUpdateStateChange)
        {
			//Convert to local var to simplify
			List <ObjectScript> myScripts = this.objectScripts;

			int end = myScripts.Count;
			int scriptID = script.ID;

			// With an empty list there is nothing to search, so the script simply becomes the only
			// entry.
			if (end == 0)
			{
				// Add to the end of the list
				myScripts.Add(script);
				this.ScriptedObjects.AddScriptedObject(script);
			}
			else
			{
				// Binary search for the first script whose ID is not less than the new one
				int low = 0;
				int high = end;
				// The loop keeps this rule: everything before low has a smaller ID, and everything
				// from high on has an ID at least as large. It stops when the two meet.
				while (low < high)
				{
					// The midpoint is taken as low plus half the gap rather than (low + high) / 2,
					// so the sum cannot overflow for large counts. This is a lower-bound search:
					// for IDs 2, 5, 9 and a new ID 6, it ends with low = 2 and the script goes
					// between 5 and 9.
					int middle = low + (high - low) / 2;
					if (myScripts[middle].ID >= scriptID)
						high = middle;
					else
						low = middle + 1;
				}

				// A script with this ID already exists
				if (low < end && myScripts[low].ID == scriptID)
					return;

				// Inserting at low keeps the list in ascending ID order. NextScriptID and the
				// duplicate check above both rely on that order.
				myScripts.Insert(low, script);
				this.ScriptedObjects.AddScriptedObject(script);
			}
        
			// ListChanged is raised before StateChanged. A duplicate ID returns earlier and raises
			// neither.
			this.OnCollectionChanged(EventArgs.Empty);

			if(fireUpdateStateChange == true)
                UpdateRequired = true;
        }

        /// <summary>
        /// Removes the script from the list. Also raises the appropriate events.
        /// </summary>
        /// <param name="script">ObjectScript to remove</param>
		/// <returns>Returns true on successful remove, false on fail.</returns>
		public bool RemoveScript(ObjectScript script)
        {
            // The events below are raised even when the script was not in the list, and then the
            // method returns false.
            bool returnFlag = this.objectScripts.Remove(script);
            //remove events handlers
			script.StateChanged -= new EventHandler(Item_UpdateStateChanged);
			this.OnCollectionChanged(EventArgs.Empty);
            UpdateRequired = true;
            return(returnFlag);
        }

        /// <summary>
        /// Removes the script from the list. Also raises the appropriate events.
        /// </summary>
        /// <param name="index">Index of script to remove</param>
        public void RemoveAt(int index)
        {
            // An index out of range throws before any event is raised.
            RemoveScript(objectScripts[index]);
        }
        /// <summary>
        /// Detaches an ObjectScript from scripted objects. When the script is no longer
        /// attached to any scripted object, it is removed from this collection.
        /// </summary>
        /// <param name="script">the objectScript</param>
        /// <param name="myScriptedObject">the scriptedObject</param>
        /// <param name="strict">if true, the script is detached from every scripted object it is attached to</param>
        public void RemoveScriptedObject(
            ObjectScript script,
            IScriptedObject myScriptedObject,
            bool strict)
        {
            if (strict)
            {
                // The parents list is cleared only after the loop, because clearing it inside the
                // foreach would break the enumeration.
                System.Collections.Generic.List <IScriptedObject> parents = script.ScriptObjects;

                #region remove from others
                foreach (IScriptedObject parent in parents)
                {
                    parent.Scripts.Remove(script);
                }
                #endregion

                parents.Clear();
                script.ScriptObjectIDs.Clear();
            }
            else
            {
                myScriptedObject.Scripts.Remove(script);
                script.RemoveScriptedObject(myScriptedObject);
            }

            // The script leaves the collection only once no scripted object refers to it. A
            // partial detach keeps it listed.
            if (script.ScriptObjects.Count == 0)
                objectScripts.Remove(script);

            // ListChanged and StateChanged are raised even when the script stays in the list.
            this.OnCollectionChanged(EventArgs.Empty);
            this.UpdateRequired = true;
        }

        /// <summary>
        /// returns the index of the script in this collection
        /// </summary>
        /// <param name="script"></param>
        /// <returns></returns>
        public int IndexOfScript(ObjectScript script)
        {
            return objectScripts.IndexOf(script);
        }

        /// <summary>
        /// Inserts the script at the given index and listens to its update state
        /// </summary>
        /// <param name="index"></param>
        /// <param name="script"></param>
        public void ReplaceAt(int index, ObjectScript script)
        {
            // This inserts rather than overwrites, so Count grows by one. The caller must keep the
            // ID order that NextScriptID and InsertScript depend on.
            this.objectScripts.Insert(index, script);
            // Later state changes in this script will set UpdateRequired on the collection.
            script.StateChanged += new EventHandler(Item_UpdateStateChanged);
            this.OnCollectionChanged(EventArgs.Empty);
            UpdateRequired = true;
        }

        #endregion

        #region IDSISerializer members
        public void Read(ProjectReader xmlReader)
        {
            xmlReader.ReadIdFromMl();
            int index = 0;
            // The count is read after the ID and decides how many ObjectScript records follow. A
            // count of zero reads nothing more.
            int count = xmlReader.UnpackNum();
            while (index < count)
            {
                objectScripts.Add(xmlReader.ReadObject<ObjectScript>());
                ++index;
            }
        }
        /// <summary>
        /// The layout is the format version, then the count, then each script in ID order. The
        /// return value is 1 + 1 + the sum of what each script writes. For example, three scripts
        /// that each report 2 give 8.
        /// </summary>
        public int Write(ProjectWriter xmlWriter)
        {
            // The version is written first, so a reader can tell the layout apart before reading
            // the count.
            xmlWriter.PackNum(FILEVER);
            int count = this.objectScripts.Count;
            xmlWriter.PackNum(count);
            int written = 1;
            int index = 0;
            while (index < count)
            {
                written += this.objectScripts[index].ProjectWrite(xmlWriter);
                ++index;
            }
            return 1 + written;
        }
        #endregion

        /// <summary>
        /// Returns an enumerator over the scripts in this collection
        /// </summary>
        /// <returns></returns>
        public System.Collections.Generic.IEnumerator<ObjectScript> GetScriptEnumerator()
        {
            return this.objectScripts.GetEnumerator();
        }
		/// <summary>
        /// Returns an enumerator over the scripts in this collection
        /// </summary>
        /// <returns></returns>
		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
		{
			return this.objectScripts.GetEnumerator();
		}
		/// <summary>
		/// Returns an enumerator over the scripts in this collection
		/// </summary>
		/// <returns></returns>
		System.Collections.Generic.IEnumerator<ObjectScript> System.Collections.Generic.IEnumerable<ObjectScript>.GetEnumerator()
		{
			return this.objectScripts.GetEnumerator();
		}
		#endregion

        #region project data
		/// <summary>
		/// Links every ObjectScript with the scripted objects it references and removes
		/// the scripts that can no longer map to an object in the project.
		/// Afterwards makes sure all steps have a description action.
		/// </summary>
		/// <param name="project"></param>
		public void UpdateScriptsAgainstProject(ProjectData project) => ResolveReferences(project);
		public void RemoveEmpty(ProjectData project) => ResolveReferences(project);

		public void ResolveReferences(ProjectData project)
        {
            ObjectScript Sc;
            ScriptObjectType Type;

            int index = objectScripts.Count;
            // The walk runs from the end toward the start, so RemoveAt(index) only shifts entries
            // that have already been visited.
            while ((--index >= 0))
            {
                Sc = objectScripts[index];

                #region Remove empty scripts
                //Removes any empty view elements, or empty action scripts.
                if ((Sc.ScriptAction == null) || (Sc.ScriptObjectIDs.Count == 0))
                {
                    // Scripts with no action or no target IDs are dropped before any lookup is
                    // done.
                    this.objectScripts.RemoveAt(index);
                    continue;
                }
                #endregion

                Type = Sc.ObjectType;

                #region switch Type
                switch (Type)
                {
                    case ScriptObjectType.DiagnosticProcedure:
						#region retrieve strategy
						DiagnosticStrategy tempStrategy = project.DiagnosticStrategies.Find((DiagnosticStrategy strat) =>
						{
							return strat.ID == Sc.ParentObjectID;
						});
						if (tempStrategy == null)
						{
							objectScripts.RemoveAt(index);
							continue;
						}
						#endregion

						#region tests for proc and asociates scripts to them
						int subIndex = Sc.ScriptObjectIDs.Count;
						// The IDs are walked backwards so RemoveAt(subIndex) does not skip the
						// next ID. IDs of procedures that cannot be found are dropped, but the
						// script itself is kept.
						while ((--subIndex >= 0)) //we have a list of procIDs, so we need to make sure we have a proper script object for everyone
						{
							#region retrieve proc
							int procID = Sc.ScriptObjectIDs[subIndex];
							DiagnosticProcedure DP = tempStrategy.DiagnosticProcedures.FindFirst(proc => proc.ID == procID);

							if (DP == null)
							{
								//if we arent able to find the proc, remove it
								Sc.ScriptObjectIDs.RemoveAt(subIndex);
								continue;
							}
							#endregion

							// A script is linked to a procedure only if that procedure also lists
							// the script. If the link does not go both ways, the whole script is
							// removed from the collection.
							if (!DP.Scripts.Contains(Sc))
							{
								this.objectScripts.RemoveAt(index);
								break;
							}
							else
							{
								Sc.ScriptObjects.Add(DP);
							}
						}

						// If no procedure IDs are left, the script has nothing to attach to and is
						// removed.
						if (Sc.ScriptObjectIDs.Count == 0)
						{
							//if we arent able to create a relationship, this ObjectScript should be removed
							objectScripts.RemoveAt(index);
							continue;
						}
						#endregion
						break;
					
					case ScriptObjectType.DiagnosticStep:
					case ScriptObjectType.EquivalentFaultGroup:
						#region retrieve strategy
						// Step and fault group scripts find their strategy through ParentParentID
						// and their procedure through ParentObjectID. If either one is missing,
						// the script is dropped.
						DiagnosticStrategy ts = project.DiagnosticStrategies.Find((DiagnosticStrategy strat) => { return (strat.ID == Sc.ParentParentID); });
						if (ts == null)
						{
							objectScripts.RemoveAt(index);
							continue;
						}
						#endregion

						#region retrieve proc
						DiagnosticProcedure procedure = ts.DiagnosticProcedures.FindFirst(proc => { return (proc.ID == Sc.ParentObjectID); });
						if (procedure == null)
						{
							objectScripts.RemoveAt(index);
							continue;
						}
						#endregion

						#region retrieve temp_Object handle accordingly
						if (Sc.ObjectType == ScriptObjectType.DiagnosticStep)
						{
							#region For each
							IEnumerator<int> stepIDs = Sc.ScriptObjectIDs.GetEnumerator();
							try { while (stepIDs.MoveNext())
							{
								int ss = stepIDs.Current;
								// A single missing or unlinked step removes the whole script, not
								// just that ID.
								AbstractStep step = procedure.DiagnosticSteps.Find(ss);
								if (step == null)
								{
									objectScripts.RemoveAt(index);
									break;
								}

								if (!step.Scripts.Contains((Sc)))
								{
									objectScripts.RemoveAt(index);
									break;
								}

								Sc.ScriptObjects.Add(step);
							}
						} finally { if (stepIDs != null) { stepIDs.Dispose(); } }
							#endregion
						}
						else //FaultGroup
						{
							#region For each
							IEnumerator<int> groupIDs = Sc.ScriptObjectIDs.GetEnumerator();
							try { while (groupIDs.MoveNext())
							{
								int ss = groupIDs.Current;
								FaultGroup faultGroup = procedure.FaultGroups.Find(ss);
								if (faultGroup != null)
								{
									if (!faultGroup.Scripts.Contains((Sc)))
									{
										objectScripts.RemoveAt(index);
										break;
									}
									else
										Sc.ScriptObjects.Add(faultGroup);
								}
								else
								{
									objectScripts.RemoveAt(index);
									break;
								}
							}
						} finally { if (groupIDs != null) { groupIDs.Dispose(); } }
							#endregion
						}
						#endregion
						break;
					case ScriptObjectType.Test:
						#region For each

						IEnumerator<int> testIDs = Sc.ScriptObjectIDs.GetEnumerator();
						try { while (testIDs.MoveNext())
						{
							int ss = testIDs.Current;
							Test test = project.Tests.Find(ss);
							if (test != null)
							{
								if (!test.Scripts.Contains((Sc)))
								{
									objectScripts.RemoveAt(index);
									break;
								}
								else
									Sc.ScriptObjects.Add(test);
							}
							else
							{
								objectScripts.RemoveAt(index);
								break;
							}
						}
					} finally { if (testIDs != null) { testIDs.Dispose(); } }
						#endregion
						break;

					case ScriptObjectType.Item:
					case ScriptObjectType.Object:
						#region For each
						IEnumerator<int> itemIDs = Sc.ScriptObjectIDs.GetEnumerator();
						try { while (itemIDs.MoveNext())
						{
							int ss = itemIDs.Current;
							// Item IDs are looked up first. Only when no item matches is the ID
							// tried as an object. An ID that matches neither is skipped, and the
							// script stays.
							Item item = project.Items.TryGetValue(ss);
							if (item != null)
							{
								Sc.ScriptObjects.Add(item);
								// The result of this Contains call is not used, so an item is
								// linked whether or not it lists the script.
								item.Scripts.Contains((Sc));
							}
							else
							{
								ItemObject itemObject = project.Objects.TryGetValue(ss);
								if (itemObject != null)
								{
									if (!itemObject.Scripts.Contains((Sc)))
									{
										objectScripts.RemoveAt(index);
										break;
									}
									else
										Sc.ScriptObjects.Add(itemObject);
								}
							}
						}
					} finally { if (itemIDs != null) { itemIDs.Dispose(); } }
						#endregion
						break;
				}
				#endregion
			}

            //make sure all steps have a desc action 
            System.Collections.Generic.List <ObjectScript> tempDesc;
            tempDesc = new System.Collections.Generic.List<ObjectScript>();

            System.Collections.Generic.IEnumerator<DiagnosticStrategy> myStrats = project.DiagnosticStrategies.GetEnumerator();
            try
            {
                while (myStrats.MoveNext())
                {
                    System.Collections.Generic.IEnumerator<DiagnosticProcedure> myProc = myStrats.Current.DiagnosticProcedures.GetProcedureEnumerator();
                    try
                    {
                        while (myProc.MoveNext())
                        {
                            System.Collections.IEnumerator stepenum = myProc.Current.DiagnosticSteps.GetStepEnumerator();
                            try
                            {
                                while (stepenum.MoveNext())
                                {
                                    #region guarantees there is an IDSA on the first scripted object of every step
                                    DiagnosticStep step = (DiagnosticStep)stepenum.Current;
                                    tempDesc.Clear();

                                    // Any exception from running a step's scripts is swallowed, so
                                    // one bad step does not stop the pass over the rest of the
                                    // project.
                                    try
                                    {
                                        // Only Action and Test execution types run scripts here.
                                        // Any other type leaves the step as it is.
                                        switch ( step.Execution.type)
                                        {
                                            case DiagnosticStep.ExecutionTypes.Action:
                                                step.ExecuteScripts(myProc.Current, tempDesc, project, ScriptActionType.PassedAction);
                                                break;
                                            case DiagnosticStep.ExecutionTypes.Test:
                                                step.ExecuteScripts(myProc.Current, tempDesc, project, ScriptActionType.PassedTest);
                                                break;
                                        }
                                    }
                                    catch (System.Exception)
                                    {
                                    }
                                    //This means there are DESC actions
                                    if (tempDesc.Count > 0)
                                    {
                                        //create the DescriptionReference using an equal description
                                        step.SetDescriptionTypeReference(tempDesc[0].ScriptAction as DescriptionTypeAction);
                                    }
                                    tempDesc.Clear();
                                    #endregion
                                }
                            }
                            finally
                            {
                                System.IDisposable disposableSteps = stepenum as System.IDisposable;
                                if (disposableSteps != null) { disposableSteps.Dispose(); }
                            }

                            System.Collections.Generic.IEnumerator<FaultGroup> myFaultGroups = myProc.Current.FaultGroups.GetFaultGroupEnumerator();
                            try
                            {
                                while (myFaultGroups.MoveNext())
                                {
                                    FaultGroup fg = myFaultGroups.Current;

                                    tempDesc.Clear();

                                    //check to see if this fg has a passed action
                                    if (IScriptedObjectExtensions.FindScriptAction(fg, ScriptActionType.PassedAction) is DescriptionTypeAction desc)
                                    {
                                        //does the FG location reference a correct step?
                                        System.Collections.Generic.IEnumerator<FaultGroupLocation> enumer = fg.Locations.GetEnumerator();
                                        try
                                        {
                                            while (enumer.MoveNext())
                                            {
                                                DiagnosticStep targetStep = enumer.Current.DiagnosticStep;
                                                // A step that already has a description reference
                                                // keeps it. Otherwise the first fault group whose
                                                // passed action is a DescriptionTypeAction and whose
                                                // location points at the step fills it in.
                                                if (targetStep.DescriptionTypeReference == null)
                                                {
                                                    targetStep.SetDescriptionTypeReference(desc);
                                                }
                                            }
                                        }
                                        finally { if (enumer != null) { enumer.Dispose(); } }
                                    }
                                }
                            }
                            finally { if (myFaultGroups != null) { myFaultGroups.Dispose(); } }
                        }
                    }
                    finally { if (myProc != null) { myProc.Dispose(); } }
                }
            }
            finally { myStrats.Dispose(); }
        }

        #endregion

		/// <summary>
		/// State of a script collection
		/// </summary>
		public enum ScriptState : int
		{
			/// <summary>
			/// The values are set explicitly so the stored numbers stay fixed if members are
			/// reordered.
			/// </summary>
			Pending = 0,
			Active = 1,
			Suspended = 2,
			Closed = 3,
		}
	}
}
