/*
 * Represents the start shape of a flow: a node with an optional event prefix and two lists of
 * subscriptions, the current ones and a comparison set. Import fills Subscriptions from
 * first_event elements and CompareSubscriptions from first_event_clean elements, and
 * HasLimitedChange compares those two lists. CreateStart builds a start node with the next free ID
 * and returns the sequential path node that begins its path. WriteXml and AppendDescription output
 * the prefix. The two CreateXMLLayout overloads add the subscriptions after the base layout.
 */
using System;
using System.Xml;

using EVRALIX.Xml;

namespace EVRALIX.DataConverters.DASH
{
    internal class StartShape
        : DASHShape
    {
        public const string XML_NODE_NAME = "Start";
        #region Property Values

        #region TypeName

        public override string TypeName
        {
            get 
            { 
                return "Start"; 
            }
        }

        #endregion

        #region HeaderText

        public override string HeaderText
        {
            get 
            { 
                return "Start #" + NodeID; 
            }
        }

        #endregion

        #region DescriptionText

        public override string DescriptionText
        {
            get 
            { 
                return string.Empty; 
            }
        }

        #endregion

        #region ShapeType

        public override DASHShapeType ShapeType
        {
            get 
            { 
                return DASHShapeType.StartShape; 
            }
        }

        #endregion

        #region HasLimitedChange

        public override bool HasLimitedChange
        {
            get 
            {
                // Only the subscription lists are compared here. Different lengths count as a
                // change; otherwise items are matched by index on their Field text, e.g. [a, b]
                // against [a, c] differs at index 1 and returns true.
                int upperLimit = Subscriptions.Count;
                if (upperLimit == this.CompareSubscriptions.Count)
                {
                    for (int index = upperLimit - 1; index >= 0; index--)
                    {
                        if (!Subscriptions[index].Equals(this.CompareSubscriptions[index]))
                            return true;
                    }
                    return false;
                }
                return true; 
            }
        }

        #endregion

        #region Prefix

        public string Prefix
        {
            get { return this._prefix; }
            set { this._prefix = value; }
        }

        #endregion

        #region Subscriptions

        public SubscriptionShapeCollection Subscriptions
        {
            get { return this._subscriptions; }
            private set { this._subscriptions = value; }
        }

        #endregion

        #endregion

        #region Fields

        /// <summary>
        /// Comparison set for HasLimitedChange. Import fills it from first_event_clean elements and
        /// Clone copies it.
        /// </summary>
        public SubscriptionShapeCollection CompareSubscriptions;
        private string _prefix;
        private SubscriptionShapeCollection _subscriptions;
        #endregion

        #region Constructors

        /// <summary>
        /// Default Constructor.
        /// </summary>
        public StartShape()
        {
            // Attributes
            this._prefix = string.Empty;

            // Child Collections
            this.CompareSubscriptions = new SubscriptionShapeCollection();
            this._subscriptions = new SubscriptionShapeCollection();
        }
        /// <summary>
        /// Typed Constructor.
        /// </summary>
        /// <param name="prefix">Initial value of the Prefix property.</param>
        /// <param name="subscriptions">Collection of subscriptions.</param>
        /// <param name="nodeID">NodeID value.</param>
        private StartShape(string prefix, SubscriptionShapeCollection subscriptions, int nodeID)
            : base(nodeID)
        {
            // Attributes
            this._prefix = prefix;

            // Child Collections
            this.CompareSubscriptions = new SubscriptionShapeCollection();
            // The given collection is stored as is, not copied, so the caller and the new shape
            // share the same subscription list.
            this._subscriptions = subscriptions;
        }

        #endregion

        #region WriteXml

        /// <summary>
        /// The prefix attribute is written only when the prefix is non-empty, so an empty prefix
        /// and a null prefix both produce no attribute.
        /// </summary>
        public override void WriteXml(XmlWriter writer)
        {
            // Write the base class's content
            base.WriteXml(writer);

            // Attributes
            if (!string.IsNullOrEmpty(this.Prefix))
                writer.WriteAttributeString("prefix", this.Prefix);
        }

        #endregion

        #region AppendDescription

        /// <summary>
        /// After the base text, appends the prefix as initial_event_prefix="..." followed by a
        /// space, skipping it when the prefix is null or empty.
        /// </summary>
        public override void AppendDescription(System.Text.StringBuilder st)
        {
            // Write the base class's content
            base.AppendDescription(st);

            // Attributes
            if (!string.IsNullOrEmpty(this.Prefix))
                st.Append("initial_event_prefix=\"" + this.Prefix + "\" ");
        }

        #endregion

        #region CreateStart

        /// <summary>
        /// Like SubFunctionShape.Create, this advances nextNodeID past the start's own ID; unlike
        /// it, it does not link it from an earlier path node, because a start point opens a path.
        /// </summary>
        public static StartShape CreateStart(string prefix, SubscriptionShapeCollection subscriptions,
            ref int nextNodeID, out PathNode pathNode)
        {
            // Uses the current counter as the start's ID and then increments it, e.g. 5 gives the
            // start ID 5 and leaves the caller's counter at 6.
            StartShape node = new StartShape(prefix, subscriptions, nextNodeID++);
            // The returned path node is the caller's handle for linking the next shape, as
            // SubFunctionShape.Create does through its pathNode argument.
            pathNode = node.AddToPath(PathType.Sequential);
            return node;
        }

        #endregion

        #region CreateXMLLayout (XmlWriter)

        public override void CreateXMLLayout(XmlWriter writer)
        {
            // Subscriptions are written after the base layout, so they follow the base content in
            // the writer.
            base.CreateXMLLayout(writer);
            
            // Child Collections.
            this._subscriptions.WriteXml(writer);
        }

        #endregion

        #region CreateXMLLayout (StringBuilder)

        public override void CreateXMLLayout(System.Text.StringBuilder st, int tabLevel)
        {
            // Same order as the XmlWriter overload: base content first, then the subscriptions at
            // the same tab level.
            base.CreateXMLLayout(st, tabLevel);

            // Child Collections.
            this._subscriptions.AppendIndented(st, tabLevel);
        }

        #endregion

        #region Import

        /// <summary>
        /// Own element names are checked only when base.Import returns false; when it returns true
        /// this method returns false without reading further. Returns true for a name none of the
        /// branches handles.
        /// </summary>
        public override bool Import(MlReader mlReader, string elementName)
        {
            // Child Nodes
            if (base.Import(mlReader, elementName))
            {
            }
            else if (elementName == "prefix")
            {
                this.Prefix = MlReader.ReadElementContentAsString(mlReader, elementName);
            }
            else if (elementName == "first_event")
            {
                // Each first_event element adds one subscription, so repeated elements accumulate
                // in document order.
                this.Subscriptions.Add(new SubscriptionShape(MlReader.ReadElementContentAsString(mlReader, elementName)));
            }
            else if (elementName == "first_event_clean")
            {
                this.CompareSubscriptions.Add(new SubscriptionShape(MlReader.ReadElementContentAsString(mlReader, elementName)));
            }
            else
                return true;

            return false;
        }

        #endregion

        #region Clone

        public override DASHShape Clone()
        {
            StartShape clone = new StartShape();
            clone.Prefix = this.Prefix;
            this.UpdateBaseClassClone(clone);
            // Both subscription lists are copied item by item into the clone's own collections, so
            // adding to or removing from the clone's lists leaves this shape's lists unchanged.
            foreach (SubscriptionShape ss in this.Subscriptions)
                clone.Subscriptions.Add(ss.Clone());
            foreach (SubscriptionShape ss in this.CompareSubscriptions)
                clone.CompareSubscriptions.Add(ss.Clone());
            return clone;
        }

        #endregion
    }
}
