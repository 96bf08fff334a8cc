/*
 * Adds a results reference kind and a results reference string on top of the shared
 * `TestResultsReference` data, and reads and writes both as XML elements. Each property setter
 * sets `UpdateRequired` only when the value really changes. The copy constructor keeps both values
 * only when the source is also a `FileTestResultsTypes`; otherwise it resets them to defaults.
 * `Import` and `WriteXmlValues` always let the base class handle its part first.
 */
using EVRALIX.Xml;

namespace EVRALIX.Project.Tests.Results
{
    internal abstract class FileTestResultsTypes : TestResultsReference
    {
        #region Member Variables
        private ResultsReferenceType referenceType;
        private string resultsReference;

        #endregion
        #region Event Handlers
        #endregion
        #region Public Functions
        #endregion
        #region Public Properties
        public ResultsReferenceType ReferenceType
        {
            get
            {
                return this.referenceType;
            }
            set
            {
                // Assigning the value already held leaves `UpdateRequired` untouched, so setting a
                // property to its current value does not mark the object changed.
                if (this.referenceType != value)
                {
                    this.referenceType = value;

                    this.UpdateRequired = true;
                }
            }
        }

        public string ResultsReference
        {
            get
            {
                return this.resultsReference;
            }
            set
            {
                if (this.resultsReference != value)
                {
                    this.resultsReference = value;

                    this.UpdateRequired = true;
                }
            }
        }

        #endregion
        #region Constructors
        public FileTestResultsTypes() { this.InitializeFileTypes(); }
        /// <summary>
        /// The base copies its own part first. The fields are then assigned directly, not through
        /// the setters, so converting a reference does not set `UpdateRequired` from here.
        /// </summary>
        internal FileTestResultsTypes(TestResultsReference oldreference)
            :base(oldreference)
        {
            if (oldreference is FileTestResultsTypes)
            {
                var old = oldreference as FileTestResultsTypes;
                this.referenceType = old.referenceType;
                this.resultsReference = old.resultsReference;
            }
            else
            { this.InitializeFileTypes(); }
        }
        #endregion
        #region Implicit/explicit operators
        #endregion
        #region Member Methods

        /// <summary>
        /// These are the defaults for a new object, or for one converted from a reference of
        /// another kind: `NotSpecified` and an empty string.
        /// </summary>
        private void InitializeFileTypes()
        {
            this.referenceType = ResultsReferenceType.NotSpecified;
            this.resultsReference = string.Empty;
        }

        public override bool Import(MlReader reader, string xpath)
        {
            // If the base consumed this xpath, stop. For a name handled by neither class, return
            // false so the caller knows it was not consumed. The fields are set directly, so
            // importing does not flag an update.
            if (base.Import(reader, xpath)) { return true; }
            if (xpath == "TestResultsReferenceType")
            { this.referenceType = ResultsReferenceTypeClass.FromStringValue(reader.ReadNode(xpath)); }
            else if (xpath == "TestResultsReference")
            { this.resultsReference = reader.ReadNode(xpath); }
            else { return false; }
            return true;
        }

        protected override void WriteXmlValues(System.Xml.XmlWriter writer)
        {
            base.WriteXmlValues(writer);
            // These element names are the same ones `Import` checks for, so the written values can
            // be read back.
            writer.WriteElementString("TestResultsReferenceType", this.referenceType.GetStringValue());
            writer.WriteElementString("TestResultsReference", this.resultsReference);
        }
        #endregion
        #region Internal Functions

        #endregion
        #region Startup and Shutdown Functions
        #endregion
        #region Event Raising Functions

        #endregion
    }
}
