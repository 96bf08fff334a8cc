/*
 * Holds a coverage prerequisite, an optional failure ID plus a coverage status, and stores it in
 * two formats. The binary form is a version short, a presence flag, the failure ID when present,
 * then the status as one byte, and Read must consume fields in exactly the order Write emits them.
 * The XML form wraps optional FAILURE_ID or FID children and a STATUS child in one named element,
 * and Import is fed those children by name one at a time.
 */
using System.Xml;

using EVRALIX.Serialization;

namespace EVRALIX.Project.Types {
    /// <summary>
    /// Common coverage prerequisite element.
    /// 
    /// </summary>
    internal class CoveragePrerequisite : AbstractPrerequisiteElement {

        #region Fields (1)

        /// <summary>
        /// File format version.
        /// </summary>
        private static readonly short FILEVER = 1;
        #endregion Fields

        #region Properties (3)

        /// <summary>
        /// Element type.
        /// </summary>
        ///
        /// <value>
        /// An instance of type PrerequisiteElementType.
        /// </value>
        public override Prerequisites.PrerequisiteElementType ElementType {
            get { return Prerequisites.PrerequisiteElementType.CoveragePrequiste; }
        }

        public Prerequisites.PrerequisiteFailureID FailureID { get; set; }

        public Prerequisites.PrerequisiteCoverageStatus Status { get; set; }
        #endregion Properties

        #region Constructors (1)

        /// <summary>
        /// Initializes a new instance of the CoveragePrerequisite class.
        /// 
        /// </summary>
        public CoveragePrerequisite() {
            // A null ID means neither format stores one; the binary flag is written as false
            // instead.
            FailureID = null;

            // Also kept when an imported STATUS string fails to parse.
            Status = Prerequisites.PrerequisiteCoverageStatus.ProvenGood;
        }
        #endregion Constructors

        #region Methods (4)

        #region IDSISerializable Member

        public override void Read(ProjectReader reader) {
            // The version is read so the stream advances, but no branch depends on it.
            short fileVersion = reader.ReadInt16();

            {
                // Only a true flag is followed by a serialized ID; otherwise FailureID keeps its
                // current value.
                if(reader.ReadBoolean() == true) {
                    FailureID = reader.ReadObject<Prerequisites.PrerequisiteFailureID>();
                }
            }

            Status = (Prerequisites.PrerequisiteCoverageStatus)reader.ReadByte();
        }

        /// <summary>
        /// Write coverage prerequisite contents to a binary file.
        /// 
        /// </summary>
        /// <param name="writer">
        /// Project writer
        /// </param>
        public override int Write(ProjectWriter writer) {
            short fileVersion = FILEVER;

            writer.WriteInt16(fileVersion);
            
            // Counts the two-byte version; the flag and status bytes are added at return.
            int elementLength = sizeof(short);

            if (FailureID == null){
                writer.WriteBoolean(false);
            }else
            { 
                writer.WriteBoolean(true);

                {
                    Prerequisites.PrerequisiteFailureID failureID = FailureID;

                    {
                        // Adds however many bytes the ID itself reports writing.
                        elementLength += failureID.Write( writer);
                    }
                }
            }

            writer.WriteByte((byte)Status);

            // Example: with no failure ID the result is 2 + 1 + 1 = 4; with an ID whose Write
            // returns 6 it is 10.
            return sizeof(byte) * 2 + elementLength;
        }
        #endregion

        #region IXmlReader Member

        /// <summary>
        /// Load coverage prerequisite contents from a text-based file.
        /// </summary>
        /// <param name="reader"></param>
        /// <param name="name"></param>
        /// <returns></returns>
        public override bool Import(EVRALIX.Xml.MlReader reader, string name) {
            switch(name) {
                case "FAILURE_ID":
                    {
                        // The numeric ID is read from the element text.
                        int failureID = int.Parse(reader.ReadElementContentString(name));

                        // Both FAILURE_ID and FID replace FailureID, so if both appear the later
                        // child wins; int.Parse throws on non-numeric or out-of-range text.
                        FailureID = new Prerequisites.PrerequisiteFailureID(Prerequisites.FailureIDType.Failure, failureID);
                    }
                    break;
                case "FID":
                    {
                        int failureID = int.Parse(reader.ReadElementContentString(name));

                        FailureID = new Prerequisites.PrerequisiteFailureID(Prerequisites.FailureIDType.FID, failureID);
                    }
                    break;
                case "STATUS": {
                    Prerequisites.PrerequisiteCoverageStatus coverageStatus;

                    // An unrecognized status string is ignored and the previous Status stays.
                    if(Prerequisites.PrerequisiteCoverageStatusClass.TryParseStringValue(reader.ReadElementContentString(name), out coverageStatus) == true) {
                        Status = coverageStatus;
                    }
                }
                    break;
                default:
                    // Returns without reading the element, telling the caller the name was not
                    // handled.
                    return false;
            }
            
            return true;
        }

        /// <summary>
        /// Write coverage prerequisite contents to a text-based file.
        /// </summary>
        /// <param name="writer"></param>
        /// <param name="name"></param>
        public override void WriteXml(System.Xml.XmlWriter writer, string name) {
            writer.WriteStartElement(name);

            {
                Prerequisites.PrerequisiteFailureID failureID = FailureID;

                if(failureID != null) {
                    // Any ID type other than Failure is written as FID, and Import reads FID back
                    // as FailureIDType.FID.
                    if(failureID.IDType == Prerequisites.FailureIDType.Failure) {
                        writer.WriteElementString("FAILURE_ID", failureID.ID.ToString());
                    } else {
                        writer.WriteElementString("FID", failureID.ID.ToString());
                    }
                }
            }

            // STATUS is always written, even when no failure ID exists.
            writer.WriteElementString("STATUS", Prerequisites.PrerequisiteCoverageStatusExtensions.GetStringValue(Status));

            writer.WriteEndElement();
        }
        #endregion
        #endregion Methods

    }
}
