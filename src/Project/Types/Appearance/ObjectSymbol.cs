/*
 * Holds the appearance settings of an object's symbol (symbol id, color, size, flips, rotation,
 * view name and view references) and moves them between memory and three stored forms: a versioned
 * binary project stream, an embedded binary form, and XML. The binary readers and writers go field
 * by field through the PDAObject helpers in one fixed order, so each reader must consume exactly
 * what its matching writer produced. XML import is driven by the caller one node at a time through
 * Import, while WriteXml emits every stored field inside a single element. Symbol, CurrentView and
 * DefaultView are not stored by any of these forms; only the view name is.
 */
using System;
using System.Drawing;
using EVRALIX.Draw;
using EVRALIX.Project.Design;
using EVRALIX.Project.Design.symbols;
using EVRALIX.Reports;
using EVRALIX.Serialization;
using EVRALIX.Xml;

namespace EVRALIX.Project.Types.Appearance
{
	public class ObjectSymbol : IDSISerializer, IXmlReader, IDSIEmbeddedSerializer
	{

		#region --- Variables ---

		/// <summary>
		/// The version that Write puts on the stream; Read compares a stream's stored version with
		/// it to decide whether the default view name follows.
		/// </summary>
		private static readonly short FILEVER = (short)ResourceArrays.GetInt32Element(361);
		/// <summary>
		/// The version tag that WriteEmbeddedFormat writes; ReadEmbeddedFormat reads the tag but
		/// does not check it.
		/// </summary>
		private static readonly short EmbeddedFILEVER = (short)ResourceArrays.GetInt32Element(5);

		#endregion

		#region ---- Properties ---

		public int Symbol_ID { get; set; }

		/// <summary>
		/// Not saved or loaded by any format here, so after a load this and DefaultView keep
		/// whatever they held until assigned elsewhere.
		/// </summary>
		public ShapeView CurrentView { get; set; }

		public ShapeView DefaultView { get; set; }

		public string DefaultViewName { get; set; }

		public Symbol Symbol { get; set; }

		public Color Color { get; set; }

		public int Height { get; set; }

		public int Width { get; set; }

		public bool IsFlipHorizontal { get; set; }

		public bool IsFlipVertical { get; set; }

		public double Rotation { get; set; }

		#endregion

		#region - - - - - Constructors - - - - -

		public ObjectSymbol()
		{
			InitializeDefaults();
		}

		/// <summary>
		/// Resets every property except DefaultViewName, which keeps its current value; the symbol
		/// and both views become null and the size becomes 152 by 152.
		/// </summary>
		public void InitializeDefaults()
		{
			Symbol = null;
			DefaultView = null;
			CurrentView = null;
			Color = DefaultColors.Object;
			Height = 152;
			Width = 152;
			IsFlipHorizontal = false;
			IsFlipVertical = false;
			Rotation = 0;
			Symbol_ID = 1;
		}

		/// <summary>
		/// Used only by Clone, so that all eleven values, DefaultViewName included, are copied in
		/// one step.
		/// </summary>
		private ObjectSymbol(int symbolID, ShapeView currentView, ShapeView defaultView, string defaultViewName, Symbol symbol, Color color,
			int height, int width, bool isFlipHorizontal, bool isFlipVertical, double rotation)
		{
			Symbol_ID = symbolID;
			Symbol = symbol;
			CurrentView = currentView;
			Color = color;
			Height = height;
			Width = width;
			DefaultView = defaultView;
			IsFlipHorizontal = isFlipHorizontal;
			IsFlipVertical = isFlipVertical;
			Rotation = rotation;
			DefaultViewName = defaultViewName;
		}

		public ObjectSymbol Clone()
		{
			// The symbol and view values are handed over as they are rather than rebuilt, so a
			// clone refers to the same objects as its source.
			return new ObjectSymbol(Symbol_ID, CurrentView, DefaultView, DefaultViewName, Symbol,
				Color, Height, Width, IsFlipHorizontal, IsFlipVertical, Rotation);
		}

		#endregion

		#region - - - - - Serialization Methods - - - - -

		public void Read(ProjectReader r)
		{
			// Fields must be read in exactly the order Write emits them, or every later value is
			// read from the wrong position.
			short filever = PDAObject.ReadVersion(r);
			Symbol_ID = PDAObject.ReadInt(r);
			Color = PDAObject.ReadColor(r);
			Height = PDAObject.ReadInt(r);
			Width = PDAObject.ReadInt(r);
			IsFlipHorizontal = PDAObject.ReadBool(r);
			IsFlipVertical = PDAObject.ReadBool(r);
			Rotation = PDAObject.ReadDouble(r);

			// Example: a stream stored with a version below FILEVER ends after Rotation, so
			// DefaultViewName is not read and keeps its prior value.
			if (filever >= FILEVER)
			{
				DefaultViewName = PDAObject.ReadString(r);
			}
		}

		public int Write(ProjectWriter w)
		{
			int size = 0;
			PDAObject.WriteVersion(w, FILEVER);
			PDAObject.WriteInt(w, Symbol_ID);
			PDAObject.WriteInt(w, Color.ToArgb());
			PDAObject.WriteInt(w, Height);
			PDAObject.WriteInt(w, Width);
			PDAObject.WriteBool(w, IsFlipHorizontal);
			PDAObject.WriteBool(w, IsFlipVertical);
			PDAObject.WriteDouble(w, Rotation);
			size += PDAObject.WriteString(w, DefaultViewName);

			// The fixed-width fields are counted as the constant 69 and the string's reported size
			// is added to it, so the result grows with the length of DefaultViewName.
			return 69 + size;
		}

		public void ReadEmbeddedFormat(ProjectReader r)
		{
			// The version is read only to move past it; the embedded layout always includes
			// DefaultViewName, whatever version the stream carries.
			PDAObject.ReadVersion(r);

			Symbol_ID = PDAObject.ReadInt(r);
			Color = PDAObject.ReadColor(r);
			Height = PDAObject.ReadInt(r);
			Width = PDAObject.ReadInt(r);
			IsFlipHorizontal = PDAObject.ReadBool(r);
			IsFlipVertical = PDAObject.ReadBool(r);
			Rotation = PDAObject.ReadDouble(r);
			DefaultViewName = PDAObject.ReadString(r);
		}

		public int WriteEmbeddedFormat(ProjectWriter w)
		{
			int size = 0;
			PDAObject.WriteVersion(w, EmbeddedFILEVER);

			PDAObject.WriteInt(w, Symbol_ID);
			PDAObject.WriteInt(w, Color.ToArgb());
			PDAObject.WriteInt(w, Height);
			PDAObject.WriteInt(w, Width);
			PDAObject.WriteBool(w, IsFlipHorizontal);
			PDAObject.WriteBool(w, IsFlipVertical);
			PDAObject.WriteDouble(w, Rotation);
			size += PDAObject.WriteString(w, DefaultViewName);

			return 69 + size;
		}

		#endregion

		#region ------- IXmlReader Members ------

		bool IXmlReader.Import(MlReader reader, string NodeName)
		{
			if (NodeName == XMLProject.XMLObjectSymbol_Symbol_ID)
			{
				// The element text is given to the project loader's FindSymbolIntID, which maps it
				// to the integer id stored here.
				Symbol_ID = ProjectLoader.loader.FindSymbolIntID(reader.ReadElementString(NodeName));
			}
			else if (NodeName == XMLProject.XMLObjectSymbol_Color)
			{
				{
					string colorString = reader.ReadElementString(NodeName);
					// A null string falls back to the same default object color that
					// InitializeDefaults uses.
					Color = (colorString != null) ? ColorsExtensions.ParseColor(colorString) : DefaultColors.Object;
				}
			}
			else if (NodeName == XMLProject.XMLObjectSymbol_Height)
			{
				Height = reader.ReadElementsToInt(NodeName);
			}
			else if (NodeName == XMLProject.XMLObjectSymbol_Width)
			{
				Width = reader.ReadElementsToInt(NodeName);
			}
			else if (NodeName == XMLProject.XMLObjectSymbol_IsFlipHorizontal)
			{
				IsFlipHorizontal = reader.ReadEBool(NodeName);
			}
			else if (NodeName == XMLProject.XMLObjectSymbol_IsFlipVertical)
			{
				IsFlipVertical = reader.ReadEBool(NodeName);
			}
			else if (NodeName == XMLProject.XMLObjectSymbol_Rotation)
			{
				Rotation = reader.ReadElementsToDouble(NodeName);
			}
			else if (NodeName == XMLProject.XMLObjectSymbol_DefaultViewName)
			{
				DefaultViewName = reader.ReadElementString(NodeName);
			}
			else
			{
				// Returning false signals that this node was not consumed here; true means the
				// element was read.
				return false;
			}

			return true;
		}

		#endregion

		#region - - - - - XML Export Methods - - - - -

		public virtual void WriteXml(System.Xml.XmlWriter writer, string NodeName)
		{
			writer.WriteStartElement(NodeName);
			// Import matches each child node by name, so it accepts these elements in any order,
			// not only the order written here.
			writer.WriteElementString(XMLProject.XMLObjectSymbol_Symbol_ID, Symbol_ID.ToString());
			writer.WriteElementString(XMLProject.XMLObjectSymbol_Color, ColorsExtensions.GetColorName(Color));
			writer.WriteElementString(XMLProject.XMLObjectSymbol_Height, Height.ToString());
			writer.WriteElementString(XMLProject.XMLObjectSymbol_Width, Width.ToString());
			writer.WriteElementString(XMLProject.XMLObjectSymbol_IsFlipHorizontal, IsFlipHorizontal.ToString());
			writer.WriteElementString(XMLProject.XMLObjectSymbol_IsFlipVertical, IsFlipVertical.ToString());
			writer.WriteElementString(XMLProject.XMLObjectSymbol_Rotation, Rotation.ToString());
			writer.WriteElementString(XMLProject.XMLObjectSymbol_DefaultViewName, DefaultViewName);
			writer.WriteEndElement();
		}

		#endregion

		#region helper methods

		internal void SetDefaultView()
		{
			// If DefaultView is null, CurrentView becomes null as well.
			CurrentView = DefaultView;
		}

		#endregion
	}
}
