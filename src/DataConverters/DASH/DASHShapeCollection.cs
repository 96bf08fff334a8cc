/*
 * Keeps the ordered shapes of one diagram and builds that list from XML or from action strings,
 * numbering and chaining the shapes as they arrive. Callers pass a node-ID counter and the last
 * open PathNode by ref through every add or parse call. Each chaining add points that node's
 * NextNodeID at the new shape's Name, then replaces it with the new shape's own next-path node.
 * Action text goes either to an XML reader or to a '$' shorthand parser. Separately, shapes are
 * read by their "Type" attribute and written back out as XML.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.Xml;
using EVRALIX.Xml;
using EVRALIX.Workbench;
using EVRALIX.Common;

namespace EVRALIX.DataConverters.DASH
{
    /// <summary>
    /// Represents a set of shapes that make up a diagram.
    /// </summary>
    public partial class DASHShapeCollection : IEnumerable<DASHShape>, IXmlReader
    {
        #region Fields..........................................................

        /// <summary>
        /// Kept in insertion order; this is the order shapes are written, described and renumbered
        /// by AssignNodeIDs.
        /// </summary>
        private List<DASHShape> _list;
        #endregion Fields

        #region Properties......................................................

        public PathType PathType
        {
            get;
            set;
        }

        public int Decision
        {
            get;
            set;
        }
        
        public bool HasShapes
        {
            get { return _list.Count > 0; }
        }

        /// <summary>
        /// Returns the number of shapes in the collection.
        /// </summary>
        public int Count
        {
            get { return _list.Count; }
        }

        /// <summary>
        /// Gets the <see cref="DASHShape"/> at the specified index.
        /// </summary>
        /// <param name="index">The index.</param>
        /// <returns></returns>
        public DASHShape this[int index]
        {
            // Indexes the list directly, so an index outside 0..Count-1 throws the list's
            // ArgumentOutOfRangeException.
            get { return _list[index]; }
        }

        #endregion Properties

        #region Constructors....................................................

        public DASHShapeCollection()
        {
            _list = new List<DASHShape>();
        }

        /// <summary>
        /// Starts a diagram holding only a start shape; inNodePath is whatever CreateStart hands
        /// back, which callers can use as the entry link.
        /// </summary>
        public DASHShapeCollection(string actions, SubscriptionShapeCollection subscriptions, ref int nodeID, out PathNode inNodePath)
        {
            _list = new List<DASHShape>();

            // The counter advances before CreateStart sees it, so a caller passing 0 hands
            // CreateStart a value of 1.
            nodeID++;

            StartShape startShape = StartShape.CreateStart(actions, subscriptions, ref nodeID, out inNodePath);
            _list.Add(startShape);
        }

        /// <summary>
        /// Loads every action element from an XML fragment and chains each one after nextNodePath,
        /// advancing nodeID as it goes.
        /// </summary>
        private void ParseXmlActionAttribute(DASHConverter converter, string xml, ref int nodeID, ref PathNode nextNodePath)
        {
            // Wrapping gives the fragment a single root, so several sibling actions such as
            // "<A/><B/>" load as "<Actions><A/><B/></Actions>".
            string actionXml = string.Concat(XML_ATTR_ACTION_START, xml, XML_ATTR_ACTION_END);

            foreach (DASHShape shape in MlReader.LoadDetailType<DASHShapeCollection>(DASHShapeCollection.XML_ACTION_NODE, actionXml))
            {

                // Only alert and informational statement shapes contribute a parsed statement to
                // the converter; every other type adds nothing there.
                switch (shape.ShapeType)
                {
                    case DASHShapeType.AlertShape:
                        AlertShape alert = shape as AlertShape;
                        if (alert.ParsedStatement != null)
                            converter.LocalStatements.Add(alert.ParsedStatement);
                        break;
                    case DASHShapeType.InformationalStatementShape:

                        InformationalStatementShape info = shape as InformationalStatementShape;
                        if (info.ParsedStatement != null)
                            converter.LocalStatements.Add(info.ParsedStatement);

                        break;
                    case DASHShapeType.ReturnShape:
                        break;
                    default:
                        break;
                }

                if (nextNodePath != null)
                    nextNodePath.NextNodeID = shape.Name;

                // Return shapes take no node ID, so the counter moves only for numbered shapes.
                if (!(shape is ReturnShape))
                    shape.NodeID = nodeID++;

                // The next shape attaches to this shape's next path, including when this shape is
                // a ReturnShape.
                nextNodePath = shape.MyNodePathItem(PathType.NextPath);
                _list.Add(shape);
            }
        }

        /// <summary>
        /// Parses the '!'-separated shorthand form, dispatching each piece on its first field and
        /// letting the shape helpers chain and number what they create.
        /// </summary>
        private void ParseShorthandActionAttribute(DASHConverter converter, string actions, ref int nodeID, ref PathNode nextNodePath)
        {
            // Both '!' and ':' are rewritten before splitting. Every '!' becomes the split
            // character, so "$A!B" gives "$A" and "B", and empty pieces from "!!" are dropped.
            // Each ':' becomes the field separator character, so every piece is then split into
            // its fields on it.
            string a = actions.Replace('!', '\u00DF').Replace(':', '\u010F');
            string[] parms = a.Split(new char[] { '\u00DF' }, StringSplitOptions.RemoveEmptyEntries);

            char[] sep = new char[] { '\u010F' };

            int ct = parms.Length;

            for (int i = 0; i < ct; i++)
            {
                string[] rez = parms[i].Split(sep, StringSplitOptions.None);

                if (rez.Length == 0)
                    continue;

                // Keywords match exactly and case-sensitively after trimming; a piece whose
                // keyword matches no branch adds nothing.
                string action = rez[0].Trim();
                if (action == "SUB")
                {
                    SubFunctionShape.AddFromArray(this, rez, ref nodeID, ref nextNodePath);
                }
                else if (action == "ALERT" || action == "ALARM")
                {
                    AlertShape.ReadShape(converter, this, rez, ref nodeID, ref nextNodePath);
                }
                else if (action == "STATEMENT" || action == "MESSAGE" || action == "SYSTEM MESSAGE")
                {
                    List<string[]> tmp = new List<string[]>();
                    // Gathers this piece and the pieces after it until one whose first field is a
                    // closing marker. For "STATEMENT:a", "line", "/STATEMENT" the list holds the
                    // first two field arrays. The loop's own i++ then steps past the closing
                    // piece.
                    while (action != "/STATEMENT" && action != "/MESSAGE" && action != "/SYSTEM MESSAGE")
                    {
                        tmp.Add(rez);
                        i++;
                        rez = parms[i].Split(sep, StringSplitOptions.None);
                        if (rez.Length > 0)
                            action = rez[0].Trim();
                    }

                    InformationalStatementShape.ParseShape(converter, this, tmp, ref nodeID, ref nextNodePath);
                }
                else if (action == "ADD IETM" || action == "ADD_IETM" || action == "IETM")
                {
                    AddIETMShape.ParseShape(this, rez, ref nodeID, ref nextNodePath);
                }
                else if (action == "RUNTIME_REQ" || action == "RUNTIME REQ")
                {
                    RuntimeDataRequestShape.AddFromFields(this, rez, ref nodeID, ref nextNodePath);
                }
                else if (action == "WAIT")
                {
                    WaitShape.ParseShape(this, rez, ref nodeID, ref nextNodePath);
                }
                else if (action == "IGNORE" || action == "COMMIT CAUTION")
                {
                    // The ID is taken here because AddConnected links the shape but never sets a
                    // node ID.
                    CommitActionsShape CS = new CommitActionsShape(nodeID++);
                    this.AddConnected(CS, PathType.NextPath, ref nextNodePath);
                }
                else if (action == "MAINTENANCE" || action == "MM")
                {
                    // With no second field, or one that fails to parse, the state stays Off.
                    MaintenanceState state = MaintenanceState.Off;
                    if (rez.Length > 1)
                        MaintenanceStateClass.TryParseMaintenanceState(rez[1], ref state);

                    // A third field overrides the LRU; without one, the converter's LRU is used.
                    // So a bare "MM" gives Off with converter.LRU.
                    string lru = rez.Length > 2 ? rez[2] : converter.LRU;

                    MaintenanceModeShape shape = new MaintenanceModeShape(lru, state, nodeID++);
                    this.AddConnected(shape, PathType.NextPath, ref nextNodePath);
                }
            }
        }

        /// <summary>
        /// Empty or whitespace-only input returns at once, leaving nodeID and nextNodePath
        /// unchanged.
        /// </summary>
        public void ParseActionAttribute(DASHConverter converter, string xml, ref int nodeID, ref PathNode nextNodePath)
        {
            if (string.IsNullOrWhiteSpace(xml))
                return;

            string actions = xml.Trim();

            // The first non-blank character picks the parser: '$' means shorthand, anything else
            // is treated as XML.
            if (actions[0] != '$')
                ParseXmlActionAttribute(converter, actions, ref nodeID, ref nextNodePath);
            else
                ParseShorthandActionAttribute(converter, actions, ref nodeID, ref nextNodePath);
        }

        #endregion Constructors

        #region Methods.........................................................

        public System.Collections.Generic.IEnumerator<DASHShape> GetEnumerator()
        {
            return _list.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return _list.GetEnumerator();
        }
        #endregion Methods

        public void Clear()
        {
            _list.Clear();
        }

        #region Constants.......................................................

        public const string XML_NODE_NAME = "Shape";
        public const string XML_ACTION_NODE = "ActionNode";

        public const string XML_ATTR_ACTION_START = "<Actions>";
        public const string XML_ATTR_ACTION_END = "</Actions>";

        #endregion Constants

        /// <summary>A connection id as compared: trimmed, empty for null.</summary>
        public static string NormalizeConnectionID(string id) => (id ?? string.Empty).Trim();

        /// <summary>
        /// Same as AddShape: links, numbers and appends.
        /// </summary>
        public void Add(DASHShape shape, ref int nodeID, ref PathNode nextNodePath) => AddShape(shape, ref nodeID, ref nextNodePath);

        /// <summary>
        /// Appends without linking or numbering, so the shape's NodeID and the path chain are left
        /// as they are.
        /// </summary>
        public void Add(DASHShape dASHShape)
        {
            _list.Add(dASHShape);
        }

        /// <summary>
        /// Also skips linking and numbering; position v follows the list's Insert rules.
        /// </summary>
        public void Insert(int v, DASHShape dASHShape)
        {
            _list.Insert(v, dASHShape);
        }

        public bool Contains(DASHShape dASHShape)
        {
            return _list.Contains(dASHShape);
        }

        /// <summary>
        /// Links the shape after nextNodePath and continues the chain from the path type the caller
        /// picks. The shape's NodeID is left for the caller to set.
        /// </summary>
        public void AddConnected(DASHShape shape, PathType pathType, ref PathNode nextNodePath)
        {
            if (nextNodePath != null)
                nextNodePath.NextNodeID = shape.Name;

            nextNodePath = shape.MyNodePathItem(pathType);

            _list.Add(shape);
        }

        /// <summary>
        /// Adds an unlinked, unnumbered return shape and gives back its Name so a caller can point
        /// a path at it.
        /// </summary>
        public Guid AddReturn(ReturnValue value)
        {
            ReturnShape r = new ReturnShape(value);

            _list.Add(r);

            return r.Name;
        }

        /// <summary>
        /// Linear scan that returns the first shape with this Name, or null when none matches.
        /// </summary>
        public DASHShape FindByName(Guid id)
        {
            foreach (DASHShape s in _list)
                if (s.Name == id)
                    return s;

            return null;
        }

        /// <summary>
        /// Takes only an empty name or "Shape"; false tells the reader this element belongs to
        /// another handler.
        /// </summary>
        public bool Import(MlReader reader, string name)
        {
            if (string.IsNullOrEmpty(name) || name == XML_NODE_NAME)
                ReadShapes(reader,name);
            else
                return false;

            return true;
        }

        /// <summary>
        /// Reads a shape from the XML content.
        /// </summary>
        /// <param name="reader">The reader.</param>
        /// <param name="name">The name.</param>
        public void ReadShapes(MlReader reader, string name)
        {
            // Builds the shape class named by the "Type" attribute and appends it without linking
            // or renumbering.
            DASHShape shape = null;
            string def = reader.GetAttribute("Type");

            // Some types accept a second spelling, so both spellings load into the same class.
            switch (def)
            {
                case StartShape.XML_NODE_NAME:
                    shape = reader.ReadClassData<StartShape>(name);
                    break;
                case InformationalStatementShape.XML_NODE_NAME:
                case "InformationStatementShape":
                    shape = reader.ReadClassData<InformationalStatementShape>(name);
                    break;
                case AlertShape.XML_NODE_NAME:
                case "AlertStatementShape":
                    shape = reader.ReadClassData<AlertShape>(name);
                    break;
                case UserDecisionShape.XML_NODE_NAME:
                    shape = reader.ReadClassData<UserDecisionShape>(name);
                    break;
                case DataDecisionShape.XML_NODE_NAME:
                    shape = reader.ReadClassData<DataDecisionShape>(name);
                    break;
                case UncertaintyShape.XML_NODE_NAME:
                    shape = reader.ReadClassData<UncertaintyShape>(name);
                    break;
                case RuntimeDataRequestShape.XML_NODE_NAME:
                case "RuntimeDataRequest":
                    shape = reader.ReadClassData<RuntimeDataRequestShape>(name);
                    break;
                case AddFaultShape.XML_NODE_NAME:
                    shape = reader.ReadClassData<AddFaultShape>(name);
                    break;
                case ClearFaultsShape.XML_NODE_NAME:
                    shape = reader.ReadClassData<ClearFaultsShape>(name);
                    break;
                case AddIETMShape.XML_NODE_NAME:
                    shape = reader.ReadClassData<AddIETMShape>(name);
                    break;
                case DecisionSwitchShape.XML_NODE_NAME:
                    shape = reader.ReadClassData<DecisionSwitchShape>(name);
                    break;
                case SetAmbiguityShape.XML_NODE_NAME:
                    shape = reader.ReadClassData<SetAmbiguityShape>(name);
                    break;
                case RemoveAmbiguityShape.XML_NODE_NAME:
                    shape = reader.ReadClassData<RemoveAmbiguityShape>(name);
                    break;
                case SetVariablesShape.XML_NODE_NAME:
                    shape = reader.ReadClassData<SetVariablesShape>(name);
                    break;
                case IBITDecisionShape.XML_NODE_NAME:
                case "DecisionPathList":
                    shape = reader.ReadClassData<IBITDecisionShape>(name);
                    break;
                case ScriptDecisionPath.XML_NODE_NAME:
                    shape = reader.ReadClassData<ScriptDecisionPath>(name);
                    break;
                case MaintenanceModeShape.XML_NODE_NAME:
                case "MaintenanceModeAction":
                    // When the reader's first parameter is a DASHConverter, the shape starts with
                    // that converter's LRU, Run and node 0. The element's data is then read over
                    // it. Otherwise the shape is read entirely from XML.
                    DASHConverter parentModel = reader.Parameters != null && reader.Parameters.Length >= 1 ? reader.Parameters[0] as DASHConverter : null;
                    if(parentModel != null)
                    {
                        shape = new MaintenanceModeShape(parentModel.LRU, MaintenanceState.Run, 0);
                        reader.ReadObjectData<MaintenanceModeShape>((MaintenanceModeShape)shape, name);
                        break;
                    }
                    else
                    {
                        shape = reader.ReadClassData<MaintenanceModeShape>(name);
                        break;
                    }
                case SubFunctionShape.XML_NODE_NAME:
                    shape = reader.ReadClassData<SubFunctionShape>(name);
                    break;
                case WaitShape.XML_NODE_NAME:
                    shape = reader.ReadClassData<WaitShape>(name);
                    break;
                case AddFaultFilters.XML_NODE_NAME:
                    shape = reader.ReadClassData<AddFaultFilters>(name);
                    break;
                case ClearFaultFilters.XML_NODE_NAME:
                    shape = reader.ReadClassData<ClearFaultFilters>(name);
                    break;
                case ReturnShape.XML_NODE_NAME:
                    shape = reader.ReadClassData<ReturnShape>(name);
                    break;

                case ModifyFaultDetailsShape.XML_NODE_NAME:
                    shape = reader.ReadClassData<ModifyFaultDetailsShape>(name);
                    break;
                case CommitActionsShape.XML_NODE_NAME:
                case "DASHInformationSave_IgnoreAction":
                    shape = reader.ReadClassData<CommitActionsShape>(name);
                    break;
                // An unknown or missing Type leaves shape null, so the element adds nothing.
                default:

                    break;

            }

            if (shape != null)
                _list.Add(shape);
        }

        /// <summary>
        /// Writes the shapes inside one element named name. Subscriptions shapes are left out, so
        /// reading this output back cannot bring them back.
        /// </summary>
        public void WriteShapes(XmlWriter writer, string name)
        {
            writer.WriteStartElement(name);

            foreach (DASHShape shape in _list)
            {
                if (shape.ShapeType != DASHShapeType.Subscriptions)
                    shape.CreateXML(writer);
            }

            writer.WriteEndElement();
        }

        /// <summary>
        /// Puts nestLevel tabs before the header and footer, and asks each shape to describe itself
        /// one level deeper. At nestLevel 2 that means two tabs here and level 3 for the shapes. No
        /// line breaks are added here.
        /// </summary>
        public void AppendIndented(StringBuilder b, int nestLevel)
        {
            if (nestLevel > 0)
                b.Append(new string((char)9, nestLevel));

            b.Append("ShapeCollection");

            foreach (DASHShape s in _list)
                s.AppendDescription(b, nestLevel + 1);

            if (nestLevel > 0)
                b.Append(new string((char)9, nestLevel));

            b.Append("EndShapeCollection");
        }

        /// <summary>
        /// Chains every shape of another collection onto this one through AddShape; a null
        /// collection does nothing.
        /// </summary>
        public void AddAll(DASHShapeCollection shapes, ref int nodeID, ref PathNode nextNodePath)
        {
            if (shapes == null)
                return;

            // Any exception is logged and swallowed. Shapes already added stay, and nodeID and
            // nextNodePath keep their advanced values.
            try
            {
                foreach (DASHShape s in shapes)
                {
                    this.AddShape(s, ref nodeID, ref nextNodePath);
                }
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);  
            }
        }

        /// <summary>
        /// Sets the previous link to this shape, numbers the shape unless it is a ReturnShape, and
        /// continues the chain from its next path.
        /// </summary>
        public void AddShape(DASHShape shape, ref int nodeID, ref PathNode nextNodePath)
        {
            if (nextNodePath != null)
                nextNodePath.NextNodeID = shape.Name;

            if (!(shape is ReturnShape))
                shape.NodeID = nodeID++;

            nextNodePath = shape.MyNodePathItem(PathType.NextPath);

            _list.Add(shape);
        }

        /// <summary>
        /// Renumbers from 0 in list order and skips return shapes. For example, Start, Alert,
        /// Return, Wait get 0, 1, unchanged, 2.
        /// </summary>
        public void AssignNodeIDs()
        {
            int nodeID = 0;
            foreach (DASHShape s in _list)
            {
                if (!(s is ReturnShape))
                    s.NodeID = nodeID++;
            }
        }
    }
}
