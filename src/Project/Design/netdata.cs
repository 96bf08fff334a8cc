/*
 * Holds one net's identity, name, appearance and port list, and moves it between XML, a standard
 * binary form and an embedded binary form. XML import remaps stored IDs through the project
 * loader's ID tables. Both binary writers emit a version, three ints, the name and then the
 * appearance, and the matching reader consumes them in that same order. Ports are not part of any
 * of these formats. The helper classes map ObjectType values to their attribute strings and back.
 */
using System;
using System.Collections.Generic;
using EVRALIX.Serialization;
using EVRALIX.Xml;
using EVRALIX.Enums;

namespace EVRALIX.Project.Design
{
	public sealed class Net :
		EVRALIX.Project.IDs.IID,
		IDSISerializer,
		IXmlReader,
		IDSIEmbeddedSerializer
	{
		private static readonly short
			FILEVER = (short)ResourceArrays.GetInt32Element(5),
			EmbeddedFILEVER = (short)ResourceArrays.GetInt32Element(5);

		public int ID { get; set; }
		public int Parent_Item_ID { get; set; }

		public int Parent_Object_ID { get; set; }
		public string Name { get; set; }

		public EVRALIX.Project.Design.nets.NetAppearance Appearance { get; set; }

		public int HierID
		{
			get
			{
				// A nonzero object parent takes precedence over the item parent. For example,
				// object 0 with item 7 gives 7, and object 3 with item 7 gives 3.
				if (Parent_Object_ID == 0)
				{
					return Parent_Item_ID;
				}
				else
				{
					return Parent_Object_ID;
				}
			}
		}

		public List<Port> Ports { get; set; }

		public Net()
		{
			Initialize();
		}

		public void Initialize()
		{
			ID = 0;
			Parent_Item_ID = ResourceArrays.GetInt32Element(64);
			Parent_Object_ID = 0;
			Name = string.Empty;
			Appearance = new EVRALIX.Project.Design.nets.NetAppearance();
			// The appearance gets a back-reference to its owning net.
			Appearance.ParentNet = this;
			Ports = new List<Port>();
		}

		bool IXmlReader.Import(MlReader reader, string NodeName)
		{
			// Returning false for an unrecognised node name tells the caller this class did not
			// consume it.
			if (NodeName == "ID")
			{
				// The ID is remapped through the loader's net ID table rather than kept as
				// written.
				ID = ProjectLoader.loader.SortedNetIDs.GetNewID(reader.GetNodeValue(NodeName), null);
			}
			else if (NodeName == "Parent_Item_ID")
			{
				Parent_Item_ID = ProjectLoader.loader.FindItemIntID(reader.GetNodeValue(NodeName));
			}
			else if (NodeName == "Parent_Object_ID")
			{
				Parent_Object_ID = ProjectLoader.loader.SortedObjectIDs.GetNewID(reader.GetNodeValue(NodeName), null);
			}
			else if (NodeName == "Name") Name = reader.GetNodeValue(NodeName);
			else if (NodeName == "Appearance")
			{
				reader.ReadObjectData(Appearance, NodeName);
			}
			else return false;
			return true;
		}

		public void Read(ProjectReader reader)
		{
			// The version is read first so that the fields that follow line up with Write's order.
			int VER = reader.Read2ByteVER();

			ID = reader.ReadInt();
			Parent_Item_ID = reader.ReadInt();
			Parent_Object_ID = reader.ReadInt();
			Name = reader.ReadString();
			reader.ReadClassData(Appearance);
		}

		public int Write(ProjectWriter writer)
		{
			int Bytes = 0;

			writer.WriteVer(FILEVER);

			writer.Write(ID);
			writer.Write(Parent_Item_ID);
			writer.Write(Parent_Object_ID);

			Bytes += writer.Write(Name);
			Bytes += writer.Write(Appearance);

			// The result is a fixed amount from ResourceArrays plus the byte counts reported for
			// Name and Appearance.
			return ResourceArrays.GetInt32Element(81) + Bytes;
		}

		public override string ToString()
		{
			return this.Name;
		}

		public void ReadEmbeddedFormat(ProjectReader reader)
		{
			int VER = reader.Read2ByteVER();

			ID = reader.ReadInt();
			Parent_Item_ID = reader.ReadInt();
			Parent_Object_ID = reader.ReadInt();
			Name = reader.ReadString();
			// This matches Read except for the appearance call, so it must pair with
			// WriteEmbeddedFormat.
			reader.ReadEmbeddedClassData(Appearance);
		}

		public int WriteEmbeddedFormat(ProjectWriter writer)
		{
			int Bytes = 0;

			writer.WriteVer(EmbeddedFILEVER);

			writer.Write(ID);
			writer.Write(Parent_Item_ID);
			writer.Write(Parent_Object_ID);

			Bytes += writer.Write(Name);
			Bytes += writer.WriteEmbedded(Appearance);

			return ResourceArrays.GetInt32Element(81) + Bytes;
		}
	}

	internal static class ObjectTypeExtensions
	{
		public static string GetStringValue(this ObjectType type)
		{
			// Reflection looks up the enum member's field and takes its first
			// StringValueAttribute. An absent attribute yields an empty string.
			var attributes = (StringValueAttribute[])type.GetType().GetField(type.ToString()).GetCustomAttributes(typeof(StringValueAttribute), false);

			return (attributes.Length > 0) ? attributes[0].Value : "";
		}
	}

	internal class ObjectTypeClass
	{
		public static ObjectType FindByStringValue(string name)
		{
			foreach (ObjectType units in Enum.GetValues(typeof(ObjectType)))
			{
				if (ObjectTypeExtensions.GetStringValue(units) == name) return units;
			}
			// When no value matches, the result is Node, so Node's own string and unknown names
			// give the same result.
			return ObjectType.Node;
		}
	}
}
