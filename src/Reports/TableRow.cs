/*
 * Holds one report table row: its cells, its position, a tree indent level and whether it spans
 * the full width. The row is read from and written to XML, with the attributes handled by
 * InitializeReader and WriteXml and each TableCell child element by Import. DrawRow then renders
 * the row's cells into an existing TX Text Control table. It locates its table row from Index,
 * which TableRowCollection assigns, so a row must be added through that collection before it is
 * drawn.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Xml;
using TXTextControl;
using EVRALIX.Xml;

namespace EVRALIX.Reports
{
    internal class TableRow: IXmlReader, IXmlReaderPreProcess
    {
        public List<TableCell> Cells { get; private set; }
        /// <summary>
        /// Zero-based position in the owning collection. Table row Index + 2 is the one drawn, so
        /// Index 0 fills table row 2.
        /// </summary>
        public int Index { get; internal set; }
        public int TreeLevel { get; set; }
        public bool SpanRow { get; set; }

        public TableRow()
        {
            Index = 0;
            SpanRow = false;
            Cells = new List<TableCell>();
            TreeLevel = 0;
        }

        public void InitializeReader(MlReader reader)
        {
            // Both values come from attributes on the TableRow element, which WriteXml only writes
            // when they differ from the constructor defaults.
            SpanRow = reader.ReadBooleanAttribute("SpanRow");
            TreeLevel = reader.GetAttribute("TreeLevel", 0);
        }

        public TableCell this[int index] => Cells[index];

        public int Count => Cells.Count;

        public void AddCell(TableCell tableCell)
        {
            Cells.Add(tableCell);
        }

        /// <summary>
        /// Any element other than TableCell returns false and is not consumed here. Cells keep the
        /// order in which they appear.
        /// </summary>
        public bool Import(MlReader reader, string name)
        {
            switch (name)
            {
                case "TableCell":
                    Cells.Add(reader.ReadClassData<TableCell>(name));
                    break;
                default:
                    return false;
            }
            return true;
        }

        public void WriteXml(XmlWriter writer)
        {
            writer.WriteStartElement("TableRow");
            // At level 0 the attribute is left out, and InitializeReader's default of 0 restores
            // it on read.
            if (TreeLevel != 0)
            {
                writer.WriteAttributeString("TreeLevel", TreeLevel.ToString());
            }
            if (SpanRow)
            {
                writer.WriteAttributeString("SpanRow", SpanRow.ToString());
            }
            foreach (TableCell tableCell in (Cells))
            {
                tableCell.WriteXmlCell(writer);
            }
            writer.WriteEndElement();
        }

        public void DrawRow(TextControl textControl, Table table, TableObject tableObject)
        {
            // A span row's table row is selected and its cells merged. Only the first cell's value
            // is then drawn, across the whole width.
            if (SpanRow)
            {
                var row = table.Rows.GetItem(Index + 2);
                row.Select();

                table.MergeCells();
                if (Cells.Count > 0)
                {
                    DrawCell(textControl, table, tableObject, 0);
                }
            }
            else
            {
                for (int i = 0; i < Cells.Count; i++)
                {
                    DrawCell(textControl, table, tableObject, i);
                }
            }

            // The indent always goes on the first column, after the cells are drawn. For example,
            // TreeLevel 2 gives DefaultIndent + 2 × IndentationPerLevel.
            table.Cells.GetItem(Index + 2, 1).CellFormat.LeftTextDistance = TableObject.DefaultIndent + TableObject.IndentationPerLevel*TreeLevel;
        }


        /// <summary>
        /// columnIndex indexes both Cells and tableObject.Columns, so Columns needs an entry for
        /// every cell drawn. The TX cell column is columnIndex + 1.
        /// </summary>
        private void DrawCell(TextControl textControl, Table table, TableObject tableObject, int columnIndex)
        {
            TableColumn column = tableObject.Columns[columnIndex];
            TableCell tableCell = Cells[columnIndex];
            TXTextControl.TableCell cell = table.Cells.GetItem(Index + 2, columnIndex + 1);

            // With alternating colours on, odd indices get the grey fill. For example, Index 1
            // (table row 3) is shaded and Index 0 is not.
            if (tableObject.UseAltRowColors && Index % 2 != 0)
            {
                tableCell.RenderCellWithColor(textControl, cell, Color.FromArgb(235, 235, 235), HorizontalAlignmentExtensions.ToDocumentEditorAlignment(column.CellValuesTextAlign), VerticalAlignment.Center, false);
            }
            else
            {
                tableCell.RenderCellValue(textControl, cell, HorizontalAlignmentExtensions.ToDocumentEditorAlignment(column.CellValuesTextAlign), VerticalAlignment.Center, false, true);
            }
        }
    }
}
