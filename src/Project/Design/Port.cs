/*
 * Represents one port as an ID, a net ID, a type, a name, an optional appearance and a list of
 * function IDs, and moves it between memory, two binary layouts, XML and the screen. Write/Read
 * and the embedded pair emit and consume the same field order, differing only in how the
 * appearance is nested. XML import is fed one node at a time through Import, while WriteXml emits
 * attributes followed by child elements. Drawing relies on the appearance: DrawPort renders the
 * shape, then DrawLabel places the name on the side chosen by NearestSide.
 */
using EVRALIX.Controls.GridView;
using EVRALIX.DataConverters.DASH;
using EVRALIX.Project.Design.ports;
using EVRALIX.Project.Diagnostics;
using EVRALIX.Project.IDs;
using EVRALIX.Project.Views;
using EVRALIX.Properties;
using EVRALIX.Reports;
using EVRALIX.Serialization;
using EVRALIX.Xml;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Xml;

namespace EVRALIX.Project.Design
{
    public class Port : IID, IDSISerializer, IXmlReader, IDSIEmbeddedSerializer
    {
        #region Constructor

        public Port()
        {
            InitializeDefaults();
        }

        #endregion Constructor

        #region Fields

        /// <summary>
        /// Version stamp written as the leading short of each standard record; Read discards it, so
        /// its value is never checked when loading.
        /// </summary>
        readonly static short FILEVER = 5;
        readonly static short EmbeddedFILEVER = 5;

        #endregion Fields


        #region Properties

        public int ID { get; set; }

        public int NetID { get; set; }

        public PortType PortType { get; set; }

        public string Name { get; set; }

        public PortAppearance Appearance { get; set; }

        public List<int> FunctionIDs { get; set; }

        public bool IsAccented { get; set; }

        public FunctionalObject ParentObject { get; set; }

        #endregion Properties


        #region Methods

        /// <summary>
        /// Resets every property and gives FunctionIDs a fresh empty list so Import can append to
        /// it; Appearance stays null, which NearestSide and WriteXml handle but DrawPort and
        /// DrawLabel do not.
        /// </summary>
        public void InitializeDefaults()
        {
            ID = 0;
            NetID = 0;
            PortType = PortType.Undefined;
            Name = "";
            Appearance = null;
            FunctionIDs = new List<int>();
            IsAccented = false;
            ParentObject = null;
        }

        #region IDSISerializer Members

        public void Read(ProjectReader proj_reader)
        {
            // Skips the version short written by Write; its value is not consulted, so every
            // stored version is parsed with this one layout.
            proj_reader.ReadInt16();

            ID = proj_reader.ReadInt32();
            NetID = proj_reader.ReadInt32();
            PortType = (PortType)proj_reader.ReadByte();
            Name = proj_reader.ReadString();
            Appearance = proj_reader.ReadObject<PortAppearance>();
            // The count precedes the IDs, matching Write, and the list is presized to it.
            int num_functions = proj_reader.ReadInt32();
            FunctionIDs = new List<int>(num_functions);
            for (int i = 0; i < num_functions; i++)
            {
                FunctionIDs.Add(proj_reader.ReadInt32());
            }
            // IsAccented and ParentObject are not part of the record, so they are reset rather
            // than kept from before the read.
            IsAccented = false;


            ParentObject = null;
        }

        public int Write(ProjectWriter proj_writer)
        {
            int projSize = 0;

            // Field order here must stay identical to Read, since the reader relies on position
            // alone.
            proj_writer.Write(FILEVER);

            proj_writer.Write(ID);
            proj_writer.Write(NetID);
            proj_writer.Write((byte)PortType);
            // Only the sizes returned for Name and Appearance come from the writer; fixed amounts
            // are added below.
            projSize = proj_writer.Write(Name);
            projSize += proj_writer.Write(Appearance);
            int func_count = FunctionIDs.Count;
            proj_writer.Write(func_count);
            for (int i = 0; i < func_count; i++)
            {
                proj_writer.Write(FunctionIDs[i]);
            }

            // Adds a fixed 12 plus 4 per function ID to the reported sizes; for example a name
            // size of 10, an appearance size of 20 and 3 IDs give 10 + 20 + 12 + 12 = 54.
            projSize += 12 + (4 * func_count);

            return projSize;
        }

        public void ReadEmbeddedFormat(ProjectReader proj_reader)
        {
            proj_reader.ReadInt16();

            ID = proj_reader.ReadInt32();
            NetID = proj_reader.ReadInt32();
            PortType = (PortType)proj_reader.ReadByte();
            Name = proj_reader.ReadString();
            // Differs from Read only here: the appearance comes in its embedded form, so this must
            // pair with WriteEmbeddedFormat.
            Appearance = proj_reader.ReadEmbeddedObject<PortAppearance>();
            int num_functions = proj_reader.ReadInt32();
            FunctionIDs = new List<int>(num_functions);
            for (int i = 0; i < num_functions; i++)
            {
                FunctionIDs.Add(proj_reader.ReadInt32());
            }
            IsAccented = false;


            ParentObject = null;
        }

        public int WriteEmbeddedFormat(ProjectWriter proj_writer)
        {
            int projSize = 0;

            proj_writer.Write(EmbeddedFILEVER);

            proj_writer.Write(ID);
            proj_writer.Write(NetID);
            proj_writer.Write((byte)PortType);
            projSize = proj_writer.Write(Name);
            // Embedded counterpart of the appearance write; the rest of the layout and the size
            // arithmetic match Write.
            projSize += proj_writer.WriteEmbedded(Appearance);
            int func_count = FunctionIDs.Count;
            proj_writer.Write(func_count);
            for (int i = 0; i < func_count; i++)
            {
                proj_writer.Write(FunctionIDs[i]);
            }
            projSize += 12 + (4 * func_count);
            return projSize;
        }

        #endregion

        public override string ToString()
        {
            return Name;
        }

        public Side NearestSide
        {
            get
            {
                Side result = Side.Left;
                if (Appearance != null)
                {
                    int nearest = Length.Inch;
                    int port_node_dist = 0;
                    Point ref_point = Appearance.Position;
                    port_node_dist = ref_point.X;
                    if (port_node_dist < nearest)
                    {
                        nearest = port_node_dist;
                        result = Side.Left;
                    }
                    port_node_dist = Length.Inch - ref_point.X;
                    if (port_node_dist < nearest)
                    {
                        nearest = port_node_dist;
                        result = Side.Right;
                    }
                    port_node_dist = ref_point.Y;
                    if (port_node_dist < nearest)
                    {
                        nearest = port_node_dist;
                        result = Side.Top;
                    }
                    port_node_dist = Length.Inch - ref_point.Y;
                    if (port_node_dist < nearest)
                    {
                        nearest = port_node_dist;
                        result = Side.Bottom;
                    }
                }
                return result;
            }
        }




        /// <summary>
        /// Requires a non-null Appearance, which supplies both the bounds within rect and the
        /// shape. Filled shapes are painted in the appearance color and then outlined in black; the
        /// X variant is two black diagonals without fill, and any other shape value draws nothing
        /// before the label.
        /// </summary>
        public void DrawPort(Graphics g, Rectangle rect, Color l_color, Font font, int nodal_diameter)
        {
            Rectangle Shape = Appearance.ComputeBounds(rect);
            switch (Appearance.Shape)
            {
                case PortShape.Circle:
                    using (var fill = new SolidBrush(Appearance.Color))
                    {
                        g.FillEllipse(fill, Shape);
                    }
                    g.DrawEllipse(Pens.Black, Shape);
                    break;
                case PortShape.Unused_X:
                    g.DrawLine(Pens.Black, Shape.Left, Shape.Top, Shape.Right, Shape.Bottom);
                    g.DrawLine(Pens.Black, Shape.Right, Shape.Top, Shape.Left, Shape.Bottom);
                    break;
                case PortShape.Square:
                    using (var fill = new SolidBrush(Appearance.Color))
                    {
                        g.FillRectangle(fill, Shape);
                    }
                    g.DrawRectangle(Pens.Black, Shape);
                    break;
            }


            // The label is placed relative to the computed shape bounds rather than the full rect,
            // and without a background box.
            DrawLabel(g, Shape, l_color, font, nodal_diameter, false);
        }

        public void DrawLabel(Graphics g, Rectangle rect, Color l_color, Font font, int nodal_diameter, bool show_text)
        {
            float textYPos = 0;
            float textXPos = 0;
            StringFormat sf = null;
            float stringAllocatedLength = 0;
            SizeF stringAllocatedArea = new System.Drawing.SizeF();
            Side AtSide;
            float em_size = font.Size;

            float min_text_height = Constants.PORT_MIN_FONT_SIZE;
            // Runs at most once since the body ends in return; it is skipped entirely when the
            // font is at or below the minimum size or the appearance hides text.
            while (em_size > min_text_height && Appearance.TextVisible)
            {
                sf = new StringFormat();
                stringAllocatedArea = g.MeasureString(Name, font);
                stringAllocatedLength = stringAllocatedArea.Width;
                AtSide = NearestSide;
                // For Left the text starts 2 pixels right of the shape, for Right it ends 2 pixels
                // left of it, and for Top and Bottom it runs vertically starting 2 below or ending
                // 2 above; the nodal diameter shifts it up or left off the shape's edge.
                switch (AtSide)
                {
                    case Side.Left:
                        textXPos = (float)rect.Right + 2;
                        textYPos = (float)rect.Top - nodal_diameter;
                        break;
                    case Side.Right:
                        textXPos = (float)rect.Left - 2 - stringAllocatedLength;
                        textYPos = (float)rect.Top - nodal_diameter;
                        break;
                    case Side.Top:
                        sf.FormatFlags |= StringFormatFlags.DirectionVertical;
                        textXPos = (float)rect.Left - nodal_diameter;
                        textYPos = (float)rect.Bottom + 2;
                        break;
                    case Side.Bottom:
                        sf.FormatFlags |= StringFormatFlags.DirectionVertical;
                        textXPos = (float)rect.Left - nodal_diameter;
                        textYPos = (float)rect.Top - 2 - stringAllocatedLength;
                        break;
                }
                PointF Origin = new PointF(textXPos, textYPos);

                if (show_text)
                {
                    Rectangle textBounds;
                    // The box matches the measured text, swapping width and height for vertical
                    // text so it covers the rotated string.
                    if (NearestSide == Side.Left || NearestSide == Side.Right)
                    {
                        textBounds = new Rectangle((int)Origin.X, (int)Origin.Y, (int)stringAllocatedArea.Width, font.Height);
                    }
                    else
                    {
                        textBounds = new Rectangle((int)Origin.X, (int)Origin.Y, font.Height, (int)stringAllocatedArea.Width);
                    }
                    // Fill and outline are guarded separately so a failure in one, logged to
                    // Trace, does not stop the other or the text.
                    try
                    {
                        using (var text_brush = new SolidBrush(Color.White))
                        {
                            g.FillRectangle(text_brush, textBounds);
                        }
                    }
                    catch (Exception ex)
                    {
                        Trace.WriteLine(ex);
                    }
                    try
                    {
                        g.DrawRectangle(Pens.Black, textBounds);
                    }
                    catch (Exception ex)
                    {
                        Trace.WriteLine(ex);
                    }
                }
                using (var text_color = new SolidBrush(l_color))
                {
                    g.DrawString(Name, font, text_color, Origin, sf);
                }
                return;
            }
        }

        /// <summary>
        /// Matches the node name against resolved element names; ID values arrive as strings and
        /// are turned into integers through the loader's sorted port and net ID tables, which must
        /// already be populated. Each function node appends one ID, so importing into an instance
        /// that already has entries adds to them. Unknown names return false so the caller can
        /// handle them elsewhere.
        /// </summary>
        bool IXmlReader.Import(MlReader reader, string NodeName)
        {
            if (NodeName == StringResolver.GetString(128274))
            {
                ID = ProjectLoader.loader.SortedPortIDs.GetID(reader.ReadString(NodeName), null);
            }
            else if (NodeName == StringResolver.GetString(128372))
            {
                NetID = ProjectLoader.loader.SortedNetIDs.GetID(reader.ReadString(NodeName), null);
            }
            else if (NodeName == StringResolver.GetString(128381))
            {
                PortType = EVRALIX.Project.Design.ports.PortTypeClass.ParsePortType(reader.ReadString(NodeName));
            }
            else if (NodeName == StringResolver.GetString(127800))
            {
                Name = reader.ReadString(NodeName);
            }
            else if (NodeName == StringResolver.GetString(127771))
            {
                Appearance = reader.ReadClassData<PortAppearance>(NodeName);
            }
            else if (NodeName == StringResolver.GetString(127870))
            {
                FunctionIDs.Add(reader.ReadInt32(NodeName));
            }
            else
            {
                return false;
            }
            return true;
        }

        public void WriteXml(XmlWriter Writer, string Node)
        {
            // Attributes must be written before the appearance and function child elements,
            // because XmlWriter rejects attributes once element content has started.
            Writer.WriteStartElement(Node);
            Writer.WriteAttributeString(StringResolver.GetString(127817), ID.ToString());
            Writer.WriteAttributeString(StringResolver.GetString(118379), NetID.ToString());
            Writer.WriteAttributeString(StringResolver.GetString(118372), PortTypeExtensions.GetTypeString(PortType));
            Writer.WriteAttributeString(StringResolver.GetString(118282), Name);
            // A null appearance is simply omitted, so the element may carry only attributes and
            // function IDs.
            if (Appearance != null)
            {
                Appearance.WriteXmlContent(Writer, StringResolver.GetString(118399));
            }
            if (FunctionIDs.Count != 0)
            {
                // Every function ID is written as a child element under the same name, one per entry.
                foreach (int An_Address in FunctionIDs)
                {
                    Writer.WriteElementString(StringResolver.GetString(115935), An_Address.ToString());
                }
            }
            
            Writer.WriteEndElement();            
        }

        #endregion
    }
}
