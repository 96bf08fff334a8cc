namespace EVRALIX.Project.Tests {
  using System;

  using EVRALIX.Serialization;

  /// <summary>
  /// When I export a block object, I may wish to select a particular shape view that is not necessarily the default
  /// This holds the view name, and id of the item and shapeview.
  /// </summary>
  public class Object_View : EVRALIX.Serialization.IDSISerializer, EVRALIX.Xml.IXmlReader {

    static readonly Int16 FILEVER = 5;
    public int Item_ID { get; set; }
    public int Object_ID { get; set; }

    public string ViewName { get; set; }
    /// <summary>
    /// ShapeView is not saved by Write nor restored by Read or Import; only ViewName and the two
    /// IDs are.
    /// </summary>
    public EVRALIX.Project.Design.symbols.ShapeView ShapeView { get; set; }

    #region IXmlReader
    public bool Import(EVRALIX.Xml.MlReader r,string ele) {
      if(r.CompareElement(ele,"item")) {
        // Both IDs come from lookups in the loader, so the referenced items must be loaded before
        // this element is imported.
        Item_ID = ProjectLoader.loader.FindItemIntID(r.Content(ele));
      } else if(r.CompareElement(ele,"object")) {
        Object_ID = ProjectLoader.loader.SortedObjectIDs.GetID(r.Content(ele), null);
      } else if(r.CompareElement(ele,"view")) {
        ViewName = r.Content(ele);
      } else return false;
      return true;
    }
    #endregion
    #region IDSISerializer
    public Object_View() {
      ResetDefaults();
    }

    public void ResetDefaults() {
      Item_ID = Object_ID = 0;
      ViewName = string.Empty;
    }

    public void Read(ProjectReader p) {
      // The version word is read and discarded, so every stored version must share this field
      // layout.
      p.ReadInt16();
      Item_ID = p.ReadInt32();
      Object_ID  = p.ReadInt32();
      ViewName = p.ReadString();
    }

    public int Write(ProjectWriter p) {
      p.WriteVer(FILEVER);
      p.Write(Item_ID);
      p.Write(Object_ID);
      int bytes = p.WriteString(ViewName);
      // Total bytes written: the version word, two 4-byte IDs and whatever WriteString reports for
      // the name.
      return sizeof(Int16) + bytes + sizeof(Int32) + sizeof(Int32);

    }

    #endregion

    public override string ToString() {
      return "ViewName="+ViewName+" ";
    }

  }

}
