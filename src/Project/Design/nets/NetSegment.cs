/*
 * Holds the two end points of a net segment and converts them to and from a binary project stream
 * and XML. Initialize, run by the constructor, sets both points to Point.Empty. The standard and
 * embedded binary formats share one layout, each with its own version constant: a version short
 * followed by Point1, then Point2. Import takes one XML tag per call.
 */
using System;
using System.Drawing;
using System.Xml;
using EVRALIX.Serialization;
using EVRALIX.Xml;

namespace EVRALIX.Project.Design.nets
{
    [Serializable]
    public class NetSegment : IDSISerializer, IXmlReader, IDSIEmbeddedSerializer
    {
        private static readonly short FILEVER = 5;
        private static readonly short EmbeddedFILEVER = 5;

        public NetSegment()
        {
            Initialize();
        }

        public Point Point1 { get; set; }
        public Point Point2 { get; set; }

        public void Initialize()
        {
            Point1 = Point.Empty;
            Point2 = Point.Empty;
        }

        #region Implementation of EVRALIXSerializer

        public void Read(ProjectReader reader)
        {
            // The version short is skipped without checking, so all versions are read with the
            // same two-point layout.
            reader.IOReadShort();
            Point1 = reader.IOReadPoint();
            Point2 = reader.IOReadPoint();
        }

        public int Write(ProjectWriter writer)
        {
            writer.IOWriteShort(FILEVER);
            writer.IOWritePoint(Point1);
            writer.IOWritePoint(Point2);
            return 4 + 4;
        }

        #endregion

        #region Implementation of EVRALIXEmbeddedSerializer

        public void ReadEmbeddedFormat(ProjectReader reader)
        {
            reader.IOReadShort();
            Point1 = reader.IOReadPoint();
            Point2 = reader.IOReadPoint();
        }

        public int WriteEmbeddedFormat(ProjectWriter writer)
        {
            writer.IOWriteShort(EmbeddedFILEVER);
            writer.IOWritePoint(Point1);
            writer.IOWritePoint(Point2);
            return 4 + 4;
        }

        #endregion

        #region Implementation of IXmlReader

        public bool Import(MlReader xmlreader, string xmltag)
        {
            // Returns false for POINT1 or POINT2 once stored, and true for any other tag, which
            // leaves both points untouched.
            if (xmltag == "POINT1")
                Point1 = xmlreader.GetPoint(xmltag);
            else if (xmltag == "POINT2")
                Point2 = xmlreader.GetPoint(xmltag);
            else
                return true;

            return false;
        }

        public void WriteXml(XmlWriter xmlwriter, string xmltag)
        {
            xmlwriter.WriteStartElement(xmltag);
            xmlwriter.WritePoint(Point1, "POINT1");
            xmlwriter.WritePoint(Point2, "POINT2");
            xmlwriter.WriteEndElement();
        }

        #endregion
    }
}
