/*
 * Abstract base for a failure item attached to a design item, carrying its identity, attributes,
 * failure distribution and relative failure probability. It round-trips through a versioned
 * standard binary format and through a compact embedded format that stores the parent as a pair of
 * IDs and resolves it against the loaded project on read. It also supports XML import and export.
 * Subclasses can extend the virtual reading, writing and import members, and a qualified name is
 * built from the parent's name plus this item's Name.
 */
using System;
using System.Collections.Generic;
using EVRALIX.Controls;
using EVRALIX.Project.IDs;
using EVRALIX.Project.Types;
using EVRALIX.Serialization;
using EVRALIX.Xml;
using Telerik.WinControls.UI;

namespace EVRALIX.Project.Design;

public abstract class FailureItem : IParentItemObject, IID, IDSISerializer, IXmlReader, IAttr, IAspectObject, IDSIEmbeddedSerializer
{
	private static readonly short FILEVER = 3;

	private static readonly short EmbeddedFILEVER = 5;

	public int ID { get; set; }

	public string Name { get; set; }

	public string Context { get; set; }

	public int Item_ID { get; set; }

	public DiagMLVersion Version { get; set; }

	public AttributeCollection Attributes { get; set; }

	public Distribution Distribution { get; set; }

	public double RelativeFailProb { get; set; }

	public IItemObject ParentItemObject { get; set; }

	public List<ItemAspect> Aspects { get; private set; }

	public string ExtID { get; set; }

	public Node TreeNode { get; set; }

	public RadTreeNode RadTreeNode { get; set; }

	public bool FaultGroupMessage { get; set; }

	public FailureItem()
	{
		InitializeDefaults();
	}

	/// <summary>
	/// 0.1 is the same default that both binary readers substitute when a stored probability is 0.
	/// </summary>
	public virtual void InitializeDefaults()
	{
		ID = 0;
		Name = "";
		Context = "";
		Item_ID = 0;
		Version = null;
		Attributes = new AttributeCollection();
		Distribution = null;
		RelativeFailProb = 0.1;
		ParentItemObject = null;
		Aspects = new List<ItemAspect>();
		ExtID = "";
		TreeNode = null;
		FaultGroupMessage = false;
	}

	public virtual void Read(ProjectReader reader)
	{
		// Version 1 data stops after the probability, version 2 adds FaultGroupMessage and version
		// 3 adds ExtID; older data leaves the missing fields at their current values.
		short fileVersion = reader.ReadHeader();
		ID = reader.ReadInt32();
		Name = reader.ReadString();
		Context = reader.ReadString();
		Item_ID = reader.ReadInt32();
		Version = reader.ReadObject<DiagMLVersion>();
		Attributes = reader.ReadObject<AttributeCollection>();
		Distribution = reader.ReadObject<Distribution>();
		RelativeFailProb = reader.ReadDouble();
		if (RelativeFailProb == 0.0)
		{
			RelativeFailProb = 0.1;
		}
		if (fileVersion >= 2)
		{
			FaultGroupMessage = reader.ReadBoolean();
		}
		if (fileVersion >= 3)
		{
			ExtID = reader.ReadString();
		}
		// The standard format stores Item_ID but no parent reference, so any earlier parent link
		// is cleared.
		ParentItemObject = null;
	}

	public virtual void ReadEmbeddedFormat(ProjectReader reader)
	{
		reader.ReadHeader();
		ID = reader.ReadInt32();
		Name = reader.ReadString();
		// These are the two IDs WriteEmbeddedFormat emits; with no loaded project,
		// ParentItemObject keeps whatever value it had.
		int id = reader.ReadInt32();
		int equipment_ID = reader.ReadInt32();
		ProjectData project = ProjectData.project;
		if (project != null)
		{
			ParentItemObject = project.FindItemObject(id, equipment_ID);
		}
		// Attributes are read into the existing collection rather than replacing it.
		reader.ReadEmbeddedClassData<AttributeCollection>(Attributes);
		RelativeFailProb = reader.ReadDouble();
		if (RelativeFailProb == 0.0)
		{
			RelativeFailProb = 0.1;
		}
		ExtID = reader.ReadString();
		FaultGroupMessage = reader.ReadBoolean();
	}

	public virtual int Write(ProjectWriter writer)
	{
		writer.WriteHeader(FILEVER);
		writer.Write(ID);
		int size = writer.Write(Name);
		size += writer.Write(Context);
		writer.Write(Item_ID);
		size += writer.Write(Version);
		size += writer.Write(Attributes);
		size += writer.Write(Distribution);
		writer.Write(RelativeFailProb);
		// FaultGroupMessage is written before ExtID to match the order of the version checks in
		// Read.
		writer.Write(FaultGroupMessage);
		size += writer.Write(ExtID);
		return 50 + size;
	}

	public virtual int WriteEmbeddedFormat(ProjectWriter writer)
	{
		writer.WriteHeader(EmbeddedFILEVER);
		writer.Write(ID);
		int size = writer.Write(Name);
		// Two IDs are always written so ReadEmbeddedFormat can consume a fixed pair: an Item
		// writes its own ID twice, an ItemObject writes its parent item's ID and then its own, and
		// with no recognised parent Item_ID is written twice.
		if (ParentItemObject is Item)
		{
			Item item = (Item)ParentItemObject;
			writer.Write(item.ID);
			writer.Write(item.ID);
		}
		else if (ParentItemObject is ItemObject)
		{
			ItemObject itemObject = (ItemObject)ParentItemObject;
			writer.Write(itemObject.ParentItem.ID);
			writer.Write(itemObject.ID);
		}
		else
		{
			writer.Write(Item_ID);
			writer.Write(Item_ID);
		}
		// Context, Version and Distribution are not part of the embedded format.
		size += writer.WriteEmbeddedClassData(Attributes);
		writer.Write(RelativeFailProb);
		size += writer.Write(ExtID);
		writer.Write(FaultGroupMessage);
		return 50 + size;
	}

	public override string ToString()
	{
		return Name;
	}

	public virtual bool Import(MlReader reader, string NodeName)
	{
		if ("Name" == NodeName)
		{
			Name = (string)reader.GetParameterAs(NodeName, typeof(string));
		}
		else if ("Context" == NodeName)
		{
			Context = (string)reader.GetParameterAs(NodeName, typeof(string));
		}
		else if ("DesignItemID" == NodeName)
		{
			// The XML carries the design item as a string identifier, which the loader maps to the
			// integer Item_ID.
			Item_ID = ProjectLoader.loader.FindItemIntID((string)reader.GetParameterAs(NodeName, typeof(string)));
		}
		else if ("Version" == NodeName)
		{
			Version = reader.ReadClassData<DiagMLVersion>(NodeName);
		}
		else if ("Distribution" == NodeName)
		{
			Distribution = reader.ReadClassData<Distribution>(NodeName);
		}
		else if ("RelativeFailureProbability" == NodeName)
		{
			RelativeFailProb = (double)reader.GetParameterAs(NodeName, typeof(double));
		}
		else
		{
			return false;
		}
		return true;
	}

	public void WriteXml(System.Xml.XmlWriter writer, string name)
	{
		writer.WriteStartElement(name);
		WriteXmlData(writer);
		writer.WriteEndElement();
	}

	public virtual void WriteXmlData(System.Xml.XmlWriter writer)
	{
		// Context is omitted when empty, and Version is written only when it reports data.
		if (!string.IsNullOrEmpty(Context))
		{
			writer.WriteAttributeString("Context", Context);
		}
		writer.WriteAttributeString("Name", Name);
		writer.WriteAttributeString("DesignItemID", Item_ID.ToString());
		if (Version != null && Version.HasData && Version != null)
		{
			Version.WriteXml(writer, "Version", false);
		}
		if (Distribution != null)
		{
			Distribution.WriteXml(writer, "Distribution");
		}
		writer.WriteAttributeString("RelativeFailureProbability", RelativeFailProb.ToString());
	}

	public string GetQualifiedName()
	{
		// A parent whose built name is "Pump" and a Name of "Leak" give "Pump•Leak".
		return string.Concat(IItemObjectExtensions.BuildQualifiedName(ParentItemObject), "•", Name);
	}
}
