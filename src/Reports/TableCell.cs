using EVRALIX.Xml;
using System.Drawing;
using TXTextControl;
using System.Xml;
using EVRALIX.Properties;

namespace EVRALIX.Reports
{
    /// <summary>
    /// One table cell value plus its text color. Cell text is written as an XML element (colour as an attribute) and read
    /// back through MlReader.
    /// </summary>
    internal class TableCell: IXmlReaderPreProcess, IXmlReader
    {
        //properties
        /// <summary>
        /// Cell value.
        /// </summary>
        public string Value { get; set; }

        /// <summary>
        /// Cell color.
        /// </summary>
        public Color TextColor { get; set; }

        ///<inheritdoc/>
        public TableCell()
        {
            this.Value = null;
        }

        /// <summary>
        /// Initialization method.
        /// </summary>
        /// <param name="cellValue">Value of single cell in the table column.</param>
        public TableCell(string cellValue)
        {
            Value = cellValue;
        }

        ///<inheritdoc/>
        public void InitializeReader(MlReader reader)
        {
            // TextColor is read before the child nodes, so it is set even if no Value node
            // follows.
            TextColor = reader.ReadColorData(Consts.TextColor);
        }

        ///<inheritdoc/>
        public bool Import(MlReader reader, string NodeName)
        {
            //value
            if (NodeName == Consts.Value)
                this.Value = XmlString.EscapeText(reader.ReadStringData(NodeName));
            else
            {
                //error
                return false;
            }

            return true;
        }

        /// <summary>
        /// Writes the cell to XML.
        /// </summary>
        /// <param name="writer">XML writer.</param>
        public void WriteXmlCell(XmlWriter writer)
        {
            //start
            writer.WriteStartElement(GetType().Name);

            //font color
            writer.WriteAttributeString(Consts.TextColor, TextColor.ToArgb().ToString());

            //value
            writer.WriteElementString(Consts.Value, XmlString.EscapeAttributeValue(Value));

            //end
            writer.WriteEndElement();
        }

        /// <summary>
        /// Inserts cell to a table.
        /// </summary>
        /// <param name="textControl">Text conatrol object.</param>
        /// <param name="cell">Object to which to insert text.</param>
        /// <param name="horAlignment">Alignment of text in cell. (default = Left)</param>
        /// <param name="vertAlignment">Vertical alignment od text in cell. (default = Center)</param>
        /// <param name="bold">Bold text? (default=false)</param>
        /// <param name="borders">Draw cell borders? (default=true)</param>
        public void RenderCellValue(TextControl textControl, TXTextControl.TableCell cell, TXTextControl.HorizontalAlignment horAlignment = TXTextControl.HorizontalAlignment.Left, TXTextControl.VerticalAlignment vertAlignment = TXTextControl.VerticalAlignment.Center, bool bold = false, bool borders = true)
        {
            // Uses the cell's own Value and TextColor, with borders on by default.
            RenderCellText(textControl, cell, Value, TextColor, horAlignment, vertAlignment, bold, borders);
        }

        /// <summary>
        /// Inserts cell to a table.
        /// </summary>
        /// <param name="textControl">Text conatrol object.</param>
        /// <param name="cell">Object to which to insert text.</param>
        /// <param name="value">Text value of cell.</param>
        /// <param name="textColor">Text color.</param>
        /// <param name="horAlignment">Alignment of text in cell. (default = Left)</param>
        /// <param name="vertAlignment">Vertical alignment od text in cell. (default = Center)</param>
        /// <param name="bold">Bold text? (default=false)</param>
        /// <param name="borders">Draw cell borders? (default=true)</param>
        public static void RenderCellText(TextControl textControl, TXTextControl.TableCell cell, string value, Color textColor, TXTextControl.HorizontalAlignment horAlignment = TXTextControl.HorizontalAlignment.Left, TXTextControl.VerticalAlignment vertAlignment = TXTextControl.VerticalAlignment.Center, bool bold = false, bool borders = true)
        {
            // Null, empty or whitespace text is shown as Consts.StringNull, so no cell is left
            // blank. This is why SimpleListObject removes empty rows instead of rendering them.
            cell.Text = string.IsNullOrWhiteSpace(value) ? Consts.StringNull : value;

            //extend tablecellformat
            TXTextControl.TableCellFormat cellFormat = cell.CellFormat;
            cellFormat.VerticalAlignment = vertAlignment;
            // Passing false clears all four borders, which SimpleListObject relies on for a
            // borderless list.
            int borderWidth = borders ? 1 : 0;
            cellFormat.TopBorderWidth = borderWidth;
            cellFormat.RightBorderWidth = borderWidth;
            cellFormat.LeftBorderWidth = borderWidth;
            cellFormat.BottomBorderWidth = borderWidth;

            //set cell selection
            Selection selection = textControl.Selection;
            // The selection starts one position before cell.Start, so cell positions are treated
            // as one-based while the selection offset is zero-based.
            selection.Start = cell.Start - 1;
            // Character formatting is applied through the editor selection, so this changes the
            // control's caret. The selection is collapsed afterwards so later inserts don't
            // overwrite the cell.
            selection.Length = cell.Length;

            //set parsgraph attributes
            selection.ForeColor = textColor;
            selection.Bold = bold;
            selection.FontName = InternalSettings.Default.ReportFont;
            // The font size is given in twips: 11 pt is 220 twips.
            selection.FontSize = GraphicUtil.PointToTwips(11);
            selection.ParagraphFormat.Alignment = horAlignment;

            //end selection
            selection.Length = 0;
        }

        /// <summary>
        /// Inserts cell with a background color to a table.
        /// </summary>
        /// <param name="textControl">Text conatrol object.</param>
        /// <param name="cell">Object to which to insert text.</param>
        /// <param name="backColor">Cell background color.</param>
        /// <param name="horAlignment">Alignment of text in cell. (default = Left)</param>
        /// <param name="vertAlignment">Vertical alignment od text in cell. (default = Center)</param>
        /// <param name="bold">Bold text? (default=false)</param>
        public void RenderCellWithColor(TextControl textControl, TXTextControl.TableCell cell, Color backColor, TXTextControl.HorizontalAlignment horAlignment = TXTextControl.HorizontalAlignment.Left, TXTextControl.VerticalAlignment vertAlignment = TXTextControl.VerticalAlignment.Center, bool bold = false)
        {
            // Same rendering as RenderCellText, but with fixed 1-unit borders and a background
            // fill.
            cell.Text = string.IsNullOrWhiteSpace(Value) ? Consts.StringNull : Value;

            //extend tablecellformat
            TXTextControl.TableCellFormat cellFormat = cell.CellFormat;
            cellFormat.VerticalAlignment = vertAlignment;
            cellFormat.TopBorderWidth = 1;
            cellFormat.RightBorderWidth = 1;
            cellFormat.LeftBorderWidth = 1;
            cellFormat.BottomBorderWidth = 1;
            cellFormat.BackColor = backColor;

            //set cell selection
            Selection selection = textControl.Selection;
            selection.Start = cell.Start - 1;
            selection.Length = cell.Length;

            //set parsgraph attributes
            selection.ForeColor = TextColor;
            selection.Bold = bold;
            selection.FontName = InternalSettings.Default.ReportFont;
            selection.FontSize = GraphicUtil.PointToTwips(11);
            selection.ParagraphFormat.Alignment = horAlignment;

            //end selection
            selection.Length = 0;
        }

    }
}
