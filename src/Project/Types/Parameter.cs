/*
 * Holds one parameter definition (value template, description, unit, optional default value and
 * usage direction) and moves it between memory and two stores: a binary project stream and XML.
 * The binary Read/Write pair and its embedded-format twin lay out the fields in the same fixed
 * order. They differ only in which reader or writer calls carry the default value. XML import
 * resolves the template from CLASS and SUBCLASS nodes in either order, using scratch state on the
 * reader that InitializeReader creates and ReaderPostProcessing clears.
 */
#region Using Directives

using System;
using System.Xml;

using EVRALIX.Xml;
using EVRALIX.Enums;
using EVRALIX.Serialization;

#endregion

namespace EVRALIX.Project.Types
{
  public class Parameter : IDSISerializer, IXmlReader, IXmlReaderPreProcess, IXmlReaderPostProcessing, IDSIEmbeddedSerializer
  {
    public ValueTemplate Template { get; set; }

    public string Description { get; set; }

    public string Unit { get; set; }

    public Value DefaultValue { get; set; }

    public ParameterUsage Usage { get; set; }

    internal readonly string Error_ValueError = @"NOTTRANSLATABLE-ERROR_VALUE";

    public Parameter()
    {
      // Construction goes through Reset so that a new instance and a reset one start from
      // identical defaults.
      Reset();
    }

    public void Reset()
    {
      Template = null;
      Description = string.Empty;
      Unit = string.Empty;
      DefaultValue = null;
      // Value 2 is InOut in ParameterUsage, so a parameter that never reads a usage is treated as
      // both input and output.
      Usage = (ParameterUsage)(byte)2;
    }

    public void Read(ProjectReader reader)
    {
      // The leading Int16 is the version number that Write emits first; it is consumed here so
      // that the following fields line up.
      short cdt = reader.ReadInt16();

      int templateID = reader.ReadInt32();

      var project = ProjectData.project;

      // Templates are looked up by ID in the project's parameter table, so without a loaded
      // project the template stays null.
      Template = ((project != null) ? ProjectData.project.Parameters.GetTemplate(templateID) : null);

      Description = reader.ReadString();

      Unit = reader.ReadString();

      // A flag comes first, then a type byte: 0 selects PrimitiveValue and any other value selects
      // CustomValue, mirroring how Write tags DefaultValue.ValueType.
      if (reader.ReadBool())
      {
        if (reader.ReadByte() == 0) 
        {
          DefaultValue = reader.ReadObject<PrimitiveValue>();
        }
        else
        {
          DefaultValue = reader.ReadObject<CustomValue>();
        }
      }
      else
      {
        DefaultValue = null;
      }
      Usage = (ParameterUsage)reader.ReadByte();
    }

    /// <summary>
    /// The field order must stay in step with Read: version, template ID, description, unit,
    /// has-default flag, optional type tag and value, then usage. Template must be set, since its
    /// ID is dereferenced unconditionally.
    /// </summary>
    public int Write(ProjectWriter writer)
    {
      writer.Write(FILEVER);
      writer.Write(Template.ID);

      var result = writer.Write(Description);
      result += writer.Write(Unit);

      if (DefaultValue != null)
      {
        writer.Write(true);
        writer.Write((byte)DefaultValue.ValueType);
        result += sizeof(byte);

        if (DefaultValue.ValueType == 0)
        {
          result += writer.WriteObject((PrimitiveValue)DefaultValue);
        }
        else
        {
          result += writer.WriteObject((CustomValue)DefaultValue);
        }
      }
      else
      {
        writer.Write(false);
      }

      writer.Write((byte)Usage);

      // The fixed-width parts add 2 + 4 + 1 + 1 = 8 bytes to what the string and value writes
      // reported; for example, with no default and string writes reporting 5 and 3, the total is
      // 16.
      return sizeof(short) + sizeof(int) + sizeof(bool) + sizeof(byte) + result;
    }

    /// <summary>
    /// This uses the same layout as Read, but the default value goes through ReadEmbeddedObject, so
    /// it pairs with WriteEmbeddedFormat rather than with Write.
    /// </summary>
    public void ReadEmbeddedFormat(ProjectReader reader)
    {
      short cdt = reader.ReadInt16();

      int templateID = reader.ReadInt32();

      var project = ProjectData.project;

      Template = ((project != null) ? ProjectData.project.Parameters.GetTemplate(templateID) : null);

      Description = reader.ReadString();

      Unit = reader.ReadString();

      if (reader.ReadBool())
      {
        if (reader.ReadByte() == 0) 
        {
          DefaultValue = reader.ReadEmbeddedObject<PrimitiveValue>();
        }
        else
        {
          DefaultValue = reader.ReadEmbeddedObject<CustomValue>();
        }
      }
      else
      {
        DefaultValue = null;
      }

      Usage = (ParameterUsage)reader.ReadByte();
    }

    public int WriteEmbeddedFormat(ProjectWriter writer)
    {
      writer.Write(EmbeddedFILEVER);
      writer.Write(Template.ID);

      var result = writer.Write(Description);
      result += writer.Write(Unit);

      if (DefaultValue != null)
      {
        writer.Write(true);
        writer.Write((byte)DefaultValue.ValueType);
        result += sizeof(byte);

        if (DefaultValue.ValueType == 0)
        {
          result += writer.WriteEmbeddedObject((PrimitiveValue)DefaultValue);
        }
        else
        {
          result += writer.WriteEmbeddedObject((CustomValue)DefaultValue);
        }
      }
      else
      {
        writer.Write(false);
      }

      writer.Write((byte)Usage);

      return sizeof(short) + sizeof(int) + sizeof(bool) + sizeof(byte) + result;
    }

    public string TxV => ToString();

    public override string ToString()
    {
      // Concatenating with an empty string turns a null DefaultValue into an empty string rather
      // than null.
      return DefaultValue + "";
    }

    /// <summary>
    /// Tests[0] and Tests[1] record whether CLASS and SUBCLASS have been seen, and Parameters holds
    /// their text. Import indexes these arrays, so this must run first.
    /// </summary>
    void IXmlReaderPreProcess.InitializeReader(MlReader reader)
    {
      reader.Tests = new bool[2];
      reader.Parameters = new object[2] { "", "" };
    }

    bool IXmlReader.Import(MlReader reader, string NodeName)
    {
      switch (NodeName)
      {
          case "CLASS":
                    reader.Parameters[0] = reader.GetNodeValue(NodeName);
            reader.Tests[0] = true;

            // If SUBCLASS came first, the pair is now complete and FindTemplate narrows by both
            // names; otherwise the template is chosen by class alone and may be replaced when
            // SUBCLASS arrives.
            if (!reader.Tests[1])
            {
              Template = ProjectData.project.Parameters.GetTemplate((string)reader.Parameters[0]);
            }
            else
            {
              Template = ProjectData.project.Parameters.FindTemplate((string)reader.Parameters[0], (string)reader.Parameters[1]);
            }
            break;
          case "SUBCLASS":
                    reader.Parameters[1] = reader.GetNodeValue(NodeName);
            reader.Tests[1] = true;
            // WriteXml emits SUBCLASS before CLASS, so reading its output runs this branch first
            // with FindTemplate(subclass), and the CLASS case then replaces the result with
            // FindTemplate(class, subclass).
            if (reader.Tests[0])
            {
              Template = ProjectData.project.Parameters.GetTemplate((string)reader.Parameters[0], (string)reader.Parameters[1]);
            }
            else
            {
              Template = ProjectData.project.Parameters.FindTemplate((string)reader.Parameters[1]);
            }
            break;
          case "DESCRIPTION":
            Description = reader.GetNodeValue(NodeName);
            break;
          case "UNIT":
            Unit = reader.GetNodeValue(NodeName);
            break;
          case "VALUE":

            // Child nodes of VALUE are dispatched to ImportValue, and the error key is handed on
            // to the reader.
            reader.ReadClassData(new MlReader.Import(ImportValue), NodeName, Error_ValueError);

            break;
          case "PARAMETERUSAGE":
            Usage = ParameterUsageClass.ParseUsage(reader.GetNodeValue(NodeName));
            break;
          default:
            // Returning false tells the reader that this node was not handled here.
            return false;
      }

      return true;
    }
    private bool ImportValue(MlReader reader, string NodeName)
    {
        switch (NodeName)
        {
            case "ImportPrimValue":
                DefaultValue = reader.ReadClassData<PrimitiveValue>(NodeName);
                break;
            case "ImportCustomValue":
              DefaultValue = reader.ReadClassData<CustomValue>(NodeName);
              break;
            default:
                return false;
        }

        return true;
    }

    void IXmlReaderPostProcessing.ReaderPostProcessing(MlReader reader)
    {
      // The scratch arrays are released once this object's nodes have been imported.
      reader.Tests = null;
      reader.Parameters = null;
    }

    public void WriteXml(XmlWriter writer, string NodeName)
    {
      writer.WriteStartElement(NodeName);

      writer.WriteElementString("SUBCLASS", Template.LiteralID);

      writer.WriteElementString("CLASS", Template.Name);

      writer.WriteElementString("DESCRIPTION", Description);

      writer.WriteElementString("UNIT", Unit);

      if (DefaultValue != null)
      {
        // The default value is written inside a VALUE element, under ImportPrimValue or
        // ImportCustomValue according to its concrete type.
        writer.WriteStartElement("VALUE");
        DefaultValue.WriteXml(writer, DefaultValue.ValueType == 0 ? "ImportPrimValue" : "ImportCustomValue");
        writer.WriteEndElement();
      }

      // Usage is written as its StringValue text, which ParseUsage maps back on import.
      writer.WriteElementString("PARAMETERUSAGE", Usage.GetStringValue());
      writer.WriteEndElement();
    }

    private static readonly short FILEVER = 5;
    private static readonly short EmbeddedFILEVER = 5;
  }
}
