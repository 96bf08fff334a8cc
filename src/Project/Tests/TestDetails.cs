/*
 * Holds the per-test settings of a diagnostic test and tracks whether any of them changed since
 * the last save. The settings are its display name, button texts, colors and icons, run, retest
 * and parameter behavior, linked message IDs, description sources, and a send address and port.
 * Property setters store a value only when it differs, raise the matching change event where one
 * exists, and set UpdateRequired, which raises UpdateStateChangedEvent while allowUpdate is true.
 * Loading runs through an MlReader: InitializeReader turns tracking off and seeds the send address
 * and port, Import and ImportMessage write fields directly section by section, and
 * ReaderPostProcessing turns tracking back on. ExportToXml writes the same sections back and
 * leaves out most values still at their defaults. TryGetOutcomeName checks the procedure's
 * outcomes against messages for Go and Simulate runs.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Drawing;
using EVRALIX;
using EVRALIX.Workbench;
using EVRALIX.Workbench.Defaults;
using EVRALIX.Workbench.PopupMessages;
using EVRALIX.Xml;
using EVRALIX.Collections;
using EVRALIX.Project;
using EVRALIX.Project.IDs;
using EVRALIX.Project.Info;
using EVRALIX.Project.Text;
using EVRALIX.Project.Types;
using EVRALIX.Project.Scripting;

namespace EVRALIX.Project.Tests
{
    /// <summary>
    /// The test details of a diag test
    /// </summary>
    public class TestDetails : IDescriptionSourceObject, IScriptedObject, IXmlReaderPreProcess, IXmlReader, IXmlReaderPostProcessing, IID, IDisposable, INameChanged, IMessagingObject
    {
        /// <summary>
        /// Backing delegate lists for the five public events. Each is null while no handler is
        /// attached, and the shown code changes each one only through the lock-free add and remove
        /// accessors.
        /// </summary>
        private EventHandler DefaultNameStatusChanged;
        private EventHandler NameChanged;
        private EventHandler UpdateStateChanged;
        private EventHandler GuidedTroubleshootingDescriptionTypeChanged;
        private EventHandler InfoDesignNameChanged;
        /// <summary>
        /// Stored custom name, kept empty while defaultName is true, because Name then comes from
        /// Test or from the fixed fallback text.
        /// </summary>
        private string name;
        /// <summary>
        /// When true, Name is derived rather than stored, and ExportToXml writes the
        /// ProjectXml.DefaultName marker instead of any text.
        /// </summary>
        private bool defaultName;
        private GuidedTroubleshootingDescriptionType guidedTroubleshootingDescriptionType;
        private string infoDesignName;
        private TestBehavior _testBehavior;
        private RetestBehavior _retestBehavior;
        private ButtonIconType _buttonIcon;
        private Color _button1TextColor;
        private Color _button2TextColor;
        private string _button1IconFile;
        private string _button1Text;
        private string _button2IconFile;
        private string _button2Text;
        /// <summary>
        /// A value of -1, set by Initialize, means no screen layout or no results reference, and
        /// ExportToXml writes neither element while it holds -1.
        /// </summary>
        private int _screenLayoutID;
        private int _resultsReferenceID;
        private TestParameterBehavior _parameterBehavior;
        private OutcomeEvaluationType _evaluationType;
        private IExpression _expression;
        /// <summary>
        /// Initialize defaults these to port 12000 and address 127.0.0.1. InitializeReader can
        /// replace both from the reader's parameters, and ExportToXml leaves out values equal to
        /// the defaults it is given.
        /// </summary>
        private int _sendTcpPort;
        private string _sendIPAddress;
        /// <summary>
        /// Dirty flag exposed through UpdateRequired. MarkForUpdate clears it directly, bypassing
        /// both allowUpdate and the change event.
        /// </summary>
        private bool updateRequired;
        /// <summary>
        /// Gate for UpdateRequired and Member_UpdateStateChanged. It is false between
        /// InitializeReader and ReaderPostProcessing, so loading does not mark the object as
        /// changed.
        /// </summary>
        private bool allowUpdate;


        /// <summary>
        /// Occurs when the default name status has been changed.
        /// </summary>
        public event EventHandler DefaultNameStatusChangedEvent
        {
            // Adds the handler with a compare-and-swap loop instead of a lock. Each pass combines
            // the handler into the last list it saw and publishes the result only if the field
            // still holds that same list.
            add
            {
                EventHandler oldHandler = DefaultNameStatusChanged;
                EventHandler previousHandler;
                EventHandler newHandler;

                do
                {
                    previousHandler = oldHandler;
                    newHandler = previousHandler + value;

                    // CompareExchange returns what was in the field. If that differs from
                    // previousHandler, another thread changed the list between the read and the swap, so
                    // the loop runs again with the fresh value.
                    oldHandler = System.Threading.Interlocked.CompareExchange<EventHandler>(ref DefaultNameStatusChanged , newHandler , previousHandler);

                }
                while (oldHandler != (object) previousHandler);
            }
            // Removal uses the same retry loop. Subtracting a handler that is not in the list
            // leaves the list unchanged, and removing the only handler leaves the field null.
            remove
            {
                EventHandler oldHandler = DefaultNameStatusChanged;
                EventHandler previousHandler;
                EventHandler newHandler;

                do
                {
                    previousHandler = oldHandler;
                    newHandler = previousHandler - value;

                    // The loop test casts to object, so it compares references to the exact list
                    // this pass read rather than using delegate value equality, which compares
                    // invocation lists.
                    oldHandler = System.Threading.Interlocked.CompareExchange<EventHandler>(ref DefaultNameStatusChanged , newHandler , previousHandler);

                }
                while (oldHandler != (object) previousHandler);
            }
        }

        /// <summary>
        /// Raises the <see cref="DefaultNameStatusChangedEvent"/> event.
        /// </summary>
        protected void OnDefaultNameStatusChanged()
        {
            // The null check is needed because invoking a null delegate field throws. Handlers
            // receive this instance as sender and EventArgs.Empty.
            if (DefaultNameStatusChanged != null)
            {
                DefaultNameStatusChanged(this , EventArgs.Empty);
            }
        }

        /// <summary>
        /// Occurs when a the value of the <see cref="TestDetails.Name"/> property has been changed.
        /// </summary>
        public event EventHandler NameChangedEvent
        {
            // Same lock-free add as DefaultNameStatusChangedEvent, applied to the NameChanged
            // list.
            add
            {
                EventHandler oldHandler = NameChanged;
                EventHandler previousHandler;
                EventHandler newHandler;

                do
                {
                    previousHandler = oldHandler;
                    newHandler = previousHandler + value;

                    oldHandler = System.Threading.Interlocked.CompareExchange<EventHandler>(ref NameChanged , newHandler , previousHandler);

                }
                while (oldHandler != (object) previousHandler);
            }
            remove
            {
                EventHandler oldHandler = NameChanged;
                EventHandler previousHandler;
                EventHandler newHandler;

                do
                {
                    previousHandler = oldHandler;
                    newHandler = previousHandler - value;

                    oldHandler = System.Threading.Interlocked.CompareExchange<EventHandler>(ref NameChanged , newHandler , previousHandler);

                }
                while (oldHandler != (object) previousHandler);
            }
        }

        /// <summary>
        /// Raises the <see cref="NameChangedEvent"/> event.
        /// </summary>
        protected void OnNameChanged()
        {
            // Raised by the Name setter, and by DefaultName when switching clears or fills the
            // stored name. It is not raised when only the derived name coming from Test changes.
            if (NameChanged != null)
            {
                NameChanged(this , EventArgs.Empty);
            }
        }

        /// <summary>
        /// Occurs when the update status has changed.
        /// </summary>
        public event EventHandler UpdateStateChangedEvent
        {
            // Same lock-free add pattern, applied to the UpdateStateChanged list.
            add
            {
                EventHandler oldHandler = UpdateStateChanged;
                EventHandler previousHandler;
                EventHandler newHandler;

                do
                {
                    previousHandler = oldHandler;
                    newHandler = previousHandler + value;

                    oldHandler = System.Threading.Interlocked.CompareExchange<EventHandler>(ref UpdateStateChanged , newHandler , previousHandler);

                }
                while (oldHandler != (object) previousHandler);
            }
            remove
            {
                EventHandler oldHandler = UpdateStateChanged;
                EventHandler previousHandler;
                EventHandler newHandler;

                do
                {
                    previousHandler = oldHandler;
                    newHandler = previousHandler - value;

                    oldHandler = System.Threading.Interlocked.CompareExchange<EventHandler>(ref UpdateStateChanged , newHandler , previousHandler);

                }
                while (oldHandler != (object) previousHandler);
            }
        }

        /// <summary>
        /// Raises the <see cref="UpdateStateChangedEvent"/> event.
        /// </summary>
        /// <param name="e">The evet data.</param>
        private void OnUpdateStateChanged(EventArgs e)
        {
            // Raised from the UpdateRequired setter on every set while allowUpdate is true,
            // including a set to the value already held.
            if (UpdateStateChanged != null)
            {
                UpdateStateChanged(this , e);
            }
        }

        /// <summary>
        /// Occurs when the GuidedTroubleshootingDescriptionType property value changes.
        /// </summary>
        public event EventHandler GuidedTroubleshootingDescriptionTypeChangedEvent
        {
            // Same lock-free add pattern, applied to the
            // GuidedTroubleshootingDescriptionTypeChanged list.
            add
            {
                EventHandler oldHandler = GuidedTroubleshootingDescriptionTypeChanged;
                EventHandler previousHandler;
                EventHandler newHandler;

                do
                {
                    previousHandler = oldHandler;
                    newHandler = previousHandler + value;

                    oldHandler = System.Threading.Interlocked.CompareExchange<EventHandler>(ref GuidedTroubleshootingDescriptionTypeChanged , newHandler , previousHandler);
                }
                while (oldHandler != (object) previousHandler);
            }
            remove
            {
                EventHandler oldHandler = GuidedTroubleshootingDescriptionTypeChanged;
                EventHandler previousHandler;
                EventHandler newHandler;

                do
                {
                    previousHandler = oldHandler;
                    newHandler = previousHandler - value;

                    oldHandler = System.Threading.Interlocked.CompareExchange<EventHandler>(ref GuidedTroubleshootingDescriptionTypeChanged , newHandler , previousHandler);
                }
                while (oldHandler != (object) previousHandler);
            }
        }


        /// <summary>
        /// Raises the <see cref="GuidedTroubleshootingDescriptionTypeChangedEvent"/> event.
        /// </summary>
        /// <param name="e">The event arguments.</param>
        private void OnGuidedTroubleshootingDescriptionTypeChanged(EventArgs e)
        {
            // Raised only from the GuidedTroubleshootingDescriptionType setter. Import assigns the
            // field directly and does not raise it.
            if (GuidedTroubleshootingDescriptionTypeChanged != null)
            {
                GuidedTroubleshootingDescriptionTypeChanged(this , e);
            }
        }

        /// <summary>
        /// Occurs when the <see cref="InfoDesignName"/> property value changes.
        /// </summary>
        public event EventHandler InfoDesignNameChangedEvent
        {
            // Same lock-free add pattern, applied to the InfoDesignNameChanged list.
            add
            {
                EventHandler oldHandler = InfoDesignNameChanged;
                EventHandler previousHandler;
                EventHandler newHandler;

                do
                {
                    previousHandler = oldHandler;
                    newHandler = previousHandler + value;

                    oldHandler = System.Threading.Interlocked.CompareExchange<EventHandler>(ref InfoDesignNameChanged , newHandler , previousHandler);
                }
                while (oldHandler != (object) previousHandler);
            }
            remove
            {
                EventHandler oldHandler = InfoDesignNameChanged;
                EventHandler previousHandler;
                EventHandler newHandler;

                do
                {
                    previousHandler = oldHandler;
                    newHandler = previousHandler - value;

                    oldHandler = System.Threading.Interlocked.CompareExchange<EventHandler>(ref InfoDesignNameChanged , newHandler , previousHandler);
                }
                while (oldHandler != (object) previousHandler);
            }
        }

        /// <summary>
        /// Raises the <see cref="InfoDesignNameChangedEvent"/> event.
        /// </summary>
        /// <param name="e">The evet data.</param>
        private void OnInfoDesignNameChanged(EventArgs e)
        {
            // Raised only from the InfoDesignName setter. Values read by Import reach the field
            // without this notice.
            if (InfoDesignNameChanged != null)
            {
                InfoDesignNameChanged(this , e);
            }
        }

        /// <summary>
        /// Gets or sets the ID.
        /// </summary>
        public int ID
        {
            // Plain value with no change tracking: setting ID neither raises an event nor sets
            // UpdateRequired. TestDetails(Test) copies it from the test, and Import reads it from
            // the ID section.
            get;
            set;
        }

        /// <summary>
        /// Gets the name of the objective.
        /// </summary>
        /// <value>
        /// The name.
        /// </value>
        public string Name
        {
            // Example: with defaultName true and Test null this returns "Test Details". With a
            // Test named "Leak check" it returns "Leak check". Once defaultName is false it
            // returns the stored name, which may be empty.
            get
            {
                if (defaultName)
                {
                    if (Test != null)
                    {
                        return Test.Name;
                    }
                    else
                    {
                        return "Test Details";
                    }
                }
                else
                {
                    return name;
                }
            }
            set
            {
                // Compares against the stored field, not the displayed name. While the default is
                // on the field is empty, so assigning "" changes nothing and the default stays on.
                // Assigning the text Name currently shows, such as the Test's name, stores it and
                // turns the default off. Assigning null to an empty field also counts as a change.
                if (!object.Equals(name , value))
                {
                    name = value;
                    // defaultName is cleared before handlers run, so a handler that reads Name
                    // during this notice gets the new name.
                    defaultName = false;
                    OnNameChanged();
                    UpdateRequired = true;
                }
            }
        }

        /// <summary>
        /// Switches between the derived name and a stored one. Example: with defaultName false and
        /// name "Probe", setting true empties name and raises NameChanged. Setting it back to false
        /// finds name empty and copies Test.Name, or "Test Details" without a Test, so the shown
        /// text does not jump. DefaultNameStatusChangedEvent is not raised here.
        /// </summary>
        public bool DefaultName
        {
            get
            {
                return defaultName;
            }
            set
            {
                if (defaultName != value)
                {
                    defaultName = value;
                    // Switching the default on empties the stored name. Switching it off with no
                    // stored name copies the name shown under the default.
                    if (value)
                    {
                        if (!string.IsNullOrEmpty(name))
                        {
                            name = string.Empty;
                            OnNameChanged();
                        }
                    }
                    else if (string.IsNullOrEmpty(name))
                    {
                        name = (Test != null) ? Test.Name : "Test Details";
                        OnNameChanged();
                    }
                    // Any flip of the flag marks the object dirty, even when the stored name did
                    // not need to change.
                    UpdateRequired = true;
                }
            }
        }

        /// <summary>
        /// The description type for the documentation file being used for Guided Troubleshooting.
        /// </summary>
        /// <value>
        /// The type of the guided troubleshooting description to use for this test.
        /// </value>
        public GuidedTroubleshootingDescriptionType GuidedTroubleshootingDescriptionType
        {
            get
            {
                return guidedTroubleshootingDescriptionType;
            }
            set
            {
                // Only a real change raises the event and marks the object dirty, and assigning
                // the current value is ignored. The setters that follow use the same compare-first
                // rule.
                if (guidedTroubleshootingDescriptionType != value)
                {
                    guidedTroubleshootingDescriptionType = value;
                    OnGuidedTroubleshootingDescriptionTypeChanged(EventArgs.Empty);
                    UpdateRequired = true;
                }
            }
        }

        public string InfoDesignName
        {
            get
            {
                return infoDesignName;
            }
            set
            {
                // object.Equals treats null and an empty string as different values, so switching
                // between them counts as a change.
                if (!object.Equals(infoDesignName , value))
                {
                    infoDesignName = value;
                    OnInfoDesignNameChanged(EventArgs.Empty);
                    UpdateRequired = true;
                }
            }
        }

        /// <summary>
        /// Gets or sets the test behavior.
        /// </summary>
        public TestBehavior TestBehavior
        {
            get { return _testBehavior; }
            set
            {
                // From here on, a change to a setting only sets UpdateRequired, because these
                // settings have no dedicated change event.
                if (value != _testBehavior)
                {
                    _testBehavior = value;
                    UpdateRequired = true;
                }
            }
        }

        /// <summary>
        /// What test data gets collected and retest behavior
        /// </summary>
        public RetestBehavior RetestBehavior
        {
            get { return _retestBehavior; }
            set
            {
                if (value != _retestBehavior)
                {
                    _retestBehavior = value;
                    UpdateRequired = true;
                }
            }
        }


        /// <summary>
        /// Gets/Sets the color of the text for button 1.
        /// </summary>
        /// <value>
        /// The text color which may be null
        /// </value>
        public Color Button1TextColor
        {
            get
            {
                return _button1TextColor;
            }
            set
            {
                // Color is a struct, so object.Equals compares boxed values. Initialize starts
                // both colors at Color.Empty, and ExportToXml writes each as its ARGB integer,
                // which is 0 for Color.Empty.
                if (!object.Equals(_button1TextColor , value))
                {
                    _button1TextColor = value;
                    UpdateRequired = true;
                }
            }
        }

        /// <summary>
        /// Gets/Sets the color of the text for button 2.
        /// </summary>
        /// <value>
        /// The text color which may be null
        /// </value>
        public Color Button2TextColor
        {
            get
            {
                return _button2TextColor;
            }
            set
            {
                if (!object.Equals(_button2TextColor , value))
                {
                    _button2TextColor = value;
                    UpdateRequired = true;
                }
            }
        }

        /// <summary>
        /// Gets or sets the custom text for button 1 depending on ButtonIcon being set to custom.
        /// </summary>
        public string Button1Text
        {
            // Initialize sets the texts to "Button 1" and "Button 2". TestDetails(Test) replaces
            // the second with "option 1" for logging procedures.
            get { return _button1Text; }
            set
            {
                if (!object.Equals(_button1Text , value))
                {
                    _button1Text = value;
                    UpdateRequired = true;
                }
            }
        }

        /// <summary>
        /// Gets or sets the custom text for button 2 depending on ButtonIcon being set to custom.
        /// </summary>
        public string Button2Text
        {
            get { return _button2Text; }
            set
            {
                if (!object.Equals(_button2Text , value))
                {
                    _button2Text = value;
                    UpdateRequired = true;
                }
            }
        }

        /// <summary>
        /// Gets or sets the button icon.
        /// </summary>
        public ButtonIconType ButtonIcon
        {
            get
            {
                return _buttonIcon;
            }
            set
            {
                if (_buttonIcon != value)
                {
                    _buttonIcon = value;
                    UpdateRequired = true;
                }
            }
        }

        /// <summary>
        /// Gets or sets the custom file name for button 1 depending on ButtonIcon being set to custom.
        /// </summary>
        public string Button1IconFile
        {
            // Initialize starts both icon files empty, and ExportToXml writes them even when
            // empty.
            get { return _button1IconFile; }
            set
            {
                if (!object.Equals(_button1IconFile , value))
                {
                    _button1IconFile = value;
                    UpdateRequired = true;
                }
            }
        }

        /// <summary>
        /// Gets or sets the custom file name for button 2 depending on ButtonIcon being set to custom.
        /// </summary>
        public string Button2IconFile
        {
            get { return _button2IconFile; }
            set
            {
                if (!object.Equals(_button2IconFile , value))
                {
                    _button2IconFile = value;
                    UpdateRequired = true;
                }
            }
        }


        /// <summary>
        /// Gets or sets the screen layout ID to use when running info designs.
        /// </summary>
        public int ScreenLayoutID
        {
            get
            {
                return _screenLayoutID;
            }
            set
            {
                // Any value other than -1, including 0, is exported.
                if (_screenLayoutID != value)
                {
                    _screenLayoutID = value;
                    UpdateRequired = true;
                }
            }
        }

        /// <summary>
        /// Gets or sets the ID of the results reference data to use when retrieving references.
        /// </summary>
        public int ResultsReferenceID
        {
            get
            {
                return _resultsReferenceID;
            }
            set
            {
                if (_resultsReferenceID != value)
                {
                    _resultsReferenceID = value;
                    UpdateRequired = true;
                }
            }
        }

        /// <summary>
        /// Gets or sets the send TCP port.
        /// </summary>
        /// <value>
        /// The send TCP port.
        /// </value>
        public int SendTcpPort
        {
            get
            {
                return _sendTcpPort;
            }
            set
            {
                // No range check is made in this setter. Any int is stored and, unless it equals
                // the default passed to ExportToXml, written out.
                if (_sendTcpPort != value)
                {
                    _sendTcpPort = value;
                    UpdateRequired = true;
                }
            }
        }

        /// <summary>
        /// Gets or sets the send IP address.
        /// </summary>
        /// <value>
        /// The send IP address.
        /// </value>
        public string SendIPAddress
        {
            get
            {
                return _sendIPAddress;
            }
            set
            {
                if (!object.Equals(_sendIPAddress , value))
                {
                    _sendIPAddress = value;
                    UpdateRequired = true;
                }
            }
        }


        /// <summary>
        /// Gets or sets how a test's parameters are run
        /// </summary>
        ///<remarks>
        /// Only valid for test procedures that have data types 
        ///</remarks>
        public TestParameterBehavior ParameterBehavior
        {
            get { return _parameterBehavior; }
            set
            {
                // Only values other than UseAll are exported, so UseAll comes back on reload
                // through the Initialize default.
                if (value != _parameterBehavior)
                {
                    _parameterBehavior = value;
                    UpdateRequired = true;
                }
            }
        }

        public OutcomeEvaluationType EvaluationType
        {
            get { return _evaluationType; }
            set
            {
                // Only values other than Normal are exported, so Normal comes back on reload
                // through the Initialize default.
                if (value != _evaluationType)
                {
                    _evaluationType = value;
                    UpdateRequired = true;
                }
            }
        }
      

        public ScriptedObjectObjectScriptCollection Scripts
        {
            get;
            private set;
        }

        /// <summary>
        /// IDs of message definitions linked to this test. ImportMessage fills it, and
        /// WriteMessageToXml writes it in the order the list enumerates.
        /// </summary>
        public SortedIntList Messages
        {
            get;
            set;
        }

        /// <summary>
        /// Created in Initialize, and its StateChanged notices feed Member_UpdateStateChanged.
        /// </summary>
        public DescriptionSourceCollection DescriptionSources
        {
            get;
            private set;
        }


        /// <summary>
        /// Gets or sets the diagnostic the diagnostic details belongs to.
        /// </summary>
        /// <value>
        /// The diagnostic.
        /// </value>
        public WorkbenchDiagnostic Diagnostic
        {
            // Read only by the DescriptionSource getter to reach the diagnostic's test defaults.
            // When it is null, that fallback is skipped.
            get;
            set;
        }

        public DescriptionSource DescriptionSource
        {
            // Picks a description source in three steps. First, the first own source flagged
            // IsDefault is returned as is. Otherwise, the first default among
            // Diagnostic.TestDefaults.DescriptionSources is wrapped in a new DescriptionSource
            // bound to this object. Failing both, a new source with no definition is returned.
            // Sources from the later steps are not added to DescriptionSources, so each call
            // builds a fresh one.
            get
            {
                using (IEnumerator<DescriptionSource> sources = DescriptionSources.GetItemEnumerator())
                {
                    while (sources.MoveNext())
                    {
                        DescriptionSource src = sources.Current;
                        if (src.IsDefault)
                        {
                            return src;
                        }
                    }
                }

                // default
                var defaults  = (Diagnostic == null? null: Diagnostic.TestDefaults);
                if (defaults != null)
                {
                    foreach (var def in defaults.DescriptionSources)
                    {
                        if (def.IsDefault)
                        {
                            return new DescriptionSource(def , this);
                        }
                    }
                }

                return new DescriptionSource(null, this);
            }
        }

        public string Description
        {
            // Delegates to the Test. With no Test this gives an empty string, whereas Attributes
            // gives null.
            get
            {
                if (this.Test != null)
                {
                    return this.Test.Description;
                }
                else
                {
                    return string.Empty;
                }
            }
        }

        public AttributeCollection Attributes
        {
            get
            {
                if (this.Test != null)
                {
                    return this.Test.Attributes;
                }
                return null;
            }
        }

        /// <summary>
        /// Set by the constructors. Name, Description, Attributes and TryGetOutcomeName each return
        /// a fallback when it is null.
        /// </summary>
        public Test Test
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets a value indicating whether the whole tree is up to date.
        /// </summary>
        /// <value>
        /// 	<c>true</c> if this instance is update required; otherwise, <c>false</c>.
        /// </value>
        public bool UpdateRequired
        {
            get
            {
                return updateRequired;
            }
            set
            {
                // While allowUpdate is false the set is dropped: the flag keeps its old value and
                // no event fires. Otherwise the value is stored and UpdateStateChangedEvent fires
                // on every set, even when the value is unchanged.
                if (allowUpdate)
                {
                    updateRequired = value;
                    OnUpdateStateChanged(EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Clears updateRequired directly, with no allowUpdate check and no event, and then calls
        /// DescriptionSources.Initialize. Initialize calls this as its final step.
        /// </summary>
        public void MarkForUpdate()
        {
            updateRequired = false;
            DescriptionSources.Initialize();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="TestDetails"/> class.
        /// </summary>
        public TestDetails()
        {
            // Tracking starts on. The values Initialize sets are written to fields directly, so
            // they do not mark the object dirty.
            allowUpdate = true;
            try
            {
                Initialize();
                Test = null;
            }
            catch (Exception e)
            {
                // A failure inside Initialize is reported as an internal warning prefixed with the
                // current Name. The object is left with whatever Initialize had set before the
                // failure.
                EVRALIX.Workbench.Sys.InternalWarning(Name + ": " + e.Message , e);
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="TestDetails"/> class.
        /// </summary>
        public TestDetails(Test test)
        {
            // Unlike the parameterless constructor, a failure in Initialize propagates from here.
            // The test receives a back-reference to this object, and the ID is copied from the
            // test.
            allowUpdate = true;
            Initialize();
            this.Test = test;
            this.Test.TestDetails = this;
            // Logging procedures get a different default text for the second button, which
            // overrides the "Button 2" set by Initialize.
            if(this.Test != null && this.Test.Procedure != null &&
                this.Test.Procedure.TestType == TestType.Logging)
            {
                _button2Text = "option 1";
            }
            ID = test.ID;
            // These repeat the Initialize values, so the display name follows Test.Name until a
            // custom name is set.
            defaultName = true;
            name = string.Empty;
        }

        /// <summary>
        /// Resets every setting to its default by writing the fields directly, so these assignments
        /// raise no change event and do not set UpdateRequired. It also creates new Messages and
        /// DescriptionSources instances, subscribes to their notices, and finishes with
        /// MarkForUpdate.
        /// </summary>
        internal void Initialize()
        {
            ID = 0;
            defaultName = true;
            name = string.Empty;
            infoDesignName = string.Empty;
            Messages = new SortedIntList();
            _testBehavior = TestBehavior.Normal;
            _retestBehavior = RetestBehavior.None;
            _buttonIcon = ButtonIconType.None;
            _button1TextColor = Color.Empty;
            _button2TextColor = Color.Empty;
            _button1IconFile = string.Empty;
            _button1Text = "Button 1";
            _button2IconFile = string.Empty;
            _button2Text = "Button 2";
            _screenLayoutID = -1;
            _resultsReferenceID = -1;
            _parameterBehavior = TestParameterBehavior.UseAll;
            _evaluationType = OutcomeEvaluationType.Normal;
            _expression = null;
            guidedTroubleshootingDescriptionType = GuidedTroubleshootingDescriptionType.Corrective;
            _sendIPAddress = "127.0.0.1";
            _sendTcpPort = 12000;
            DescriptionSources = new DescriptionSourceCollection();
            // Both collections report their changes through Member_UpdateStateChanged, so a change
            // they signal marks this object dirty while tracking is on.
            DescriptionSources.StateChanged += Member_UpdateStateChanged;
            Messages.ItemsChanged += Member_UpdateStateChanged;
            MarkForUpdate();
        }


        #region Member_UpdateStateChanged Event Handler

        /// <summary>
        /// An event handler which will be attached to child items which
        /// also have an update state changed event.
        /// </summary>
        /// <param name="sender"> The source of the event.</param>
        /// <param name="e">The event arguments.</param>
        private void Member_UpdateStateChanged(object sender, EventArgs e)
        {
            // This check repeats the one inside UpdateRequired. Either way, notices from child
            // collections during a read are dropped.
            if(allowUpdate)
            {
                UpdateRequired = true;
            }
        }

        #endregion
       
        /// <summary>
        /// Performs application-defined tasks associated with freeing, releasing, or resetting unmanaged resources.
        /// </summary>
        public void Dispose()
        {
            // Calls DisposeResources(true) and suppresses finalization. The class declares no
            // finalizer, so disposing is true on this path.
            this.DisposeResources(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Releases unmanaged and - optionally - managed resources
        /// </summary>
        /// <param name="disposing"><c>true</c> to release both managed and unmanaged resources; <c>false</c> to release only unmanaged resources.</param>
        public void DisposeResources(Boolean disposing)
        {
            Delegate[] delegates;
            int i;

            // Each event list is copied with GetInvocationList, and every entry is removed through
            // the event's own remove accessor. The loop walks a fixed array, and the field ends
            // null unless handlers are added meanwhile.
            if (disposing)
            {
                if (UpdateStateChanged != null)
                {
                    delegates = UpdateStateChanged.GetInvocationList();
                    for (i = 0 ; i < delegates.Length ; i = i + 1)
                    {
                        UpdateStateChangedEvent -= (EventHandler) (delegates[i]);
                    }

                }
                if (DefaultNameStatusChanged != null)
                {
                    delegates = DefaultNameStatusChanged.GetInvocationList();

                    for (i = 0 ; i < delegates.Length ; i = i + 1)
                    {
                        DefaultNameStatusChangedEvent -= (EventHandler) (delegates[i]);
                    }
                }
                if (NameChanged != null)
                {
                    delegates = NameChanged.GetInvocationList();

                    for (i = 0 ; i < delegates.Length ; i = i + 1)
                    {
                        NameChangedEvent -= (EventHandler) (delegates[i]);
                    }
                }
                if (GuidedTroubleshootingDescriptionTypeChanged != null)
                {
                    delegates = GuidedTroubleshootingDescriptionTypeChanged.GetInvocationList();

                    for (i = 0 ; i < delegates.Length ; i = i + 1)
                    {
                        GuidedTroubleshootingDescriptionTypeChangedEvent -= (EventHandler) (delegates[i]);
                    }
                }
                if (InfoDesignNameChanged != null)
                {
                    delegates = InfoDesignNameChanged.GetInvocationList();

                    for (i = 0 ; i < delegates.Length ; i = i + 1)
                    {
                        InfoDesignNameChangedEvent -= (EventHandler) (delegates[i]);
                    }
                }
                DescriptionSources.Dispose();

                // Messages is only unhooked, not cleared. The null check lets disposal finish even
                // when Messages was set to null.
                if (Messages != null)
                {
                    Messages.ItemsChanged -= Member_UpdateStateChanged;
                }

            }           
        }

        #region IXmlReader Members

        /// <summary>
        /// Handles one child section of the test-details element, returning true when the section
        /// is recognised and read and false otherwise. Every branch writes the backing field rather
        /// than the property, so no change event fires and UpdateRequired is untouched. Values that
        /// fail to parse leave the field at its earlier value, normally the Initialize default.
        /// </summary>
        public bool Import(MlReader reader, String section)
        {
            if (String.Equals(section , ProjectXml.IDSection))
            {
                ID = reader.ReadIntValue(section);
                return true;
            }
            if (String.Equals(section , ProjectXml.NameSection))
            {
                // Example: text equal to ProjectXml.DefaultName turns the default name on with an
                // empty stored name. Any other text becomes a custom name.
                string nameValue = reader.ReadStringValue(section);
                if (String.Equals(nameValue , ProjectXml.DefaultName))
                {
                    defaultName = true;
                    name = string.Empty;
                }
                else
                {
                    defaultName = false;
                    name = nameValue;
                }
                return true;
            }
            if (String.Equals(section , ProjectXml.DescriptionSection))
            {
                // A source.            
                DescriptionSource source = reader.ReadClassData<DescriptionSource>(section);

                // A null result is skipped. Otherwise the source is appended without clearing the
                // collection, unlike the DescriptionSourceSection branch.
                if (source != null)
                {
                    DescriptionSources.Add(source);
                }
                return true;
            }
            if (String.Equals(section , ProjectXml.DescriptionSourceSection))
            {
                // The collection is emptied first, so the whole section replaces any sources added
                // earlier. After the nested read returns, the reader's Parent is set to this
                // object.
                DescriptionSources.Clear();
                reader.ReadObjectData(DescriptionSources , section);
                reader.Parent = this;
                return true;
            }
            if (String.Equals(section , ProjectXml.GuidedTroubleshootingDescriptionTypeNode))
            {
                guidedTroubleshootingDescriptionType = GuidedTroubleshootingDescriptionTypeClass.FromStringValue(reader.ReadStringValue(section));
                return true;
            }
            if (String.Equals(section , ProjectXml.InfoDesignNameNode))
            {
                infoDesignName = reader.ReadStringValue(section);
                return true;
            }
            if (String.Equals(section , ProjectXml.MessageDefinitionNode))
            {
                // Message IDs sit in a nested element, and each child is handed to ImportMessage,
                // which adds it to Messages.
                reader.ReadClassDataWithCallBack(new MlReader.Import(ImportMessage) , section , null);
                return true;
            }
            if (String.Equals(section , ProjectXml.ScreenLayoutIDSection))
            {
                _screenLayoutID = reader.ReadIntValue(section);
                return true;
            }
            if (String.Equals(section , ProjectXml.TestBehaviorNode))
            {
                TestBehavior behavior;
                // Unknown text leaves _testBehavior unchanged, but the section still counts as
                // handled.
                if (TestBehaviorClass.TryParseByStringValue(reader.ReadStringValue(section) , out behavior))
                {
                    _testBehavior = behavior;
                }
                return true;
            }
            if (String.Equals(section , ProjectXml.ButtonIconTypeNode))
            {
                ButtonIconType buttonIcon;
                if (ButtonIconTypeClass.TryParse(reader.ReadStringValue(section) , out buttonIcon))
                {
                    _buttonIcon = buttonIcon;
                }
                return true;
            }
            if (String.Equals(section , ProjectXml.Button1TextNode))
            {
                _button1Text = reader.ReadStringValue(section);
                return true;
            }
            if (String.Equals(section , ProjectXml.Button2TextNode))
            {
                _button2Text = reader.ReadStringValue(section);
                return true;
            }
            if (String.Equals(section , ProjectXml.Button1TextColorNode))
            {
                _button1TextColor = reader.ReadColor(section);
                return true;
            }
            if (String.Equals(section , ProjectXml.Button2TextColorNode))
            {
                _button2TextColor = reader.ReadColor(section);
                return true;
            }
            if (String.Equals(section , ProjectXml.Button1IconFileNode))
            {
                _button1IconFile = reader.ReadStringValue(section);
                return true;
            }
            if (String.Equals(section , ProjectXml.Button2IconFileNode))
            {
                _button2IconFile = reader.ReadStringValue(section);
                return true;
            }
            if (String.Equals(section , ProjectXml.RetestBehaviorNode))
            {
                string test = reader.ReadStringValue(section);
                RetestBehavior value;
                // Tries the stored string form first and then the display text, so files holding
                // either form load. If both parses fail, the value is kept.
                if (RetestBehaviorClass.TryParseByStringValue(test , out value))
                {
                    _retestBehavior = value;
                }
                else
                {
                    if (RetestBehaviorClass.TryParseByDisplayValue(test , out value))
                    {
                        _retestBehavior = value;
                    }
                }
                return true;
            }
            if (String.Equals(section , ProjectXml.ResultReferenceIDNode))
            {
                _resultsReferenceID = reader.ReadIntValue(section);
                return true;
            }
            if (String.Equals(section , ProjectXml.ParameterBehaviorNode))
            {
                string test = reader.ReadStringValue(section);
                TestParameterBehavior value;
                // Same two-step parse: the legacy form first, then the alternate form, and the
                // value is kept if both fail.
                if (TestParameterBehaviorClass.TryParseLegacy(test , out value))
                {
                    _parameterBehavior = value;
                }
                else
                {
                    if (TestParameterBehaviorClass.TryParseAlternate(test , out value))
                    {
                        _parameterBehavior = value;
                    }
                }
                return true;
            }
            if (String.Equals(section , ProjectXml.TestEvaluationType))
            {
                OutcomeEvaluationType value;
                string test = reader.ReadStringValue(section);
                if (OutcomeEvaluationTypeClass.TryParse(test , out value))
                {
                    _evaluationType = value;
                }
                return true;
            }

            if (String.Equals(section , ProjectXml.SendTcpPort))
            {
                // A value read here replaces the one set by Initialize or InitializeReader.
                _sendTcpPort = reader.ReadIntValue(section);
                return true;
            }

            if (String.Equals(section , ProjectXml.SendIPAddress))
            {
                _sendIPAddress = reader.ReadStringValue(section);
                return true;
            }

            // Sections not recognised above are reported as not handled.
            return false;
        }

        /// <summary>
        /// Callback for children of the message-definition element. Only the ID node is taken, and
        /// each one adds one int to Messages.
        /// </summary>
        public bool ImportMessage(MlReader reader , string section)
        {
            if (String.Equals(section , ProjectXml.MessageDefinitionIDNode))
            {
                Messages.Add(reader.ReadIntValue(section));
                return true;
            }

            return false;
        }
        #endregion

        /// <summary>
        /// Export the object to the Xml writer.
        /// </summary>
        /// <param name="writer">The XmlTextWriter to use for the output.</param>
        /// <param name="defaultIPAddress">The send IP address that is not written.</param>
        /// <param name="defaultTcpPort">The send TCP port that is not written.</param>
        public void WriteXml(XmlWriter writer, string defaultIPAddress, int defaultTcpPort) => ExportToXml(writer, defaultIPAddress, defaultTcpPort);
        /// <summary>Writes the details under their own element, leaving out no address or port as a default.</summary>
        public void WriteXmlEntity(XmlWriter writer, string element, int indent) => ExportToXml(writer, null, -1);

        /// <summary>
        /// Writes one TestDetailsSection element whose children mirror the sections Import reads.
        /// Most default values are left out: ScreenLayoutID and ResultsReferenceID at -1,
        /// ParameterBehavior UseAll, EvaluationType Normal, a port equal to defaultTcpPort, and an
        /// address that is empty or equal to defaultIPAddress. Omitted values return on reload from
        /// Initialize or InitializeReader, so they round-trip only when those start values match
        /// the ones left out here.
        /// </summary>
        public void ExportToXml(XmlWriter writer, string defaultIPAddress, int defaultTcpPort)
        {
            XmlWriter section = writer;
            section.WriteStartElement(ProjectXml.TestDetailsSection);

            writer.WriteElementString(ProjectXml.IDAttribute , ID.ToString());
            // Example: defaultName false with an empty name writes no Name element, so on reload
            // defaultName keeps its Initialize value of true.
            if (defaultName)
            {
                writer.WriteElementString(ProjectXml.NameNode , ProjectXml.DefaultName);
            }
            else if (!string.IsNullOrEmpty(name))
            {
                writer.WriteElementString(ProjectXml.NameNode , name);
            }

            // Default sources are written one by one, with any exception swallowed through
            // Sys.Ignore. The whole collection is then written after this block.
            try
            {
                using (IEnumerator<DescriptionSource> sources = DescriptionSources.GetItemEnumerator())
                {
                    while (sources.MoveNext())
                    {
                        DescriptionSource source = sources.Current;
                        if (source.IsDefault)
                        {
                            source.WriteXml(writer);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                Sys.Ignore(e);
            }
            DescriptionSources.WriteXml(writer);

            // The troubleshooting type, InfoDesignName and the message list are written even when
            // empty.
            writer.WriteElementString(ProjectXml.GuidedTroubleshootingDescriptionTypeNode , guidedTroubleshootingDescriptionType.GetStringValue());
            writer.WriteElementString(ProjectXml.InfoDesignNameNode , infoDesignName);
            WriteMessageToXml(writer);
            if (_screenLayoutID != -1)
            {
                writer.WriteElementString(ProjectXml.ScreenLayoutIDSection , _screenLayoutID.ToString());
            }

            writer.WriteElementString(ProjectXml.TestBehaviorNode , _testBehavior.GetStringValue());

            writer.WriteElementString(ProjectXml.Button1TextNode , _button1Text);
            writer.WriteElementString(ProjectXml.Button2TextNode , _button2Text);
            writer.WriteElementString(ProjectXml.RetestBehaviorNode , _retestBehavior.GetStringValue());
            writer.WriteElementString(ProjectXml.ButtonIconTypeNode , _buttonIcon.GetStringValue());
            writer.WriteElementString(ProjectXml.Button1TextColorNode , _button1TextColor.ToArgb().ToString());
            writer.WriteElementString(ProjectXml.Button2TextColorNode , _button2TextColor.ToArgb().ToString());
            writer.WriteElementString(ProjectXml.Button1IconFileNode , _button1IconFile);
            writer.WriteElementString(ProjectXml.Button2IconFileNode , _button2IconFile);

            if (_resultsReferenceID != -1)
            {
                writer.WriteElementString(ProjectXml.ResultReferenceIDNode , _resultsReferenceID.ToString());
            }
            if (_parameterBehavior != TestParameterBehavior.UseAll)
            {
                writer.WriteElementString(ProjectXml.ParameterBehaviorNode , TestParameterBehaviorClass.GetStringValue(_parameterBehavior));
            }

            if (_evaluationType != OutcomeEvaluationType.Normal)
            {
                writer.WriteElementString(ProjectXml.TestEvaluationType , OutcomeEvaluationTypeClass.GetStringValue(_evaluationType));
            }

            // Example: through WriteXml with defaultTcpPort 12000, a port of 12000 is left out.
            // Through WriteXmlEntity the default is -1, so any port except -1 is written. The
            // address follows the same rule, and a null default means any non-empty address is
            // written.
            if (_sendTcpPort != defaultTcpPort)
            {
                writer.WriteElementString(ProjectXml.SendTcpPort , _sendTcpPort.ToString());
            }

            if (!String.IsNullOrEmpty(_sendIPAddress) && !string.Equals(_sendIPAddress , defaultIPAddress))
            {
                writer.WriteElementString(ProjectXml.SendIPAddress , _sendIPAddress);
            }
            writer.WriteEndElement();
        }

        /// <summary>
        /// Writes the container element even when there are no IDs, with one child per ID in the
        /// list's enumeration order.
        /// </summary>
        private void WriteMessageToXml(XmlWriter writer)
        {
            writer.WriteStartElement(ProjectXml.MessageDefinitionNode);

            foreach (int messageID in Messages)
            {
                writer.WriteElementString(ProjectXml.MessageDefinitionIDNode , messageID.ToString());
            }
            writer.WriteEndElement();
        }

        #region IDescriptionSourceObject Members

        /// <summary>
        /// Renders the description source of the given definition into the info panel.
        /// </summary>
        /// <param name="definition">The description source definition.</param>
        /// <param name="infoPanel">The info panel to render into.</param>
        public void RenderDescriptionSource(DescriptionSourceDefinition definition , InfoPanel infoPanel)
        {
            // FindOrCreate returns the source for this definition and owner. InfoObject is passed
            // on only if it is an IScriptedObject; otherwise null is passed.
            DescriptionSources.FindOrCreate(this , definition).ApplyToControl(infoPanel.DescriptionControl1 , infoPanel.Diagnostic , infoPanel.InfoObject as IScriptedObject , infoPanel.InfoDesign);
        }

        /// <summary>
        /// Same as RenderDescriptionSource, but the target control and its context are supplied
        /// directly instead of being taken from an InfoPanel.
        /// </summary>
        public void RenderDescriptionToControl(DescriptionSourceDefinition definition , DescriptionControl description , WorkbenchDiagnostic diagnostic , IScriptedObject scriptingObject , InfoDesign design)
        {
            DescriptionSources.FindOrCreate(this , definition).ApplyToControl(description , diagnostic , scriptingObject , design);
        }

        #endregion

        /// <summary>
        /// Returns a <see cref="System.String"/> that represents this instance.
        /// </summary>
        /// <returns>
        /// A <see cref="System.String"/> that represents this instance.
        /// </returns>
        public override string ToString()
        {
            // Name is the derived name while the default is on, so this text follows Test.Name.
            return String.Format(ProjectResources.NameTemplate , Name);
        }

        /// <summary>
        /// Loads the description into the description control.
        /// </summary>
        /// <param name="diagnostic">The diagnostic.</param>
        /// <param name="control">The description control.</param>
        /// <param name="source">The description source.</param>
        public void EditDescription(WorkbenchDiagnostic diagnostic , DescriptionControl control , DescriptionSource source)
        {
            // With diagnostic defaults, the description URL comes from the test defaults for the
            // design and Test. Without them, the Test's RTF report for the design is passed to the
            // control in the URL's place.
            DiagnosticDefaults defaults = diagnostic.GetDefaults();
            string url;
            if (defaults != null)
            {
                url = defaults.TestDefaults.GetDescriptionUrl(diagnostic.Design, this.Test);                
            }
            else
            {
                url = this.Test.BuildRtfReport(diagnostic.Design);
            }
            control.LoadDescription(diagnostic , source , url , true);
        }

        #region IXmlReader Members

        public void InitializeReader(MlReader reader)
        {
            // Turns tracking off until ReaderPostProcessing, so field writes and collection
            // notices during the read neither mark the object dirty nor raise
            // UpdateStateChangedEvent.
            allowUpdate = false;

            // When there are at least two parameters, a string first parameter seeds the send
            // address and an int second one seeds the port. Each is checked on its own, so a wrong
            // type leaves that field alone, and a boxed long or short does not pass the int test.
            // With fewer than two parameters, both fields stay as they were.
            if (reader.Parameters != null && reader.Parameters.Length >= 2)
            {
                if (reader.Parameters[0] is string)
                {
                    _sendIPAddress = (string) reader.Parameters[0];
                }

                if (reader.Parameters[1] is int)
                {
                    _sendTcpPort = (int) reader.Parameters[1];
                }
            }
        }

        public void ReaderPostProcessing(MlReader reader)
        {
            // Re-enables tracking without setting UpdateRequired, so a freshly loaded object keeps
            // the updateRequired value it had before the read.
            allowUpdate = true;
        }

        #endregion

        #region IScriptedObject Members


        /// <summary>
        /// Finds the failing outcome of a go or simulated test.
        /// </summary>
        /// <param name="messages">The messages.</param>
        /// <param name="failedExpression">The name of the failing outcome.</param>
        /// <param name="passed">The pass state from the outcome evaluation.</param>
        /// <returns>
        /// False if the test does not apply or a failing outcome was found, true otherwise.
        /// </returns>
        public bool TryGetOutcomeName(List<string> messages , out string failedExpression , out bool passed)
        {
            // Returns true when a Go or Simulate run finds no failing outcome. It returns false
            // both when the check does not apply (no Test, no procedure, another behavior, or no
            // messages) and when a failing outcome matched. Callers tell these apart by
            // failedExpression, which is set to an outcome's name only in the failing case.
            failedExpression = string.Empty;
            passed = true;
            if (Test == null || Test.Procedure == null)
            {
                return false;
            }
            if (TestBehavior != TestBehavior.Go && TestBehavior != TestBehavior.Simulate)
            {
                return false;
            }
            if (messages == null || messages.Count == 0)
            {
                // Do nothing if there are no messages to consider.
                return false;
            }
            TestOutcomeCollection outcomes = Test.Procedure.Outcomes;

            // Go: outcomes are checked in collection order. A pass outcome is evaluated only for
            // its out value, which overwrites passed, and a non-pass outcome that evaluates true
            // stops the search. Example: for outcomes Pass, FailA, FailB where FailA matches, the
            // result is false with failedExpression "FailA", FailB is never evaluated, and passed
            // holds FailA's out value.
            if (TestBehavior == TestBehavior.Go)
            {
                // Go through each of the outcomes...
                foreach (TestOutcome outcome in outcomes)
                {
                    if (outcome.IsPass)
                    {
                        outcome.Evaluate(messages , out passed);
                    }
                    else if (outcome.Evaluate(messages , out passed))
                    {
                        failedExpression = outcome.Name;
                        return false;
                    }
                }

                // Reached when no non-pass outcome matched; passed then holds the out value of the
                // last outcome evaluated, or stays true if there are no outcomes.
                return true;
            }

            // Simulate: messages[0] names the outcome to simulate, and the first outcome with
            // exactly that name decides. A pass outcome gives true, while any other gives false
            // along with its name. No match also gives true, and passed stays true throughout this
            // branch.
            string simulatedExpression = messages[0];
            foreach (TestOutcome outcome in outcomes)
            {
                if (outcome.IsPass)
                {
                    if (String.Equals(outcome.Name , simulatedExpression))
                    {
                        return true;
                    }
                }
                else if (String.Equals(outcome.Name , simulatedExpression))
                {
                    failedExpression = simulatedExpression;
                    return false;
                }
            }
            
            return true;            
        }

        #endregion
    }
}
