/*
 * Holds an ATML-kind file test results reference, which adds an ATML match type to the base file
 * reference. The match type starts as Default and is copied only when converting from another ATML
 * reference. Changing it through the property marks the reference as needing an update. For XML,
 * the base class gets the first chance at each element, and base values are written before the
 * match type element.
 */
using EVRALIX.Xml;
using System.Xml;

namespace EVRALIX.Project.Tests.Results
{
    internal class AtmlTestResultsReference : FileTestResultsTypes
    {
        private const string ATML_MATCHTYPE = "AtmlMatchType";
        private const string XMLTAG_ATMLMATCHTYPE = "AtmlMatchType";

        private ATMLMatchType _atmlMatchType;
        public override TestResultsType ResultsType
        {
            get
            {
                return TestResultsType.ATML;
            }
        }

        public ATMLMatchType AtmlMatchType
        {
            get
            {
                return _atmlMatchType;
            }
            set
            {
                // Assigning the current value returns early, so UpdateRequired is not set to true
                // for a no-op assignment.
                if (_atmlMatchType == value)
                    return;
                _atmlMatchType = value;
                UpdateRequired = true;
            }
        }

        public AtmlTestResultsReference()
            : base()
        {
            _atmlMatchType = ATMLMatchType.Default;
        }

        internal AtmlTestResultsReference(TestResultsReference oldreference)
            : base(oldreference)
        {
            // A reference of any other kind has no match type to carry over, so it falls back to
            // Default.
            if (oldreference is AtmlTestResultsReference)
                _atmlMatchType = ((AtmlTestResultsReference)oldreference).AtmlMatchType;
            else
                _atmlMatchType = ATMLMatchType.Default;
        }

        public override bool Import(MlReader reader, string readString)
        {
            if (base.Import(reader, readString))
                return true;

            if (readString == ATML_MATCHTYPE)
            {
                // The field is assigned directly rather than through the property, so loading a
                // value does not flag the reference as needing an update.
                _atmlMatchType = ATMLMatchTypeClass.FindByStringValue(reader.ReadString(readString));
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
            writer.WriteElementString(XMLTAG_ATMLMATCHTYPE, ATMLMatchTypeExtensions.GetStringValue(_atmlMatchType));
        }
    }
}
