/*
 * Holds a labelled numeric severity level that is serialised through the project's binary reader
 * and writer, in a standard and an embedded form, and read from or written to XML. Equality and
 * ordering depend on Value alone.
 */
using System;
using EVRALIX.Project.IDs;
using EVRALIX.Serialization;
using EVRALIX.Xml;

namespace EVRALIX.Project.Design;

public class EndItemSeverity : IXmlReader, IDSISerializer, IEquatable<EndItemSeverity>, IComparable<EndItemSeverity>, IDSIEmbeddedSerializer
{
	private static readonly short FILEVER = 5;

	private static readonly short EmbeddedFILEVER = 5;

	public string Label { get; set; }

	public double Value { get; set; }

	public EndItemSeverity()
	{
		ResetDefaults();
	}

	public void ResetDefaults()
	{
		Label = "";
		Value = 0.0;
	}

	/// <summary>
	/// Reads the header, then Label, then Value, in the order Write emits them; the version carried
	/// by the header is not checked.
	/// </summary>
	public void Read(ProjectReader reader)
	{
		reader.ReadHeader();
		Label = reader.ReadString();
		Value = reader.ReadDouble();
	}

	public void ReadEmbeddedFormat(ProjectReader reader)
	{
		reader.ReadHeader();
		Label = reader.ReadString();
		Value = reader.ReadDouble();
	}

	public int Write(ProjectWriter writer)
	{
		writer.WriteHeader(FILEVER);
		int size = writer.Write(Label);
		writer.Write(Value);
		// The returned size adds a fixed 4 to the size reported for Label; nothing is added for
		// the double.
		return 4 + size;
	}

	public int WriteEmbeddedFormat(ProjectWriter writer)
	{
		writer.WriteHeader(EmbeddedFILEVER);
		int size = writer.Write(Label);
		writer.Write(Value);
		return 4 + size;
	}

	/// <summary>
	/// Label takes no part here: severities with Value 2.0 labelled "High" and "Major" are equal,
	/// and CompareTo gives 0 for them.
	/// </summary>
	public bool Equals(EndItemSeverity other)
	{
		double thisValue = Value;
		return thisValue.Equals(other.Value);
	}

	public int CompareTo(EndItemSeverity other)
	{
		double thisValue = Value;
		return thisValue.CompareTo(other.Value);
	}

	public override string ToString()
	{
		return Label;
	}

	bool IXmlReader.Import(MlReader reader, string NodeName)
	{
		if ("Label" == NodeName)
		{
			Label = (string)reader.GetParameterAs(NodeName, typeof(string));
		}
		else if ("Value" == NodeName)
		{
			Value = (double)reader.GetParameterAs(NodeName, typeof(double));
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
		writer.WriteAttributeString("Label", Label);
		// Value.ToString() formats the number with the current culture.
		writer.WriteAttributeString("Value", Value.ToString());
		writer.WriteEndElement();
	}
}
