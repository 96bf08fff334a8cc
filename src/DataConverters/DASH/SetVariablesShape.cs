/*
 * Models a DASH shape that assigns values to a list of variables and tracks whether those
 * assignments changed since a saved snapshot. ParseVariables reads assignments either from
 * shorthand key|value lines or from XML, telling them apart by a leading '<'. Both paths build a
 * new shape with the current node ID and append it to the caller's list only when it holds any
 * assignment. During XML import, KeyValuePair nodes inside SetVariableAssignments fill the live
 * list. Those routed through NextNodesHandler fill the snapshot that HasLimitedChange compares
 * against.
 */
using System;
using System.Collections.Generic;
using System.Text;

using EVRALIX.Xml;
using System.Xml;

namespace EVRALIX.DataConverters.DASH
{
    internal class SetVariablesShape : DASHShape, IXmlReader
    {
        public const string XML_NODE_NAME = PublicConstants.NodeName.SetVariablesShape;
        /// <summary>
        /// Snapshot of AssignmentList, taken by SaveOriginalValues or read back by
        /// NextNodesHandler; Clone leaves it empty.
        /// </summary>
        private List<Variable> OriginalAssignmentList;

        #region DASHShape Overrides

        public override string TypeName
        {
            get { return PublicConstants.NodeName.SetVariablesShape; }
        }

        public override string HeaderText
        {
            get { return $"ID: {NodeID}"; }
        }

        public override string DescriptionText
        {
            get
            {
                StringBuilder desc = new StringBuilder("Assign Variable values:");

                foreach (var kvp in AssignmentList)
                {
                    // Each entry adds a tab-indented line under the heading, e.g. a variable x set
                    // to 5 adds "\n\tx: 5".
                    desc.Append($"\n\t{kvp.Key}: {kvp.Value}");
                }

                return desc.ToString();
            }
        }

        public override DASHShapeType ShapeType
        {
            get { return DASHShapeType.SetVariablesShape; }
        }

        public override bool HasLimitedChange
        {
            get 
            {
                if (base.HasLimitedChange) return true;

                // A different count, or a mismatch at any position, counts as a change, so the
                // same assignments in a different order also report true.
                if (AssignmentList.Count != OriginalAssignmentList.Count) return true;

                for (int ptr = AssignmentList.Count - 1; ptr >= 0; --ptr)
                {
                    if (AssignmentList[ptr] != OriginalAssignmentList[ptr]) return true;
                }

                return false;
            }
        }

        #endregion DASHShape Overrides

        #region Properties

        public List<Variable> AssignmentList { get; private set; }

        #endregion Properties

        #region Constructors

        public SetVariablesShape()
        {
            this.AssignmentList = new List<Variable>();
            this.OriginalAssignmentList = new List<Variable>();
        }

        public SetVariablesShape(int nodeId)
            : base(nodeId)
        {
            this.AssignmentList = new List<Variable>();
            this.OriginalAssignmentList = new List<Variable>();
        }

        #endregion Constructors

        public override void SaveOriginalValues()
        {
            base.SaveOriginalValues();
            // Clearing first stops the snapshot from accumulating entries across repeated saves;
            // each entry is stored as the result of its Clone().
            this.OriginalAssignmentList.Clear();
            foreach (var kvp in AssignmentList)
            {
                this.OriginalAssignmentList.Add(kvp.Clone());
            }
        }

        /// <summary>
        /// Parses into a new SetVariablesShape appended to shapes rather than into this instance;
        /// nodeID is passed by reference so the caller's counter reflects any ID consumed.
        /// </summary>
        public void ParseVariables(List<DASHShape> shapes, string variables, ref int nodeID)
        {
            // Trimming lets whitespace before an XML '<' still select the XML parser.
            variables = variables.Trim();

            if (variables.StartsWith("<"))
            {
                ParseXmlVariables(shapes, variables, ref nodeID);
            }
            else
            {
                ParseShorthandVariables(shapes, variables, ref nodeID);
            }
        }

        private void ParseShorthandVariables(List<DASHShape> shapes, string variables, ref int nodeID)
        {
            // Carriage returns become '!' separators and line feeds are dropped, so "a|1\r\nb|2"
            // becomes "a|1!b|2" and splits into two tokens. With bare line feeds, "a|1\nb|2"
            // becomes "a|1b|2", which has three '|' parts and is skipped. A literal '!' inside a
            // line also splits it.
            string v = variables.Replace('\r', '!').Replace("\n", string.Empty);

            string[] setVarTokens = v.Split(new char[] { '!' }, StringSplitOptions.RemoveEmptyEntries);
            char[] peqDelimiter = new char[] { '|' };

            SetVariablesShape setVarShape = new SetVariablesShape(nodeID);

            for (int i = 0; i < setVarTokens.Length; i++)
            {
                string token = setVarTokens[i];

                if (!string.IsNullOrEmpty(token))
                {
                    string[] tokens = token.Split(peqDelimiter, StringSplitOptions.None);

                    string key = null;
                    string value = null;

                    // Only tokens with exactly one '|' are used; other part counts fall through
                    // the switch, and entries whose trimmed key or value is empty are also
                    // dropped.
                    switch (tokens.Length)
                    {
                        case 2:
                            key = tokens[0].Trim();
                            value = tokens[1].Trim();

                            if (!string.IsNullOrEmpty(key))
                            {
                                if (!string.IsNullOrEmpty(value))
                                {
                                    setVarShape.AssignmentList.Add(new Variable(key, value));
                                }
                            }
                            break;
                    }
                }
            }

            // An empty result adds no shape and leaves nodeID unchanged.
            if (setVarShape.AssignmentList.Count > 0)
            {
                shapes.Add(setVarShape);
                ++nodeID;
            }
        }

        private void ParseXmlVariables(List<DASHShape> shapes, string xml, ref int nodeID)
        {
            string v = string.Concat("\r\n", xml, string.Empty);

            SetVariablesShape setVarShape = MlReader.LoadDetailType<SetVariablesShape>("MultiLingualSetVariDASHHelp", v, null);

            // The post-increment assigns the current ID and advances the counter even when the
            // shape is empty and not added.
            setVarShape.NodeID = nodeID++;

            if (setVarShape.AssignmentList.Count > 0)
            {
                shapes.Add(setVarShape);
            }
        }

        #region Output Methods

        public override void CreateXMLLayout(XmlWriter writer)
        {
            base.CreateXMLLayout(writer);

            // All assignments go inside one SetVariableAssignments element after the base content,
            // the same element Import recognises when reading back.
            writer.WriteStartElement(PublicConstants.NodeName.SetVariableAssignments);

            foreach (var assignment in this.AssignmentList)
            {
                assignment.WriteXml(writer);
            }

            writer.WriteEndElement();
        }

        /// <summary>
        /// For indent 1, the header and closing brace get two leading spaces and each assignment is
        /// passed (1 + 1) * 2 = 4; an indent of 0 or less adds no leading spaces.
        /// </summary>
        public override void CreateXMLLayout(StringBuilder sb, int indent)
        {
            sb.Append("\n");
            if (indent > 0)
            {
                sb.Append(new string(' ', indent * 2));
            }

            sb.Append("SetVariableAssignments {\n");
            for (int i = 0, count = this.AssignmentList.Count; i < count; i++)
            {
                this.AssignmentList[i].AppendTo(sb, (indent + 1) * 2);
            }
            sb.Append("\n");
            if (indent > 0)
            {
                sb.Append(new string(' ', indent * 2));
            }
            sb.Append("}\n");
        }

        #endregion Output Methods

        #region Input Methods

        public override bool Import(MlReader reader, string NodeName)
        {
            bool retVal = false;

            switch (NodeName)
            {
                case PublicConstants.NodeName.SetVariableAssignments:
                    // Child nodes of this element are handed to ImportAssignments, which fills
                    // AssignmentList.
                    reader.ImportElements(this.ImportAssignments, NodeName, PublicConstants.NodeName.SetVariableAssignments);
                    retVal = true;
                    break;
                default:
                    retVal = base.Import(reader, NodeName);
                    break;
            }

            return retVal;
        }

        private bool ImportAssignments(MlReader reader, string NodeName)
        {
            bool retVal = true;

            switch (NodeName)
            {
                case PublicConstants.NodeName.KeyValuePair:
                    string key = reader.GetAttribute("key");
                    string value = reader.GetAttribute("value");
                    this.AssignmentList.Add(new Variable(key, value));
                    break;
                default:
                    // Any other child node returns false, reporting it as not handled.
                    retVal = false;
                    break;
            }

            return retVal;
        }

        public override bool NextNodesHandler(MlReader r, string node)
        {
            // The base handler gets the first chance at the node; only the nodes it declines are
            // considered here.
            bool retVal = base.NextNodesHandler(r, node);

            if (retVal)
                return true;

            switch (node)
            {
                case PublicConstants.NodeName.KeyValuePair:
                    string key = r.GetAttribute("key");
                    string value = r.GetAttribute("value");

                    // KeyValuePair nodes reaching this handler go to the snapshot rather than the
                    // live list, and HasLimitedChange later compares against them.
                    this.OriginalAssignmentList.Add(new Variable(key, value));
                    return true;

                default:
                    return false;
            }
        }

        #endregion Input Methods

        protected override void WriteOriginalValues(XmlWriter writer)
        {
            base.WriteOriginalValues(writer);
        }

        public override DASHShape Clone()
        {
            // don't copy the originals
            SetVariablesShape clone = new SetVariablesShape();

            // Because the originals stay empty, the clone reports a limited change as soon as it
            // holds any assignment, until SaveOriginalValues is called on it.
            this.UpdateBaseClassClone(clone);

            foreach (var kvp in this.AssignmentList)
            {
                clone.AssignmentList.Add(kvp.Clone());
            }

            return clone;
        }
    }
}
