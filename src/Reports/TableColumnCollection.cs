/*
 * Keeps a table's columns in a list, stamps each column added through Add with its position, and
 * moves the columns to and from XML. When reading, Import builds one column for each TableColumn
 * element it is handed. When writing, WriteXml emits a Columns element that carries a Count
 * attribute, with every column nested inside it.
 */
using System.Collections.Generic;
using System.Xml;
using EVRALIX.Xml;

namespace EVRALIX.Reports
{
    internal class TableColumnCollection : IEnumerable<TableColumn>, IXmlReader, IXmlReaderPreProcess
    {
        List<TableColumn> list;

        public TableColumnCollection()
        {
            list = new List<TableColumn>();
        }

        public TableColumnCollection(int minCapacity)
        {
            list = new List<TableColumn>(minCapacity);
        }

        public TableColumn this[int index] => list[index];

        public int Count => list.Count;

        public int Capacity
        {
            get => list.Capacity;
            set => list.Capacity = value;
        }

        public void Add(TableColumn column)
        {
            list.Add(column);
            // Index is the position the column has just taken, so the first column gets 0 and the
            // third gets 2.
            column.Index = list.Count - 1;
        }

        public void AddRange(IEnumerable<TableColumn> items)
        {
            list.AddRange(items);
        }

        public IEnumerator<TableColumn> GetEnumerator()
        {
            return list.GetEnumerator();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return list.GetEnumerator();
        }

        public bool Import(MlReader reader, string nm)
        {
            if (nm == "TableColumn")
            {
                Add(reader.ReadClassData<TableColumn>(nm));
                // Returning true tells the reader this element was consumed; any other name
                // returns false and is left for the reader to handle.
                return true;
            }
            return false;
        }

        public void WriteXml(XmlWriter writer)
        {
            writer.WriteStartElement("Columns");
            writer.WriteAttributeString("Count", list.Count.ToString());
            foreach (TableColumn column in list)
                column.WriteXmlColumn(writer);
            writer.WriteEndElement();
        }

        public void InitializeReader(MlReader reader)
        {
        }
    }
}
