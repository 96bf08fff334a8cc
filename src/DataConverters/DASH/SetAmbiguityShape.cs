/*
 * Holds a diagram node's fault code and ordered list of suspect strings, and tracks whether either
 * differs from a saved snapshot. CreateShape builds a node from a suspect list and adds it to a
 * subfunction's shapes, passing the subfunction's next ID through. SaveOriginalValues fills the
 * snapshot fields and HasLimitedChange compares against them. WriteXml and WriteOriginalValues
 * emit current and original values; ScanAttributes, Import and NextNodesHandler read them back.
 * Clone copies the current values but not the snapshot.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Xml;
using EVRALIX.Xml;


namespace EVRALIX.DataConverters.DASH
{
    class SetAmbiguityShape : DASHShape
    {
        public const string XML_NODE_NAME = "SA";
        /// <summary>
        /// Snapshot fields start empty and are filled by SaveOriginalValues or by reading the
        /// original values back from XML.
        /// </summary>
        private string OriginalFaultCode;
        private List<string> OriginalAmbiguityList;

        public override string TypeName { get { return "SA"; } }
        public override string HeaderText { get { return "DTC Ambiguity : " + NodeID; } }
        public override string DescriptionText
        {
            get
            {
                StringBuilder label = new StringBuilder();

                // With FaultCode "P1" and suspects ["A","B"], the loop below yields "...Test:
                // P1\r<rep/>Suspects: DTC A, DTC B".
                label.AppendFormat("<size width=150>DTC Ambiguity Node \r<rep/>Test: {0}", FaultCode);
                label.Append("\r<rep/>Suspects: ");

                int count = AmbiguityList.Count;
                for (int i = 0; i < count; i++)
                {
                    // The separator goes only before the second and later entries, so there is no
                    // leading comma; an empty list leaves nothing after "Suspects: ".
                    if (i > 0)
                        label.Append(", ");

                    label.AppendFormat("DTC {0}",
                        AmbiguityList[i]);
                }

                return label.ToString();
            }
        }
        public override DASHShapeType ShapeType { get { return DASHShapeType.SetAmbiguityShape; } }
        public override bool HasLimitedChange
        {
            get
            {
                // The count check comes first so the index loop below never reads past the end of
                // OriginalAmbiguityList. The comparison is by position, so ["A","B"] against
                // ["B","A"] counts as a change.
                if (base.HasLimitedChange ||
                FaultCode != OriginalFaultCode ||
                    AmbiguityList.Count != OriginalAmbiguityList.Count)
                {
                    return true;
                }

                for (int i = AmbiguityList.Count - 1; i >= 0; --i)
                {
                    if (AmbiguityList[i] != OriginalAmbiguityList[i])
                    {
                        return true;
                    }
                }

                return false;
            }
        }

        public string FaultCode { get; set; }
        public List<string> AmbiguityList { get; private set; }

        public SetAmbiguityShape()
        {
            FaultCode = string.Empty;
            this.OriginalAmbiguityList = new List<string>();
            this.OriginalFaultCode = string.Empty;
            this.AmbiguityList = new List<string>();
        }

        public SetAmbiguityShape(int NodeID)
            : base(NodeID)
        {
            FaultCode = string.Empty;
            this.OriginalAmbiguityList = new List<string>();
            this.OriginalFaultCode = string.Empty;
            this.AmbiguityList = new List<string>();
        }

        /// <summary>
        /// Suspects are copied into a new list, so later edits to the caller's list do not reach
        /// this shape. The snapshot stays empty, so a non-empty fault code or suspect list reads as
        /// changed until SaveOriginalValues runs.
        /// </summary>
        private SetAmbiguityShape(List<string> suspects, string faultCode, int nodeID)
            : base(nodeID)
        {
            this.FaultCode = faultCode;
            OriginalFaultCode = string.Empty;
            OriginalAmbiguityList = new List<string>();
            AmbiguityList = new List<string>(suspects);
        }

        public override void SaveOriginalValues()
        {
            base.SaveOriginalValues();

            // Clearing first makes repeated calls replace the snapshot instead of appending to it.
            OriginalAmbiguityList.Clear();
            OriginalAmbiguityList.AddRange(AmbiguityList);
            OriginalFaultCode = FaultCode;
        }


        public static void CreateShape(DASHSubfunction Subfunction,
                                       List<string> suspects,
                                       string faultCode,
                                       ref PathNode TraversalPath)
        {
            SetAmbiguityShape newShape;
            // nodeID is passed by reference to Shapes.Add, and whatever value it holds afterwards
            // becomes the subfunction's NextID.
            int nodeID = Subfunction.NextID;
            
            newShape = new SetAmbiguityShape(suspects, faultCode, nodeID);
            Subfunction.Shapes.Add(newShape, ref nodeID, ref TraversalPath);
            Subfunction.NextID = nodeID;
        }

        #region Change History Methods

        public override void WriteXml(XmlWriter writer)
        {
            base.WriteXml(writer);
            // Empty fault codes write no attribute, so on reading back the property keeps its
            // empty default.
            if (!string.IsNullOrEmpty(FaultCode))
            {
                writer.WriteAttributeString(DVConstants.AmbiguityFaultCode, FaultCode);
            }

            if (!string.IsNullOrEmpty(OriginalFaultCode))
            {
                writer.WriteAttributeString(DVConstants.OriginalAmbiguityFaultCode, OriginalFaultCode);
            }
        }

        protected override void WriteOriginalValues(XmlWriter writer)
        {
            base.WriteOriginalValues(writer);

            // Each original suspect is written as its own element; NextNodesHandler reads these
            // back into OriginalAmbiguityList.
            foreach (string originalSuspect in OriginalAmbiguityList)
            {
                writer.WriteElementString(DVConstants.OriginalAmbiguitySuspect, originalSuspect);
            }
        }

        #endregion

        #region Canvas Output Methods

        public override void AppendDescription(StringBuilder label)
        {
            base.AppendDescription(label);
            label.AppendFormat("Check: {0}", FaultCode);
        }

        public override void CreateXMLLayout(XmlWriter output)
        {
            base.CreateXMLLayout(output);
            // Suspects are wrapped in one Ambiguity element; Import recognises that element and
            // passes each child to ImportAmbiguities.
            output.WriteStartElement(DVConstants.Ambiguity);

            foreach (string AmbiguitySuspect in AmbiguityList)
            {
                output.WriteElementString(DVConstants.AmbiguitySuspect, AmbiguitySuspect);
            }

            output.WriteEndElement();
        }

        /// <summary>
        /// With indent 1 the Begin and End lines get two spaces and each suspect line four; indent
        /// 0 or less adds no spaces at all.
        /// </summary>
        public override void CreateXMLLayout(StringBuilder output, int indent)
        {
            output.Append("\r");
            if (indent > 0)
                output.Append(EVRALIX.TextUtility.Util.Repeat(' ', indent * 2));            // Put an indent in the output stream
            output.Append("Begin <Ambiguity>");
            // Output the list of suspects
            for (int suspectIndex = 0; suspectIndex < AmbiguityList.Count; suspectIndex++)
            {
                output.Append("\r");
                if (indent > 0)
                    output.Append(EVRALIX.TextUtility.Util.Repeat(' ', (indent + 1) * 2));  // Put an indent in the output stream

                output.Append(string.Format("<Suspect value=\"{0}\"/>", AmbiguityList[suspectIndex]));
            }

            output.Append("\r");
            if (indent > 0)
            {
                output.Append(EVRALIX.TextUtility.Util.Repeat(' ', indent * 2));            // Put an indent in the output stream
            }
            output.Append("End <Ambiguity>");
        }

        #endregion

        #region Import Routine

        public override void ScanAttributes(string attribute, string xmlValue)
        {
            base.ScanAttributes(attribute, xmlValue);

            // The attribute name is lowered before being compared against the constants, so only
            // attribute names whose lowered form equals a constant are picked up.
            string loweredAttr = attribute.ToLower();

            if (loweredAttr == DVConstants.AmbiguityFaultCode)
            {
                FaultCode = xmlValue;
            }
            else if (loweredAttr == DVConstants.OriginalAmbiguityFaultCode)
            {
                OriginalFaultCode = xmlValue;
            }
        }

        public override bool Import(MlReader reader, string nodeName)
        {
            // The base class gets first chance at each node; only nodes it declines are checked
            // here, and returning false leaves a node unhandled.
            if (base.Import(reader, nodeName))
            {
                return true;
            }
            else if (nodeName == DVConstants.Ambiguity)
            {
                reader.ImportElements(ImportAmbiguities, nodeName, DVConstants.Ambiguity);
            }
            else
            {
                return false;
            }

            return true;

        }

        private bool ImportAmbiguities(MlReader reader, string NodeName)
        {
            if (NodeName == DVConstants.AmbiguitySuspect)
            {
                // Suspects are appended, so importing into a shape that already holds suspects
                // adds to them rather than replacing them.
                AmbiguityList.Add(reader.GetString(NodeName));
            }
            else
            {
                return false;
            }

            return true;
        }

        public override bool NextNodesHandler(MlReader reader, string NodeName)
        {
            if (base.NextNodesHandler(reader, NodeName))
            {
                return true;
            }
            else if (NodeName == DVConstants.OriginalAmbiguitySuspect)
            {
                // Original suspects are appended in document order, which is the order
                // HasLimitedChange compares them in.
                OriginalAmbiguityList.Add(reader.GetString(NodeName));
            }
            else
            {
                return false;
            }

            return true;
        }

        #endregion

        public override DASHShape Clone()
        {
            // The clone's OriginalFaultCode and OriginalAmbiguityList keep the empty values set by
            // the parameterless constructor.
            SetAmbiguityShape newShape = new SetAmbiguityShape();
            newShape.AmbiguityList.AddRange(this.AmbiguityList);

            this.UpdateBaseClassClone(newShape);
            newShape.FaultCode = this.FaultCode;

            return newShape;
        }
    }
}
