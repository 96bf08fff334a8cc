/*
 * Holds an ordered list of outcome definitions and moves it between a binary project stream, an
 * embedded binary form and XML. Both binary writers emit a short format marker, an int count, then
 * each item. Both binary readers skip the marker, read the count and take that many items. XML
 * output wraps the items in a "collection" element, while import reads a single item per call.
 */
using System;
using System.Collections.Generic;

using EVRALIX.DataConverters.DASH;
using EVRALIX.Project.Diagnostics;
using EVRALIX.Serialization;
using EVRALIX.Xml;

namespace EVRALIX.Project.Tests.Results
{
    class OutcomeDefinitionCollection : IXmlReader, IDSISerializer, IDSIEmbeddedSerializer
    {
        private List<OutcomeDefinition> _list;

        public int Count { get { return _list.Count; } }
        public OutcomeDefinition this[int index] { get { return _list[index]; } }

        public OutcomeDefinitionCollection()
        {
            _list = new List<OutcomeDefinition>();
        }

        static readonly short FILEVER = 5;
        public void Read(ProjectReader reader)
        {
            // The leading short is read and discarded, so any marker value is accepted and only
            // the count that follows drives the loop.
            reader.ReadShort();
            var version = reader.ReadInt();
            var x = 0;
            while (x < version)
            {
                OutcomeDefinition outcome = reader.ReadObject<OutcomeDefinition>();
                // Null results are skipped, so Count can end up below the stored count.
                if (outcome != null)
                    _list.Add(outcome);

                x++;
            }
        }

        static readonly short EmbeddedFILEVER = 5;
        public void ReadEmbeddedFormat(ProjectReader reader)
        {
            reader.ReadShort();
            var version = reader.ReadInt();
            var x = 0;
            while (x < version)
            {
                OutcomeDefinition outcome = reader.ReadEmbeddedObject<OutcomeDefinition>();
                if (outcome != null)
                    _list.Add(outcome);

                x++;
            }
        }

        public int Write(ProjectWriter writer)
        {
            writer.Write(FILEVER);
            var version = _list.Count;
            int bytes = 0;
            var x = 0;
            writer.Write(version);
            while (x < version)
            {
                bytes += writer.Write(_list[x]);
                x++;
            }

            // Reports a fixed 18 plus the summed item sizes; for example, two items returning 10
            // bytes each give 38.
            return 18 + bytes;
        }

        public int WriteEmbeddedFormat(ProjectWriter writer)
        {
            writer.Write(EmbeddedFILEVER);
            var version = _list.Count;
            int bytes = 0;
            var x = 0;
            writer.Write(version);
            while (x < version)
            {
                // Each element is cast to the embedded interface, so an item that doesn't
                // implement it throws InvalidCastException mid-write.
                bytes += ((IDSIEmbeddedSerializer)_list[x]).WriteEmbeddedFormat(writer);
                x++;
            }

            return 18 + bytes;
        }

        public bool Import(MlReader reader, string name)
        {
            if (name.Equals("collection"))
            {
                var version = 0;
                // The loop body runs exactly once, so each "collection" call adds at most one
                // outcome; any other name returns false.
                while (version < 1)
                {
                    OutcomeDefinition outcome = reader.ReadClassData<OutcomeDefinition>(name);
                    if (outcome != null)
                        _list.Add(outcome);

                    version++;
                }

                return true;
            }

            return false;
        }

        public void WriteXml(System.Xml.XmlWriter writer)
        {
            writer.WriteStartElement("collection");
            var version = _list.Count;
            var x = 0;
            while (x < version)
            {
                // Each outcome writes its own XML, nested inside the collection element.
                _list[x].WriteOutcomeXml(writer);
                x++;
            }

            writer.WriteEndElement();
        }
    }
}
