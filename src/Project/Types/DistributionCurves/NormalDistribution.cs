/*
 * Keeps a normal curve's location and scale as expression strings and serialises them to the
 * binary project stream and to XML. The binary layout is a version short, then location, then
 * scale; Read relies on that order, so any change to Write must be mirrored there.
 */
using EVRALIX.Serialization;
using EVRALIX.Xml;
using System;
using System.Xml;

namespace EVRALIX.Project.Types.DistributionCurves
{
    [Serializable]
    internal class NormalDistribution : DistributionCurve, IDSISerializer, IXmlReader
    {
        public override DistributionType type => DistributionType.Normal;

        #region "DistributionParameters"

        /// <summary>
        /// Location and scale are held as expression text rather than numbers, and are empty after
        /// construction.
        /// </summary>
        public string LocationParam { get; set; }

        public string ScaleParam { get; set; }

        #endregion


        public NormalDistribution()
        {
            ResetDefaults();
        }

        public void ResetDefaults()
        {
            LocationParam = "";
            ScaleParam = "";
        }

        #region I/O

        public override void Read(ProjectReader p)
        {
            short v = p.ReadVersion();

            LocationParam = p.ReadExpression();
            ScaleParam = p.ReadExpression();
        }

        /// <summary>
        /// The result sums 2 for the version short with the sizes the writer reports for the two
        /// strings.
        /// </summary>
        public override int Write(ProjectWriter p)
        {
            int nLen = 0;
            p.Write(FILEVER);
            nLen += 2;

            nLen += p.Write(this.LocationParam);
            nLen += p.Write(this.ScaleParam);

            return nLen;
        }


        /// <summary>
        /// Param1 maps to LocationParam and Param2 to ScaleParam; returning false signals that the
        /// node name matches neither.
        /// </summary>
        bool IXmlReader.Import(MlReader reader, string NodeName)
        {
            if (NodeName == "Param1")
            {
                this.LocationParam = reader.ReadStringElement(NodeName);
            }
            else if (NodeName == "Param2")
            {
                this.ScaleParam = reader.ReadStringElement(NodeName);
            }
            else
            {
                return false;
            }
            return true;
        }

        public override void WriteXml(XmlWriter writer)
        {
            writer.WriteStartElement("NormalDistributionNode");
            XmlWrap.WriteAttribute(writer, "Param1", this.LocationParam);
            XmlWrap.WriteAttribute(writer, "Param2", this.ScaleParam);
            writer.WriteEndElement();
        }

        #endregion


        private static readonly short FILEVER = 5;
    }
}
