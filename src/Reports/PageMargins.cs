/*
 * Holds a page's four margins in inches, each 0.25 by default, and moves them between XML and the
 * text control. Import sets one side from the reader when the element name matches one of the four
 * sides, so a caller can pass it each child element name in turn. WriteXml writes those same four
 * children inside a Margins element. ToTextControlMargins turns the inch values into points.
 */
using EVRALIX.Xml;

#nullable enable

namespace EVRALIX.Reports
{
    /// <summary>
    /// Page margins in inches.
    /// </summary>
    internal class PageMargins : IXmlReader
    {
        public double Top { get; set; }
        public double Bottom { get; set; }
        public double Left { get; set; }
        public double Right { get; set; }

        public PageMargins()
        {
            // Every side starts at a quarter inch, which ToTextControlMargins turns into 18 points
            // (0.25 × 72).
            double fixedMargin = 0.25;

            this.Top = fixedMargin;
            this.Bottom = fixedMargin;
            this.Left = fixedMargin;
            this.Right = fixedMargin;
        }

        /// <summary>
        /// Parameters run top, left, bottom, right, the same order WriteXml uses for the
        /// elements.
        /// </summary>
        public PageMargins(double top, double left, double bottom, double right)
        {
            this.Top = top;
            this.Bottom = bottom;
            this.Left = left;
            this.Right = right;
        }

        /// <summary>
        /// Names are compared exactly and case-sensitively. The reader's value is read only on a
        /// match; any other name returns false without reading.
        /// </summary>
        public bool Import(MlReader reader, string name)
        {
            if (string.Equals(name, "Top"))
            {
                this.Top = reader.DoubleValue();
                return true;
            }
            else if (string.Equals(name, "Left"))
            {
                this.Left = reader.DoubleValue();
                return true;
            }
            else if (string.Equals(name, "Bottom"))
            {
                this.Bottom = reader.DoubleValue();
                return true;
            }
            else if (string.Equals(name, "Right"))
            {
                this.Right = reader.DoubleValue();
                return true;
            }
            else
            {
                return false;
            }
        }

        public void WriteXml(System.Xml.XmlWriter writer)
        {
            writer.WriteStartElement("Margins");
            // The round-trip "R" format with the invariant culture writes text that parses back to
            // the same double in any locale, for example "0.25" and never "0,25".
            writer.WriteElementString("Top", this.Top.ToString("R", System.Globalization.CultureInfo.InvariantCulture));
            writer.WriteElementString("Left", this.Left.ToString("R", System.Globalization.CultureInfo.InvariantCulture));
            writer.WriteElementString("Bottom", this.Bottom.ToString("R", System.Globalization.CultureInfo.InvariantCulture));
            writer.WriteElementString("Right", this.Right.ToString("R", System.Globalization.CultureInfo.InvariantCulture));
            writer.WriteEndElement();
        }

        public TXTextControl.PageMargins ToTextControlMargins()
        {
            // Each inch value is multiplied by 72 to give points and then cast to float. The
            // arguments are passed as left, top, right, bottom, which differs from this class's
            // constructor order.
            return new TXTextControl.PageMargins((float)(Left * 72), (float)(Top * 72), (float)(Right * 72), (float)(Bottom * 72));
        }
    }
}
