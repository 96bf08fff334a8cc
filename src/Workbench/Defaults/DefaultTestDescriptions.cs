/*
 * Holds the editable format strings that turn a test, its coverage and its failure items into
 * description text, and stores them as attributes of a DefaultTestDescriptions XML element.
 * Changing a format through its property sets UpdateRequired, which fires StateChanged; Import and
 * Initialize write the fields directly and leave the flag alone. GetTestDescription picks a
 * first/second format pair from the procedure type, keeps the first only when it would yield
 * content, and expands its |name} placeholders into an RTF document. That document may include
 * suspect lists rebuilt from the test's coverages, whose lines are filled through the owning
 * DiagnosticDefaults.
 */
using System;
using System.Text;
using System.Xml;
using System.Collections.Generic;
using EVRALIX.Xml;
using EVRALIX.Rtf;
using EVRALIX.Collections;
using EVRALIX.Project;
using EVRALIX.Project.Views;
using EVRALIX.Project.Diagnostics;
using EVRALIX.Project.Diagnostics.Suspects;
using EVRALIX.Project.Design;
using EVRALIX.Project.Tests;
using EVRALIX.Project.Types;

namespace EVRALIX.Workbench.Defaults
{
    public partial class DefaultTestDescriptions : IXmlReader, IDisposable
    {
        #region Events

        /// <summary>
        /// Backing delegate for StateChanged. The custom accessors below update it, and Release
        /// walks its invocation list to detach every handler.
        /// </summary>
        private EventHandler UpdateStateChanged;

        public event EventHandler StateChanged
        {
            // Lock-free subscribe: read the current delegate, build a combined one, and store it
            // only if the field still holds what was read. If another thread changed it in
            // between, CompareExchange returns a different value and the loop retries, so
            // concurrent subscriptions are not lost.
            add 
            { 
                EventHandler currentHandler, newHandler;
                do
                {
                    currentHandler = UpdateStateChanged;
                    newHandler = (EventHandler)System.Delegate.Combine(currentHandler, value);
                }
                while (currentHandler != System.Threading.Interlocked.CompareExchange<EventHandler>(ref UpdateStateChanged, newHandler, currentHandler));
            }
            // Mirrors add with Delegate.Remove. Removing a handler that was never subscribed
            // leaves the delegate as it was, so the swap succeeds and the loop ends after one
            // pass.
            remove
            {
                EventHandler currentHandler, newHandler;
                do
                {
                    currentHandler = UpdateStateChanged;
                    newHandler = (EventHandler)System.Delegate.Remove(currentHandler, value);
                }
                while (currentHandler != System.Threading.Interlocked.CompareExchange<EventHandler>(ref UpdateStateChanged, newHandler, currentHandler));
            }
        }
        /// <summary>
        /// Called only from the UpdateRequired setter; with no subscribers nothing is invoked.
        /// </summary>
        private void OnUpdateStateChanged(EventArgs e)
        {
            if (UpdateStateChanged != null)
            {
                UpdateStateChanged(this, e);
            }
        }
        #endregion
        #region Members

        /// <summary>
        /// Name of the attribute whose value GetItemAttributeText and GetFailureAttributeText
        /// return for an item or a failure item.
        /// </summary>
        private string _testInstructionAttribute;
        /// <summary>
        /// Format filled by FormatCoverageDescription with the &lt;ItemName&gt;,
        /// &lt;ItemRefDes&gt;, &lt;TestType&gt; and &lt;TestDescription&gt; placeholders.
        /// </summary>
        private string _coverageItem;
        
        /// <summary>
        /// Format filled by FormatRootFailureDescription with &lt;FailureItemName&gt;,
        /// &lt;TestType&gt;, &lt;TestDescription&gt;, &lt;ParentInfo&gt; and &lt;SiblionInfo&gt;.
        /// </summary>
        private string _testRootFailure;

        /// <summary>
        /// Each First/Second pair below is one choice for GetTestDescription. The first format is
        /// expanded when it would produce content for the test; otherwise the second is used as the
        /// fallback.
        /// </summary>
        private string _pathTestsFirstDefault;
        private string _pathTestsSecondDefault;

        private string _signatureTestsFirstDefault;
        private string _signatureTestsSecondDefault;

        private string _coverageTestsFirstDefault;
        private string _coverageTestsSecondDefault;

        private string _diagnosticProcedureFirstDefault;
        private string _diagnosticProcedureSecondDefault;

        /// <summary>
        /// Dirty flag set by the format setters. Import and Initialize bypass it, and
        /// ClearUpdateRequired resets it without notifying.
        /// </summary>
        private bool _updateRequired;

        #endregion
        #region Properties

        /// <summary>
        /// Each format setter compares with the current value first, and string != compares
        /// contents. Assigning an equal string therefore neither marks the object dirty nor fires
        /// StateChanged, while any different value, null included, sets UpdateRequired.
        /// </summary>
        public string TestInstructionAttribute 
        {
            get { return _testInstructionAttribute; }
            set 
            {
                if (_testInstructionAttribute != value)
                {
                    _testInstructionAttribute = value;
                    this.UpdateRequired = true;
                }
            } 
        }

        public string CoverageItem
        {
            get { return _coverageItem; }
            set
            {
                if (_coverageItem != value)
                {
                    _coverageItem = value;
                    this.UpdateRequired = true;
                }
            }
        }

        public string TestRootFailure
        {
            get { return _testRootFailure; }
            set
            {
                if (_testRootFailure != value)
                {
                    _testRootFailure = value;
                    this.UpdateRequired = true;
                }
            }
        }

        public string PathTestsFirstDefault 
        {
            get { return _pathTestsFirstDefault; }
            set 
            {
                if (_pathTestsFirstDefault != value)
                {
                    _pathTestsFirstDefault = value;
                    this.UpdateRequired = true;
                }
            } 
        }
        public string PathTestsSecondDefault 
        {
            get { return _pathTestsSecondDefault; }
            set 
            {
                if (_pathTestsSecondDefault != value)
                {
                    _pathTestsSecondDefault = value;
                    this.UpdateRequired = true;
                }
            } 
        }
        public string SignatureTestsFirstDefault 
        {
            get { return _signatureTestsFirstDefault; }
            set 
            {
                if (_signatureTestsFirstDefault != value)
                {
                    _signatureTestsFirstDefault = value;
                    this.UpdateRequired = true;
                }
            } 
        }
        public string SignatureTestsSecondDefault 
        {
            get { return _signatureTestsSecondDefault; }
            set 
            {
                if (_signatureTestsSecondDefault != value)
                {
                    _signatureTestsSecondDefault = value;
                    this.UpdateRequired = true;
                }
            } 
        }
        public string CoverageTestsFirstDefault 
        {
            get { return _coverageTestsFirstDefault; }
            set 
            {
                if (_coverageTestsFirstDefault != value)
                {
                    _coverageTestsFirstDefault = value;
                    this.UpdateRequired = true;
                }
            } 
        }
        public string CoverageTestsSecondDefault 
        {
            get { return _coverageTestsSecondDefault; }
            set 
            {
                if (_coverageTestsSecondDefault != value)
                {
                    _coverageTestsSecondDefault = value;
                    this.UpdateRequired = true;
                }
            } 
        }
        public string DiagnosticProcedureFirstDefault 
        {
            get { return _diagnosticProcedureFirstDefault; }
            set 
            {
                if (_diagnosticProcedureFirstDefault != value)
                {
                    _diagnosticProcedureFirstDefault = value;
                    this.UpdateRequired = true;
                }
            } 
        }
        public string DiagnosticProcedureSecondDefault 
        {
            get { return _diagnosticProcedureSecondDefault; }
            set 
            {
                if (_diagnosticProcedureSecondDefault != value)
                {
                    _diagnosticProcedureSecondDefault = value;
                    this.UpdateRequired = true;
                }
            } 
        }
        /// <summary>
        /// Every assignment fires StateChanged, even when the flag already held that value. Setting
        /// it to false here also notifies, unlike ClearUpdateRequired.
        /// </summary>
        public bool UpdateRequired
        {
            get { return _updateRequired; }
            set
            {
                _updateRequired = value;
                OnUpdateStateChanged(EventArgs.Empty);
            }
        }
        /// <summary>
        /// Resets the flag without raising StateChanged, so listeners are not told the object
        /// became clean.
        /// </summary>
        public void ClearUpdateRequired()
        {
            _updateRequired = false;
        }

        #endregion
        #region Parent

        /// <summary>
        /// Owning defaults object. Both Format...Description methods hand placeholder substitution
        /// and control formatting to it, so it must be set before they run; after Release clears
        /// it, they would throw on the null reference.
        /// </summary>
        public DiagnosticDefaults Parent { get; private set; }

        #endregion
        #region Constructor and initializers

        /// <summary>
        /// Initialize assigns the fields directly, so a new instance starts with UpdateRequired
        /// false and no StateChanged raised.
        /// </summary>
        public DefaultTestDescriptions(DiagnosticDefaults parent)
        {
            this.Initialize();
            this.Parent = parent;
        }
        private void Initialize()
        {
            // The instruction attribute name starts empty, and every format starts from its
            // DEFAULT... constant.
            _testInstructionAttribute = string.Empty;
            _coverageItem = DEFAULTCOVERAGEFORMAT;
            _testRootFailure = DEFAULTTESTROOTFORMAT;

            _pathTestsFirstDefault = DEFAULTPATHTESTSFIRSTFORMAT;
            _pathTestsSecondDefault = DEFAULTPATHTESTSSECONDFORMAT;

            _signatureTestsFirstDefault = DEFAULTSIGIANTURETESTSFIRSTFORMAT;
            _signatureTestsSecondDefault = DEFAULTSIGNATURETESTSSECONDFORMAT;

            _coverageTestsFirstDefault = DEFAULTCOVERAGETESTSFIRSTFORMAT;
            _coverageTestsSecondDefault = DEFAULTCOVERAGETESTSSECONDFORMAT;

            _diagnosticProcedureFirstDefault = DEFAULTDIAGNOSTICPROCEDUREFIRSTFORMAT;
            _diagnosticProcedureSecondDefault = DEFAULTDIAGNOSTICPROCEDURESECONDFORMAT;
        }
        #endregion
        #region Dispose

        /// <summary>
        /// Release(true) detaches handlers and drops references; the finalizer is then suppressed
        /// for this object.
        /// </summary>
        public void Dispose()
        {
            this.Release(true);
            GC.SuppressFinalize(this);
        }
        public void Release(bool disposing)
        {
            if (disposing)
            {
                if (UpdateStateChanged != null)
                {
                    // GetInvocationList returns a separate array, so removing handlers through the
                    // StateChanged accessor inside the loop does not disturb the iteration.
                    Delegate[] handlers = UpdateStateChanged.GetInvocationList();
                    for (int i = 0; i < handlers.Length; i++)
                    {
                        StateChanged -= (EventHandler)handlers[i];
                    }
                }

                // After these references are cleared, the object no longer holds its strings or
                // its parent, and the formatting methods that reach Parent cannot be used.
                _testInstructionAttribute = null;
                _coverageItem = null;
                _testRootFailure = null;
                _pathTestsFirstDefault = null;
                _pathTestsSecondDefault = null;

                Parent = null;
            }
        }
        #endregion
        #region Import/Export
        /// <summary>
        /// Called once per attribute name. The name is matched case-insensitively against the
        /// eleven names WriteXml writes, so "coverage_item" matches Coverage_Item. The matching
        /// field is assigned directly, so importing does not set UpdateRequired or raise
        /// StateChanged. Any other name returns false and leaves every field unchanged.
        /// </summary>
        public bool Import(MlReader reader, string name)
        {
            if (string.Compare(name, "TestInstructionAttribute", true) == 0)
            {
                _testInstructionAttribute = EVRALIXXmlReader.GetStringAttribute(reader, name);
                return true;
            }
            if (string.Compare(name, "Coverage_Item", true) == 0)
            {
                _coverageItem = EVRALIXXmlReader.GetStringAttribute(reader, name);
                return true;
            }

            if (string.Compare(name, "Test_RootFailure", true) == 0)
            {
                _testRootFailure = EVRALIXXmlReader.GetStringAttribute(reader, name);
                return true;
            }

            if (string.Compare(name, "PathTestsFirstDefault", true) == 0)
            {
                _pathTestsFirstDefault = EVRALIXXmlReader.GetStringAttribute(reader, name);
                return true;
            }
            if (string.Compare(name, "PathTestsSecondDefault", true) == 0)
            {
                _pathTestsSecondDefault = EVRALIXXmlReader.GetStringAttribute(reader, name);
                return true;
            }

            if (string.Compare(name, "SignatureTestsFirstDefault", true) == 0)
            {
                _signatureTestsFirstDefault = EVRALIXXmlReader.GetStringAttribute(reader, name);
                return true;
            }
            if (string.Compare(name, "SignatureTestsSecondDefault", true) == 0)
            {
                _signatureTestsSecondDefault = EVRALIXXmlReader.GetStringAttribute(reader, name);
                return true;
            }

            if (string.Compare(name, "CoverageTestsFirstDefault", true) == 0)
            {
                _coverageTestsFirstDefault = EVRALIXXmlReader.GetStringAttribute(reader, name);
                return true;
            }
            if (string.Compare(name, "CoverageTestsSecondDefault", true) == 0)
            {
                _coverageTestsSecondDefault = EVRALIXXmlReader.GetStringAttribute(reader, name);
                return true;
            }

            if (string.Compare(name, "DiagnosticProcedureFirstDefault", true) == 0)
            {
                _diagnosticProcedureFirstDefault = EVRALIXXmlReader.GetStringAttribute(reader, name);
                return true;
            }
            if (string.Compare(name, "DiagnosticProcedureSecondDefault", true) == 0)
            {
                _diagnosticProcedureSecondDefault = EVRALIXXmlReader.GetStringAttribute(reader, name);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Writes one DefaultTestDescriptions element with the eleven settings as attributes. The
        /// attribute names must stay identical to those Import accepts, or a saved setting will not
        /// be read back.
        /// </summary>
        public void WriteXml(XmlWriter writer)
        {
            EVRALIXXmlWriter.WriteBeginTag(writer, "DefaultTestDescriptions");
            XmlWriteHelper.WriteAttributeIfNotNull(writer, "TestInstructionAttribute", _testInstructionAttribute);
            XmlWriteHelper.WriteAttributeIfNotNull(writer, "Coverage_Item", _coverageItem);

            XmlWriteHelper.WriteAttributeIfNotNull(writer, "Test_RootFailure", _testRootFailure);
            
            XmlWriteHelper.WriteAttributeIfNotNull(writer, "PathTestsFirstDefault", _pathTestsFirstDefault);
            XmlWriteHelper.WriteAttributeIfNotNull(writer, "PathTestsSecondDefault", _pathTestsSecondDefault);

            XmlWriteHelper.WriteAttributeIfNotNull(writer, "SignatureTestsFirstDefault", _signatureTestsFirstDefault);
            XmlWriteHelper.WriteAttributeIfNotNull(writer, "SignatureTestsSecondDefault", _signatureTestsSecondDefault);

            XmlWriteHelper.WriteAttributeIfNotNull(writer, "CoverageTestsFirstDefault", _coverageTestsFirstDefault);
            XmlWriteHelper.WriteAttributeIfNotNull(writer, "CoverageTestsSecondDefault", _coverageTestsSecondDefault);

            XmlWriteHelper.WriteAttributeIfNotNull(writer, "DiagnosticProcedureFirstDefault", _diagnosticProcedureFirstDefault);
            XmlWriteHelper.WriteAttributeIfNotNull(writer, "DiagnosticProcedureSecondDefault", _diagnosticProcedureSecondDefault);

            EVRALIXXmlWriter.WriteEndTag(writer);
        }
        
        #endregion
        #region GetDefaultTestDescription

        /// <summary>
        /// Returns the string form of the item's attribute named by TestInstructionAttribute. The
        /// result is an empty string when the item is null or has no such attribute.
        /// </summary>
        public string GetItemAttributeText(IItemObject item)
        {
            Attr attribute;
            if (item != null)
            {
                attribute = item.Attributes.FindByName(_testInstructionAttribute);
                if (attribute != null)
                {
                    return attribute.ToString();
                }
            }
            return string.Empty;
        }
        /// <summary>
        /// Same lookup as GetItemAttributeText, applied to a failure item's attributes.
        /// </summary>
        public string GetFailureAttributeText(FailureItem item)
        {
            Attr attribute;
            if (item != null)
            {
                attribute = item.Attributes.FindByName(_testInstructionAttribute);
                if (attribute != null)
                {
                    return attribute.ToString();
                }
            }
            return string.Empty;
        }

        /// <summary>
        /// Fills the Coverage_Item format for one item. test must not be null because its Procedure
        /// is read, and item must not be null because its Name is read later, even though the
        /// attribute lookup tolerates null. The type is the procedure's TreeTestType, or
        /// Unspecified when there is no procedure. Parent.GetFormatedValue substitutes the four
        /// placeholders, also receiving item.Attributes, and Parent.FormatForWindowsControls shapes
        /// the result.
        /// </summary>
        public string FormatCoverageDescription(Test test, IItemObject item)
        {
            string testDescription = this.GetItemAttributeText(item);
            string type;
            if (test.Procedure != null)
            {
                type = test.Procedure.TreeTestType.ToString();
            }
            else
            {
                type = EVRALIX.Project.Tests.TestType.Unspecified.ToString();
            }

            DiagnosticDefaults.paramvalues[] paramValues = new DiagnosticDefaults.paramvalues[]{
                new DiagnosticDefaults.paramvalues("<ItemName>", item.Name),
                new DiagnosticDefaults.paramvalues("<ItemRefDes>", item.BuildQualifiedName()),
                new DiagnosticDefaults.paramvalues("<TestType>", type),
                new DiagnosticDefaults.paramvalues("<TestDescription>", testDescription)
            };

            return this.Parent.FormatForWindowsControls(this.Parent.GetFormatedValue(_coverageItem, paramValues, item.Attributes));
        }
        /// <summary>
        /// Fills the Test_RootFailure format for one failure item. test and failureItem must both
        /// be non-null, because their members are read unconditionally.
        /// </summary>
        public string FormatRootFailureDescription(Test test, FailureItem failureItem)
        {
            string type;
            string parentItem;
            string parentItemObject;

            string testDescription = this.GetFailureAttributeText(failureItem);
            
            if (test.Procedure != null)
            {
                type = test.Procedure.TreeTestType.ToString();
            }
            else
            {
                type = TestType.Unspecified.ToString();
            }

            // ItemObject is tested before Item. A failure under item object R1 whose parent item
            // is Board gives <ParentInfo> "Board" and <SiblionInfo> "R1". A failure directly under
            // item Board gives "Board" and an empty string. Any other parent leaves both empty.
            if (failureItem.ParentItemObject is ItemObject)
            {
                ItemObject itemObject = (failureItem.ParentItemObject as ItemObject);
                parentItemObject = itemObject.Name;
                Item item = itemObject.ParentItem;
                parentItem = (item != null) ? item.Name : string.Empty;
            }
            else if (failureItem.ParentItemObject is Item)
            {
                parentItem = ((Item)failureItem.ParentItemObject).Name;
                parentItemObject = string.Empty;
            }
            else
            {
                parentItemObject = parentItem = string.Empty;
            }

            DiagnosticDefaults.paramvalues[] paramValues = new DiagnosticDefaults.paramvalues[]{
                new DiagnosticDefaults.paramvalues("<FailureItemName>", failureItem.Name),
                new DiagnosticDefaults.paramvalues("<TestType>", type),
                new DiagnosticDefaults.paramvalues("<TestDescription>", testDescription),
                new DiagnosticDefaults.paramvalues("<ParentInfo>", parentItem),
                new DiagnosticDefaults.paramvalues("<SiblionInfo>", parentItemObject)
            };

            return this.Parent.FormatForWindowsControls(this.Parent.GetFormatedValue(_testRootFailure, paramValues, failureItem.Attributes));
        }
        
        /// <summary>
        /// Returns an empty string for a null project or test. The format pair is chosen from the
        /// procedure's ComplexTextType, not the TreeTestType used by the single-line formats. A
        /// test without a procedure gets the coverage pair.
        /// </summary>
        public string GetTestDescription(ProjectData project, Test test)
        {
            if (project == null || test == null)
            {
                return string.Empty;
            }
            if (test.Procedure == null)
            {
                return GetDefaultTestDescription(project, test, _coverageTestsFirstDefault, _coverageTestsSecondDefault);
            }

            TestType testType = test.Procedure.ComplexTextType;
            // Operational, UserInitiated and Probe share the path pair. Signature and
            // DiagnosticProc each have their own pair, and every other type falls back to the
            // coverage pair.
            switch (testType)
            {
                case TestType.Operational:
                case TestType.UserInitiated:
                case TestType.Probe:
                {
                    return GetDefaultTestDescription(project, test, _pathTestsFirstDefault, _pathTestsSecondDefault);
                }
                case TestType.Signature:
                {
                    return GetDefaultTestDescription(project, test, _signatureTestsFirstDefault, _signatureTestsSecondDefault);
                }
                case TestType.DiagnosticProc:
                {
                    return GetDefaultTestDescription(project, test, _diagnosticProcedureFirstDefault, _diagnosticProcedureSecondDefault);
                }
                default:
                {
                    return GetDefaultTestDescription(project, test, _coverageTestsFirstDefault, _coverageTestsSecondDefault);
                }
            }
        }
        
        /// <summary>
        /// Decides which of the two formats to expand. The primary is chosen only when one of its
        /// placeholders would yield something for this test; otherwise the secondary is expanded
        /// without any such check.
        /// </summary>
        private string GetDefaultTestDescription(ProjectData design, Test test, string primaryFormat, string secondaryFormat)
        {
            const string requires = "<Requires>";
            const string location = "<Location>";
            const string suspectList = "<SuspectList>";
            const string test_FailureModeList = "<Test_FailureModeList>";
            const string commaDelimitedList = "<commaDelimitedList>";
            const char delimiter = '|';
            const char endDelimiter = '}';

            bool usePrimary = false;
            bool noPrimaryFormat, hasRequires, hasLocation, hasList;

            // Without a procedure, the type defaults to Unspecified and the description to empty.
            // The location test below still requires a procedure, so Unspecified alone never
            // qualifies a test that has none.
            TestType testType = (test.Procedure != null) ? test.Procedure.ComplexTextType : TestType.Unspecified;
            string description = (test.Procedure != null) ? test.Procedure.Description : string.Empty;

            // A null or whitespace-only primary can never be chosen.
            noPrimaryFormat = (primaryFormat == null || string.IsNullOrWhiteSpace(primaryFormat));
            if (!noPrimaryFormat)
            {
                // <Requires> counts only when the procedure has a non-blank description, since
                // that description is what it expands to.
                hasRequires = primaryFormat.Contains(requires) && !string.IsNullOrWhiteSpace(description);
                // <Location> counts only when there is a procedure whose type is Unspecified,
                // Inspection, Effect or BIT.
                hasLocation = primaryFormat.Contains(location) && test.Procedure != null
                            && (testType == TestType.Unspecified
                            || testType == TestType.Inspection
                            || testType == TestType.Effect
                            || testType == TestType.BIT);
                // Any one of the three list tokens is enough on its own, whatever the test's
                // coverages hold.
                hasList = primaryFormat.Contains(suspectList) || primaryFormat.Contains(test_FailureModeList)
                            || primaryFormat.Contains(commaDelimitedList);

                usePrimary = hasRequires || hasLocation || hasList;

                // When no special token qualifies, each |name} span is scanned, and the primary
                // wins as soon as one name is an attribute on the test. For example, primary
                // "Measure |Voltage}" is chosen for a test with a Voltage attribute; without it,
                // the secondary is used. Empty spans "|}" are skipped, and a "|" with no later "}"
                // ends the scan.
                if (!usePrimary)
                {
                    int fromIndex = 0;
                    int startDelimiterIndex = StringHelper.FindIndexOf(primaryFormat, delimiter, fromIndex);
                    while (startDelimiterIndex >= 0)
                    {
                        int endDelimiterIndex = StringHelper.FindIndexOf(primaryFormat, endDelimiter, startDelimiterIndex);
                        if (endDelimiterIndex < 0)
                        {
                            break;
                        }
                        if (endDelimiterIndex > (startDelimiterIndex + 1) &&
                                test.Attributes.FindByName(primaryFormat.Substring(startDelimiterIndex + 1, endDelimiterIndex - (startDelimiterIndex + 1))) != null)
                        {
                            usePrimary = true;
                            break;
                        }
                        // The next "|" is searched from the closing "}" of the span just checked.
                        fromIndex = endDelimiterIndex;
                        startDelimiterIndex = StringHelper.FindIndexOf(primaryFormat, delimiter, fromIndex);
                    }
                }
            }

            if (usePrimary)
            {
                return GetDefaultTestDescription(design, test, primaryFormat);
            }
            return GetDefaultTestDescription(design, test, secondaryFormat);
        }
        /// <summary>
        /// Expands a format into an RTF document and returns its written form. Text outside |...}
        /// spans is copied as formatted text. Each span's inner name is either one of the five
        /// tokens, matched exactly and case-sensitively, or the name of a test attribute whose
        /// value is inserted; unknown names insert nothing. format must not be null, because its
        /// Length is read first.
        /// </summary>
        private string GetDefaultTestDescription(ProjectData design, Test test, string format)
        {
            const string requires = "<Requires>";
            const string location = "<Location>";
            const string suspectList = "<SuspectList>";
            const string test_FailureModeList = "<Test_FailureModeList>";
            const string commaDelimitedList = "<commaDelimitedList>";
            const char delimiter = '|';
            const char endDelimiter = '}';

            RtfDocument doc = new RtfDocument(RtfCodePage.Windows);
            AttributeCollection attributes;

            int formatLength, startDelimiterIndex, endDelimiterIndex, fromIndex;
            string attributeName;

            formatLength = format.Length;
            attributes = test.Attributes;
            doc.Text.WriteLine(new RtfString(""));
            fromIndex = 0;
            doc.Text.WriteLine(new RtfString(""));
            // For "Check |Voltage} now" with Voltage = 5, "|" is at 6 and "}" at 14. "Check " is
            // copied, the 7-character name starting at 7 is looked up, and "5" is inserted.
            // fromIndex then becomes 15, and " now" is copied once no further "|" is found.
            while (fromIndex < formatLength)
            {
                startDelimiterIndex = StringHelper.FindIndexOf(format, delimiter, fromIndex);
                if (startDelimiterIndex < 0)
                {
                    RtfDescriptionsHelper.AppendFormattedText(doc, format.Substring(fromIndex));
                    break;
                }

                endDelimiterIndex = StringHelper.FindIndexOf(format, endDelimiter, startDelimiterIndex);
                // A "|" with no closing "}" is not a placeholder. Everything from fromIndex,
                // including that "|", is copied literally and expansion stops.
                if (endDelimiterIndex < 0)
                {
                    RtfDescriptionsHelper.AppendFormattedText(doc, format.Substring(fromIndex));
                    break;
                }

                // Skipped when the span starts exactly at fromIndex, as with two adjacent spans,
                // so no empty text segment is appended.
                if (fromIndex < startDelimiterIndex)
                {
                    RtfDescriptionsHelper.AppendFormattedText(doc, format.Substring(fromIndex, startDelimiterIndex - fromIndex));
                }

                // An empty span "|}" produces nothing and is simply stepped over.
                if (endDelimiterIndex - (startDelimiterIndex + 1) > 0)
                {
                    attributeName = format.Substring(startDelimiterIndex + 1,
                        endDelimiterIndex - (startDelimiterIndex + 1));

                    // <SuspectList> writes the whole suspect tree, <Test_FailureModeList> only the
                    // root failures, and <commaDelimitedList> the suspect item names. All three
                    // rebuild their data from the test's coverages on each use.
                    if (string.Compare(attributeName, requires) == 0)
                    {
                        RtfDescriptionsHelper.AppendFormattedText(doc, (test.Procedure != null) ? test.Procedure.Description : string.Empty);
                    }
                    else if (string.Compare(attributeName, location) == 0)
                    {
                        RtfDescriptionsHelper.AppendFormattedText(doc, GetLocationString(test, design));
                    }
                    else if (string.Compare(attributeName, suspectList) == 0)
                    {
                        FullCoverageList(doc, design, test);
                    }
                    else if (string.Compare(attributeName, test_FailureModeList) == 0)
                    {
                        AddBulletedRootSuspectsList(doc, GetSuspects(test, design), test);
                    }
                    else if (string.Compare(attributeName, commaDelimitedList) == 0)
                    {
                        AddCommaDelimitedSuspectList(doc, design, test);
                    }
                    else if (attributes != null)
                    {
                        Attr attribute = attributes.FindByName(attributeName);
                        if (attribute != null)
                        {
                            RtfDescriptionsHelper.AppendFormattedText(doc, attribute.Value.ToString());
                        }
                    }
                }
                // Resuming just after "}" means the span's own text is never copied.
                fromIndex = endDelimiterIndex + 1;
            }
            return doc.Write(RtfStyleInfo.Create());
        }
        #endregion
        #region Document Output Helpers

        private void AddBulletedFullCoverageList(Test test)
        {
        }
        /// <summary>
        /// Writes the suspect item names, comma-separated. The item ids are collected from both the covered
        /// failure modes and the covered functions.
        /// </summary>
        private void AddCommaDelimitedSuspectList(RtfDocument document, ProjectData design, Test test)
        {
            // Item ids from every coverage go into this one SortedIntList before any name is
            // resolved. Failure modes and functions whose id is not in the design contribute
            // nothing, and item ids with no matching item are left out of the names.
            SortedIntList finalUniqueSuspectsSortedIntList = new SortedIntList();

            foreach (Coverage coverage in test.Coverages)
            {
                foreach (int id in coverage.TestFailureMode_IDs)
                {
                    FailureMode FailureMode = design.FailureModes.FindByID(id);
                    if (FailureMode != null)
                    {
                        finalUniqueSuspectsSortedIntList.Add(FailureMode.Item_ID);
                    }
                }

                foreach (int id in coverage.TestFunction_IDs)
                {
                    EVRALIX.Project.Design.Function function = design.Functions.FindByID(id);
                    if (function != null)
                    {
                        finalUniqueSuspectsSortedIntList.Add(function.Item_ID);
                    }
                }
            }
            List<string> suspectList = new List<string>(finalUniqueSuspectsSortedIntList.Count);

            foreach (int id in finalUniqueSuspectsSortedIntList)
            {
                EVRALIX.Project.Design.Item item = design.Items.FindByID(id);
                if (item != null)
                {
                    suspectList.Add(item.Name);
                }
            }

            RtfDescriptionsHelper.AppendLines(document, suspectList);
        }
        private string GetBulletedRootSuspectsLists(Test test)
        {
            string text = string.Empty;

            return text;
        }
        
        /// <summary>
        /// Returns a new document that already holds a "Root Suspect List:" heading line and a
        /// blank line; the caller adds the content after them.
        /// </summary>
        public RtfDocument CreateRtfDocument()
        {
            RtfDocument document = new RtfDocument(RtfCodePage.Windows);

            document.Text.WriteLine(new RtfString("Root Suspect List:"));
            document.Text.WriteLine(new RtfString(""));

            return document;
        }
        /// <summary>
        /// Appends the segment to the document's last format when that format is a paragraph, so
        /// consecutive calls extend one paragraph. A new left-aligned paragraph is created only
        /// when the document has no formats or ends with a different kind of format.
        /// </summary>
        public void AddTextParagraph(RtfDocument document, string segment)
        {
            RtfParagraphFormatting paragraphFormatting =
                new RtfParagraphFormatting(12, RtfTextAlign.Left);

            RtfFormattedParagraph formattedParagraph = null;
            if (document.Text.Formats.Count > 0)
            {
                formattedParagraph =
                    document.Text.Formats[document.Text.Formats.Count - 1] as RtfFormattedParagraph;
            }

            if (formattedParagraph == null)
            {
                formattedParagraph = new RtfFormattedParagraph(paragraphFormatting);

                document.Text.Formats.Add(formattedParagraph);
            }

            RtfFormattedText formattedText = new RtfFormattedText(segment, RtfCharacterFormatting.Regular, 0, 12);
            formattedParagraph.Paragraph.Segments.Add(formattedText);
        }

        /// <summary>
        /// Resolves each of the test's locations to a name according to its kind, looking it up
        /// among the design's I/O objects, items, items-or-objects or nets. The names are joined
        /// with two spaces: locations A, B and C give "A  B  C". design must be non-null whenever
        /// the test has locations.
        /// </summary>
        private string GetLocationString(Test test, ProjectData design)
        {
            if (test == null)
            {
                return string.Empty;
            }
            List<Location> locations = test.Locations;
            int count = 0;
            string itemName = string.Empty;

            StringBuilder sb = new StringBuilder();

            foreach (Location location in locations)
            {
                switch (location.Kind)
                {
                    case LocationType.IoObject:
                        {
                            IoObject ioObject = design.IoObjects.FindByID(location.ID);
                            if (ioObject == null)
                            {
                                break;
                            }
                            itemName = ioObject.Name;

                            break;
                        }
                    case LocationType.Item:
                        {
                            Item item = design.Items.FindByID(location.ID);
                            if (item == null)
                            {
                                break;
                            }
                            itemName = item.Name;

                            break;
                        }
                    case LocationType.ItemObject:
                        {
                            IItemObject itemObject = design.FindItemOrObject(location.ID);
                            if (itemObject == null)
                            {
                                break;
                            }
                            itemName = itemObject.Name;

                            break;
                        }
                    case LocationType.Net:
                        {
                            Net net = design.Nets.FindByID(location.ID);
                            if (net == null)
                            {
                                break;
                            }
                            itemName = net.Name;

                            break;
                        }
                    default:
                        {
                            break;
                        }
                }
                // The separator goes before every entry except the first, so the result has no
                // leading or trailing spaces.
                if (count > 0)
                {
                    sb.Append("  ");
                }

                sb.Append(itemName);

                ++count;

            }

            return sb.ToString();
        }

        /// <summary>
        /// Rebuilds the suspect tree from the test's coverages and writes all of it, headers and
        /// nested entries.
        /// </summary>
        private void FullCoverageList(RtfDocument document, ProjectData design, Test test)
        {
            List<object> suspectList = GetSuspects(test, design);
            FullSuspectList(document, suspectList, test);
        }
        /// <summary>
        /// For each top-level SuspectItem, writes a centered "Default-&gt;" line with its item
        /// object's name, then its children starting at level 1. Entries of any other type are
        /// ignored.
        /// </summary>
        private void FullSuspectList(RtfDocument document, List<object> suspectList, Test test)
        {
            RtfFormattedParagraph formattedParagraph = null;

            string sb = null;

            RtfParagraphFormatting paragraphFormatting = new RtfParagraphFormatting(12, RtfTextAlign.Center);

            foreach (object suspectItem in suspectList)
            {
                if (suspectItem is SuspectItem)
                {
                    SuspectItem suspect = suspectItem as SuspectItem;
                    formattedParagraph = new RtfFormattedParagraph(paragraphFormatting);
                    sb = "Default->" + suspect.ItemObject.Name;
                    formattedParagraph.Paragraph.Segments.Add(new RtfFormattedText(sb, RtfCharacterFormatting.Regular, 0, 12));

                    document.Text.Formats.Add(formattedParagraph);
                    AddCoverageChildren(document, test, suspect.Children, 1);
                }
            }
        }

        /// <summary>
        /// Writes only the failures found beneath each top-level SuspectItem, without the
        /// "Default-&gt;" header lines that FullSuspectList adds.
        /// </summary>
        private void AddBulletedRootSuspectsList(RtfDocument document, List<object> suspectList, Test test)
        {
            foreach (object suspectItem in suspectList)
            {
                if (suspectItem is SuspectItem)
                {
                    AddRootFailures(document, test, (suspectItem as SuspectItem).Children);
                }
            }
        }
        /// <summary>
        /// Walks a child list depth-first. An ItemList is descended into, a Failure becomes one
        /// centered "Suspect Failure - " line with its root-failure description, and anything else
        /// is ignored. Nesting depth does not show in the output, so the result is a flat list.
        /// </summary>
        private void AddRootFailures(RtfDocument document, Test test, List<object> list)
        {
            RtfFormattedParagraph formattedParagraph = null;
            string possibleSuspect = null;
            string listName = string.Empty;

            RtfParagraphFormatting paragraphFormatting = new RtfParagraphFormatting(12, RtfTextAlign.Center);
            foreach (object suspectItem in list)
            {
                if (suspectItem is ItemList)
                {
                    AddRootFailures(document, test, (suspectItem as ItemList).Children);
                    continue;
                }

                if (suspectItem is Failure == false)
                {
                    continue;
                }


                Failure failure = suspectItem as Failure;

                formattedParagraph = new RtfFormattedParagraph(paragraphFormatting);
                possibleSuspect = FormatRootFailureDescription(test, failure.FailureItem);
                listName = "Suspect Failure - " + possibleSuspect;
                
                formattedParagraph.Paragraph.Segments.Add(
                    new RtfFormattedText(listName, RtfCharacterFormatting.Regular, 0, 12));

                document.Text.Formats.Add(formattedParagraph);
            }
        }

        /// <summary>
        /// Writes each child as one centered line prefixed by a space and two runs of level
        /// StringHelper.DASH characters, so level 1 gets two dashes and level 2 four. An ItemList
        /// line shows its item object through FormatCoverageDescription, a Failure line uses
        /// FormatRootFailureDescription, and other entries are skipped.
        /// </summary>
        private void AddCoverageChildren(RtfDocument document, Test test, List<object> list, int level)
        {
            RtfFormattedParagraph formattedParagraph;
            RtfParagraphFormatting paragraphFormatting = new RtfParagraphFormatting(12, RtfTextAlign.Center);

            string segment = string.Empty;
            string levelDashes = new string(StringHelper.DASH, level);

            foreach (object suspectItem in list)
            {
                if (suspectItem is ItemList)
                {
                    ItemList itemList = suspectItem as ItemList;
                    // The nested children are written before this list's own line. In the output,
                    // an ItemList's entries therefore appear above it, one level deeper.
                    AddCoverageChildren(document, test, itemList.Children, level + 1);
                    string parentName = this.FormatCoverageDescription(test, itemList.ItemObject);

                    segment = string.Concat(" ", levelDashes, levelDashes, parentName);

                }
                else if (suspectItem is Failure)
                {
                    Failure failure = suspectItem as Failure;
                    string itemName = this.FormatRootFailureDescription(test, failure.FailureItem);
                    segment = string.Concat(" ", levelDashes, levelDashes, itemName);
                }
                else
                {
                    continue;
                }

                formattedParagraph = new RtfFormattedParagraph(paragraphFormatting);
                formattedParagraph.Paragraph.Segments.Add(new RtfFormattedText(segment, RtfCharacterFormatting.Regular, 0, 12));

                document.Text.Formats.Add(formattedParagraph);
            }
        }

        /// <summary>
        /// For each coverage whose type is not UNSPECIFIED, writes its functions and then its
        /// failure modes as one centered paragraph each, skipping ids not found in the design. A
        /// function paragraph holds "----", "Function:" and the name; a failure-mode paragraph
        /// holds "FailureMode" and the name. The name is extended with " - " and the parent's name,
        /// and for an item-object parent also " - " and that object's parent item name.
        /// </summary>
        private void AddRtfCoverage(RtfDocument document, ProjectData design, Test test)
        {
            RtfFormattedParagraph formattedParagraph;
            RtfParagraphFormatting paragraphFormatting = new RtfParagraphFormatting(12, RtfTextAlign.Center);
            foreach (Coverage coverage in test.Coverages)
            {
                if (coverage.CoverageType != CoverageType.UNSPECIFIED)
                {
                    int level = 0;
                    foreach (int id in coverage.TestFunction_IDs)
                    {
                        EVRALIX.Project.Design.Function function = design.Functions.FindByID(id);
                        if (function != null)
                        {
                            formattedParagraph = new RtfFormattedParagraph(paragraphFormatting);
                            if (function.ParentItemObject == null)
                            {
                                formattedParagraph.Paragraph.Segments.Add(
                                    new RtfFormattedText("----", RtfCharacterFormatting.Regular, 0, 12));
                                formattedParagraph.Paragraph.Segments.Add(
                                    new RtfFormattedText("Function:", RtfCharacterFormatting.Regular, 0, 12));
                                formattedParagraph.Paragraph.Segments.Add(
                                    new RtfFormattedText(function.Name, RtfCharacterFormatting.Regular, 0, 12));
                            }
                            else
                            {
                                // A parent that is neither Item nor ItemObject adds no segments,
                                // but the paragraph is still appended below. For an ItemObject
                                // parent, ParentItem must be set, since its Name is read.
                                if (function.ParentItemObject is Item)
                                {
                                    formattedParagraph.Paragraph.Segments.Add(
                                        new RtfFormattedText("----", RtfCharacterFormatting.Regular, 0, 12));
                                    formattedParagraph.Paragraph.Segments.Add(
                                        new RtfFormattedText("Function:", RtfCharacterFormatting.Regular, 0, 12));
                                    formattedParagraph.Paragraph.Segments.Add(
                                        new RtfFormattedText(function.Name + " - " + function.ParentItemObject.Name, RtfCharacterFormatting.Regular, 0, 12));
                                }
                                else if (function.ParentItemObject is ItemObject)
                                {
                                    formattedParagraph.Paragraph.Segments.Add(
                                        new RtfFormattedText("----", RtfCharacterFormatting.Regular, 0, 12));
                                    formattedParagraph.Paragraph.Segments.Add(
                                        new RtfFormattedText("Function:", RtfCharacterFormatting.Regular, 0, 12));
                                    formattedParagraph.Paragraph.Segments.Add(
                                        new RtfFormattedText(function.Name + " - " + function.ParentItemObject.Name + " - " +
                                            (function.ParentItemObject as ItemObject).ParentItem.Name, RtfCharacterFormatting.Regular, 0, 12));
                                }
                            }

                            document.Text.Formats.Add(formattedParagraph);
                            level++;
                        }
                    }

                    foreach (int id in coverage.TestFailureMode_IDs)
                    {
                        EVRALIX.Project.Design.FailureMode FailureMode = design.FailureModes.FindByID(id);
                        if (FailureMode != null)
                        {
                            formattedParagraph = new RtfFormattedParagraph(paragraphFormatting);
                            if (FailureMode.ParentItemObject == null)
                            {
                                formattedParagraph.Paragraph.Segments.Add(
                                    new RtfFormattedText("FailureMode", RtfCharacterFormatting.Regular, 0, 12));
                                formattedParagraph.Paragraph.Segments.Add(
                                    new RtfFormattedText(FailureMode.Name, RtfCharacterFormatting.Regular, 0, 12));
                            }
                            else
                            {
                                // Same parent handling as for functions. A failure mode under an
                                // ItemObject requires that object's ParentItem to be non-null.
                                if (FailureMode.ParentItemObject is Item)
                                {
                                    formattedParagraph.Paragraph.Segments.Add(
                                        new RtfFormattedText("FailureMode", RtfCharacterFormatting.Regular, 0, 12));
                                    formattedParagraph.Paragraph.Segments.Add(
                                        new RtfFormattedText(FailureMode.Name + " - " + FailureMode.ParentItemObject.Name, RtfCharacterFormatting.Regular, 0, 12));
                                }
                                else if (FailureMode.ParentItemObject is EVRALIX.Project.Design.ItemObject)
                                {
                                    formattedParagraph.Paragraph.Segments.Add(
                                        new RtfFormattedText("FailureMode", RtfCharacterFormatting.Regular, 0, 12));
                                    formattedParagraph.Paragraph.Segments.Add(
                                        new RtfFormattedText(FailureMode.Name + " - " + FailureMode.ParentItemObject.Name + " - " +
                                            (FailureMode.ParentItemObject as ItemObject).ParentItem.Name, RtfCharacterFormatting.Regular, 0, 12));
                                }
                            }

                            document.Text.Formats.Add(formattedParagraph);
                            level++;
                        }
                    }
                }
            }
        }
        #endregion
        #region GetSuspects

        /// <summary>
        /// Marks every function and failure mode the test covers, plus the items they belong to, in
        /// a new SuspectedFailures via SetValue(id, false). ConvertToSuspectItemObject then builds
        /// the nested list that the RTF writers walk. Ids not found in the design are skipped, so
        /// they add neither themselves nor their item.
        /// </summary>
        private List<object> GetSuspects(Test test, ProjectData design)
        {
            SuspectedFailures suspectedFailures = new SuspectedFailures();

            // Within each coverage, functions are recorded before failure modes, and both feed the
            // same RepairItems set keyed by item id, so an item reached both ways is marked in one
            // place.
            foreach (Coverage coverage in test.Coverages)
            {
                foreach (int id in coverage.TestFunction_IDs)
                {
                    EVRALIX.Project.Design.Function function = design.Functions.FindByID(id);
                    if (function == null)
                    {
                        continue;
                    }
                    suspectedFailures.SuspectedFunctions.SetValue(id, false);
                    suspectedFailures.RepairItems.SetValue(function.Item_ID, false);
                }

                foreach (int id in coverage.TestFailureMode_IDs)
                {
                    EVRALIX.Project.Design.FailureMode failureMode = design.FailureModes.FindByID(id);
                    if (failureMode == null)
                    {
                        continue;
                    }
                    suspectedFailures.SuspectedFailureModes.SetValue(id, false);
                    suspectedFailures.RepairItems.SetValue(failureMode.Item_ID, false);
                }
            }
            return suspectedFailures.ConvertToSuspectItemObject(design);
        }
        #endregion
    }
}
