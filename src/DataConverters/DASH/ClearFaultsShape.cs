/*
 * Models a step that carries a list of fault code strings plus a snapshot used to detect edits.
 * HasLimitedChange compares the list and the snapshot position by position. The snapshot is filled
 * only from "OriginalFaultCode" nodes in NextNodesHandler, because no method here copies the
 * current list into it, and WriteOriginalValues writes it back out. Import fills the current codes
 * from a "DiagFaultTable" node, and WriteXml and CreateXMLLayout emit them under "FaultCodes".
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Xml;
using EVRALIX.Xml;

namespace EVRALIX.DataConverters.DASH
{
    class ClearFaultsShape : DASHShape
    {
        public const string XML_NODE_NAME = "ClearFaultsAdapter";
        /// <summary>
        /// The field initializer gives every instance an empty snapshot, including ones built by
        /// the parameterless constructor.
        /// </summary>
        private List<string> OriginalFaultCodes = new List<string>();

        #region Properties

        public override string TypeName
        {
            get
            {
                return "ClearFaultsAdapter";
            }
        }

        public override string HeaderText
        {
            get
            {
                // For example, NodeID 7 gives "Step 7 (Clear Faults)".
                return "Step " + this.NodeID.ToString() + " (Clear Faults)";
            }
        }

        public override string DescriptionText
        {
            get
            {
                // Lists each code on its own CRLF line, with one leading space, under "Fault
                // Codes:". With no codes, the result is just the heading.
                StringBuilder builder = new StringBuilder();
                builder.Append("Fault Codes:");
                foreach (string FaultCode in FaultCodes)
                {
                    builder.AppendFormat("\r\n {0}", FaultCode);
                }
                return builder.ToString();
            }
        }

        public override DASHShapeType ShapeType => DASHShapeType.ClearFaultsShape;

        public List<string> FaultCodes { get; set; }

        public override bool HasLimitedChange
        {
            // True if the base reports a change, or the lists differ in length or at any index.
            // Reordering or a case difference counts as a change.
            get
            {
                if (base.HasLimitedChange)
                {
                    return true;
                }
                if (this.FaultCodes.Count != this.OriginalFaultCodes.Count)
                {
                    return true;
                }
                // The counts match here, so the same index is valid in both lists.
                for (int idx = FaultCodes.Count - 1; idx >= 0; idx--)
                {
                    if (this.FaultCodes[idx] != this.OriginalFaultCodes[idx])
                    {
                        return true;
                    }
                }
                return false;
            }
        }

        #endregion

        #region Contructors

        public ClearFaultsShape() => this.FaultCodes = new List<string>();

        public ClearFaultsShape(int _NodeID) : base(_NodeID)
        {
            this.FaultCodes = new List<string>();
            this.OriginalFaultCodes.Clear();
        }

        public ClearFaultsShape(List<string> _FaultCodes, int _NodeID) : base(_NodeID)
        {
            this.FaultCodes = new List<string>();
            this.OriginalFaultCodes.Clear();
            // The input is copied rather than kept. With any codes given and an empty snapshot,
            // HasLimitedChange returns true.
            this.FaultCodes.AddRange(_FaultCodes);
        }

        #endregion

        #region Methods

        public void AddFaultCodeClearingOriginal(string newCode)
        {
            // After this call the snapshot is empty and the list has at least one code. The counts
            // then differ, so HasLimitedChange returns true.
            this.FaultCodes.Add(newCode);
            this.OriginalFaultCodes.Clear();
        }

        public override void WriteXml(XmlWriter writer)
        {
            base.WriteXml(writer);
            // Codes are written as "string" children of one "FaultCodes" element, after the base
            // content.
            writer.WriteStartElement("FaultCodes");

            foreach (string faultCode in this.FaultCodes)
            {
                writer.WriteElementString("string", faultCode);
            }

            writer.WriteEndElement();
        }

        public override void CreateXMLLayout(StringBuilder builder, int Level)
        {
            base.CreateXMLLayout(builder, Level);
            builder.Append("\r\n");
            if (Level > 0)
            {
                // Two tabs per level. At Level 1 the tags get two tabs and each code four. At
                // Level 0 the tags get none, but the codes still get two.
                builder.Append("".PadRight(Level * 2, (char)9));
            }
            builder.Append("<FaultCodes>");
            foreach (string faultCode in this.FaultCodes)
            {
                builder.Append("\r\n");
                builder.Append("".PadRight((Level + 1) * 2, (char)9));
                builder.Append(String.Format("<string>{0}</string>", faultCode));
            }
            builder.Append("\r\n");
            if (Level > 0)
            {
                builder.Append("".PadRight(Level * 2, (char)9));
            }
            builder.Append("</FaultCodes>");
            return;
        }

        #region Serialization Methods

        /// <summary>
        /// Written as "OriginalFaultCode", the name NextNodesHandler reads back.
        /// </summary>
        protected override void WriteOriginalValues(XmlWriter writer)
        {
            base.WriteOriginalValues(writer);
            foreach (string faultCode in this.OriginalFaultCodes)
            {
                writer.WriteElementString("OriginalFaultCode", faultCode);
            }
        }

        public override bool NextNodesHandler(MlReader reader, string NodeName)
        {
            // The base handles a node first. Only unhandled nodes reach the "OriginalFaultCode"
            // check.
            if (base.NextNodesHandler(reader, NodeName))
            {
                return true;
            }
            #region OriginalFaultCode
            if (NodeName == "OriginalFaultCode")
            {
                string newValue = reader.ReadStringData(NodeName);
                // Null or empty values are dropped, but the node is still consumed.
                if (!String.IsNullOrEmpty(newValue))
                {
                    this.OriginalFaultCodes.Add(newValue);
                }
                return true;
            }
            #endregion
            return false;
        }

        public override bool Import(MlReader reader, string NodeName)
        {
            #region External Attribute
            if (NodeName == "DiagFaultTable")
            {
                // Children of this node are routed to ImportFaultCodes, and the node is reported
                // as handled either way.
                reader.ImportElements(this.ImportFaultCodes, NodeName, "FaultCodes");
                return true;
            }
            #endregion
            return base.Import(reader, NodeName);
        }

        private bool ImportFaultCodes(MlReader reader, string NodeName)
        {
            #region FaultCode Element
            if (NodeName == "FaultCode")
            {
                // No empty check here, unlike NextNodesHandler, so the value is appended as read.
                this.FaultCodes.Add(reader.ReadStringData(NodeName));
                return true;
            }
            #endregion
            return false;
        }

        public override DASHShape Clone()
        {
            ClearFaultsShape clone = new ClearFaultsShape();
            this.UpdateBaseClassClone(clone);
            // This copies only the current codes. OriginalFaultCodes is not transferred by this
            // method.
            clone.FaultCodes.AddRange(this.FaultCodes);
            return clone;
        }

        #endregion

        #endregion
    }
}
