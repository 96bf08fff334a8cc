/*
 * Reads drawing values back from XML through an MlReader: a scale from two attributes, named
 * colors through ParseColor, and a color packed into an integer. ReadScale walks the stream
 * forward until the named element closes, so afterwards the reader sits on that element's end tag
 * or on its empty tag.
 */
using System;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using System.Xml;
using EVRALIX.Project;

#pragma warning disable CA1062
#pragma warning disable CA1822
namespace EVRALIX.Xml
{
    static class XmlReaderWriterExtensions
    {
        #region XmlReader
        public static Draw.Scale ReadScale( this MlReader reader, string memberName )
        {
            // These zeros are returned when the element never appears before end of file.
            float xScale = 0.0f;
            float yScale = 0.0f;

            do
            {
                if (reader.Reader.IsStartElement() && reader.Reader.Name == memberName)
                {
                    //Read the ElementName
                    try
                    {
                        // TryParse sets the value to 0 for a missing or malformed attribute rather
                        // than throwing.
                        float.TryParse(reader.Reader[ "XScale" ], NumberStyles.Float, CultureInfo.InvariantCulture, out xScale);
                        float.TryParse(reader.Reader[ "YScale" ], NumberStyles.Float, CultureInfo.InvariantCulture, out yScale);
                    }
                    catch (Exception e)
                    {
                        MessageBox.Show(e.Message, "O2 Studio - ParseReadMember Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                }

                // An empty element such as <Scale XScale="2" YScale="1"/> has no end tag, so the
                // loop also stops on it right after its attributes are read.
                if ((reader.Reader.NodeType == XmlNodeType.EndElement || reader.Reader.IsEmptyElement) &&
                    reader.Reader.Name == memberName)
                {
                    break;
                }

                //Continue to the end of the ElementName
                reader.Reader.Read();
            }
            while (!reader.Reader.EOF);

            return new Draw.Scale( xScale, yScale );
        }

        public static Color ReadColor( this MlReader reader, string elementName )
        {
            return EVRALIX.Draw.ColorsExtensions.ParseColor(reader.ReadElementString(elementName));
        }

        /// <summary>
        /// Reads the element from the XmlReader passed in, not from the MlReader's own reader.
        /// </summary>
        public static Color ReadColorNode( this MlReader reader, XmlReader xmlInterface, ref string elementName )
        {
            return EVRALIX.Draw.ColorsExtensions.ParseColor( xmlInterface.ReadElementString( elementName ) );
        }

        public static System.Drawing.Color ReadPackedColor( this MlReader reader, string elementName)
	    {
            int customColor;
            customColor = reader.ReadElementInt(elementName);
            // The low byte is red, then green, then blue, with alpha fixed at 255; 0xFF8000 gives
            // red 0x00, green 0x80, blue 0xFF.
            return Color.FromArgb((0xFF & customColor), ((0xFF00 & customColor) >> 8), ((0xFF0000 & customColor) >> 16));
	    }
        #endregion
    }

}
#pragma warning restore CA1822
#pragma warning restore CA1062
