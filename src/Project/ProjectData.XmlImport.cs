using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

using EVRALIX.Xml;
using EVRALIX.Serialization;
using EVRALIX.Project.Design;
using EVRALIX.Project.Forms;

using EVRALIX.Project.Design;
using EVRALIX.Project.Diagnostics;
using EVRALIX.Project.Maintenance;
using EVRALIX.Project.Tests;
using EVRALIX.Project.Types;
using EVRALIX.Project.Views;

namespace EVRALIX.Project
{
  /// <summary>Represents all the data that is associated with an Editor Project.</summary>
  public sealed partial class ProjectData : IDSISerializer, IDisposable, IXmlReader, IXmlReaderPreProcess, IXmlReaderPostProcessing, IDSIEmbeddedSerializer
  {
    #region UUT
    #region Methods

    #region Design Data

    /// <summary>Converts the Input Data into a Design Data.</summary>
    /// <param name="reader"><see cref="EVRALIX.Xml.MlReader"/>.</param>
    /// <param name="EndNode">The name of the xml node whose value contains the Source File name for embedded Design Data.</param>
    private void ParseDesignData(MlReader reader, string EndNode)
    {
      if (StatusLoading != null)
        StatusLoading(DatumType.DesignData);

      //Try to load the embedded data.
      reader.WithTry(
        ImportDesignData,
        EndNode, Error_DesignData);

      // Order matters here: the hierarchy indexes and the Objects list are built first, and the
      // later steps run over the complete set of items, functions and failure modes read above.
      SetupSortedItemLists();
      FillFunctionFailureModes();
      FillParentItemObjects();
      FillHierData();
      // sort the attributes by ID
      DesignAttributes.Sort(CompareIIDByID);

      // Update failure list item object pointers on the objects list
      UpdateFailureReferences();

      // Sort the comments
      DesignComments.Sort(CompareIIDByID);

      ResetDesignColors();

      if (StatusComplete != null)
        StatusComplete(DatumType.DesignData);

    } // ParseDesignData()

    /// <summary>
    /// Attaches each function and failure mode to its parent item; when Item_ID names no item, the
    /// ID is recorded on the matching item object instead.
    /// </summary>
    private void UpdateFailureReferences()
    {
      foreach(Function Function in Functions)
      {
        // Items is indexed by Item_ID here and the result is tested for null, so an unknown ID is
        // expected to give null rather than throw.
        Item ParentItem = Items[Function.Item_ID];

        if (ParentItem == null)
        {
          var io = FindItemOrObject(Function.Item_ID);

          // IDs that match neither an item nor an item object are skipped.
          if ((io == null) || !(io is ItemObject)) continue;

          // The Contains check keeps the ID list free of duplicates if this runs more than once.
          if (((ItemObject)io).FunctionIDs.Contains(Function.ID)) continue;

          ((ItemObject)io).FunctionIDs.Add(Function.ID);
          continue;
        }// end if

        // Only the item side has a duplicate check; adding to an item's lists has none.
        ParentItem.Functions.Add(Function);
      } // end foreach

      foreach(FailureMode FailureMode in FailureModes)
      {
        Item ParentItem = Items[FailureMode.Item_ID];

        if (ParentItem == null)
        {
          var io = FindItemOrObject(FailureMode.Item_ID);

          if ((io == null) || !(io is ItemObject)) continue;

          // Failure mode IDs are stored in the same FunctionIDs list that holds function IDs.
          if (((ItemObject)io).FunctionIDs.Contains(FailureMode.ID)) continue;

          ((ItemObject)io).FunctionIDs.Add(FailureMode.ID);
          continue;
        }// end if

        ParentItem.FailureModes.Add(FailureMode);
      } // end foreach
    } // end UpdateFailureReferences()

    /// <summary>Converts the Input Data into a Design Data.</summary>
    /// <param name="reader">MLReader.</param>
    /// <param name="NodeName">The name of this node to the Parse.</param>
    private bool ImportDesignData(MlReader reader, string NodeName)
    {
      // Cancellation is checked before each node is read; returning true hands the node back to
      // the reader unparsed, the same as an unknown name, so no further records are added once
      // cancel is set.
      if (CancelPending) return true;

      if (NodeName.Equals("UUT"))
        UUT = reader.ReadClassData<EVRALIX.Project.Design.UUT>(NodeName);
      else
      if (NodeName.Equals("DesignComments"))
      {
        AddDesignComment(reader.ReadClassData<DesignComments>(NodeName));
        // Without a status callback the comment is still added; only the count report is skipped,
        // and the node still counts as consumed.
        if (SetStatusCount == null) return false;
        SetStatusCount(DatumType.DesignComments, DesignComments.Count);
      }
      else
      if (NodeName.Equals("DesignAttributes"))
      {
        var DA = reader.ReadClassData<DesignAttributes>(NodeName);
        if (DA == null) return false;
        // Each attribute template is tagged with the kind of record using it; Entity is OR-ed, so
        // one template shared by several kinds keeps every flag.
        foreach (var AT in DA.Attributes)
          if (AT.Template != null)
          AT.Template.Entity |= EntityType.Design;
        DesignAttributes.Add(DA);
      }
      else
      if (NodeName.Equals("ColorLabels"))
      {
        reader.ReadObjectData(ColorLabels, NodeName);
        if (SetStatusCount == null) return false;
        // The colour label count reported is the total of the IO, net and object labels.
        SetStatusCount(DatumType.ColorLabels, ColorLabels.IO_Labels.Count() + ColorLabels.Net_Labels.Count() + ColorLabels.Object_Labels.Count());
      }
      else
      if (NodeName.Equals("Item"))
      {
        var Item = reader.ReadClassData<Design.Item>(NodeName);
        foreach(var Attr in Item.Attributes)
          if (Attr.Template != null)
          Attr.Template.Entity |= EntityType.Item;
        Items.Add(Item);
        if (SetStatusCount == null) return false;
        SetStatusCount(DatumType.Items, Items.Count);
      }
      else
      if (NodeName.Equals("IoObject"))
      {
        IoObjects.Add(reader.ReadClassData<Design.IoObject>(NodeName));
        if (SetStatusCount == null) return false;
        SetStatusCount(DatumType.IOObjects, IoObjects.Count);
      }
      else
      if (NodeName.Equals("AnnoObject"))
      {
        AnnoObjects.Add(reader.ReadClassData<Design.AnnoObject>(NodeName));
        if (SetStatusCount == null) return false;
        SetStatusCount(DatumType.Annotations, AnnoObjects.Count);
      }
      else
      if (NodeName.Equals("Function"))
      {
        var function = reader.ReadClassData<Design.Function>(NodeName);
        foreach (var Attr in function.Attributes)
          if (Attr.Template != null)
            Attr.Template.Entity |= EntityType.Function;
        Functions.Add(function);
        if (SetStatusCount == null) return false;
        SetStatusCount(DatumType.Functions, Functions.Count);
      }
      else
      if (NodeName.Equals("FailureMode"))
      {
        var fM = reader.ReadClassData<Design.FailureMode>(NodeName);
        foreach (var Attr in fM.Attributes)
          if (Attr.Template != null)
            Attr.Template.Entity |= EntityType.FailureMode;
        FailureModes.Add(fM);
        if (SetStatusCount == null) return false;
        SetStatusCount(DatumType.FailureModes, FailureModes.Count);
      }
      else
      if (NodeName.Equals("Net"))
      {
        Nets.Add(reader.ReadClassData<Design.Net>(NodeName));
        if (SetStatusCount == null) return false;
        SetStatusCount(DatumType.Nets, Nets.Count);
      }
      else
      if (NodeName.Equals("Symbol"))
      {
        Symbols.Add(reader.ReadClassData<Design.Symbol>(NodeName));
        if (SetStatusCount == null) return false;
        SetStatusCount(DatumType.Symbols, Symbols.Count);
      }
      else
      if (NodeName.Equals("ValueTemplate"))
      {
        var V =  reader.ReadClassData<ValueTemplate>(NodeName);
        // Value templates go into Attributes, the list whose templates get Entity flags from the
        // records that reference them.
        Attributes.Add(V);
      }
      else
      if (NodeName.Equals("AggregateFailRate"))
      {
        AggregateFailRate = reader.GetNodeValueDouble(NodeName);
      }
      else
      if (NodeName.Equals("AggregateFailRate_Full"))
      {
        AggregateFailRate_Full = reader.GetNodeValueDouble(NodeName);
      }
      else
        return true;

      // Returning false tells the reader this node was consumed here; true at the end of the chain
      // means the name was not recognised.
      return false;
    } // ImportDesignData()

    /// <summary>Setup the sorted lists of Items. This is done for enhanced performance.</summary>
    private void SetupSortedItemLists()
    {
      foreach (Design.Item Item in Items)
      {
        // Get the sorted lists storing items for an Hierarchy ID
        SortedList<int, Design.Item> ItemsByeXpressID;
        bool HeirIDFound;

        // First try known good hierarchy ID
        HeirIDFound = ItemsByHierIDAndeXpressID.ContainsKey(Item.HierID);

        // The presence check uses only HierID, so when a later item shares a HierID, its
        // Hier_Ext_ID is not added to the extended index.
        if (HeirIDFound)
          ItemsByeXpressID = ItemsByHierIDAndeXpressID[Item.HierID];
        else
        {
          ItemsByeXpressID = new SortedList<int, Design.Item>();
          // Both dictionaries point to the same SortedList instance, so an item added through one
          // lookup is visible through the other.
          ItemsByHierExtIDAndeXpressID.Add(Item.Hier_Ext_ID, ItemsByeXpressID);
          ItemsByHierIDAndeXpressID.Add(Item.HierID, ItemsByeXpressID);
        } // end if..else

        // When two items in one hierarchy share an eXpressID, the first one read stays in the
        // index and later ones are left out.
        if (!ItemsByeXpressID.ContainsKey(Item.eXpressID))
          ItemsByeXpressID.Add(Item.eXpressID, Item);

        foreach (Design.ItemObject Obj in Item.Objects)
        {
          // ParentItem is set here, so code that follows it from an object must run after this
          // method.
          Obj.ParentItem = Item;
          Objects.Add(Obj);
        } // end foreach
      } // end foreach
    } // end setupSortedItemLists()

    #endregion

    #region Maintenance Data

    /// <summary>Converts the Input Data into a Maintenance Data.</summary>
    /// <param name="reader"><see cref="MlReader"/>.</param>
    /// <param name="NodeName">The name of a node in the Xml file that contains the name of the Source of the Embedded object data.</param>
    private void ParseMaintenanceData(MlReader reader, string NodeName)
    {
      if (StatusLoading != null)
        StatusLoading(DatumType.MaintenanceData);

      reader.WithTry(
        ImportMaintenanceData, 
        NodeName, Error_MaintenanceData);

      // Procedures are sorted by ID after loading, so file order does not matter.
      MaintenanceProcedures.Sort(CompareIIDByID);

      if (StatusComplete != null)
        StatusComplete(DatumType.MaintenanceData);
    } // ParseMaintenanceData()

    /// <summary>Converts the Input Data into a Maintenance Data.</summary>
    /// <param name="reader">MLReader.</param>
    /// <param name="NodeName">The name of this node to the Parse.</param>
    private bool ImportMaintenanceData(MlReader reader, string NodeName)
    {
      if (CancelPending) return true;

      if (NodeName.Equals("MaintenanceProcedure"))
      {
        var mproc = reader.ReadClassData<MaintenanceProcedure>(NodeName);
        foreach (var Attr in mproc.Attributes)
          if (Attr.Template != null)
            Attr.Template.Entity |= EntityType.Maintenance;
        MaintenanceProcedures.Add(mproc);
        if (SetStatusCount == null) return false;
        SetStatusCount(DatumType.MaintenanceProcedures, MaintenanceProcedures.Count());
      }
      else
        return true;

      return false;
    } // ImportMaintenanceData()

    #endregion

    #region Test Data

    /// <summary>Converts the Input Data into Test Data.</summary>
    /// <param name="reader">MLReader.</param>
    /// <param name="NodeName">The name of a node in the xml that contains the source of Embedded Data. Designates the Top Level Node for the Test Data.</param>
	  private void ParseTestData(MlReader reader, string NodeName)
    {
      // Make sure we keep track of test data load status even if it's empty.
      if (StatusLoading != null)
        StatusLoading(DatumType.Tests);

      reader.WithTry(
        ImportTestData, 
        NodeName, Error_TestData);

      FillTestDetails();

      if (StatusLoading != null)
        StatusLoading(DatumType.Tests);

      if (StatusComplete != null)
        StatusComplete(DatumType.Tests);
    } // ParseTestData()

    /// <summary>Converts the Input Data into a Test Data.</summary>
    /// <param name="reader">MLReader.</param>
    /// <param name="NodeName">The name of this node to the Parse.</param>
    private bool ImportTestData(MlReader reader, string NodeName)
    {
      if (CancelPending) return true;

      if (NodeName.Equals("TestProcedure"))
      {
        TestProcedures.Add(reader.ReadClassData<TestProcedure>(NodeName));
        if (SetStatusCount == null) return false;
        SetStatusCount(DatumType.TestProcedures, TestProcedures.Count());
      }
      else 
      if (NodeName.Equals("Test"))
      {
        var t = reader.ReadClassData<Test>(NodeName);
        foreach (var Attr in t.Attributes)
          if (Attr.Template != null)
            Attr.Template.Entity |= EntityType.Test;
        Tests.AddTest(t);
        if (SetStatusCount == null) return false;
        SetStatusCount(DatumType.Tests, Tests.Count());
      }
      else
      if (NodeName.Equals("TestInterpretation"))
      {
        // Interpretations nest inside this node and have their own reader pass with their own
        // error handler.
        reader.WithTry(
          ImportTestInterpretations,
          NodeName, Error_TestInterpretations);
      }
      else
      if (NodeName.Equals("TestGroup"))
      {
        var T = reader.ReadClassData<TestGroup>(NodeName);
        foreach (var Attr in T.Attributes)
          if (Attr.Template != null)
            Attr.Template.Entity |= EntityType.Test;
        TestGroups.Add(T);
        if (SetStatusCount == null) return false;
        SetStatusCount(DatumType.TestGroups, TestGroups.Count);
      }
      else
      if (NodeName.Equals("TestImplementation"))
      {
        reader.WithTry(
          ImportTestImplementation,
          NodeName, Error_TestImplementations);
      }
      else
        return true;

      return false;
    } // ImportTestData()

    private bool ImportTestInterpretations(MlReader reader, string NodeName)
    {
      // This handler does not check CancelPending, so a nested interpretation block is read to its
      // end even after a cancel.
      if (NodeName.Equals("TestDataInterpretation"))
      {
        TestInterpretations.Add(reader.ReadClassData<TestDataInterpretation>(NodeName));
      }
      else
        return true;

      return false;
    } // ImportTestInterpretations()

    #endregion
    #endregion
    #endregion
  } // class ProjectData
} // ns EVRALIX.Project
