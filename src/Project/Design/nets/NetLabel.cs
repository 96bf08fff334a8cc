/*
 * Holds a net label's text, two end points and justification, and moves them between memory, a
 * binary project stream and XML. The constructor calls Initialize, which sets empty text, empty
 * points and centered justification. The standard and embedded binary formats write identical
 * layouts, each behind its own version constant. XML is read one tag at a time through Import.
 */
using System;
using System.Drawing;
using System.Xml;
using EVRALIX.Project.Types.Appearance;
using EVRALIX.Serialization;
using EVRALIX.Xml;

namespace EVRALIX.Project.Design.nets
{
    [Serializable]
    public class NetLabel : IDSISerializer, IXmlReader, IDSIEmbeddedSerializer
    {
        private static readonly short FILEVER = 5;
        private static readonly short EmbeddedFILEVER = 5;

        public NetLabel()
        {
            Initialize();
        }

        public string LabelText { get; set; }
        public Point Point1 { get; set; }
        public Point Point2 { get; set; }
        public Justification Justification { get; set; }

        public void Initialize()
        {
            LabelText = string.Empty;
            Point1 = Point.Empty;
            Point2 = Point.Empty;
            Justification = Justification.Center;
        }

        #region Implementation of EVRALIXSerializer

        public void Read(ProjectReader reader)
        {
            // The version short is read and discarded, so every stored version is parsed with the
            // same layout.
            reader.IOReadShort();
            LabelText = reader.IOReadString();
            // Point2 is stored before Point1, and Write must keep the same order or the two points
            // come back swapped.
            Point2 = reader.IOReadPoint();
            Point1 = reader.IOReadPoint();
            Justification = (Justification)reader.IOReadByte();
        }

        public int Write(ProjectWriter writer)
        {
            writer.IOWriteShort(FILEVER);
            int size = writer.IOWriteString(LabelText);
            writer.IOWritePoint(Point2);
            writer.IOWritePoint(Point1);
            writer.IOWriteByte((byte) Justification);
            return 2 + size;
        }

        #endregion

        #region Implementation of EVRALIXEmbeddedSerializer

        public void ReadEmbeddedFormat(ProjectReader reader)
        {
            reader.IOReadShort();
            LabelText = reader.IOReadString();
            Point2 = reader.IOReadPoint();
            Point1 = reader.IOReadPoint();
            Justification = (Justification) reader.IOReadByte();
        }

        public int WriteEmbeddedFormat(ProjectWriter writer)
        {
            writer.IOWriteShort(EmbeddedFILEVER);
            var size = writer.IOWriteString(LabelText);
            writer.IOWritePoint(Point2);
            writer.IOWritePoint(Point1);
            writer.IOWriteByte((byte) Justification);
            return 2 + size;
        }

        #endregion

        #region Implementation of IXmlReader

        public bool Import(MlReader xmlreader, string xmltag)
        {
            // Returns false when the tag was consumed and true when it is not one of the four
            // label tags, leaving all properties unchanged.
            if (xmltag == "LABELTEXT")
                LabelText = xmlreader.GetString(xmltag);
            else if (xmltag == "POINT1")
                Point1 = xmlreader.GetPoint(xmltag);
            else if (xmltag == "POINT2")
                Point2 = xmlreader.GetPoint(xmltag);
            else if (xmltag == "JUSTIFICATION")
            {
                // A justification string that does not parse leaves the current Justification as
                // it was rather than resetting it.
                if (JustificationClass.TryParse(xmlreader.GetString(xmltag), out var Rslt))
                    Justification = Rslt;
            }
            else
                return true;

            return false;
        }

        public void WriteXml(XmlWriter xmlwriter, string xmltag)
        {
            xmlwriter.WriteStartElement(xmltag);
            xmlwriter.WriteElementString("LABELTEXT", LabelText);
            // XML also writes POINT2 first, but Import matches by tag name, so element order does
            // not matter when reading back.
            xmlwriter.WritePoint(Point2, "POINT2");
            xmlwriter.WritePoint(Point1, "POINT1");
            xmlwriter.WriteElementString("JUSTIFICATION", Justification.GetStringValue());
            xmlwriter.WriteEndElement();
        }

        #endregion
    }
}
