/*
 * Holds an arrow on a net as two points and an ArrowType, and moves that state through three
 * formats: the binary project format, an embedded binary format and XML attributes. Both binary
 * formats use the same layout. That layout is a version, then Point1, then Point2, then Kind as
 * one byte, and each Read method consumes the fields in that order. Import sets one property for
 * each recognised attribute name, and WriteXml writes all three properties as attributes of one
 * element.
 */
using EVRALIX.Serialization;
using System.Drawing;
using System.Xml;
using EVRALIX.Xml;
using EVRALIX.Project;

namespace EVRALIX.Project.Design.nets
{
    public class NetArrow : EVRALIX.Serialization.IDSISerializer, EVRALIX.Xml.IXmlReader, EVRALIX.Serialization.IDSIEmbeddedSerializer
    {
        public NetArrow()
        {
            ResetState();
        }

        /// <summary>
        /// The constructor calls this to give every property a defined starting value: both points
        /// at the origin and Kind at the enum's zero value.
        /// </summary>
        public void ResetState()
        {
            this.Point1 = Point.Empty;
            this.Point2 = Point.Empty;
            this.Kind = default(ArrowType);
        }


        #region IDSISerializer Members

        /// <summary>
        /// This constant and EmbeddedFILEVER are both taken from the same resource element index.
        /// </summary>
        private static readonly short FILEVER = (short)ResourceArrays.GetInt32Element(5);

        public void Read(EVRALIX.Serialization.ProjectReader reader)
        {
            // The version returned here is not consulted, so the fields are read in the same order
            // whatever version was stored.
            reader.ReadVersion();

            this.Point1 = reader.ReadPoint();
            this.Point2 = reader.ReadPoint();
            // Write stored Kind as a single byte, so that byte is cast straight back to ArrowType.
            this.Kind = (ArrowType)reader.ReadByte();
        }

        public int Write(EVRALIX.Serialization.ProjectWriter writer)
        {
            // The field order here must match Read: version, Point1, Point2, then Kind.
            writer.WriteVersion(FILEVER);

            writer.Write(this.Point1);
            writer.Write(this.Point2);
            writer.Write((byte)this.Kind);

            // The result is 0 on every path.
            return 0;
        }

        #endregion

        #region IDSIEmbeddedSerializer Members

        private static readonly short EmbeddedFILEVER = (short)ResourceArrays.GetInt32Element(5);

        public void ReadEmbeddedFormat(EVRALIX.Serialization.ProjectReader reader)
        {
            // Reads the same layout as Read, so after the version both formats parse the same way.
            reader.ReadVersion();

            this.Point1 = reader.ReadPoint();
            this.Point2 = reader.ReadPoint();
            this.Kind = (ArrowType)reader.ReadByte();
        }

        public int WriteEmbeddedFormat(EVRALIX.Serialization.ProjectWriter writer)
        {
            writer.WriteVersion(EmbeddedFILEVER);

            writer.Write(this.Point1);
            writer.Write(this.Point2);
            writer.Write((byte)this.Kind);

            return 0;
        }

        #endregion

        #region IXmlReader Members

        public bool Import(EVRALIX.Xml.MlReader reader, string name)
        {
            // Only the names Point1, Point2 and type are handled here; a false result tells the
            // caller that this object did not consume the name.
            if (name == "Point1")
                this.Point1 = reader.LoadPoint(name);
            else if (name == "Point2")
                this.Point2 = reader.LoadPoint(name);
            else if (name == "type")
                this.Kind = ArrowTypeClass.ParseArrowType(reader.LoadString(name));
            else
                return false;
            return true;
        }

        public void WriteXml(XmlWriter writer, string name)
        {
            writer.WriteStartElement(name);

            // Points are written as "X,Y", so Point(3, -4) becomes "3,-4".
            writer.WriteAttributeString("Point1", this.Point1.X + "," + this.Point1.Y);
            writer.WriteAttributeString("Point2", this.Point2.X + "," + this.Point2.Y);
            // Import reads this text back through ArrowTypeClass.ParseArrowType.
            writer.WriteAttributeString("type", ArrowTypeExtensions.GetArrowTypeString(this.Kind));

            writer.WriteEndElement();
        }

        #endregion

        #region Properties

        public System.Drawing.Point Point1 { get; set; }
        public System.Drawing.Point Point2 { get; set; }
        public EVRALIX.Project.Design.nets.ArrowType Kind { get; set; }
        #endregion
    }
}
