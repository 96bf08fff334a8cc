/*
 * Holds a dimension string and a list of element strings, and moves them through binary and XML
 * forms. Both binary formats share one layout: an Int16 version, the dimension string, an Int32
 * element count, then each element string. The unified and embedded pairs differ only in which
 * version constant they write. For XML, the caller passes node names to Import, which fills
 * Elements through Import_Element; WriteXml writes the same node names back.
 */
using EVRALIX.Serialization;
using EVRALIX.Xml;
using System;
using System.Collections.Generic;

namespace EVRALIX.Project.Types.PrimitiveTypes
{
    [Serializable]
    public class ArrayValue : IDSISerializer, IXmlReader, IDSIEmbeddedSerializer
    {
        /// <summary>
        /// Written ahead of the payload; the read methods discard this value rather than checking
        /// it.
        /// </summary>
        private static readonly short FILEVER = 0;
        private static readonly short EmbeddedFILEVER = 0;

        public string Dimensions { get; set; }

        public List<string> Elements { get; set; }

        public ArrayValue()
        {
            Reset();
        }

        #region Unified Read/Write
        public void Read(ProjectReader reader)
        {
            int i, count = 0;

            // The version is read and dropped with no branching, so the layout must stay identical
            // to what Write produces.
            reader.ReadInt16();

            Dimensions = reader.ReadString();

            count = reader.ReadInt32();

            // Replaces the list, so elements from earlier content are not kept.
            Elements = new List<string>();

            for (i = 0; i < count; i++)
            {
                Elements.Add(reader.ReadString());
            }
        }

        public int Write(ProjectWriter writer)
        {
            int size = 0, i, count;

            //file ver number 
            writer.Write(FILEVER);

            size += writer.Write(Dimensions);

            // Write the array values out
            count = Elements.Count;
            writer.Write(count);

            for (i = 0; i < count; i++)
            {
                size += writer.Write(Elements[i]);
            }

            // The 6 stands for the 2-byte version and the 4-byte count, whose Write results are
            // not added to size; size only sums the string writes.
            return 6 + size;
        }
        #endregion

        public void Reset()
        {
            Dimensions = string.Empty;
            // Guarantees a non-null list for Write and Import_Element; XML import appends to
            // whatever list is already present.
            Elements = new List<string>();
        }

        #region Embedded format support - columns values, arrays, etc.
        public void ReadEmbeddedFormat(ProjectReader reader)
        {
            int i, count = 0;

            reader.ReadInt16();

            Dimensions = reader.ReadString();

            count = reader.ReadInt32();

            Elements = new List<string>();

            for (i = 0; i < count; i++)
            {
                Elements.Add(reader.ReadString());
            }
        }

        public int WriteEmbeddedFormat(ProjectWriter writer)
        {
            int size = 0, i, count;

            //file ver number 
            writer.Write(EmbeddedFILEVER);

            size += writer.Write(Dimensions);

            // Write the array values out
            count = Elements.Count;
            writer.Write(count);

            for (i = 0; i < count; i++)
            {
                size += writer.Write(Elements[i]);
            }

            return 6 + size;
        }

        /// <summary>
        /// Walks the elements from last to first and skips any that fail double.TryParse, so
        /// ["1.5", "x", "2"] sums to 3.5.
        /// </summary>
        public double SumElementValues()
        {
            double doublevalue, sum = 0.0;
            int index;

            index = Elements.Count;

            //converts each element of the array (if double) into odouble and adds to the sum

            while (index-- > 0)
            {
                if (double.TryParse(Elements[index], out doublevalue))
                    sum = sum + doublevalue;
            }

            return sum;
        }
        #endregion

        internal readonly string Error_ElementError = ("brw35o");

        bool IXmlReader.Import(MlReader reader, string NodeName)
        {
            // Returns false for unrecognised node names, so the caller can treat the node as not
            // handled.
            if (NodeName == EDVParser.XmlNames.DimensionRef)
                Dimensions = reader.GetStringValue(NodeName);
            else if (NodeName == EDVParser.XmlNames.ElementRef)
                reader.IterateEach(Import_Element, NodeName, Error_ElementError);
            else
                return false;

            return true;
        }

        /// <summary>
        /// Callback for IterateEach; each value node is appended, which keeps elements in document
        /// order.
        /// </summary>
        private bool Import_Element(MlReader reader, string NodeName)
        {
            if (NodeName == EDVParser.XmlNames.ValueRef)
                Elements.Add(reader.GetStringValue(NodeName));
            else
                return false;

            return true;
        }

        public void WriteXml(System.Xml.XmlWriter w)
        {
            // Uses the same node names Import looks for, so the written XML can be imported again.
            w.WriteElementString(EDVParser.XmlNames.DimensionRef, Dimensions);

            // write each element in array value
            w.WriteStartElement(EDVParser.XmlNames.ElementRef);

            foreach (string elem in Elements)
                w.WriteElementString(EDVParser.XmlNames.ValueRef, elem);

            w.WriteEndElement();
        }
    }
}
