/*
 * Report objects that build a list table in a TextControl and write XML.
 */
using EVRALIX.Projects;
using TXTextControl;
using System.Windows.Forms;
using System.Xml;
using TX = TXTextControl;

namespace EVRALIX.Reports
{
    interface IDocumentObject
    {
        void BuildListTable(TextControl tx);

        void Write(XmlWriter writer);

    }
}
