/*
 * Models one node of a DASH path graph: identity (node id and a Guid name), test instruction text,
 * an addable flag and a list of outgoing path nodes, with change tracking against a saved
 * snapshot. Change tracking has two parts: HasChanged compares current fields with the Original*
 * snapshot that SaveOriginalValues takes, while UpdateRequired is a separate flag that raises
 * StateChanged. Shapes are written to XML through CreateXML or to indented XML-like text through
 * the AppendDescription overloads, and read back through ScanAttributes and Import. The saved
 * snapshot is stored inside a "Nodes" element so that a reloaded shape keeps its pending-change
 * state.
 */
using System;
using System.Xml;
using System.Text;
using EVRALIX.Xml;

namespace EVRALIX.DataConverters.DASH
{
    public abstract partial class DASHShape : IXmlReader, IXmlReaderScanAttributes
    {
        /// <summary>
        /// Subclasses need to implement this method to provide a copy of themself
        /// with copies of their attributes.
        /// </summary>
        /// <returns>A copy of this shape</returns>
        public abstract DASHShape Clone();

        #region Dirty Flag Automation
        /// <summary>
        /// Raised only when the UpdateRequired setter actually changes the flag, in either
        /// direction; ClearUpdateRequired resets the flag without raising it.
        /// </summary>
        public event EventHandler StateChanged;

        /// <summary>
        /// Raises the <c>StateChanged</c> event.
        /// </summary>
        /// <param name="e">A <see cref="T:System.EventArgs"/> that contains the event data.</param>
        private void OnUpdateStateChanged(EventArgs e)
        {
            if (StateChanged != null)
                StateChanged(this, e);

        }


        /// <summary>
        /// Snapshot taken by SaveOriginalValues, or restored from the "Nodes" element on import;
        /// the change checks compare current fields against these.
        /// </summary>
        private int OriginalNodeID;
        private Guid OriginalName;
        private string OriginalTestInstructions;

        /// <summary>
        /// Gets a value indicating whether this <see cref="DASHShape"/> needs to be updated on
        /// the database.
        /// </summary>
        /// <value><c>true</c> if [needs update]; otherwise, <c>false</c>.</value>
        public virtual bool HasChanged
        {
            get {
                // The Guid name is checked first, so a shape with the zero-Guid snapshot from
                // InitializeOriginalValues counts as changed even when its id and instruction
                // still match.
                if (_name != OriginalName)
                    return true;

                // IsAddable, UpdateRequired and NextNodes are not part of this check.
                return HasLimitedChange;
            }
        }

        /// <summary>Whether the node id or the test instruction differs from the saved values; subclasses add their own fields.</summary>
        public virtual bool HasLimitedChange => _nodeID != OriginalNodeID || _testInstructions != OriginalTestInstructions;
        #endregion

        #region ShapeType

        /// <summary>
        /// Written as the Type attribute by CreateXML and as ParentType in the text descriptions;
        /// subclasses override it to name their kind.
        /// </summary>
        public virtual string TypeName
        {
            get {
                return "DASHShape";
            }
        }

        public virtual DASHShapeType ShapeType
        {
            get
            {
                return DASHShapeType.NotSpecified;
            }
        }
        #endregion
        #region Information
        public abstract string HeaderText { get; }

        public abstract string DescriptionText { get; }
        #endregion

        #region Node Id
        private int _nodeID;
        public int NodeID
        {
            get
            {
                return _nodeID;
            }
            set
            {
                _nodeID = value;
            }
        }
        #endregion

        #region Shape Id

        private Guid _name;

        public Guid Name {
            get
            {
                return _name;
            }
            // Only the assembly can assign a name; import and cloning write the backing field
            // directly.
            internal set
            {
                _name = value;
            }

        }
        #endregion

        #region Next Nodes
        /// <summary>
        /// Created once in every constructor and never replaced, so callers may hold on to the
        /// collection.
        /// </summary>
        private PathNodeCollection _nextNodes;

        public PathNodeCollection NextNodes
        {
            get
            {
                return _nextNodes;
            }
        }
        #endregion

        #region Test Instruction
        private string _testInstructions;

        public string TestInstruction {
            get
            {
                return _testInstructions;
            }
            set
            {
                if (_testInstructions == value)
                    return;
                _testInstructions = value;
                // Any real change to the instruction also flags the shape for update, on top of
                // the snapshot comparison in HasLimitedChange.
                UpdateRequired = true;
            }
        }
        #endregion

        #region Is Addable
        private bool _isAddable;

        public bool IsAddable
        {
            get {
                return _isAddable;
            }
            set {
                if (_isAddable == value)
                    return;
                _isAddable = value;
                UpdateRequired = true;
            }
        }
        #endregion

        #region Update Required
        /// <summary>
        /// Flags the shape as needing to update the database because it has changed. This is to be used
        /// if something has changed that can not be tracked by properties.
        /// </summary>
        private bool _updateRequired;

        /// <summary>
        /// Setting the same value again does nothing, so StateChanged fires only on a transition.
        /// </summary>
        public bool UpdateRequired {
            get {
                return _updateRequired;
            }
            set {
                if (_updateRequired == value)
                    return;
                _updateRequired = value;
                OnUpdateStateChanged(EventArgs.Empty);
            }
        }

        /// <summary>
        /// Clears the update required flag on this shape.
        /// </summary>
        public void ClearUpdateRequired()
        {
            // Writes the field directly, so no StateChanged event is raised.
            _updateRequired = false;
        }
        #endregion

        #region Is Layed Out
        public bool IsLayedOut { get; set; }
        #endregion

        #region Import Name
        private string _importName;

        public string ImportName {
            get {
                return _importName;
            }
        }
        #endregion
        #region Constructors
        public DASHShape()
        {
            _nodeID = 0;
            _name = Guid.NewGuid();
            _nextNodes = new PathNodeCollection();
            // _isAddable is already false here, so the setter returns early and UpdateRequired
            // stays false for a new shape.
            IsAddable = false;
            _testInstructions = string.Empty;
            IsLayedOut = false;
            // Sets the snapshot to id 0 and an empty Guid while _name is a fresh Guid, so
            // HasChanged is true until SaveOriginalValues runs. For example, new DASHShape(5) has
            // _nodeID 5 against OriginalNodeID 0.
            InitializeOriginalValues();
            _importName = string.Empty;
        }

        public DASHShape(int nodeID)
        {
            _nodeID = nodeID;
            _name = Guid.NewGuid();
            _nextNodes = new PathNodeCollection();
            IsAddable = false;
            _testInstructions = string.Empty;
            IsLayedOut = false;
            InitializeOriginalValues();
            _importName = string.Empty;
        }
        #endregion

        #region Update Checking
        /// <summary>
        /// Subclasses override this to reset their own snapshot fields; the parameterless and
        /// node-id constructors call it before _importName is set.
        /// </summary>
        protected virtual void InitializeOriginalValues()
        {
            OriginalNodeID = 0;
            OriginalName = new Guid();
            OriginalTestInstructions = string.Empty;
        }
        /// <summary>
        /// Call after the shape has been stored, so HasChanged and HasLimitedChange report false
        /// until the next edit; AcceptChanges is also passed on to the next-node collection.
        /// </summary>
        public virtual void SaveOriginalValues()
        {
            OriginalNodeID = _nodeID;
            OriginalName = _name;
            OriginalTestInstructions = _testInstructions;
            _nextNodes.AcceptChanges();
        }
        #endregion

        #region Constructors - Foreign Language
        public DASHShape(string testInstruction, int nodeID)
        {
            // This constructor does not call InitializeOriginalValues, so the Original* fields
            // keep their default values.
            _nodeID = nodeID;
            _nextNodes = new PathNodeCollection();
            IsAddable = false;
            _testInstructions = testInstruction;
            IsLayedOut = false;
            _name = Guid.NewGuid();
            _importName = string.Empty;
        }
        #endregion

        /// <summary>
        /// Returns a value indicating whether this <c>Shape</c> has changed.
        /// </summary>
        /// <param name="preferred">if set to <c>true</c> only the full change check is used.</param>
        /// <returns>True if some shape specific attributes have changed</returns>
        public bool HasPreferredChange(bool preferred)
        {
            // With preferred false, the lighter HasLimitedChange check runs first and HasChanged
            // is consulted only when it is true; with preferred true, HasChanged alone decides.
            if (!preferred)
            {
                if (!HasLimitedChange)
                    return false;

                if (HasChanged)
                    return true;
                return false;
            }
            else
            {
                if (HasChanged)
                    return true;

                return false;
            }
        }

        public PathNode AddNextNode(PathType type)
        {
            // The new node is appended to the end of NextNodes and returned so the caller can fill
            // in its target.
            PathNode nextNode = new PathNode(type);
            NextNodes.Add(nextNode);

            return nextNode;
        }

        public PathNode AddNextNode(PathType type, PathErrorReason reason)
        {
            // Same as the overload above, but stores a PathErrorNode that carries the error
            // reason.
            PathErrorNode nextNode = new PathErrorNode(type, reason);
            NextNodes.Add(nextNode);

            return nextNode;
        }

        public void AddNextNode(PathDecision nextNode)
        {
            NextNodes.Add(nextNode);
        }

        /// <summary>
        /// These four members forward to AddNextNode unchanged.
        /// </summary>
        public void AddPathDecision(PathDecision nextNode) => AddNextNode(nextNode);
        public PathNode AddToPath(PathType type) => AddNextNode(type);
        public PathNode MyNodePathItem(PathType type) => AddNextNode(type);
        public PathNode PropagateNode(PathType type) => AddNextNode(type);

        /// <summary>The first next node of this path type, added when there is none.</summary>
        public PathNode GetEnumeratedSplitsForType(PathType type)
        {
            foreach (PathNode node in NextNodes)
                if (node.PathType == type)
                    return node;
            // When no node of this type exists, a new one is appended and returned, so repeated
            // calls with the same type give back the same node.
            return AddNextNode(type);
        }

        #region Format Layout
        #region XML Layout - Writter
        public virtual void CreateXML(XmlWriter writer)
        {
            // Element order is: Type attribute, base and subclass attributes, TestInstruction, a
            // "Nodes" element holding the saved snapshot, then one element per next node. Import
            // reads the same layout back.
            writer.WriteStartElement("Shape");
            {
                writer.WriteAttributeString("Type", TypeName);
                // Attributes must be written before CreateXMLLayout adds child elements, since an
                // XmlWriter cannot add attributes after content.
                WriteXml(writer);

                CreateXMLLayout(writer);

                writer.WriteStartElement("Nodes");
                WriteOriginalValues(writer);
                writer.WriteEndElement();

                WriteNextNodesXml(writer);
            }
            writer.WriteEndElement();
        }

        public virtual void WriteXml(XmlWriter writer)
        {
            writer.WriteAttributeString("NodeID", NodeID.ToString());
            writer.WriteAttributeString("Name", Name.ToString());
        }

        public virtual void CreateXMLLayout(XmlWriter writer)
        {
            // An empty instruction writes no element; on reload TestInstruction then keeps the
            // value the constructor gave it.
            if (!string.IsNullOrEmpty(TestInstruction))
                writer.WriteElementString("TestInstruction", TestInstruction);
        }

        protected virtual void WriteOriginalValues(XmlWriter writer)
        {

            // The saved node id and name are written here, so after a reload HasChanged still
            // reports a shape that was not yet stored or was renamed.
            writer.WriteElementString("NodeID", OriginalNodeID.ToString());
            writer.WriteElementString("Name", OriginalName.ToString());
            if (!string.IsNullOrEmpty(OriginalTestInstructions))
                writer.WriteElementString("TestInstruction", OriginalTestInstructions);

        }
        #endregion

        #region XML Layout - StringBuilder
        public virtual void AppendDescription(StringBuilder strBuilder, int indent)
        {
            // Entries are separated by CRLF only when text already precedes them, so the first
            // shape starts at the beginning of the builder.
            if (strBuilder.Length > 0)
                strBuilder.Append("\r\n");
            // Each indent level is four spaces; indent 2 gives eight spaces, and child nodes are
            // written at indent + 1.
            if (indent > 0)
                strBuilder.Append(new string(' ', indent * 4));

            strBuilder.Append(string.Format("<Shape ParentType=\"{0}\"", TypeName));
            {
                AppendDescription(strBuilder);

                // Adds attribute text, not child elements, because it runs before the closing ">"
                // of the Shape tag.
                CreateXMLLayout(strBuilder, indent + 1);

                strBuilder.Append(">");
                strBuilder.Append("\r\n");

                AppendNextNodes(strBuilder, indent + 1);
            }
            if (indent > 0)
                strBuilder.Append(new string(' ', indent * 4));
            strBuilder.Append("</Shape>");
        }

        public virtual void AppendDescription(DASHConverter converter, StringBuilder strBuilder, int indent, bool showName, bool includeErrors, bool suppressErrors)
        {
            if (strBuilder.Length > 0)
                strBuilder.Append("\r\n");
            if (indent > 0)
                strBuilder.Append(new string(' ', indent * 4));

            strBuilder.Append(string.Format("<Shape ParentType=\"{0}\"", TypeName));
            {
                // Unlike the plain overload, NodeID is never written here and Name only when
                // showName is set; subclasses add attributes through AppendConverterAttributes.
                if (showName)
                {
                    strBuilder.Append(string.Format(" Name=\"{0}\"", Name.ToString()));
                }
                AppendConverterAttributes(converter, strBuilder);

                CreateXMLLayout(converter, strBuilder, indent + 1);

                strBuilder.Append(">");
                strBuilder.Append("\r\n");

                AppendNextNodes(strBuilder, indent + 1, includeErrors, suppressErrors);
            }
            if (indent > 0)
                strBuilder.Append(new string(' ', indent * 4));
            strBuilder.Append("</Shape>");
        }

        public virtual void AppendDescription(StringBuilder strBuilder)
        {
            strBuilder.Append(string.Format(" NodeID=\"{0}\"", NodeID));
            strBuilder.Append(string.Format(" Name=\"{0}\"", Name.ToString()));
        }

        /// <summary>
        /// Left empty here so that subclasses can add converter-dependent attributes to the opening
        /// tag.
        /// </summary>
        public virtual void AppendConverterAttributes(DASHConverter converter, StringBuilder strBuilder)
        {
        }

        public virtual void CreateXMLLayout(StringBuilder strBuilder, int indent)
        {
            if (!string.IsNullOrEmpty(TestInstruction))
            {
                // Puts the attribute on its own line, indented one level deeper than the Shape
                // tag.
                strBuilder.Append("\r\n");
                if (indent > 0)
                    strBuilder.Append(new string(' ', indent * 4));
                strBuilder.Append(string.Format(" TestInstruction=\"{0}\"", TestInstruction));
            }
        }

        /// <summary>
        /// By default the converter is ignored and the plain layout is used.
        /// </summary>
        public virtual void CreateXMLLayout(DASHConverter converter, StringBuilder strBuilder, int indent)
        {
            CreateXMLLayout(strBuilder, indent);
        }
        #endregion
        #endregion

        #region Import

        public virtual void ScanAttributes(string name, string value)
        {
            if (name == "NodeID")
            {
                // On a parse failure int.TryParse sets _nodeID to 0.
                int.TryParse(value, out _nodeID);
                return;
            }
            if (name == "Name")
            {
                // The raw text is kept in ImportName even when it is not a valid Guid; in that
                // case Guid.TryParse sets _name to Guid.Empty.
                _importName = value;
                Guid.TryParse(value, out _name);
            }
        }

        /// <summary>
        /// Returns true when the element was recognised, false otherwise, so the caller or a
        /// subclass override can handle the others.
        /// </summary>
        public virtual bool Import(MlReader reader, string element)
        {
            if (element == "Node")
            {
                // Starts at NA and is passed by reference to TryParsePathType together with the
                // Type attribute text.
                PathType pathType = PathType.NA;
                PathTypeClass.TryParsePathType(reader.GetAttribute("Type"), ref pathType);
                string ID = reader.ReadText(element);
                Guid name;
                // A node whose text is not a Guid gets Guid.Empty as its target, and
                // AppendNextNodes with filters later skips it. ImportID keeps the raw text.
                if (!Guid.TryParse(ID, out name))
                    name = Guid.Empty;
                PathNode node = new PathNode(pathType, name);
                node.ImportID = ID;
                NextNodes.Add(node);
            }
            else if (element == "TestInstruction")
            {
                // Goes through the property, so an instruction that differs from the current value
                // also sets UpdateRequired.
                TestInstruction = reader.ReadText(element);
            }
            else if (element == "Nodes")
            {
                // The "Nodes" element holds the saved snapshot written by WriteOriginalValues, not
                // path nodes; its children are handed to NextNodesHandler.
                reader.ImportElements(new MlReader.Import(NextNodesHandler), element, "Nodes");
            }
            else
                return false;

            return true;
        }

        /// <summary>
        /// Restores the Original* fields, so HasChanged after loading compares against the snapshot
        /// that was stored in the file.
        /// </summary>
        public virtual bool NextNodesHandler(MlReader reader, string element)
        {
            if (element == "NodeID")
            {
                OriginalNodeID = reader.ReadInt(element);
            }
            else if (element == "Name")
            {
                Guid name;
                // An unreadable name falls back to the empty Guid, which makes HasChanged true for
                // any shape that has a real name.
                if (Guid.TryParse(reader.ReadText(element), out name))
                    OriginalName = name;
                else
                    OriginalName = new Guid();
            }
            else if (element == "TestInstruction")
            {
                OriginalTestInstructions = reader.ReadText(element);
            }
            else
                return false;

            return true;
        }
        /// <summary>
        /// Subclass Clone implementations call this to copy the base state. The clone gets the same
        /// Guid name and its own copies of the path nodes, but the Original* snapshot is not
        /// copied.
        /// </summary>
        protected void UpdateBaseClassClone(DASHShape clone)
        {
            clone._nodeID = _nodeID;
            clone._name = _name;
            foreach (PathNode pathNode in NextNodes)
                clone.NextNodes.Add(pathNode.Clone());
            // Assigned through the property, so an instruction that differs from the clone's
            // current one also marks the clone UpdateRequired.
            clone.TestInstruction = TestInstruction;
        }

        #endregion

        #region Next Nodes Layout
        #region XML Layout - Writter
        public virtual void WriteNextNodesXml(XmlWriter writer)
        {
            foreach (PathNode node in NextNodes)
                node.WriteXml(writer);
        }
        #endregion

        #region XML Layout - StringBuilder
        public virtual void AppendNextNodes(StringBuilder strBuilder, int indent)
        {
            foreach (PathNode node in NextNodes)
                node.AppendTreeText(strBuilder, indent);
        }

        public virtual void AppendNextNodes(StringBuilder strBuilder, int indent, bool includeErrors, bool suppressErrors)
        {
            foreach (PathNode node in NextNodes)
            {
                // Skips nodes with no path type and nodes without a target. Error nodes are
                // written only when includeErrors is true and suppressErrors is false, so
                // includeErrors true with suppressErrors true still leaves them out.
                if (node.PathType == PathType.NA)
                    continue;
                if (node.NextNodeID == Guid.Empty)
                    continue;
                if (node.PathType == PathType.Error && (!includeErrors || suppressErrors))
                    continue;
                node.AppendDescription(strBuilder, indent);
            }
        }
        #endregion
        #endregion
    }
}
