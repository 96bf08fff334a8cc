using System;
using System.Data.SqlClient;
using System.Linq;
using EVRALIX.Controls;
using EVRALIX.DataConverters.DASH;
using EVRALIX.Project.Diagnostics;
using EVRALIX.Project.IDs;
using EVRALIX.Project.Info;
using EVRALIX.Project.Scripting;
using EVRALIX.Project.Types;
using EVRALIX.Serialization;
using EVRALIX.Xml;
using System.Xml;
using System.Globalization;

namespace EVRALIX.Project.Design
{
	/// <summary>
	/// Modelling item containing definition, attributes and calculation data
	/// </summary>
	public sealed class Item : FunctionalObject, IItemObject, IScriptedObject, IInfoObject, IAttr
	{
		private static readonly short FILEVER = (short)ResourceArrays.GetInt32Element(363);
		private static readonly short EmbeddedFILEVER = (short)ResourceArrays.GetInt32Element(361);

		#region Public Properties

		/// <summary>
		/// Item hierachical external object user-assigned identifier
		/// </summary>
		/// <see cref="MatchesExpressId(string, int)"/>
		public string Hier_Ext_ID { get; set; }
		/// <summary>
		/// Gets or sets the context
		/// </summary>
		/// <value>The context.</value>
		public string Context { get; set; }
		/// <summary>
		/// Gets or sets the attributes.
		/// </summary>
		/// <value>The attributes.</value>
		public AttributeCollection Attributes { get; set; }
		/// <summary>
		/// Gets or sets the distribution.
		/// </summary>
		/// <value>The distribution.</value>
		public EVRALIX.Project.Types.Distribution Distribution { get; set; }
		/// <summary>
		/// Gets or sets the failure rate.
		/// </summary>
		/// <value>The failure rate.</value>
		public double FailureRate { get; set; }
		/// <summary>
		/// Relative failure probability between 0 and 1. This value is used in the situation where failures are distributed between multiple instantiations of the same item. The distribution of failures is dependant upon the failure mode and time increment defiend on the object which utilises the Item.
		/// </summary>
		public double RelativeFailProb { get; set; }
		/// <summary>
		/// Gets the Item objects.
		/// </summary>
		/// <value>The Item objects.</value>
		public ItemObjectCollection Objects { get; set; }
		/// <summary>
		/// Gets the functions.
		/// </summary>
		/// <value>The functions.</value>
		public EVRALIX.Project.IDs.SortedIIDList<Function> Functions { get; set; }
		/// <summary>
		/// Gets the failure modes.
		/// </summary>
		/// <value>The failure modes.</value>
		public EVRALIX.Project.IDs.SortedIIDList<FailureMode> FailureModes { get; set; }
		/// <summary>
		/// Gets the scripted object script collection
		/// </summary>
		/// <value>The item scripts.</value>
		public ScriptedObjectObjectScriptCollection Scripts { get; private set; }
		/// <summary>
		/// Gets or sets the item global identifier.
		/// </summary>
		/// <value>The item global identifier.</value>
		public string GlobalID { get; set; }
		/// <summary>
		/// Gets the type of the object.
		/// </summary>
		/// <value>The type of the object.</value>
		public override ObjectType ObjectType
		{
			get
			{
				if (this.IsAssembly)
				{
					return ObjectType.Assembly;
				}
				return ObjectType.Item;
			}
		}
		/// <summary>An item that is not an assembly is a component.</summary>
		public ItemType DesignItemType => IsAssembly ? ItemType.Assembly : ItemType.Comp;
		/// <summary>
		/// Gets or sets the tree node.
		/// </summary>
		/// <value>The tree node.</value>
		public EVRALIX.Controls.Node TreeNode { get; set; }
		/// <summary>
		/// Gets or sets the Telerik tree node.
		/// </summary>
		/// <value>The tree node.</value>
		public Telerik.WinControls.UI.RadTreeNode RadTreeNode { get; set; }
		/// <summary>
		/// Specifies the visibility of the repair item for port interconnects whose failures can be repaired
		/// </summary>
		public RepairItemVisibility RepairItemVisibility { get; set; }

		#endregion

		#region Public Constructors

		/// <summary>
		/// Initializes a new instance of the Item class
		/// </summary>
		public Item()
		{
			Initialize();
		}

		#endregion

		#region Private Methods

		/// <summary>
		/// Initializes an Item to user defined values
		/// </summary>
		void Initialize()
		{
			Hier_Ext_ID = string.Empty;
			Attributes = new AttributeCollection();
			GlobalID = string.Empty;
			Objects = new ItemObjectCollection();
			FailureModes = new SortedIIDList<FailureMode>();
			RelativeFailProb = ResourceArrays.GetDoubleElement(6);
			Context = string.Empty;
			Scripts = new ScriptedObjectObjectScriptCollection();
			Functions = new SortedIIDList<Function>();
			TreeNode = null;
			RadTreeNode = null;
			Distribution = null;
			FailureRate = ResourceArrays.GetDoubleElement(6);
			RepairItemVisibility = default(RepairItemVisibility);
		}

		/// <summary>
		/// read method
		/// </summary>
		/// <param name="a">a</param>
		public override void Read(ProjectReader a)
		{
			base.Read(a);
			short version = a.ReadInt16();
			Hier_Ext_ID = a.ReadString();
			Context = a.ReadString();
			Attributes = a.ReadClassData<AttributeCollection>(Attributes);
			Distribution = a.ReadObject<Types.Distribution>();
			FailureRate = a.ReadDouble();
			RelativeFailProb = a.ReadDouble();
			Objects.Read(a);

			// An item read with no item objects gets itself added as its only item object, so
			// Objects is never empty after a read.
			if (Objects.Count == 0)	// will not have ItemObjects in case of a window (from FRACAS Input Interface Page)
			{
				Objects.AddItemAsItemObject(this);
			}
			else
			{
				int count = Objects.Count;
				for (int i = 0; i < count; ++i)
				{
					// Existing item objects are re-parented to this item because the read list
					// arrives without live parent links.
					Objects[i].ParentItemObject = this;
				}
			}

			// The repair visibility byte is present only in streams whose version is at least
			// EmbeddedFILEVER, while GlobalID needs FILEVER; older files keep the defaults set by
			// Initialize.
			if (version >= EmbeddedFILEVER)
			{
				this.RepairItemVisibility = (RepairItemVisibility)a.ReadByte();
			}

			// Functions and failure modes are not stored in this format, so every read starts them
			// empty and replaces any earlier lists.
			Functions = new SortedIIDList<Function>();
			FailureModes = new SortedIIDList<FailureMode>();
			if (version >= FILEVER)
			{
				GlobalID = a.ReadString();
			}
			// Parent links on ports and item objects are restored last, after all collections have
			// been replaced.
			SetParents();
		}
		/// <summary>
		/// write method
		/// </summary>
		/// <param name="a">a</param>
		/// <returns></returns>
		public override int Write(ProjectWriter a)
		{
			int _length = base.Write(a);
			// The version written here must match the order of fields below, since Read uses it to
			// decide whether the repair byte and GlobalID follow.
			a.Write(FILEVER);
			_length += a.Write(this.Hier_Ext_ID);
			_length += a.Write(this.Context);
			_length += a.Write(this.Attributes);
			_length += a.Write(this.Distribution);
			// The two doubles and the repair byte are written but not added to the returned
			// length, which is why a fixed amount is added at the end.
			a.Write(this.FailureRate);
			a.Write(this.RelativeFailProb);
			_length += this.Objects.Write(a);
			// The repair visibility is stored as a single byte, so its values must fit in 0 to 255
			// to round-trip.
			a.Write((byte)this.RepairItemVisibility);
			_length += a.Write(GlobalID);

			return _length + ResourceArrays.GetInt32Element(85);
		}

		/// <summary>
		/// read embedded format
		/// </summary>
		/// <param name="a">a</param>
		public override void ReadEmbeddedFormat(ProjectReader a)
		{
			base.ReadEmbeddedFormat(a);
			// The embedded format holds no context, distribution or repair visibility; those
			// members keep whatever values they had before the read.
			short version = a.ReadInt16();
			Hier_Ext_ID = a.ReadString();
			// Attributes and item objects are filled into the existing instances rather than
			// replaced.
			a.ReadEmbeddedClassData<EVRALIX.Project.Types.AttributeCollection>(Attributes);
			FailureRate = a.ReadDouble();
			RelativeFailProb = a.ReadDouble();
			a.ReadEmbeddedClassData<ItemObjectCollection>(Objects);
			if (Objects.Count == 0)	// will not have ItemObjects in case of a window (from FRACAS Input Interface Page)
			{
				Objects.AddItemAsItemObject(this);
			}
			else
			{
				int count = Objects.Count;
				for (int i = 0; i < count; ++i)
				{
					Objects[i].ParentItemObject = this;
				}
			}
			// The embedded writer always emits GlobalID, but the reader only expects it from
			// streams at or above EmbeddedFILEVER.
			if (version >= EmbeddedFILEVER)
			{
				GlobalID = a.ReadString();
			}
		}
		/// <summary>
		/// write embedded format
		/// </summary>
		/// <param name="a">a</param>
		/// <returns></returns>
		public override int WriteEmbeddedFormat(ProjectWriter a)
		{
			int _length = base.WriteEmbeddedFormat(a);
			// The embedded format uses its own version constant, separate from the project format
			// version.
			a.Write(EmbeddedFILEVER);
			_length += a.Write(Hier_Ext_ID);
			_length += a.WriteEmbeddedClassData(Attributes);
			a.Write(FailureRate);
			a.Write(RelativeFailProb);
			_length += a.WriteEmbeddedClassData(Objects);
			_length += a.Write(GlobalID);

			return _length + ResourceArrays.GetInt32Element(85);
		}

		/// <summary>
		/// Converts the value of the current Item object to its equivalent string representation.
		/// </summary>
		/// <returns>A string that represents the current Item object.</returns>
		public override string ToString()
		{
			// With a context path the result is the path plus a resolved separator plus the name;
			// without one the raw Context is prefixed directly, and with neither only the name is
			// returned.
			string name = this.GetContextPath();
			if (!string.IsNullOrEmpty(name))
			{
				name = name + StringResolver.GetString(120211);
			}
			else
			{
				name = Context;
			}
			if (string.IsNullOrEmpty(name))
			{
				return Name;
			}
			return name + Name;
		}

		/// <summary>
		/// Imports the specified element.
		/// </summary>
		/// <param name="reader">The reader.</param>
		/// <param name="elementName">Name of the element.</param>
		public override bool Import(MlReader reader, string elementName)
		{
			// Elements handled by the base class take precedence and are not processed again here.
			if (base.Import(reader, elementName))
			{
				return true;
			}

			if (elementName.Equals(StringResolver.GetString(120669)))
			{
				// The ID element holds an external reference that is mapped to the internal
				// integer ID through the project loader.
				ID = ProjectLoader.loader.FindItemIntID(reader.ReadString(elementName));
			}
			else if (elementName.Equals("HieExtID"))
			{
				// HieExtID holds the hierarchical path and the numeric express ID joined by '*',
				// with the express ID in the first segment, e.g. "12*A*B" gives an express ID of
				// 12 and a path of "12*A".
				string extIDString = reader.ReadString(elementName);
				int extIDStringLength = extIDString.Length;
				if (extIDStringLength >= 1)
				{
					int index = 0;
					int count = 0;
					string extID = extIDString.Split('*')[index];
					// The loop body runs at most once, since index starts at 0 and the condition
					// requires index <= 0.
					while (!string.IsNullOrEmpty(extID) && index <= 0)
					{
						count = extIDString.LastIndexOf('*');
						// A trailing '*' or no '*' at all leaves Hier_Ext_ID empty.
						if (count >= 0 && count < extIDStringLength - 1)
						{
							Hier_Ext_ID = extIDString.Substring(0, count);
						}
						else
						{
							Hier_Ext_ID = string.Empty;
						}
						index++;
					}
				}
				int parsedID;
				// A first segment that is not an integer leaves the express ID at 0, because
				// TryParse sets its output to 0 on failure.
				int.TryParse(extIDString.Split('*')[0], out parsedID);
				this.eXpressID = parsedID;
			}
			else if (elementName.Equals("GlobalID"))
			{
				GlobalID = reader.ReadString(elementName);
			}
			else if (elementName.Equals("Context"))
			{
				Context = reader.ReadString(elementName);
			}
			else if (elementName.Equals("Attributes"))
			{
				// Each Attributes element adds one attribute, so repeated elements accumulate
				// instead of replacing.
				this.Attributes.Add(reader.ReadClassData<Attr>(elementName));
			}
			else if (elementName.Equals("Distribution"))
			{
				this.Distribution = reader.ReadClassData<Distribution>(elementName);
			}
			else if (elementName.Equals("FailureRate"))
			{
				this.FailureRate = MlReader.Instance.ReadDouble(elementName);
			}
			else if (elementName.Equals("RelFailProbability"))
			{
				this.RelativeFailProb = MlReader.Instance.ReadDouble(elementName);
			}
			else if (elementName.Equals("ItemObjects"))
			{
				// The parent identifiers are passed through the reader so each item object being
				// read can pick them up.
				reader.Parameters = new object[] { this.Parent_Item_ID, this.Parent_Object_ID };
				Objects.Add(reader.ReadClassData<ItemObject>(elementName));
			}
			else
			{
				return false;
			}

			return true;
		}

		/// <summary>
		/// Sends the data contained in the Item class to the specified XML writer.
		/// </summary>
		/// <param name="xw">The System.Xml.XmlWriter object used to contain the Item class.</param>
		/// <param name="element">The XML element name used to contain the Item class.</param>
		public void WriteXml(XmlWriter xw, string element)
		{
			xw.WriteStartElement(element);
			{
				// GlobalID is left out when empty, so an imported item without it keeps the
				// default empty string.
				if (!string.IsNullOrEmpty(GlobalID))
				{
					xw.WriteElementString("GlobalID", GlobalID);
				}
				// The element names written here do not all match the names Import accepts; for
				// example RelativeFailProbability is written but RelFailProbability is read.
				xw.WriteElementString("ID", ID.ToString());
				xw.WriteElementString("HieExtID", Hier_Ext_ID);
				xw.WriteElementString("ParentItem", Parent_Item_ID.ToString());
				xw.WriteElementString("ParentObject", Parent_Object_ID.ToString());
				if (this.Version != null)
				{
					this.Version.Export(xw, "Version", true);
				}
				xw.WriteElementAttributeString("Context", Context);
				xw.WriteElementAttributeString("Desc", Description);
				xw.WriteElementString("Name", Name);
				xw.WriteElementAttributeString("MultiLineName", MultiLine_Name);
				foreach (Types.Attr attr in Attributes)
				{
					attr.WriteXml(xw, "Attribute");
				}
				if (Distribution != null)
				{
					this.Distribution.WriteXml(xw, "Distribution");
				}
				// Doubles are written with invariant culture formatting.
				xw.WriteElementString("FailureRate", this.FailureRate.ToString(CultureInfo.InvariantCulture));
				xw.WriteElementString("RelativeFailProbability", RelativeFailProb.ToString(CultureInfo.InvariantCulture));
				foreach (Port port in Ports)
				{
					port.WriteXml(xw, "Port");
				}

				if (this.Appearance != null)
				{
					Appearance.WriteXML(xw, "Appearance");
				}

				if (this.Objects.Count > 0)
				{
					foreach (ItemObject itemObject in this.Objects)
					{
						itemObject.WriteXmlData(xw, "ItemObject");
					}
				}
			}
			xw.WriteEndElement();
		}

		/// <summary>
		/// Handles the post processing of the MlReader.
		/// </summary>
		/// <param name="reader">The reader.</param>
		public void ReaderPostProcessing(MlReader reader)
		{
			PostProcessing();
		}

		/// <summary>
		/// Performs Item post processing.
		/// </summary>
		private void PostProcessing()
		{
			// XML import ensures the same non-empty Objects rule as the binary readers once all
			// elements have been read.
			if (Objects.Count == 0)	//will not have ItemObjects in case of a window (from FRACAS Input Interface Page)
			{
				Objects.AddItemAsItemObject(this);
			}
			SetParents();
		}
		private void SetParents()
		{
			foreach (Port port in Ports)
			{
				port.ParentObject = this;
			}
			// The loop runs backwards but only assigns parents, so the order makes no difference
			// to the result.
			for (int myIt = Objects.Count - 1; myIt >= 0; --myIt)
			{
				Objects[myIt].ParentItem = this;
			}
		}

		public bool MatchesExpressId(string hierExtIDString, int ID)
		{
			// Both the hierarchical path and the express ID must match; a path match with a
			// different ID returns false.
			if (Hier_Ext_ID == hierExtIDString)
			{
				return this.eXpressID.Equals(ID);
			}
			else
			{
				return false;
			}
		}

		public void SaveToDatabase(SqlConnection connection)
		{
			string commandText = StringResolver.GetString(99041);

			SqlCommand cmdAttrLink = connection.CreateCommand();
			// The command runs inside its own transaction on the given connection, which must
			// already be open.
			SqlTransaction myTrans = connection.BeginTransaction("Item.Read Transaction");
			cmdAttrLink.Connection = connection;
			cmdAttrLink.Transaction = myTrans;
			try
			{
				cmdAttrLink.CommandText = commandText;
				cmdAttrLink.ExecuteNonQuery();

				myTrans.Commit();
			}
			catch (System.Exception)
			{
				try
				{
					myTrans.Rollback();
				}
				catch (System.Exception)
				{
				}
				throw;
			}
		}
	}

	#endregion
}
