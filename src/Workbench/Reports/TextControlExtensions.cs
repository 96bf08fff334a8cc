using System;
using TXTextControl;
using System.Drawing;
using EVRALIX.Draw;

namespace EVRALIX.Workbench.Reports
{
    /// <summary>
    /// Helper methods for the TextControl object
    /// </summary>
    internal static class TextControlExtensions
    {
        /// <summary>
        /// Adds a table of captions and values, sizing the first column to match the width of the longest caption
        /// </summary>
        /// <param name="textControl"></param>
        /// <param name="records"></param>
        /// <param name="htmlSpacerWidth"></param>
        public static void FillReportTable(this TextControl textControl, ReportRecord[] records, float htmlSpacerWidth)
        {
            // The new table is taken as the last one in the collection, so the loop below relies
            // on Tables enumerating in document order.
            textControl.Tables.Add(records.Length, 2);

            //Get the last table
            Table table = null;
            foreach (Table eachTable in textControl.Tables)
            {
                table = eachTable;
            }

            //Get width of longest header            
            var columnWidth = 0.0f;

            using (var valueFont = new Font("Arial", 7.5f, FontStyle.Bold))
            {
                using (var image = new Bitmap(100, 100))
                {
                    using (var graphics = Graphics.FromImage(image))
                    {
                        foreach (var record in records)
                        {
                            // Measured with the same bold Arial 7.5 that WriteCellValue applies,
                            // so the caption column fits the widest caption as rendered.
                            var size = graphics.MeasureString(record.Caption, valueFont);
                            
                            if (size.Width > columnWidth)
                            {
                                columnWidth = size.Width;
                            }
                        }
                        // Adds 5 units of slack before dividing by the bitmap's DPI and converting
                        // to points; at 96 DPI a 91-pixel caption gives (91 + 5) / 96 * 72 = 72.
                        columnWidth += 5;
                        columnWidth = columnWidth / graphics.DpiX * 72.0f;
                    }
                }
            }

            //remove margins and spacing
            foreach (TableRow row in table.Rows)
            {
                row.CellFormat.LeftTextDistance = 0;
                row.CellFormat.TopTextDistance = 0;
                row.CellFormat.RightTextDistance = 0;
                row.CellFormat.BottomTextDistance = 0;
            }

            //Set first column width to match width of longest record
            table.Columns.GetItem(1).Width = ToTwips(columnWidth);
            //Set second column width to be all remaining space
            table.Columns.GetItem(2).Width = ToTwips(htmlSpacerWidth - columnWidth - 76);

            var recordIndex = 0;
            var rowIndex = 1;
            while (recordIndex < records.Length)
            {
                //do not print empty values unless forced to
                string text = records[recordIndex].Value != null ? records[recordIndex].Value.ToString() : string.Empty;
                // Only records flagged DisplayWhenEmpty keep a row when the value is null, empty
                // or whitespace.
                if (!records[recordIndex].DisplayWhenEmpty && string.IsNullOrWhiteSpace(text))
                {
                    //Remove the row of the empty value
                    TableCell emptyCell = table.Cells.GetItem(rowIndex, 1);
                    // The length is cleared before moving the start, so Rows.Remove acts on the
                    // row at the caret and no wider selection is left over.
                    textControl.Selection.Length = 0;
                    textControl.Selection.Start = emptyCell.Start;
                    // rowIndex is not advanced here because the rows below shift up into the
                    // removed row's place, while recordIndex still moves on.
                    table.Rows.Remove();
                    recordIndex++;
                    continue;
                }                
                
                //Get first column (cells start index '1')
                TableCell cellBold = table.Cells.GetItem(rowIndex, 1);
                cellBold.WriteCellValue(records[recordIndex].Caption.Trim(), textControl, HorizontalAlignment.Right, true, VerticalAlignment.Center);
                                
                TableCell cell = table.Cells.GetItem(rowIndex, 2);
                // Each value cell is set to ToTwips(76), matching the 76 subtracted when the
                // second column's width was computed.
                cell.CellFormat.Width = ToTwips(76);
                cell.WriteCellValue(text, textControl, HorizontalAlignment.Left, false, VerticalAlignment.Center);
                
                recordIndex += 1;
                rowIndex += 1;
            }

            //Deselect everything
            textControl.Selection.Length = 0;
        }

        /// <summary>
        /// Sets cell contents in the given text colour
        /// </summary>
        public static void FormatCell(this TableCell cell, string text, TextControl textControl, HorizontalAlignment horizontalAlignment, Color textColor)
        {
            //Select the cell
            textControl.Selection.Start = cell.Start - 1;
            // The selection starts one before cell.Start, as in the other cell helpers.
            textControl.Selection.Length = cell.Length;
            //Colour the text
            textControl.Selection.ForeColor = textColor;
            //Set text
            cell.WriteCellText(text, textControl, horizontalAlignment, false, VerticalAlignment.Center);
        }

        /// <summary>
        /// Sets cell contents without bold or editable
        /// </summary>
        public static void WriteCellText(this TableCell cell, string text, TextControl textControl, HorizontalAlignment horizontalAlignment, bool bold = false, VerticalAlignment verticalAlignment = VerticalAlignment.Center)
        {
            //Select the cell
            textControl.Selection.Start = cell.Start - 1;
            textControl.Selection.Length = cell.Length;
            //Set cell spacing
            cell.CellFormat.LeftTextDistance = cell.CellFormat.TopTextDistance = cell.CellFormat.RightTextDistance = cell.CellFormat.BottomTextDistance = 1;
            // WriteCellValue reselects the cell after setting its text and formats that selection.
            cell.WriteCellValue(text, textControl, horizontalAlignment, bold, verticalAlignment);
        }

        /// <summary>
        /// Sets the text of a cell and formats it
        /// </summary>
        public static void WriteCellValue(this TableCell cell, string text, TextControl textControl, HorizontalAlignment horizontalAlignment, bool bold = false, VerticalAlignment verticalAlignment = VerticalAlignment.Center)
        {
            // Whitespace-only text returns before any formatting, so the cell keeps its current
            // text and selection.
            if (string.IsNullOrWhiteSpace(text))
            {
                return;
            }

            cell.Text = string.IsNullOrWhiteSpace(text) ? "" : text;
            // The cell is selected after its text is set, so the formatting below applies to it.
            textControl.Selection.Start = cell.Start - 1;
            textControl.Selection.Length = cell.Length;
            cell.CellFormat.VerticalAlignment = verticalAlignment;
            //Make text bold or not            
            textControl.Selection.Bold = bold;
            textControl.Selection.FontName = "Arial";
            textControl.Selection.FontSize = ToHundredths(7.5f);
            //Set text alignment            
            textControl.Selection.ParagraphFormat.Alignment = horizontalAlignment;
            //Unselect everything
            textControl.Selection.Length = 0;
        }

        /// <summary>
        /// Adds the text as a text field and formats it.
        /// </summary>
        public static void WriteTextField(this TextControl textControl, string text, bool bold, float fontSize, HorizontalAlignment horizontalAlignment = HorizontalAlignment.Left, string fontName = "Arial", Colors textColor = Colors.Black)
        {
            if (string.IsNullOrWhiteSpace(text))
            {
                return;
            }

            var textField = new TextField(text);
            textControl.TextFields.Add(textField);

            //Select the text field
            textControl.Selection.Start = textField.Start - 1;
            textControl.Selection.Length = textField.Length;
            textControl.Selection.Bold = bold;
            textControl.Selection.FontName = fontName;
            textControl.Selection.FontSize = ToHundredths(fontSize);
            textControl.Selection.ForeColor = textColor.ToColor();
            textControl.Selection.ParagraphFormat.Alignment = horizontalAlignment;

            //Move behind the text field
            textControl.Selection.Length = 0;
            // Moves the caret to just after the field so the next inserted content does not land
            // inside it.
            textControl.Selection.Start = textField.Start + textField.Length;
        }

        /// <summary>
        /// Moves the input position forward until it can no longer move.
        /// </summary>
        public static void RestoreSelection(this TextControl textControl)
        {
            // Clears any selection so that only the caret position moves.
            textControl.Selection.Length = 0;

            var atEnd = false;
            do
            {
                var start = textControl.Selection.Start;
                try
                {
                    var selection = textControl.Selection;
                    // Moving past the last position may throw or leave Start unchanged; either one
                    // ends the loop.
                    selection.Start = selection.Start + 1;
                }
                catch (Exception)
                {
                    atEnd = true;
                }

                if (start.Equals(textControl.Selection.Start))
                {
                    atEnd = true;
                }
            } while (!atEnd);
        }

        /// <summary>
        /// 20 twips per point, so 7.5 points gives 150.
        /// </summary>
        public static int ToTwips(float points) => Convert.ToInt32(points * 20.0f);
        /// <summary>
        /// 7.5 gives 750, the hundredths form used for FontSize.
        /// </summary>
        public static int ToHundredths(float value) => Convert.ToInt32(value * 100.0f);
    }
}
