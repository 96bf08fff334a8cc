/*
 * Models a step that holds a list of fault code strings plus a snapshot of that list, used to
 * detect edits. SaveOriginalValues copies the current codes into the snapshot, and
 * HasLimitedChange compares the two position by position. WriteOriginalValues and NextNodesHandler
 * store and restore the snapshot as "OriginalFaultCode" elements. Import fills the current codes
 * from the "FaultCode" entries of a "DiagFaultTable" node, while WriteXml and CreateXMLLayout emit
 * them under "FaultCodes".
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Xml;
using EVRALIX.Xml;

namespace EVRALIX.DataConverters.DASH
{
    class ClearFaultFilters : DASHShape
    {
        public const string XML_NODE_NAME = "ClearFaultFiltersAdapter";
        /// <summary>
        /// Snapshot of FaultCodes used by HasLimitedChange. Every constructor starts it empty, and
        /// only SaveOriginalValues and NextNodesHandler fill it.
        /// </summary>
        private List<string> OriginalFaultCodes;

        #region Properties

        public override string TypeName
        {
            get
            {
                return "ClearFaultFiltersAdapter";
            }
        }

        public override string HeaderText
        {
            get
            {
                // For example, NodeID 3 gives "Step 3 (Clear Fault Filters)".
                return "Step " + this.NodeID.ToString() + " (Clear Fault Filters)";
            }
        }

        public override string DescriptionText
        {
            get
            {
                // Each code goes on its own CRLF line after the heading, with one leading space.
                // An empty list yields just "Fault Codes:".
                StringBuilder builder = new StringBuilder();
                builder.Append("Fault Codes:");
                foreach (string FaultCode in FaultCodes)
                {
                    builder.AppendFormat("\r\n {0}", FaultCode);
                }
                return builder.ToString();
            }
        }

        public override DASHShapeType ShapeType => DASHShapeType.ClearFaultFilters;

        public List<string> FaultCodes { get; set; }

        public override bool HasLimitedChange
        {
            // Reports a change if the base does, or if the lists differ in length or at any index.
            // The same codes in a new order count as a change, and the string comparison is
            // case-sensitive.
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
                // The counts are equal at this point, so indexing the snapshot with the same index
                // stays in range.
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

        public ClearFaultFilters()
        {
            this.FaultCodes = new List<string>();
            this.OriginalFaultCodes = new List<string>();
        }

        public ClearFaultFilters(int _NodeID)
            : base(_NodeID)
        {
            this.FaultCodes = new List<string>();
            this.OriginalFaultCodes = new List<string>();
        }

        public ClearFaultFilters(List<string> _FaultCodes, int _NodeID)
            : base(_NodeID)
        {
            this.FaultCodes = new List<string>();
            this.OriginalFaultCodes = new List<string>();
            // The codes are copied into a new list, so later edits to the caller's list do not
            // reach this shape. With a non-empty input and an empty snapshot, HasLimitedChange
            // returns true until SaveOriginalValues runs.
            this.FaultCodes.AddRange(_FaultCodes);
        }

        #endregion

        #region Methods

        public void AddFaultCode(string newCode)
        {
            // Only the current list changes. The snapshot is untouched, so the new code shows up
            // as a change.
            this.FaultCodes.Add(newCode);
            return;
        }

        public override void SaveOriginalValues()
        {
            base.SaveOriginalValues();
            // Clearing first makes repeated calls replace the snapshot rather than append to it.
            this.OriginalFaultCodes.Clear();
            foreach (string faultCode in this.FaultCodes)
            {
                this.OriginalFaultCodes.Add(faultCode);
            }
        }

        public override void WriteXml(XmlWriter writer)
        {
            base.WriteXml(writer);
            // All codes go inside one "FaultCodes" element as "string" children, after whatever
            // the base writes.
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
                // Indentation uses two tab characters per level. At Level 2 the tags get four tabs
                // and each code six. At Level 0 the tags get none, but the codes still get two.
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
            // The base class gets first chance at each node. Only nodes it declines are checked
            // for "OriginalFaultCode".
            if (base.NextNodesHandler(reader, NodeName))
            {
                return true;
            }
            #region OriginalFaultCode
            if (NodeName == "OriginalFaultCode")
            {
                string newValue = reader.ReadStringData(NodeName);
                // Null or empty values are skipped, but the node is still reported as handled.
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
                // Each child element of this node is passed to ImportFaultCodes. The node is
                // reported as handled whatever it contains.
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
                // Unlike NextNodesHandler, there is no empty check here, so whatever
                // ReadStringData returns is appended.
                this.FaultCodes.Add(reader.ReadStringData(NodeName));
                return true;
            }
            #endregion
            return false;
        }

        public override DASHShape Clone()
        {
            ClearFaultFilters clone = new ClearFaultFilters();
            this.UpdateBaseClassClone(clone);
            // Only the current codes are copied here. This method does not copy
            // OriginalFaultCodes.
            clone.FaultCodes.AddRange(this.FaultCodes);
            return clone;
        }

        #endregion

        #endregion
    }
}
