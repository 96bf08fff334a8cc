/*
 * Holds one script entry that binds a ScriptAction and a scope rule to a set of scripted objects,
 * tracked both as a sorted ID list and as live object references. Property setters and the
 * action's own StateChanged both funnel into UpdateRequired, which raises StateChanged so
 * listeners learn the script needs attention. RefreshScript clears that flag on the script and its
 * action without raising the event. WriteXml persists the fields as child elements, and Import
 * restores them one element at a time, filling only the ID list and not the object list.
 */
using EVRALIX.Serialization;
using EVRALIX.Xml;
using EVRALIX.Project.Diagnostics;
using EVRALIX.Project.Design;
using EVRALIX.Project.Tests;
using EVRALIX.Project.Maintenance;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using EVRALIX.Collections;
using System.Linq;

namespace EVRALIX.Project.Scripting
{
    public class ObjectScript : IDSISerializer, IXmlReader, IDisposable
    {
        #region Public EventHundlers

        /// <summary>EventHandler for update state</summary>
        public event EventHandler StateChanged;

        /// <summary>
        /// Raises StateChanged. UpdateRequired's setter calls it on every assignment, not just on a
        /// change.
        /// </summary>
        private void OnUpdateStateChanged(EventArgs e)
        {
            // verify if any event present
            if (StateChanged != null)
            {
                // trigger event
                StateChanged(this, e);
            }
        }

        public event EventHandler NameChangedEvent;

        /// <summary>
        /// Raises NameChangedEvent. The Name setter and the DefaultName setter call it.
        /// </summary>
        private void OnNameChanged(EventArgs e)
        {
            // verify if any event present
            if (NameChangedEvent != null)
            {
                // trigger event
                NameChangedEvent(this, e);
            }
        }
        #endregion

        #region Public properties

        public int ID
        {
            get { return _scriptID; }
            set
            {
                // The guard keeps an unchanged value from raising StateChanged; the same pattern
                // recurs in the other setters.
                if (_scriptID != value)
                {
                    _scriptID = value;
                    UpdateRequired = true;
                }
            }
        }

        public ScriptObjectType ObjectType
        {
            get
            {
                return _objectType;
            }
            set
            {
                if (_objectType != value)
                {
                    _objectType = value;
                    UpdateRequired = true;
                }
            }
        }

        /// <summary>
        /// Holds the IDs that sit alongside ScriptObjects. AddScriptedObject and
        /// RemoveScriptedObject keep the two in step, but Import fills only this list.
        /// </summary>
        public SortedIntList ScriptObjectIDs { get; private set; }

        internal SortedIntList NewScripObjectIDs { get; set; }

        public int ParentParentID
        {
            get { return _parentParentID; }
            set
            {
                if (_parentParentID != value)
                {
                    _parentParentID = value;
                    UpdateRequired = true;
                }
            }
        }

        public int ParentObjectID
        {
            get { return _parentObjectID; }
            set
            {
                if (_parentObjectID != value)
                {
                    _parentObjectID = value;
                    UpdateRequired = true;
                }
            }
        }

        public string Name
        {
            get
            {
                // While the default name is on, the name is built on each read, so it follows the
                // action and the object list without being stored.
                if (_defaultName)
                {
                    string SubTitle = string.Empty;

                    // With no action the subtitle is the fixed text "Multiple Objects".
                    if (ScriptAction == null)
                    {
                        SubTitle = "Multiple Objects";
                    }
                    else
                    {
                        SubTitle = ScriptAction.type.GetDisplayValue();
                    }

                    string items = string.Empty;
                    // With an action whose display value is "X", three objects give "X (3)", one
                    // object named "Pump" gives "X (Pump)", and no objects give "X " with a
                    // trailing space.
                    if (ScriptObjects.Count() > 1)
                    {
                        items = "(" + ScriptObjects.Count() + ")";
                    }
                    else if (ScriptObjects.Count() == 1)
                    {
                        items = "(" + ScriptObjects.First().Name + ")";
                    }

                    return SubTitle + " " + items;
                }
                return _name;
            }
            set
            {
                // Assigning any differing name switches off the default name, so the getter then
                // returns the stored text. Unlike the other setters, it does not set
                // UpdateRequired.
                if (_name != value)
                {
                    _name = value;
                    _defaultName = false;
                    OnNameChanged(EventArgs.Empty);
                }
            }
        }

        public bool DefaultName
        {
            get { return _defaultName; }
            set
            {
                if (_defaultName != value)
                {
                    _defaultName = value; 
                    OnNameChanged(EventArgs.Empty);
                    // Setting DefaultName to true makes the getter build the name again, but _name
                    // keeps its old text for WriteXml.
                    UpdateRequired = true;
                }
            }
        }

        public List<IScriptedObject> ScriptObjects { get; private set; }
        
        public ScriptAction ScriptAction
        {
            get { return _scriptAction; }
            set
            {
                // Moving the MemberChanged subscription from the old action to the new one means
                // only the current action can mark this script as needing an update.
                if (_scriptAction != value)
                {
                    //unsubscribe the event of _scriptAction.StateChanged
                    if (_scriptAction != null)
                        _scriptAction.StateChanged -= MemberChanged;

                    //assign new action
                    _scriptAction = value;                    

                    //subscribe the event of _scriptAction.StateChanged
                    if (_scriptAction != null)
                        _scriptAction.StateChanged += MemberChanged;

                    UpdateRequired = true;
                }
            }
        }

        public ScriptScopeRule ScopeRule
        {
            get { return _scopeRule; }
            set
            {
                if (_scopeRule != value)
                {
                    _scopeRule = value;
                    UpdateRequired = true;
                }
            }
        }

        /// <summary>
        /// Every assignment raises StateChanged, even when the value is the same. RefreshScript
        /// writes the field directly to avoid that.
        /// </summary>
        public bool UpdateRequired
        {
            get { return updateRequired; }
            set
            {
                updateRequired = value;
                OnUpdateStateChanged(EventArgs.Empty);
            }
        }

        #endregion

        #region Private properties

        private int _scriptID;

        private ScriptObjectType _objectType;
        private int _parentObjectID;
        private int _parentParentID;
        private ScriptAction _scriptAction;
        private string _name;
        private bool _defaultName;
        private ScriptScopeRule _scopeRule;
        /// <summary>
        /// This is the backing field for UpdateRequired. It is protected, so derived types can
        /// change it without raising StateChanged.
        /// </summary>
        protected bool updateRequired;

        #endregion

        #region Public methods

        /// <summary>
        /// Marks the script and its action as up to date. Because it writes the field directly, no
        /// StateChanged is raised.
        /// </summary>
        public void RefreshScript()
        {
            updateRequired = false;

            if (ScriptAction != null)
            {
                ScriptAction.ClearUpdateRequired();
            }
        }

        #endregion

        #region IDisposable Members
        /// <summary>default ctor</summary>
        public ObjectScript()
        {
            _defaultName = true;
            _objectType = ScriptObjectType.FaultMeasurement;
            updateRequired = false;
            _scopeRule = ScriptScopeRule.Off;
            _name = string.Empty;
            // The fields already hold 0, so these setters see no change and do not set
            // UpdateRequired.
            ParentParentID = ParentObjectID = 0;
            // _scriptAction is already null, so the setter does nothing here.
            ScriptAction = null;
            ScriptObjectIDs = new SortedIntList();
            ScriptObjects = new List<IScriptedObject>();
        }

        /// <summary>
        /// Seeds the script with one object, picks ObjectType from the runtime type of that object,
        /// and creates an action of the given type.
        /// </summary>
        public ObjectScript(int id, IScriptedObject scriptedObject, ScriptActionType actionType, DiagnosticProcedure parentproc)
        {
            _scriptID = id;
            ScriptObjectIDs = new SortedIntList();
            ScriptObjectIDs.Add(scriptedObject.ID);

            // The checks run in order and the first match wins. A type that matches none keeps the
            // enum's default value for _objectType.
            if (scriptedObject is Item)
            {
                _objectType = ScriptObjectType.ActiveCBTRule;
            }
            else if (scriptedObject is ItemObject)
            {
                _objectType = ScriptObjectType.PassiveCBTRule;
            }
            else if (scriptedObject is AbstractStep)
            {
                _objectType = ScriptObjectType.FaultMeasurement;
            }
            else if (scriptedObject is DiagnosticProcedure)
            {
                _objectType = ScriptObjectType.DiagnosticProcedure;
                // For a procedure the parent is its strategy, but a non-null parentproc below
                // overwrites ParentObjectID.
                _parentObjectID = ((DiagnosticProcedure)scriptedObject).ParentStrategy.ID;
            }
            else if (scriptedObject is IndependentProcedure)
            {
                _objectType = ScriptObjectType.IndependentProcedure;
            }
            else if (scriptedObject is Test)
            {
                _objectType = ScriptObjectType.Test;
            }
            else if (scriptedObject is FaultGroup)
            {
                _objectType = ScriptObjectType.FaultGroup;
            }

            if (parentproc != null)
            {
                // These go through the setters, so a non-zero ID also sets UpdateRequired.
                ParentObjectID = parentproc.ID;
                ParentParentID = parentproc.ParentStrategy.ID;
            }

            ScriptObjects = new List<IScriptedObject>();
            ScriptObjects.Add(scriptedObject);


            _defaultName = true;
            _name = string.Empty;

            _scopeRule = ScriptScopeRule.Off;

            // Assigning through the property subscribes MemberChanged. If the factory returns a
            // non-null action, it also sets UpdateRequired, so the new script starts out flagged.
            this.ScriptAction = ScriptAction.CreateForType(actionType);

            this.ScriptAction.StateChanged += new EventHandler(MemberChanged);
        }
        /// <summary>
        /// Forwards any StateChanged from the current action as an update of this script.
        /// </summary>
        private void MemberChanged(object sender, EventArgs e)
        {
            UpdateRequired = true;
        }

        /// <summary>
        /// Dispose passes true so that ReleaseHandlers actually runs.
        /// </summary>
        public void Dispose()
        {
            ReleaseHandlers(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// When the argument is false, nothing is released. Otherwise every subscriber of both
        /// events is removed, and the action is unhooked and disposed.
        /// </summary>
        public void ReleaseHandlers(bool overwriteDatabase)
        {
            if (!overwriteDatabase)
                return;

            if (StateChanged != null)
            {
                // The invocation list is copied first, so removing handlers inside the loop does
                // not change the array being walked.
                Delegate[] invkList = StateChanged.GetInvocationList();
                for (int i = 0; i < invkList.Length; ++i)
                {
                    EventHandler eh = (EventHandler)invkList[i];
                    StateChanged -= eh;
                }
            }

            if (NameChangedEvent != null)
            {
                Delegate[] invkList = NameChangedEvent.GetInvocationList();
                for (int i = 0; i < invkList.Length; ++i)
                {
                    EventHandler eh = (EventHandler)invkList[i];
                    NameChangedEvent -= eh;
                }
            }

            // MemberChanged is removed before Dispose, so the disposed action can no longer reach
            // this script.
            if (this.ScriptAction != null)
            {
                _scriptAction.StateChanged -= MemberChanged;
                this.ScriptAction.Dispose();
            }
        }
        #endregion

        #region IDSISerializer Members

        /// <remarks> Deprecated. Not used any more.</remarks>
        public void Read(ProjectReader reader)
        {
            throw new NotSupportedException("Deprecated");
        }

        /// <remarks> Deprecated. Not used any more.</remarks>
        public int ProjectWrite(ProjectWriter writer) => Write(writer);

        public int Write(ProjectWriter writer)
        {
            throw new NotSupportedException("Deprecated");
        }

        /// <summary>
        /// Writes the raw _name, not the computed Name. With DefaultName written as well, a reader
        /// rebuilds the default name instead of storing it.
        /// </summary>
        public void WriteXml(XmlWriter xmlWriter, string element)
        {
            xmlWriter.WriteStartElement(element);

            xmlWriter.WriteElementString("ScriptID", _scriptID.ToString());
            xmlWriter.WriteElementString("Name", _name);
            xmlWriter.WriteElementString("DefaultName", _defaultName.ToString());
            xmlWriter.WriteElementString("ObjectType", _objectType.GetStringValue());
            xmlWriter.WriteElementString("ParentObjectID", _parentObjectID.ToString());
            xmlWriter.WriteElementString("ParentParentID", _parentParentID.ToString());

            // With no action, no action element is written, and on import _scriptAction stays as
            // it was.
            if (_scriptAction != null)
            {
                _scriptAction.WriteXml(xmlWriter);                
            }
            
            xmlWriter.WriteElementString("ScopeRule", _scopeRule.StringValue());

            // Writes one ScriptObjectID element per ID, in the order the list enumerates them.
            // Import adds them back one by one.
            IEnumerator scriptObjectIDEnum = ScriptObjectIDs.GetEnumerator();
            try
            {
                while (scriptObjectIDEnum.MoveNext())
                {
                    int id = (int)scriptObjectIDEnum.Current;
                    xmlWriter.WriteElementString("ScriptObjectID", id.ToString());
                }
            }
            finally
            {
                // The non-generic IEnumerator is not IDisposable itself, so disposal happens only
                // if the runtime enumerator supports it.
                IDisposable scriptObjectIDDisposable = scriptObjectIDEnum as IDisposable;
                if (scriptObjectIDDisposable != null)
                {
                    // ReSharper disable SuspiciousTypeConversion.Global
                    scriptObjectIDDisposable.Dispose();
                    // ReSharper restore SuspiciousTypeConversion.Global
                }
            }

            xmlWriter.WriteEndElement();
        }

        /// <summary>
        /// Handles a single child element. It returns false for a name it does not know, so the
        /// caller can deal with it elsewhere. Fields are set directly, so no events fire and
        /// UpdateRequired is not touched.
        /// </summary>
        public bool Import(MlReader r, string elem)
        {
            if (elem == "ScriptID")
            {
                _scriptID = r.ReadAsInt(elem);
            }
            else if (elem == "Name")
            {
                _name = r.ReadAsString(elem);
            }
            else if (elem == "DefaultName")
            {
                _defaultName = r.ReadAsBool(elem);
            }
            else if (elem == "ObjectType")
            {
                // The stored string is mapped back through the same enum string value that
                // WriteXml wrote.
                _objectType = ScriptObjectTypeClass.FromStringValue(r.ReadAsString(elem));
            }
            else if (elem == "ParentObjectID")
            {
                _parentObjectID = r.ReadAsInt(elem);
            }
            else if (elem == "ParentParentID")
            {
                _parentParentID = r.ReadAsInt(elem);
            }
            else if (elem == "ScriptAction")
            {
                // The loaded action is stored in the field, not through the property, so its
                // StateChanged is wired to MemberChanged here.
                if (_scriptAction != null)
                    _scriptAction.StateChanged -= MemberChanged;
                _scriptAction = ScriptAction.ReadFromXml(r, elem);
                if (_scriptAction != null)
                    _scriptAction.StateChanged += MemberChanged;
            }
            else if (elem == "ScopeRule")
            {
                _scopeRule = ScriptScopeRuleClass.ParseStringValue(r.ReadAsString(elem));
            }
            else if (elem == "ScriptObjectID")
            {
                // Each element adds an ID to the existing list. Importing into a script that
                // already holds IDs adds to them rather than replacing them.
                ScriptObjectIDs.Add(r.ReadAsInt(elem));
            }
            else
            {
                return false;
            }
            return true;
        }

        #endregion

        /// <summary>
        /// Two scripts compare equal when their actions are of the same type. IDs, objects, names
        /// and scope rules are ignored.
        /// </summary>
        public virtual bool AreEqual(ObjectScript b)
        {
            return this.ScriptAction.type.Equals(b.ScriptAction.type);
        }

        /// <summary>
        /// Keeps the ID list and the object list in step by adding to both.
        /// </summary>
        public void AddScriptedObject(IScriptedObject scriptedObject)
        {
            ScriptObjectIDs.Add(scriptedObject.ID);
            ScriptObjects.Add(scriptedObject);
        }

        public bool RemoveScriptedObject(IScriptedObject scriptedObject)
        {
            // The object is removed only when its ID was found, so the result reports the removal
            // from the ID list.
            bool removed = ScriptObjectIDs.Remove(scriptedObject.ID);
            if (removed)
            {
                ScriptObjects.Remove(scriptedObject);
            }
            return removed;
        }
    }

}
