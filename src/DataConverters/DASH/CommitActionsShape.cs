/*
 * Represents a step with no data beyond the base shape. Its type name, header format and shape
 * type are fixed, and its description is always empty.
 */
using System;
using EVRALIX.Xml;

namespace EVRALIX.DataConverters.DASH
{
    class CommitActionsShape : DASHShape
    {
        public const string XML_NODE_NAME = "CommitActionsAdapter";
        #region Properties

        public override string TypeName
        {
            get
            {
                return "CommitActionsAdapter";
            }
        }

        public override string HeaderText
        {
            get
            {
                return "Step " + this.NodeID.ToString() + " (Commit Actions)";
            }
        }

        public override string DescriptionText
        {
            get
            {
                // No step-specific details exist to describe, so the description is always an
                // empty string.
                return String.Empty;
            }
        }

        public override DASHShapeType ShapeType => DASHShapeType.CommitActionsShape;

        #endregion

        #region Contructors

        public CommitActionsShape()
        {
        }

        public CommitActionsShape(int _NodeID) : base(_NodeID)
        {
        }

        /// <summary>
        /// The base-class state is copied through UpdateBaseClassClone, which is all this shape
        /// holds.
        /// </summary>
        public override DASHShape Clone()
        {
            CommitActionsShape clone = new CommitActionsShape();
            this.UpdateBaseClassClone(clone);
            return clone;
        }
        #endregion
    }
}
