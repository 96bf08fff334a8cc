/*
 * Holds a colored text label tied to a parent item or object in a project, and moves it between
 * the binary project format and XML. Read and Write handle the binary stream as a version short
 * followed by the fields in one fixed order. Import takes one XML child element per call, matched
 * by name, and WriteXml writes every field inside one named element.
 */
using System;
using System.Drawing;
using System.Xml;
using EVRALIX.Draw;
using EVRALIX.Project.Types.Prerequisites;
using EVRALIX.Serialization;
using EVRALIX.Xml;

namespace EVRALIX.Project.Types
{
	public class ColorLabel : IDSISerializer, IXmlReader
	{
		public event EventHandler VisibilityChanged;

		/// <summary>
		/// Backing field for StatusVisibility. The constructors assign it directly, so creating a
		/// label never raises VisibilityChanged.
		/// </summary>
		private ColorLabelStatusVisibility colorLabelStatusVisibility;

		public int Parent_Item_ID { get; set; }

		public int Parent_Object_ID { get; set; }

		public Color Color { get; set; }

		public string Label { get; set; }

		public bool IsPipe { get; set; }

		public ColorLabelType LabelType { get; set; }

		public ColorLabelStatusVisibility StatusVisibility
		{
			get
			{
				return this.colorLabelStatusVisibility;
			}
			set
			{
				// Assigning the current value again does nothing and raises no event.
				if (this.colorLabelStatusVisibility != value)
				{
					this.colorLabelStatusVisibility = value;
					// The delegate is copied to a local first, so a handler removed after the null
					// check cannot cause a null call.
					EventHandler status = this.VisibilityChanged;
					if (status != null)
					{
						status(this, EventArgs.Empty);
					}
				}
			}
		}

		/// <summary>
		/// Uses the item ID unless it is 0, and then falls back to the object ID. For example, item
		/// 0 with object 12 gives 12, and item 7 with object 12 gives 7.
		/// </summary>
		public int HierID
		{
			get
			{
				if (this.Parent_Item_ID == 0)
				{
					return this.Parent_Object_ID;
				}
				return this.Parent_Item_ID;
			}
		}

		public ColorLabel()
		{
			this.Parent_Item_ID = ResourceArrays.GetInt32Element(64);
			this.Parent_Object_ID = 0;
			this.Color = Color.Black;
			this.Label = string.Empty;
			this.IsPipe = false;
			this.LabelType = default(ColorLabelType);
			this.colorLabelStatusVisibility = ColorLabelStatusVisibility.Always;
		}

		public ColorLabel(Color color, string label, ColorLabelType colorLabelType)
		{
			this.Parent_Item_ID = ResourceArrays.GetInt32Element(64);
			this.Parent_Object_ID = 0;
			this.Color = color;
			this.Label = label;
			this.IsPipe = false;
			this.LabelType = colorLabelType;
			this.colorLabelStatusVisibility = ColorLabelStatusVisibility.Always;
		}

		public void Read(ProjectReader reader)
		{
			// Discards the version short that Write puts first. The reads below must match Write
			// in order and type.
			reader.ReadInt16();
			this.Parent_Item_ID = reader.ReadInt32();
			this.Parent_Object_ID = reader.ReadInt32();
			// The color travels as one 32-bit ARGB integer through ToArgb and FromArgb, so alpha
			// is kept.
			this.Color = Color.FromArgb(reader.ReadInt32());
			this.Label = reader.ReadString();
			this.IsPipe = reader.ReadBoolean();
		}

		public int Write(ProjectWriter writer)
		{
			writer.Write(ColorLabel.FILEVER);
			writer.Write(this.Parent_Item_ID);
			writer.Write(this.Parent_Object_ID);
			writer.Write(this.Color.ToArgb());
			int result = writer.WriteString(this.Label);
			writer.Write(this.IsPipe);
			return ResourceArrays.GetInt32Element(32) + result;
		}

		/// <summary>
		/// Returns true once it has consumed a node it knows, and false for any other name. Item
		/// and object names become integer IDs through ProjectLoader.loader.
		/// </summary>
		bool IXmlReader.Import(MlReader reader, string NodeName)
		{
			if (string.Equals(NodeName, StringResolver.GetString(81267)))
			{
				this.Parent_Item_ID = ProjectLoader.loader.FindItemIntID(reader.ReadString(NodeName));
				return true;
			}
			if (string.Equals(NodeName, StringResolver.GetString(81625)))
			{
				this.Parent_Object_ID = ProjectLoader.loader.SortedObjectIDs.GetID(reader.ReadString(NodeName), null);
				return true;
			}
			if (string.Equals(NodeName, StringResolver.GetString(81448)))
			{
				this.Color = XmlReaderWriterExtensions.ReadPackedColor(reader, NodeName);
				return true;
			}
			if (string.Equals(NodeName, StringResolver.GetString(81458)))
			{
				this.Label = reader.ReadString(NodeName);
				return true;
			}
			if (string.Equals(NodeName, StringResolver.GetString(81429)))
			{
				this.IsPipe = reader.ReadBoolean(NodeName);
				return true;
			}
			return false;
		}

		public void WriteXml(XmlWriter writer, string NodeName)
		{
			writer.WriteStartElement(NodeName);
			int id = this.Parent_Item_ID;
			writer.WriteElementString(StringResolver.GetString(80889), XmlConvert.ToString(id));
			id = this.Parent_Object_ID;
			writer.WriteElementString(StringResolver.GetString(81521), XmlConvert.ToString(id));
			writer.WriteElementString(StringResolver.GetString(80057), ColorsExtensions.GetColorName(this.Color));
			writer.WriteElementString(StringResolver.GetString(81433), this.Label);
			bool isPipe = this.IsPipe;
			writer.WriteElementString(StringResolver.GetString(81490), XmlConvert.ToString(isPipe));
			writer.WriteEndElement();
		}

		private static readonly short FILEVER = (short)ResourceArrays.GetInt32Element(5);
	}
}
