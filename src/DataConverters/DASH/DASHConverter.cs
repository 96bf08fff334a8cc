/*
 * Turns a project's diagnostic strategy into subfunctions and statements, and saves and loads that
 * result as XML. InitialDesignProcessing reads the Design reached through Diagnostic and fills the
 * two local collections through AddProcedure, then links each statement-bearing shape to its
 * statement. Loading runs OpenDesign, which calls InitializeReader, then Import for each child
 * element, then ReaderPostProcessing to relink statements and build the parent/child tree of
 * subfunction calls. WriteXml writes the same state back out. Property setters raise
 * UpdateRequired. SetupNames gives every shape and path a Guid, looked up by the name it was
 * imported with.
 */
using EVRALIX.Xml;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using EVRALIX.Project;
using EVRALIX.Project.Diagnostics;
using System.IO;
using System.Windows.Forms;
using EVRALIX.Project.Tests;
using EVRALIX.Workbench;

namespace EVRALIX.DataConverters.DASH
{
    /// <summary>
    /// Holds the conversion settings and the generated subfunctions and statements for one design,
    /// and takes part in MlReader loading through the three reader interfaces it implements.
    /// </summary>
    public class DASHConverter : IXmlReader, IXmlReaderPreProcess, IXmlReaderPostProcessing, IDisposable
    {
        #region Events
        /// <summary>
        /// Raised only when UpdateRequired actually changes value, so a run of property edits
        /// raises it once on the false-to-true step.
        /// </summary>
        public event EventHandler StateChanged;
        /// <summary>
        /// Raised only by the Name setter, and only when the name really changes.
        /// </summary>
        public event EventHandler NameChangedEvent;
        #endregion

        #region Fields
        private int _id;
        private string _name;
        private string _description;
        private string _lru;
        /// <summary>
        /// Composite format string for GetNextPrefix; null or empty makes GetNextPrefix use its
        /// default format.
        /// </summary>
        private string _prefixFormat;
        /// <summary>
        /// Stored as a FunctionSource value and written through FunctionSourceClass.GetStringValue;
        /// on load it changes only when TryParseFunctionSource succeeds.
        /// </summary>
        private FunctionSource _subfunctionIDSource;
        /// <summary>
        /// This field and the string fields after it hold configurable attribute names. The
        /// constructor fills them with defaults, Import overwrites them, WriteXml writes them only
        /// when non-empty, and CopyFrom copies every one of them.
        /// </summary>
        private string _testShapeTypeAttribute;
        private string _subfunctionIDAttribute;
        private string _preStepActionsAttribute;
        private string _postStepActionsAttribute;
        private string _useMaintenanceModeAttribute;
        private string _subscriptionsAttribute;
        private string _statementKeyAttribute;
        private string _statementTextAttribute;
        private string _statementImageAttribute;
        private string _statementFileAttribute;
        private string _backVisibleAttribute;
        private string _testConditionsAttribute;
        private string _lruIdentityAttribute;
        private string _ibitIDAttribute;
        private string _statusPollingAttribute;
        private string _modulePathAttribute;
        private string _parametersAttribute;
        private string _functionAttribute;
        private string _faultCodeAttribute;
        private string _repairInstructionsAttribute;
        /// <summary>
        /// Public counter that starts at 1 in the constructor; CopyFrom does not copy it.
        /// </summary>
        public int NextID;
        /// <summary>
        /// Statement lookup keyed by statement key; alert, informational and user decision shapes
        /// are resolved against it through FindByKey.
        /// </summary>
        private StatementCollection _localStatements;
        /// <summary>
        /// Generated subfunctions; the constructor passes this converter to the collection.
        /// </summary>
        private DASHSubfunctionCollection _localSubfunctions;
        /// <summary>
        /// Strategy taken from the project's FirstStrategy during InitialDesignProcessing; CopyFrom
        /// copies it but WriteXml does not save it.
        /// </summary>
        private DiagnosticStrategy _strategy;
        /// <summary>
        /// Dirty flag behind UpdateRequired; only the property setter raises StateChanged, and
        /// SetUpdateComplete clears it silently.
        /// </summary>
        private bool _updateRequired;
        /// <summary>
        /// Next number GetNextPrefix will format; starts at 1 and goes up by one on every call.
        /// </summary>
        private int _prefixIndex;
        /// <summary>
        /// Source of the project Design; assigning it through the Diagnostic property also
        /// refreshes _design.
        /// </summary>
        private EVRALIX.Workbench.WorkbenchDiagnostic _diagnostic;
        private EVRALIX.Project.ProjectData _design;
        #endregion

        #region Event Handlers
        /// <summary>
        /// Raises StateChanged with this converter as sender when at least one handler is attached.
        /// </summary>
        private void OnUpdateStateChanged(EventArgs e)
        {
            if (StateChanged != null) StateChanged(this, e);
        }
        protected virtual void OnNameChanged(EventArgs e)
        {
            if (NameChangedEvent != null) NameChangedEvent(this, e);
        }
        #endregion

        #region Interface
        /// <summary>
        /// Reads id, name and LRU from the root element's attributes into the fields directly, so
        /// no change events fire during loading.
        /// </summary>
        public void InitializeReader(MlReader Xml)
        {
            _id = Xml.GetAttributeAsInt(StringResolver.GetString(102029));
            _name = Xml.ReadAttribute(StringResolver.GetString(102026));
            _lru = Xml.ReadAttribute(StringResolver.GetString(100444));
        }

        /// <summary>
        /// Called once per child element while loading; matches the element name against each
        /// resolved name in turn and stores its text in the matching field. Fields are set
        /// directly, bypassing the property setters, so UpdateRequired stays unchanged. Returns
        /// false for an unknown name so the reader can handle or skip it.
        /// </summary>
        public bool Import(MlReader Xml, string PropertyName)
        {
            if (PropertyName == StringResolver.GetString(100768))
                _description = Xml.ReadString(PropertyName);
            else if (PropertyName == StringResolver.GetString(100737))
                _prefixFormat = Xml.ReadString(PropertyName);
            else if (PropertyName == StringResolver.GetString(100757))
            {
                // A value that TryParseFunctionSource rejects leaves the current source (TestName
                // by default) in place.
                FunctionSource fs;
                if (FunctionSourceClass.TryParseFunctionSource(Xml.ReadString(PropertyName), out fs)) _subfunctionIDSource = fs;
            }
            else if (PropertyName == StringResolver.GetString(100643))
                _subfunctionIDAttribute = Xml.ReadString(PropertyName);
            else if (PropertyName == StringResolver.GetString(100668))
                _testShapeTypeAttribute = Xml.ReadString(PropertyName);
            else if (PropertyName == StringResolver.GetString(100710))
                _subscriptionsAttribute = Xml.ReadString(PropertyName);
            else if (PropertyName == StringResolver.GetString(100672))
                _preStepActionsAttribute = Xml.ReadString(PropertyName);
            else if (PropertyName == StringResolver.GetString(101032))
                _postStepActionsAttribute = Xml.ReadString(PropertyName);
            else if (PropertyName == StringResolver.GetString(101004))
                _useMaintenanceModeAttribute = Xml.ReadString(PropertyName);
            else if (PropertyName == StringResolver.GetString(100875))
                _faultCodeAttribute = Xml.ReadString(PropertyName);
            // Statement Processing
            else if (PropertyName == StringResolver.GetString(100888))
                _statementKeyAttribute = Xml.ReadString(PropertyName);
            else if (PropertyName == StringResolver.GetString(100978))
                _statementTextAttribute = Xml.ReadString(PropertyName);
            else if (PropertyName == StringResolver.GetString(100939))
                _statementImageAttribute = Xml.ReadString(PropertyName);
            else if (PropertyName == StringResolver.GetString(101283))
                _statementFileAttribute = Xml.ReadString(PropertyName);
            else if (PropertyName == StringResolver.GetString(101308))
                _backVisibleAttribute = Xml.ReadString(PropertyName);
            // Test Condtions
            else if (PropertyName == StringResolver.GetString(101271))
                _testConditionsAttribute = Xml.ReadString(PropertyName);
            else if (PropertyName == StringResolver.GetString(101359))
                _lruIdentityAttribute = Xml.ReadString(PropertyName);
            // IBIT Attributes
            else if (PropertyName == StringResolver.GetString(101314))
                _ibitIDAttribute = Xml.ReadString(PropertyName);
            else if (PropertyName == StringResolver.GetString(101162))
                _statusPollingAttribute = Xml.ReadString(PropertyName);
            // Module Test Attributes
            else if (PropertyName == StringResolver.GetString(101123))
                _modulePathAttribute = Xml.ReadString(PropertyName);
            else if (PropertyName == StringResolver.GetString(101151))
                _parametersAttribute = Xml.ReadString(PropertyName);
            else if (PropertyName == StringResolver.GetString(101227))
                _functionAttribute = Xml.ReadString(PropertyName);
            else if (PropertyName == StringResolver.GetString(101241))
                _repairInstructionsAttribute = Xml.ReadString(PropertyName);
            else if (PropertyName == StringResolver.GetString(99402))
                Xml.ReadObjectData(_localStatements, PropertyName);
            else if (PropertyName == StringResolver.GetString(99745))
                Xml.ReadObjectData(_localSubfunctions, PropertyName);
            else return false;
            // Reached only when one of the branches above matched and read the element.
            return true;
        }

        /// <summary>
        /// Runs after all child elements are read, in three passes over _localSubfunctions. The
        /// first links statement shapes to statements and collects called function names. The
        /// second picks the subfunctions matching those names. The third wires each caller to its
        /// callees. The passes must run in this order because wiring needs the complete lookup.
        /// Example: F1 holds a call shape whose Function is "F2" with one next node; then F2 is
        /// added to F1.Children and F2.Parent becomes F1.
        /// </summary>
        public void ReaderPostProcessing(MlReader Xml)
        {
            // Maps a called function name to the first subfunction bearing that name; filled only
            // in the second pass.
            Dictionary<string, DASHSubfunction> DASHSubfunctionCollectionFunctionNameLookup = new Dictionary<string, DASHSubfunction>();
            // Key is a called function name and value is the name of the first subfunction found
            // calling it; duplicate calls keep the first entry.
            Dictionary<string, string> ProcessedCalls = new Dictionary<string, string>();
            foreach (DASHSubfunction Function in _localSubfunctions)
            {
                foreach (DASHShape Shape in Function.Shapes)
                {
                    // Alert, informational and user decision shapes store only a statement key
                    // after loading, so each one is resolved here to its statement object.
                    if (Shape.ShapeType == DASHShapeType.AlertShape)
                    {
                        AlertShape Alert = Shape as AlertShape;
                        Alert.ParsedStatement = _localStatements.FindByKey(Alert.Statement);
                    }
                    else if(Shape.ShapeType== DASHShapeType.InformationalStatementShape)
                    {
                        InformationalStatementShape Info = Shape as InformationalStatementShape;
                        Info.ParsedStatement = _localStatements.FindByKey(Info.Statement);
                    }
                    else if (Shape.ShapeType == DASHShapeType.UserDecisionShape)
                    {
                        UserDecisionShape Decision = Shape as UserDecisionShape;
                        Decision.ParsedStatement = _localStatements.FindByKey(Decision.Statement);
                    }
                    else if (Shape.ShapeType == DASHShapeType.SubFunctionShape)
                    {
                        SubFunctionShape Call = Shape as SubFunctionShape;
                        // The call is recorded once per next node, but the ContainsKey check keeps
                        // only one entry; a call shape with no next nodes is not recorded.
                        foreach (var item in Shape.NextNodes)
                        {
                            if (ProcessedCalls.ContainsKey(Call.Function) == false)
                                ProcessedCalls.Add(Call.Function, Function.FunctionName);
                        }
                    }
                }
            }

            foreach (DASHSubfunction Function in _localSubfunctions)
            {
                // Only subfunctions that some call shape named are eligible as targets; if two
                // share a name, the first in collection order wins.
                if (ProcessedCalls.ContainsKey(Function.FunctionName))
                {
                    if (DASHSubfunctionCollectionFunctionNameLookup.ContainsKey(Function.FunctionName) == false)
                        DASHSubfunctionCollectionFunctionNameLookup.Add(Function.FunctionName, Function);
                }
            }

            foreach (DASHSubfunction Function in _localSubfunctions)
            {
                foreach (DASHShape Shape in Function.Shapes)
                {
                    // Every call shape is checked here whether or not it has next nodes; only
                    // names found in the lookup get wired.
                    if (Shape.ShapeType == DASHShapeType.SubFunctionShape)
                    {
                        SubFunctionShape Call = Shape as SubFunctionShape;
                        DASHSubfunction TargetFunction;
                        if (DASHSubfunctionCollectionFunctionNameLookup.TryGetValue(Call.Function, out TargetFunction))
                        {
                            // Each matching call shape adds the target once more, and Parent ends
                            // up as the last caller visited when several subfunctions call the
                            // same target.
                            Function.Children.Add(TargetFunction);
                            TargetFunction.Parent = Function;
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Delegates to WriteXml so both entry points produce identical output.
        /// </summary>
        public void Write(XmlWriter writer) => WriteXml(writer);

        /// <summary>
        /// Writes one element holding the design: name, id and LRU as attributes, then the settings
        /// as child elements, then the subfunctions, then the statements. Empty strings are left
        /// out, so a later Import of that file keeps the constructor default for any omitted
        /// setting.
        /// </summary>
        public void WriteXml(XmlWriter Xml)
        {
            Xml.WriteStartElement(StringResolver.GetString(99949));
            Xml.WriteAttributeString(StringResolver.GetString(99933), _name);
            Xml.WriteAttributeString(StringResolver.GetString(99928), _id.ToString());
            Xml.WriteAttributeString(StringResolver.GetString(100261), _lru);
            // Description and prefix format are written only when non-empty.
            if (!string.IsNullOrEmpty(_description)) Xml.WriteElementString(StringResolver.GetString(100264), _description);
            // PreFix
            if (!string.IsNullOrEmpty(_prefixFormat)) Xml.WriteElementString(StringResolver.GetString(105747), _prefixFormat);

            // The subfunction ID source is always written because it is an enum value, not a
            // string that can be empty.
            Xml.WriteElementString(StringResolver.GetString(103629), FunctionSourceClass.GetStringValue(_subfunctionIDSource));
            if (!string.IsNullOrEmpty(_subfunctionIDAttribute)) Xml.WriteElementString(StringResolver.GetString(103646), _subfunctionIDAttribute);
            if (!string.IsNullOrEmpty(_testShapeTypeAttribute)) Xml.WriteElementString(StringResolver.GetString(103479), _testShapeTypeAttribute);
            if (!string.IsNullOrEmpty(_subscriptionsAttribute)) Xml.WriteElementString(StringResolver.GetString(103424), _subscriptionsAttribute);
            if (!string.IsNullOrEmpty(_preStepActionsAttribute)) Xml.WriteElementString(StringResolver.GetString(103449), _preStepActionsAttribute);
            if (!string.IsNullOrEmpty(_postStepActionsAttribute)) Xml.WriteElementString(StringResolver.GetString(103537), _postStepActionsAttribute);
            if (!string.IsNullOrEmpty(_useMaintenanceModeAttribute)) Xml.WriteElementString(StringResolver.GetString(103496), _useMaintenanceModeAttribute);
            if (!string.IsNullOrEmpty(_faultCodeAttribute)) Xml.WriteElementString(StringResolver.GetString(103867), _faultCodeAttribute);
            if (!string.IsNullOrEmpty(_statementKeyAttribute)) Xml.WriteElementString(StringResolver.GetString(103816), _statementKeyAttribute);
            if (!string.IsNullOrEmpty(_statementTextAttribute)) Xml.WriteElementString(StringResolver.GetString(103906), _statementTextAttribute);
            if (!string.IsNullOrEmpty(_statementImageAttribute)) Xml.WriteElementString(StringResolver.GetString(103931), _statementImageAttribute);
            if (!string.IsNullOrEmpty(_statementFileAttribute)) Xml.WriteElementString(StringResolver.GetString(103891), _statementFileAttribute);
            if (!string.IsNullOrEmpty(_backVisibleAttribute)) Xml.WriteElementString(StringResolver.GetString(103724), _backVisibleAttribute);
            if (!string.IsNullOrEmpty(_testConditionsAttribute)) Xml.WriteElementString(StringResolver.GetString(103687), _testConditionsAttribute);
            if (!string.IsNullOrEmpty(_lruIdentityAttribute)) Xml.WriteElementString(StringResolver.GetString(103711), _lruIdentityAttribute);
            if (!string.IsNullOrEmpty(_ibitIDAttribute)) Xml.WriteElementString(StringResolver.GetString(103786), _ibitIDAttribute);
            if (!string.IsNullOrEmpty(_statusPollingAttribute)) Xml.WriteElementString(StringResolver.GetString(103802), _statusPollingAttribute);
            if (!string.IsNullOrEmpty(_modulePathAttribute)) Xml.WriteElementString(StringResolver.GetString(103763), _modulePathAttribute);
            if (!string.IsNullOrEmpty(_parametersAttribute)) Xml.WriteElementString(StringResolver.GetString(104111), _parametersAttribute);
            if (!string.IsNullOrEmpty(_functionAttribute)) Xml.WriteElementString(StringResolver.GetString(104122), _functionAttribute);
            if (!string.IsNullOrEmpty(_repairInstructionsAttribute)) Xml.WriteElementString(StringResolver.GetString(104072), _repairInstructionsAttribute);
            // The collections write themselves under their own element names, after all scalar
            // settings.
            _localSubfunctions.WriteXml(Xml, StringResolver.GetString(104172));
            _localStatements.WriteXml(Xml, StringResolver.GetString(104186));
            // Closes the element opened at the start of this method.
            Xml.WriteEndElement();   // Export The Design
        }
        #endregion

        #region Properties
        /// <summary>
        /// Each setter below follows the same pattern: it returns early when the value is
        /// unchanged, stores the new value, then sets UpdateRequired, which raises StateChanged
        /// only on the first change.
        /// </summary>
        public int ID
        {
            get { return _id; }
            set
            {
                if (_id == value) return;
                _id = value;
                UpdateRequired = true;
            }
        }
        /// <summary>
        /// Name raises NameChangedEvent before marking the converter dirty, so NameChangedEvent
        /// handlers run before any StateChanged handler.
        /// </summary>
        public string Name 
        { 
            get { return _name; }
            set
            {
                if (_name == value) return;
                _name = value;
                OnNameChanged(EventArgs.Empty);
                UpdateRequired = true;
            }
        }
        public string Description 
        { 
            get { return _description; }
            set
            {
                if (_description == value) return;
                _description = value;
                UpdateRequired = true;
            }
        }
        public string LRU
        {
            get { return _lru; }
            set
            {
                if (_lru == value) return;
                _lru = value;
                UpdateRequired = true;
            }
        }
        public string PrefixFormat
        { 
            get { return _prefixFormat; }
            set
            {
                if (_prefixFormat == value) return;
                _prefixFormat = value;
                UpdateRequired = true;
            }
        }        
        public FunctionSource SubfunctionIDSource
        {
            get { return _subfunctionIDSource; }
            set
            {
                if (_subfunctionIDSource == value) return;
                _subfunctionIDSource = value;
                UpdateRequired = true;
            }
        }
        public string TestShapeTypeAttribute
        {
            get { return _testShapeTypeAttribute; }
            set
            {
                if (_testShapeTypeAttribute == value) return;
                _testShapeTypeAttribute = value;
                UpdateRequired = true;
            }
        }
        public string SubfunctionIDAttribute
        {
            get { return _subfunctionIDAttribute; }
            set
            {
                if (_subfunctionIDAttribute == value) return;
                _subfunctionIDAttribute = value;
                UpdateRequired = true;
            }
        }
        public string PreStepActionsAttribute
        {
            get { return _preStepActionsAttribute; }
            set
            {
                if (_preStepActionsAttribute == value) return;
                _preStepActionsAttribute = value;
                UpdateRequired = true;
            }
        }
        public string PostStepActionsAttribute
        {
            get { return _postStepActionsAttribute; }
            set
            {
                if (_postStepActionsAttribute == value) return;
                _postStepActionsAttribute = value;
                UpdateRequired = true;
            }
        }
        public string UseMaintenanceModeAttribute
        {
            get { return _useMaintenanceModeAttribute; }
            set
            {
                if (_useMaintenanceModeAttribute == value) return;
                _useMaintenanceModeAttribute = value;
                UpdateRequired = true;
            }
        }
        public string SubscriptionsAttribute
        {
            get { return _subscriptionsAttribute; }
            set
            {
                if (_subscriptionsAttribute == value) return;
                _subscriptionsAttribute = value;
                UpdateRequired = true;
            }
        }
        // Statements
        public string StatementKeyAttribute
        {
            get { return _statementKeyAttribute; }
            set
            {
                if (_statementKeyAttribute == value) return;
                _statementKeyAttribute = value;
                UpdateRequired = true;
            }
        }
        public string StatementTextAttribute
        {
            get { return _statementTextAttribute; }
            set
            {
                if (_statementTextAttribute == value) return;
                _statementTextAttribute = value;
                UpdateRequired = true;
            }
        }
        public string StatementImageAttribute
        {
            get { return _statementImageAttribute; }
            set
            {
                if (_statementImageAttribute == value) return;
                _statementImageAttribute = value;
                UpdateRequired = true;
            }
        }
        public string StatementFileAttribute
        {
            get { return _statementFileAttribute; }
            set
            {
                if (_statementFileAttribute == value) return;
                _statementFileAttribute = value;
                UpdateRequired = true;
            }
        }
        public string BackVisibleAttribute
        {
            get { return _backVisibleAttribute; }
            set
            {
                if (_backVisibleAttribute == value) return;
                _backVisibleAttribute = value;
                UpdateRequired = true;
            }
        }
        // Test Conditions
        public string TestConditionsAttribute
        {
            get { return _testConditionsAttribute; }
            set
            {
                if (_testConditionsAttribute == value) return;
                _testConditionsAttribute = value;
                UpdateRequired = true;
            }
        }
        public string LRUIdentityAttribute
        {
            get { return _lruIdentityAttribute; }
            set
            {
                if (_lruIdentityAttribute == value) return;
                _lruIdentityAttribute = value;
                UpdateRequired = true;
            }
        }
        // IBIT
        public string IBITIDAttribute
        {
            get { return _ibitIDAttribute; }
            set
            {
                if (_ibitIDAttribute == value) return;
                _ibitIDAttribute = value;
                UpdateRequired = true;
            }
        }
        public string StatusPollingAttribute
        {
            get { return _statusPollingAttribute; }
            set
            {
                if (_statusPollingAttribute == value) return;
                _statusPollingAttribute = value;
                UpdateRequired = true;
            }
        }
        // Module Attributes
        public string ModulePathAttribute
        {
            get { return _modulePathAttribute; }
            set
            {
                if (_modulePathAttribute == value) return;
                _modulePathAttribute = value;
                UpdateRequired = true;
            }
        }
        public string ParametersAttribute
        {
            get { return _parametersAttribute; }
            set
            {
                if (_parametersAttribute == value) return;
                _parametersAttribute = value;
                UpdateRequired = true;
            }
        }
        public string FunctionAttribute
        {
            get { return _functionAttribute; }
            set
            {
                if (_functionAttribute == value) return;
                _functionAttribute = value;
                UpdateRequired = true;
            }
        }
        public string FaultCodeAttribute
        {
            get { return _faultCodeAttribute; }
            set
            {
                if (_faultCodeAttribute == value) return;
                _faultCodeAttribute = value;
                UpdateRequired = true;
            }
        }
        public string RepairInstructionsAttribute
        {
            get { return _repairInstructionsAttribute; }
            set
            {
                if (_repairInstructionsAttribute == value) return;
                _repairInstructionsAttribute = value;
                UpdateRequired = true;
            }
        }
        /// <summary>
        /// Going through this setter marks the converter dirty; GetNextPrefix instead bumps the
        /// field directly without raising any event.
        /// </summary>
        public int PrefixIndex
        {
            get { return _prefixIndex; }
            set
            {
                if (_prefixIndex == value) return;
                _prefixIndex = value;
                UpdateRequired = true;
            }
        }
        /// <summary>
        /// Read-only access to the collections; callers change their contents rather than replace
        /// them.
        /// </summary>
        public StatementCollection LocalStatements { get { return _localStatements; } }
        public DASHSubfunctionCollection LocalSubfunctions { get { return _localSubfunctions; } }
        /// <summary>
        /// Raises StateChanged on every real change, whether to true or to false, through
        /// OnUpdateStateChanged.
        /// </summary>
        public bool UpdateRequired
        {
            get { return _updateRequired; }
            set
            {
                if (_updateRequired != value)
                {
                    _updateRequired = value;
                    OnUpdateStateChanged(EventArgs.Empty);
                }
            }
        }
        /// <summary>
        /// Clears the dirty flag without raising StateChanged, unlike setting UpdateRequired to
        /// false.
        /// </summary>
        public void SetUpdateComplete() { _updateRequired = false; }
        /// <summary>
        /// Assigning a diagnostic also caches its Design in _design; null clears both.
        /// </summary>
        public WorkbenchDiagnostic Diagnostic
        {
            get { return _diagnostic; }
            set
            {
                _diagnostic = value;
                if (_diagnostic != null) _design = _diagnostic.Design;
                else _design = null;
            }
        }
        public ProjectData Design
        {
            // Read live from _diagnostic on each call, so it returns null whenever no diagnostic
            // is attached.
            get { return (Diagnostic != null) ? _diagnostic.Design : null; }
        }
        #endregion

        #region Constructor
        /// <summary>
        /// Sets every setting to a default so a new converter can be written out or used for
        /// conversion without loading a file first.
        /// </summary>
        public DASHConverter()
        {
            NextID = 1;
            // The subfunction collection receives this converter, so it must be created here
            // before any procedure is added.
            _localSubfunctions = new DASHSubfunctionCollection(this);
            _id = 0;
            _name = string.Empty;
            _lru = string.Empty;
            // Default prefix format comes from the string resolver; GetNextPrefix handles whatever
            // format this is.
            _prefixFormat = StringResolver.GetString(159049);
            _description = string.Empty;
            // Subfunction IDs come from the test name unless a loaded file or a setter changes the
            // source.
            _subfunctionIDSource = FunctionSource.TestName;
            _testShapeTypeAttribute = StringResolver.GetString(157738);
            _subfunctionIDAttribute = StringResolver.GetString(159368);
            _subscriptionsAttribute = StringResolver.GetString(157864);
            _preStepActionsAttribute = StringResolver.GetString(157721);
            _postStepActionsAttribute = StringResolver.GetString(158137);
            _useMaintenanceModeAttribute = StringResolver.GetString(104276);
            _faultCodeAttribute = StringResolver.GetString(102973);
            _statementKeyAttribute = StringResolver.GetString(102543);
            _statementTextAttribute = StringResolver.GetString(159399);
            _statementImageAttribute = StringResolver.GetString(159416);
            _statementFileAttribute = StringResolver.GetString(158103);
            _backVisibleAttribute = StringResolver.GetString(158104);
            _testConditionsAttribute = StringResolver.GetString(159074);
            _modulePathAttribute = StringResolver.GetString(157832);
            _parametersAttribute = StringResolver.GetString(157900);
            _functionAttribute = StringResolver.GetString(102627);
            _lruIdentityAttribute = StringResolver.GetString(159090);
            _ibitIDAttribute = StringResolver.GetString(158985);
            _statusPollingAttribute = StringResolver.GetString(158993);
            _repairInstructionsAttribute = StringResolver.GetString(158187);
            _localStatements = new StatementCollection();
            _updateRequired = false;
            // Prefix numbering starts at 1, the same value InitialDesignProcessing resets it to.
            _prefixIndex = 1;
        }
        #endregion

        #region IDisposable
        /// <summary>
        /// Standard dispose pattern; the finalizer is suppressed because the cleanup below is all
        /// managed.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        public void Dispose(bool disposing)
        {
            // Only explicit disposal detaches handlers; a call with false does nothing.
            if (!disposing) return;
            // Each handler in the invocation list is removed one by one, so subscribers no longer
            // keep a reference to this converter.
            if (StateChanged != null) foreach (EventHandler d in StateChanged.GetInvocationList()) StateChanged -= d;
            if (NameChangedEvent != null) foreach (EventHandler d in NameChangedEvent.GetInvocationList()) NameChangedEvent -= d;
        }
        #endregion

        #region Functions

        #region Convert Design
        /// <summary>
        /// Rebuilds all generated content from the attached project. Diagnostic must be set
        /// beforehand, otherwise nothing happens.
        /// </summary>
        public void InitialDesignProcessing()
        {
            ProjectData Project = Design;
            // Without a Design this returns before clearing, so the existing subfunctions and
            // statements are kept.
            if (Project == null) return;
            // Both collections are emptied before the strategy check, so a project without a
            // strategy leaves them empty.
            _localSubfunctions.Clear();
            _localStatements.Clear();
            // Set through the property, so resetting from another value marks the converter dirty.
            PrefixIndex = 1;
            _strategy = Project.FirstStrategy;
            if (_strategy == null) return;
            // Each primary procedure is converted in order; prefixes and subfunction order follow
            // that order.
            foreach (DiagnosticProcedure Procedure in _strategy.PrimaryProcedures)
                AddProcedure(Procedure);
            // Ensure Statement Hosting
            foreach (DASHSubfunction Function in _localSubfunctions)
            {
                // Statement keys are resolved only after all procedures are added, so every
                // statement created during conversion can be found.
                foreach (DASHShape Shape in Function.Shapes)
                {
                    if (Shape.ShapeType == DASHShapeType.AlertShape)
                    {
                        AlertShape Alert = Shape as AlertShape;
                        Alert.ParsedStatement = _localStatements.FindByKey(Alert.Statement);
                    }
                    else if(Shape.ShapeType== DASHShapeType.InformationalStatementShape)
                    {
                        InformationalStatementShape Alert = Shape as InformationalStatementShape;
                        Alert.ParsedStatement = _localStatements.FindByKey(Alert.Statement);
                    }
                    else if (Shape.ShapeType == DASHShapeType.UserDecisionShape)
                    {
                        UserDecisionShape Decision = Shape as UserDecisionShape;
                        Decision.ParsedStatement = _localStatements.FindByKey(Decision.Statement);
                    }
                }
            }
        }

        /// <summary>
        /// Turns one procedure into subfunctions according to its detection approach; an approach
        /// not listed below adds nothing. The Omitted case reads Design.Tests, so Diagnostic must
        /// be set.
        /// </summary>
        public void AddProcedure(DiagnosticProcedure Procedure)
        {
            switch (Procedure.DetectionApproach)
            {
                // A sequence procedure becomes one subfunction, found or inserted by the
                // collection for this procedure.
                case DetectionApproach.Sequence:
                    {
                        _localSubfunctions.FindOrInsert(this, Procedure);
                        break;
                    }
                // Each detection step gets its own subfunction, but the loop stops at the first
                // step for which GetOrAddForStep returns null, and later steps are skipped.
                case DetectionApproach.Independent:
                    {
                        foreach (DiagnosticStep Step in Procedure.DetectionSteps)
                        {
                            if (_localSubfunctions.GetOrAddForStep(Step) == null)
                                return;
                        }
                        break;
                    }
                // Like Independent, but a null result is ignored and every detection step is
                // tried.
                case DetectionApproach.Separate:
                    {
                        foreach (DiagnosticStep Step in Procedure.DetectionSteps)
                            _localSubfunctions.GetOrAddForStep(Step);
                        break;
                    }
                case DetectionApproach.Omitted:
                    {
                        EVRALIX.Project.Tests.Test Test = Design.Tests.FindTestById(Procedure.DetectionTest_ID);
                        if (Test == null)
                            return;
                        // The new step takes the test's ID and a resolved label, and is marked as
                        // both a detection test and omitted.
                        DiagnosticStep TestStep = new DiagnosticStep(Test.ID, StringResolver.GetString(158175), Test);
                        // Log the step marking down as a detection test setp
                        TestStep.IsDetectionTest = true;
                        TestStep.IsOmitted = true;
                        foreach (DiagnosticStep TempStep in Procedure.DiagnosticSteps)
                            TempStep.IsDetectionTest = false;
                        if (Procedure.DiagnosticSteps.Count > 0)
                        {
                            // The first diagnostic step is linked in three ways: in the step's
                            // NextFailSteps, as a failed-outcome entry in the execution's
                            // FailSteps with outcome 0, and by a PriorStep back reference.
                            DiagnosticStep FirstStep = Procedure.DiagnosticSteps[0].GetDiagnosticStep();
                            TestStep.NextFailSteps.Add(FirstStep);
                            NextTestStep Step = new NextTestStep();
                            Step.DiagnosticStep_ID = FirstStep.ID;
                            Step.Outcome_ID = 0;
                            Step.StepType = NextStepType.TestFailed;
                            ((EVRALIX.Project.Diagnostics.TestExecution)TestStep.Execution).FailSteps.Add(Step);
                            FirstStep.PriorStep = TestStep;
                        }
                        // A single subfunction is created for the detection step; the linked
                        // diagnostic steps are reached through it.
                        _localSubfunctions.GetOrAddForStep(TestStep);
                        break;
                    }
            }
        }
        #endregion

        #region Static Open Design
        /// <summary>
        /// Looks up the file's password with EncryptionExtension.GetPassword, turns the URI into an
        /// operating-system path, and hands both to the string overload.
        /// </summary>
        public static DASHConverter OpenDesign(Uri fileName, EVRALIX.Licensing.LicensedProduct ValidationKey, string ApplicationPath)
        {
            string password = EncryptionExtension.GetPassword(fileName);
            return OpenDesign(fileName.AbsoluteUri.UrlToOsPath(), password);
        }
        
        /// <summary>
        /// Loads a converter from an XML file. Returns null when the file is missing (after showing
        /// an error box), when no reader could be made, when the root is not the expected element,
        /// or when any exception occurs.
        /// </summary>
        public static DASHConverter OpenDesign(string FileName, string Password)
        {
            XmlNamespaceManager Manager = new XmlNamespaceManager(new NameTable());
            XmlParserContext Context = new XmlParserContext(null, Manager, null, XmlSpace.Preserve);
            DASHConverter dashConv = null;
            try
            {
                // When the given path does not exist, the path returned by
                // StringExtension.SuffixWith for the password and name is tried; an exception
                // there keeps the original name.
                if (File.Exists(FileName) == false)
                {
                    try { FileName = StringExtension.SuffixWith(Password, FileName); }
                    catch (Exception) { }
                }
                if (File.Exists(FileName))
                {
                    // The stream and both readers are nested in using blocks so the file is
                    // released on every exit path, including the early return.
                    using (System.IO.Stream stream = StreamExtension.ReadLockedStream(FileName, FileMode.Open, FileAccess.Read))
                    {
                        using (System.Xml.XmlTextReader xm = new XmlTextReader(stream, XmlNodeType.Element, Context))
                        {
                            // With no resolver, external references in the document are not
                            // fetched while parsing.
                            xm.XmlResolver = null;
                            using (MlReader Reader = xm.REXml())
                            {
                                // A null wrapper reader gives a null converter without an error
                                // message.
                                if (Reader == null) return dashConv;
                                // Only a root element matching both the resolved local name and
                                // the namespace is loaded; anything else returns null silently.
                                if (Reader.IsStartElement(StringResolver.GetString(158445), StringResolver.GetString(158463)))
                                {
                                    // File name and password are passed to the class reader
                                    // through Parameters for the duration of ReadClassData, then
                                    // cleared so the shared reader does not keep them.
                                    Reader.Parameters = new object[2] { FileName, Password };
                                    dashConv = Reader.ReadClassData<DASHConverter>(StringResolver.GetString(158445));
                                    Reader.Parameters = null;
                                }
                            }
                        }
                    }
                }
                else MessageBox.Show(StringResolver.GetString(158427).FormatWith(FileName), StringResolver.GetString(158215), MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            catch (Exception e)
            { e.ProcessException(typeof(DASHConverter)); }
            // Null unless ReadClassData succeeded; exceptions have already gone to
            // ProcessException.
            return dashConv;
        }

        #endregion

        

        #region Prefix
        /// <summary>
        /// Formats the current prefix index and then advances it, so consecutive calls give
        /// consecutive numbers even when formatting fails. Example: a format of "P{0:D3}" contains
        /// 'D', so with index 7 it returns "P007" and the index becomes 8.
        /// </summary>
        public string GetNextPrefix()
        {
            string Text;
            try 
            {
                // Branches are checked in order: empty format, then any 'D', then any '#', then
                // the rest; a format containing both letters takes the 'D' branch.
                if (string.IsNullOrEmpty(_prefixFormat))
                    Text = string.Format(StringResolver.GetString(158692), _prefixIndex);
                else if (_prefixFormat.Contains('D'))
                    Text = string.Format(_prefixFormat, _prefixIndex);
                else if (_prefixFormat.Contains('#'))
                    Text = string.Format(_prefixFormat.Replace(StringResolver.GetString(157319), StringResolver.GetString(157317)), _prefixIndex);
                else Text = string.Format(_prefixFormat.FormatWith(StringResolver.GetString(157313)), _prefixIndex);
            }
            catch
            {
                // Any formatting exception falls back to the default resolved format, so this
                // method does not throw on a bad user format.
                Text = string.Format(StringResolver.GetString(158692), _prefixIndex);
            }
            // Advanced after the try/catch, so a fallback still uses up a number.
            _prefixIndex += 1;
            return Text;
        }

        #endregion

        #region Copy
        /// <summary>
        /// Copies settings, content, strategy and dirty flag from another converter. NextID,
        /// PrefixIndex and the Diagnostic link are not copied, and no events are raised.
        /// </summary>
        public void CopyFrom(DASHConverter Design)
        {
            _id = Design._id;
            _name = Design._name;
            _lru = Design._lru;
            _description = Design._description;
            _prefixFormat = Design._prefixFormat;
            _subfunctionIDSource = Design._subfunctionIDSource;
            // The source subfunctions are appended with AddRange; this method does not clear the
            // existing entries first.
            _localSubfunctions.AddRange(Design._localSubfunctions);
            // Statements are taken over through the collection's own CopyFrom.
            _localStatements.CopyFrom(Design._localStatements);
            _testShapeTypeAttribute = Design._testShapeTypeAttribute;
            _subfunctionIDAttribute = Design._subfunctionIDAttribute;
            _subscriptionsAttribute = Design._subscriptionsAttribute;
            _preStepActionsAttribute = Design._preStepActionsAttribute;
            _postStepActionsAttribute = Design._postStepActionsAttribute;
            _useMaintenanceModeAttribute = Design._useMaintenanceModeAttribute;
            _faultCodeAttribute = Design._faultCodeAttribute;
            _statementKeyAttribute = Design._statementKeyAttribute;
            _statementTextAttribute = Design._statementTextAttribute;
            _statementImageAttribute = Design._statementImageAttribute;
            _statementFileAttribute = Design._statementFileAttribute;
            _backVisibleAttribute = Design._backVisibleAttribute;
            _testConditionsAttribute = Design._testConditionsAttribute;
            _lruIdentityAttribute = Design._lruIdentityAttribute;
            _ibitIDAttribute = Design._ibitIDAttribute;
            _statusPollingAttribute = Design._statusPollingAttribute;
            _modulePathAttribute = Design._modulePathAttribute;
            _parametersAttribute = Design._parametersAttribute;
            _functionAttribute = Design._functionAttribute;
            _repairInstructionsAttribute = Design._repairInstructionsAttribute;
            _strategy = Design._strategy;
            // The dirty flag is copied into the field directly, so StateChanged does not fire even
            // if the value changes.
            _updateRequired = Design._updateRequired;
        }
        #endregion

        #region Setup Names
        /// <summary>
        /// Gives each shape a Guid name and points each path at a Guid, looked up by imported name.
        /// The lookup and the pending path carry across every subfunction in the collection, so
        /// names resolve across subfunctions and a shape without next nodes chains to the next
        /// shape visited, even in the following subfunction.
        /// </summary>
        public void SetupNames(IEnumerable<DASHSubfunction> collection)
        {
            SortedList<string, Guid> guidDictionary = new SortedList<string, Guid>();
            // Path left open by the previous shape when that shape had no next nodes; the next
            // shape visited becomes its target.
            PathNode nextPathNode = null;
            foreach (DASHSubfunction subfunction in collection)
            {
                foreach (DASHShape shape in subfunction.Shapes)
                {
                    ParseShapeNodeName(guidDictionary, shape, ref nextPathNode);
                }
            }
        }

        /// <summary>
        /// Names one shape and resolves its outgoing paths, updating priorPath for the following
        /// shape. Example: shape A imported as "Start" with no next nodes and no prior path gets a
        /// new Guid G1 registered under "Start", then opens a path with new Guid G2. The next
        /// shape, with a blank import name, is then named G2.
        /// </summary>
        private void ParseShapeNodeName(SortedList<string, Guid> subfunctionNames, DASHShape shape, ref PathNode priorPath)
        {
            Guid guid = Guid.Empty;
            string temp = shape.ImportName;
            // The text of Guid.Empty is treated like a blank name in the checks below.
            string label = Guid.Empty.ToString();
            // With an open prior path, the shape's name has to agree with that path's target, so
            // either the path is retargeted or the name takes the path's Guid.
            if (priorPath != null)
            {
                if (!string.IsNullOrWhiteSpace(temp) && !label.Equals(temp))
                {
                    // A non-empty name that is not a Guid is added to the lookup with the prior
                    // path's target, or, if already known, the path is retargeted to its Guid.
                    if (Guid.TryParse(temp, out guid))
                    {
                        // An import name that parses as a Guid wins: the prior path is pointed at
                        // it and the shape is named by it.
                        if (priorPath.NextNodeID != guid)
                            priorPath.NextNodeID = guid;
                        if (!subfunctionNames.ContainsKey(temp))
                            subfunctionNames.Add(temp, guid);
                        shape.Name = guid;
                    }
                    else
                    {
                        // A known plain name retargets the path to the Guid already registered; a
                        // new name is registered under the path's current target.
                        if (subfunctionNames.ContainsKey(temp)) priorPath.NextNodeID = subfunctionNames[temp];
                        else subfunctionNames.Add(temp, priorPath.NextNodeID);
                        shape.Name = priorPath.NextNodeID;
                    }
                }
                else shape.Name = priorPath.NextNodeID;
            }
            else if (string.IsNullOrWhiteSpace(temp) || label.Equals(temp))
            {
                // With no prior path and no usable name, a fresh Guid is made and registered under
                // its own text.
                guid = Guid.NewGuid();
                shape.Name = guid;
                temp = guid.ToString();
                subfunctionNames.Add(temp, guid);
            }
            else if (subfunctionNames.ContainsKey(temp))
            {
                // A name seen before reuses its Guid, so repeated references point at the same
                // node.
                shape.Name = subfunctionNames[temp];
            }
            else
            {
                // A new name keeps its own Guid when it parses as one; otherwise a fresh Guid is
                // made.
                if (!Guid.TryParse(temp, out guid)) guid = Guid.NewGuid();
                subfunctionNames.Add(temp, guid);
                shape.Name = guid;
            }
            // Shapes with explicit next nodes resolve each path by ImportID and leave no open path
            // for the next shape.
            if (shape.NextNodes.Count > 0)
            {
                foreach (PathNode pathNode in shape.NextNodes)
                {
                    temp = pathNode.ImportID;
                    guid = Guid.Empty;
                    // A blank ImportID leaves the path pointing at Guid.Empty.
                    if (!string.IsNullOrWhiteSpace(temp))
                    {
                        if (subfunctionNames.ContainsKey(temp)) guid = subfunctionNames[temp];
                        else
                        {
                            // An unknown ImportID is registered now, so a shape imported later
                            // under that name picks up the same Guid.
                            if (!Guid.TryParse(temp, out guid)) guid = Guid.NewGuid();
                            subfunctionNames.Add(temp, guid);
                        }
                    }
                    var NextNodeID = pathNode.NextNodeID;
                    // The path is written only when its target actually differs.
                    if (!NextNodeID.Equals(guid)) pathNode.NextNodeID = guid;
                }
                // Clearing priorPath makes the next shape resolve its name on its own, without a
                // prior path.
                priorPath = null;
                return;
            }
            // A shape with no next nodes gets a new next path with a fresh Guid; the following
            // shape will be named by that Guid.
            priorPath = shape.PropagateNode(PathType.NextPath);
            priorPath.NextNodeID = Guid.NewGuid();
            // The fresh Guid is registered under its own text, so a later reference by that text
            // resolves to the same node.
            subfunctionNames.Add(priorPath.NextNodeID.ToString(), priorPath.NextNodeID);
        }
        #endregion
        #endregion
    }
}
