/*
 * Keeps a report table's rows in order and gives each row its zero-based Index as it is added.
 * Import routes each TableRow element through AddRow, so rows read from XML are numbered the same
 * way as rows added in code. WriteXml records a Count attribute that InitializeReader uses on the
 * next read to size the list ahead. DrawRows then has every row draw itself into the same table,
 * in list order.
 */
using System.Collections;
using System.Collections.Generic;
using System.Xml;

using EVRALIX.Xml;
using TXTextControl;

namespace EVRALIX.Reports
{
    internal class TableRowCollection : IEnumerable<TableRow>, IXmlReader, IXmlReaderPreProcess
    {
        private List<TableRow> list;

        public TableRowCollection()
        {
            list = new List<TableRow>();
        }

        public TableRow this[int index] => list[index];
        public int Count => list.Count;

        /// <summary>
        /// This is the only path that sets Index, which DrawRow uses to find its table row. Rows
        /// must therefore enter through this method to land on the right table row.
        /// </summary>
        public void AddRow(TableRow row)
        {
            list.Add(row);
            row.Index = list.Count - 1;
        }

        public void DrawRows(TextControl textControl, Table table, TableObject tableObject)
        {
            foreach (var item in list)
            {
                item.DrawRow(textControl, table, tableObject);
            }
        }

        #region IEnumerable Methods
        public IEnumerator<TableRow> GetEnumerator()
        {
            return list.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return list.GetEnumerator();
        }
        #endregion //IEnumerable Methods

        #region IXmlReader Interface
        public bool Import(MlReader reader, string name)
        {
            switch (name)
            {
                case "TableRow":
                    AddRow(reader.ReadClassData<TableRow>(name));
                    break;
                default:
                    return false;
            }
            return true;
        }

        public void WriteXml(XmlWriter writer)
        {
            writer.WriteStartElement("Rows");
            // The Count is only a sizing hint for InitializeReader. Import builds the rows from
            // the child elements, not from this number.
            writer.WriteAttributeString("Count", Count.ToString());
            foreach (TableRow tableRow in list)
            {
                tableRow.WriteXml(writer);
            }
            writer.WriteEndElement();
        }
        #endregion //IXmlReader Interface

        #region IXmlReaderPreProcess Interface
        public void InitializeReader(MlReader reader)
        {
            int count = reader.GetAttribute("Count", 0);
            // A missing or zero Count leaves the default capacity. For example, Count 5 reserves
            // room for five rows before any are read.
            if (count > 0)
            {
                list.Capacity = count;
            }
        }
        #endregion //IXmlReaderPreProcess Interface
    }
}
