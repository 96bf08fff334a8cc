using EVRALIX.Serialization;
using EVRALIX.Xml;

namespace EVRALIX.Project.Types.Appearance
{
    /// <summary>
    /// This class contains the object placement (x, y, order) settings
    /// </summary>
    public class ObjectPlacement : IDSISerializer, IXmlReader,
        IDSIEmbeddedSerializer
    {
        /// <summary>
        /// Version number written ahead of the binary fields; Read skips it without checking it.
        /// </summary>
        private static readonly short FILEVER = 3;

        private static readonly short EmbeddedFILEVER = 3;

        #region Constructor
        /// <summary>
        /// Default constructor
        /// </summary>
        public ObjectPlacement()
        {
            // Shared with the serializer interface so a new object and a reset one start with
            // identical defaults.
            Initialize();
        }
        #endregion
        #region Interface (Properties)
        /// <summary>
        /// Gets the x.
        /// </summary>
        public int X { get; set; }

        /// <summary>
        /// Gets the y.
        /// </summary>
        public int Y { get; set; }

        /// <summary>
        /// Gets the order.
        /// </summary>
        public int Order { get; set; }
        #endregion
        #region IDSISerializer Members
        /// <summary>
        /// Resets the placement to its defaults.
        /// </summary>
        public void Initialize()
        {
            X = 0;
            Y = 0;
            Order = 0;
        }

        /// <summary>
        /// Reads this instance.
        /// </summary>
        /// <param name="a_r">The _r.</param>
        public void Read( ProjectReader a_r )
        {
            // The version short is consumed and discarded so the following reads stay aligned with
            // the fields.
            a_r.ReadInt16();
            X = a_r.ReadInt32();
            Y = a_r.ReadInt32();
            Order = a_r.ReadInt32();
        }

        /// <summary>
        /// Writes this instance.
        /// </summary>
        /// <param name="a_w">The _w.</param>
        public int Write( ProjectWriter a_w )
        {
            // Field order (version, X, Y, Order) must match Read exactly, since the binary form
            // carries no field names.
            a_w.WriteInt16( FILEVER );
            a_w.WriteInt32( X );
            a_w.WriteInt32( Y );
            a_w.WriteInt32( Order );
            // The returned count is the bytes written here, which are one Int16
            // and three Int32 values.
            return 14;
        }
        #endregion
        #region IDSIEmbeddedSerializer Members

        /// <summary>
        /// Reads the embedded format.
        /// </summary>
        /// <param name="a_r">The _r.</param>
        public void ReadEmbeddedFormat( ProjectReader a_r )
        {
            // Same layout as Read; the leading version is skipped regardless of its value.
            a_r.ReadInt16();
            X = a_r.ReadInt32();
            Y = a_r.ReadInt32();
            Order = a_r.ReadInt32();
        }

        /// <summary>
        /// Writes the embedded format.
        /// </summary>
        /// <param name="a_w">The _w.</param>
        public int WriteEmbeddedFormat( ProjectWriter a_w )
        {
            // Embedded layout matches the plain one: version, then X, Y and Order as 32-bit
            // integers.
            a_w.WriteInt16( EmbeddedFILEVER );
            a_w.WriteInt32( X );
            a_w.WriteInt32( Y );
            a_w.WriteInt32( Order );
            return 14;
        }
        #endregion
        #region IXmlReader Members

        /// <summary>
        /// Imports the specified ml.
        /// </summary>
        /// <param name="a_r">The _r.</param>
        /// <param name="a_n">The _n.</param>
        /// <returns></returns>
        public bool Import( EVRALIX.Xml.MlReader a_r, string a_n )
        {
            // Names match the attribute names written by WriteXml; returning false lets the caller
            // handle a name this class does not own.
            if( a_n == "Order" )
            {
                Order = a_r.mReadInt( a_n );
            }
            else if( a_n == "X" )
            {
                X = a_r.mReadInt( a_n );
            }
            else if( a_n == "Y" )
            {
                Y = a_r.mReadInt( a_n );
            }
            else return false;

            return true;
        }

        /// <summary>
        /// Writes the placement as an XML element.
        /// </summary>
        /// <param name="a_w">The writer.</param>
        /// <param name="a_n">The element name.</param>
        public virtual void WriteXml( 
            System.Xml.XmlWriter a_w, string a_n )
        {
            // Attribute names must stay "X", "Y" and "Order" so that Import recognises them when
            // reading back.
            EVRALIX.Xml.MlWriter.WriteStartElement( a_w, a_n );
            a_w.WriteAttributeString( "X", this.X.ToString() );
            a_w.WriteAttributeString( "Y", this.Y.ToString() );
            a_w.WriteAttributeString( "Order", this.Order.ToString() );
            EVRALIX.Xml.MlWriter.WriteEndElement( a_w );
        }
        #endregion
    }
}
