/*
 * Represents the start of an error sequence as a DASH shape that carries only a title and a
 * description, which it exposes as its header and description text. Its type name and shape type
 * identify it as an error sequence. It writes and imports nothing itself, and Clone builds a new
 * instance from the same two strings before letting the base class copy its shared state.
 */
using System.Text;
using System.Xml;
using EVRALIX.Xml;

using EVRALIX.Project;
using EVRALIX.Project.Requirements;
using EVRALIX.DataConverters;

namespace EVRALIX.DataConverters.DASH
{
    internal class ErrorSequenceStart : DASHShape
    {
        private string _sequenceTitle;
        private string _sequenceDescription;

        #region Properties

        public override string TypeName
        {
            get { return PublicConstants.NodeName.ErrorSequence; }
        }

        public override string HeaderText
        {
            get { return _sequenceTitle; }
        }

        public override string DescriptionText
        {
            get { return _sequenceDescription; }
        }

        public override DASHShapeType ShapeType
        {
            get { return DASHShapeType.ErrorSequenceStart; }
        }

        public string Prefix
        {
            get;
            set;
        }

        #endregion Properties

        #region Subscriptions

        public SubscriptionShapeCollection Subscriptions { get; private set; }

        #endregion Subscriptions

        #region Constructors

        public ErrorSequenceStart(string sequenceTitle, string sequenceDescription)
        {
            _sequenceTitle = sequenceTitle;
            _sequenceDescription = sequenceDescription;
        }

        #endregion Constructors

        #region Output methods

        public override void WriteXml(XmlWriter writer)
        {
        }

        public override void AppendDescription(StringBuilder sb)
        {
        }

        public override void CreateXMLLayout(XmlWriter writer)
        {
        }

        public override void CreateXMLLayout(StringBuilder sb, int indent)
        {
        }

        #endregion Output methods

        #region Input Methods

        /// <summary>
        /// Returning false tells the caller that this shape handles no XML node, so nothing is read
        /// into it during import.
        /// </summary>
        public override bool Import(MlReader reader, string NodeName)
        {
            return false;
        }

        #endregion Input Methods

        public override DASHShape Clone()
        {
            // The title and description are passed through the constructor because they live in
            // private fields that the base-class copy cannot reach.
            ErrorSequenceStart clone = new ErrorSequenceStart(this._sequenceTitle, this._sequenceDescription);
            this.UpdateBaseClassClone(clone);

            return clone;
        }
    }
}
