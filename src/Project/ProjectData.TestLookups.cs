/*
 * Resolves project items by ID: failure modes, severities, maintenance and test procedures,
 * diagnostic procedures, and the tests whose coverage names a given function or failure mode. The
 * binary searches assume their lists are sorted by ascending ID, which CreateTest keeps true for
 * TestProcedures by re-sorting after each insertion. Test lookups by object and by function
 * coverage fill the shared instance lists objectTests and coverageTests rather than new ones, so
 * the public entry points clear them first and recursive helpers then append into them. A caller
 * holding a returned list sees it change on the next lookup of the same kind.
 */
#nullable disable
using EVRALIX.Collections;
using EVRALIX.Project.Design;
using EVRALIX.Project.Diagnostics;
using EVRALIX.Project.IDs;
using EVRALIX.Project.Maintenance;
using EVRALIX.Project.Tests;
using EVRALIX.Project.Types;
using EVRALIX.Serialization;
using EVRALIX.Xml;
using System;
using System.Collections.Generic;

namespace EVRALIX.Project
{
  public sealed partial class ProjectData : IDSISerializer, IDisposable, IXmlReader, IXmlReaderPreProcess, IXmlReaderPostProcessing, IDSIEmbeddedSerializer
  {
    /// <summary>
    /// Appends each ID's failure modes in input order; an empty ID list yields an empty result.
    /// </summary>
    public SortedIIDList<FailureMode> CollectFailureModesByIDs(List<int> failureMode_IDs)
    {
      SortedIIDList<FailureMode> sortedIidList = new SortedIIDList<FailureMode>();
      for (int index = 0; index < failureMode_IDs.Count; ++index)
        sortedIidList.AddRange(this.GetItemFailureModes(failureMode_IDs[index]));
      return sortedIidList;
    }

    /// <summary>
    /// The ItemObject case is checked first and hands back that object's own FailureModeIDs
    /// property value. An Item gets a new list built from its FailureModes IDs, and any other kind
    /// of FunctionalObject gets an empty list.
    /// </summary>
    public SortedIntList GetFailureModeIDs(FunctionalObject fobject)
    {
      SortedIntList failureModeIds = new SortedIntList();
      if (fobject is ItemObject)
        return ((ItemObject) (DesignObject) fobject).FailureModeIDs;
      if (fobject is Item)
      {
        SortedIIDList<FailureMode> failureModes = ((Item) fobject).FailureModes;
        int count = failureModes.Count;
        for (int index = 0; index < count; ++index)
          failureModeIds.Add(failureModes.List[index].ID);
      }
      return failureModeIds;
    }

    /// <summary>
    /// Returns an empty list when the appearance has no parent or its parent is not a
    /// FunctionalObject, so callers never receive null.
    /// </summary>
    public SortedIntList GetParentFailureModeIDs(ObjectAppearance appearance)
    {
      DesignObject parentObject = appearance.ParentObject;
      if (parentObject != null && parentObject is FunctionalObject)
        return this.GetFailureModeIDs((FunctionalObject) appearance.ParentObject);
      return new SortedIntList();
    }

    /// <summary>
    /// Scans from the end, so when several severities share a value the last one wins. The match is
    /// exact: a score of 3.0 finds a severity whose Value is 3, but 2.9999 finds nothing and
    /// returns null.
    /// </summary>
    public EndItemSeverity FindSeverityByValue(double score)
    {
      for (int index = this.Severities.Count - 1; index >= 0; --index)
      {
        if (((double) this.Severities[index].Value).CompareTo(score) == 0)
          return this.Severities[index];
      }
      return null;
    }

    /// <summary>
    /// The HierData is found by its parent ID, so the refDesig_ID argument is compared against that
    /// field and not against the HierData's own ID.
    /// </summary>
    public HierData GetHierDataByID(int refDesig_ID) => this.HierDataCollection.FindByParentID(refDesig_ID);
    public HierData FindHierData(int hierID) => GetHierDataByID(hierID);
    public Item GetUpwardReference(Item item) => ResolveDisplayItem(item);
    public MaintenanceProcedure FindMaintProc(int procedureID) => FindMaintenanceProcedureByID(procedureID);
    public MaintenanceProcedure GetMaintenanceProcedureByID(int procedureID) => FindMaintenanceProcedureByID(procedureID);
    public IItemObject GetReferenceObject(ItemReference itemRef) => FindItemByReference(itemRef);
    public IItemObject GetRelativeReferenceObject(ItemReference itemRef, int rootItemID) => FindObjectInItem(itemRef, rootItemID);
    /// <summary>
    /// ID collections are serialized through SortedIntList's own static Read and Write.
    /// </summary>
    public static SortedIntList ReadIDCollection(ProjectReader reader) => SortedIntList.Read(reader);
    public static int WriteIDCollection(ProjectWriter writer, SortedIntList list) => SortedIntList.Write(writer, list);
    public static System.Text.Encoding GetUnicodeKey() => System.Text.Encoding.UTF8;

    /// <summary>
    /// A lower-bound binary search that needs MaintenanceProcedures sorted by ascending ID. For IDs
    /// [3, 7, 9], searching 8 narrows low to 2, where ID 9 is not 8, so the result is null;
    /// searching 7 stops at low = 1 and returns that entry.
    /// </summary>
    public MaintenanceProcedure FindMaintenanceProcedureByID(int procedureID)
    {
      int low = 0;
      int total = this.MaintenanceProcedures.Count;
      int count = total;
      while (low < count)
      {
        // Written as low + (count - low) / 2 rather than (low + count) / 2 so the sum cannot
        // overflow int on large lists.
        int index = low + (count - low) / 2;
        if (this.MaintenanceProcedures[index].ID >= procedureID)
          count = index;
        else
          low = index + 1;
      }
      // low can equal total when every ID is smaller, so the bounds test must come before
      // indexing.
      if (low < total && this.MaintenanceProcedures[low].ID == procedureID)
        return this.MaintenanceProcedures[low];
      return null;
    }

    /// <summary>
    /// Clearing here is what keeps results from an earlier object out of this one, because the
    /// recursive helper only appends to objectTests.
    /// </summary>
    public List<Test> GetTestsByObject(FunctionalObject fobject)
    {
      this.objectTests.Clear();
      return this.LookupTestsByObjectFailureItemsInPassCoverage(fobject);
    }

    /// <summary>
    /// Pass-coverage tests for the object's functions are gathered first, then those for its
    /// failure modes. For an assembly, the method then recurses into every appearance whose parent
    /// is an Item or ItemObject, adding to the same objectTests list.
    /// </summary>
    private List<Test> LookupTestsByObjectFailureItemsInPassCoverage(FunctionalObject fobject)
    {
      ProjectData.GetIDs getFunctionIDs = new ProjectData.GetIDs(this.GetFunctionIds);
      ProjectData.GetTestByCoverage getFunctionTests = new ProjectData.GetTestByCoverage(this.GetTestsByFunctionCoverage);
      this.AddIDsToObjectTests(getFunctionIDs, getFunctionTests, fobject);
      ProjectData.GetIDs getIDs = new ProjectData.GetIDs(this.GetFailureModeIDs);
      ProjectData.GetTestByCoverage getTests = new ProjectData.GetTestByCoverage(this.GetTestsByFailureModeCoverage);
      FunctionalObject functionalObject = fobject;
      this.AddIDsToObjectTests(getIDs, getTests, functionalObject);
      if (fobject.IsAssembly)
      {
        List<ObjectAppearance> appearances = this.GetHierDataByID(fobject.ID).Appearances;
        for (int index = appearances.Count - 1; index >= 0; --index)
        {
          DesignObject parentObject = appearances[index].ParentObject;
          if (parentObject is Item || parentObject is ItemObject)
            this.LookupTestsByObjectFailureItemsInPassCoverage((FunctionalObject) parentObject);
        }
      }
      return this.objectTests;
    }

    /// <summary>
    /// Each ID's tests go through Test.InsertSorted so that objectTests stays ordered across the
    /// several calls that fill it.
    /// </summary>
    private void AddIDsToObjectTests(
      ProjectData.GetIDs getIDs,
      ProjectData.GetTestByCoverage getTests,
      FunctionalObject fobject)
    {
      SortedIntList sortedIntList = getIDs(fobject);
      for (int idIndex = sortedIntList.Count - 1; idIndex >= 0; --idIndex)
      {
        List<Test> testList = getTests(sortedIntList[idIndex]);
        for (int testIndex = testList.Count - 1; testIndex >= 0; --testIndex)
          Test.InsertSorted(this.objectTests, testList[testIndex]);
      }
    }

    /// <summary>
    /// Public entry point that resets coverageTests before the recursive collection; calling
    /// CollectTestsByCoverage directly adds to whatever the last lookup left.
    /// </summary>
    public List<Test> GetTestsByCoverage(int function_ID, CoverageType type)
    {
      this.coverageTests.Clear();
      return this.CollectTestsByCoverage(function_ID, type);
    }

    /// <summary>
    /// Collects tests covering the function, then recurses up through every parent ID of that
    /// function, so tests on ancestor functions are included too.
    /// </summary>
    public List<Test> CollectTestsByCoverage(int function_ID, CoverageType type)
    {
      for (int testIndex = this.Tests.Count - 1; testIndex >= 0; --testIndex)
      {
        Test test = this.Tests[testIndex];
        for (int coverageIndex = test.Coverages.Count - 1; coverageIndex >= 0; --coverageIndex)
        {
          Coverage coverage = test.Coverages[coverageIndex];
          if (coverage.CoverageType == type && coverage.TestFunction_IDs.Contains(function_ID))
          {
            Test.InsertSorted(this.coverageTests, test);
            // Stopping at the first matching coverage adds each test at most once for this
            // function.
            break;
          }
        }
      }
      SortedIntList sortedIntList = Functions.FindByID(function_ID).Parent_IDs;
      for (int index = sortedIntList.Count - 1; index >= 0; --index)
        this.CollectTestsByCoverage(sortedIntList[index], type);
      return this.coverageTests;
    }

    public List<Test> GetTestsByFunctionCoverage(int function_ID) => this.GetTestsByCoverage(function_ID, CoverageType.Pass);

    public List<Test> GetTestsByFunctionCoverageAlt(int function_ID) => this.GetTestsByCoverage(function_ID, CoverageType.Fail);

    /// <summary>
    /// Unlike the function version, this method builds a fresh local list and does not walk any
    /// parent chain.
    /// </summary>
    public List<Test> CollectTestsByFailureModeCoverage(int failureMode_ID, CoverageType type)
    {
      List<Test> source = new List<Test>();
      for (int testIndex = this.Tests.Count - 1; testIndex >= 0; --testIndex)
      {
        Test test = this.Tests[testIndex];
        for (int coverageIndex = test.Coverages.Count - 1; coverageIndex >= 0; --coverageIndex)
        {
          Coverage coverage = test.Coverages[coverageIndex];
          if (coverage.CoverageType == type && coverage.TestFailureMode_IDs.Contains(failureMode_ID))
          {
            Test.InsertSorted(source, test);
            break;
          }
        }
      }
      return source;
    }

    public List<Test> GetTestsByFailureModeCoverage(int failureMode_ID) => this.CollectTestsByFailureModeCoverage(failureMode_ID, CoverageType.Pass);

    public List<Test> GetTestsByFailureModeCoverageAlt(int failureMode_ID) => this.CollectTestsByFailureModeCoverage(failureMode_ID, CoverageType.Fail);

    /// <summary>
    /// Returns null when no strategy has the ID; otherwise the strategy resolves the diagram node
    /// itself.
    /// </summary>
    public DiagnosticProcedure GetDiagnosticProcedure(int strategy_id, int diagramNode_ID)
    {
      DiagnosticStrategy diagnosticStrategy = this.DiagnosticStrategies.Find(strategy => strategy.ID == strategy_id);
      return diagnosticStrategy != null ? diagnosticStrategy.GetProcedure(diagramNode_ID) : null;
    }

    /// <summary>
    /// One ID serves as the test ID, the procedure ID and the procedure's Ext_ID, which ties the
    /// new test to its new procedure.
    /// </summary>
    public Test CreateTest(int testProc_ID, string procName)
    {
      Test test = new Test();
      test.ID = testProc_ID;
      test.ParentDesign = this;
      test.TestProcedure_ID = testProc_ID;
      TestProcedure testProcedure = new TestProcedure();
      testProcedure.ID = testProc_ID;
      testProcedure.Ext_ID = testProc_ID;
      testProcedure.Name = procName;
      test.Procedure = testProcedure;
      this.Tests.AddTest(test);
      Tests.RebuildIDs();
      TestProcedures.Add(testProcedure);
      // Re-sorting by ID after each insertion keeps the binary search in FindTestProcedureByID
      // valid.
      TestProcedures.Sort((a, b) => a.ID.CompareTo(b.ID));
      return test;
    }

    public TestProcedure FindTestProcedureByID(int procedureID) => this.FindByID<TestProcedure, List<TestProcedure>>(procedureID, this.TestProcedures);

    /// <summary>
    /// This is the same lower-bound search as FindMaintenanceProcedureByID, made generic. The list
    /// must be sorted by ascending ID, and it returns null when the ID is absent.
    /// </summary>
    private T FindByID<T, L>(int ID, L list) where T : class, IID where L : List<T>
    {
      int low = 0;
      int total = list.Count;
      int count = total;
      while (low < count)
      {
        int middle = low + (count - low) / 2;
        if (list[middle].ID >= ID)
          count = middle;
        else
          low = middle + 1;
      }
      if (low < total && list[low].ID == ID)
        return list[low];
      return default (T);
    }

    /// <summary>
    /// Orders by ascending ID. Using CompareTo rather than subtraction avoids int overflow, for
    /// example when int.MinValue is compared with a positive ID.
    /// </summary>
    private static int CompareIIDByID(IID obj1, IID obj2)
    {
      int id1 = obj1.ID;
      int id2 = obj2.ID;
      return id1.CompareTo(id2);
    }
  }
}
