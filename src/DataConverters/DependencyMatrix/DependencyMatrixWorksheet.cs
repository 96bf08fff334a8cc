using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using EVRALIX.Xml;
using EVRALIX.Reports;
using EVRALIX.Collections;
using EVRALIX.Workbench;
using EVRALIX.Project;
using EVRALIX.Project.Design;
using EVRALIX.Project.Subsets;
using EVRALIX.DataConverters.DASH;
using EVRALIX.Project.IDs;
using EVRALIX.Utilities;
using EVRALIX.Project.Views;

namespace EVRALIX.DataConverters.DependencyMatrix
{
    /// <summary>
    /// represents an individual Dependency Matrix worksheet to be exported
    /// </summary>
    public class DependencyMatrixWorksheet : IDisposable, IXmlReader, IXmlReaderPreProcess
    {
        /// <summary>
        /// Same identifier that WriteXml uses as the element name, so readers can match the element
        /// written for each worksheet.
        /// </summary>
        public const string XmlName = DependencyMatrixWorksheetIdentifier.DependencyMatrixWorksheet;

        #region Constructors

        /// <summary>
        /// Creates a new <see cref="DependencyMatrixWorksheet"/>
        /// </summary>
        public DependencyMatrixWorksheet()
        {
             // The ID starts at -1 until InitializeReader or the ID setter supplies one.
             // _symbolDisplayType is not assigned in this constructor, so it starts at its enum's
             // default value.
             _id = -1;
            // A SubsetID of -1 is also what WriteXml treats as no subset: it writes the SubsetID
            // element only when the value is 0 or more.
            _subsetID = -1;
            _orientation = MatrixOrientation.TestsOnTop;
            _sheetDescription = "";
            _sheetName = "";
            IncludedTests = new List<Project.Tests.Test>();
            IncludedGroups = new SortedIntList();
            IncludedFailures = new List<Project.Design.FailureItem>();
            _notProvenSymbol = Resources.UDGMNotProvenSymbol;
            FailureItemTests = new Project.Design.FailureItemTestsCollection();
            _notDetectedSymbol = Resources.UDGMNotDetectedSymbol;
            // Subscribing lets any change to the group list set UpdateRequired through
            // Object_UpdateStateChanged; Dispose removes this handler again.
            IncludedGroups.UpdateStateChanged += new EventHandler(Object_UpdateStateChanged);
            _backgroundColorType = BackGroundColorType.NoIndication;
            _provenSymbol = Resources.UDGMProvenSymbol;
            _dependencyType = DependencyType.FailureModes;
            _detectedSymbol = Resources.UDGMDetectedSymbol;
            FunctionChildren = new SortedFunctionChildrenCollection();
            _selectionType = SelectionType.Everything;
        }

        /// <summary>
        /// Creates a new <see cref="DependencyMatrixWorksheet"/>
        /// </summary>
        /// <param name="id">a unique id</param>
        /// <param name="sheetName">the unique name of the worksheet</param>
        public DependencyMatrixWorksheet(int id, string sheetName, string sheetDescription)
        {
            // Same defaults as the parameterless constructor except for the supplied ID, name and
            // description, which are stored as given; a null description is kept and later skipped
            // by WriteXml.
            _id = id;
            _subsetID = -1;
            _orientation = MatrixOrientation.TestsOnTop;
            _sheetDescription = sheetDescription;
            _sheetName = sheetName;
            IncludedTests = new List<Project.Tests.Test>();
            IncludedFailures = new List<Project.Design.FailureItem>();
            IncludedGroups = new SortedIntList();
            _notProvenSymbol = Resources.UDGMNotProvenSymbol;
            _notDetectedSymbol = Resources.UDGMNotDetectedSymbol;
            FailureItemTests = new Project.Design.FailureItemTestsCollection();
            IncludedGroups.UpdateStateChanged += new EventHandler(Object_UpdateStateChanged);
            _backgroundColorType = BackGroundColorType.NoIndication;
            _provenSymbol = Resources.UDGMProvenSymbol;
            _dependencyType = DependencyType.FailureModes;
            _detectedSymbol = Resources.UDGMDetectedSymbol;
            FunctionChildren = new SortedFunctionChildrenCollection();
            _selectionType = SelectionType.Everything;
        }

        #endregion

        #region Events

        #region UpdateStateChanged

        /// <summary>
        /// Private backing delegate for UpdateStateNotified, so only OnUpdateStateChanged can
        /// invoke it and Dispose can walk and clear its subscriber list.
        /// </summary>
        private EventHandler UpdateStateChanged;

        /// <summary>
        /// Event that occurs when the state of the object changes
        /// </summary>
        public event EventHandler UpdateStateNotified
        {
            // Explicit add and remove accessors forward subscriptions to the private delegate
            // field, so the public event name differs from the field that is raised.
            add { UpdateStateChanged += value; }
            remove { UpdateStateChanged -= value; }
        }

        /// <summary>
        /// Raises the <see cref="UpdateStateChanged"/> event
        /// </summary>
        private void OnUpdateStateChanged(EventArgs e)
        {
            // Null means there are no subscribers; invoking a null delegate would throw a
            // NullReferenceException.
            if (UpdateStateChanged != null)
            {
                UpdateStateChanged(this, e);
            }
        }

        #endregion

        #region NameChanged

        /// <summary>
        /// Raised only by the SheetName setter, and there before ViewChanged, so name listeners
        /// hear about the new name first.
        /// </summary>
        private EventHandler NameChanged;

        /// <summary>
        /// Event that occurs when the sheet name changes
        /// </summary>
        public event EventHandler NameChangedNotified
        {
            add { NameChanged += value; }
            remove { NameChanged -= value; }
        }

        /// <summary>
        /// Raises the <see cref="NameChanged"/> event
        /// </summary>
        private void OnNameChanged(EventArgs e)
        {
            if (NameChanged != null)
            {
                NameChanged(this, e);
            }
        }

        #endregion

        #region ViewChanged

        /// <summary>
        /// Raised by every settings setter except ID; because OnViewChanged is virtual, a subclass
        /// override can act before, after or instead of notifying subscribers.
        /// </summary>
        private EventHandler ViewChanged;

        /// <summary>
        /// Event that occurs when a displayed setting of the worksheet changes
        /// </summary>
        public event EventHandler ViewChangedNotified
        {
            add { ViewChanged += value; }
            remove { ViewChanged -= value; }
        }

        /// <summary>
        /// Raises the <see cref="ViewChanged"/> event
        /// </summary>
        protected virtual void OnViewChanged(EventArgs e)
        {
            // Checked for null because a delegate field with no subscribers holds null.
            if (ViewChanged != null)
            {
                ViewChanged(this, e);
            }
        }

        #endregion

        #endregion

        #region Public Properties

        #region ID

        /// <summary>
        /// Written as an attribute by WriteXml and read back by InitializeReader.
        /// </summary>
        private int _id;

        /// <summary>
        /// The unique ID of this table
        /// </summary>
        public int ID
        {
            get { return _id; }
            set
            {
                // Unlike the other setters, changing the ID flags an update but raises no
                // ViewChanged.
                if (_id == value) { return; }
                _id = value;
                UpdateRequired = true;
            }
        }

        #endregion

        #region SheetName

        private string _sheetName;

        /// <summary>
        /// Gets the name of the sheet
        /// </summary>
        public string SheetName
        {
            get { return _sheetName; }
            set
            {
                // String equality here compares by value, so assigning an equal string raises
                // nothing. On a real change UpdateRequired is set first, then NameChanged, then
                // ViewChanged, and every handler already sees the new _sheetName.
                if (_sheetName == value)
                    return;
                _sheetName = value;
                UpdateRequired = true;
                OnNameChanged(EventArgs.Empty);
                OnViewChanged(EventArgs.Empty);
            }
        }

        #endregion

        #region SheetDescription

        private string _sheetDescription;

        /// <summary>
        /// Gets the sheet description text
        /// </summary>
        public string SheetDescription
        {
            get { return _sheetDescription; }
            set
            {
                // A description changed from null to empty still counts as a change here, although
                // WriteXml writes neither of them.
                if (_sheetDescription == value) { return; }
                _sheetDescription = value;
                UpdateRequired = true;
                OnViewChanged(EventArgs.Empty);
            }
        }

        #endregion

        #region IncludedGroups

        /// <summary>
        /// Gets the list of node groups to use for filtering results
        /// </summary>
        public SortedIntList IncludedGroups { get; private set; }

        #endregion

        #region DependencyType

        /// <summary>
        /// Chooses the branch taken by BuildWorksheets and UpdateFailureItems: FailureModes
        /// collects failure modes, any other value makes UpdateFailureItems collect functions
        /// instead.
        /// </summary>
        private DependencyType _dependencyType;

        /// <summary>
        /// Gets/Sets the dependency type (Failure Mode or Function based)
        /// </summary>
        public DependencyType DependencyType
        {
            get { return _dependencyType; }
            set
            {
                // ViewChanged is raised before UpdateRequired in this setter, so view handlers run
                // while the update flag may still be false.
                if (_dependencyType == value)
                    return;
                _dependencyType = value;
                OnViewChanged(EventArgs.Empty);
                UpdateRequired = true;
            }
        }

        #endregion

        #region DetectedSymbol

        /// <summary>
        /// The four symbol strings default to the Resources values set in the constructors, are
        /// saved by WriteXml and restored by Import without validation.
        /// </summary>
        private string _detectedSymbol;

        /// <summary>
        /// Symbol to indicate that a failure mode can be detected
        /// </summary>
        public string DetectedSymbol
        {
            get { return _detectedSymbol; }
            set
            {
                // Same early return and notification pair as the other symbol setters; the order
                // of ViewChanged and UpdateRequired differs between them.
                if (_detectedSymbol == value)
                    return;
                _detectedSymbol = value;
                OnViewChanged(EventArgs.Empty);
                UpdateRequired = true;
            }
        }

        #endregion

        #region NotDetectedSymbol

        private string _notDetectedSymbol;

        /// <summary>
        /// Symbol to indicate that a failure mode cannot be detected
        /// </summary>
        public string NotDetectedSymbol
        {
            get { return _notDetectedSymbol; }
            set
            {
                if (_notDetectedSymbol == value)
                    return;
                _notDetectedSymbol = value;
                UpdateRequired = true;
                OnViewChanged(EventArgs.Empty);
            }
        }

        #endregion

        #region ProvenSymbol

        private string _provenSymbol;

        /// <summary>
        /// Symbol to indicate that a failure mode can be Proven
        /// </summary>
        public string ProvenSymbol
        {
            get { return _provenSymbol; }
            set
            {
                if (_provenSymbol == value)
                    return;
                _provenSymbol = value;
                OnViewChanged(EventArgs.Empty);
                UpdateRequired = true;
            }
        }

        #endregion

        #region NotProvenSymbol

        private string _notProvenSymbol;

        /// <summary>
        /// Symbol to indicate that a failure mode cannot be Proven
        /// </summary>
        public string NotProvenSymbol
        {
            get { return _notProvenSymbol; }
            set
            {
                if (_notProvenSymbol == value)
                    return;
                _notProvenSymbol = value;
                UpdateRequired = true;
                OnViewChanged(EventArgs.Empty);
            }
        }

        #endregion

        #region SymbolDisplayType

        /// <summary>
        /// Defaults to the enum's zero value because neither public constructor assigns it; Import
        /// keeps the current value when the stored text does not parse.
        /// </summary>
        private SymbolDisplayType _symbolDisplayType;

        /// <summary>
        /// Selected option for diplaying the symbol
        /// </summary>
        public SymbolDisplayType SymbolDisplayType {
            get { return _symbolDisplayType; }
            set {
                if (_symbolDisplayType == value)
                    return;
                _symbolDisplayType = value;
                UpdateRequired = true;
                OnViewChanged(EventArgs.Empty);
            }
        }

        #endregion

        #region BackGroundColorType

        /// <summary>
        /// Import keeps the current value when the stored text fails
        /// BackGroundColorTypeClass.TryParse.
        /// </summary>
        private BackGroundColorType _backgroundColorType;

        /// <summary>
        /// Gets/Sets the background color type
        /// </summary>
        public BackGroundColorType BackGroundColorType
        {
            get { return _backgroundColorType; }
            set
            {
                if (_backgroundColorType == value)
                    return;
                _backgroundColorType = value;
                UpdateRequired = true;
                OnViewChanged(EventArgs.Empty);
            }
        }

        #endregion

        #region SelectionType

        /// <summary>
        /// Has no public property: it is set by the constructors and Import, passed on by Clone,
        /// and read only by WriteXml, where Everything suppresses the SubsetID element.
        /// </summary>
        private SelectionType _selectionType;

        #endregion

        #region SubsetID

        /// <summary>
        /// Looked up by UpdateFailureItems through diagnostic.AllSubsets.FindById; changing it only
        /// flags an update, and IncludedFailures is recomputed only when UpdateFailureItems runs
        /// again.
        /// </summary>
        private int _subsetID;

        /// <summary>
        /// Gets the ID of the subset used for this worksheet
        /// </summary>
        public int SubsetID
        {
            get { return _subsetID; }
            set
            {
                // Any int is accepted; negative values simply match no subset and are not written
                // by WriteXml.
                if (_subsetID == value)
                    return;
                _subsetID = value;
                UpdateRequired = true;
                OnViewChanged(EventArgs.Empty);
            }
        }

        #endregion

        #region Orientation

        /// <summary>
        /// Defaults to TestsOnTop in both public constructors and is copied by Clone.
        /// </summary>
        private MatrixOrientation _orientation;

        /// <summary>
        /// Orientation of the matrix, ie. Failure modes go along columns or rows (depends)
        /// </summary>
        public MatrixOrientation Orientation
        {
            get { return _orientation; }
            set
            {
                if (_orientation == value)
                    return;
                _orientation = value;
                UpdateRequired = true;
                OnViewChanged(EventArgs.Empty);
            }
        }

        #endregion

        #region IncludedFailures

        /// <summary>
        /// A list of all the Failure Items to include
        /// </summary>
        public List<FailureItem> IncludedFailures { get; private set; }

        #endregion IncludedFailures

        #region IncludedTests

        /// <summary>
        /// A list of all the Tests to include
        /// </summary>
        public List<Project.Tests.Test> IncludedTests { get; private set; }

        #endregion IncludedTests

        #region FunctionChildren

        /// <summary>
        /// A list of all of the Function/Chlid Function relationships
        /// </summary>
        public SortedFunctionChildrenCollection FunctionChildren { get; private set; }

        #endregion FunctionChildren

        #region FunctionFailureModeTests

        /// <summary>
        /// A assignment/collection of (from failure items) to tests
        /// </summary>
        public FailureItemTestsCollection FailureItemTests { get; private set; }

        #endregion FunctionFailureModeTests

        #region UpdateRequired

        /// <summary>
        /// Set by every settings setter and by changes to IncludedGroups; it goes back to false
        /// only through MarkUpdateRequired or an explicit false assignment.
        /// </summary>
        private bool updateRequired;

        /// <summary>
        /// Flags the dependency matrix worksheet as requiring an update
        /// </summary>
        public bool UpdateRequired
        {
            get { return updateRequired; }
            set
            {
                // Only a real transition raises UpdateStateChanged, so several setters running in
                // a row while the flag is already true notify once.
                if (updateRequired == value)
                    return;
                updateRequired = value;
                OnUpdateStateChanged(EventArgs.Empty);
            }
        }

        /// <summary>
        /// Clears the update flag without raising the update state notification
        /// </summary>
        public void MarkUpdateRequired()
        {
            // Writes the field directly, so subscribers get no event for this true-to-false
            // change; the next true assignment raises the event again because the flag now
            // differs.
            updateRequired = false;
        }

        /// <summary>
        /// We know that UpdateRequired change event will handle everything we need to do when included groups are changed
        /// </summary>
        private void Object_UpdateStateChanged(object sender, EventArgs e)
        {
            // Routing through the UpdateRequired setter means a group-list change notifies only
            // when the flag is not already set.
            UpdateRequired = true;
        }

        #endregion

        #endregion

        #region IDisposable Members

        /// <summary>
        /// Guards the cleanup so a second Dispose call does nothing.
        /// </summary>
        private bool disposedValue;

        /// <summary>
        /// disposing is true when called from Dispose(); with false only the flag is set and no
        /// managed objects are touched.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (disposing)
                {
                    // GetInvocationList returns an array snapshot, so removing handlers while
                    // looping over it does not disturb the loop.
                    if (UpdateStateChanged != null)
                    {
                        // remove the event from each subscriber
                        Delegate[] list = UpdateStateChanged.GetInvocationList();
                        for (int i = 0; i < list.Length; ++i)
                        {
                            EventHandler handler = (EventHandler)list[i];
                            UpdateStateChanged -= handler;
                        }
                    }
                    IncludedGroups.Dispose();
                    // A new delegate instance removes the earlier subscription because delegate
                    // equality compares target and method.
                    IncludedGroups.UpdateStateChanged -= new EventHandler(Object_UpdateStateChanged);
                }
                disposedValue = true;
            }
        }

        public void Dispose()
        {
            Dispose(true);
            // Standard dispose pattern: tells the garbage collector not to run a finalizer for
            // this instance after the explicit cleanup.
            GC.SuppressFinalize(this);
        }

        #endregion

        #region Methods

        /// <summary>
        /// Duplicates this dependency matrix worksheet
        /// </summary>
        private DependencyMatrixWorksheet(string sheetName, string sheetDescription, SortedIntList includedGroups, DependencyType dependencyType, string detectedSymbol, string notDetectedSymbol, string provenSymbol, string notProvenSymbol,
            SelectionType selectionType, int subsetID, BackGroundColorType backgroundColorType, MatrixOrientation orientation)
        {
            // ID, the collections and the update flag are not copied. The clone has ID 0, empty
            // IncludedTests, IncludedFailures, FunctionChildren and FailureItemTests.
            IncludedTests = new List<Project.Tests.Test>();
            IncludedFailures = new List<Project.Design.FailureItem>();
            FunctionChildren = new SortedFunctionChildrenCollection();
            FailureItemTests = new Project.Design.FailureItemTestsCollection();
            _sheetName = sheetName;
            _sheetDescription = sheetDescription;
            IncludedGroups = new SortedIntList();
            // AddRange fills a fresh list before the handler is attached, so copying the groups
            // does not flag the clone for update, and later edits to either list never reach the
            // other.
            IncludedGroups.AddRange(includedGroups);
            IncludedGroups.UpdateStateChanged += new EventHandler(Object_UpdateStateChanged);
            _dependencyType = dependencyType;
            _detectedSymbol = detectedSymbol;
            _notDetectedSymbol = notDetectedSymbol;
            _provenSymbol = provenSymbol;
            _notProvenSymbol = notProvenSymbol;
            _selectionType = selectionType;
            _subsetID = subsetID;
            _backgroundColorType = backgroundColorType;
            _orientation = orientation;
        }

        /// <summary>
        /// Duplicates this dependency matrix worksheet
        /// </summary>
        public DependencyMatrixWorksheet Clone()
        {
            // Passes the live IncludedGroups; the private constructor copies its values rather
            // than sharing the list object.
            DependencyMatrixWorksheet clone = new DependencyMatrixWorksheet(_sheetName, _sheetDescription, IncludedGroups, _dependencyType, _detectedSymbol, _notDetectedSymbol, _provenSymbol, _notProvenSymbol, _selectionType, _subsetID, _backgroundColorType, _orientation);
            // Set after construction because the private constructor has no parameter for it;
            // without this line the clone would fall back to the enum default.
            clone._symbolDisplayType = _symbolDisplayType;
            return clone;
        }

        #region UpdateWorksheet

        /// <summary>
        /// Adds a worksheet to the workbook and builds it according to the dependency type
        /// </summary>
        public void BuildWorksheets(WorkbenchSource a, WorkbenchDiagnostic d)
        {
            // Type.Missing fills each of the four arguments of Add as an omitted optional
            // argument; the result is cast with as, so c is null if Add returns some other type.
            WorkbenchWorksheet c = a.PrimaryWorksheetValue.Add(Type.Missing, Type.Missing, Type.Missing, Type.Missing) as WorkbenchWorksheet;
            // Only FailureModes and Functions lead to a builder; any other DependencyType leaves
            // the newly added sheet as it was created.
            switch (DependencyType)
            {
                case DependencyType.FailureModes:
                    BuildFailureModeWorksheet(c, d);
                    return;
                case DependencyType.Functions:
                    BuildFunctionWorksheet(c, d);
                    return;
            }
        }

        /// <summary>
        /// Perform a traceability based on failure modes
        /// </summary>
        private void BuildFailureModeWorksheet(WorkbenchWorksheet worksheet, WorkbenchDiagnostic diagnostic)
        {
        }

        /// <summary>
        /// Perform a traceability based on functions
        /// </summary>
        private void BuildFunctionWorksheet(WorkbenchWorksheet worksheet, WorkbenchDiagnostic diagnostic)
        {
        }

        #endregion

        #endregion

        #region Initialization

        /// <summary>
        /// Initializes the reader
        /// </summary>
        /// <param name="reader">the reader instance to initialize</param>
        public void InitializeReader(MlReader reader)
        {
            // Only the ID and SheetName attributes are read here; each child element goes through
            // Import. Fields are set directly, so no NameChanged, ViewChanged or UpdateRequired
            // follows from these assignments.
            _id = reader.GetAttributeAsInt(DependencyMatrixWorksheetIdentifier.ID);
            _sheetName = reader.GetAttribute(DependencyMatrixWorksheetIdentifier.SheetName);
        }

        /// <summary>
        /// Using the given reader, retrieve the next data value stored in elementName
        /// </summary>
        /// <param name="reader">Xml reader which is loading in the data values</param>
        /// <param name="elementName">currently reading element name</param>
        /// <returns>true if we handled the elementName</returns>
        public bool Import(MlReader reader, string elementName)
        {
            // Each branch reads the whole element with ReadStringElement or ReadIntElement, so the
            // reader moves past it; returning true tells the caller the element was consumed.
            if (elementName == DependencyMatrixWorksheetIdentifier.SheetDescription)
            {
                _sheetDescription = reader.ReadStringElement(elementName);
            }
            else if (elementName == DependencyMatrixWorksheetIdentifier.DependencyType)
            {
                // FindByStringValue has no fallback here, unlike the other enum elements, which
                // use a Try method and keep the current value when parsing fails.
                _dependencyType = DependencyTypeClass.FindByStringValue(reader.ReadStringElement(elementName));
            }
            else if (elementName == DependencyMatrixWorksheetIdentifier.SelectionType)
            {
                // _selectionType changes only when the text parses, so unknown text keeps the
                // constructor's Everything or a value set earlier.
                SelectionType st = SelectionType.Everything;
                if (SelectionTypeClass.TryFromStringValue(reader.ReadStringElement(elementName), out st))
                {
                    _selectionType = st;
                }
            }
            else if (elementName == DependencyMatrixWorksheetIdentifier.SubsetID)
            {
                // This element is absent when the file was written with Everything or a negative
                // subset, leaving _subsetID at the value the constructor set.
                _subsetID = reader.ReadIntElement(elementName);
            }
            else if (elementName == DependencyMatrixWorksheetIdentifier.DetectedSymbol)
            {
                _detectedSymbol = reader.ReadStringElement(elementName);
            }
            else if (elementName == DependencyMatrixWorksheetIdentifier.NotDetectedSymbol)
            {
                _notDetectedSymbol = reader.ReadStringElement(elementName);
            }
            else if (elementName == DependencyMatrixWorksheetIdentifier.ProvenSymbol)
            {
                _provenSymbol = reader.ReadStringElement(elementName);
            }
            else if (elementName == DependencyMatrixWorksheetIdentifier.NotProvenSymbol)
            {
                _notProvenSymbol = reader.ReadStringElement(elementName);
            }
            else if (elementName == DependencyMatrixWorksheetIdentifier.SymbolDisplayType)
            {
                // Same pattern as SelectionType: the initial value of st is discarded by the out
                // parameter and unparsable text leaves _symbolDisplayType untouched.
                SymbolDisplayType st = SymbolDisplayType.ShowBothDetectedAndProvenSymbols;
                if (SymbolDisplayTypeClass.TryGetByStringValue(reader.ReadStringElement(elementName), out st))
                {
                    _symbolDisplayType = st;
                }
            }
            else if (elementName == DependencyMatrixWorksheetIdentifier.IncludedGroups)
            {
                // The text is the delimited list produced by WriteDelimitedIntList; ParseIntList
                // fills the existing IncludedGroups, which keeps the handler subscribed in the
                // constructor.
                string elementValue = reader.ReadStringElement(elementName);
                SortedIntListExtensions.ParseIntList(IncludedGroups, elementValue);
            }
            else if (elementName == DependencyMatrixWorksheetIdentifier.BackGroundColorType)
            {
                // A failed TryParse leaves _backgroundColorType at its current value rather than
                // forcing NoIndication.
                BackGroundColorType st = BackGroundColorType.NoIndication;
                if (BackGroundColorTypeClass.TryParse(reader.ReadStringElement(elementName), out st))
                {
                    _backgroundColorType = st;
                }
            }
            else // unrecognized type
            {
                // Unknown elements are left unread so the caller can handle or skip them.
                return false;
            }
            return true;
        }

        #endregion

        #region Serialization

        /// <summary>
        /// Converts this object to it's respective xml
        /// </summary>
        /// <param name="writer">The writer with which to convert to xml</param>
        public void WriteXml(XmlWriter writer)
        {
            // ID and SheetName go out as attributes to pair with InitializeReader; everything else
            // becomes a child element that Import reads back by name.
            writer.WriteStartElement(DependencyMatrixWorksheetIdentifier.DependencyMatrixWorksheet);
            writer.WriteAttributeString(DependencyMatrixWorksheetIdentifier.ID, Convert.ToString(_id));
            writer.WriteAttributeString(DependencyMatrixWorksheetIdentifier.SheetName, _sheetName);
            // A null or empty description writes no element; on load Import never sees one and the
            // description keeps the constructor's value.
            if (_sheetDescription != null && _sheetDescription != string.Empty)
            {
                writer.WriteElementString(DependencyMatrixWorksheetIdentifier.SheetDescription, _sheetDescription);
            }
            // Enum values are written through their string forms, the same forms Import parses
            // back.
            writer.WriteElementString(DependencyMatrixWorksheetIdentifier.DependencyType, DependencyTypeExtensions.GetStringValue(_dependencyType));
            writer.WriteElementString(DependencyMatrixWorksheetIdentifier.SelectionType, SelectionTypeExtensions.GetStringValue(_selectionType));

            // Example: with SelectionType Everything and SubsetID 4, no SubsetID element is
            // written; with any other selection type and SubsetID 4, the element holds 4; with
            // SubsetID -1 it is never written.
            if (_selectionType != SelectionType.Everything && _subsetID >= 0)
            {
                writer.WriteElementString(DependencyMatrixWorksheetIdentifier.SubsetID, Convert.ToString(_subsetID));
            }
            writer.WriteElementString(DependencyMatrixWorksheetIdentifier.DetectedSymbol, _detectedSymbol);
            writer.WriteElementString(DependencyMatrixWorksheetIdentifier.NotDetectedSymbol, _notDetectedSymbol);
            writer.WriteElementString(DependencyMatrixWorksheetIdentifier.ProvenSymbol, _provenSymbol);
            writer.WriteElementString(DependencyMatrixWorksheetIdentifier.NotProvenSymbol, _notProvenSymbol);
            writer.WriteElementString(DependencyMatrixWorksheetIdentifier.SymbolDisplayType, SymbolDisplayTypeExtensions.GetStringValue(_symbolDisplayType));
            writer.WriteElementString(DependencyMatrixWorksheetIdentifier.BackGroundColorType, BackGroundColorTypeExtensions.GetStringValue(_backgroundColorType));
            // IncludedGroups is written last, through WriteDelimitedIntList, as the element that
            // ParseIntList reads back.
            SortedIntListExtensions.WriteDelimitedIntList(IncludedGroups, writer, DependencyMatrixWorksheetIdentifier.IncludedGroups);
            writer.WriteEndElement();
        }

        #endregion

        #region Pre-Process

        /// <summary>
        ///  Performs any pre-processing on the data read in from a file.
        /// </summary>
        /// <param name="design">the current design</param>
        public void UpdateFunctionChildren(ProjectData design)
        {
            // Dependencies in Function Parent-Child
            FunctionChildren.Clear();
            // Clearing before the null check means a null design leaves an empty map rather than
            // relationships from an earlier design.
            if (design == null) { return; }

            // The map is built by inverting each function's Parent_IDs into parent-to-children
            // entries. Example: function 7 with Parent_IDs {2, 3} is added as a child of 2 and as
            // a child of 3.
            foreach (Function I in design.Functions)
            {
                foreach (int parentID in I.Parent_IDs)
                {
                    FunctionChildren.AddChild(parentID, I.ID);
                }
            }
        }

        #endregion

        #region Post-Process

        public void UpdateFailureItems(WorkbenchDiagnostic diagnostic)
        {
            // Cleared before the null checks, so a missing diagnostic or design yields an empty
            // list. The function branch reads FunctionChildren, so UpdateFunctionChildren must
            // have run for the current design.
            IncludedFailures.Clear();

            if (diagnostic == null) { return; }

            ProjectData design = diagnostic.Design;
            if (design == null) { return; }

            // FindById may find nothing, for example for the default SubsetID of -1. A null subset
            // means the whole design is used.
            AbstractSubset subset = diagnostic.AllSubsets.FindById(SubsetID);

            // The two branches differ in what they collect: failure modes here, functions in the
            // else branch; each maps every subset kind onto its one element type.
            if (this.DependencyType == DependencyType.FailureModes) // based on Failure Item Hierarchy
            {
                SortedIIDList<FailureMode> FMs = new SortedIIDList<FailureMode>();
                // Without a subset, every failure mode of the design is taken.
                if (subset == null)
                {
                    foreach (FailureMode FM in design.FailureModes)
                    {
                        FMs.Add(FM);
                    }
                }
                else
                {
                    // Subset types other than SelectionSet and CombinationSubset match neither
                    // branch and leave FMs empty.
                    if (subset is SelectionSet)
                    {
                        SelectionSet set = subset as SelectionSet;
                        switch (set.ItemType)
                        {
                            // Items contribute all their failure modes; IDs that look up to null
                            // in design.Items are skipped.
                            case SelectionSetItemType.Item:
                                foreach (int id in set)
                                {
                                    Item item = design.Items[id];
                                    if (item != null)
                                    {
                                        foreach (FailureMode FailureMode in item.FailureModes)
                                        {
                                            FMs.Add(FailureMode);
                                        }
                                    }
                                }
                                break;
                            // Functions contribute the failure modes listed in FailureMode_IDs;
                            // only IDs that look up to a failure mode in the design are added.
                            case SelectionSetItemType.Function:
                                foreach (int id in set)
                                {
                                    Function Function = design.Functions[id];
                                    if (Function != null)
                                    {
                                        foreach (int fmID in Function.FailureMode_IDs)
                                        {
                                            FailureMode FailureMode = design.FailureModes[fmID];
                                            if (FailureMode != null)
                                            {
                                                FMs.Add(FailureMode);
                                            }
                                        }
                                    }
                                }
                                break;
                            // Failure mode IDs are taken directly, skipping IDs with no matching
                            // failure mode.
                            case SelectionSetItemType.FailureMode:
                                foreach (int fmID in set)
                                {
                                    FailureMode FailureMode = design.FailureModes[fmID];
                                    if (FailureMode != null)
                                    {
                                        FMs.Add(FailureMode);
                                    }
                                }
                                break;
                        }
                    }
                    else if (subset is CombinationSubset)
                    {
                        CombinationSubset combinationSubset = subset as CombinationSubset;
                        // Root means RootFailuresIDs holds failure mode IDs; any other root type
                        // treats them as function IDs and expands each into its failure modes.
                        if (combinationSubset.RootFailureType == SubsetRootFailureType.Root) // picked individual root Failure Modes
                        {
                            foreach (int fmID in combinationSubset.RootFailuresIDs)
                            {
                                FailureMode FM = design.FailureModes[fmID];
                                if (FM != null)
                                {
                                    FMs.Add(FM);
                                }
                            }
                        }
                        else // Function Failure - picked individual root Functions
                        {
                            foreach (int funcID in combinationSubset.RootFailuresIDs)
                            {
                                Function Function = design.Functions[funcID];
                                if (Function != null)
                                {
                                    foreach (int fmID in Function.FailureMode_IDs)
                                    {
                                        FailureMode FailureMode = design.FailureModes[fmID];
                                        if (FailureMode != null)
                                        {
                                            FMs.Add(FailureMode);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }

                // Copied into IncludedFailures as collected; the sort at the end of the method
                // then reorders them by name.
                foreach (FailureMode FM in FMs)
                {
                    IncludedFailures.Add(FM);
                }
            }
            else // Based on Function Hierarhcy
            {
                // Function branch: the same subset handling, but every selection is mapped to
                // functions instead of failure modes.
                SortedIIDList<Function> Functs = new SortedIIDList<Function>();
                if (subset == null)
                {
                    foreach (Function Function in design.Functions)
                    {
                        Functs.Add(Function);
                    }
                }
                else
                {
                    if (subset is SelectionSet)
                    {
                        SelectionSet set = subset as SelectionSet;
                        switch (set.ItemType)
                        {
                            // Items contribute all their functions directly from item.Functions.
                            case SelectionSetItemType.Item:
                                foreach (int id in set)
                                {
                                    Item item = design.Items[id];
                                    if (item != null)
                                    {
                                        foreach (Function Function in item.Functions)
                                        {
                                            Functs.Add(Function);
                                        }
                                    }
                                }
                                break;
                            case SelectionSetItemType.Function:
                                foreach (int id in set)
                                {
                                    Function Function = design.Functions[id];
                                    if (Function != null)
                                    {
                                        Functs.Add(Function);
                                    }
                                }
                                break;
                            // A failure mode selects every function listed in its Function_IDs,
                            // the reverse of the function-to-failure-mode expansion in the other
                            // branch.
                            case SelectionSetItemType.FailureMode:
                                foreach (int id in set)
                                {
                                    FailureMode FailureMode = design.FailureModes[id];
                                    if (FailureMode != null)
                                    {
                                        foreach (int funcID in FailureMode.Function_IDs)
                                        {
                                            Function Function = design.Functions[funcID];
                                            if (Function != null)
                                            {
                                                Functs.Add(Function);
                                            }
                                        }
                                    }
                                }
                                break;
                        }
                    }
                    else if (subset is CombinationSubset)
                    {
                        CombinationSubset combinationSubset = subset as CombinationSubset;
                        if (combinationSubset.RootFailureType == SubsetRootFailureType.Root) // picked individual root Failure Modes
                        {
                            // Root failure mode IDs are mapped back to their functions through
                            // Function_IDs; missing failure modes or functions are skipped.
                            foreach (int fmID in combinationSubset.RootFailuresIDs)
                            {
                                FailureMode FM = design.FailureModes[fmID];
                                if (FM != null)
                                {
                                    foreach (int funcID in FM.Function_IDs)
                                    {
                                        Function Function = design.Functions[funcID];
                                        if (Function != null)
                                        {
                                            Functs.Add(Function);
                                        }
                                    }                                   
                                }
                            }
                        }
                        else // Function Failure - picked individual root Functions
                        {
                            foreach (int funcID in combinationSubset.RootFailuresIDs)
                            {
                                Function Function = design.Functions[funcID];
                                if (Function != null)
                                {
                                    Functs.Add(Function);
                                }
                            }
                        }
                    }
                }

                // Only functions for which FunctionChildren.FindForFunction returns null are
                // included, so the result depends on the parent-to-children map built by
                // UpdateFunctionChildren.
                foreach (Function Function in Functs)
                {
                    if (FunctionChildren.FindForFunction(Function) == null)
                    {
                        IncludedFailures.Add(Function);
                    }
                }
            }

            // string.Compare here is culture-sensitive and orders a null Name before any non-null
            // one; items with equal names keep no guaranteed order because List.Sort is unstable.
            IncludedFailures.Sort((fi1, fi2) => string.Compare(fi1.Name, fi2.Name));
        }

        /// <summary>
        /// Performs any post-processing on the data read in from a file.
        /// </summary>
        /// <param name="design">the current design</param>
        public void UpdateTests(ProjectData design)
        {
            // Tests to be included 
            IncludedTests.Clear();

            // Cleared first, so a null design leaves no tests.
            if (design == null) { return; }

            foreach (Project.Tests.Test test in design.Tests)
            {
                // Tests whose ID is below PredefinedItems.PredefinedItems2 are skipped; only IDs
                // at or above it are listed.
                if (test.ID >= PredefinedItems.PredefinedItems2)
                {
                    IncludedTests.Add(test);
                }
            }

            // Sorted with Test.CompareByName so the list order does not depend on the order of
            // design.Tests.
            IncludedTests.Sort(Project.Tests.Test.CompareByName);
        }

        /// <summary>
        /// Performs any post-processing on the data read in from a file.
        /// </summary>
        /// <param name="design">the current design</param>
        public void UpdateFailureItemTests(ProjectData design)
        {
            // New FailureItem/Function to Test and Then Indirectly added

            FailureItemTests.Clear();

            // Reads IncludedTests and FunctionChildren, so UpdateTests and UpdateFunctionChildren
            // must run first; stale lists give stale links.
            if (design == null) { return; }

            // DependencyType is not consulted: every coverage feeds both function IDs and failure
            // mode IDs into FailureItemTests.
            foreach (Project.Tests.Test test in IncludedTests)
            {
                foreach (Project.Tests.Coverage coverage in test.Coverages)
                {
                    foreach (int functionTestID in coverage.TestFunction_IDs)
                    {
                        // Any coverage type other than Fail counts as proving. Only Fail
                        // goes to the indict branch.
                        if (coverage.CoverageType != Project.Tests.CoverageType.Fail)  // Prove
                        {
                            // Example: test T proves function 5, whose Parent_IDs are {2} and
                            // whose map children are {8}. The parent walk records T for 5, 5's
                            // failure modes, 2 and 2's failure modes; the loop below then records
                            // T for 8, 8's failure modes and 8's own descendants.
                            AddProveByParentsInteratively(design, functionTestID, test); // Function and all of its parents needs to include this test

                            // The start function is not passed to the children walk because the
                            // parent walk already recorded it; only its direct children and their
                            // descendants follow.
                            FunctionChildren children = FunctionChildren.FindByParentId(functionTestID);
                            if (children != null)
                            {
                                foreach (int id in children.Children)
                                {
                                    AddProveByChildrenIteratively(design, id, test);
                                }
                            }
                        }
                        else // Indict
                        {
                            // Same two-way walk as the prove branch, with entries recorded through
                            // AddIndictedTest.
                            AddIndictsByParentsInteratively(design, functionTestID, test); // Function and all of its parents needs to include this test

                            FunctionChildren children = FunctionChildren.FindByParentId(functionTestID);
                            if (children != null)
                            {

                                foreach (int id in children.Children)
                                {
                                    AddIndictsByChildrenIteratively(design, id, test);
                                }
                            }
                        }
                    }

                    foreach (int failureTestID in coverage.TestFailureMode_IDs)
                    {
                        // The lookup may return null; the failure mode ID is still recorded below,
                        // but the walk through its functions is then skipped.
                        FailureMode failureMode = design.FailureModes[failureTestID];
                        if (coverage.CoverageType != Project.Tests.CoverageType.Fail) // Prove
                        {
                            FailureItemTests.AddProvenTest(failureTestID, test); // failureMode and its children need to include this test

                            if (failureMode != null)
                            {
                                // A covered failure mode spreads the test to every function it
                                // belongs to, then up through that function's parents and down
                                // through its children.
                                foreach (int id in failureMode.Function_IDs)
                                {
                                    AddProveByParentsInteratively(design, id, test); // Function and all of its parents needs to include this test

                                    FunctionChildren children = FunctionChildren.FindByParentId(id);
                                    if (children != null)
                                    {
                                        foreach (int subid in children.Children)
                                        {
                                            AddProveByChildrenIteratively(design, subid, test);
                                        }
                                    }
                                }
                            }
                        }
                        else // Indict
                        {
                            // Indict counterpart of the failure mode prove branch, using the same
                            // walks.
                            FailureItemTests.AddIndictedTest(failureTestID, test); // failureMode and its children need to include this test
                            if (failureMode != null)
                            {

                                foreach (int id in failureMode.Function_IDs)
                                {
                                    AddIndictsByParentsInteratively(design, id, test); // Function and all of its parents needs to include this test

                                    FunctionChildren children = FunctionChildren.FindByParentId(id);
                                    if (children != null)
                                    {
                                        foreach (int subid in children.Children)
                                        {
                                            AddIndictsByChildrenIteratively(design, subid, test);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Records the test for the function ID and its failure modes, then recurses once per entry
        /// in Parent_IDs, so an ancestor reachable along two paths is visited once per path.
        /// </summary>
        private void AddProveByParentsInteratively(ProjectData design, int functionID, Project.Tests.Test test)
        {
            if (design == null)
            {
                return;
            }
            if (test == null)
            {
                return;
            }

            // Recorded even when the ID is not in design.Functions; only the failure modes and the
            // upward recursion depend on that lookup.
            FailureItemTests.AddProvenTest(functionID, test);

            Function Function = design.Functions[functionID];
            if (Function != null)
            {
                foreach (int displayID in Function.FailureMode_IDs)
                {
                    FailureItemTests.AddProvenTest(displayID, test);   // add display of that function
                }

                // Parents come from the design's Parent_IDs, not from the FunctionChildren map
                // used by the downward walk.
                foreach (int parentFunctionID in Function.Parent_IDs)
                {
                    AddProveByParentsInteratively(design, parentFunctionID, test);
                }
            }
        }

        /// <summary>
        /// Records the test for the function ID and its failure modes, then walks downward through
        /// the FunctionChildren map rather than the design, so children appear only if
        /// UpdateFunctionChildren saw their Parent_IDs.
        /// </summary>
        private void AddProveByChildrenIteratively(ProjectData design, int functionID, Project.Tests.Test test)
        {
            if (design == null)
            {
                return;
            }
            if (test == null)
            {
                return;
            }

            FailureItemTests.AddProvenTest(functionID, test);

            Function children = design.Functions[functionID];
            if (children != null)
            {
                foreach (int displayID in children.FailureMode_IDs)
                {
                    FailureItemTests.AddProvenTest(displayID, test);   // add display of that function
                }
            }

            // Unlike the parent walk, this recursion does not depend on the function being found
            // in design.Functions.
            FunctionChildren parent = FunctionChildren.FindByParentId(functionID);
            if (parent != null)
            {
                foreach (int childID in parent.Children)
                {
                    AddProveByChildrenIteratively(design, childID, test);
                }
            }
        }

        /// <summary>
        /// Mirrors AddProveByParentsInteratively, recording through AddIndictedTest instead of
        /// AddProvenTest.
        /// </summary>
        private void AddIndictsByParentsInteratively(ProjectData design, int functionID, Project.Tests.Test test)
        {
            if (design == null)
            {
                return;
            }
            if (test == null)
            {
                return;
            }

            FailureItemTests.AddIndictedTest(functionID, test);

            // A function ID missing from the design still gets its own entry, but no failure modes
            // and no parents.
            Function Function = design.Functions[functionID];
            if (Function != null)
            {
                foreach (int displayID in Function.FailureMode_IDs)
                {
                    FailureItemTests.AddIndictedTest(displayID, test);   // add display of that function
                }

                foreach (int parentFunctionID in Function.Parent_IDs)
                {

                    AddIndictsByParentsInteratively(design, parentFunctionID, test);
                }
            }
        }

        /// <summary>
        /// Mirrors AddProveByChildrenIteratively, recording through AddIndictedTest instead of
        /// AddProvenTest.
        /// </summary>
        private void AddIndictsByChildrenIteratively(ProjectData design, int functionID, Project.Tests.Test test)
        {
            if (design == null)
            {
                return;
            }
            if (test == null)
            {
                return;
            }

            FailureItemTests.AddIndictedTest(functionID, test);

            Function children = design.Functions[functionID];
            if (children != null)
            {
                foreach (int displayID in children.FailureMode_IDs)
                {
                    FailureItemTests.AddIndictedTest(displayID, test);   // add display of that function
                }
            }

            // Descends through the same parent-to-children map as the prove walk, whether or not
            // the function was found in the design.
            FunctionChildren parent = FunctionChildren.FindByParentId(functionID);
            if (parent != null)
            {
                foreach (int childID in parent.Children)
                {
                    AddIndictsByChildrenIteratively(design, childID, test);
                }
            }
        }
        #endregion
    }

}
