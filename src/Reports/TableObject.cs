/*
 * Holds a report table's columns and rows, writes the table into a TXTextControl document, and
 * saves or loads it as XML. The constructors, SetCaptions and SetWidths shape the columns, and
 * CreateRow adds rows sized to the current column count. BuildListTable lays out a header row of
 * captions, then hands the rows to TableRowCollection to draw. Import and InitializeReader read
 * back what Write produces.
 */
using System;
using System.Xml;
using EVRALIX.Xml;
using TXTextControl;

namespace EVRALIX.Reports
{
    internal class TableObject : IDocumentObject, IXmlReader, IXmlReaderPreProcess
    {
        /// <summary>Left text distance of first-column cells, and what each tree level adds, in twips.</summary>
        public const int DefaultIndent = 100;
        public const int IndentationPerLevel = 200;

        public bool UseAltRowColors { get; set; }

        public TableColumnCollection Columns { get; private set; }

        public TableRowCollection Rows { get; private set; }

        public TableObject()
        {
            UseAltRowColors = false;
            Columns = new TableColumnCollection();
            Rows = new TableRowCollection();
        }

        public TableObject(string[] labels)
        {
            UseAltRowColors = false;
            Columns = new TableColumnCollection(labels.Length);
            SetCaptions(labels);
            Rows = new TableRowCollection();
        }

        public TableObject(string[] labels, int[] Widths, bool useAltRowColors)
        {
            UseAltRowColors = useAltRowColors;
            Columns = new TableColumnCollection(labels.Length);
            SetCaptions(labels);
            // SetCaptions has already created one column per label, so this call only overwrites
            // their widths. Widths must have at least as many entries as labels, and any extra
            // entries append columns with a placeholder caption.
            SetWidths(Widths);
            Rows = new TableRowCollection();
        }

        public TableObject(TableColumn[] columns)
        {
            UseAltRowColors = false;
            Columns = new TableColumnCollection(columns.Length);
            Columns.AddRange(columns);
            Rows = new TableRowCollection();
        }

        public void SetCaptions(string[] labels)
        {
            int i;
            // Existing columns are renamed first, so labels needs at least Count entries. For
            // example, two columns and three labels rename columns 0 and 1 and then append a third
            // column of width 5.
            for (i = 0; i < Columns.Count; i++)
            {
                TableColumn column = Columns[i];
                string caption = labels[i];
                column.Caption = caption;
            }
            if (Columns.Capacity < labels.Length)
                Columns.Capacity = labels.Length;
            while (i < labels.Length)
            {
                Columns.Add(new TableColumn(labels[i], 5, false));
                i++;
            }
        }

        public void SetWidths(int[] widths)
        {
            int i;
            // Follows the same scheme as SetCaptions, but appended columns get a placeholder
            // caption and are not set to fill.
            for (i = 0; i < Columns.Count; i++)
            {
                TableColumn column = Columns[i];
                int w = widths[i];
                column.Width = w;
            }
            if (Columns.Capacity < widths.Length)
                Columns.Capacity = widths.Length;
            while (i < widths.Length)
            {
                Columns.Add(new TableColumn("Column ", widths[i], false));
                i++;
            }
        }

        public void BuildListTable(TextControl tc)
        {
            // The table gets one row more than Rows holds, because row 1 carries the captions. The
            // new table is then taken to be the last one the collection enumerates.
            tc.Tables.Add(Rows.Count + 1, Columns.Count);
            TXTextControl.Table table = null;
            foreach (TXTextControl.Table t in tc.Tables)
                table = t;

            // Width of the writable area of the page, in inches.
            double docWidth = (double)(tc.PageSize.Width - tc.PageMargins.Left - tc.PageMargins.Right) / 100.0;

            // Fixed columns give their Width in hundredths of an inch, while fill columns share
            // whatever width remains in proportion to their Width.
            double fillWidth = 0, widthSum = 0;
            foreach (TableColumn column in Columns)
            {
                if (column.Fill)
                    fillWidth += column.Width;
                else
                    widthSum += column.Width;
            }
            // This is the width in inches left for fill columns. For example, 6.5 inches of
            // writable width with fixed widths of 100 and 150 leaves 4.0 inches, which fill widths
            // of 1 and 3 split into 1.0 and 3.0 inches.
            double docWidth2 = docWidth - widthSum / 100.0;

            for (int i = 0; i < Columns.Count; i++)
            {
                // Column and cell numbers in the text control start at 1, hence i + 1.
                TXTextControl.TableColumn tableColumn = table.Columns.GetItem(i + 1);
                TableColumn column = Columns[i];
                if (column.Fill)
                    tableColumn.Width = GraphicUtil.InchesToTwips((float)(docWidth2 * column.Width / fillWidth));
                else
                    tableColumn.Width = GraphicUtil.InchesToTwips(column.Width / 100f);
                TXTextControl.TableCell cell = table.Cells.GetItem(1, i + 1);
                TableCell.RenderCellText(
                    tc,
                    cell,
                    column.Caption,
                    System.Drawing.Color.Black,
                    HorizontalAlignmentExtensions.ToDocumentEditorAlignment(column.CaptionTextAlign),
                    TXTextControl.VerticalAlignment.Center,
                    true, true);
            }
            Rows.DrawRows(tc, table, this);
        }

        public bool Import(MlReader reader, string nm)
        {
            // Each recognised element name is read into its member and reported as handled by
            // returning true; unknown names return false.
            if (nm == "UseAltRowColors")
                UseAltRowColors = reader.ReadBoolean(nm);
            else if (nm == "Columns")
                reader.ReadObjectData(Columns, nm);
            else if (nm == "Rows")
                reader.ReadObjectData(Rows, nm);
            else
                return false;
            return true;
        }

        public void Write(XmlWriter writer)
        {
            writer.WriteStartElement("TableObject");
            // bool.ToString writes "True" or "False", and InitializeReader reads this attribute
            // back.
            writer.WriteAttributeString(nameof(UseAltRowColors), UseAltRowColors.ToString());
            Columns.WriteXml(writer);
            Rows.WriteXml(writer);
            writer.WriteEndElement();
        }

        public void InitializeReader(MlReader reader)
        {
            UseAltRowColors = reader.ReadBooleanAttribute(nameof(UseAltRowColors));
        }

        public TableRow CreateRow()
        {
            TableRow row = new TableRow();
            // Adds one empty cell for each current column, so columns added later do not grow rows
            // that already exist.
            for (int i = Columns.Count; i > 0; i--)
                row.Cells.Add(new TableCell());
            Rows.AddRow(row);
            return row;
        }
    }
}
