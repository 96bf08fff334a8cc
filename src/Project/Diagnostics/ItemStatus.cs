/*
 * Holds one project item's ID and solve status and moves them between a binary project stream, a
 * separate embedded binary layout, and XML. Each binary writer emits a version header, then tagged
 * values, then an end marker, and the matching reader consumes the header and loops over tag bytes
 * until it meets that marker. The embedded pair uses the same layout with its own tag codes and
 * version constant. XML loading sets the fields from attributes of the current element and from
 * matching child node names.
 */
using EVRALIX.DataConverters;
using EVRALIX.Serialization;
using EVRALIX.Xml;
using System;

namespace EVRALIX.Project.Diagnostics
{
    // Status of a single project item.
    public class ItemStatus : IDSISerializer, IXmlReader, IXmlReaderPreProcess, IDSIEmbeddedSerializer
    {
        // The version of project project format
        private static readonly short FILEVER = 5;

        /// <summary>
        /// Header version written by WriteEmbeddedFormat, declared separately from FILEVER.
        /// </summary>
        private static readonly short EmbeddedFILEVER = 5;

        public int Item_ID { get; set; }
        public Status Status { get; set; }

        public ItemStatus()
        {
            SetDefaults();
        }

        public void SetDefaults()
        {
            // -1 remains the ID whenever no ID tag or Item_ID node is ever read.
            Item_ID = -1;
            Status = Status.WaitForSolve;
        }

        // IDSISerializer
        public void Read(ProjectReader reader)
        {
            reader.ReadHeaderFormat();
            while (true)
            {
                // Each pass reads one tag byte, and a value is read only for a known tag, so an
                // unrecognised code is consumed as a single byte.
                Byte code = reader.ReadByte();
                switch (code)
                {
                    case 119:
                        Item_ID = reader.ReadInt32();
                        break;
                    case 120:
                        // Status travels as one byte holding its underlying value, matching the
                        // (Byte) cast in Write.
                        Status = (Status)reader.ReadByte();
                        break;
                    case 121:
                        // Code 121 is the end marker Write emits last, and it is the only way out
                        // of this loop.
                        return;
                    default:
                        break;
                }
            }
        }

        public int Write(ProjectWriter writer)
        {
            writer.WriteHeaderFormat(FILEVER);
            int size = 0;
            // size adds up the byte counts returned by each writer call, in the same tag order
            // that Read expects.
            size += writer.Write(119, Item_ID);
            size += writer.Write(120, (Byte)Status);
            size += writer.Write(121, ExclamationPoint.ExpectedEOA);
            return size;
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
                    // The embedded codes 124–126 differ from 119–121, so a stream from Write
                    // matches none of these cases except by coincidence.
                    case 124:
                        Item_ID = reader.ReadInt32();
                        break;
                    case 125:
                        Status = (Status)reader.ReadByte();
                        break;
                    case 126:
                        return;
                    default:
                        break;
                }
            }
        }

        public int WriteEmbeddedFormat(ProjectWriter writer)
        {
            writer.WriteHeaderFormat(EmbeddedFILEVER);
            int size = 0;
            size += writer.Write(124, Item_ID);
            size += writer.Write(125, (Byte)Status);
            size += writer.Write(126, ExclamationPoint.ExpectedEOA);
            return size;
        }

        // IXmlReader
        bool IXmlReader.Import(MlReader reader, string NodeName)
        {
            do {
                // Returns true on the first node name it does not handle, leaving that node to the
                // caller, and returns false once the reader has no more data.
                if (String.Equals(NodeName, "Item_ID"))
                {
                    // The XML text is resolved to an integer ID through the project loader rather
                    // than parsed here.
                    Item_ID = ProjectLoader.loader.FindItemIntID(reader.Read(NodeName));
                }
                else if (String.Equals(NodeName, "Status"))
                {
                    Status = StatusClass.FromStringValue(reader.Read(NodeName));
                }
                else
                    return true;

            } while(reader.NextData());

            return false;
        }

        // IXmlReaderPreProcess
        public void InitializeReader(MlReader reader)
        {
            int value;
            System.Xml.XmlReader xmlReader = reader.GetXmlReader();

            String strValue = xmlReader.GetAttribute("version");
            // Each attribute is applied only when present and non-empty, and a version value that
            // fails int parsing leaves Item_ID unchanged.
            if (!String.IsNullOrEmpty(strValue))
            {
                if (int.TryParse(strValue, out value))
                {
                    Item_ID = value;
                }
            }
            strValue = xmlReader.GetAttribute("id");
            if (!String.IsNullOrEmpty(strValue))
            {
                Status = StatusClass.FromStringValue(strValue);
            }
        }
    }
}
