using EVRALIX.Xml;
using System;
using System.Text;
using System.Xml;

namespace EVRALIX.DataConverters.DASH
{
    //#####################################################################################################
    //
    // Path Error Node
    //
    //#####################################################################################################
    class PathErrorNode : PathNode
    {
        //
        // Members
        //
        public PathErrorReason  ErrorReasonValue;
        //
        // Properties
        //
        public PathErrorReason  ErrorReason { get; set; }
        //
        // Construction
        //
        public PathErrorNode(PathType pathType, PathErrorReason er) : base(pathType)
        {
            // The constructor argument fills ErrorReason and ErrorReasonValue; ScanAttributes sets only
            // ErrorReasonValue, which WriteAttributes emits, so the two can differ.
            ErrorReason = er;
            ErrorReasonValue = er;
        }
        /// <summary>
        /// ErrorReasonValue is assigned from the constructor argument, as is ErrorReason.
        /// </summary>
        public PathErrorNode(PathType pathType, PathErrorReason er, Guid nextNodeID) : base(pathType , nextNodeID)
        {
            ErrorReason = er;
            ErrorReasonValue = er;
        }
        //
        // Scan attribute for interfaces
        //
        public override void ScanAttributes(string attrName, string attrValue)
        {
            // The base runs first so type and legacy attributes are applied before the reason
            // attribute is checked.
            base.ScanAttributes(attrName, attrValue);
            //
            // Get everything else
            //
            if (attrName == Constants.XML_ATTR_REASON)
            {
                // This matches the string values used by WriteAttributes, then enum member names. An
                // unparsable value leaves ErrorReasonValue unchanged.
                bool matched = false;
                foreach (PathErrorReason r in Enum.GetValues(typeof(PathErrorReason)))
                {
                    if (r.GetErrorReasonStringValue() == attrValue)
                    {
                        ErrorReasonValue = r;
                        matched = true;
                        break;
                    }
                }
                if (!matched && Enum.TryParse<PathErrorReason>(attrValue, out PathErrorReason p))
                    ErrorReasonValue = p;
            }
        }
        //
        // Write the xml attributes
        //
        public override void WriteAttributes(XmlWriter writer)
        {
            base.WriteAttributes(writer);
            //
            // Write the other data
            //
            if (ErrorReasonValue != PathErrorReason.None)
                writer.WriteAttributeString(Constants.XML_ATTR_REASON, ErrorReasonValue.GetErrorReasonStringValue());
        }
        //
        // String Builder Views
        //
        public override void AppendTreeText(StringBuilder sb, int indent)
        {
            sb.Append(Constants.SB_PREFIX);
            if (indent > 0)
                sb.Append(' ', indent * Constants.SB_INDENT_SIZE);
            // The dump shows ErrorReason, not the ErrorReasonValue read from XML.
            sb.AppendFormat(Constants.SB_PATH_NODE, PathType.GetPathTypeStringValue(), ErrorReason.GetErrorReasonStringValue(), NextNodeID);
        }
    }
}
