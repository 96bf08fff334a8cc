/*
 * Writes a drawing scale to XML as a single named element that carries its X and Y factors as
 * attributes, in the form ReadScale parses back.
 */
using System.Globalization;
using System.Xml;

using EVRALIX.Project;
using EVRALIX.Draw;
using EVRALIX.Project.Diagnostics;

#pragma warning disable CA1062
#pragma warning disable CA1822
namespace EVRALIX.Xml
{
    internal class DrawMlWriter
    {
        #region Project Components
        public static void WriteScale(XmlWriter writer, Scale projectScale, string elementName)
        {
            writer.WriteStartElement(elementName);

            // Invariant culture keeps the decimal separator as '.', so a scale of 1.5 reads back
            // as 1.5 on any locale.
            writer.WriteAttributeString("XScale", projectScale.XScale.ToString(CultureInfo.InvariantCulture));
            writer.WriteAttributeString("YScale", projectScale.YScale.ToString(CultureInfo.InvariantCulture));

            writer.WriteEndElement();
        }
        #endregion
    }

}
#pragma warning restore CA1822
#pragma warning restore CA1062
