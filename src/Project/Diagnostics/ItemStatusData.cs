/*
 * Holds a status method and a list of per-item statuses, and serializes them with the same header,
 * tag and end-marker scheme as ItemStatus. Write emits the method byte, passes the list to the
 * writer's list helper, then writes the end marker. Read loops over tag bytes until that marker
 * and hands the list to ReadList<ItemStatus>. The embedded pair mirrors this with its own codes
 * and embedded list helpers. XML import sets the method and appends one ItemStatus per ItemStatus
 * node.
 */
using EVRALIX.Serialization;
using EVRALIX.Xml;
using System;
using System.Collections.Generic;

namespace EVRALIX.Project.Diagnostics
{
    // This class presents a collection of ItemStatus classes.
    public class ItemStatusData : IDSISerializer, IXmlReader, IDSIEmbeddedSerializer
    {
        // The version of project project format
        private static readonly short FILEVER = 5;

        private static readonly short EmbeddedFILEVER = 5;

        public StatusMethod StatusMethod { get; set; }
        public List<ItemStatus> ItemStatuses { get; set; }

        public ItemStatusData()
        {
            SetDefaults();
        }

        public void SetDefaults()
        {
            StatusMethod = StatusMethod.StatusByItem;
            // An empty list is created here so that Import can Add to it, while both binary
            // readers replace the list outright.
            ItemStatuses = new List<ItemStatus>();
        }

        // IDSISerializer
        public void Read(ProjectReader reader)
        {
            reader.ReadHeaderFormat();
            while (true)
            {
                Byte code = reader.ReadByte();
                switch (code)
                {
                    case 117:
                        StatusMethod = (StatusMethod)reader.ReadByte();
                        break;
                    case 118:
                        // This replaces the whole list, so any items added earlier are dropped.
                        ItemStatuses = reader.ReadList<ItemStatus>();
                        break;
                    case 119:
                        // In this loop 119 is the end marker, although in ItemStatus it tags
                        // Item_ID; codes are matched only inside each class's own loop.
                        return;
                    default:
                        break;
                }
            }
        }

        public int Write(ProjectWriter writer)
        {
            int size = 0;
            writer.WriteHeaderFormat(FILEVER);
            size += writer.Write(117, (Byte)StatusMethod);
            size += writer.WriteList<ItemStatus>(ItemStatuses);
            size += writer.Write(119, ExclamationPoint.ExpectedEOA);
            // The returned count adds a fixed 6 to the summed writer results, and
            // WriteEmbeddedFormat adds the same constant.
            return 6 + size;
        }

        // IDSIEmbeddedSerializer
        public void ReadEmbeddedFormat(ProjectReader reader)
        {
            reader.ReadHeaderFormat();
            while (true)
            {
                Byte code = reader.ReadByte();
                switch (code)
                {
                    // Embedded codes 115–117 are separate from the 117–119 used by Read.
                    case 115:
                        StatusMethod = (StatusMethod)reader.ReadByte();
                        break;
                    case 116:
                        ItemStatuses = reader.ReadEmbeddedList<ItemStatus>();
                        break;
                    case 117:
                        return;
                    default:
                        break;
                }
            }
        }

        public int WriteEmbeddedFormat(ProjectWriter writer)
        {
            int size = 0;
            writer.WriteHeaderFormat(EmbeddedFILEVER);
            size += writer.Write(115, (Byte)StatusMethod);
            size += writer.WriteEmbeddedList<ItemStatus>(ItemStatuses);
            size += writer.Write(117, ExclamationPoint.ExpectedEOA);
            return 6 + size;
        }

        // IXmlReader
        bool IXmlReader.Import(MlReader reader, string NodeName)
        {
            do {
                if (String.Equals(NodeName, "StatusMethod"))
                {
                    StatusMethod = StatusMethodClass.FromStringValue(reader.Read(NodeName));
                }
                else if (String.Equals(NodeName, "ItemStatus"))
                {
                    // Each ItemStatus node becomes a new object via ReadClassData and is appended,
                    // so repeated nodes accumulate in document order on top of any existing
                    // entries.
                    ItemStatuses.Add(reader.ReadClassData<ItemStatus>(NodeName));
                }
                else
                    return true;

            } while(reader.NextData());

            // A false result means the reader ran out of data before meeting a node this class
            // does not handle.
            return false;
        }
    }
}
