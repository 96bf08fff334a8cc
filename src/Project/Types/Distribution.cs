/*
 * Holds a named list of distribution curves and stores it in two ways: a binary block through Read
 * and Write, and XML through the IXmlReader import methods and WriteXml. The binary layout is a
 * version, the name, a curve count, then for each curve a type byte followed by that curve's own
 * data. Read uses the type byte to choose the concrete curve class to construct. XML import splits
 * the work: Import handles the Name and DistributionCurve nodes, and ImportCurve appends one curve
 * per recognised child element. The Curves list must exist before any of these run, and the
 * constructor makes sure it does.
 */
using System;
using System.Collections.Generic;
using System.Xml;

using EVRALIX.Serialization;
using EVRALIX.Xml;

using EVRALIX.Project.Types.DistributionCurves;

namespace EVRALIX.Project.Types
{
    /// <summary>
    /// Represents a data distribution that is made up of distribution curves.
    /// </summary>
    public class Distribution : IDSISerializer, IXmlReader
    {
        /// <summary>
        /// Creates a new instance of a distribution.
        /// </summary>
        public Distribution()
        {
            // Curves is created here because ImportCurve, Write and WriteXml all use the list
            // without checking for null.
            InitializeDefaults();
        }

        /// <summary>
        /// Initializes values in the distribution.
        /// </summary>
        public void InitializeDefaults()
        {
            Name = "";
            // Import appends to this list rather than replacing it, so curves read from XML are
            // added after any curves already present.
            Curves = new List<DistributionCurve>();
        }


        #region IDSISerializer Members

        /// <summary>
        /// Version of the class layout we are saving in the file
        /// </summary>
        private static readonly short FILEVER = 5;

        /// <summary>
        /// Reads this object from the provided file.
        /// </summary>
        public void Read(ProjectReader reader)
        {
            int curve_count = 0;
            DistributionType curveType;

            SBlockReader.ReadVersion(reader);
            Name = SBlockReader.ReadString(reader);
            curve_count = SBlockReader.ReadInt(reader);
            // The count gives the list its initial capacity, and any earlier curves are discarded.
            // A count of 0 leaves the list empty and skips the loop, while a negative count makes
            // the List constructor throw.
            this.Curves = new List<DistributionCurve>(curve_count);

            for (int cur_count = 0; cur_count < curve_count; cur_count++)
            {
                // Read consumes this byte, which Write places before each curve, before the
                // curve's own data, so the two methods must keep the same per-curve order.
                curveType = ((DistributionType)SBlockReader.ReadByte(reader));
                switch (curveType)
                {
                    case DistributionType.Normal:
                        Curves.Add(reader.ReadObject<NormalDistribution>());
                        break;
                    case DistributionType.StdNormal:
                        Curves.Add(reader.ReadObject<StdNormalDistribution>());
                        break;
                    case DistributionType.LogNormal:
                        Curves.Add(reader.ReadObject<LogNormalDistribution>());
                        break;
                    case DistributionType.Exponential:
                        Curves.Add(reader.ReadObject<ExponentialDistribution>());
                        break;
                    case DistributionType.Weibull:
                        Curves.Add(reader.ReadObject<WeibullDistribution>());
                        break;
                    case DistributionType.Beta:
                        Curves.Add(reader.ReadObject<BetaDistribution>());
                        break;
                }
            }
        }

        /// <summary>
        /// Writes this object to the provided file.
        /// </summary>
        public int Write(ProjectWriter writer)
        {
            int total = 0;
            SBlockWriter.WriteVersion(writer, FILEVER);
            total += SBlockWriter.WriteString(writer, Name);
            // Write stores the count before the curves so that Read knows how many type-and-curve
            // pairs follow.
            int curve_count = Curves.Count;
            SBlockWriter.WriteInt(writer, curve_count);
            for (int cur_count = 0; cur_count < curve_count; cur_count++)
            {
                SBlockWriter.WriteByte(writer, (byte)Curves[cur_count].type);
                // The type byte is counted here by hand, because the WriteByte call does not add
                // to total.
                total += 1;
                total += PBlockWriter.WriteObject(writer, Curves[cur_count]);
            }
            // The result is a fixed 6 plus the tallied bytes. For example, two curves add 2 for
            // their type bytes plus whatever WriteObject returns for each curve.
            return 6 + total;
        }

        #endregion

        #region Properties

        /// <summary>
        /// The unique name of the distribution.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// The list of distribution curves to cover all possible values of the distribution.
        /// </summary>
        public List<DistributionCurve> Curves { get; set; }

        #endregion


        /// <summary>
        /// This message is given to reader.ReadClass together with ImportCurve, and it holds one
        /// format placeholder.
        /// </summary>
        internal readonly string Error_DistributionCurve = "Distribution [{0}] - Curve data is invalid.";   // NOT LOCALIZABLE, Error message


        #region IXmlReader Members

        /// <summary>
        /// Returning false tells the caller this node was not handled, and returning true means it
        /// was consumed. Each DistributionCurve node adds more curves; it does not replace the
        /// earlier ones.
        /// </summary>
        bool IXmlReader.Import(MlReader reader, string NodeName)
        {
            if (NodeName == XmlObjectNames.Name)
                Name = reader.ReadString(NodeName);
            else if (NodeName == XmlObjectNames.DistributionCurve)
                reader.ReadClass(NodeName, new MlReader.Import(ImportCurve), Error_DistributionCurve);
            else
                return false;
            return true;
        }

        /// <summary>
        /// The element name selects which of the six concrete curve types is read and appended. Any
        /// other name adds nothing and returns false.
        /// </summary>
        bool ImportCurve(MlReader reader, string NodeName)
        {
            if (NodeName == XmlObjectNames.NormalCurve)
                Curves.Add(reader.ReadClassData<NormalDistribution>(NodeName));
            else if (NodeName == XmlObjectNames.StdNormalCurve)
                Curves.Add(reader.ReadClassData<StdNormalDistribution>(NodeName));
            else if (NodeName == XmlObjectNames.LogNormalCurve)
                Curves.Add(reader.ReadClassData<LogNormalDistribution>(NodeName));
            else if (NodeName == XmlObjectNames.ExponentialCurve)
                Curves.Add(reader.ReadClassData<ExponentialDistribution>(NodeName));
            else if (NodeName == XmlObjectNames.WeibullCurve)
                Curves.Add(reader.ReadClassData<WeibullDistribution>(NodeName));
            else if (NodeName == XmlObjectNames.BetaCurve)
                Curves.Add(reader.ReadClassData<BetaDistribution>(NodeName));
            else
                return false;
            return true;
        }

        #endregion


        /// <summary>
        /// Each curve is wrapped in a DistributionCurve element, the same node name that Import
        /// passes on to ImportCurve. Inside it, c.WriteXml writes the curve's own content.
        /// </summary>
        public void WriteXml(XmlWriter writer, string NodeName)
        {
            writer.WriteStartElement(NodeName);
            writer.WriteAttributeString(XmlObjectNames.Name, Name);
            foreach (DistributionCurve c in Curves)
            {
                writer.WriteStartElement(XmlObjectNames.DistributionCurve);
                c.WriteXml(writer);
                writer.WriteEndElement();
            }
            writer.WriteEndElement();
        }
    }
}
