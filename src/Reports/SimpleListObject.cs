/*
 * Renders a list of caption/value records as a borderless three-column table in a TextControl and
 * round-trips the list through XML. BuildListTable sizes the first column to the widest bold
 * caption and the second to a fixed 1.25 inches. The third column gets whatever is left of
 * MaxTableWidth. It then fills the rows, deleting each row whose value is blank and not flagged
 * for display. Reading needs InitializeReader before any Import call so the temporary record list
 * exists; ReaderPostProcessing then moves the collected records into ListData.
 */
using EVRALIX.Properties;
using EVRALIX.Xml;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using TXTextControl;

namespace EVRALIX.Reports
{
    internal class SimpleListObject : IDocumentObject, IXmlReaderPreProcess, IXmlReader, IXmlReaderPostProcessing
    {
        //xsd
        private List<ListRecord> records = null;

        //properties
        /// <summary>
        /// List of records.
        /// </summary>
        public ListRecord[] ListData { get; set; }

        /// <summary>
        /// Maximum width of the table in inches.
        /// </summary>
        public float MaxTableWidth { get; set; }

        // base
        public SimpleListObject()
        {
            this.ListData = null;
            this.MaxTableWidth = 0.0F;
        }

        /// Initialization method.
        ///<param name="_Data">List data in form of array of ListRecords.</param>
        ///<param name="MaxTableWidth">Maximum width of the table in inches.</param>
        ///<remarks>When list contains too much values it is split into multiple tables of the same width. In that case amximum width of one subtable is equal to <paramref name="MaxTableWidth"/></remarks>
        public SimpleListObject(ListRecord[] _Data, float MaxTableWidth)
        {
            this.ListData = _Data;
            this.MaxTableWidth = MaxTableWidth;
        }

        ///<inheritdoc/>
        public void BuildListTable(TextControl a)
        {
            //get caption width
            float cellWidth = 0;
            System.Drawing.SizeF size;
            int i = 0;
            int removedRows = 0;

            // One row is created per record, including rows removed later, so ListData must be
            // non-null here.
            a.Tables.Add(ListData.Length, 3);

            // The loop leaves t as the last table enumerated, which the code treats as the table
            // just added; t stays null if no table is enumerated.
            TXTextControl.Table t = null;
            foreach (TXTextControl.Table table in a.Tables)
                t = table;

            using (System.Drawing.Font capFont = new System.Drawing.Font(InternalSettings.Default.ReportFont, 11, System.Drawing.FontStyle.Bold))
            using (System.Drawing.Bitmap image = new System.Drawing.Bitmap(500, 50))
            using (System.Drawing.Graphics measureGraphics = System.Drawing.Graphics.FromImage(image))
            {
                foreach (ListRecord cellData in ListData)
                {
                    // Sizes are pixels at the bitmap's resolution, and only the maximum is kept.
                    size = measureGraphics.MeasureString(cellData.Caption, capFont);
                    float w = size.Width;
                    if (w > cellWidth)
                        cellWidth = w;
                }

                // Adds five pixels of padding, then converts to inches. For example, a widest
                // caption of 139 px gives 144 px, which is 1.5 inches at 96 DPI.
                cellWidth += 5;
                cellWidth /= measureGraphics.DpiX;
            }

            foreach (TXTextControl.TableRow row in t.Rows)
            {
                row.CellFormat.BottomBorderWidth = 0;
                row.CellFormat.TopBorderWidth = 0;
                row.CellFormat.LeftBorderWidth = 0;
                row.CellFormat.RightBorderWidth = 0;
            }

            t.Columns.GetItem(1).Width = GraphicUtil.InchesToTwips(cellWidth);
            t.Columns.GetItem(2).Width = GraphicUtil.InchesToTwips(1.25f);
            // The value column takes the remainder. With MaxTableWidth 6 and captions of 1.5
            // inches, it is 6 - 1.5 - 1.25 = 3.25 inches.
            t.Columns.GetItem(3).Width = GraphicUtil.InchesToTwips(MaxTableWidth - cellWidth - 1.25f);

            //add data
            while (i < ListData.Length)
            {
                ListRecord data = ListData[i];
                string val = data.Value != null ? data.Value.ToString() : string.Empty;
                // Table rows are 1-based and shift up after each removal. For example, record i=3
                // with one earlier row removed maps to row 3.
                int rowIndex = i + 1 - removedRows;

                if (!data.DisplayWhenEmpty && string.IsNullOrWhiteSpace(val))
                {
                    TXTextControl.TableCell emptyCell = t.Cells.GetItem(rowIndex, 1);
                    a.Selection.Length = 0;
                    // Placing the caret in the row's first cell is what makes the parameterless
                    // Rows.Remove delete this row.
                    a.Selection.Start = emptyCell.Start;
                    t.Rows.Remove();
                    removedRows++;
                }
                else
                {
                    // The caption is bold and right-aligned with a trailing colon, and column 2
                    // stays empty as a spacer.
                    TableCell.RenderCellText(a, t.Cells.GetItem(rowIndex, 1), data.Caption + ":", ArgbColors.Default, TXTextControl.HorizontalAlignment.Right, TXTextControl.VerticalAlignment.Center, true, false);
                    // RenderCellText shows Consts.StringNull for a blank value, so records kept by
                    // DisplayWhenEmpty show that placeholder.
                    TableCell.RenderCellText(a, t.Cells.GetItem(rowIndex, 3), val, ArgbColors.Default, TXTextControl.HorizontalAlignment.Left, TXTextControl.VerticalAlignment.Center, false, false);
                }

                i++;
            }

            // Collapses any selection left by the row edits.
            a.Selection.Length = 0;
        }

        ///<inheritdoc/>
        public bool Import(MlReader reader, string NodeName)
        {
            //max width
            if (NodeName == Consts.MaxTableWidth)
            {
                MaxTableWidth = reader.ReadFloatData(NodeName);
            }
            //data
            else if (NodeName == Consts.ListData)
            {
                // Each ListData node appends one record, keeping document order.
                records.Add(reader.ReadClassData<ListRecord>(NodeName));
            }
            else
            {
                //error
                return false;
            }

            return true;
        }

        ///<inheritdoc/>
        public void Write(XmlWriter writer)
        {
            //start
            writer.WriteStartElement("SimpleListObject");

            //caption width
            writer.WriteElementString(Consts.MaxTableWidth, MaxTableWidth.ToString(System.Globalization.CultureInfo.InvariantCulture));

            //list
            foreach (ListRecord record in ListData)
                record.Export(writer);

            //end
            writer.WriteEndElement();
        }

        ///<inheritdoc/>
        public void InitializeReader(MlReader reader)
        {
            records = new List<ListRecord>();
        }

        ///<inheritdoc/>
        public void ReaderPostProcessing(MlReader reader)
        {
            // After this the list is null, so another read must start with InitializeReader again.
            ListData = records.ToArray();
            records.Clear();
            records = null;
        }
    }
}
