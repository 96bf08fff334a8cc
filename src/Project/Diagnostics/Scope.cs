/*
 * Describes a named diagnostic scope: an aggregate failure rate and a list of functional objects
 * excluded from it. Each excluded object is written as a flag plus an ID, and the flag tells Read
 * whether to look the ID up in the project's Items or in its Objects. IDs that resolve to nothing
 * are dropped when loading. The two marking methods set the InScope flag on every excluded object,
 * to true or to false, and leave all other objects untouched.
 */
using EVRALIX.Project.Design;
using System.Collections.Generic;
using EVRALIX.Serialization;
using EVRALIX.Xml;

namespace EVRALIX.Project.Diagnostics
{
  public class Scope : EVRALIX.Serialization.IDSISerializer, EVRALIX.Xml.IXmlReader
  {
    private static readonly short FILEVER = (short)ResourceArrays.GetInt32Element(5);

    public string Name { get; set; }
    public double AggregateFailRate_InScope { get; set; }
    public List<FunctionalObject> ExcludedObjects { get; set; }
    
    public Scope()
    {
      Initialize();
    }
    
    public void Initialize()
    {
      Name = "";
      // The default rate is taken from the resource table rather than set to zero.
      AggregateFailRate_InScope = ResourceArrays.GetDoubleElement(6);
      ExcludedObjects = new List<FunctionalObject>();
    }
    
    public void MarkAllInScope()
    {
      for (int i = ExcludedObjects.Count; --i >= 0; )
      {
        ExcludedObjects[i].InScope = true;//Normally, I would do this stuff within Item, but I need the Item subtype.
      }
    }

    public void SetScopedProcedure()
    {
      for (int i = ExcludedObjects.Count; --i >= 0; )
      {
        ExcludedObjects[i].InScope = false;
      }
    }

    public void Read(ProjectReader r)
    {
      // The version short is skipped, so the layout read must match the one Write produces.
      r.ReadShort();
      
      Name = r.ReadString();
      AggregateFailRate_InScope = r.ReadDouble();
      
      int excludedObjectsCount = r.ReadInt();
      // The capacity is set to the stored count, but the list can end up shorter because objects
      // that cannot be resolved are skipped.
      ExcludedObjects = new List<FunctionalObject>(excludedObjectsCount);
      for (int count = 0; count < excludedObjectsCount; count++)
      {
        // This flag mirrors Write, where it is true for Item instances; it selects the Items
        // collection over the Objects collection.
        bool isTypeConsolidated = r.ReadBool();
        int id = r.ReadInt();
        
        FunctionalObject fo;
        if (isTypeConsolidated)
        {
          fo = ProjectData.project.Items.getID(id);
        }
        else
        {
          fo = ProjectData.project.Objects.getID(id);
        }
        if (fo != null)
        {
          ExcludedObjects.Add(fo);
        }
      }
    }
    
    public int Write(ProjectWriter w)
    {
      w.WriteShort(FILEVER);
      
      // WriteString returns the number of bytes it wrote, and the returned size needs that count.
      int nameLength = w.WriteString(Name);

      w.WriteDouble(AggregateFailRate_InScope);

      int ExcludedObjectsCount = ExcludedObjects.Count;
      w.WriteInt(ExcludedObjectsCount);
      for(int i = 0;i < ExcludedObjectsCount;i++)
      {
        // Each entry takes one bool and one int, so three excluded objects add 3*(1+4)=15 bytes to
        // the size that is returned.
        bool isTypeConsolidated = ExcludedObjects[i] is Item;
        w.WriteBool(isTypeConsolidated);
        w.WriteInt(ExcludedObjects[i].ID);
      }
      
      // The size is a fixed resource value plus the bytes written for the name and the excluded objects.
      return ResourceArrays.GetInt32Element(84) + nameLength + ExcludedObjectsCount * (sizeof(bool) + sizeof(int));
    }
    
    public override string ToString()
    {
      return Name;
    }
    /// <summary>
    /// This is an explicit interface implementation, so it can only be called through IXmlReader.
    /// It returns false when it consumed the node and true for nodes it does not know.
    /// </summary>
    bool EVRALIX.Xml.IXmlReader.Import(EVRALIX.Xml.MlReader reader, string NodeName)
    {
      if(NodeName == XmlConstants.NameProperty)
      {
        this.Name = XmlHelper.ReadString(reader, NodeName);
      }
      else if (NodeName == "AggregateFailRate_InScope")
      {
        this.AggregateFailRate_InScope = XmlHelper.ReadDouble(reader, NodeName);
      }
      else if (NodeName == XmlConstants.ExcludedObject)
      {
        ParseExcludedObject(reader, NodeName);
      }
      else
        return true;
      return false;
    }

    internal static readonly string Error_ExcludedObject = XmlConstants.Error + "ExcludedObject";

    private void ParseExcludedObject(EVRALIX.Xml.MlReader reader, string NodeName)
    {
      // The ID attribute on the start element is mapped to an item ID through the loader.
      int objID = ProjectLoader.loader.FindItemIntID(reader.ReadStartElementAndGetAttributeValue(XmlConstants.IDProperty));
      FunctionalObject fo;
      // The element's text is looked up in the sorted object IDs; index 0 selects Items by objID,
      // and any other index is itself used as the ID in Objects.
      int sortedObjectIndex = ProjectLoader.loader.SortedObjectIDs.GetIndexOfIDOrNearestLowerID(reader.ReadString(), null);

      if (sortedObjectIndex == 0)
      {
        fo = ProjectData.project.Items.getID(objID);
      }
      else
      {
        fo = ProjectData.project.Objects.getID(sortedObjectIndex);
      }
      if(fo != null)
        ExcludedObjects.Add(fo);
    }
  }
}
