/*
 * Keeps a log-normal curve's mean and deviation as expression strings and serialises them to the
 * binary project stream and to XML. Read takes the version short, then the mean, then the
 * deviation, matching Write's order, so adding a field means changing both in step.
 */
using EVRALIX.Serialization;
using EVRALIX.Xml;
using System;
using System.Xml;

namespace EVRALIX.Project.Types.DistributionCurves
{
    [Serializable]
    internal class LogNormalDistribution : DistributionCurve, IDSISerializer, IXmlReader
    {
        public override DistributionType type => DistributionType.LogNormal;

        #region "DistributionParameters"


        /// <summary>
        /// Both parameters start as empty strings through the constructor's call to ResetDefaults.
        /// </summary>
        public string Mean { get; set; }

        public string Deviation { get; set; }

        #endregion



        public LogNormalDistribution()
        {
            ResetDefaults();
        }

        public void ResetDefaults()
        {
            Mean = "";
            Deviation = "";
        }

        #region I/O

        public override void Read(ProjectReader p)
        {
            short v = p.ReadVersion();

            this.Mean = p.ReadExpression();
            this.Deviation = p.ReadExpression();
        }

        /// <summary>
        /// Returns 2 for the version short plus the sizes p.Write reports for the mean and the
        /// deviation.
        /// </summary>
        public override int Write(ProjectWriter p)
        {
            int nLen = 0;
            p.Write(FILEVER);
            nLen += 2;

            nLen += p.Write(this.Mean);
            nLen += p.Write(this.Deviation);

            return nLen;
        }


        /// <summary>
        /// Param1 fills Mean and Param2 fills Deviation, the same names WriteXml emits as
        /// attributes; any other name returns false without a change.
        /// </summary>
        bool IXmlReader.Import(MlReader reader, string NodeName)
        {
            if (NodeName == "Param1")
            {
                this.Mean = reader.ReadStringElement(NodeName);
            }
            else if (NodeName == "Param2")
            {
                this.Deviation = reader.ReadStringElement(NodeName);
            }
            else
            {
                return false;
            }

            return true;
        }

        public override void WriteXml(XmlWriter writer)
        {
            writer.WriteStartElement("LogNormalDistributionNode");
            XmlWrap.WriteAttribute(writer, "Param1", this.Mean);
            XmlWrap.WriteAttribute(writer, "Param2", this.Deviation);
            writer.WriteEndElement();
        }

        #endregion


        private static readonly short FILEVER = 5;
    }
}
