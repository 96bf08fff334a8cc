/*
 * A path node that always reports the sequential path type and carries an integer sequence number.
 * It is filled from markup through InitializeReader and ScanAttributes and renders itself as a
 * single self-closing Ordered line for tree text. Its clone is a new instance that keeps the
 * sequence and the next-node link.
 */
using System;
using System.Text;

using EVRALIX.Xml;

namespace EVRALIX.DataConverters.DASH
{
    internal class PathOrdered
        : PathNode
    {
        #region Property Values

        #region PathType

        public override PathType PathType
        {
            get 
            { 
                return PathType.Sequential; 
            }
        }

        #endregion

        #region Sequence

        public int Sequence
        {
            get { return this._sequence; }
            set { this._sequence = value; }
        }

        #endregion

        #endregion

        #region Fields

        private int _sequence;

        #endregion

        #region Constructors
        /// <summary>
        /// Default Constructor.
        /// </summary>
        public PathOrdered()
        {
            // Attributes
            this.Sequence = 0;
        }
        /// <summary>
        /// Typed Constructor.
        /// </summary>
        /// <param name="sequence"></param>
        public PathOrdered(int sequence)
            : base(PathType.Sequential)
        {
            // Attributes
            this.Sequence = sequence;
        }
        /// <summary>
        /// Typed Constructor.
        /// </summary>
        /// <param name="sequence"></param>
        /// <param name="nextNodeID"></param>
        public PathOrdered(int sequence, Guid nextNodeID)
            : base(PathType.Sequential, nextNodeID)
        {
            // Attributes
            this.Sequence = sequence;
        }
        #endregion

        #region AppendTreeText

        /// <summary>
        /// Indents two spaces per level, e.g. level 3 gives six spaces; zero or negative levels add
        /// nothing.
        /// </summary>
        private void WriteTabLevel(StringBuilder st, int tabLevel)
        {
            if (tabLevel > 0)
                st.Append(new string('\x20', tabLevel * 2));
        }
        public override void AppendTreeText(System.Text.StringBuilder st, int argTabLevel)
        {
            this.WriteTabLevel(st, argTabLevel);
            // The NextNodeID value is written under the FromNodeID attribute name.
            st.Append(string.Format("<Ordered Sequence=\"{0}\" FromNodeID=\"{1}\" link=\"flow\"/>", this.Sequence, this.NextNodeID));
        }

        #endregion

        #region Clone

        public override PathNode Clone()
        {
            // Only Sequence and NextNodeID are carried over, through the typed constructor that
            // also passes the sequential path type to the base.
            return new PathOrdered(this.Sequence, this.NextNodeID);
        }

        #endregion

        #region InitializeReader

        public override void InitializeReader(MlReader mlReader)
        {
            // Sets the path type field before the base reader setup runs, since the default
            // constructor used for reader-created nodes does not pass a path type to the base.
            this._pathType = PathType.Sequential;
            base.InitializeReader(mlReader);
        }

        #endregion

        #region ScanAttributes

        public override void ScanAttributes(string attribName, string attribValue)
        {
            // Attribute names match case-insensitively; a sequence value that does not parse as an
            // integer leaves Sequence unchanged.
            switch (attribName.ToLower())
            {
                case "sequence":
                    int value = 0;
                    if (Int32.TryParse(attribValue, out value))
                        this.Sequence = value;
                    break;
            }
        }

        #endregion
    }
}
