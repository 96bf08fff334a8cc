/*
 * Holds a junction on a net as two points and a visibility flag, and carries that state through
 * the binary project format, an embedded binary format and XML attributes. Both binary formats
 * share one layout: a version, then Point1, then Point2, then Visible as a boolean. Each reader
 * consumes those fields in that same order. Import assigns one property for each recognised
 * attribute name, and WriteXml writes all three properties onto a single element.
 */
using System;
using EVRALIX.Serialization;
using EVRALIX.Project;
using System.Drawing;
using EVRALIX.Xml;
using System.Xml;
using System.Xml.Serialization;

namespace EVRALIX.Project.Design.nets
{
    [Serializable()]
    public class NetJunction : EVRALIX.Serialization.IDSISerializer, EVRALIX.Xml.IXmlReader, EVRALIX.Serialization.IDSIEmbeddedSerializer
    {
        public NetJunction()
        {
            ResetState();
        }

        /// <summary>
        /// Visible starts as true, while both points start at the origin; the constructor relies on
        /// this method for its defaults.
        /// </summary>
        public void ResetState()
        {
            this.Point1 = Point.Empty;
            this.Point2 = Point.Empty;
            this.Visible = true;
        }

        #region IDSISerializer Members

        /// <summary>
        /// Uses the same resource element index as EmbeddedFILEVER and as both of NetArrow's
        /// version constants.
        /// </summary>
        private static readonly short FILEVER = (short)ResourceArrays.GetInt32Element(5);

        public void Read(EVRALIX.Serialization.ProjectReader reader)
        {
            // The version is read but not checked, so the layout is the same for any stored
            // version.
            reader.ReadVersion();

            this.Point1 = reader.ReadPoint();
            this.Point2 = reader.ReadPoint();
            this.Visible = reader.ReadBoolean();
        }

        public int Write(EVRALIX.Serialization.ProjectWriter writer)
        {
            // Must stay in step with Read: version, Point1, Point2, then Visible.
            writer.WriteVersion(FILEVER);

            writer.Write(this.Point1);
            writer.Write(this.Point2);
            writer.Write(this.Visible);

            return 0;
        }

        #endregion

        #region IDSIEmbeddedSerializer Members

        private static readonly short EmbeddedFILEVER = (short)ResourceArrays.GetInt32Element(5);

        public void ReadEmbeddedFormat(EVRALIX.Serialization.ProjectReader reader)
        {
            // Same layout as Read, so data in either binary format parses the same way after the
            // version.
            reader.ReadVersion();

            this.Point1 = reader.ReadPoint();
            this.Point2 = reader.ReadPoint();
            this.Visible = reader.ReadBoolean();
        }

        public int WriteEmbeddedFormat(EVRALIX.Serialization.ProjectWriter writer)
        {
            writer.WriteVersion(EmbeddedFILEVER);

            writer.Write(this.Point1);
            writer.Write(this.Point2);
            writer.Write(this.Visible);

            return 0;
        }

        #endregion

        #region IXmlReader Members

        public bool Import(EVRALIX.Xml.MlReader reader, string name)
        {
            // Any name other than Point1, Point2 or Visible returns false, which tells the caller
            // that the attribute was not consumed here.
            if (name == "Point1")
                this.Point1 = reader.LoadPoint(name);
            else if (name == "Point2")
                this.Point2 = reader.LoadPoint(name);
            else if (name == "Visible")
                this.Visible = reader.LoadBool(name);
            else
                return false;
            return true;
        }

        public void WriteXml(XmlWriter writer, string name)
        {
            writer.WriteStartElement(name);

            // Each point is written as "X,Y"; for example, Point(10, 20) gives "10,20".
            writer.WriteAttributeString("Point1", this.Point1.X + "," + this.Point1.Y);
            writer.WriteAttributeString("Point2", this.Point2.X + "," + this.Point2.Y);
            // bool.ToString writes "True" or "False", and Import reads the value back with
            // LoadBool.
            writer.WriteAttributeString("Visible", this.Visible.ToString());

            writer.WriteEndElement();
        }

        #endregion

        public Point Point1 { get; set; }
        public Point Point2 { get; set; }
        public bool Visible { get; set; }
    }
}
