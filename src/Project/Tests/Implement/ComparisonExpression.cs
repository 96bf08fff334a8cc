/*
 * Implements the Expression limit comparison, which hands the pass or fail decision to a callback
 * the caller sets. The binary record is only a version word and the XML form is an empty element,
 * so the callback is never persisted. After loading it stays null until it is assigned again, and
 * Import recognises no elements.
 */
using System;
using EVRALIX.Serialization;
using EVRALIX.Xml;
using System.Xml;
using EVRALIX.Project.Diagnostics;
using EVRALIX.Project.Views;

namespace EVRALIX.Project.Tests.Implement
{
    class ComparisonExpression : LimitComparison, IDSISerializer, IXmlReader
    {
        private static readonly Int16 FILEVER = 0x5;
        /// <summary>
        /// Signature the callback must match: it gets the value under test and reports sourceEqual
        /// through its out parameter.
        /// </summary>
        public delegate bool ComparisonCallback(String vv, out Boolean sourceEqual);

        public override ComparisonType Type
        {
            get { return ComparisonType.Expression; }
        }

        public ComparisonCallback Callback { get; set; }

        public ComparisonExpression()
        {
            Callback = null;
        }


        public override void Read(ProjectReader reader)
        {
			reader.ReadInt16();
        }

        public override int Write(ProjectWriter writer)
        {
            writer.Write(FILEVER);
            return 2;
        }

        public Boolean Import(EVRALIX.Xml.MlReader node, string name)
        {
            return false;
        }

        public override void WriteXml(XmlWriter wri)
        {
            wri.WriteStartElement("Uut_Comparison_Expression");
            wri.WriteEndElement();
        }
        public override bool Compare(string value, out bool sourceEqual)
        {
            sourceEqual = true;
            // Without a callback the comparison fails, and sourceEqual keeps its default of true.
            if (Callback == null)
                return false;
            // The callback's result and its own sourceEqual replace the defaults set above.
            return Callback(value, out sourceEqual);
        }
    }

} // namespace EVRALIX.Project.Tests.Implement
