/*
 * Holds how a port is drawn: its colour, shape, position relative to its owner's bounds and
 * whether its text shows. The same four fields pass through two binary formats and through XML,
 * where Import takes one child element per call and WriteXmlContent writes them all inside one
 * wrapper element. ComputeBounds turns the stored position into a small square snapped to an edge
 * or placed along it.
 */
using System;
using System.Drawing;
using EVRALIX.Project.Types;
using System.Windows.Forms;
using EVRALIX.Reports;
using EVRALIX.Draw;
using EVRALIX.Serialization;
using EVRALIX.Xml;
using Telerik.WinControls.Primitives;
using Telerik.WinControls.UI;
using Telerik.WinControls.Enumerations;
using System.Xml;
using System.Xml.XPath;
using EVRALIX.Project;
using EVRALIX.Enums;
using EVRALIX.Project.Design.nets;
using EVRALIX.Project.Views;
using System.Text;
using Telerik.WinControls;


namespace EVRALIX.Project.Design.ports
{
	public class PortAppearance : AbstractAppearance, IDSISerializer, IXmlReader, IDSIEmbeddedSerializer
	{
		#region Events + Properties

        /// <summary>
        /// Both version tags come from the same resource element, so the plain and embedded formats
        /// write the same tag value.
        /// </summary>
        private static readonly short FILEVER = (short)ResourceArrays.GetInt32Element(5);
        private static readonly short EmbeddedFILEVER = (short)ResourceArrays.GetInt32Element(5);
        /// <summary>
        /// Public and mutable; it scales only the width and height of the rectangle from
        /// ComputeBounds, not the edge offsets.
        /// </summary>
        public static float DpiRatio = ResourceArrays.GetSingleElement(46);

        public override AppearanceType AppearanceKind { get { return AppearanceType.Port; } }

		public Color Color { get; set; }
        public PortShape Shape { get; set; }
        public Point Position { get; set; }
        public bool TextVisible { get; set; }

        #endregion


        #region Methods + Functions

        public PortAppearance()
        {
            Initialize();
        }

        public void Initialize()
		{
            Color = DefaultColors.Session;
            Shape = PortShape.Circle;
            Position = Point.Empty;
            TextVisible = false;
        }

        /// <summary>
        /// Fields must be read in the order Write puts them: tag, colour, shape as one byte,
        /// position, visibility flag.
        /// </summary>
        public void Read(ProjectReader reader)
        {
            reader.ReadTag();
            Color = reader.ReadColor();
            Shape = (PortShape)reader.ReadByte();
            Position = reader.ReadPoint();
            TextVisible = reader.ReadBoolean();
        }

        public int Write(ProjectWriter writer)
        {
            writer.WriteTag(FILEVER);

            writer.Write(Color);
            writer.Write((byte)Shape);
            writer.Write(Position);
            writer.Write(TextVisible);
            
            // The return value carries no size or status; it is always 0.
            return 0;
        }

        /// <summary>
        /// The embedded layout matches Read field for field.
        /// </summary>
        public void ReadEmbeddedFormat(ProjectReader reader)
        {
            reader.ReadTag();
            Color = reader.ReadColor();
            Shape = (PortShape)reader.ReadByte();
            Position = reader.ReadPoint();
            TextVisible = reader.ReadBoolean();
        }


        public int WriteEmbeddedFormat(ProjectWriter writer)
        {
            writer.WriteTag(EmbeddedFILEVER);

            writer.Write(Color);
            writer.Write((byte)Shape);
            writer.Write(Position);
            writer.Write(TextVisible);

            return 0;
        }

        /// <summary>Side of a port and its distance from the edge it snaps to.</summary>
        const int Size = 4, MarginWest = 0, MarginEast = 0, MarginNorth = 0, MarginSouth = 0;

        public Rectangle GetRectangle(Rectangle bounds) => ComputeBounds(bounds);
        public Rectangle GetPortRectangle(Rectangle bounds) => ComputeBounds(bounds);

        public Rectangle ComputeBounds(Rectangle bounds)
        {
            double x, y;

            // A coordinate of 0 snaps to the left or top edge and 1 to the right or bottom edge
            // minus the fixed Size; any other value is multiplied by the full extent and shifted
            // back by 3. Example: bounds (10, 20, 100, 50) with Position (1, 0) give x = 110 - 4 =
            // 106 and y = 20; Position (2, 0) gives x = 10 + 200 - 3 = 207.
            if (Position.X == 0)
                x = bounds.Left + MarginWest;
            else if (Position.X == 1)
                x = bounds.Right - Size - MarginEast;
            else
                x = bounds.Left + (int)(Position.X * bounds.Width / 1f - 3);

            if (Position.Y == 0)
                y = bounds.Top + MarginNorth;
            else if (Position.Y == 1)
                y = bounds.Bottom - MarginSouth - Size;
            else
                y = bounds.Top + (int)(Position.Y * bounds.Height / 1f - 3);
            return new Rectangle((int)x, (int)y, (int)(4 * DpiRatio), (int)(4 * DpiRatio));
        }
        #region IXmlReader

        /// <summary>
        /// Returns false when NodeName is one of the four known elements and was consumed, and true
        /// for any other name so the caller can handle it; a fractional position is rounded to
        /// whole numbers.
        /// </summary>
        bool IXmlReader.Import(MlReader reader, string NodeName)
        {
            if (StringResolver.GetString(127694).Equals(NodeName))
                Color = ColorTranslator.FromHtml(reader.ReadString(NodeName));
            else if (StringResolver.GetString(127522).Equals(NodeName))
                Shape = PortShapeClass.ParsePortShape(reader.ReadString(NodeName));
            else if (StringResolver.GetString(116425).Equals(NodeName))
                Position = Point.Round(reader.ReadPoint(NodeName));
            else if (StringResolver.GetString(116350).Equals(NodeName))
                TextVisible = reader.ReadBoolean(NodeName);
            else
                return true;
            return false;

        }
        #endregion

        #region IXmlWriter
        public void WriteXmlContent(XmlWriter writer, string NodeName)
        {
            writer.WriteStartElement(NodeName);
            writer.WriteElementString(StringResolver.GetString(121287), ColorTranslator.ToHtml(Color));
            writer.WriteElementString(StringResolver.GetString(121341), Shape.GetShapeString());
            Position.Write(writer, StringResolver.GetString(122331));
            bool helper = TextVisible;
            // TextVisible is copied to a local because a property cannot be passed by ref.
            writer.WriteElementString(StringResolver.GetString(121281), Mlist<bool>.xml_encode(ref helper)); ;
            writer.WriteEndElement();
        }
		#endregion

		#endregion
	}
}
