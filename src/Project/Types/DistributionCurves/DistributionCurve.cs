/*
 * Abstract base that every curve class here derives from, requiring a type tag, binary Read and
 * Write, and XML output from each subclass.
 */
using EVRALIX.Serialization;
using System.Xml;

namespace EVRALIX.Project.Types.DistributionCurves
{
    public abstract class DistributionCurve : IDSISerializer
    {
        /// <summary>
        /// Each subclass returns one fixed DistributionType member.
        /// </summary>
        public abstract DistributionType type
        {
            get;
        }

        #region IDSISerializer (1 of 2)

        public abstract void Read(ProjectReader p);

        public abstract int Write(ProjectWriter p);

        #endregion IDSISerializer


        #region Xml-IO

        public abstract void WriteXml(XmlWriter writer);

        #endregion Xml-IO
    }
}
