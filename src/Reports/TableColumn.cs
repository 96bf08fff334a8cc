using EVRALIX.Xml;
using System;
using System.Xml;

namespace EVRALIX.Reports
{
    /// <summary>
    /// Column settings for a table: caption, width, header fill and alignments. Defaults are Width
    /// 20, no fill, caption alignment Default and value alignment Far.
    /// </summary>
    internal class TableColumn : IXmlReader
    {
        //properties
        /// <summary>
        /// Column caption.
        /// </summary>
        public string Caption { get; set; }

        /// <summary>
        /// Caption cell with.
        /// </summary>
        public int Width { get; set; }

        /// <summary>
        /// Header cell fill.
        /// </summary>
        public bool Fill { get; set; }

        /// <summary>
        /// Column index.
        /// </summary>
        public int Index { get; internal set; }

        /// <summary>
        /// Caption alignment.
        /// </summary>
        public HorizontalAlignment CaptionTextAlign { get; set; }

        /// <summary>
        /// Text alignment in value cells.
        /// </summary>
        public HorizontalAlignment CellValuesTextAlign { get; set; }

        ///<inheritdoc/>
        public TableColumn()
        {
            this.Caption = string.Empty;
            this.Width = 20;
            this.Fill = false;
            CaptionTextAlign = HorizontalAlignment.Default;
            // Values default to Far alignment. The writer omits ValTextAlign whenever it equals
            // Far, so this default must match the check in WriteXmlColumn.
            CellValuesTextAlign = HorizontalAlignment.Far;
        }

        /// <summary>
        /// Initialization method.
        /// </summary>
        /// <param name="Caption">Column caption.</param>
        /// <param name="Width">Caption cell with.</param>
        /// <param name="Fill">Header cell fill.</param>
        public TableColumn(string Caption, int Width, bool Fill)
        {
            this.Caption = Caption;
            this.Width = Width;
            this.Fill = Fill;
            CaptionTextAlign = HorizontalAlignment.Default;
            CellValuesTextAlign = HorizontalAlignment.Far;
        }

        ///<inheritdoc/>
        public bool Import(MlReader reader, string NodeName)
        {
            //caption
            if (NodeName == Consts.Caption)
                Caption = reader.ReadStringData(NodeName);
            //width
            else if (NodeName == Consts.Width)
                Width = reader.ReadIntData(NodeName);
            //fill
            else if (NodeName == "Fill")
                Fill = reader.ReadBoolData(NodeName);
            //caption text alignment
            else if (NodeName == "CapTextAlign")
                CaptionTextAlign = (HorizontalAlignment)Enum.Parse(typeof(HorizontalAlignment), reader.ReadStringData(NodeName));
            //value text alignment
            else if (NodeName == "ValTextAlign")
                CellValuesTextAlign = (HorizontalAlignment)Enum.Parse(typeof(HorizontalAlignment), reader.ReadStringData(NodeName));
            //error
            else
            {
                // Returning false reports an unrecognised node to the reader.
                return false;
            }

            return true;
        }

        /// <summary>
        /// Writes the column to XML.
        /// </summary>
        /// <param name="writer">XML writer.</param>
        public void WriteXmlColumn(XmlWriter writer)
        {
            //start
            writer.WriteStartElement(GetType().Name);

            //caption
            writer.WriteElementString(Consts.Caption, Caption);

            //width
            writer.WriteElementString(Consts.Width, Width.ToString());

            //save only if needed
            if (Fill)
                writer.WriteElementString("Fill", Fill.ToString());

            //caption alignment
            if (CaptionTextAlign != HorizontalAlignment.Default)
                writer.WriteElementString("CapTextAlign", CaptionTextAlign.ToString());

            //value alignment
            if (CellValuesTextAlign != HorizontalAlignment.Far)
                writer.WriteElementString("ValTextAlign", CellValuesTextAlign.ToString());

            //end
            writer.WriteEndElement();
        }
    }
}
