/*
 * Implements the Exists limit comparison, where a value passes when it is neither null nor empty.
 * Its binary record is only a version word, its XML form is an empty element, and Import
 * recognises no elements.
 */
using System;
using EVRALIX.Serialization;
using EVRALIX.Xml;
using System.Xml;
using EVRALIX.Project.Diagnostics;
using EVRALIX.Project.Views;

namespace EVRALIX.Project.Tests.Implement
{
    class ComparisonExists : LimitComparison, IDSISerializer, IXmlReader
    {
        private static readonly Int16 FILEVER = 0x5;

        public override ComparisonType Type
        {
            get { return ComparisonType.Exists; }
        }

        public ComparisonExists()
        {
        }

        public override void Read(ProjectReader reader)
        {
			// Only the version word is stored, so it is read and discarded to keep the reader
			// aligned.
			reader.ReadInt16();
        }

        public override int Write(ProjectWriter writer)
        {
            writer.Write(FILEVER);
            // The Int16 version word is the whole record, which is 2 bytes.
            return 2;
        }

        public bool Import(EVRALIX.Xml.MlReader node, string name)
        {
            return false;
        }

        public override void WriteXml(System.Xml.XmlWriter wri)
        {
            wri.WriteStartElement("Uut_Comparison_Exists");
            wri.WriteEndElement();
        }
        public override bool Compare(string value, out bool sourceEqual)
        {
            // This check never reports a source match.
            sourceEqual = false;
            return (!string.IsNullOrEmpty(value));
        }
    }
} // namespace EVRALIX.Project.Tests.Implement
