/*
 * Models a runtime data request shape identified by an LRU_Identity and an RTD_ID, with private
 * snapshot copies of both. SaveOriginalValues records the current pair, and HasLimitedChange
 * compares the live pair with that snapshot. WriteXml writes all four values as attributes and
 * ScanAttributes restores them by name, one attribute per call. The static AddFromFields builds a
 * shape from a split field record and passes it to DASHShapeCollection.AddShape together with the
 * caller's shapeID and PathNode references.
 */
using EVRALIX.Xml;
using System;
using System.Text;
using System.Xml;

namespace EVRALIX.DataConverters.DASH
{
    /// <summary>
    /// Summary description for RuntimeDataRequestShape.
    /// </summary>
    internal class RuntimeDataRequestShape : DASHShape, IXmlReader, IXmlReaderScanAttributes
    {
        public const string XML_NODE_NAME = "RuntimeDataRequestShape";
        #region Instance Variables
        /// <summary>
        /// Snapshots set by SaveOriginalValues or ScanAttributes; both start empty.
        /// </summary>
        private string OriginalLRU_Identity;
        private string OriginalRTD_ID;
        #endregion Instance Variables
        #region Constructors

        /// <summary>
        /// Default Constructor
        /// </summary>
        public RuntimeDataRequestShape()
        {
            this.LRU_Identity = string.Empty;
            this.RTD_ID = string.Empty;
            this.OriginalLRU_Identity = string.Empty;
            this.OriginalRTD_ID = string.Empty;

        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="lru_identity"></param>
        /// <param name="rtd_id"></param>
        /// <param name="id"></param>
        public RuntimeDataRequestShape(string lru_identity, string rtd_id, int id) : base(id)
        {
            // Originals start empty, so a shape built with non-empty values reports
            // HasLimitedChange as true until SaveOriginalValues runs.
            this.LRU_Identity = lru_identity;
            this.RTD_ID = rtd_id;
            this.OriginalLRU_Identity = string.Empty;
            this.OriginalRTD_ID = string.Empty;

        }
        #endregion Constructors

        #region Properties

        /// <summary>
        /// Overrides the Type of the Node in the DAL to differentiate between various types of nodes there.
        /// </summary>
        /// <returns></returns>
        public override string TypeName
        {
            get
            {
                return "RuntimeDataRequest";
            }
        }

        /// <summary>
        /// Returns the Header Text for the Shape HistoryPad.
        /// </summary>
        /// <returns></returns>
        public override string HeaderText
        {
            get
            {
                // With NodeID 12 this gives "RTD #12".
                return String.Format("{0} #{1}", "RTD", NodeID);
            }
        }

        /// <summary>
        /// Returns the String representing the shape's description.
        /// </summary> 
        /// <returns></returns>
        public override string DescriptionText
        {
            get
            {
                StringBuilder sb = new StringBuilder();
                sb.AppendFormat("{0}: {1}\n", "LRU Identity", LRU_Identity);
                sb.AppendFormat("{0}: {1}\n", "RTD ID", RTD_ID);
                return sb.ToString();
            }
        }

        /// <summary>
        /// The ShapeType is used for filtering.
        /// </summary>
        public override DASHShapeType ShapeType
        {
            get { return DASHShapeType.RuntimeDataRequestShape; }
        }

        /// <summary>
        /// Whether one serverside iteration to the shape did not change anything.
        /// </summary>
        public override bool HasLimitedChange
        {
            get
            {
                // True when the base reports a change or either identifier differs, by string
                // value, from its snapshot; null and empty count as different.
                return base.HasLimitedChange
                    || LRU_Identity != OriginalLRU_Identity
                    || RTD_ID != OriginalRTD_ID;
            }
        }

        public string LRU_Identity
        {
            get;
            set;
        }

        public string RTD_ID 
        { 
            get; 
            set; 
        }


        #endregion Properties

        #region Methods

        public override void SaveOriginalValues()
        {
            base.SaveOriginalValues();
            this.OriginalRTD_ID = this.RTD_ID;
            this.OriginalLRU_Identity = this.LRU_Identity;

        }

        /// <summary>
        /// Serialization of DescriptionText to XML.
        /// </summary>
        /// <param name="writer"></param>
        public override void WriteXml(XmlWriter writer)
        {
            base.WriteXml(writer);

            // Every attribute is written even when empty, original values first, so a round trip
            // through ScanAttributes sets all four members.
            writer.WriteAttributeString("OriginalLRU_Identity", OriginalLRU_Identity);

            writer.WriteAttributeString("OriginalRTD_ID", OriginalRTD_ID);

            writer.WriteAttributeString("LRU_Identity", LRU_Identity);

            writer.WriteAttributeString("RTD_ID", RTD_ID);

        }

        /// <summary>
        /// Serialization to StringBuilder.
        /// </summary>
        /// <param name="builder"></param>
        public override void AppendDescription(StringBuilder builder)
        {
            base.AppendDescription(builder);

            builder.AppendLine("LRU_Identity=" + LRU_Identity);
            builder.AppendLine("RTD_ID=" + RTD_ID);
        }

        /// <summary>
        /// Creates a deep clone and Returns it.
        /// </summary>
        /// <returns></returns>
        public override DASHShape Clone()
        {
            // Only the current pair is copied; the copy's originals stay empty from the
            // parameterless constructor.
            RuntimeDataRequestShape rd = new RuntimeDataRequestShape();
            rd.RTD_ID = this.RTD_ID;
            rd.LRU_Identity = this.LRU_Identity;

            this.UpdateBaseClassClone(rd);
            return rd;
        }

        public override void ScanAttributes(String element, String value)
        {
            base.ScanAttributes(element, value);
            // Unrecognized attribute names fall through with no effect beyond the base call.
            switch (element)
            {
                case "LRU_Identity":
                    this.LRU_Identity = value;
                    break;
                case "RTD_ID":
                    this.RTD_ID = value;
                    break;
                case "OriginalLRU_Identity":
                    this.OriginalLRU_Identity = value;
                    break;
                case "OriginalRTD_ID":
                    this.OriginalRTD_ID = value;
                    break;
            }
        }


     #endregion Methods
        #region IXmlReader Members

        /// <summary>
        /// Adds the graph to the current DAL model.
        /// </summary>
        public static void AddFromFields(DASHShapeCollection shapes,
            string[] list, ref int shapeID, ref PathNode g)
        {
            // A record must have exactly eighteen fields; any other count returns at once with no
            // shape added and shapeID and g untouched.
            if (list.Length != 8 + 10)
                return;
            // Field 0 supplies the LRU identity and field 2 the RTD id, both passed through
            // NormalizeConnectionID; no other field is read here.
            string strLRU_Identity = DASHShapeCollection.NormalizeConnectionID(list[0]);
            string strRTD_ID = DASHShapeCollection.NormalizeConnectionID(list[2]);
            // A shape is added only when both normalized values are non-empty; otherwise the
            // record is dropped without any effect.
            if (!String.IsNullOrEmpty(strLRU_Identity) && !String.IsNullOrEmpty(strRTD_ID))
            {
                RuntimeDataRequestShape rdr =
                    new RuntimeDataRequestShape(strLRU_Identity, strRTD_ID, shapeID);
                // shapeID and g are passed by reference, so any change AddShape makes to them is
                // what the caller sees for the next record.
                shapes.AddShape(rdr, ref shapeID, ref g);
            }
        }
        #endregion

    }
}
