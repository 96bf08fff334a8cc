/*
 * Models a decision shape that holds a collection of test conditions and stores them with the base
 * shape data. SaveOriginalValues sets the original-type flag and tells the condition collection to
 * save its original state; TypeChanged and HasLimitedChange then report edits against that point.
 * ScanAttributes and WriteXml round-trip the flag as an "OriginalType" attribute. Import and
 * CreateXMLLayout read and write the conditions under a "TestConditions" element. Clone gives the
 * base state to UpdateBaseClassClone and adds a Copy of each condition.
 */
using System;
using System.Text;
using System.Xml;
using EVRALIX.Xml;

namespace EVRALIX.DataConverters.DASH
{
    internal class DataDecisionShape : DASHShape, IXmlReader
    {
        public const string XML_NODE_NAME = "Data Decision";
        /// <summary>
        /// Stays false until SaveOriginalValues runs or an "OriginalType" attribute parses as true.
        /// Because TypeChanged returns its negation, a newly constructed shape reports a changed
        /// type.
        /// </summary>
        private                                                 bool originalType;

        public   override string                                TypeName
        {
            get { return "Data Decision"; }
        }
        public   override string                                HeaderText
        {
            get { return String.Format("Data Decision<{0}>", NodeID); }
        }
        public   override string                                DescriptionText
        {
            get
            {
                // Every condition gets a ", " prefix, so two conditions "A" and "B" give ", A, B",
                // and an empty collection gives an empty string.
                StringBuilder
                                                                sb = new StringBuilder();
                foreach (TestCondition tc in Conditions)
                    sb.Append(", " + tc.ToString());
                return sb.ToString();
            }
        }

        public   override DASHShapeType                         ShapeType
        {
            get { return DASHShapeType.DataDecisionShape; }
        }
        public   bool
                                                                TypeChanged
        {
            get { return !originalType; }
        }


        public   override bool                                  HasLimitedChange
        {
            get
            {
                // A change in the base shape decides the result first; only otherwise does the
                // condition collection's own change state count.
                if (base.HasLimitedChange) return true;

                return Conditions.HasChanged;
            }
        }



        public   TestConditionCollection                        Conditions { get; private set; }




        public   DataDecisionShape()
        {
            Conditions                                      = new TestConditionCollection();
            originalType                                    = false;
        }

        public   DataDecisionShape(TestConditionCollection _Conditions, string _Name, int _NodeID)
        : base(_Name, _NodeID)
        {
            // A new collection is built from _Conditions instead of keeping the caller's instance
            // as the property value.
            Conditions                                      = new TestConditionCollection(_Conditions);
            originalType                                    = false;
        }



        public   override void                                  SaveOriginalValues()
        {
            base.SaveOriginalValues();
            originalType                                    = true;
            Conditions.SaveOriginal();
        }
        public   override void                                  ScanAttributes(string AttributeName, string AttributeValue)
        {
            base.ScanAttributes(AttributeName, AttributeValue);
            if (AttributeName.Equals("OriginalType"))
            {
                // A value that does not parse as a bool leaves the current flag unchanged.
                if (bool.TryParse(AttributeValue, out bool t))
                    originalType                            = t;
            }
        }
        public   override void                                  WriteXml(XmlWriter writer)
        {
            base.WriteXml(writer);

            writer.WriteAttributeString("OriginalType", originalType.ToString());
        }
        public   override bool                                  Import(MlReader reader, string NodeName)
        {
            // This element is handled before the base class sees it. Any other name goes to the
            // base, and a false result from the base is passed back.
            if (NodeName.Equals("TestConditions"))
            {
                reader.ReadObjectData(Conditions, NodeName);
                return true;
            }
            if (!base.Import(reader, NodeName)) return false;

            return true;
        }
        public   override void                                  CreateXMLLayout(System.Xml.XmlWriter writer)
        {
            base                                            .CreateXMLLayout(writer);
            // The conditions are written after the base content under the same element name that
            // Import reads back.
            Conditions                                      .WriteXml(writer, "TestConditions");
        }
        public   override void                                  CreateXMLLayout(StringBuilder xb, int offset)
        {
            base                                            .CreateXMLLayout(xb, offset);
            Conditions                                      .AppendIndented(xb, offset);
        }

        public   override DASHShape                             Clone()
        {
            DataDecisionShape
                                                                c = new DataDecisionShape();
            // The parameterless constructor gives an empty collection and originalType false, so a
            // clone always reports TypeChanged, whatever the source's state.
            UpdateBaseClassClone(c);

            foreach (TestCondition tc in Conditions)
                c.Conditions.Add(tc.Copy());

            return c;
        }
    }
}
