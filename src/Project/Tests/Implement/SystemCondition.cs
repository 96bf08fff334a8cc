/*
 * Holds one system condition: its identifiers, label and description, and two lists of exclusions.
 * It converts the condition to and from three forms: a versioned binary project stream, XML
 * imported node by node, and XML exported as a DesignCondition element. Read must consume fields
 * in exactly the order Write emits them. Streams stamped below FILEVER end after a single
 * exclusion string, with no count-prefixed lists. During XML import, the loader's
 * SortedResourceIDs table supplies the integer ID and the integer form of each exclusion.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using EVRALIX.Collections;
using EVRALIX.DataConverters;
using EVRALIX.Project.Diagnostics;
using EVRALIX.Serialization;
using EVRALIX.Xml;

namespace EVRALIX.Project.Tests.Implement
{
  public class SystemCondition : IDSISerializer, IXmlReader
  {
    public int ID { get; set; }
    public string Condition_ID { get; set; }
    public string Condition_Ext_ID { get; set; }
    public string Label { get; set; }
    public string Description { get; set; }
    public List<string> Exclusion_IDs { get; set; }
    public SortedIntList Int_Exclusion_IDs { get; set; }

    /// <summary>
    /// Version stamp written at the head of every record; Read compares against it to decide
    /// whether the two list sections follow.
    /// </summary>
    private static readonly short FILEVER = (short)ResourceArrays.GetInt32Element(361);

    public SystemCondition()
    {
      ID = 0;
      Condition_ID = string.Empty;
      Condition_Ext_ID = string.Empty;
      Label = string.Empty;
      Description = string.Empty;
      //ExclusionIDs
      Exclusion_IDs = new List<string>();
      Int_Exclusion_IDs = new SortedIntList();
    }

    public void Read(ProjectReader reader)
    {
      short fileVer = reader.ReadInt16();
      ID = reader.ReadInt32();
      Condition_ID = reader.ReadString();
      Condition_Ext_ID = reader.ReadString();
      Label = reader.ReadString();
      Description = reader.ReadString();

      // Single exclusion string kept for older layouts; Write always emits String.Empty here, so
      // records written by this class add nothing at this step.
      string strGUID = reader.ReadString();

      if (!String.IsNullOrEmpty(strGUID))
        Exclusion_IDs.Add(strGUID);

      // Older records stop here, leaving both lists as they were before the call.
      if (fileVer >= FILEVER)
      {
        int count = reader.ReadInt32();
        for (int i = 0; i < count; i++)
        {
          Exclusion_IDs.Add(strGUID = reader.ReadString());
        }
        count = reader.ReadInt32();
        for (int i = 0; i < count; i++)
        {
          Int_Exclusion_IDs.Add(reader.ReadInt32());
        }
      }
    }
    /// <summary>
    /// Returns the byte size of the record. The string writes report their own sizes, while the
    /// fixed-size fields are added up at the end.
    /// </summary>
    public int Write(ProjectWriter writer)
    {
      writer.Write(FILEVER);
      writer.Write(ID);
      int bytes = writer.Write(Condition_ID);
      bytes += writer.Write(Condition_Ext_ID);
      bytes += writer.Write(Label);
      bytes += writer.Write(Description);
      // Empty placeholder for the single-exclusion slot that Read still expects before the lists.
      bytes += writer.Write(String.Empty);
      int count = Exclusion_IDs.Count;
      writer.Write(count);
      foreach (string ExclusionID in Exclusion_IDs)
      {
        bytes += writer.Write(ExclusionID);
      }
      count = Int_Exclusion_IDs.Count;
      writer.Write(count);
      foreach (int exclusion in Int_Exclusion_IDs)
      {
        writer.Write(exclusion);
      }
      // The integer writes are not counted one by one; for example, 3 integer exclusions add 3 * 4
      // = 12 bytes.
      bytes += count * sizeof(Int32);

      // 2 bytes of version plus 12 bytes for ID and the two list counts, so 14 fixed bytes plus
      // all strings and integer exclusions.
      return (sizeof(Int16) + 3 * sizeof(Int32) + bytes);
    }

    bool IXmlReader.Import(MlReader reader, string NodeName)
    {
      if (NodeName == "/ConditionID")
      {
        Condition_ID = reader.ReadElement(NodeName);
        // Registering the condition ID with this object yields its integer ID.
        ID = ProjectLoader.loader.SortedResourceIDs.Add(Condition_ID, this);
      }
      else if (NodeName == "/Condition_Ext_ID")
        Condition_Ext_ID = reader.ReadElement(NodeName);
      else if (NodeName == "/Label")
        Label = reader.ReadElement(NodeName);
      else if (NodeName == "/Description")
        Description = reader.ReadElement(NodeName);
      else if (NodeName == "/ExclusionID")
      {
        string ExclID = reader.ReadElement(NodeName);
        Exclusion_IDs.Add(ExclID);
        // Each exclusion is kept twice: as the string for XML export and as the integer looked up
        // in the same table.
        Int_Exclusion_IDs.Add(ProjectLoader.loader.SortedResourceIDs.GetResourceID(ExclID));
      }
      else
        return false;
      // True means the node belonged to this class; false lets the caller handle it.
      return true;
    }

    public void WriteXml(XmlWriter wr)
    {
      wr.WriteStartElement("DesignCondition");
      wr.WriteElementString("ConditionID", Condition_ID);
      wr.WriteElementString("Condition_Ext_ID", Condition_Ext_ID);
      wr.WriteElementString("Label", Label);
      wr.WriteElementString("Description", Description);
      // Only the string exclusions are exported; importing rebuilds the integer list from them.
      foreach (string exclusionID in Exclusion_IDs)
        wr.WriteElementString("ExclusionID", exclusionID);

      wr.WriteEndElement();
    }
  }
}
