/*
 * Pairs a value template with an optional concrete value and moves the pair through a binary
 * project stream and through XML import. The binary layout is version, template ID and presence
 * flag, then a type tag and the value, where tag 0 means PrimitiveValue and any other tag means
 * CustomValue. XML import finds the template from a single combined CLASSSUBCLASS node and reads
 * the value from a VALUE node.
 */
#region Using Directives

using System;

using EVRALIX.Xml;
using EVRALIX.Enums;
using EVRALIX.Serialization;

#endregion

namespace EVRALIX.Project.Types
{
  [Serializable]
  public class ParameterValue : IDSISerializer, IXmlReader
  {
    public ValueTemplate Template { get; set; }

    public Value Value { get; set; }

    internal readonly string Error_ValueError = @"NOTTRANSLATABLE-ERROR_VALUE";

    /// <summary>
    /// Unlike Parameter, the constructor does not call Reset, but both properties still start null
    /// as reference-type defaults.
    /// </summary>
    public ParameterValue()
    {
    }

    public void Reset()
    {
      Template = null;
      Value = null;
    }

    public void Read(ProjectReader reader)
    {
      // The version Int16 is consumed so that the following fields stay aligned.
      short cdt = reader.ReadInt16();

      var templateID = reader.ReadInt32();

      var project = ProjectData.project;

      // Template resolves only when a project is loaded; otherwise it stays null.
      Template = ((project != null) ? ProjectData.project.Parameters.GetTemplate(templateID) : null);

      if (reader.ReadBool())
      {
        if (reader.ReadByte() == 0)
        {
            Value = reader.ReadObject<PrimitiveValue>();
        }
        else
        {
            Value = reader.ReadObject<CustomValue>();
        }
      }
      else
      {
          Value = null;
      }
    }

    public int Write(ProjectWriter writer)
    {
        writer.Write(FILEVER);
        // Template must be non-null here because its ID is written unconditionally.
        writer.Write(Template.ID);
        var result = 0;

        if (Value != null)
        {
            writer.Write(true);
            writer.Write((byte)Value.ValueType);
            result += sizeof(byte);

            if (Value.ValueType == 0)
            {
                result += writer.WriteObject((PrimitiveValue)Value);
            }
            else
            {
                result += writer.WriteObject((CustomValue)Value);
            }
        }
        else
        {
            writer.Write(false);
        }

        // The fixed parts count 2 + 4 + 1 = 7 bytes, plus one byte for the tag and the value's own
        // size when a value is present; with Value null the result is 7.
        return sizeof(short) + sizeof(int) + sizeof(bool) + result;
    }

    public int WriteEmbeddedFormat(ProjectWriter writer)
    {
        // Apart from the version constant, this emits the same bytes as Write.
        writer.Write(EmbeddedFILEVER);
        writer.Write(Template.ID);
        var result = 0;

        if (Value != null)
        {
            writer.Write(true);
            writer.Write((byte)Value.ValueType);
            result += sizeof(byte);

            if (Value.ValueType == 0)
            {
                result += writer.WriteObject((PrimitiveValue)Value);
            }
            else
            {
                result += writer.WriteObject((CustomValue)Value);
            }
        }
        else
        {
            writer.Write(false);
        }

        return sizeof(short) + sizeof(int) + sizeof(bool) + result;
    }

    bool IXmlReader.Import(MlReader reader, string NodeName)
    {
      switch (NodeName)
      {
          case "CLASSSUBCLASS":

            // Class and subclass arrive together in one node, so, unlike Parameter, no scratch
            // state on the reader is needed.
            Template = ProjectData.project.Parameters.GetTemplateByClassSubclass(reader.GetNodeValue(NodeName));

            break;
          case "VALUE":
            reader.ReadClassData(new MlReader.Import(ImportValue), NodeName, Error_ValueError); 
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
              Value = reader.ReadClassData<PrimitiveValue>(NodeName);
              break;
            case "ImportCustomValue":
              Value = reader.ReadClassData<CustomValue>(NodeName);
              break;
            default:
                return false;
        }

        return true;
    }

    private static readonly short FILEVER = 5;
    private static readonly short EmbeddedFILEVER = 5;
  }
}
