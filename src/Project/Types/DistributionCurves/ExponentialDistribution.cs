/*
 * Holds an exponential curve's single rate parameter as an expression string and carries it
 * through the binary project stream and XML; Read consumes the items in the order Write emits
 * them, version first and then the rate.
 */
using EVRALIX.Serialization;
using EVRALIX.Xml;
using System;
using System.Xml;

namespace EVRALIX.Project.Types.DistributionCurves
{
    [Serializable]
    public class ExponentialDistribution : DistributionCurve, IDSISerializer, IXmlReader
    {
        public override DistributionType type => DistributionType.Exponential;

        public string RateParam { get; set; }


        public ExponentialDistribution()
        {
            ResetDefaults();
        }

        public void ResetDefaults()
        {
            RateParam = "";
        }


        #region I/O

        public override void Read(ProjectReader p)
        {
            short v = p.ReadVersion();

            RateParam = p.ReadExpression();
        }

        /// <summary>
        /// The running total counts 2 for the version short and adds the size the writer reports
        /// for the rate string.
        /// </summary>
        public override int Write(ProjectWriter p)
        {
            int nLen = 0;
            p.Write(FILEVER);
            nLen += 2;

            nLen += p.Write(RateParam);

            return nLen;
        }

        /// <summary>
        /// Only the name RateParamNode is handled, returning true; WriteXml uses the same name for
        /// its attribute.
        /// </summary>
        bool IXmlReader.Import(MlReader reader, string NodeName)
        {
            if (NodeName == "RateParamNode")
            {
                this.RateParam = reader.ReadStringElement(NodeName);
            }
            else
            {
                return false;
            }
             return true;
        }

        public override void WriteXml(XmlWriter writer)
        {
            writer.WriteStartElement("ExponentialDistributionNode");
            XmlWrap.WriteAttribute(writer, "RateParamNode", this.RateParam);
            writer.WriteEndElement();
        }

        #endregion


        private static readonly short FILEVER = 5;
    }
}
