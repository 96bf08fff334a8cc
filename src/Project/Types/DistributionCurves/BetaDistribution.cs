/*
 * Holds a beta curve's two shape parameters as expression strings and carries them through the
 * binary project stream and XML. Write emits a version short, then alpha, then beta, and Read
 * consumes the same three items in that order, so the two methods must change together.
 */
using EVRALIX.Serialization;
using EVRALIX.Xml;
using System;
using System.Xml;

namespace EVRALIX.Project.Types.DistributionCurves
{
    internal class BetaDistribution : DistributionCurve, IDSISerializer, IXmlReader
    {
        public override DistributionType type => DistributionType.Beta;

        #region "DistributionParameters"

        /// <summary>
        /// Stored as unparsed expression text; ResetDefaults sets both to empty strings.
        /// </summary>
        public string ShapeParamAlpha { get; set; }
        public string ShapeParamBeta { get; set; }

        #endregion



        public BetaDistribution()
        {
            ResetDefaults();
        }

        public void ResetDefaults()
        {
            ShapeParamAlpha = "";
            ShapeParamBeta = "";
        }


        #region I/O

        public override void Read(ProjectReader p)
        {
            short v = p.ReadVersion();

            ShapeParamAlpha = p.ReadExpression();
            ShapeParamBeta = p.ReadExpression();
        }

        /// <summary>
        /// Returns a running total: 2 for the version short plus whatever each p.Write call reports
        /// for the two strings.
        /// </summary>
        public override int Write(ProjectWriter p)
        {
            int nLen = 0;
            p.Write(FILEVER);
            nLen += 2;

            nLen += p.Write(ShapeParamAlpha);
            nLen += p.Write(ShapeParamBeta);

            return nLen;
        }


        /// <summary>
        /// Returns true only when the node name is Param1 or Param2 and that value was read; any
        /// other name leaves the object unchanged and returns false.
        /// </summary>
        bool IXmlReader.Import(MlReader reader, string NodeName)
        {
            if (NodeName == "Param1")
            {
                this.ShapeParamAlpha = reader.ReadStringElement(NodeName);
            }
            else if (NodeName == "Param2")
            {
                this.ShapeParamBeta = reader.ReadStringElement(NodeName);
            }
            else
            {
                return false;
            }

             return true;
        }

        public override void WriteXml(XmlWriter writer)
        {
            writer.WriteStartElement("BetaDistribution");
            XmlWrap.WriteAttribute(writer, "Param1", this.ShapeParamAlpha);
            XmlWrap.WriteAttribute(writer, "Param2", this.ShapeParamBeta);
            writer.WriteEndElement();
        }

        #endregion


        private static readonly short FILEVER = 5;

    }
}
