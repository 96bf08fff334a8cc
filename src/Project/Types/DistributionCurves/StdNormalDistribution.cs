/*
 * Holds a standard normal curve's one parameter, Mean, as an expression string and carries it
 * through the binary project stream and XML, in the order version short then Mean.
 */
using EVRALIX.Serialization;
using EVRALIX.Xml;
using System;
using System.Xml;

namespace EVRALIX.Project.Types.DistributionCurves
{
    [Serializable]
    internal class StdNormalDistribution : DistributionCurve, IDSISerializer, IXmlReader
    {
        public override DistributionType type => DistributionType.StdNormal;

        #region "DistributionParameters"

        public string Mean { get; set; }

        #endregion


        public StdNormalDistribution()
        {
            ResetDefaults();
        }

        public void ResetDefaults()
        {
            Mean = "";
        }


        #region I/O

        /// <summary>
        /// The version is read first so that the stream position reaches the Mean expression Write
        /// placed after it.
        /// </summary>
        public override void Read(ProjectReader p)
        {
            short v = p.ReadVersion();
            Mean = p.ReadExpression();
        }

        public override int Write(ProjectWriter p)
        {
            int nLen = 0;
            p.Write(FILEVER);
            nLen += 2;

            nLen += p.Write(this.Mean);

            return nLen;
        }


        /// <summary>
        /// Only Param1 is accepted, setting Mean and returning true; every other node name returns
        /// false.
        /// </summary>
        bool IXmlReader.Import(MlReader reader, string NodeName)
        {
            if (NodeName == "Param1")
            {
                this.Mean = reader.ReadStringElement(NodeName);
            }
            else
            {
                return false;
            }

            return true;
        }

        public override void WriteXml(XmlWriter writer)
        {
            writer.WriteStartElement("StdNormalDistributionNode");
            XmlWrap.WriteAttribute(writer, "Param1", this.Mean);
            writer.WriteEndElement();
        }

        #endregion


        /// <summary>
        /// Written ahead of the parameter by Write; every curve class here uses this same value.
        /// </summary>
        private static readonly short FILEVER = 5;
    }
}
