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

            // Values are written with the current culture's ToString, so a comma decimal separator
            // can appear in the attribute; ReadScale parses them back the same way.
            writer.WriteAttributeString("XScale", projectScale.XScale.ToString());
            writer.WriteAttributeString("YScale", projectScale.YScale.ToString());

            writer.WriteEndElement();
        }
        #endregion
    }

}
#pragma warning restore CA1822
#pragma warning restore CA1062
