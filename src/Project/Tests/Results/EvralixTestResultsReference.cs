/*
 * Holds an EVRALIX-kind file test results reference, which adds one boolean override flag to the
 * base file reference and carries it through XML and the embedded binary format. The flag defaults
 * to false and is copied only when converting from another reference of the same kind. Changing it
 * through its property marks the reference as needing an update. Import lets the base class claim
 * an element first and handles only OverrideResultsType, returning false for anything else. Both
 * XML and embedded writes append this class's data after everything the base class writes.
 */
using EVRALIX.Serialization;
using EVRALIX.Xml;
using System.Xml;

namespace EVRALIX.Project.Tests.Results
{
    internal class EvralixTestResultsReference : FileTestResultsTypes, IDSIEmbeddedSerializer
    {
        private const string DSIOVERRIDERESULTSTYPE = "OverrideResultsType";
        private const string XMLTAG_DSIOVERRIDERESULTSTYPE = "OverrideResultsType";

        private bool _overrideFileMatchType;
        public override TestResultsType ResultsType
        {
            get
            {
                return TestResultsType.EVRALIX;
            }
        }

        private static readonly short FILEVER = 2;
        private static readonly short EmbeddedFILEVER = 2;

        /// <summary>
        /// Whether or not the test results should use the Contains Passes, and Fails properties
        /// </summary>
        /// <remarks>This is useful when importing the test results this points to become embedded</remarks>
        public bool OverrideFileMatchType
        {
            get { return _overrideFileMatchType; }
            set
            {
                bool oldValue = _overrideFileMatchType;
                // Assigning the current value returns early, so UpdateRequired is only set when
                // the flag actually changes.
                if (oldValue == value)
                    return;
                _overrideFileMatchType = value;
                UpdateRequired = true;
            }
        }

        public EvralixTestResultsReference()
            : base()
        {
            _overrideFileMatchType = false;
        }

        internal EvralixTestResultsReference(TestResultsReference oldreference)
            : base(oldreference)
        {
            // Any other kind of reference has no override flag, so the conversion starts from
            // false.
            if (oldreference is EvralixTestResultsReference)
                _overrideFileMatchType = ((EvralixTestResultsReference)(oldreference)).OverrideFileMatchType;
            else
                _overrideFileMatchType = false;
        }

        #region Import/Export methods

        public override bool Import(MlReader reader, string readString)
        {
            if (base.Import(reader, readString))
                return true;

            if (readString == DSIOVERRIDERESULTSTYPE)
            {
                // The field is written directly rather than through the property, so reading a
                // saved value does not flag the reference as needing an update.
                _overrideFileMatchType = reader.ReadBool(readString);
            }
            else
            {
                return false;
            }

            return true;
        }

        protected override void WriteXmlValues(XmlWriter writer)
        {
            base.WriteXmlValues(writer);
            // Boolean ToString produces "True" or "False", the text this element holds on export.
            writer.WriteElementString(XMLTAG_DSIOVERRIDERESULTSTYPE, _overrideFileMatchType.ToString());
        }

        #endregion

        #region IDSIEmbeddedSerializer Members

        public override int WriteEmbeddedFormat(ProjectWriter writer)
        {
            int totalData = base.WriteEmbeddedFormat(writer);

            // The flag is written before the embedded version number and after all base data, so a
            // reader must consume the fields in this same order.
            writer.Write(_overrideFileMatchType);
            writer.Write(EmbeddedFILEVER);

            // The size adds one bool and one unsigned short to what the base reported; for
            // example, a base total of 40 gives 40 + BoolSize + UnsignedShort.
            return SIZEOF.BoolSize + SIZEOF.UnsignedShort + totalData;
        }

        #endregion
    }
}
