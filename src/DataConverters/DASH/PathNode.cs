/*
 * Holds one link of a path: a path type and the ID of the node it leads to, plus the values they
 * had when last saved so that edits can be detected. Reading runs ScanAttributes once per
 * attribute and InitializeReader for the element text. WriteXml calls the overridable
 * WriteAttributes and then writes the next-node ID as element text. Until SaveOriginalValues is
 * called after import or calculation, HasChanged compares against NA and Guid.Empty. PathErrorNode
 * extends this class with an error reason.
 */
using EVRALIX.Xml;
using System;
using System.Text;
using System.Xml;

namespace EVRALIX.DataConverters.DASH
{
    //#####################################################################################################
    //
    // Base Path Node
    //
    //#####################################################################################################
    public class PathNode : IXmlReader, IXmlReaderPreProcess, IXmlReaderScanAttributes
    {
        //
        // Members
        //
        protected Guid                          _nextNodeID = Guid.Empty;
        protected PathType                      _pathType   = PathType.NA;
        //
        // Import
        //
        protected Guid                          OriginalNextNodeID = Guid.Empty;
        /// <summary>
        /// OriginalPathType and OriginalNextNodeID hold the values from the last
        /// SaveOriginalValues, or those scanned from the XML_ATTR_LEG_TYPE and XML_ATTR_LEG_NEXT
        /// attributes. HasChanged compares against them and WriteAttributes writes them out.
        /// </summary>
        private   PathType                      OriginalPathType = PathType.NA;
        //
        // Views
        //
        public virtual PathType PathType        { get { return _pathType; }}
        /// <summary>
        /// ImportID keeps the raw element text read by InitializeReader, even when that text is not
        /// a Guid, and it takes part in Equals.
        /// </summary>
        public string ImportID                  { get; set; }
        public Guid NextNodeID                  { get { return _nextNodeID; } set { _nextNodeID = value; } }
        public virtual bool HasChanged
        {
            get
            {
                // For example, a node built as PathNode(PathType.Error) reports true here until
                // SaveOriginalValues runs, because OriginalPathType starts as NA.
                if (NextNodeID != OriginalNextNodeID) return true;
                if (_pathType != OriginalPathType) return true;
                return false;
            }
        }
        //
        // Construction
        //
        public PathNode()
        {
            _pathType           = PathType.NA;
            _nextNodeID         = Guid.Empty;
            OriginalPathType    = PathType.NA;
            OriginalNextNodeID  = Guid.Empty;
        }
        public PathNode(PathType pathType)
        {
            _pathType           = pathType;
            OriginalPathType    = PathType.NA;
            OriginalNextNodeID  = Guid.Empty;
            _nextNodeID         = Guid.Empty;
        }
        public PathNode(PathType pathType, Guid nextNodeID)
        {
            _pathType           = pathType;
            OriginalPathType    = PathType.NA;
            OriginalNextNodeID  = Guid.Empty;
            _nextNodeID         = nextNodeID;
        }
        public PathNode(PathType pathType, Guid nextNodeID, string importID)
        {
            _pathType           = pathType;
            OriginalPathType    = PathType.NA;
            OriginalNextNodeID  = Guid.Empty;
            _nextNodeID         = nextNodeID;
            // Only this constructor sets ImportID; the other constructors leave it null.
            ImportID            = importID;
        }
        //
        // Done with import / calc 
        //
        public virtual void SaveOriginalValues()
        {
            // This reads the virtual PathType getter, so a subclass override of PathType is what
            // gets saved. HasChanged, by contrast, compares the _pathType field.
            OriginalPathType    = PathType;
            OriginalNextNodeID  = NextNodeID;

         }
        //
        // Write the XML
        //
        public virtual void WriteXml(XmlWriter writer)
        {
            writer.WriteStartElement(Constants.XML_NODE);
            WriteAttributes(writer);
            // The element text is the next-node ID, which InitializeReader reads back into both
            // ImportID and _nextNodeID.
            writer.WriteString(_nextNodeID.ToString());
            writer.WriteEndElement();
        }
        public virtual void WriteAttributes(XmlWriter writer)
        {
            writer.WriteAttributeString(Constants.XML_ATTR_TYPE,    PathType.GetPathTypeStringValue());
            // XML_ATTR_LEG_TYPE carries the saved type, not the current one, and it is written
            // only when the current type is not NA. The saved next ID is written only when it is
            // not Guid.Empty. ScanAttributes reads both back into the original values on reload.
            if (PathType != PathType.NA)
                writer.WriteAttributeString(Constants.XML_ATTR_LEG_TYPE, OriginalPathType.GetPathTypeStringValue());
            if (OriginalNextNodeID != Guid.Empty)
                writer.WriteAttributeString(Constants.XML_ATTR_LEG_NEXT, OriginalNextNodeID.ToString());
        }
        //
        // String Builder Views
        //
        public virtual void AppendTreeText(StringBuilder sb, int indent)
        {
            sb.Append(Constants.SB_PREFIX);
            if (indent > 0)
                sb.Append(' ', indent * Constants.SB_INDENT_SIZE);
            // The output is the same as AppendDescription; PathErrorNode overrides only
            // AppendTreeText, to add its reason.
            sb.AppendFormat(Constants.SB_PATH_NODE_SAFE, PathType.GetPathTypeStringValue(), _nextNodeID);
        }
        public virtual void AppendDescription(StringBuilder sb, int indent)
        {
            sb.Append(Constants.SB_PREFIX);
            if (indent > 0)
                sb.Append(' ', indent * Constants.SB_INDENT_SIZE);
            sb.AppendFormat(Constants.SB_PATH_NODE_SAFE, PathType.GetPathTypeStringValue(), _nextNodeID);
        }

        //
        // Replicator
        //
        public virtual PathNode Clone()
        {
            // The copy takes ImportID and the current type and next ID, but its original values
            // start at NA and Guid.Empty. As a result, HasChanged on the copy is true unless both
            // current values are also those defaults.
            return new PathNode(_pathType, _nextNodeID, ImportID);
        }

        //
        // Load before child item and after parent (ie we are /path/node)
        //
        public virtual void InitializeReader(MlReader reader)
        {

            var str = reader.ReadString();
            ImportID = str;
            // Text that is not a Guid leaves _nextNodeID as it was, while ImportID still takes the
            // text.
            if  ( Guid.TryParse(ImportID, out Guid g))
                _nextNodeID = g;
        }
        //
        // Scan attributes
        //
        public virtual void ScanAttributes(string attrName, string attrValue)
        {
            // Unknown attribute names and unparsable values are ignored, which leaves the matching
            // field unchanged. The returns below only end the method early.
            if (attrName == Constants.XML_ATTR_TYPE)
            {
                PathType p = PathType.NA;
                if (PathTypeClass.TryParsePathType(attrValue, ref p))
                {
                    _pathType = p;
                    return;
                }
            }
            else if (attrName == Constants.XML_ATTR_LEG_TYPE)
            {
                PathType pt = PathType.NA;
                if (PathTypeClass.TryParsePathType(attrValue, ref pt))
                {
                    OriginalPathType = pt;
                    return;
                }
            }
            else if (attrName == Constants.XML_ATTR_LEG_NEXT)
            {
                if (Guid.TryParse(attrValue, out Guid g))
                {
                    OriginalNextNodeID = g;
                    return;
                }
            }
        }
        //
        // Import from MlReader
        //
        public  bool Import(MlReader reader, string idName)
        {
            return false;
        }
     
        //
        // Equals / HashCode
        //
        public override bool Equals(object obj)
        {
            if (obj is null)
                return false;

            if (obj is PathNode pn)
            {
                // Equality ignores the original values. Two nodes with the same type, ImportID and
                // next ID are equal whatever HasChanged reports for each.
                if (_pathType != pn._pathType)
                    return false;
                if (ImportID != pn.ImportID)
                    return false;
                if (_nextNodeID != pn._nextNodeID)
                    return false;
                return true;
            }
            return false;
        }
        //
        // Get the hash code
        //
        public override int GetHashCode()
        {
            int hash = 0;

            // The hash sums the same three fields that Equals compares, and a null or empty
            // ImportID adds nothing. In an unchecked context the int sum wraps on overflow.
            hash += _pathType.GetHashCode();
            if (!String.IsNullOrEmpty(ImportID))
                hash += ImportID.GetHashCode();
            hash += _nextNodeID.GetHashCode();
            return hash;
        }
    }

}
