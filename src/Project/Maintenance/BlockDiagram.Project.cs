/*
 * MaintenanceAction holds a maintenance action's type, the integer ID of a design item and an
 * isolated failure probability, with defaults loaded from ResourceArrays. It can be stored in a
 * full binary format or a shorter embedded one, and it can be filled from DASH XML nodes. Each
 * Read method must consume fields in the same order that its matching Write method emits them.
 */
using EVRALIX.DataConverters.DASH;
using EVRALIX.Project.Diagnostics;
using EVRALIX.Serialization;
using EVRALIX.Xml;

namespace EVRALIX.Project.Maintenance
{
    // UID's of design items (components, connections)
    public class MaintenanceAction : IXmlReader, IDSISerializer, IDSIEmbeddedSerializer
    {
        // data
        public MainType type { get; set; }
        public MainType ActionType => type;
        public int DesignItem { get; set; }
        public double IsolatedFailProb { get; set; }

        public MaintenanceAction()
        {
            ResetDefaults();
        }

        public void ResetDefaults()
        {
            // The value goes through a byte cast, which matches the single byte that Write stores
            // for type.
            type = (MainType)(byte)ResourceArrays.GetInt32Element(2);
            IsolatedFailProb = ResourceArrays.GetDoubleElement(6);
            DesignItem = ResourceArrays.GetInt32Element(1);
        }

        #region Serialization

        private static readonly short FILEVER = (short)ResourceArrays.GetInt32Element(5);

        public void Read(ProjectReader reader)
        {
            DBIO.SkipDebugTag(reader);

            // This order must match Write: DesignItem, then type as a byte, then IsolatedFailProb.
            DesignItem = reader.ReadInt32();
            type = (MainType)reader.ReadByte();
            IsolatedFailProb = reader.ReadDouble();
        } // Read

        public int Write(ProjectWriter writer)
        {
            writer.Write(FILEVER);
            writer.Write(DesignItem);
            writer.Write((byte)type);
            writer.Write(IsolatedFailProb);
            // The return value comes from a ResourceArrays lookup and is not computed from the
            // bytes written.
            return ResourceArrays.GetInt32Element(83);
        } // Write

        private static readonly short EmbeddedFILEVER = (short)ResourceArrays.GetInt32Element(5);

        public void ReadEmbeddedFormat(ProjectReader reader)
        {
            DBIO.SkipDebugTag(reader);

            // The embedded format reverses the order of the two fields and omits type, which keeps
            // its existing value.
            IsolatedFailProb = reader.ReadDouble();
            DesignItem = reader.ReadInt32();
        } // ReadEmbeddedFormat

        public int WriteEmbeddedFormat(ProjectWriter writer)
        {
            writer.Write(EmbeddedFILEVER);
            writer.Write(IsolatedFailProb);
            writer.Write(DesignItem);
            return ResourceArrays.GetInt32Element(81);
        }

        #endregion Serialization

        #region DASH XML Read

        bool IXmlReader.Import(MlReader reader, string NodeName)
        {
            if (NodeName == "Execution")
            {
                MainType mainType;
                // An unrecognised Execution value leaves type unchanged, but the node still counts
                // as handled.
                if (MainTypeClass.TryGetByStringValue(reader.AttributeValue(NodeName), out mainType))
                {
                    type = mainType;
                }
            }
            else if (NodeName == "ReplacedItem")
            {
                DesignItem = ProjectLoader.loader.FindItemIntID(reader.AttributeValue(NodeName));
            }
            else if (NodeName == "IsolatedFailProb")
            {
                IsolatedFailProb = XMLHelper.GetDoubleValue(reader, NodeName);
            }
            else
            {
                // Returning false tells the caller that this class does not handle the node.
                return false;
            }
            return true;
        }

        #endregion DASH XML Read
    }
}
