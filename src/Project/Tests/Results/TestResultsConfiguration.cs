/*
 * Holds the options that decide which saved test results may be loaded against a project: whether
 * project and multi-file model, version and serial number must match, and how monitor mode loads
 * results. It also holds a collection of result references. Changes made through the properties
 * set UpdateRequired, which raises StateChanged for subscribers. The state is persisted in two
 * ways: as XML through Import, called once per child element, and WriteXml, and as a binary stream
 * through Read and Write, which must keep the same field order. FindProcedureReference resolves a
 * workbench procedure to an entry in the reference collection, and disposal detaches subscribers
 * and disposes the collection.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using EVRALIX.Serialization;
using EVRALIX.Xml;
using EVRALIX.Diagnostics;
using EVRALIX.Workbench;

namespace EVRALIX.Project.Tests.Results
{
    #region TestResultsConfiguration
    /// <summary>
    /// Test Results Configuration.
    /// </summary>
    public partial class TestResultsConfiguration : IDSISerializer, IXmlReader, IDisposable
    {
        /// <summary>
        /// Element names used by both Import and WriteXml; Import matches them as strXPath plus "/"
        /// plus the name, so renaming one stops earlier written files from being read for that
        /// option.
        /// </summary>
        private const string mc_strTagRequireProjectModelMatch = "RequireProjectModelMatch";
        private const string mc_strTagRequireProjectVersionMatch = "RequireProjectVersionMatch";
        private const string mc_strTagMonitorModeLoadLastResults = "MonitorModeLoadLastResults";
        private const string mc_strTagMonitorModeAlwaysPrompt = "MonitorModeAlwaysPrompt";
        private const string mc_strRequireMultiFileModelMatch = "RequireMultiFileModelMatch";
        private const string mc_strRequireMultiFileVersionMatch = "RequireMultiFileVersionMatch";
        private const string mc_strRequireMultiFileSerialNumberMatch = "RequireMultiFileSerialNumberMatch";
        private const string mc_strTestResultsReferenceCollection = "TestResultsReferenceCollection";
        private const string mc_strTagTestResultsConfiguration = "TestResultsConfiguration";

        #region Public Properties
        /// <summary>
        /// The setter assigns and flags UpdateRequired only when the value actually differs, so
        /// assigning the current value raises no StateChanged; the six option properties below
        /// follow the same pattern.
        /// </summary>
        public bool RequireProjectModelMatch
        {
            get => this.requireProjectModelMatch;
            set
            {
                if (this.requireProjectModelMatch != value)
                {
                    this.requireProjectModelMatch = value;
                    this.UpdateRequired = true;
                }
            }
        }

        public bool RequireProjectVersionMatch
        {
            get => this.requireProjectVersionMatch;
            set
            {
                if (this.requireProjectVersionMatch != value)
                {
                    this.requireProjectVersionMatch = value;
                    this.UpdateRequired = true;
                }
            }
        }

        public bool MonitorModeLoadLastResults
        {
            get => this.monitorModeLoadLastResults;
            set
            {
                if (this.monitorModeLoadLastResults != value)
                {
                    this.monitorModeLoadLastResults = value;
                    this.UpdateRequired = true;
                }
            }
        }

        public bool MonitorModeAlwaysPrompt
        {
            get => this.monitorModeAlwaysPrompt;
            set
            {
                if (this.monitorModeAlwaysPrompt != value)
                {
                    this.monitorModeAlwaysPrompt = value;
                    this.UpdateRequired = true;
                }
            }
        }

        public bool RequireMultiFileModelMatch
        {
            get => this.requireMultiFileModelMatch;
            set
            {
                if (this.requireMultiFileModelMatch != value)
                {
                    this.requireMultiFileModelMatch = value;
                    this.UpdateRequired = true;
                }
            }
        }

        public bool RequireMultiFileVersionMatch
        {
            get => this.requireMultiFileVersionMatch;
            set
            {
                if (this.requireMultiFileVersionMatch != value)
                {
                    this.requireMultiFileVersionMatch = value;
                    this.UpdateRequired = true;
                }
            }
        }

        public bool RequireMultiFileSerialNumberMatch
        {
            get => this.requireMultiFileSerialNumberMatch;
            set
            {
                if (this.requireMultiFileSerialNumberMatch != value)
                {
                    this.requireMultiFileSerialNumberMatch = value;
                    this.UpdateRequired = true;
                }
            }
        }

        /// <summary>
        /// The setter is private, but Read replaces the whole collection instance, so code holding
        /// the old reference will not see data loaded afterwards.
        /// </summary>
        public TestResultsReferenceCollection TestResultsReferences { get; private set; }

        /// <summary>
        /// Unlike the option setters, this setter raises StateChanged on every assignment, even
        /// when the value is unchanged or is being set to false.
        /// </summary>
        public bool UpdateRequired
        {
            get => this.updateRequired;
            set
            {
                this.updateRequired = value;
                this.OnUpdateStateChanged(EventArgs.Empty);
            }
        }

        /// <summary>
        /// Writes the backing field directly, so the flag ends up false and, unlike the property
        /// setter, no StateChanged is raised.
        /// </summary>
        public void MarkUpdateRequired()
        {
            this.updateRequired = false;
        }
        #endregion

        #region Derived Public Properties
        /// <summary>
        /// Both derived flags delegate to the current reference collection, so after Read they
        /// reflect the deserialized collection.
        /// </summary>
        public bool HasFaultCodes
        {
            get => this.TestResultsReferences.HasFaultCodes;
        }

        public bool HasMonitorResults
        {
            get => this.TestResultsReferences.HasMonitorResults;
        }

        /// <summary>
        /// A plain auto-property: assigning it does not touch UpdateRequired or raise StateChanged.
        /// </summary>
        public TestResultsReference DefaultReference { get; set; }
        #endregion

        #region Constructors
        public TestResultsConfiguration()
        {
            // Fields are set directly rather than through the properties, so construction raises
            // no events; starting with updateRequired true marks a new configuration as needing an
            // update.
            this.updateRequired = true;
            
            this.DefaultReference = new EvralixTestResultsReference();

            // Defaults: project version, multi-file version and serial number matches are
            // required, model matches are not, and monitor mode loads the last results without
            // prompting.
            this.requireMultiFileModelMatch = false;
            this.requireProjectModelMatch = false;
            this.requireProjectVersionMatch = true;
            this.requireMultiFileSerialNumberMatch = true;
            this.monitorModeLoadLastResults = true;
            this.monitorModeAlwaysPrompt = false;
            this.requireMultiFileVersionMatch = true;

            this.TestResultsReferences = new TestResultsReferenceCollection();
        }
        #endregion

        #region Methods
        /// <summary>
        /// Performs cleanup.
        /// </summary>
        public void Dispose()
        {
            this.ReleaseResources(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Performs cleanup.
        /// </summary>
        /// <param name="disposing">true for performing cleanup of the object</param>
        public void ReleaseResources(bool disposing)
        {
            // When disposing is false nothing is released.
            if (disposing)
            {
                if (this.StateChanged != null)
                {
                    // GetInvocationList returns a separate array, so removing each handler while
                    // looping over it is allowed, and the event ends up with no subscribers.
                    foreach (
                        EventHandler invocation in
                        this.StateChanged.GetInvocationList()
                        )
                    {
                        this.StateChanged -= invocation;
                    }
                }
                // The collection is disposed here, so the configuration should not be used to read
                // or write references afterwards.
                this.TestResultsReferences.Dispose();
            }
        }
        #endregion Methods

        #region EVRALIX.Xml.IXmlReader Methods
        /// <summary>
        /// Read an Xml Object.
        /// </summary>
        /// <param name="Reader">The Xml.MlReader containing the external XML element.</param>
        /// <param name="strXPath">The current XPath.</param>
        /// <returns>Returns true if the node was read, otherwise false.</returns>
        public bool Import(EVRALIX.Xml.MlReader Reader, string strXPath)
        {
            // Each call handles at most one element, testing the known tags in turn. A flag
            // becomes true only when the text equals bool.ToString() for true, "True": "True"
            // gives true, while "true", "1" or an empty element give false.
            if (Reader.IsStartElement(strXPath + "/" + mc_strTagRequireProjectModelMatch))
            {
                this.requireProjectModelMatch = Reader.ReadElementAllString(strXPath) == true.ToString();
            }
            else if (Reader.IsStartElement(strXPath + "/" + mc_strTagRequireProjectVersionMatch))
            {
                this.requireProjectVersionMatch = Reader.ReadElementAllString(strXPath) == true.ToString();
            }
            else if (Reader.IsStartElement(strXPath + "/" + mc_strTagMonitorModeLoadLastResults))
            {
                this.monitorModeLoadLastResults = Reader.ReadElementAllString(strXPath) == true.ToString();
            }
            else if (Reader.IsStartElement(strXPath + "/" + mc_strTagMonitorModeAlwaysPrompt))
            {
                this.monitorModeAlwaysPrompt = Reader.ReadElementAllString(strXPath) == true.ToString();
            }
            else if (Reader.IsStartElement(strXPath + "/" + mc_strRequireMultiFileModelMatch))
            {
                this.requireMultiFileModelMatch = Reader.ReadElementAllString(strXPath) == true.ToString();
            }
            else if (Reader.IsStartElement(strXPath + "/" + mc_strRequireMultiFileVersionMatch))
            {
                this.requireMultiFileVersionMatch = Reader.ReadElementAllString(strXPath) == true.ToString();
            }
            else if (Reader.IsStartElement(strXPath + "/" + mc_strRequireMultiFileSerialNumberMatch))
            {
                this.requireMultiFileSerialNumberMatch = Reader.ReadElementAllString(strXPath) == true.ToString();
            }
            else if (Reader.IsStartElement(strXPath + "/" + mc_strTestResultsReferenceCollection))
            {
                // The collection element is handed to the collection, which reads its own contents
                // from the reader.
                this.TestResultsReferences.ReadReference(Reader, strXPath);
            }
            else
            {
                // Returning false tells the caller this element was not recognised, so it can deal
                // with it elsewhere.
                return false;
            }
            return true;
        }
        #endregion EVRALIX.Xml.IXmlReader Interface

        #region Xml Writer Methods
        /// <summary>
        /// Writes an XML object.
        /// </summary> <param name="Writer">The System.Xml.XmLWriter that the object's information will be written to.</param>
        public void WriteXml(System.Xml.XmlWriter Writer)
        {
            // Everything is wrapped in one TestResultsConfiguration element, and flags are written
            // with bool.ToString(), producing "True" or "False", which is the form Import compares
            // against.
            Writer.WriteStartElement(mc_strTagTestResultsConfiguration);

            EVRALIX.Xml.MlWriter.WriteElementString(Writer, mc_strTagRequireProjectModelMatch, this.requireProjectModelMatch.ToString());
            EVRALIX.Xml.MlWriter.WriteElementString(Writer, mc_strTagRequireProjectVersionMatch, this.requireProjectVersionMatch.ToString());
            EVRALIX.Xml.MlWriter.WriteElementString(Writer, mc_strRequireMultiFileModelMatch, this.requireMultiFileModelMatch.ToString());
            EVRALIX.Xml.MlWriter.WriteElementString(Writer, mc_strRequireMultiFileVersionMatch, this.requireMultiFileSerialNumberMatch.ToString());
            EVRALIX.Xml.MlWriter.WriteElementString(Writer, mc_strRequireMultiFileSerialNumberMatch, this.requireMultiFileSerialNumberMatch.ToString());
            // The collection writes its own elements inside this configuration element, before the
            // closing tag.
            this.TestResultsReferences.WriteXml(Writer);

            Writer.WriteEndElement();
        }
        #endregion Xml Writer Methods

        #region EVRALIX.Serialization.Methods
        /// <summary>
        /// Reads from the serialized file and populates the project object.
        /// </summary>
        /// <param name="Reader">Project level reader.</param>
        public void Read(ProjectReader Reader)
        {
            // The binary layout has no tags, so values are recognised only by position: header,
            // five booleans, then the collection object, in exactly the order Write emits them.
            Reader.ReadHeader();
            this.requireProjectModelMatch = Reader.ReadBoolean();
            this.requireProjectVersionMatch = Reader.ReadBoolean();
            this.requireMultiFileModelMatch = Reader.ReadBoolean();
            this.requireMultiFileSerialNumberMatch = Reader.ReadBoolean();
            this.requireMultiFileSerialNumberMatch = Reader.ReadBoolean();
            // The collection is read as a new object and assigned, rather than being filled in
            // place.
            this.TestResultsReferences = Reader.ReadObject<TestResultsReferenceCollection>();
        }

        /// <summary>
        /// Writes the project data to file.
        /// </summary>
        /// <param name="Writer">Project level writer.</param>
        /// <returns>
        /// The number of bytes stored.
        /// </returns>
        public int Write(ProjectWriter Writer)
        {
            // Only the byte count returned by WriteObject is accumulated, and 2 is added on
            // return. For example, if WriteObject returns 40, Write returns 42.
            int intNumBytes = 0;

            // FILEVER is written into the header that Read consumes with ReadHeader.
            Writer.WriteHeader(FILEVER);
            Writer.Write(this.requireProjectModelMatch);
            Writer.Write(this.requireProjectVersionMatch);
            Writer.Write(this.requireMultiFileModelMatch);
            Writer.Write(this.requireMultiFileSerialNumberMatch);
            Writer.Write(this.requireMultiFileSerialNumberMatch);
            intNumBytes += Writer.WriteObject(this.TestResultsReferences);

            return 2 + intNumBytes;
        }
        #endregion EVRALIX.Serialization.Methods

        #region Events, Event Dispatchers, and Implementations
        
        /// <summary>
        /// Event for sending notifications when the configuration changes.
        /// </summary>
        public event EventHandler StateChanged;
        /// <summary>
        /// The null check covers the case of no subscribers, and handlers run synchronously on the
        /// thread that changed UpdateRequired.
        /// </summary>
        private void OnUpdateStateChanged(EventArgs e)
        {
            if (this.StateChanged != null)
            {
                this.StateChanged(this, e);
            }
        }
        #endregion Events, Event Dispatchers, and Implementations

        #region Private and Protected Methods

        /// <summary>
        /// Resolution order: the procedure's own results id, else its strategy's default id, then a
        /// lookup by id, then a scan for the first entry whose ResultsType is None. A null
        /// procedure yields null.
        /// </summary>
        public ProcedureEntryReference FindProcedureReference(EVRALIX.Workbench.WorkbenchProcedure procedure)
        {
            if (procedure == null)
            {
                return null;
            }

            int procedureLoadedResultsID = procedure.ResultsReferenceID;

            // The value -1 means the procedure has no id of its own, so the parent strategy's
            // default id is used instead.
            if (procedureLoadedResultsID == -1)
            {
                procedureLoadedResultsID = procedure.ParentStrategy.Defaults.DefaultResultsID;
            }

            // The "as" cast gives null both when no entry has that id and when the entry found is
            // not a ProcedureEntryReference, and either case falls through to the scan.
            ProcedureEntryReference procedureEntryReference = TestResultsReferences.FindById(procedureLoadedResultsID) as ProcedureEntryReference;

            if (procedureEntryReference == null)
            {
                // The enumerator is driven by hand, and the finally block disposes it if it
                // implements IDisposable, as a foreach loop would.
                System.Collections.IEnumerator enumerator = TestResultsReferences.GetUntypedEnumerator();
                try
                {
                    while (enumerator.MoveNext())
                    {
                        TestResultsReference result = (TestResultsReference)enumerator.Current;
                        // Only the first entry with ResultsType None is considered. If that entry
                        // is not a ProcedureEntryReference, the cast gives null and the loop still
                        // stops, so the method returns null even if a later entry would match.
                        if (result.ResultsType != ResultsType.None)
                        {
                            continue;
                        }
                        procedureEntryReference = result as ProcedureEntryReference;
                        break;
                    }
                }
                finally
                {
                    IDisposable disposable = enumerator as IDisposable;
                    if (disposable != null)
                    {
                        disposable.Dispose();
                    }
                }
            }

            // Callers must handle a null result, which is returned when neither the id lookup nor
            // the scan finds a ProcedureEntryReference.
            return procedureEntryReference;
        }
        #endregion Private and Protected Methods

        #region Fields
        /// <summary>
        /// Backing fields for the options. The constructor, Import and Read write them directly,
        /// bypassing the setters, so loading never sets UpdateRequired or raises StateChanged.
        /// </summary>
        private bool requireProjectModelMatch;
        private bool requireProjectVersionMatch;
        private bool monitorModeLoadLastResults;
        private bool monitorModeAlwaysPrompt;
        private bool requireMultiFileModelMatch;
        private bool requireMultiFileVersionMatch;
        private bool requireMultiFileSerialNumberMatch;
        
        /// <summary>
        /// Tracked separately from the options; it is changed by the option setters, the
        /// UpdateRequired property and MarkUpdateRequired.
        /// </summary>
        private bool updateRequired;
        #endregion Fields

        #region Constants
        /// <summary>
        /// Format version passed to WriteHeader at the start of every binary Write.
        /// </summary>
        private static readonly short FILEVER = 5;
        #endregion Constants
    }
    #endregion TestResultsConfiguration
}
