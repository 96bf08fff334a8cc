/*
 * Holds a Weibull distribution curve whose shape and scale parameters are kept as text, and moves
 * them through two formats: a binary project stream through Read and Write, and XML through
 * WriteXml and the Import callback. Both formats handle the shape parameter before the scale
 * parameter, and each reader expects the layout its matching writer produces.
 */
namespace EVRALIX.Project.Types.DistributionCurves {
    using System;
    using System.Xml;
    using EVRALIX.Xml;
    using EVRALIX.Serialization;

    [Serializable]
    class WeibullDistribution : DistributionCurve, EVRALIX.Serialization.IDSISerializer, EVRALIX.Xml.IXmlReader
    {
        public override DistributionType type
        {
            get
            {
                return DistributionType.Weibull;
            }
        }

        /// <summary>
        /// Both parameters are strings rather than numbers, so they are stored and exported exactly
        /// as entered. ResetDefaults sets them to empty strings, not null.
        /// </summary>
        public String ShapeParameter { get; set; }
        public String ScaleParam { get; set; }

        public WeibullDistribution()
            : base()
        {
            ResetDefaults();
        }
        public void ResetDefaults()
        {
            ShapeParameter = "";
            ScaleParam = "";
        }

        public override void Read(EVRALIX.Serialization.ProjectReader reader)
        {
            ProjectReader.BeginRead(reader);
            // Fields must be read in the order Write emits them: shape first, then scale.
            ShapeParameter = reader.ReadString();
            ScaleParam = reader.ReadString();
        }

        private static readonly short FILEVER = (short)ResourceArrays.GetInt32Element(5);

        public override Int32 Write(EVRALIX.Serialization.ProjectWriter writer)
        {
            Int32 size = 0;
            writer.Write(FILEVER);

            size += BinaryWriter.Write(writer, ShapeParameter);
            size += BinaryWriter.Write(writer, ScaleParam);
            // The returned byte count adds two bytes for the Int16 version written first to the
            // counts reported for the two strings.
            return (sizeof(Int16) + size);
        }


        bool EVRALIX.Xml.IXmlReader.Import(EVRALIX.Xml.MlReader reader, string NodeName)
        {
            // Only the two parameter node names are handled here. Any other name returns false and
            // is left to the caller, while true means the node's value was stored in a property.
            if (NodeName.Equals(GlobalDB.DISTRIBUTION_CURVES_NODE_SHAPE_PARAM))
            {
                ShapeParameter = XmlString.Import(reader, NodeName);
            }
            else if (NodeName.Equals(GlobalDB.DISTRIBUTION_CURVES_NODE_SCALE_PARAM))
            {
                ScaleParam = XmlString.Import(reader, NodeName);
            }
            else
            {
                return false;
            }
            return true;
        }


        public override void WriteXml(XmlWriter writer)
        {

            // The child node names match the ones Import recognises, so exported XML can be read
            // back into the same properties.
            writer.WriteStartElement(GlobalDB.DISTRIBUTION_CURVES_NODE_WEIBULL);
            XmlString.Export(writer, GlobalDB.DISTRIBUTION_CURVES_NODE_SHAPE_PARAM, ShapeParameter);

            XmlString.Export(writer, GlobalDB.DISTRIBUTION_CURVES_NODE_SCALE_PARAM, ScaleParam);

            writer.WriteEndElement();


        }
    }
}
