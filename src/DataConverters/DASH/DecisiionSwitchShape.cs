/*
 * Maps ModifyAction values to and from text, and defines a decision-switch shape whose outgoing
 * paths are stored in a "Paths" element. The helpers parse the four action names without regard to
 * case. They read a value's string, display or description text from attributes on its enum field.
 * The shape round-trips an "OriginalType" flag in the same way as the data decision shape. Import
 * passes "Paths" content to ImportDecisionPaths, which turns each "Path" child into a PathDecision
 * and adds it with AddNextNode. WriteNextNodesXml and AppendNextNodes write the next nodes back
 * out as XML or as indented text.
 */
using System;
using System.Text;
using EVRALIX.Xml;

namespace EVRALIX.DataConverters.DASH
{
    internal static class ModifyActionClass
    {
        /// <summary>
        /// The match ignores case, so "add" sets ma to Add and returns true. An unmatched name
        /// returns false and leaves ma as the caller passed it.
        /// </summary>
        public static bool
                                                                TryParseAction(string s, ref ModifyAction ma)
        {
            if (s.Equals("SetTo", StringComparison.OrdinalIgnoreCase)) ma = ModifyAction.SetTo;
            else if (s.Equals("Add", StringComparison.OrdinalIgnoreCase)) ma = ModifyAction.Add;
            else if (s.Equals("Multiply", StringComparison.OrdinalIgnoreCase)) ma = ModifyAction.Multiply;
            else if (s.Equals("WeightedAvg", StringComparison.OrdinalIgnoreCase)) ma = ModifyAction.WeightedAvg;
            else return false;

            return true;
        }
        public static string
                                                                GetStringValue(this ModifyAction ma)
        {
            // Reflection finds the enum field named by the value and returns the Value of the
            // first StringValueAttribute found. If the field has none, the result is an empty
            // string.
            var attributes = ma.GetType().GetField(ma.ToString()).GetCustomAttributes(typeof(EVRALIX.Enums.StringValueAttribute), true);                        foreach (EVRALIX.Enums.StringValueAttribute attribute in attributes)
                return attribute.Value;
            return "";
        }
        public static string
                                                                GetDisplayValue(this ModifyAction ma)
        {
            // Works like GetStringValue, but reads DisplayValueAttribute.
            var attributes = ma.GetType().GetField(ma.ToString()).GetCustomAttributes(typeof(EVRALIX.Enums.DisplayValueAttribute), true);                        foreach (EVRALIX.Enums.DisplayValueAttribute attribute in attributes)
                return attribute.Value;
            return "";
        }
        public static string
                                                                GetDescriptionValue(this ModifyAction ma)
        {
            // Works like GetStringValue, but returns the Description of the first
            // DescriptionAttribute.
            var attributes = ma.GetType().GetField(ma.ToString()).GetCustomAttributes(typeof(EVRALIX.Enums.DescriptionAttribute), true);                        foreach (EVRALIX.Enums.DescriptionAttribute attribute in attributes)
                return attribute.Description;
            return "";
        }
    }

    internal class DecisionSwitchShape : DASHShape
    {
        public const string XML_NODE_NAME = "Decision Switch";
        /// <summary>
        /// Set to true only by SaveOriginalValues or by a parsed "OriginalType" attribute.
        /// TypeChanged reports the opposite.
        /// </summary>
        private bool                                            originalType;

        public   override string                                TypeName
        {
            get { return "Decision Switch"; }
        }
        public   override string                                HeaderText
        {
            get { return String.Format("Decision Switch<{0}>", NodeID); }
        }
        public   override string                                DescriptionText
        {
            get { return string.Empty; }
        }
        public   override DASHShapeType                         ShapeType
        {
            get { return DASHShapeType.DecisionSwitchShape; }
        }
        public bool
                                                                TypeChanged
        {
            get { return !originalType; }
        }


        public DecisionSwitchShape()
        {
            originalType                                    = false;
        }

        public DecisionSwitchShape(string _Name, int _NodeID)
        : base(_Name, _NodeID)
        {
            originalType                                    = false;
        }



        public   override void                                  SaveOriginalValues()
        {
            base                                            .SaveOriginalValues();
            originalType                                    = true;
        }
        public   override void                                  ScanAttributes(string AttributeName, string AttributeValue)
        {
            base                                            .ScanAttributes(AttributeName, AttributeValue);
            if (AttributeName.Equals("OriginalType"))
            {
                if (bool.TryParse(AttributeValue, out bool t))
                    originalType                            = t;
            }
        }
        public   override void                                  WriteXml(System.Xml.XmlWriter writer)
        {
            base                                            .WriteXml(writer);

            writer                                          .WriteAttributeString("OriginalType", originalType.ToString());
        }
        public   override bool                                  Import(MlReader reader, string NodeName)
        {
            // Only "Paths" is handled here. For every other name, the base class result is
            // returned unchanged.
            if (NodeName.Equals("Paths"))
            {
                // ImportDecisionPaths is supplied as the handler for the content of the Paths
                // element.
                reader                                      .ReadObjectData(ImportDecisionPaths, NodeName);
            }
            else
                return base.Import(reader, NodeName);

            return true;
        }
        public   override void                                  WriteNextNodesXml(System.Xml.XmlWriter writer)
        {
            // Each next node is written inside a single "Paths" element, matching the name Import
            // looks for. The foreach casts each node to PathNode.
            writer.WriteStartElement("Paths");
            foreach (PathNode pm in NextNodes)
                pm.WriteXml(writer);
            writer.WriteEndElement();
        }
        public   override void                                  AppendNextNodes(StringBuilder xb, int offset)
        {
            // Indentation is two spaces per offset level, and nothing is added at offset 0. At
            // offset 2, for example, "Paths{" and "}" get 4 spaces each, and each path receives 6
            // as its offset.
            xb.Append(Environment.NewLine);
            if (offset > 0)
                xb.Append(new string(' ', offset * 2));
            xb.Append("Paths{");
            foreach (PathNode pm in NextNodes)
                pm.AppendTreeText(xb, (offset + 1) * 2);
            xb.Append(Environment.NewLine);
            if (offset > 0)
                xb.Append(new string(' ', offset * 2));
            xb.Append("}");
        }

        private                  bool
                                                                ImportDecisionPaths(EVRALIX.Xml.MlReader reader, string NodeName)
        {
            // Only "Path" children are read; any other name returns false.
            if (NodeName.Equals("Path"))
            {
                DecisionOperator        dec                     = DecisionOperator.DEFAULT;
                // A missing or unknown operator leaves dec at DEFAULT.
                DecisionOperatorClass.TryParseDecisionOperator(reader.GetString("Operator"), ref dec);

                // A DEFAULT path keeps only its target shape; failure, test and value are stored empty
                // and are not read.
                if (dec == DecisionOperator.DEFAULT)
                    AddNextNode(new PathDecision(string.Empty, string.Empty, dec, string.Empty, reader.GetGuid("ShapeId")));
                else
                {
                    // The "Test" attribute supplies the tested value. The arguments follow the
                    // same order as the DEFAULT case: failure, test, operator, value, target
                    // shape.
                    string              FailureID               = reader.GetString("FailureId"),
                                        TestID                  = reader.GetString("TestId"),
                                        Value                   = reader.GetString("Test");
                    Guid                _id                     = reader.GetGuid("ShapeId");
                    AddNextNode(new PathDecision(FailureID, TestID, dec, Value, _id));
                }
            }
            else
                return false;
            return true;
        }

        public   override DASHShape                             Clone()
            {
                // Nothing is added beyond UpdateBaseClassClone. originalType keeps the false value
                // from the constructor, so the clone reports TypeChanged.
                DecisionSwitchShape
                                                                c = new DecisionSwitchShape();
                UpdateBaseClassClone(c);

                return c;
            }
    }
}
