/*
 * A block shape that invokes a named sub function and tracks an original function name alongside
 * the current one. SaveOriginalValues records the current name as the baseline, and
 * HasLimitedChange reports a change when the base does or when the name differs from that
 * baseline. WriteXml and ScanAttributes carry both values through function and functionClean
 * attributes. Create, AddFromArray and AddToSubfunction build new blocks with the next node ID and
 * link them into a path, either directly or through a shape collection's AddShape.
 */
using System;
using System.Xml;

using EVRALIX.Xml;

namespace EVRALIX.DataConverters.DASH
{
    internal class SubFunctionShape
        : DASHShape
    {
        public const string XML_NODE_NAME = "Block";
        #region Property Values

        #region Function

        public string Function
        {
            get { return this._function; }
            set { this._function = value; }
        }

        #endregion

        #region TypeName

        public override string TypeName
        {
            get
            {
                return "Block";
            }
        }

        #endregion

        #region HeaderText

        public override string HeaderText
        {
            get
            {
                return "Block #" + NodeID;
            }
        }

        #endregion

        #region DescriptionText

        public override string DescriptionText
        {
            get
            {
                return "Sub Function: " + this.Function;
            }
        }

        #endregion

        #region ShapeType

        public override DASHShapeType ShapeType
        {
            get
            {
                return DASHShapeType.SubFunctionShape;
            }
        }

        #endregion

        #region HasLimitedChange

        public override bool HasLimitedChange
        {
            get
            {
                // A change reported by the base wins. Otherwise the current and baseline names are
                // compared, e.g. baseline "A" with Function "B" gives true. The baseline starts
                // empty, so before SaveOriginalValues or a functionclean attribute any non-empty
                // Function counts as a change.
                if (!base.HasLimitedChange)
                    return this.Function != this._originalFunction;

                return true;
            }
        }

        #endregion

        #endregion

        #region Fields

        private string _function;
        private string _originalFunction;

        #endregion

        #region Constructors

        /// <summary>
        /// Default Constructor.
        /// </summary>
        public SubFunctionShape()
        {
            // Attributes
            this._function = string.Empty;

            this._originalFunction = string.Empty;
        }
        public SubFunctionShape(string function, string existingText, int nodeID)
            : base(existingText, nodeID)
        {
            // Attributes
            this._function = function;

            this._originalFunction = string.Empty;
        }
        #endregion

        #region SaveOriginalValues

        public override void SaveOriginalValues()
        {
            // Call the base class's methods
            base.SaveOriginalValues();

            // Captures the current name as the baseline that HasLimitedChange compares against.
            this._originalFunction = this.Function;
        }

        #endregion

        #region WriteXml

        public override void WriteXml(XmlWriter writer)
        {
            // Write the base class's content
            base.WriteXml(writer);

            // Attributes
            writer.WriteAttributeString("function", this.Function);
            // functionClean is written only when a baseline exists, and ScanAttributes reads it
            // back into the baseline, so a saved baseline survives a write followed by a read.
            if (!string.IsNullOrEmpty(this._originalFunction))
                writer.WriteAttributeString("functionClean", this._originalFunction);
        }

        #endregion

        #region AppendDescription

        public override void AppendDescription(System.Text.StringBuilder st)
        {
            // Write the base class's content
            base.AppendDescription(st);

            // Attributes
            st.Append("sub_function=\"" + this.Function + "\" ");
        }

        #endregion

        #region ScanAttributes

        public override void ScanAttributes(string attribName, string attribValue)
        {
            // Base class attributes
            base.ScanAttributes(attribName, attribValue);

            // Attribute
            switch (attribName.ToLower())
            {
                // Both attribute names are matched case-insensitively, after the base class has
                // scanned the same attribute.
                case "function":
                    this.Function = attribValue;
                    break;

                case "functionclean":
                    this._originalFunction = attribValue;
                    break;
            }
        }

        #endregion

        #region Create

        public static SubFunctionShape Create(string function, string existingText,
            ref int nextNodeID, ref PathNode pathNode)
        {
            // Takes the current counter as this block's ID and advances it. If a previous path
            // node exists, its NextNodeID is pointed at this block's Name, and pathNode is then
            // replaced by this block's own sequential path node, so repeated calls chain blocks in
            // order. E.g. counter 7 with a previous node P gives block 7, P linked to it, and
            // counter 8.
            SubFunctionShape node = new SubFunctionShape(function, existingText, nextNodeID++);
            if (pathNode != null)
                pathNode.NextNodeID = node.Name;
            pathNode = node.AddToPath(PathType.Sequential);
            return node;
        }

        #endregion

        #region AddFromArray

        public static void AddFromArray(DASHShapeCollection dashShapes, string[] subFunctions, ref int nextNodeID, ref PathNode pathNode)
        {
            // Only a two-element array is used, with the function name in the second slot. Any
            // other length adds nothing and leaves the counter and path node untouched.
            if (subFunctions.Length != 2)
                return;
            string functionName = subFunctions[1];
            // The ID is taken from the counter without advancing it here; the counter and path
            // node are handed to AddShape by reference.
            SubFunctionShape node = new SubFunctionShape(functionName, string.Empty, nextNodeID);
            dashShapes.AddShape(node, ref nextNodeID, ref pathNode);
        }

        #endregion

        #region AddToSubfunction

        public static void AddToSubfunction(DASHSubfunction subfunction, string function, string existingText, ref PathNode pathNode)
        {
            int newNodeId;
            // NextID is a property and cannot be passed by ref, so it is copied into a local and
            // handed to AddShape. Whatever value AddShape leaves in the local is written back.
            SubFunctionShape node = new SubFunctionShape(function, existingText, subfunction.NextID);
            newNodeId = subfunction.NextID;
            subfunction.Shapes.AddShape(node, ref newNodeId, ref pathNode);
            subfunction.NextID = newNodeId;
        }

        #endregion

        #region Clone

        public override DASHShape Clone()
        {
            SubFunctionShape clone = new SubFunctionShape();
            // UpdateBaseClassClone is given the clone for the base-class part; Function is then
            // set directly.
            UpdateBaseClassClone(clone);
            clone.Function = this.Function;
            return clone;
        }

        #endregion
    }
}
