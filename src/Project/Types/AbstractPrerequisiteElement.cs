/*
 * Base for prerequisite elements: each reports its element type and implements a binary round trip
 * through ProjectReader and ProjectWriter and an XML one, where Import handles one child element
 * at a time and WriteXml emits the whole element.
 */
using System.Xml;

using EVRALIX.Serialization;

namespace EVRALIX.Project.Types {
    /// <summary>
    /// Common prerequisite element.
    /// </summary>
    public abstract class AbstractPrerequisiteElement : IDSISerializer, EVRALIX.Xml.IXmlReader {

        #region Properties (1)

        /// <summary>
        /// Element type.
        /// </summary>
        ///
        /// <value>
        /// An instance of type PrerequisiteElementType.
        /// </value>
        public abstract Prerequisites.PrerequisiteElementType ElementType { get; }
        #endregion Properties

        #region Methods (4)

        #region IDSISerializable Members

        public abstract void Read(ProjectReader reader);
        /// <summary>
        /// Returns the byte count the element accounts for.
        /// </summary>
        public abstract int Write(ProjectWriter writer);

        #endregion

        #region IXmlReader Members

        public abstract bool Import(EVRALIX.Xml.MlReader reader, string name);

        public abstract void WriteXml(System.Xml.XmlWriter writer, string name);

        #endregion
        #endregion Methods

    }
}
